/*
 * Builds one row per member, a name label and a three-choice residency drop-down, and turns the
 * choices into residents codes when OK is clicked. Each drop-down carries its member ID in Tag,
 * which the OK handler uses as the key.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace JalmeTro.ClubAccounting.Desktop
{
	/// <summary>
	/// Asks each member's New Jersey residency at the end of the year. OK fills residents with
	/// one entry per member, keyed by member ID: "1" resident, "2" qualified nonresident (the club
	/// pays tax for him), "3" nonresident. Members living in New Jersey start as residents, the
	/// others as nonresidents.
	/// </summary>
	public class SelectResidentsNJ : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel Panel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label label1;

		public Hashtable residents = new Hashtable();

		public SelectResidentsNJ(ArrayList _Members)
		{
			InitializeComponent();

			SuspendLayout();
			for (int i = 0; i < _Members.Count; i++)
			{
				Member M = (Member)_Members[i];
				Label lbl = new Label();
				lbl.Text = M.Name;
				lbl.Location = new Point(20, 10 + i * 28);
				lbl.Size = new Size(200, 21);
				lbl.TextAlign = ContentAlignment.MiddleLeft;
				ComboBox c = new ComboBox();
				c.DropDownStyle = ComboBoxStyle.DropDownList;
				// The item order defines the codes, because the OK handler stores SelectedIndex +
				// 1. Reordering these items would change the stored values.
				c.Items.AddRange(new object[] { "Resident", "Qualified nonresident", "Nonresident" });
				c.Location = new Point(230, 10 + i * 28);
				c.Name = "residency_" + M.ID.ToString();
				c.Size = new Size(180, 21);
				c.Tag = M.ID;
				// Only an exact "NJ" after trimming and upper-casing selects Resident (index 0).
				// Every other state, blank included, selects Nonresident (index 2).
				c.SelectedIndex = M.State.Trim().ToUpper() == "NJ" ? 0 : 2;
				Panel.Controls.Add(lbl);
				Panel.Controls.Add(c);
			}
			ResumeLayout();
		}

		private void InitializeComponent()
		{
			this.Panel = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// Panel
			// 
			this.Panel.AutoScroll = true;
			this.Panel.Location = new System.Drawing.Point(32, 56);
			this.Panel.Name = "Panel";
			this.Panel.Size = new System.Drawing.Size(440, 300);
			this.Panel.TabIndex = 4;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(166, 366);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 5;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(262, 366);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 6;
			this.cancelButton.Text = "Cancel";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label1.Location = new System.Drawing.Point(32, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(440, 37);
			this.label1.TabIndex = 7;
			this.label1.Text = "Indicate each partner's New Jersey residency at the end of the year:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SelectResidentsNJ
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(504, 401);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.Panel);
			this.Name = "SelectResidentsNJ";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select Residents";
			this.ResumeLayout(false);
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// Cleared first so a second OK reflects only the current choices.
			residents.Clear();
			foreach (Control c in Panel.Controls)
			{
				// Labels are skipped. For example, "Qualified nonresident" at index 1 is stored as
				// "2".
				if (c is ComboBox)
					residents[(int)c.Tag] = (((ComboBox)c).SelectedIndex + 1).ToString();
			}
		}
	}
}
