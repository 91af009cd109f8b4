-- Initial.sql: club accounting database, schema version 1 (Upgrade01.sql..Upgrade04.sql follow)
CREATE TABLE DB_SCHEMA (sch_version LONG);
INSERT INTO DB_SCHEMA (sch_version) VALUES (1);
-- clubs, members, securities and accounts
CREATE TABLE ICA_CLUB (ccb_id COUNTER, ccb_name TEXT(64), ccb_number TEXT(16), ccb_ein TEXT(16),
  ccb_uses_naic_distributions YESNO, ccb_include_previous_ownership YESNO, ccb_spinoff_on_market_value YESNO,
  ccb_dont_audit_units_before DATETIME, ccb_no_units_from_doe_starting DATETIME,
  ccb_initial_unit_value DECIMAL(19,6), CONSTRAINT pk_ICA_CLUB PRIMARY KEY (ccb_id));
CREATE TABLE ICA_MEMBER (cmb_club LONG, cmb_id COUNTER,
  CONSTRAINT pk_ICA_MEMBER PRIMARY KEY (cmb_club, cmb_id));
CREATE TABLE ICA_CASH_ACCOUNT (cca_club LONG, cca_id COUNTER, cca_brief_name TEXT(32),
  cca_full_name TEXT(128), cca_is_petty_cash YESNO, cca_is_inactive YESNO,
  CONSTRAINT pk_ICA_CASH_ACCOUNT PRIMARY KEY (cca_club, cca_id));
CREATE TABLE ICA_SECURITY_TYPE (csy_no BYTE, csy_subtype_no BYTE, csy_name TEXT(32),
  CONSTRAINT pk_ICA_SECURITY_TYPE PRIMARY KEY (csy_no, csy_subtype_no));
CREATE TABLE ICA_SECURITY (cse_club LONG, cse_id COUNTER, cse_symbol TEXT(20), cse_description TEXT(255),
  cse_name TEXT(64), cse_quote_id LONG, cse_is_tax_free YESNO, cse_is_drip YESNO,
  cse_uses_average_cost_method YESNO, cse_type BYTE, cse_subtype BYTE DEFAULT 1, cse_exchange TEXT(16),
  CONSTRAINT pk_ICA_SECURITY PRIMARY KEY (cse_club, cse_id));
INSERT INTO ICA_SECURITY_TYPE (csy_no, csy_subtype_no, csy_name) VALUES (1, 1, 'Stock');
INSERT INTO ICA_SECURITY_TYPE (csy_no, csy_subtype_no, csy_name) VALUES (1, 2, 'REIT');
INSERT INTO ICA_SECURITY_TYPE (csy_no, csy_subtype_no, csy_name) VALUES (1, 3, 'Other Security');
INSERT INTO ICA_SECURITY_TYPE (csy_no, csy_subtype_no, csy_name) VALUES (2, 1, 'Mutual Fund');
INSERT INTO ICA_SECURITY_TYPE (csy_no, csy_subtype_no, csy_name) VALUES (3, 1, 'Fixed Cash Investment');
-- transactions and ledgers
CREATE TABLE ICA_TRANSACTION (ctx_club LONG, ctx_id COUNTER, ctx_type BYTE, ctx_date DATETIME,
  ctx_user_remarks TEXT(255), ctx_date_entered DATETIME, ctx_date_modified DATETIME, ctx_reconciled YESNO,
  CONSTRAINT pk_ICA_TRANSACTION PRIMARY KEY (ctx_club, ctx_id));
CREATE TABLE ICA_TAX_LOT (ctl_club LONG, ctl_id COUNTER,
  CONSTRAINT pk_ICA_TAX_LOT PRIMARY KEY (ctl_club, ctl_id));
CREATE TABLE ICA_CASH_LEDGER (ccl_club LONG, ccl_cash_account LONG, ccl_transaction LONG, ccl_date DATETIME,
  ccl_amount DECIMAL(19,6), ccl_balance DECIMAL(19,6));
CREATE TABLE ICA_LIABILITY_LEDGER (cll_club LONG, cll_member LONG, cll_transaction LONG, cll_date DATETIME,
  cll_amount DECIMAL(19,6), cll_balance DECIMAL(19,6));
CREATE TABLE ICA_SECURITY_LEDGER (csl_club LONG, csl_date DATETIME, csl_transaction LONG, csl_security LONG,
  csl_tax_lot LONG, csl_type BYTE, csl_cash_account LONG, csl_shares DECIMAL(19,6),
  csl_security_balance DECIMAL(19,6), csl_tax_lot_balance DECIMAL(19,6), csl_cost_basis DECIMAL(19,6),
  csl_sale_basis DECIMAL(19,6));
CREATE TABLE ICA_UNIT_LEDGER (cul_club LONG, cul_date DATETIME, cul_transaction LONG, cul_member LONG,
  cul_cash_account LONG, cul_units DECIMAL(19,6), cul_balance DECIMAL(19,6), cul_cost_basis DECIMAL(19,6),
  cul_use_valuation_statement YESNO, cul_type BYTE);
CREATE TABLE ICA_INCOME (cin_club LONG, cin_transaction LONG, cin_type BYTE, cin_security LONG,
  cin_cash_account LONG, cin_amount DECIMAL(19,6), cin_ex_div_date DATETIME, cin_date DATETIME);
CREATE TABLE ICA_EXPENSE (cex_club LONG, cex_transaction LONG, cex_does_distribute_by_member YESNO,
  cex_is_deductable YESNO, cex_cash_account LONG, cex_amount DECIMAL(19,6), cex_date DATETIME);
CREATE TABLE ICA_TRADE (ctr_club LONG, ctr_transaction LONG, ctr_price DECIMAL(19,6),
  ctr_shares DECIMAL(19,6), ctr_commission DECIMAL(19,6), ctr_service_charge DECIMAL(19,6),
  ctr_uses_average_cost YESNO, ctr_service_charge_is_expense YESNO, ctr_date DATETIME);
CREATE TABLE ICA_SPINOFF (cso_club LONG, cso_transaction LONG, cso_source_security LONG,
  cso_spunoff_security LONG, cso_cost_basis_fraction DECIMAL(19,12), cso_price_per_share DECIMAL(19,6),
  cso_parent_price_per_share DECIMAL(19,6), cso_shares_received DECIMAL(19,6), cso_date DATETIME);
CREATE TABLE ICA_WITHDRAWAL (cwd_club LONG, cwd_transaction LONG, cwd_member LONG,
  cwd_cash_amount DECIMAL(19,6), cwd_flat_fee DECIMAL(19,6), cwd_cash_percent_penalty DECIMAL(19,6),
  cwd_is_full_withdrawal YESNO, cwd_penalty_affects_cash YESNO, cwd_is_jalvefen1_withdrawal YESNO,
  cwd_date DATETIME, cwd_payment_transaction LONG);
CREATE TABLE ICA_PETTY_CASH_DEPOSIT (cpc_club LONG, cpc_transaction LONG, cpc_member LONG,
  cpc_amount DECIMAL(19,6), cpc_date DATETIME);
CREATE TABLE ICA_DISTRIBUTION_TO_MEMBER (cdm_club LONG, cdm_transaction LONG, cdm_date DATETIME,
  cdm_amount DECIMAL(19,6), cdm_type BYTE, cdm_member LONG);
CREATE TABLE ICA_INDIVIDUAL_REMARKS (cir_club LONG, cir_transaction LONG, cir_date DATETIME, cir_member LONG,
  cir_remarks TEXT(255));
CREATE TABLE ICA_CLUB_VALUATION (ccv_club LONG, ccv_date DATETIME, ccv_is_official YESNO,
  CONSTRAINT pk_ICA_CLUB_VALUATION PRIMARY KEY (ccv_club, ccv_date));
CREATE TABLE ICA_SECURITY_VALUATION (csv_club LONG, csv_date DATETIME, csv_security LONG,
  csv_value DECIMAL(19,6), CONSTRAINT pk_ICA_SECURITY_VALUATION PRIMARY KEY (csv_club, csv_date, csv_security));
CREATE INDEX ix_ccl_transaction ON ICA_CASH_LEDGER (ccl_club, ccl_transaction);
CREATE INDEX ix_csl_transaction ON ICA_SECURITY_LEDGER (csl_club, csl_transaction);
CREATE INDEX ix_csl_security ON ICA_SECURITY_LEDGER (csl_club, csl_security, csl_date);
CREATE INDEX ix_cul_transaction ON ICA_UNIT_LEDGER (cul_club, cul_transaction);
CREATE VIEW ICA_TAX_LOT_DATE AS SELECT csl_club AS ctl_club, csl_tax_lot AS ctl_id, MIN(csl_date) AS ctl_tax_date
  FROM ICA_SECURITY_LEDGER GROUP BY csl_club, csl_tax_lot;
