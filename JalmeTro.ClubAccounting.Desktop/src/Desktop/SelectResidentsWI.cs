/*
 * Shows one row per member from the supplied list, with a general/limited checkbox pair and an
 * editable state box, then copies the choices into two public hashtables keyed by member ID when
 * OK is pressed. The constructor names every per-member control with a prefix, an underscore and
 * the member ID, and both handlers recover the ID by splitting that name. The caller reads
 * partner_status and partner_state after the dialog closes; Cancel closes without writing to them.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using JalmeTro.ClubAccounting;

namespace JalmeTro.ClubAccounting.Desktop
{
	public class SelectResidentsWI : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel Panel;
		private System.Windows.Forms.Button okButton;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label label1;

        /// <summary>
        /// Every element is cast to Member in the constructor and in okButton_Click, so any other
        /// type in the list throws InvalidCastException.
        /// </summary>
        private ArrayList Members;
        /// <summary>
        /// Written only by okButton_Click, with int member IDs as keys and the strings "1" or "2"
        /// as values.
        /// </summary>
        public Hashtable partner_status = new Hashtable();
        /// <summary>
        /// Holds the state text exactly as typed, untrimmed and unchecked, keyed by int member ID.
        /// </summary>
        public Hashtable partner_state = new Hashtable();

        public SelectResidentsWI( ArrayList _Members )
        {
            InitializeComponent();
            Members = _Members;

            // Suspending layout while five controls per member are added avoids a layout pass
            // after each Add; ResumeLayout below applies them once.
            SuspendLayout();
            for (int i = 0; i < Members.Count; i++)
            {
                Member M = (Member)Members[i];
                

                Label lbl = new Label();
                lbl.Text = M.Name;
                lbl.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Bold, GraphicsUnit.Point, 204);
                // Each member takes a 65-pixel band: name and general box at 30 + i*65, limited
                // box 20 below, state 40 below. For i = 2 that is 160, 180 and 200. The panel's
                // AutoScroll reaches rows past its height.
                lbl.Location = new Point( 20, 30 + i * 65 );
                lbl.TextAlign = ContentAlignment.MiddleLeft;
                // The member ID after the underscore is what the handlers parse back with
                // int.Parse to group one member's controls.
                lbl.Name = "label_" + M.ID.ToString();
                lbl.Size = new Size( 170, 20 );
                CheckBox c1 = new CheckBox();
                c1.Text = "General partner or LLC member";
                c1.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Regular, GraphicsUnit.Point, 204);
                c1.Location = new Point( 200, 30 + i * 65 );
                c1.TextAlign = ContentAlignment.MiddleLeft;
                c1.Name = "general_" + M.ID.ToString();
                c1.Size = new Size( 300, 20 );
                // Checked is set before the handler is attached, so building the form raises no
                // events; every member starts as a general partner.
                c1.Checked = true;
                c1.CheckedChanged += new EventHandler( CheckedChanged );
                CheckBox c2 = new CheckBox();
                c2.Text = "Limited partner or other LLC member";
                c2.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Regular, GraphicsUnit.Point, 204);
                c2.Location = new Point( 200, 50 + i * 65 );
                c2.TextAlign = ContentAlignment.MiddleLeft;
                c2.Name = "limited_" + M.ID.ToString();
                c2.Size = new Size( 300, 20 );
                c2.CheckedChanged += new EventHandler( CheckedChanged );
                Label lbl2 = new Label();
                lbl2.Text = "State of residence:";
                lbl2.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Regular, GraphicsUnit.Point, 204);
                lbl2.Location = new Point( 200, 70 + i * 65 );
                lbl2.TextAlign = ContentAlignment.MiddleLeft;
                lbl2.Name = "statelabel_" + M.ID.ToString();
                lbl2.Size = new Size( 140, 20 );
                TextBox t2 = new TextBox();
                // The box starts with the member's stored state, so the value is kept unless the
                // user edits it.
                t2.Text = M.State;
                t2.Font = new Font("Microsoft Sans Serif", 7.8F, FontStyle.Regular, GraphicsUnit.Point, 204);
                t2.Location = new Point( 370, 70 + i * 65 );
                t2.Name = "state_" + M.ID.ToString();
                t2.Size = new Size( 50, 20 );

                // All five controls go into the scrolling panel rather than the form, which is why
                // both handlers search only Panel.Controls.
                Panel.Controls.Add( lbl );
                Panel.Controls.Add( c1 );
                Panel.Controls.Add( c2 );
                Panel.Controls.Add( lbl2 );
                Panel.Controls.Add( t2 );
            }
            ResumeLayout();
        }


		#region Code for the windows designer to handle
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; the per-member controls are children
			// of the panel and go with the form's control tree.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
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
            this.Panel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.Panel.AutoScroll = true;
            this.Panel.Location = new System.Drawing.Point(32, 56);
            this.Panel.Name = "Panel";
            this.Panel.Size = new System.Drawing.Size(524, 417);
            this.Panel.TabIndex = 4;
            // 
            // okButton
            // 
            this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(209, 481);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 5;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(305, 481);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 6;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(32, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(524, 37);
            this.label1.TabIndex = 7;
            this.label1.Text = "Check all boxes which apply to each partner.  Indicate partner\'s state of residenc" +
                "y:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SelectResidentsWI
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(595, 513);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.Panel);
            this.Name = "SelectResidentsWI";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Tax Printer 2012";
            this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// The button's DialogResult is OK, so ShowDialog reports OK once this handler has filled
		/// the two tables and closed the form.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
            int iStatus;
            int iPartner;
            foreach (Control c in Panel.Controls)
            {
                // Status "1" means general and "2" limited, keyed by member ID. Only the checked
                // box writes, and the handler keeps one checked, so each member gets one entry.
                if (c.Name.StartsWith("general"))
                {
                    // For a box named general_42, Split('_')[1] is "42" and the parsed key is 42.
                    iStatus = int.Parse( c.Name.Split('_')[1] );
                    if (((CheckBox)c).Checked)
                        partner_status[iStatus] = "1";
                }
                else if (c.Name.StartsWith("limited"))
                {
                    iStatus = int.Parse( c.Name.Split('_')[1] );
                    if (((CheckBox)c).Checked)
                        partner_status[iStatus] = "2";
                }
                else if (c.Name.StartsWith("state_"))
                {
                    // The test above uses "state_" rather than "state", so the "statelabel_"
                    // labels are never parsed as IDs.
                    iPartner = int.Parse(c.Name.Split('_')[1]);
                    // The lookup confirms that the ID parsed from the name belongs to a listed
                    // member before its state is stored.
                    foreach (Member M in Members)
                    {
                        if (M.ID == iPartner)
                        {
                            partner_state[iPartner] = (c as TextBox).Text;
                            break;
                        }
                    }
                }
            }
            // Close runs only after the loop, so the tables are complete before the caller
            // resumes.
            Close();
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// The button's DialogResult is Cancel and nothing is written, so the tables keep
			// whatever they held before.
			Close();
		}

        /// <summary>
        /// Keeps the general and limited boxes of one member mutually exclusive, so exactly one
        /// stays checked. Setting the other box raises this handler again for it, which assigns the
        /// value the first box already has, so no further event fires and the cycle stops.
        /// </summary>
        private void CheckedChanged( object _sender, EventArgs e )
        {
            // The sender is always one of the constructor's checkboxes, the only controls wired to
            // this handler.
            CheckBox chkThis = _sender as CheckBox;
            // For a sender named limited_7 this yields member 7, which selects that member's
            // general_7 box below.
            int iMember = int.Parse(chkThis.Name.Split('_')[1]);
            int iThisMember;
            foreach (Control c in Panel.Controls)
            {
                // Skipping the sender keeps it from being set to the opposite of its own state.
                if (c.Name == chkThis.Name)
                    continue;
                if (c.Name.StartsWith("general") || c.Name.StartsWith("limited"))
                {
                    // Other members' boxes are parsed too, but only a matching ID is changed.
                    iThisMember = int.Parse(c.Name.Split('_')[1]);
                    if (iThisMember == iMember)
                        ((CheckBox)c).Checked = !chkThis.Checked;
                }
            }
        }
    }
}
