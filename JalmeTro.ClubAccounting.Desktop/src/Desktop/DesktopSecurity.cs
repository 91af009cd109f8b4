/*
 * Extends the shared Security with desktop-only working fields and a reference to the owning
 * DesktopClub. The fields are a purchase list, withdrawal price and shares, size, sector and
 * industry indexes, and dividend and gain figures. It also decides when a security still counts as
 * active.
 */
using System;
using System.Collections;
using JalmeTro.ClubAccounting.JALVEFEN;
using JalmeTro.ClubAccounting.Desktop;
namespace JalmeTro.ClubAccounting.Desktop
{
    public class DesktopSecurity : Security
    {
        public ArrayList purchases = new ArrayList();
        public decimal WithdrawalPrice, WithdrawalShares;
        public bool CalculateReturnsForEntireHistory;

        public int SizeIndex, SectorIndex, IndustryIndex;
        public decimal QualifyingDividend, PostMayCapitalGain;

        private DesktopClub _club;
        /// <summary>
        /// Only this assembly or subclasses can create one; the club goes to the base and is also
        /// kept for the Club property.
        /// </summary>
        protected internal DesktopSecurity(DesktopClub club) : base(club)
        {
            _club = club;
        }

        public DesktopClub Club {
            get { return _club;}
        }

        public override bool active {
            get {
                // Active if there is any cost basis, any shares left, or no records yet. For
                // example, 3 records with cost basis 0.0005 and shares 0.005 give inactive, while
                // 0 records always give active.
                if ( Math.Abs(cost_basis) >= 0.001 || num_of_records == 0 || Math.Abs(shares) > 0.01)
                    return true;
                else
                    return false;
            }
        }
    }
}
