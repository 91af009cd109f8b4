/*
 * Defines an abstract factory through which club accounting objects are created. Club, Member and
 * Security come from abstract Do methods that a subclass supplies, and the public Make wrappers
 * refuse to run once the factory is disposed; the subclass also supplies the data source behind
 * DB. The virtual MakeStreaming methods construct the streaming record types directly. Where they
 * receive several objects, they require all of them to belong to the same Club and throw
 * ArgumentException otherwise.
 */
namespace JalmeTro.ClubAccounting {
    using System;
    using System.Data;
    using JalmeTro.Data;

    public abstract class ClubAccountingFactory : IDisposable {
        /// <summary>
        /// Read-only view of the subclass's InternalDB; it makes no disposal check.
        /// </summary>
        public JalmeTro.Data.DataSource DB {
            get {
                return InternalDB;
            }
        }

        public System.Data.DataSet _dataset;

        protected ClubAccountingFactory() {
        }

        /// <summary>
        /// MakeClub, MakeMember and MakeSecurity each throw ObjectDisposedException after Dispose,
        /// then delegate to the matching abstract Do method.
        /// </summary>
        public Club MakeClub() {
            if (IsDisposed) {
                throw BuildDisposedException();
            }
            return DoMakeClub();
        }

        public Member MakeMember(Club club) {
            if (IsDisposed) {
                throw BuildDisposedException();
            }
            return DoMakeMember(club);
        }

        public Security MakeSecurity(Club club) {
            if (IsDisposed) {
                throw BuildDisposedException();
            }
            return DoMakeSecurity(club);
        }

        protected bool IsDisposed {
            get {
                return _isDisposed;
            }
        }

        /// <summary>
        /// Runs Dispose(true) at most once; later calls do nothing because Dispose(true) sets the
        /// disposed flag.
        /// </summary>
        public void Dispose() {
            if (!IsDisposed) {
                Dispose(true);
            }
        }

        /// <summary>
        /// Sets the flag and suppresses finalization only when called from Dispose; the finalizer
        /// passes false and changes nothing. An override must call this base method, or IsDisposed
        /// stays false and the Make methods keep working.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                _isDisposed = true;
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Runs only if Dispose was never called, since Dispose suppresses finalization.
        /// </summary>
        ~ClubAccountingFactory() {
            Dispose(false);
        }

        protected abstract DataSource InternalDB {
            get;
        }

        protected abstract Club DoMakeClub();
        protected abstract Member DoMakeMember(Club club);
        protected abstract Security DoMakeSecurity(Club club);

        /// <summary>
        /// Returns the exception rather than throwing it, so callers write throw
        /// BuildDisposedException(); the message names the runtime type, so a subclass's full name
        /// appears.
        /// </summary>
        protected Exception BuildDisposedException() {
            return new ObjectDisposedException(GetType().FullName);
        }

        /// <summary>
        /// The MakeStreaming methods do not check IsDisposed, so they stay usable after Dispose;
        /// being virtual, each can be overridden by a subclass.
        /// </summary>
        public virtual StreamingCashAccount MakeStreamingCashAccount(Club club, int id) {
            return new StreamingCashAccount(club, id);
        }

        public virtual StreamingCashEntry MakeStreamingCashEntry(StreamingTransaction transaction, StreamingCashAccount account) {
            // The objects passed in must share one Club, compared with != on their Club values; a
            // mismatch throws ArgumentException with no message.
            if (account.Club != transaction.Club) {
                throw new ArgumentException();
            }
            return new StreamingCashEntry(transaction, account);
        }

        public virtual StreamingClubValuation MakeStreamingClubValuation(Club club, DateTime date) {
            return new StreamingClubValuation(club, date);
        }

        public virtual StreamingDistribution MakeStreamingDistribution(StreamingTransaction transaction, Member member) {
            if (transaction.Club != member.Club) {
                throw new ArgumentException();
            }
            return new StreamingDistribution(transaction, member);
        }

        public virtual StreamingExpense MakeStreamingExpense(StreamingTransaction transaction, StreamingCashAccount account) {
            if (transaction.Club != account.Club) {
                throw new ArgumentException();
            }
            return new StreamingExpense(transaction, account);
        }

        public virtual StreamingIncome MakeStreamingIncome(StreamingTransaction transaction) {
            return new StreamingIncome(transaction);
        }

        public virtual StreamingLiabilityEntry MakeStreamingLiabilityEntry(StreamingTransaction transaction, Member member) {
            if (transaction.Club != member.Club) {
                throw new ArgumentException();
            }
            return new StreamingLiabilityEntry(transaction, member);
        }

        public virtual StreamingPettyCashDeposit MakeStreamingPettyCashDeposit(StreamingTransaction transaction, Member member) {
            if (transaction.Club != member.Club) {
                throw new ArgumentException();
            }
            return new StreamingPettyCashDeposit(transaction, member);
        }

        public virtual StreamingSecurity MakeStreamingSecurity(Club club, int id) {
            return new StreamingSecurity(club, id);
        }

        public virtual StreamingSecurityValuation MakeStreamingSecurityValuation(StreamingClubValuation clubValuation, StreamingSecurity security) {
            if (clubValuation.Club != security.Club) {
                throw new ArgumentException();
            }
            return new StreamingSecurityValuation(clubValuation, security);
        }

        public virtual StreamingSecurityEntry MakeStreamingSecurityEntry(StreamingTransaction transaction, StreamingSecurity security, StreamingTaxLot lot) {
            // Transaction, security and lot must all share one Club; both comparisons go through
            // security.Club, which links the pair of checks.
            if (transaction.Club != security.Club || security.Club != lot.Club) {
                throw new ArgumentException();
            }
            return new StreamingSecurityEntry(transaction, security, lot);
        }

        public virtual StreamingSpinoff MakeStreamingSpinoff(StreamingTransaction transaction, StreamingSecurity sourceSecurity, StreamingSecurity spunoffSecurity) {
            // The transaction and both securities must share one Club, checked pairwise through
            // the source security.
            if (transaction.Club != sourceSecurity.Club || sourceSecurity.Club != spunoffSecurity.Club) {
                throw new ArgumentException();
            }
            return new StreamingSpinoff(transaction, sourceSecurity, spunoffSecurity);
        }

        public virtual StreamingTaxLot MakeStreamingTaxLot(Club club, int id) {
            return new StreamingTaxLot(club, id);
        }

        public virtual StreamingTrade MakeStreamingTrade(StreamingTransaction transaction) {
            return new StreamingTrade(transaction);
        }

        public virtual StreamingTransaction MakeStreamingTransaction(Club club, int id) {
            return new StreamingTransaction(club, id);
        }

        public virtual StreamingUnitEntry MakeStreamingUnitEntry(StreamingTransaction transaction, Member member) {
            if (transaction.Club != member.Club) {
                throw new ArgumentException();
            }
            return new StreamingUnitEntry(transaction, member);
        }

        public virtual StreamingWithdrawal MakeStreamingWithdrawal(StreamingTransaction transaction, Member member) {
            if (transaction.Club != member.Club) {
                throw new ArgumentException();
            }
            return new StreamingWithdrawal(transaction, member);
        }

        public virtual StreamingDepositRemark MakeStreamingDepositRemark(StreamingTransaction transaction, Member member) {
            if (transaction.Club != member.Club) {
                throw new ArgumentException();
            }
            return new StreamingDepositRemark(transaction, member);
        }

        private bool _isDisposed;

    }
}
