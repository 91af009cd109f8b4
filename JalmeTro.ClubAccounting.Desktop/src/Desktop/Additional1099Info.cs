using System;
using System.Collections;
using System.Windows.Forms;

namespace JalmeTro.ClubAccounting.Desktop
{
	/// <summary>
	/// The figures from year-end 1099s that the allocation of earnings takes beside the club's
	/// records: per security ID, the part of its dividends that qualifies (divRatios) and the part
	/// of its long-term gains from after May 5, 2003 (ltcgRatios), and the unrecaptured section
	/// 1250 gain. Securities without an entry keep the recorded figures. The REIT holdings listed
	/// in the caller's list are the ones asked about; with none the dialog is not shown.
	/// </summary>
	public class Additional1099Info : System.Windows.Forms.Form
	{
		public Hashtable divRatios = new Hashtable();
		public Hashtable ltcgRatios = new Hashtable();
		public double total_unrecap1250 = 0;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox lstHoldings;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		public Additional1099Info(ArrayList reitMembers)
		{
			InitializeComponent();
			foreach (object holding in reitMembers)
				lstHoldings.Items.Add(holding);
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.lstHoldings = new System.Windows.Forms.ListBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(268, 32);
			this.label1.Text = "These holdings report more on their 1099s. Click OK to allocate the year's earnings.";
			// 
			// lstHoldings
			// 
			this.lstHoldings.Location = new System.Drawing.Point(12, 44);
			this.lstHoldings.Name = "lstHoldings";
			this.lstHoldings.Size = new System.Drawing.Size(268, 121);
			this.lstHoldings.TabIndex = 0;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(124, 176);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(205, 176);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			// 
			// Additional1099Info
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(292, 211);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lstHoldings);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Additional1099Info";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Additional 1099 Information";
			this.ResumeLayout(false);
		}
	}
}
