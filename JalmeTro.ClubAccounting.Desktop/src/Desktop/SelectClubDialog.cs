/*
 * Lists the manager's clubs by name. OK, Enter or a double-click sets the highlighted club as the
 * manager's CurrentClub, and Cancel closes without touching it.
 */
using System;
using System.Windows.Forms;

namespace JalmeTro.ClubAccounting.Desktop
{
	/// <summary>
	/// Asks which club to work on when the database holds more than one. OK makes the chosen club
	/// the manager's current club; Cancel leaves the current club as it was.
	/// </summary>
	public class SelectClubDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox lstClubs;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private ClubManager clubManager;

		public SelectClubDialog(ClubManager clubManager)
		{
			InitializeComponent();
			this.clubManager = clubManager;

			// The list holds the clubs in the manager's order, so an index picks the same club in
			// both; the current club starts selected.
			foreach (DesktopClub club in clubManager.Clubs)
				lstClubs.Items.Add(club.Name);
			// If CurrentClub is not in Clubs, IndexOf gives -1 and no item starts selected.
			lstClubs.SelectedIndex = clubManager.Clubs.IndexOf(clubManager.CurrentClub);
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.lstClubs = new System.Windows.Forms.ListBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(268, 20);
			this.label1.Text = "Select the club to work with:";
			// 
			// lstClubs
			// 
			this.lstClubs.Location = new System.Drawing.Point(12, 32);
			this.lstClubs.Name = "lstClubs";
			this.lstClubs.Size = new System.Drawing.Size(268, 134);
			this.lstClubs.TabIndex = 0;
			this.lstClubs.DoubleClick += new System.EventHandler(this.okButton_Click);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(124, 176);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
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
			// SelectClubDialog
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(292, 211);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lstClubs);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectClubDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select Club";
			this.ResumeLayout(false);
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// With no item selected, the handler returns early and CurrentClub stays unchanged.
			if (lstClubs.SelectedIndex < 0)
				return;
			clubManager.CurrentClub = clubManager.Clubs[lstClubs.SelectedIndex];
			// Needed for the double-click path, which has no button DialogResult; setting it
			// closes the modal dialog with OK.
			this.DialogResult = DialogResult.OK;
		}
	}
}
