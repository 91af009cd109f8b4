/*
 * Carries one club account's values in public fields and provides shared StringFormat objects for
 * its brief and full names. Each static property builds its format the first time it is read and
 * then returns that same instance.
 */
using System.Data.SqlClient;

namespace JalmeTro.ClubAccounting
{
	public class CAccount
	{
		public int cca_id;
		public string cca_brief_name = "";
		public string cca_full_name = "";
		public bool cca_is_petty_cash;
		public bool Active = true;
		public double balance;
		
		private static JalmeTro.Data.StringFormat _BriefNameFormat;
		private static JalmeTro.Data.StringFormat _FullNameFormat;
        public static JalmeTro.Data.StringFormat BriefNameFormat
        {
            get
            {
                if (_BriefNameFormat == null)
                {
                    // The outer null check skips locking once the format exists. The inner check
                    // stops a thread that waited on the lock from replacing an instance another
                    // thread has just created.
                    lock (typeof(CAccount))
                    {
                        if (_BriefNameFormat == null)
                        {
                            _BriefNameFormat = new JalmeTro.Data.StringFormat(32);
                        }
                    }
                }
                return _BriefNameFormat;
            }
        }
        public static JalmeTro.Data.StringFormat FullNameFormat
        {
            get
            {
                if (_FullNameFormat == null)
                {
                    lock (typeof(CAccount))
                    {
                        if (_FullNameFormat == null)
                        {
                            _FullNameFormat = new JalmeTro.Data.StringFormat(128);
                        }
                    }
                }
                return _FullNameFormat;
            }
        }
	}
}
