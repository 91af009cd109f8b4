/*
 * A fixed-size notice with one OK button, which Enter also presses. ShowDraftWarning reports the
 * tick box, which starts ticked, so the caller should read it after the dialog closes.
 */
using System;
using System.Windows.Forms;

namespace JalmeTro.ClubAccounting.Desktop
{
	/// <summary>
	/// Tells the user that the forms printed are drafts, not yet approved for filing. The tax
	/// printers store ShowDraftWarning afterwards, so unticking the box stops the warning.
	/// </summary>
	public class DraftWarning : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox chbShowAgain;
		private System.Windows.Forms.Button okButton;

		public DraftWarning()
		{
			InitializeComponent();
		}

		public bool ShowDraftWarning
		{
			// Read live from the box: unticking it makes this false.
			get { return chbShowAgain.Checked; }
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.chbShowAgain = new System.Windows.Forms.CheckBox();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(320, 64);
			this.label1.Text = "The tax forms for this year are not final yet. The forms printed now are marked DRAFT and must not be filed. Check for an update before filing your return.";
			// 
			// chbShowAgain
			// 
			this.chbShowAgain.Checked = true;
			this.chbShowAgain.Location = new System.Drawing.Point(12, 80);
			this.chbShowAgain.Name = "chbShowAgain";
			this.chbShowAgain.Size = new System.Drawing.Size(230, 20);
			this.chbShowAgain.TabIndex = 1;
			this.chbShowAgain.Text = "Show this warning next time";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(257, 108);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			// 
			// DraftWarning
			// 
			this.AcceptButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(344, 143);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.chbShowAgain);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DraftWarning";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Draft Forms";
			this.ResumeLayout(false);
		}
	}
}
