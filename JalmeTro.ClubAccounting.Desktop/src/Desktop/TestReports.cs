/*
 * Smoke test that builds a throwaway club database and runs four reports against it. It inserts
 * one club, then two members, one security, a broker cash account and a petty cash account, all
 * tied to the club's ID. Each member row is inserted with raw SQL and its ID read back before its
 * profile is saved. The test only fails if something throws, because report results and error
 * output are never checked.
 */
using System;
using System.Data;

using JalmeTro.Data;
using JalmeTro.Testing;

namespace JalmeTro.ClubAccounting.Desktop
{
	public class TestReports
	{
		#region TestAll
		[TestCase(1)]
		static void TestAll()
		{
			IDbCommand cmd;
			// The using block disposes the temporary database when the block exits, even if a
			// report throws.
			using( DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary() )
			{
				DesktopClub club = db.MakeClub();
				club.Name = "Pantera";
				// The club must be inserted first, because every later row uses club.ID.
				club.Insert();

				// Add Members
				DesktopMember member = db.MakeMember(club);
				cmd = club.DB.Cmd(
					" insert into ICA_MEMBER (cmb_club)    "+
					"values (@club)                    "
					);
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();
				// @@IDENTITY returns the last identity value created on this connection, so it
				// must run right after the member insert and before any other insert.
				member.ID = (int)club.DB.Cmd("select @@IDENTITY").ExecuteScalar();
				member.FirstName = "John";
				member.LastName = "Doe";
				// InsertProfile depends on the ID that was just read back.
				member.InsertProfile();

				DesktopMember member2 = db.MakeMember(club);
				cmd = club.DB.Cmd(
					" insert into ICA_MEMBER (cmb_club)    "+
					"values (@club)                    "
					);
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();
				member2.ID = (int)club.DB.Cmd("select @@IDENTITY").ExecuteScalar();
				member2.FirstName = "Jane";
				member2.LastName = "Doe";
				member2.InsertProfile();

				// Add Securities
				// Security 1
				cmd = club.DB.Cmd(
					" insert into ica_security (                                                     "+
					"cse_club, cse_symbol, cse_description, cse_name, cse_quote_id,             "+
					"cse_is_tax_free, cse_is_drip, cse_uses_average_cost_method, cse_type,      "+
					"cse_exchange) values(                                                      "+
					"@club, @symbol, '', @name, 0, 0, 0, 0, @type,@exchange         "+
					")                                                                         "
					);
				club.DB.Param(cmd,"@club",club.ID);
				club.DB.Param(cmd,"@symbol",new StringFormat(20),"MSFT");
				club.DB.Param(cmd,"@name",new StringFormat(64),"Microsoft");
				club.DB.Param(cmd,"@type",1);
				club.DB.Param(cmd,"@exchange",new StringFormat(16),"");
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd(
					"insert into ica_cash_account (cca_club,cca_brief_name,cca_full_name,cca_is_petty_cash)  values (@club,@name,@full_name,0)");
				club.DB.Param(cmd,"@club",club.ID);
				club.DB.Param(cmd,"@name",new StringFormat(32),"Broker");
				club.DB.Param(cmd,"@full_name",new StringFormat(128),"Broker");
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd(
					"insert into ica_cash_account (cca_club,cca_brief_name,cca_full_name,cca_is_petty_cash)  values (@club,@name,@full_name,1)");
				club.DB.Param(cmd,"@club",club.ID);
				club.DB.Param(cmd,"@name",new StringFormat(32),"Petty Cash");
				club.DB.Param(cmd,"@full_name",new StringFormat(128),"Petty Cash");
				cmd.ExecuteNonQuery();

				string errors = "";
				int[] types = new int[]{ReportMemberInfo.C_ActiveMembers};
				ReportMemberInfo r = new ReportMemberInfo(club);
				// The error text is never inspected, so only an exception fails the test.
				r.CalculateReport(types,true,out errors);

				ReportValuationStatement r2 = new ReportValuationStatement(club);
				// The last argument is one year before now.
				r2.CalculateReport(System.DateTime.Now,false,System.DateTime.Now.AddYears(-1));

				ReportPettyCashContributions r11 = new ReportPettyCashContributions(club);
				r11.CalculateReport(new DateTime(2004,1,1),new DateTime(2004,12,31));

				ReportPettyCashJournal r12 = new ReportPettyCashJournal(club);
				r12.CalculateReport(new DateTime(2004,1,1),new DateTime(2004,12,31));
			}
			// This is reached only if setup and all four reports finished without throwing.
			Test.OK(true);
		}
		#endregion		
	}
}
