/*
 * Builds the state return data from the report's loaded totals and per-member allocations, and
 * stores it. The second CalculateReportCA overload calls Load to fill a working Schedule K object
 * and the Schedule D. It then copies the detail records, sets the yes/no checkbox pairs and
 * formats club totals into a C565. Finally it splits the totals per member by unit ratio into one
 * C565K1 per member with any activity. The first overload runs that calculation and then replaces
 * the club's stored rows inside one database transaction. The other members are helpers over the
 * Allocations list and the transaction table, plus a static check on member balances at two fixed
 * year-ends.
 */
using System;
using System.Collections;


using System.Data;
using System.Data.OleDb;
using JalmeTro.Data;


namespace JalmeTro.ClubAccounting
{   
    public partial class ReportTaxPrinter2010 : Report
    {
        /// <summary>
        /// Adds up the amount of every record in Allocations whose member and distribution type
        /// both match. Duplicate records are summed, and the result is 0 when nothing matches.
        /// </summary>
        double GetMemberAllocation(int Member, int DistType)
        {
            double total = 0;
            foreach (CDistRecord item in Allocations)
            {
                if (item.type == DistType && item.member == Member) total += item.amount;
            }
            return total;
        }
        /// <summary>
        /// Returns true as soon as any allocation record of any type belongs to the member; it
        /// returns false when Allocations has no such record.
        /// </summary>
        bool MemberHasAllocations(int Member)
        {
            foreach (CDistRecord item in Allocations)
            {
                if (item.member == Member) return true;
            }

            return false;
        }


        /// <summary>
        /// Counts the club's withdrawal and withdrawal-payment transactions in the report period
        /// and reports whether at least one exists.
        /// </summary>
        public bool IsThereAWithdrawalThisYear()
        {
            IDbCommand cmd;
            int QtyOfRows;

            // The window excludes StartDate and includes EndDate, so a transaction dated exactly
            // on StartDate is not counted. The two type codes are written into the SQL text, while
            // club and dates are bound as parameters.
            cmd = club.DB.Cmd(
            "select count(*) as num_of_withd " +
            "  from " + club.DB.Prefix + "ICA_TRANSACTION " +
            "  where ctx_club=@club and " +
                      "ctx_date > @start_date and " +
                      "ctx_date <= @end_date and " +
                      "ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT + ")");
            club.DB.Param(cmd,"@club",club.ID);
            club.DB.Param(cmd,"@start_date",StartDate);
            club.DB.Param(cmd,"@end_date",EndDate);
            QtyOfRows = 0;
            // A count query yields a single row, so the loop just keeps the last value read;
            // QtyOfRows stays 0 if no row comes back.
            using (IDataReader rdr = cmd.ExecuteReader())
            {
                while (rdr.Read()) QtyOfRows=(int)rdr["num_of_withd"];
            }
            if (QtyOfRows <= 0) return false; else return true;
        }

        /// <summary>
        /// Looks at member balances at two hard-coded year-ends. It returns true only when some
        /// member held a balance at the first year-end and no member holds one at the second.
        /// </summary>
        public static bool ClubDissolvedNextYear(Club club)
        {
            bool activeMembers2010 = true;
            ArrayList members;

            members = club.loadAllMembers(new DateTime(2010,12,31));
            // Balances at or below 0.0001 count as zero, so rounding residue does not make a
            // member active.
            foreach (Member item in members) if (item.Balance > 0.0001) activeMembers2010 = false;
            if (activeMembers2010 == true) return false; // No member had a balance on 31122010, so it did not dissolve in 2011

            members = club.loadAllMembers(new DateTime(2011, 12, 31)); //Year 2011
            // A single member with a balance at the second year-end is enough to return false.
            foreach (Member item in members) if (item.Balance > 0.0001) return false;

            return true; // There are not members having balance on 31122011
        }

        /// <summary>
        /// Replaces the club's stored return. The return is computed, and then the old rows are
        /// deleted and the new rows are inserted in one transaction.
        /// </summary>
        public void CalculateReportCA(
            string ClubName, 
            string EIN, 
            string Street,
            string City,
            string State,
            string Zip, 
            DateTime FoundingDate,
            int SchedB1, string SchedB1Other, 
            bool SchedB2,
            bool SchedB3, 
            bool SchedB4, 
            bool SchedB5, 
            bool SchedB6, 
            bool SchedB7, 
            bool SchedB8, 
            bool SchedB9, 
            bool SchedB10, 
            bool SchedB11, 
            bool SchedB12, 
            bool SchedB13,
            bool Amended,
            double gov_interest,
            double gov_dividend,
            double tf_interest,
            double tf_dividend,
            Hashtable ssnmembers,
            Hashtable residents
            )
        {
            // These initial objects are replaced, because the overload below assigns all three out
            // parameters.
            C565 i565 = new C565();
            CSchedD SchedD = new CSchedD();
            ArrayList K1s = new ArrayList();

            // *******************************************
            // **** GENERATE A NEW REPORT
            // *******************************************
            CalculateReportCA(
                ClubName,
                EIN,
                Street,
                City,
                State,
                Zip,
                FoundingDate,
                SchedB1, SchedB1Other,
                SchedB2, SchedB3, SchedB4, SchedB5, SchedB6, SchedB7, SchedB8, SchedB9, SchedB10, SchedB11, SchedB12, SchedB13,
                Amended,
                gov_interest,
                gov_dividend,
                tf_interest,
                tf_dividend,
                ssnmembers,
                residents,
                out i565,
                out SchedD,
                out K1s
                );


            // The old rows are deleted in the order ATT2, ATT1, Schedule D attachments, Schedule
            // D, K-1 and finally the 565 row, and only then are the new rows inserted. Every
            // delete is filtered by the same club ID, so other clubs' rows are untouched.
            using (club.DB.BeginTran())
            {
                // Delete previously generated ones
                IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_CA_565_ATT2" + "         where tca6_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_CA_565_ATT1" + "         where tca5_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();
            
                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_CA_SCHED_D_ATT" + "      where tca4_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_CA_SCHED_D"  + "          where tca3_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_CA_K1"       + "               where tca2_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_CA_565"      + "              where tca1_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // **************** INSERT INTO TABLE::565   *******************
                this.Insert565_CA(i565);

                // **************** INSERT INTO TABLE::SchedD *******************
                this.InsertSchedD_CA(SchedD);

                // **************** INSERT INTO TABLE::K1s *******************
                foreach (C565K1 item in K1s)
                {
                    // Inserts one row per K-1 built by the calculation; members skipped there for
                    // having no activity get no row.
                    this.InsertK1_CA(item);
                }

                // The commit is reached only if every delete and insert above finished without
                // throwing.
                club.DB.CommitTran();
            }
        }


        /// <summary>
        /// Computes the return without touching the stored tables. It fills i565, SchedD and K1s
        /// from Load, the report's distribution totals, Members, Allocations and the caller's flags
        /// and adjustment amounts. The four gov/tf amounts feed every "c" (adjustment) and "t"
        /// (total) field pair below.
        /// </summary>
        public void CalculateReportCA(
            string ClubName, 
            string EIN, 
            string Street, 
            string City,
            string State,
            string Zip, 
            DateTime FoundingDate,
            int SchedB1, string SchedB1Other, 
            bool SchedB2,
            bool SchedB3, 
            bool SchedB4, 
            bool SchedB5, 
            bool SchedB6, 
            bool SchedB7, 
            bool SchedB8, 
            bool SchedB9, 
            bool SchedB10, 
            bool SchedB11, 
            bool SchedB12, 
            bool SchedB13, 
            bool Amended, // Signals that this is the corrected report
            double gov_interest,   // Government bond interest or dividends applied to the club account
            double gov_dividend,   //  *
            double tf_interest,    //  *
            double tf_dividend,    //  *
            Hashtable ssnmembers,
            Hashtable residents,
            out C565 i565,
            out CSchedD SchedD,
            out ArrayList K1s
            )
        {
            C1065 schedK = new C1065();
            SchedD = new CSchedD();
            // Load fills both schedK and SchedD; schedK serves only as a source of the detail
            // records copied into i565 below.
            Load(schedK, SchedD, true);
            
            string[] arrTIN = { "", "" };
            string tin = "";

            // Keeps only the digits of the EIN, dropping dashes and spaces.
            foreach (char ch in EIN)
            {
                if (ch >= '0' && ch <= '9') tin = tin + ch;
            }

            // For example, EIN "12-3456789" gives tin "123456789", arrTIN[0] "12" and arrTIN[1]
            // "3456789". With fewer than two digits both parts stay empty, and with exactly two
            // the second part is empty.
            if (tin.Length >= 2) arrTIN[0] = tin.Substring(0, 2);
            if (tin.Length > 2) arrTIN[1] = tin.Substring(2);

            if (Amended == true)
            {
                SchedD.amended = "amended";
            }

            SchedD.club_name = ClubName;
            SchedD.tin0 = arrTIN[0];
            SchedD.tin1 = arrTIN[1];

            i565 = new C565();
            // Copies the four detail record lists of Schedule K field by field into the matching
            // lists of the 565.
            foreach (C1065aux1record item in schedK.i4f.records)
            {
                i565.i4f.addRecord(item.a, item.b, item.c);
            }

            foreach (C1065aux1record item in schedK.i10.records)
            {
                i565.i10.addRecord(item.a, item.b, item.c);
            }

            foreach (C1065aux1record item in schedK.i22.records)
            {
                i565.i22.addRecord(item.a, item.b, item.c);
            }

            foreach (C1065aux2record item in schedK.i23.records)
            {
                i565.i23.addRecord(item.a, item.b, item.c, item.d, item.e, item.f);
            }


            // SchedB1 values 1 to 5 each tick one box from c2_10 to c2_14. Any other value, such
            // as 0 or 6, ticks the "other" box c2_15, whose text is SchedB1Other.
            if (SchedB1 == 1) { i565.c2_10 = true; }
            else if (SchedB1 == 2) { i565.c2_11 = true; }
            else if (SchedB1 == 3) { i565.c2_12 = true; }
            else if (SchedB1 == 4) { i565.c2_13 = true; }
            else if (SchedB1 == 5) { i565.c2_14 = true; }
            else { i565.c2_15 = true; } // Other

            // Each question flag sets exactly one box of a yes/no pair, for example c2_40 for true
            // or c2_60 for false. The other box is left as constructed.
            if (SchedB2 == true) { i565.c2_40 = true; }
            else { i565.c2_60 = true; }

            if (SchedB3 == true) { i565.c2_41 = true; }
            else { i565.c2_61 = true; }

            if (SchedB4 == true) { i565.c2_42 = true; }
            else { i565.c2_62 = true; }

            if (SchedB5 == true) { i565.c2_44 = true; }
            else { i565.c2_64 = true; }

            if (SchedB6 == true) { i565.c2_45 = true; }
            else { i565.c2_65 = true; }

            if (SchedB7 == true) { i565.c2_46 = true; }
            else { i565.c2_66 = true; }

            if (SchedB8 == true) { i565.c2_47 = true; }
            else { i565.c2_67 = true; }

            if (SchedB9 == true) { i565.c2_48 = true; }
            else { i565.c2_68 = true; }

            if (SchedB10 == true) { i565.c2_49 = true; }
            else { i565.c2_69 = true; }

            if (SchedB11 == true) { i565.c2_50 = true; }
            else { i565.c2_70 = true; }

            if (SchedB12 == true) { i565.c2_51 = true; }
            else { i565.c2_71 = true; }

            if (SchedB13 == true) { i565.c2_54 = true; }
            else { i565.c2_74 = true; }

            FoundingDate.ToShortDateString();

            // Must check the balance of the club rather than the market value, because if you get a withdrawal for committee salary payment, the check will be according to the balance no the market value.
            double cibalance = 0;
            // The size test adds the cost basis of every security held at EndDate to the balance
            // of each account loaded for EndDate.
            foreach (Security item in club.loadAllSecurities(EndDate))  cibalance += item.cost_basis; // Value in accounting format... debits - credits
            
            foreach (CAccount item in club.loadAllAccounts(EndDate, true, false, false))
            {
                cibalance += item.balance; // Value in accounting format... debits - credits
            }

            // A combined balance below 600000 ticks c2_19; 600000 or more ticks c2_29.
            if (cibalance < 600000) i565.c2_19 = true; else i565.c2_29 = true;

            double interestTotal, dividendTotal, stcgTotal, ltcgTotal, ltcg5yTotal, otherIncomeTotal, charitableTotal, expensesTotal, netTotal, forTaxTotal;
            double foreignTaxTotal, taxFreeTotal, noDeductableTotal, cashWithdrawnTotal, stockWithdrawnTotal, ret_limit_cub;
            // Club-wide totals per distribution type, taken from GetDistributionTotal. Dividends
            // combine the regular and money-market types.
            interestTotal = this.GetDistributionTotal(TAccount.DIST_INTEREST);
            dividendTotal = this.GetDistributionTotal(TAccount.DIST_DIVIDEND) + this.GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            stcgTotal = this.GetDistributionTotal(TAccount.DIST_US_STCG);
            ltcgTotal = this.GetDistributionTotal(TAccount.DIST_US_LTCG);
            ltcg5yTotal = this.GetDistributionTotal(TAccount.DIST_US_5YCG);
            otherIncomeTotal = this.GetDistributionTotal(TAccount.DIST_INCOME);
            // Charity, expense and foreign-tax totals are negated, so a negative stored total
            // appears as a positive amount on the form.
            charitableTotal = -this.GetDistributionTotal(TAccount.DIST_CHARITY);
            expensesTotal = -this.GetDistributionTotal(TAccount.DIST_EXPENSE);
            netTotal = interestTotal + dividendTotal + otherIncomeTotal;
            forTaxTotal = expensesTotal;
            foreignTaxTotal = -this.GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            taxFreeTotal = this.GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);   // Printed negative on second page
            noDeductableTotal = this.GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
            cashWithdrawnTotal = TotalCashWithdrawn;
            stockWithdrawnTotal = TotalStockWithdrawn;


            
            // I add to interes and dividends the total of the government interests and dividends
            ret_limit_cub = interestTotal + dividendTotal + stcgTotal + ltcgTotal + ltcg5yTotal + otherIncomeTotal - expensesTotal+tf_interest-gov_interest+tf_dividend - gov_dividend;




            double r4;
            // r4 keeps the retained-earnings figure that includes the tf and gov adjustments. This
            // matters because ret_limit_cub is reset without them further down, and r4 is reused
            // per member in the K-1 loop.
            r4 = ret_limit_cub; // Retained earnings



            // Counts every key in Members, including members who later get no K-1 because they had
            // no activity.
            int numOfMembers = Members.Keys.Count;

            // Ticks c1_1 only when the founding year is 2010.
            i565.c1_1 = FoundingDate.Year == 2010;

            i565.c1_3 = true;
            // c1_3 stays true only if no member loaded for EndDate has a balance above 0.001.
            foreach  (Member item in club.loadAllMembers(EndDate)) { if (item.Balance>0.001) i565.c1_3 = false; }


            i565.c1_7 = Amended; // This is amended report
            

            // Ticks c3_1 when the foreign tax total is under one cent, which includes any negative
            // value.
            i565.c3_1 = foreignTaxTotal < 0.01;
            i565.generated = true;

            // The club name goes on the header of each of the four pages, and the EIN on pages two
            // to four.
            i565.f1_4 = i565.f2_201 = i565.f3_201 = i565.f4_201 = ClubName;
            i565.f1_5 = Street;
            i565.f1_7 = City;
            i565.f1_60 = Zip;
            i565.f1_58 = arrTIN[0];
            i565.f1_9 = arrTIN[1];
            i565.f2_202 = i565.f3_202 = i565.f4_202 = EIN;
            i565.f1_10 = FoundingDate.ToShortDateString();

            // Number of shareholders/members/partners
            i565.f1_15 = numOfMembers + "";
            i565.f2_18 = SchedB1Other;

            double tmpNetAmount = interestTotal + dividendTotal + stcgTotal + ltcgTotal + ltcg5yTotal + otherIncomeTotal - expensesTotal; /* Retained earnings w/o gov interests and dividends */


            // From here ret_limit_cub is the plain net amount. Example: interest 1000, dividends
            // 500 and expenses 200 give 1300, whatever the gov/tf inputs are.
            ret_limit_cub = tmpNetAmount; // this equals r4 w/o the Gov Intr & Div

            // Each amount fills a pair of fields, one from CUtils.getIntPart and one from
            // CUtils.getFloatPart, both called with true.
            i565.f3_11  = CUtils.getIntPart(interestTotal, true);   i565.f3_12  = CUtils.getFloatPart(interestTotal, true);
            i565.f3_13  = CUtils.getIntPart(dividendTotal, true);   i565.f3_14  = CUtils.getFloatPart(dividendTotal, true);
            // The "c" fields hold tf minus gov and the "t" fields hold the base total plus that
            // difference. Example: interest 1000, tf_interest 50 and gov_interest 20 give c = 30
            // and t = 1030.
            i565.f3_11c = CUtils.getIntPart(tf_interest-gov_interest, true); i565.f3_12c = CUtils.getFloatPart(tf_interest-gov_interest, true);
            i565.f3_13c = CUtils.getIntPart(tf_dividend-gov_dividend, true); i565.f3_14c = CUtils.getFloatPart(tf_dividend-gov_dividend, true);
            i565.f3_11t = CUtils.getIntPart(tf_interest - gov_interest+interestTotal, true); i565.f3_12t = CUtils.getFloatPart(tf_interest - gov_interest + interestTotal, true);
            i565.f3_13t = CUtils.getIntPart(tf_dividend - gov_dividend + dividendTotal, true); i565.f3_14t = CUtils.getFloatPart(tf_dividend - gov_dividend + dividendTotal, true);


            i565.f3_17  = CUtils.getIntPart(stcgTotal, true);       i565.f3_18  = CUtils.getFloatPart(stcgTotal, true);
            // Long-term gain includes the five-year gain, which is also shown on its own in f3_75.
            i565.f3_19  = CUtils.getIntPart(ltcgTotal + ltcg5yTotal, true);    i565.f3_20  = CUtils.getFloatPart(ltcgTotal + ltcg5yTotal, true);
            // f3_75 is blanked when the five-year gain rounds to 0.00, so no zero amount is
            // printed there.
            i565.f3_75  = Format.Financial(ltcg5yTotal);           if (Math.Round(ltcg5yTotal,2) == 0) i565.f3_75 = "";
            i565.f3_21  = CUtils.getIntPart(otherIncomeTotal, true);i565.f3_22  = CUtils.getFloatPart(otherIncomeTotal, true);
            // Charitable contributions
            i565.f3_29  = CUtils.getIntPart(charitableTotal, true); i565.f3_30  = CUtils.getFloatPart(charitableTotal, true);
            //Deductible expenses
            i565.f3_33  = CUtils.getIntPart(expensesTotal, true);   i565.f3_34  = CUtils.getFloatPart(expensesTotal, true);
            //Net Income
            i565.f3_55  = CUtils.getIntPart(netTotal, true);        i565.f3_56  = CUtils.getFloatPart(netTotal, true);
            i565.f3_55c = CUtils.getIntPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true); i565.f3_56c = CUtils.getFloatPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f3_55t = CUtils.getIntPart(netTotal + tf_dividend - gov_dividend + tf_interest - gov_interest, true); i565.f3_56t = CUtils.getFloatPart(netTotal + tf_dividend - gov_dividend + tf_interest - gov_interest, true);

            i565.f3_57  = CUtils.getIntPart(forTaxTotal, true);     i565.f3_58  = CUtils.getFloatPart(forTaxTotal, true);
            // The f3_103/f3_104 pair is always built from zero.
            i565.f3_103 = CUtils.getIntPart(0,true);                i565.f3_104 = CUtils.getFloatPart(0,true);
            // Like f3_75, f3_101 is left empty when TotalForTax rounds to 0.00.
            i565.f3_101 = Format.Financial(TotalForTax);                      if (Math.Round(TotalForTax,2) == 0) i565.f3_101 = "";

            i565.f3_85  = CUtils.getIntPart(foreignTaxTotal, true); i565.f3_86 = CUtils.getFloatPart(foreignTaxTotal, true);
            i565.f3_91  = CUtils.getIntPart(taxFreeTotal, true);    i565.f3_92 = CUtils.getFloatPart(taxFreeTotal, true);
            // The tax-free interest "c" column is -tf_interest, and its "t" column adds
            // taxFreeTotal to that. For the dividend pair below, both columns are -tf_dividend.
            i565.f3_91c = CUtils.getIntPart(-tf_interest, true);    i565.f3_92c = CUtils.getFloatPart(-tf_interest, true);
            i565.f3_91t = CUtils.getIntPart(-tf_interest + taxFreeTotal, true); i565.f3_92t = CUtils.getFloatPart(-tf_interest + taxFreeTotal, true);
            i565.f3_93c = CUtils.getIntPart(-tf_dividend, true);    i565.f3_94c = CUtils.getFloatPart(-tf_dividend, true);
            i565.f3_93t = CUtils.getIntPart(-tf_dividend, true);    i565.f3_94t = CUtils.getFloatPart(-tf_dividend, true);
            i565.f3_95  = CUtils.getIntPart(-noDeductableTotal, true); i565.f3_96  = CUtils.getFloatPart(-noDeductableTotal, true);
            // Cash withdrawn from the account
            i565.f3_97  = CUtils.getIntPart(cashWithdrawnTotal, true);    i565.f3_98  = CUtils.getFloatPart(cashWithdrawnTotal, true);
            // Stock withdrawn from the account
            i565.f3_99  = CUtils.getIntPart(stockWithdrawnTotal, true); i565.f3_100 = CUtils.getFloatPart(stockWithdrawnTotal, true);

            // Fills the page-four retained earnings row from the unadjusted ret_limit_cub, with
            // its "c" and "t" columns built as on page three.
            i565.f4_1   = CUtils.getIntPart(ret_limit_cub, true);   i565.f4_2   = CUtils.getFloatPart(ret_limit_cub, true);
            i565.f4_1c  = CUtils.getIntPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);   
            i565.f4_2c  = CUtils.getFloatPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f4_1t  = CUtils.getIntPart(ret_limit_cub + tf_dividend - gov_dividend + tf_interest - gov_interest, true);   
            i565.f4_2t  = CUtils.getFloatPart(ret_limit_cub + tf_dividend - gov_dividend + tf_interest - gov_interest, true);

            //Balance sheet information

            if (SchedB1 == 2 || SchedB1 == 3 || SchedB1 == 4)
            {
                // SchedB1 values 2, 3 or 4 put retained earnings in f4_10, and any other value
                // puts them in f4_4. Both read r4 while it still holds the club-wide adjusted
                // figure, before the loop below reuses it.
                i565.f4_10 = Format.Financial(r4);
            }
            else
            {
                i565.f4_4 = Format.Financial(r4);
            }

            // *******************************************************
            // ***** NOW DO THE LOOP FOR THE K-1s
            // *******************************************************
            K1s = new ArrayList();
            // Builds one K-1 per member in Members, using unit ratios for percentages and the
            // prorated gov/tf amounts, and Allocations for the member's own income and expense
            // figures.
            foreach (int item in Members.Keys)
            {
                DistMember TotalMember = (DistMember)Members[item];

                double startUnits, endUnits, startUnitsPlusAnnounced, endUnitsPlusAnnounced, ratio, ratioPlusAnnounced, r4PlusAnnounced;
                double TsInterestEnd, TsDividendEnd, gInterestEnd, gDividendEnd;

                double interest, dividend, stcg, ltcg, ltcg5y, otherIncome, charitable, expenses, net, forTax, result1, result2;
                double foreignTax, taxFree, noDeductable, cashWithdrawn, stockWithdrawn;

                // The four unit totals are club-wide, so they are the same on every pass; only the
                // member's own units change.
                startUnits = totalStartUnits;
                endUnits = totalEndUnits;
                // An end total below 0.003 units is treated as zero, which sets every member's end
                // percentage to 0 and with it all prorated amounts.
                if (endUnits < 0.003) endUnits = 0;
                startUnitsPlusAnnounced = totalStartUnitsPlusAnnounced;
                endUnitsPlusAnnounced = totalEndUnitsPlusAnnounced;
                if (endUnitsPlusAnnounced < 0.003) endUnitsPlusAnnounced = 0;
                
                C565K1 i565K1 = new C565K1();

                // Percentages are the member's units over the club total times 100. Example: 25 of
                // 200 start units gives ratio 12.5, and a zero total gives 0 instead of dividing
                // by zero.
                if (startUnits == 0) ratio = 0; else ratio = 100 * TotalMember.StartUnits / startUnits;
                if (endUnits == 0) r4 = 0; else r4 = 100 * TotalMember.EndUnits / endUnits;
                

                if (startUnitsPlusAnnounced == 0) ratioPlusAnnounced = 0; else ratioPlusAnnounced = 100 * TotalMember.StartUnitsPlusAnnounced / startUnitsPlusAnnounced;
                if (endUnitsPlusAnnounced == 0) r4PlusAnnounced = 0; else r4PlusAnnounced = 100 * TotalMember.EndUnitsPlusAnnounced / endUnitsPlusAnnounced;
                
                // The gov/tf amounts are spread by end-of-year percentage. Example: tf_interest 80
                // with r4 12.5 gives TsInterestEnd 10.
                TsInterestEnd = tf_interest * r4 / 100;
                TsDividendEnd = tf_dividend * r4 / 100;
                gInterestEnd = gov_interest * r4 / 100;
                gDividendEnd = gov_dividend * r4 / 100;
                

                
                // The member's own figures come from the allocation records and use the same types
                // and sign rules as the club totals.
                interest = GetMemberAllocation(item, TAccount.DIST_INTEREST);
                dividend = GetMemberAllocation(item, TAccount.DIST_DIVIDEND) + GetMemberAllocation(item, TAccount.DIST_MMDIVIDEND);

                stcg = GetMemberAllocation(item, TAccount.DIST_US_STCG);
                ltcg = GetMemberAllocation(item, TAccount.DIST_US_LTCG);
                ltcg5y = GetMemberAllocation(item, TAccount.DIST_US_5YCG);
                otherIncome = GetMemberAllocation(item, TAccount.DIST_INCOME);
                charitable = -GetMemberAllocation(item, TAccount.DIST_CHARITY);
                expenses = -GetMemberAllocation(item, TAccount.DIST_EXPENSE);
                net = interest + dividend + otherIncome;
                result1 = expenses;
                // result2 prorates the club's TotalForTax by the end percentage, while forTax is
                // set to 0.
                result2 = TotalForTax * r4/100;
                forTax = 0;
                foreignTax = -GetMemberAllocation(item, TAccount.DIST_FOREIGN_TAX);
                taxFree = GetMemberAllocation(item, TAccount.DIST_TAX_FREE_INTEREST);
                noDeductable = GetMemberAllocation(item, TAccount.DIST_EXPENSE_NODEDUCT);
                cashWithdrawn = TotalMember.CashWithdrawn;
                stockWithdrawn = TotalMember.StockWithdrawn;

                // A member is skipped only when every ratio and amount is under 0.00001 in
                // absolute value; that member is not added to K1s and gets no stored K-1.
                if (
                        Math.Abs(ratio) < 0.00001 && Math.Abs(r4) < 0.00001 && Math.Abs(ratioPlusAnnounced) < 0.00001 && Math.Abs(r4PlusAnnounced) < 0.00001 && Math.Abs(interest) < 0.00001 && 
                        Math.Abs(dividend) < 0.00001 && Math.Abs(stcg) < 0.00001 && Math.Abs(ltcg) < 0.00001 && Math.Abs(ltcg5y) < 0.00001 && Math.Abs(otherIncome) < 0.00001 && Math.Abs(charitable) < 0.00001 &&
                        Math.Abs(expenses) < 0.00001 && Math.Abs(net) < 0.00001 && Math.Abs(result1) < 0.00001 && Math.Abs(result2) < 0.00001 && Math.Abs(forTax) < 0.00001 && Math.Abs(foreignTax) < 0.00001 &&
                        Math.Abs(taxFree) < 0.00001 && Math.Abs(noDeductable) < 0.00001 && Math.Abs(cashWithdrawn) < 0.00001 && Math.Abs(stockWithdrawn) < 0.00001)
                {
                    // No activity: no K-1 for this member

                }
                else
                {

                    // Withdrawn flag
                    bool withdrawn = TotalMember.Withdrawn;

                    // Full name of the member
                    string l12;
                    l12 = TotalMember.FirstName + " " + TotalMember.LastName;

                    string l13, l14;
                    l13 = TotalMember.Street1 + " " + TotalMember.Street2;
                    l14 = TotalMember.City + " " + TotalMember.State + " " + TotalMember.Zip;

                    string SSN = TotalMember.SSN;
                    // When the member record has an empty SSN, the value the caller passed in
                    // ssnmembers under the member's key is used instead.
                    if (SSN == "" && ssnmembers.ContainsKey(item)) SSN = (string)ssnmembers[item];

                    string l15_25, l16_25, l27_31;
                    l15_25 = ClubName;
                    l16_25 = Street;
                    l27_31 = City + "  " + State + " " + Zip;
                        

                    // userName joins the full name with the SSN as returned by CUtils.formatSSN.
                    i565K1.userName = l12 + " , " + CUtils.formatSSN(SSN);
                        
                    // EIN
                    i565K1.f1_4 = arrTIN[0];
                    i565K1.f1_5 = arrTIN[1];
                    i565K1.f1_6 = SSN;
                    i565K1.f1_7 = l12;
                    i565K1.f1_8 = l13;
                    i565K1.f1_9 = l14;

                    i565K1.f1_10 = l15_25;
                    i565K1.f1_11 = l16_25;
                    i565K1.f1_12 = l27_31;

                    // Percentages are always printed with two decimals, even 0.00, and the same
                    // rounded value fills two fields each for start and end.
                    i565K1.f1_13 = Math.Round(ratio, 2).ToString("0.00");
                    i565K1.f1_14 = Math.Round(ratio, 2).ToString("0.00");
                    i565K1.f1_15 = Math.Round(ratioPlusAnnounced, 2).ToString("0.00");
                    i565K1.f1_16 = Math.Round(r4, 2).ToString("0.00");
                    i565K1.f1_17 = Math.Round(r4, 2).ToString("0.00");
                    i565K1.f1_18 = Math.Round(r4PlusAnnounced, 2).ToString("0.00");
                    // Amount fields use an empty string instead of "0.00" whenever the value
                    // rounds to zero.
                    i565K1.f1_33 = Math.Round(interest, 2) == 0 ? "" : Math.Round(interest, 2).ToString("0.00");
                    i565K1.f1_34 = Math.Round(dividend, 2) == 0 ? "" : Math.Round(dividend, 2).ToString("0.00");

                    // Member adjustment columns follow the club pattern: prorated tf minus
                    // prorated gov, then added to the member's own amount for the "t" field.
                    i565K1.f1_33c = Math.Round(TsInterestEnd - gInterestEnd, 2) == 0 ? "" : Math.Round(TsInterestEnd - gInterestEnd, 2).ToString("0.00");
                    i565K1.f1_34c = Math.Round(TsDividendEnd - gDividendEnd, 2) == 0 ? "" : Math.Round(TsDividendEnd - gDividendEnd, 2).ToString("0.00");
                    
                    i565K1.f1_33t = Math.Round(interest + TsInterestEnd - gInterestEnd, 2) == 0 ? "" : Math.Round(interest + TsInterestEnd - gInterestEnd, 2).ToString("0.00");
                    i565K1.f1_34t = Math.Round(dividend + TsDividendEnd - gDividendEnd, 2) == 0 ? "" : Math.Round(dividend + TsDividendEnd - gDividendEnd, 2).ToString("0.00");

                    i565K1.f1_36 = Math.Round(stcg, 2) == 0 ? "" : Math.Round(stcg, 2).ToString("0.00");
                    // f1_38 carries long-term gain including the five-year gain, and f1_37 shows
                    // the five-year gain alone, as on the club form.
                    i565K1.f1_38 = Math.Round(ltcg + ltcg5y, 2) == 0 ? "" : Math.Round(ltcg + ltcg5y, 2).ToString("0.00");
                    i565K1.f1_37 = Math.Round(ltcg5y, 2) == 0 ? "" : Math.Round(ltcg5y, 2).ToString("0.00");
                    i565K1.f1_39 = Math.Round(otherIncome, 2) == 0 ? "" : Math.Round(otherIncome, 2).ToString("0.00");
                    // Charitable contributions
                    i565K1.f1_43 = Math.Round(charitable, 2) == 0 ? "" : Math.Round(charitable, 2).ToString("0.00");
                    i565K1.f1_45 = Math.Round(expenses, 2) == 0 ? "" : Math.Round(expenses, 2).ToString("0.00");

                    i565K1.f2_2 = Math.Round(net, 2) == 0 ? "" : Math.Round(net, 2).ToString("0.00");
                    i565K1.f2_2c = Math.Round(TsInterestEnd - gInterestEnd + TsDividendEnd - gDividendEnd , 2) == 0 ? "" : Math.Round(TsInterestEnd - gInterestEnd + TsDividendEnd - gDividendEnd, 2).ToString("0.00");
                    i565K1.f2_2t = Math.Round(net + TsInterestEnd - gInterestEnd +TsDividendEnd - gDividendEnd, 2) == 0 ? "" : Math.Round(net + TsInterestEnd - gInterestEnd + TsDividendEnd - gDividendEnd, 2).ToString("0.00");
                    i565K1.f2_3 = Math.Round(result1, 2) == 0 ? "" : Math.Round(result1, 2).ToString("0.00");

                    i565K1.f2_14 = Math.Round(forTax, 2) == 0 ? "" : Math.Round(forTax, 2).ToString("0.00");
                    i565K1.f2_15 = Math.Round(result2, 2) == 0 ? "" : Math.Round(result2, 2).ToString("0.00");
                    i565K1.f2_23 = Math.Round(foreignTax, 2) == 0 ? "" : Math.Round(foreignTax, 2).ToString("0.00");
                    i565K1.f2_27 = Math.Round(taxFree, 2) == 0 ? "" : Math.Round(taxFree, 2).ToString("0.00");

                    // The tax-free interest "t" field combines the allocated tax-free amount with
                    // -TsInterestEnd. Both dividend fields use only -TsDividendEnd.
                    i565K1.f2_27c = Math.Round(-TsInterestEnd, 2) == 0 ? "" : Math.Round(- TsInterestEnd, 2).ToString("0.00");
                    i565K1.f2_27t = Math.Round(taxFree - TsInterestEnd, 2) == 0 ? "" : Math.Round(taxFree - TsInterestEnd, 2).ToString("0.00");

                    i565K1.f2_28c = Math.Round(- TsDividendEnd, 2) == 0 ? "" : Math.Round(-TsDividendEnd, 2).ToString("0.00");
                    i565K1.f2_28t = Math.Round(-TsDividendEnd, 2) == 0 ? "" : Math.Round(-TsDividendEnd, 2).ToString("0.00");

                    i565K1.f2_29 = Math.Round(-noDeductable, 2) == 0 ? "" : Math.Round(-noDeductable, 2).ToString("0.00");
                    //Cash & stock withdrawn
                    i565K1.f2_30 = Math.Round(cashWithdrawn, 2) == 0 ? "" : Math.Round(cashWithdrawn, 2).ToString("0.00");
                    i565K1.f2_31 = Math.Round(stockWithdrawn, 2) == 0 ? "" : Math.Round(stockWithdrawn, 2).ToString("0.00");

     
     
                    // SchedB1 values 3 or 4 tick c1_3 and value 2 ticks c1_2, clearing c1_1 in
                    // both cases; other values leave these boxes as constructed.
                    if (SchedB1 == 3 || SchedB1 == 4) { i565K1.c1_1 = false; i565K1.c1_3 = true; }
                    else if (SchedB1 == 2) { i565K1.c1_1 = false; i565K1.c1_2 = true; }

                    // Ticks c2_1 when the member's foreign tax does not round to 0.00.
                    i565K1.c2_1 = Math.Round(foreignTax, 2) == 0 ? false : true;

                    // Amended report
                     if (Amended == true)
                     {
                        // Set only for amended reports; otherwise c1_8 keeps its constructed
                        // value.
                        i565K1.c1_8 = true;
                     }
                    
                    i565K1.c1_7 = withdrawn;

                    // A member whose key appears in residents ticks c1_10, and every other member
                    // ticks c1_9, so exactly one of the two is true.
                    i565K1.c1_10 = residents.ContainsKey(item);
                    i565K1.c1_9 = !i565K1.c1_10;                    

                    // memId ties the K-1 to its member key, and the record is inserted as-is by
                    // the first overload.
                    i565K1.memId = item;

                    K1s.Add(i565K1);
                }
                
            }
        }
    }
}
