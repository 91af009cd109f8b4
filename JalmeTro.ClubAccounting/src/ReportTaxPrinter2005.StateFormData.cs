namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2005 : Report 
    {
		/// <summary>
		/// Field values for the Arizona Form 165. Dates are two-digit-year strings and not DateTime
		/// values.
		/// </summary>
		public class C165AZ
		{
			// initial point
			public bool generated = false;         // to see if the report can be printed

			public string start_date = "01/01/05";
			public string end_date = "12/31/05"; 
			public string club_name = "";		  // Club Name   
			public string club_addr1 = "";        // Address 1
			public string club_addr2 = "";        // Address 2
			public string ein = "";				  // EIN 
			public bool first_return = true;   
			public bool address_change = true;   
			/// <summary>
			/// Placeholder shown when no start date has been set.
			/// </summary>
			public string club_start_date = "00/00/00";  // Date Commenced Business

			public bool amended = false;          // amended or not 
			public int num_of_partners_r = 0;     // number of residents partners
			public int num_of_partners_nr = 0;    // number of non-residents partners

            // limited liability partners
			public bool c1 = false;
			public bool c2 = false;
			/// <summary>
			/// The \x0027 escape is an apostrophe inside the label text.
			/// </summary>
			public string c2_text = ("Corporate Partner\x0027s FEIN: ");
			public bool c3 = false;
			public string c3_text = ("Corporatie Partner\x0027s Arizona Account No.: ");
			public bool c4 = false;
			public bool c5 = false;
			public string c5_text = ("Description: ");
			public string c6_text = ("Description: ");
			public string c7_text = ("Description: ");

			//  part 2      AZ income modification
			public double adj1 = 0;           //  AZ taxable income difference
			public double adj2 = 0;           //  Non-arizona municipal bond interest
			public double adj3 = 0;           //  Federal income taxes attibuted to expenses
			public double adj4 = 0;           //  Arizona depreciation modification
			public double adj5 = 0;           //  All other additions
			public double adj6 = 0;           //  All other subtractions

            //  part 3      Arizona composite return tax and credits
            public double a2 = 0;             //  multiply   p-1-f   by    p-1-j
            public double b3 = 0;             //  Total tax after credits
		}

        /// <summary>
        /// One instance per partner; memId ties the schedule to a member row.
        /// </summary>
        public class C165K1_AZ
        {
		   public int memId = 0;					// primary key of members table

		   //  more information
		   public bool amended = false;               // amended or not 
		   public string start_date = "01/01/05";     // start_Date
		   public string end_date = "12/31/05";       // end_Date
		   public string ssn = "";					  // Social Security Number
		   public string ein = "";					  // FEIN 
           public string addr1 = "";                  // Partner's Name
           public string addr2 = "";                  // Partner's Address
           public string addr3 = "";                  // Partner's City, State and ZIP Code
           public string club_addr1 = "";             // Partnership's Name
           public string club_addr2 = "";             // Partnership's Address
           public string club_addr3 = "";             // Partnership's City, State and ZIP Code
		   public bool resident = true;				  // resident or non-resident


		   /// <summary>
		   /// The percentages are kept as preformatted text, not numbers.
		   /// </summary>
		   public string ppb = "";					  // partner's profit percentage at BOY
		   public string plb = "";					  // partner's loss percentage at BOY
		   public string pob = "";					  // partner's ownership percentage at BOY
		   public string ppa = "";					  // partner's profit percentage at EOY
		   public string pla = "";					  // partner's loss percentage at EOY
		   public string poa = "";                    // partner's ownership percentage at EOY

		   //  Part 1  : Information about the partnership share
		   public double line1 = 0;                   // Arizona share of the partnership's distributive items
		   public double line2 = 0;                   // multiply line 1 by p-1-e
		   public double line3 = 0;                   // Tax withheld by the partnership under A.R.S. 43-1271 

		   //  Part 2  : Additions to income
		   public string line12a = "";                // description of amounts listed on Line 12 (partner's schedule K-1)

		} 

		public class C700GA 
		{
			// initial point
			public bool generated = false;         // to see if the report can be printed

		   	// part 1, Form 700-GA(p1)  company information
			public bool c1_1 = false;
			public bool c1_2 = false; 
			public bool c1_3 = false; 
			public bool c1_4 = false;
			public bool c1_5 = false;
			public bool c1_6 = false;
			public bool c1_7 = false;
			public bool c1_8 = true; 
			public string f1_1 = "";
			public string f1_2 = "";
			public string f1_3 = "";
			public string f1_4 = "";
			public string f1_5 = "";
			public string f1_6 = "";
			public string f1_7 = "";
			public string f1_8 = "";
			public string f1_9 = "";
			public string f1_10 = "";
			public string f1_11 = "";
			public string f1_12 = "";
			public string f1_13 = "";
			public string f1_14 = "";
			public string f1_15 = "";
			public string f1_16 = "";
			public string f1_17 = "";
			public string f1_18 = "";

			// part 2, schedule G (p1)
			public string f2_1 = "";
			public string f2_2 = "";
			public string f2_3 = "";
			public string f2_4 = "";
			public string f2_5 = "";
			public string f2_6 = "";

			public string old_addr = "";
			// part 3, schedule H (p2)
			public string f3_1 = "";
			public string f3_2 = "";
			public string f3_3 = "";
			public string f3_4 = "";
			public string f3_5 = "";
			public string f3_6 = "";
			public string f3_7 = "";
			public string f3_8 = "";
			public string f3_9 = "";
			public string f3_10 = "";
			public string f3_11 = "";
			public string f3_12 = "";
			public string f3_13 = "";
			public string f3_14 = "";
		}

        public class C700K1_GA
        {
		   public int memId = 0;							// primary key of members table

		   // part 1, Information about the partner
		   public string f1 = "";
		   public string f2 = "";
           public string f3 = "";
           public string f4 = "";
           public string f5 = "";
           public string f6 = "";
           public string f7 = "";
        }
  
		/// <summary>
		/// Maryland 510 data. The partner list is private and is only reached through addPartner,
		/// getPartner and getNumOfPartners.
		/// </summary>
		public class C510MD 
		{
			// initial point
			public bool generated = false;         // to see if the report can be printed

			public int residents = 0;
			public int non_residents = 0;

			public double line2 = 0;
		    public double line4 = 0;
			public double tf_interest = 0;               // tax free interest income
			public double gov_interest = 0;              // US government interest income

		   	// part 1 : administrative information
			public bool c1_1 = false;
			public bool c1_2 = false; 

			public bool c2_1 = false;
			public bool c2_2 = false; 
			public bool c2_3 = false; 
			public bool c2_4 = false;

			public bool chb_adj = false;
			public bool chb_passthrough = false;
			// basic information
			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
			public string date_started = "";
			public string phone = "";
			public string years = "";

			// partner's information (a C510record_MD structure)
			private System.Collections.ArrayList partners = new System.Collections.ArrayList();

			// a method to add new_partner to partners arraylist
			public void addPartner(string name, string address1, string address2, string ssn,double percent,bool resident,int memId)
			{
				C510record_MD a = new C510record_MD();
				a.name = name;
				a.address1 = address1;
				a.address2 = address2;
				a.ssn = ssn;

				a.percent = percent;
				a.resident = resident;

				a.memId = memId;

				// Partners keep insertion order, which is the order getPartner indexes.
				partners.Add(a);
			}

			// a method to convert value in "partners" to C510record_MD and return the record
			public C510record_MD getPartner(int i)
			{
				// Throws if i is outside 0 to getNumOfPartners()-1.
				return(C510record_MD)(partners[i]);
			}

			// a method to get the total number of partners
			public int getNumOfPartners()
			{
				return partners.Count;
			}
		}

		public class C510record_MD 	// a record structure of a partner
		{
			public string name="";		//	partner name
			public string address1="";		//	address 1
			public string address2="";		//	address 2
			public string ssn="";		//	SSN

			public double percent=0;		//	percent of shares in the club
			/// <summary>
			/// No initializer, so this defaults to false until set.
			/// </summary>
			public bool resident;		//	resident or not
			public int memId=0;
		}

		public class CM3MN 
		{
			// initial point
			public bool generated = false;         // to see if the report can be printed

			// basic club information
			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
			public string minn_id = "";
			public int num_of_partners = 0;
			public string old_address = "";

			// field 1, member count information
			public bool c1_1 = false; 
			public bool c1_2 = false; 
			public bool c1_3 = false;
			public bool c1_4 = false;
		}

		public class CKPI_MN
		{
		   public int memId = 0;							// primary key of members table

		   //  Member basic infomation
		   public string name = "";
		   public string address = "";
		   public string city = "";
		   public string state = "";
		   public string zip = "";
		   public string ssn = "";

		   //  Partnership information
		   public string club_name = "";
		   public string club_address = "";
           public string club_city = "";
           public string club_state = "";
           public string club_zip = "";
		   public string club_ein = "";

		   //  partner's information, schedule K-1
		   public double share = 0;   // Partner's share of distributive items(amount not including guaranteed payments) 
		   public double line1 = 0;   // Ordinary Income
		   public double line6 = 0;   // Other Income

		}
		
		
	/// <summary>
	/// Missouri 1065 data; the amounts are held as formatted strings.
	/// </summary>
	public class C1065MO
		{
			// initial point
			public bool generated = false;         // to see if the report can be printed

			// general club information
			public string club_name = "";
			public string club_addr1 = "";
			public string club_addr2 = "";
			public string club_ein = "";
			// field 1, 2, 3, no information

			// field 4, amended
			public bool is_amended = false;
			public bool c4 = false;

			// field 5, final return
			public bool is_final = false;
			public bool c5 = false;

			// field 7 , name change
			public bool is_name_change = false;
			public bool c6 = false;

			// field 7, federal tax exemption status
			public bool c7 = true;

			// from 8 to 10 doesn't need any information
			// field 11
			public string line4 = "";

			// field 13 
			public string line6 = "";

			// from 15 to 20
			public string line10 = "";
			public string line11 = "";

			public string line13 = "";
			public string line17 = "";
			public string line18 = "";
			public string line19 = "";


			// field 24
			public bool addition = false;
			public bool subtraction = false;

			// partner's information (a C1065record_MO structure)
			private System.Collections.ArrayList partners = new System.Collections.ArrayList();

			// shejedule K-1 informaion
			// consider the fist part, residents
			// recitem: partner's information
			public void addPartner(string name, bool resident, string ssn, string share, string adjustment)
			{
				C1065record_MO a = new C1065record_MO();
				a.name = name;
				a.resident = resident;
				a.ssn = ssn;
				a.share = share;
				a.adjustment = adjustment;

				partners.Add(a);
			}

			// a method to convert value in "partners" to C1065record_MO and return the record
			public C1065record_MO getPartner(int i)
			{
				// Throws if i is outside 0 to getNumOfPartners()-1.
				return(C1065record_MO)(partners[i]);
			}

			// a method to get the total number of partners
			public int getNumOfPartners()
			{
				return partners.Count;
			}

		}	

		public class C1065record_MO 	// a record structure of a partner
		{
			public bool resident;	// partner is a resident or not
			public string name="";		//	partner name		
			public string ssn="";		//	SSN
			public string share="";		//  partner's share of distributive items

			public string adjustment="";	//  partner's altered share of distributive items due to Missouri nonconformity and changes
		}	

		/// <summary>
		/// Holds the same schedule lines twice: the *_k1 fields carry values from the K-1, and the
		/// t_ fields carry totals toward Form 1065.
		/// </summary>
		public class CNRP_MO
		{
		   public int memId = 0;							// primary key of members table

		   //  partnership information
		   public string club_name = "";
		   public string club_ein = "";

		   //  member basic information
		   public string member_name = "";
		   public string ssn = "";

		   //  partner's information, schedule K-1
		   public string line5 = "";    // Royalties
		   public string line11 = "";   // Ordinary gain, loss
		   public string line13a = "";  // Charitable contributions, 50% limit
		   public string line13b = "";  // Charitable contributions, 20% limit

		   // address to 5, from k-1 to rcp_nr
		   public string line5_k1 = "";
		   public string line11_k1 = "";
		   public string line13a_k1 = "";
		   public string line13b_k1 = "";

		   // from rpc_nr to 1065
		   public string t_line6 = "";
		   public string t_line10 = "";
		   public string t_line13 = "";
		   public string t_line17 = "";
		   public string t_line18 = "";
		   public string t_line19 = "";

			// Apportioned partnership income (repeatly across and down, so need to designed additional variable)
		   public string line18 = "";   
		   public string line19 = "";   
		}

        /// <summary>
        /// New York 204 data; each partner can be flagged for NYS, NYC and Yonkers separately.
        /// </summary>
        public class C204NY
        {
			// initial point
			public bool generated = false;         // to see if the report can be printed

            // part one, administrative information
            public bool c1_1 = false;
            public bool c1_2 = false;
            public bool c2_1 = false;
            public bool c2_2 = false;
            public bool c2_3 = false;
            public bool c2_4 = false;
            public bool c3_1 = false;
            public bool c3_2 = false;
            public bool c3_3 = false;
            public bool c3_4 = false;

			// part two, basic club information
			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
			public string date_started = "";

			// part three, reason for filing the return
			public string reason = "";

			// part five, figure the NYS income tax, NYC income tax, and the Yonkers income tax

			// 33
			public double a3 = 0;
			public double s3 = 0;		

			// partner's information (a C204record_NY structure)
			private System.Collections.ArrayList partners = new System.Collections.ArrayList();

			// a method to add new_partner to partners arraylist
			public void addPartner(string name, string address1, string address2, string ssn, double percent,bool nys,bool nyc,bool yonkers)
			{
				C204record_NY a = new C204record_NY();
				a.name = name;
				a.address1 = address1;
				a.address2 = address2;
				a.ssn = ssn;

				a.percent = percent;
				a.nys = nys;
				a.nyc = nyc;
				a.yonkers = yonkers;

				partners.Add(a);
			}

			// a method to convert value in "partners" to C204record_NY and return the record
			public C204record_NY getPartner(int i)
			{
				// Throws if i is outside 0 to getNumOfPartners()-1.
				return(C204record_NY)(partners[i]);
			}

			// a method to get the total number of partners
			public int getNumOfPartners()
			{
				return partners.Count;
			}
		}

		public class C204record_NY 	// a record structure of a partner
		{
			public string name="";		//	partner name
			public string address1="";		//	address 1
			public string address2="";		//	address 2
			public string ssn="";		//	SSN

			public double percent=0;		//	percent of shares in the club

			public bool nys=false;
			public bool nyc=false;
			public bool yonkers=false;	
		}
		
		/// <summary>
		/// Massachusetts 3 data. Boxes c1_6 to c1_12 start checked.
		/// </summary>
		public class CF3MA 
		{
			// initial point
			public bool generated = false;         // to see if the report can be printed

			// basic information
			public string club_name = "";
			public string club_ein = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_date = "";
			public string gross_income = "";
			public int num_of_partners = 0;

			// part 1 Required Attachments/Miscellaneous
			public bool c1_1=false;		// 1 must check the appropriate box
			public bool c1_2=false;
			public bool c1_3=false;
			public bool c1_4=false;		// for unincopoated section of part 1
			public bool c1_5=false;
			public bool c1_6=true;		
			public bool c1_7=true;
			public bool c1_8=true;
			public bool c1_9=true;
			public bool c1_10=true;
			public bool c1_11=true;
			public bool c1_12=true;

			// 15 
			public string f15 = "";
			// 16
			public string f16 = "";
			// 17
			public string f17 = "";
			// 18
			public string f18 = "";
			// 19
			public string f19 = "";
			// 21, 22
			public string f21 = "";
			public string f22 = "";
			// 23
			public bool c23_neg=false;
			public string f23 = "";
			// 26
			public bool c26_neg=false;
			public string f26 = "";
			// 27-31 no information in a form but in inst.
			public double stcg=0;			//	for sec31
			public double stcl=0;			//	for sec31
		}

		/// <summary>
		/// Massachusetts partner schedule; memId ties it to a member row.
		/// </summary>
		public class CK1_MA
		{
		   public int memId = 0;							// primary key of members table

		   // partner's basic information
		   public string name = "";
		   public string ssn = "";
		   public string address = "";
		   public string city = "";
		   public string state = "";
		   public string zip = "";

		   // club infomation
		   public string club_name = "";
		   public string club_ein = "";
		   public string club_address = "";
		   public string club_city = "";
		   public string club_state = "";
		   public string club_zip = "";


		   // part 1
		   // 1
		   public bool c1_1=false;
		   public bool c1_2=false;
		   public bool c1_3=false;
		   public bool c1_4=false;
		   // 8
		   public string f8 = "";
		   // 9
		   public string f9 = "";
		   // 10
		   public string f10 = "";
		   //11
		   public string f11 = "";
		   // 13
		   public string f13 = "";
		   // 14
		   public string f14 = "";
		   // 15
		   public string f15 = "";
		   public bool c15=false;
		   // 18
		   public string f18 = "";
		   public bool c18=false;

		   // part2
		   // 25
		   public string f25 = "";
		   public bool c25=false;
		   // 26
		   public string f26 = "";
		   public bool c26=false;
		   // 27
		   public string f27 = "";
		   public bool c27=false;
		   // 28
		   public string f28 = "";
		   // 29
		   public string f29 = "";
		   // 30
		   public string f30 = "";
		   public bool c30=false;

			// 31, 32, 33
			public string f31_1 = "";
			public string f31_2 = "";
			public string f31_3 = "";
			public string f31_4 = "";

		   public string f32_1 = "";
		   public string f32_2 = "";
		   public string f32_3 = "";
		   public string f32_4 = "";

		   public string f33_1 = "";
		   public string f33_2 = "";
		   public string f33_3 = "";
		   public string f33_4 = "";
		}
    }
}
