/*
 * Sits between the editing code and a DesktopClub, holding one TransactionData under edit. It
 * forwards name lookups and security reads and saves to the club. The record is loaded from the
 * club by id, replaced through SetData, or created on demand by GetData. SaveToClub writes it back
 * with progress reporting and then drops it, so a later GetData starts a fresh empty record.
 */
using System;
using System.Collections;
using JalmeTro.ClubAccounting.JALVEFEN;
using JalmeTro.ClubAccounting.Desktop;

namespace JalmeTro.ClubAccounting.JALVEFEN
{
	public class TransactionDelegate
	{
		private TransactionData data;
		private int TransactionId;
		public DesktopClub club;

		public TransactionDelegate(DesktopClub club)
		{
			this.club = club;
			this.data = new TransactionData();
		}

		public TransactionData GetData() {
			// Recreates the record after ClearData or SaveToClub set it to null.
			if (data == null)
				data = new TransactionData();
			
			return data;
		}

		public string GetAccountName(int index) {
			return club.GetAccountName(index);
		}

		public string GetSecurityName(int id) {
			return club.GetSecurityData(id).cse_name;
		}
		public string GetMemberName(int id) {
			return club.GetMemberData(id).Name;
		}

		public void SaveToClub(IProgressHandler progressDialog) {
			// The handler gets 5% here, and is then passed to the club for the rest of the save.
			progressDialog.Progress(0.05, "Initializing save data ...");
			this.club.SetTransactionData(this.data, progressDialog);			
			ClearData();
		}

		public void ClearData() {
			this.data = null;
		}

		public void GetTransactionFromClub(int id) {
			this.TransactionId = id;
			this.data = club.GetTransactionData(id);
		}

		public DesktopSecurity GetSecurity(int id) {
			return club.GetSecurityData(id);
		}

		public void SaveSecurity(int id, DesktopSecurity data) {
			club.SetSecurityData(id, data);
		}

        public void SaveNewSecurity(DesktopSecurity data) {
            club.AddSecurityData(data);
        }

        public System.Collections.ArrayList GetTransactionTypes()
        {
            return club.GetTransactionTypes();
        }

        public void SetData(TransactionData data)
        {
            ClearData();
            this.data = data;
        }
	}
}
