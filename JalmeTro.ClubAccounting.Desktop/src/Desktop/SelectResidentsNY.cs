/*
 * Builds one row per member: a name label followed by three drop-downs, for state, city and
 * Yonkers. On OK each drop-down is routed by the prefix of its control name to one of three
 * tables. The constructor and okButton_Click must agree on the place prefixes and on the item
 * order, because the stored code is the selected index itself.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace JalmeTro.ClubAccounting.Desktop
{
	/// <summary>
	/// Asks each member's residency in New York State, New York City and Yonkers. OK fills
	/// residents (state), residents2 (city) and residents3 (Yonkers), keyed by member ID: "1"
	/// full-year resident, "2" part-year resident; a nonresident gets no entry. Members living in
	/// New York start as full-year residents of the state.
	/// </summary>
	public class SelectResidentsNY : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel Panel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label label1;

		public Hashtable residents = new Hashtable();
		public Hashtable residents2 = new Hashtable();
		public Hashtable residents3 = new Hashtable();

		public SelectResidentsNY(ArrayList _Members)
		{
			InitializeComponent();

			// These prefixes become part of each drop-down's Name, and the OK handler picks the
			// target table from them.
			string[] places = { "state", "city", "yonkers" };
			SuspendLayout();
			for (int i = 0; i < _Members.Count; i++)
			{
				Member M = (Member)_Members[i];
				Label lbl = new Label();
				lbl.Text = M.Name;
				lbl.Location = new Point(10, 10 + i * 28);
				lbl.Size = new Size(150, 21);
				lbl.TextAlign = ContentAlignment.MiddleLeft;
				Panel.Controls.Add(lbl);
				for (int j = 0; j < places.Length; j++)
				{
					ComboBox c = new ComboBox();
					c.DropDownStyle = ComboBoxStyle.DropDownList;
					c.Items.AddRange(new object[] { "Nonresident", "Full-year resident", "Part-year resident" });
					// The three columns start at x = 170, 300 and 430, each 125 pixels wide.
					c.Location = new Point(170 + j * 130, 10 + i * 28);
					c.Name = places[j] + "_" + M.ID.ToString();
					c.Size = new Size(125, 21);
					c.Tag = M.ID;
					// Only the state column (j = 0) can default to "Full-year resident", and only
					// for a member whose trimmed, upper-cased state is "NY". Every other drop-down
					// starts at "Nonresident".
					c.SelectedIndex = (j == 0 && M.State.Trim().ToUpper() == "NY") ? 1 : 0;
					Panel.Controls.Add(c);
				}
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
			this.Panel.Size = new System.Drawing.Size(580, 300);
			this.Panel.TabIndex = 4;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(236, 366);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 5;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(332, 366);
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
			this.label1.Size = new System.Drawing.Size(580, 37);
			this.label1.TabIndex = 7;
			this.label1.Text = "Indicate each partner's residency in New York State, New York City and Yonkers:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SelectResidentsNY
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(644, 401);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.Panel);
			this.Name = "SelectResidentsNY";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select Residents";
			this.ResumeLayout(false);
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			residents.Clear();
			residents2.Clear();
			residents3.Clear();
			foreach (Control c in Panel.Controls)
			{
				ComboBox cb = c as ComboBox;
				// Labels and "Nonresident" (index 0) produce no entry in any table.
				if (cb == null || cb.SelectedIndex == 0)
					continue;
				// A name starting with neither "state_" nor "city_" falls through to residents3.
				Hashtable table = c.Name.StartsWith("state_") ? residents : c.Name.StartsWith("city_") ? residents2 : residents3;
				// The index is stored unchanged: 1 for full-year, 2 for part-year.
				table[(int)c.Tag] = cb.SelectedIndex.ToString();
			}
		}
	}
}
