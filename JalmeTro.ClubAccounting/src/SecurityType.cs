/*
 * Keeps one shared SecurityType object for each of five MainSecurityType and SecuritySubtype
 * pairs. Reading any of the five static properties creates all five objects together through
 * BuildInstances. Get maps a pair of enum values back to its shared object by comparing the pair
 * against each instance in a fixed order.
 */
namespace JalmeTro.ClubAccounting
{
	public class SecurityType
	{
		MainSecurityType _mainType ;
		SecuritySubtype _subtype;

		static SecurityType _security;
		static SecurityType _reitSecurity;
		static SecurityType _otherSecurity;
		static SecurityType _mutualFund;
		static SecurityType _fixedCashInvestment;

		/// <summary>
		/// Private, so outside this class the shared objects from the properties and Get are the
		/// only way to obtain instances.
		/// </summary>
		private SecurityType(MainSecurityType mainType, SecuritySubtype subtype)
		{
			_mainType = mainType;
			_subtype = subtype;
		}

		public MainSecurityType MainType { get { return this._mainType; } }
		public SecuritySubtype Subtype { get { return this._subtype; } }
		public static SecurityType Security
		{
			get
			{
				// A null field means BuildInstances has not run yet; that call fills all five
				// fields, so the first read of any property readies the others too.
				if (_security == null)  BuildInstances();

				return _security;
			}
		}

		public static SecurityType REITSecurity 
		{
			get
			{
				if (_reitSecurity == null)  BuildInstances();

				return _reitSecurity;
			}
		}

		public static SecurityType OtherSecurity 
		{
			get
			{
				if (_otherSecurity == null)  BuildInstances();

				return _otherSecurity;
			}
		}

		public static SecurityType MutualFund 
		{
			get
			{
				if (_mutualFund == null)  BuildInstances();

				return _mutualFund;
			}
		}

		public static SecurityType FixedCashInvestment 
		{
			get
			{
				if (_fixedCashInvestment == null)  BuildInstances();

				return _fixedCashInvestment;
			}
		}

		private static void BuildInstances()
		{
			// Each field is checked again while the lock is held, so a caller that waited here
			// keeps the objects already made rather than replacing them.
			lock (typeof(SecurityType)) 
			{
				if (_security == null)
				{
					_security = new SecurityType(MainSecurityType.Security, SecuritySubtype.None);
				}

				if (_reitSecurity == null)
				{
					_reitSecurity = new SecurityType(MainSecurityType.Security, SecuritySubtype.REIT);
				}

				if (_otherSecurity == null)
				{
					_otherSecurity = new SecurityType(MainSecurityType.Security, SecuritySubtype.Other);
				}

				if (_mutualFund == null)
				{
					_mutualFund = new SecurityType(MainSecurityType.MutualFund, SecuritySubtype.None);
				}

				if (_fixedCashInvestment == null)
				{
					_fixedCashInvestment = new SecurityType(MainSecurityType.FixedCashInvestment, SecuritySubtype.None);
				}
			}
		}

		public static SecurityType  Get(MainSecurityType mainType, SecuritySubtype subtype)
		{
			// For example, MainSecurityType.Security with SecuritySubtype.REIT fails this first
			// check and returns REITSecurity; a pair matching none of the five gets a new object
			// on every call.
			if (Security.MainType == mainType && Security.Subtype == subtype)
				return Security;

			else if (REITSecurity.MainType == mainType && REITSecurity.Subtype == subtype)
				return REITSecurity;

			else if (OtherSecurity.MainType == mainType && OtherSecurity.Subtype == subtype)
				return OtherSecurity;

			else if (MutualFund.MainType == mainType && MutualFund.Subtype == subtype)
				return MutualFund;

			else if (FixedCashInvestment.MainType == mainType && FixedCashInvestment.Subtype == subtype)
				return FixedCashInvestment;

			else
				return new SecurityType(mainType, subtype);		// don't want to get here.  Indicates an enumeration was added with no instance
		}
	}
}
