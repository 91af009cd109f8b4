/*
 * Builds the Wisconsin partnership return and one schedule per member for the club's tax period,
 * and reads a saved member schedule back from the database. CalculateReportWI first adds up
 * distribution totals by account type into the club-level lines of a C1065WI. It then adds gross
 * sales queried from the security ledger. Finally it splits amounts per member, using each
 * member's allocations and unit percentages, into CK1_WI objects collected in K1s. Both methods
 * use fields shared across the partial class, such as club, Members, StartDate, EndDate and the
 * unit and withdrawal totals. getK1_WI only reads the table and does no calculation.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;
namespace JalmeTro.ClubAccounting
{
 public partial class ReportTaxPrinter2012:Report
 {

  public void CalculateReportWI(string ClubName,string EIN,
   string Street,string City,string State,string Zip,
   DateTime ClubStartDate,int PartnershipType,bool Amended,bool Final,
   string InterestUS,string InterestWI,string ContactName,string ContactPhone,
   string ContactFax,Hashtable ssnmembers,
   Hashtable partner_status,Hashtable partner_state,
   out C1065WI i1065,out ArrayList K1s)
  {

   C1065 form1065=new C1065();
   CSchedD schedD=new CSchedD();
   Load(form1065,schedD);

   // These club totals are kept as locals because interest, charity and taxfreeinterest later
   // serve as denominators when one member's share of a single club-wide input is derived.
   double interest=GetDistributionTotal(TAccount.DIST_INTEREST);
   double dividends=GetDistributionTotal(TAccount.DIST_DIVIDEND)+
    GetDistributionTotal(TAccount.DIST_MMDIVIDEND);

      double q_divident=GetDistributionTotal(TAccount.DIST_QDIVIDEND);
      double ust_stcg=GetDistributionTotal(TAccount.DIST_US_STCG);
      double ust_ltcg=GetDistributionTotal(TAccount.DIST_US_LTCG);
      double ust_stcg_p55=GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
      double ust_ltcg_p55=GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
      double ust_5cg=GetDistributionTotal(TAccount.DIST_US_5YCG);


   double charity=-GetDistributionTotal(TAccount.DIST_CHARITY);
   double income=GetDistributionTotal(TAccount.DIST_INCOME);
   double expenses=-GetDistributionTotal(TAccount.DIST_EXPENSE);
      double foreignTax=GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);

      double taxfreeinterest=GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
      double expenses_nd=GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

      double taxable_income=totalDistributed
       -expenses_nd-taxfreeinterest;



   i1065=new C1065WI();
   i1065.club_name=ClubName;
   i1065.club_address=Street;
   i1065.club_city=City;
   i1065.club_state=State;
   i1065.club_zip=Zip;
   i1065.club_ein=EIN;
   i1065.club_business_code="525990";
   i1065.club_formation_state="WI";
   i1065.club_formation_year=
       ClubStartDate.Year.ToString();
   i1065.contact_person=ContactName;
   i1065.contact_phone=ContactPhone;
   i1065.contact_fax=ContactFax;
   // Exactly one entity box is checked for values 1 to 5 (1 partnership, 2 LP, 3 LLC, 4 LLP, 5
   // other); any other value leaves every box unchecked.
   i1065.c1_partnership=PartnershipType==1;
   i1065.c2_llp=PartnershipType==4;
   i1065.c3_lp=PartnershipType==2;
   i1065.c4_llc=PartnershipType==3;
   i1065.c5_other=PartnershipType==5;
   i1065.c_amended=Amended;
   i1065.c_final=Final;

   i1065.line5=GetDistributionTotal(TAccount.DIST_INTEREST);
   // If InterestWI does not parse, TryParse leaves line5_2 at 0. Example: line5 1200 and
   // InterestWI "300" give line5_3 = 1500.
   double.TryParse(InterestWI,out i1065.line5_2);
   i1065.line5_3=i1065.line5+i1065.line5_2;
   i1065.line6_3=i1065.line6=
    GetDistributionTotal(TAccount.DIST_DIVIDEND)+
    GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
   i1065.line8=i1065.line8_3=ust_stcg;
   i1065.line9=i1065.line9_3=ust_ltcg+ust_5cg;
   i1065.line11=i1065.line11_3=GetDistributionTotal(TAccount.DIST_INCOME);

   i1065.line13a=i1065.line13a_3=
    -GetDistributionTotal(TAccount.DIST_CHARITY);
   i1065.line13d=i1065.line13d_3=
    -GetDistributionTotal(TAccount.DIST_EXPENSE);
   i1065.line16d=i1065.line16d_3=TotalForTax;
   i1065.line16l=i1065.line16l_3=
    -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
   // c_paid is only ever set to true here; with no foreign tax it keeps its default.
   if(i1065.line16l!=0) i1065.c_paid=true;
   i1065.line_18a=GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
   // The adjustment is the negated InterestWI, so line_18a_3 nets it out. Example: 500 tax-free
   // interest and 300 give 200.
   i1065.line_18a_2=-i1065.line5_2;
   i1065.line_18a_3=i1065.line_18a+i1065.line_18a_2;
   i1065.line_18c=i1065.line_18c_3=
    GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
   i1065.line_19a=i1065.line_19a_3=TotalCashWithdrawn;
   i1065.line_19b=i1065.line_19b_3=TotalStockWithdrawn;
   i1065.line_20a=i1065.line5+i1065.line6+i1065.line11;
   i1065.line_20a_2=i1065.line5_2;
   i1065.line_20a_3=i1065.line_20a+i1065.line_20a_2;
   i1065.line_20b=i1065.line_20b_3=i1065.line13d;
   // InterestUS fills the attachment: col2 is its negative and col3 is zero, so the attachment
   // nets to nothing, and col2 is what reduces line_21.
   double.TryParse(InterestUS,out i1065.att_col1);
   i1065.att_col2=-i1065.att_col1;
   i1065.att_col3=0;
   // Example: 1000+500+200+300+100-50-80 with att_col2 -400 gives 1570.
   i1065.line_21=i1065.line5+i1065.line6+i1065.line8+i1065.line9
    +i1065.line11-i1065.line13a-i1065.line13d
    +i1065.att_col2;
   i1065.line_21_3=i1065.line5_3+i1065.line6_3+i1065.line8_3+i1065.line9_3
    +i1065.line11_3-i1065.line13a_3-i1065.line13d_3
    +i1065.att_col2;

   // line 22 sales
   double sales=0;
   // Sums sale basis for ledger rows dated from StartDate up to, but excluding, EndDate. Rows
   // whose transaction is any of the three withdrawal types are left out, so withdrawn securities
   // do not count toward sales. The join matches on both transaction id and club.
   IDbCommand cmd=club.DB.Cmd(" SELECT sum(csl_sale_basis) AS GrossSales "+
    " FROM  "+club.DB.Prefix+"ICA_SECURITY_LEDGER SL inner join "+club.DB.Prefix+"ICA_TRANSACTION T on T.ctx_id=SL.csl_transaction and T.ctx_club=SL.csl_club "+
    " WHERE (csl_club=@club) and (csl_date>=@start_date) and (csl_date<@end_date) "+
    " and (ctx_type not in ("+
    TAccount.WITHDRAWAL+","+TAccount.WITHDRAWAL_PAYMENT+","+TAccount.WITHDRAWAL_VALUE+"))");
   club.DB.Param(cmd,"@club",club.ID);
   club.DB.Param(cmd,"@start_date",StartDate);
   club.DB.Param(cmd,"@end_date",EndDate);
   using(IDataReader sr=cmd.ExecuteReader())
   {
    // SUM yields NULL when no rows match, so sales stays 0. The value is unboxed as decimal first,
    // and a provider returning another type would make the cast throw.
    if(sr.Read() && !sr.IsDBNull(sr.GetOrdinal("GrossSales")))
     sales=(double)(decimal)sr["GrossSales"];
   }


    i1065.line_22_3=i1065.line5_3+i1065.line6_3+i1065.line11_3+sales;

    // Calculate member allocations
   K1s=new ArrayList();

    // Members is a Hashtable, so the order of K1s follows hashtable enumeration, not member id or
    // name.
    foreach(int mem in Members.Keys)
   {
    DistMember m=(DistMember)Members[mem];
    CK1_WI k1=new CK1_WI();

    double allStartUnits=totalStartUnits;
    double allEndUnits=totalEndUnits;
    // An end total below 0.003 units counts as zero, which makes every member's end percentage 0
    // instead of a ratio over a near-empty total. Example: 0.002 units gives pctEnd 0 for all.
    if(allEndUnits<0.003) allEndUnits=0;

    double allStartUAnnounced=totalStartUnitsPlusAnnounced;
    double allEndUAnnounced=totalEndUnitsPlusAnnounced;
    if(allEndUAnnounced<0.003) allEndUAnnounced=0;

    // Percentages are on a 0–100 scale. Example: 25 of 200 units gives 12.5. The announced-unit
    // variants fill column 3 of d1 and d2.
    double pctStart=allStartUnits!=0?(100*m.StartUnits/allStartUnits):0;
    double pctEnd=allEndUnits!=0?(100*m.EndUnits/allEndUnits):0;
    double pct2Start=allStartUAnnounced!=0?(100*m.StartUnitsPlusAnnounced/allStartUAnnounced):0;
    double pct2End=allEndUAnnounced!=0?(100*m.EndUnitsPlusAnnounced/allEndUAnnounced):0;

    k1.name=m.FirstName+" "+m.LastName;
    k1.ssn=m.SSN;
    if(k1.ssn=="" && ssnmembers.ContainsKey(mem)) //if SSN was not set
     k1.ssn=(string)ssnmembers[mem]; //set it from members table
    k1.address=m.Street1+" "+m.Street2;
    k1.state=m.State;
    k1.city=m.City;
    k1.zip=m.Zip;
    k1.club_ein=i1065.club_ein;
    k1.club_name=i1065.club_name;
    k1.club_address=i1065.club_address;
    k1.club_city=i1065.club_city;
    k1.club_state=i1065.club_state;
    k1.club_zip=i1065.club_zip;
    // Equals on the stored object matches only the string "2"; any other value, or a missing key,
    // makes the partner general.
    k1.c_limited=partner_status.ContainsKey(mem) && partner_status[mem].Equals("2");
    k1.c_general=!k1.c_limited;
    k1.d1_1=pctStart;
    k1.d1_2=pctStart;
    k1.d1_3=pct2Start;
    k1.d2_1=pctEnd;
    k1.d2_2=pctEnd;
    k1.d2_3=pct2End;
    // Residency falls back to the member's own state. The "wi" test is case-insensitive, and any
    // other state sets apportionment with percentage "0".
    k1.res_state=partner_state.ContainsKey(mem)?partner_state[mem].ToString():m.State;
    // A member who has withdrawn gets a final schedule even when the return itself is not final.
    k1.c_final=Final || m.Withdrawn;
    k1.c_amended=Amended;
    if(!k1.res_state.ToLower().Equals("wi"))
    {
     k1.c_apportionment=true;
     k1.app_percentage="0";
    }
    double all_interest=GetMemberAllocation(mem,TAccount.DIST_INTEREST);
    double all_dividends=GetMemberAllocation(mem,TAccount.DIST_DIVIDEND)+
     GetMemberAllocation(mem,TAccount.DIST_MMDIVIDEND);
    double all_qdividends=GetMemberAllocation(mem,TAccount.DIST_QDIVIDEND);
    double all_STCG=GetMemberAllocation(mem,TAccount.DIST_US_STCG);
    double all_stcgp55=GetMemberAllocation(mem,TAccount.DIST_US_STCG_POST_55);
    double all_LTCG=GetMemberAllocation(mem,TAccount.DIST_US_LTCG);
    double all_ltcgp55=GetMemberAllocation(mem,TAccount.DIST_US_LTCG_POST_55);
    double all_5CG=GetMemberAllocation(mem,TAccount.DIST_US_5YCG);
    double all_income=GetMemberAllocation(mem,TAccount.DIST_INCOME);
    double all_charity=-GetMemberAllocation(mem,TAccount.DIST_CHARITY);
    double all_expenses=-GetMemberAllocation(mem,TAccount.DIST_EXPENSE);
    // Uses the end-of-period percentage, not an allocation. Example: TotalForTax 10000 at 12.5%
    // gives 1250.
    double all_sales=TotalForTax*pctEnd/100;
    double all_ftax=-GetMemberAllocation(mem,TAccount.DIST_FOREIGN_TAX);
    double all_tfInterest=GetMemberAllocation(mem,TAccount.DIST_TAX_FREE_INTEREST);
    double all_nexpenses=GetMemberAllocation(mem,TAccount.DIST_EXPENSE_NODEDUCT);

    k1.line5=all_interest;
    // Splits InterestWI in proportion to the member's share of tax-free interest, and gives 0 when
    // the club has none. Example: club 400, member 100, InterestWI 300 gives 75.
    k1.line5_2=taxfreeinterest!=0?i1065.line5_2*(all_tfInterest/taxfreeinterest)
     :taxfreeinterest==0?0:i1065.line5_2*pctEnd/100;
    k1.line5_3=k1.line5+k1.line5_2;
    // Column 4 is blank for Wisconsin residents and "0" for everyone else.
    k1.line5_4=k1.line6_4=k1.line8_4=k1.line9_4=k1.line11_4=
     k1.line13a_4=k1.line13b_4=k1.line13c_4=
     k1.line16a_4=k1.line16b_4=k1.line16c_4=
     ((k1.res_state.ToLower().Equals("wi"))?"":"0");
    k1.line6_3=k1.line6=all_dividends;
    k1.line8_3=k1.line8=all_STCG;
    k1.line9_3=k1.line9=all_LTCG+all_5CG;
    // A label is set only when the amount rounds to a nonzero whole number, so 0.4 gets no label;
    // the amount itself is still stored.
    if(all_income.ToString("0")!="0") k1.line11_text="Other portfolio income (loss)";
    k1.line11_3=k1.line11=all_income;
    // determinr amount deductable and amount not deductible
    double share=charity!=0?all_charity/charity:0;
    double contrDed=Math.Round(share*TotalCashContributions,2);
    double contrNotDed=Math.Round(all_charity-contrDed,2);

    if(contrDed.ToString("0")!="0")
    {
     k1.line13a_text="Cash Contributions (50%)";
     k1.line13a_3=k1.line13a=contrDed;
    }
    if(contrNotDed.ToString("0")!="0")
    {
     k1.line13b_text="Capital gain property to a 50% org.";
     k1.line13b_3=k1.line13b=contrNotDed;
    }
    if(all_expenses.ToString("0")!="0")
    {k1.line13c_text="Deductions portfolio (2% floor)";
     k1.line13c_3=
     k1.line13c=all_expenses;}

    if(all_sales.ToString("0")!="0")
    {
     k1.line16a_text="Passive category";
     k1.line16a_3=k1.line16a=all_sales;
    }


    if(all_ftax.ToString("0")!="0")
    {
     k1.line16b_text="Total foreign taxes paid";
     k1.line16b_3=k1.line16b=all_ftax;
    }

    // line18a_2 mirrors the member's Wisconsin interest adjustment, so line18a_3 is their tax-free
    // interest minus it.
    k1.line18a=all_tfInterest;
    k1.line18a_2=-k1.line5_2;
    k1.line18a_3=k1.line18a+k1.line18a_2;

    k1.line18c_3=k1.line18c=all_nexpenses;
    if(m.CashWithdrawn.ToString("0")!="0")
     k1.line19a_text="Cash and marketable securities";
    k1.line19a_3=k1.line19a=m.CashWithdrawn;
    if(m.StockWithdrawn.ToString("0")!="0")
     k1.line19b_text="Other property";
    k1.line19b_3=k1.line19b=m.StockWithdrawn;

    // Splits InterestUS by the member's share of club interest, and gives 0 when the club has
    // none. Because line20_2 is the negation, line20_3 comes out zero.
    k1.line20=interest!=0?i1065.att_col1*(all_interest/interest)
     :interest==0?0:i1065.att_col1*pctEnd/100;
    k1.line20_2=-k1.line20;
    k1.line20_3=k1.line20+k1.line20_2;
    if(k1.line20!=0) k1.line20_text="US Gov. interest";
    // Sales enter at the club total times pctEnd. Example: sales 8000 at 12.5% adds 1000.
    k1.line21=k1.line5_3+k1.line6_3+k1.line11_3+sales*pctEnd/100;
    k1.memId=mem;
    K1s.Add(k1);
   }

    // Counts are taken after the loop; non-residents use the same case-insensitive "wi" test as
    // above.
    i1065.num_partners=K1s.Count;
    i1065.num_nonres_partners=0;
    foreach(CK1_WI k1 in K1s)
    {
     if(!k1.res_state.ToLower().Equals("wi")) i1065.num_nonres_partners++;
    }
  }







  /// <summary>
  /// Loads one member's stored schedule by club and member. With no row it returns a default CK1_WI
  /// with memId unset, and only the first row is read. Each column is cast directly, so a DBNull or
  /// a different column type throws InvalidCastException. Numeric columns must hold decimal values.
  /// </summary>
  public CK1_WI getK1_WI(int MemberID)
  {
   CK1_WI k=new CK1_WI();
   IDbCommand cmd=club.DB.Cmd(
    "select *   from "+club.DB.Prefix+"ICA_TAX12_WI_K1   where twi2_club = @club and twi2_member=@member");
   club.DB.Param(cmd,"@club",club.ID);
   club.DB.Param(cmd,"@member",MemberID);
   using(IDataReader r=cmd.ExecuteReader())
   {
       if (r.Read())
       {
           k.memId=MemberID;
        k.club_ein=(string)r["twi2_club_ein"];
        k.club_name=(string)r["twi2_club_name"];
        k.club_address=(string)r["twi2_club_address"];
        k.club_city=(string)r["twi2_club_city"];
        k.club_state=(string)r["twi2_club_state"];
        k.club_zip=(string)r["twi2_club_zip"];
        k.ssn=(string)r["twi2_ssn"];
        k.name=(string)r["twi2_name"];
        k.address=(string)r["twi2_address"];
        k.city=(string)r["twi2_city"];
        k.state=(string)r["twi2_state"];
        k.zip=(string)r["twi2_zip"];
        k.irs_center=(string)r["twi2_irs_center"];
        k.c_general=(bool)r["twi2_c_general"];
        k.c_limited=(bool)r["twi2_c_limited"];
        k.c_domestic=(bool)r["twi2_c_domestic"];
        k.partner_type=(string)r["twi2_partner_type"];
        k.d1_1=(double)(decimal)r["twi2_d1_1"];
        k.d1_2=(double)(decimal)r["twi2_d1_2"];
        k.d1_3=(double)(decimal)r["twi2_d1_3"];
        k.d2_1=(double)(decimal)r["twi2_d2_1"];
        k.d2_2=(double)(decimal)r["twi2_d2_2"];
        k.d2_3=(double)(decimal)r["twi2_d2_3"];
        k.res_state=(string)r["twi2_res_state"];
        k.c_apportionment=(bool)r["twi2_c_apportionment"];
        k.app_percentage=(string)r["twi2_app_percentage"];
        k.c_final=(bool)r["twi2_c_final"];
        k.c_amended=(bool)r["twi2_c_amended"];
        k.line5=(double)(decimal)r["twi2_line5"];
        k.line5_2=(double)(decimal)r["twi2_line5_2"];
        k.line5_3=(double)(decimal)r["twi2_line5_3"];
        k.line5_4=(string)r["twi2_line5_4"];
        k.line6=(double)(decimal)r["twi2_line6"];
        k.line6_3=(double)(decimal)r["twi2_line6_3"];
        k.line6_4=(string)r["twi2_line6_4"];
        k.line8=(double)(decimal)r["twi2_line8"];
        k.line8_3=(double)(decimal)r["twi2_line8_3"];
        k.line8_4=(string)r["twi2_line8_4"];
        k.line9=(double)(decimal)r["twi2_line9"];
        k.line9_3=(double)(decimal)r["twi2_line9_3"];
        k.line9_4=(string)r["twi2_line9_4"];
        k.line11_text=(string)r["twi2_line11_text"];
        k.line11=(double)(decimal)r["twi2_line11"];
        k.line11_3=(double)(decimal)r["twi2_line11_3"];
        k.line11_4=(string)r["twi2_line11_4"];
        k.line13a_text=(string)r["twi2_line13a_text"];
        k.line13a=(double)(decimal)r["twi2_line13a"];
        k.line13a_3=(double)(decimal)r["twi2_line13a_3"];
        k.line13a_4=(string)r["twi2_line13a_4"];
        k.line13b_text=(string)r["twi2_line13b_text"];
        k.line13b=(double)(decimal)r["twi2_line13b"];
        k.line13b_3=(double)(decimal)r["twi2_line13b_3"];
        k.line13b_4=(string)r["twi2_line13b_4"];
        k.line13c_text=(string)r["twi2_line13c_text"];
        k.line13c=(double)(decimal)r["twi2_line13c"];
        k.line13c_3=(double)(decimal)r["twi2_line13c_3"];
        k.line13c_4=(string)r["twi2_line13c_4"];
        k.line16a_text=(string)r["twi2_line16a_text"];
        k.line16a=(double)(decimal)r["twi2_line16a"];
        k.line16a_3=(double)(decimal)r["twi2_line16a_3"];
        k.line16a_4=(string)r["twi2_line16a_4"];
        k.line16b_text=(string)r["twi2_line16b_text"];
        k.line16b=(double)(decimal)r["twi2_line16b"];
        k.line16b_3=(double)(decimal)r["twi2_line16b_3"];
        k.line16b_4=(string)r["twi2_line16b_4"];
        k.line16c_text=(string)r["twi2_line16c_text"];
        k.line16c=(double)(decimal)r["twi2_line16c"];
        k.line16c_3=(double)(decimal)r["twi2_line16c_3"];
        k.line16c_4=(string)r["twi2_line16c_4"];
        k.line18a=(double)(decimal)r["twi2_line18a"];
        k.line18a_2=(double)(decimal)r["twi2_line18a_2"];
        k.line18a_3=(double)(decimal)r["twi2_line18a_3"];
        k.line18b=(double)(decimal)r["twi2_line18b"];
        k.line18b_2=(double)(decimal)r["twi2_line18b_2"];
        k.line18b_3=(double)(decimal)r["twi2_line18b_3"];
        k.line18c=(double)(decimal)r["twi2_line18c"];
        k.line18c_2=(double)(decimal)r["twi2_line18c_2"];
        k.line18c_3=(double)(decimal)r["twi2_line18c_3"];
        k.line19a_text=(string)r["twi2_line19a_text"];
        k.line19a=(double)(decimal)r["twi2_line19a"];
        k.line19a_2=(double)(decimal)r["twi2_line19a_2"];
        k.line19a_3=(double)(decimal)r["twi2_line19a_3"];
        k.line19b_text=(string)r["twi2_line19b_text"];
        k.line19b=(double)(decimal)r["twi2_line19b"];
        k.line19b_2=(double)(decimal)r["twi2_line19b_2"];
        k.line19b_3=(double)(decimal)r["twi2_line19b_3"];
        k.line20_text=(string)r["twi2_line20_text"];
        k.line20=(double)(decimal)r["twi2_line20"];
        k.line20_2=(double)(decimal)r["twi2_line20_2"];
        k.line20_3=(double)(decimal)r["twi2_line20_3"];
        k.line21=(double)(decimal)r["twi2_line21"];
      }
   }

   return k;
  }

 }
}
