/*
 * A Windows Forms wizard that gathers a club's state return entries over four stacked panels and
 * then writes the club return and selected member schedules into one PDF. The host must call
 * PreLaunch before showing the form. It binds the club, runs the draft and year-end prompts, asks
 * about a short-year return, distributes earnings, and then fills the panels from saved club
 * settings and the member query. The Next and Back buttons move through CurrentStep, which shows
 * one panel at a time. Finish saves the entries, computes the return through ReportTaxPrinter2008,
 * keeps only the schedules for members selected in the list, and writes and opens the file. The
 * club, the short-year flag and the memberID list that runs parallel to the list box are shared
 * across these methods.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Collections;
using System.Data;
            
using JalmeTro.Util;
using JalmeTro.Data;
using JalmeTro.AppServices;
using JalmeTro.ClubAccounting;

using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2008StatePDF;

namespace JalmeTro.ClubAccounting.TaxPrinter2008State
{
	/// <summary>
	/// Four-step wizard for the Minnesota return. It collects club details, return flags, interest
	/// amounts and member selection, then writes the M3 and schedules to a PDF.
	/// </summary>
	public class StateMN : JalmeTro.ClubAccounting.TaxPrinter2008State.StateBase
	{       
        /// <summary>
        /// Created in the constructor before InitializeComponent, so it already exists when
        /// PreLaunch adds the club manager to it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set only in PreLaunch and null until then.
        /// </summary>
        JalmeTro.ClubAccounting.Desktop.ClubManager clubManager;
        /// <summary>
        /// The club whose settings, members and return this form works on. Every load, save and
        /// report call reads it, so PreLaunch must run before any of them.
        /// </summary>
        DesktopClub  club; 
        private System.Windows.Forms.GroupBox Group1;
        private System.Windows.Forms.Button BackButton;
        private System.Windows.Forms.Button NextButton;
        private System.Windows.Forms.Button FinishButton;
        private System.Windows.Forms.Button QuitButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox Group2;
        private System.Windows.Forms.GroupBox Group3;
        private System.Windows.Forms.GroupBox Group4;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.CheckBox chbAmended;
        private System.Windows.Forms.TextBox city;
        private System.Windows.Forms.TextBox street;
		private System.Windows.Forms.ListBox lstMember;
		private System.Windows.Forms.CheckBox chbSchK;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Button SelectAllButton;
		private System.Windows.Forms.Button ClearAllButton;
		/// <summary>
		/// Status label that setBlinker sets to Complete, Partial or Empty.
		/// </summary>
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox zip;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;

        /// <summary>
        /// Backing field for CurrentStep. Change it only through the property, so panel visibility
        /// and button states stay in step with it.
        /// </summary>
        private int      currentStep = 1;
        /// <summary>
        /// Becomes true only in PreLaunch, when the club is dissolved the next year and the user
        /// answers Yes. It shifts the member query window and is passed to the report.
        /// </summary>
        private bool     calculateShortYearReturn = false;
        private System.Windows.Forms.CheckBox chbFinal;
        private System.Windows.Forms.TextBox gov_interest;
        private System.Windows.Forms.TextBox tf_interest;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox old_address;
		/// <summary>
		/// Holds member IDs in the same order as the rows of lstMember, so index i of one matches
		/// row i of the other.
		/// </summary>
		ArrayList               memberID = new ArrayList();
		Hashtable				residents = new Hashtable();
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox minn_id;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.CheckBox chbLLC;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox state;
        private System.Windows.Forms.Button HlpButton;

		public StateMN()
		{
			components = new System.ComponentModel.Container();
			InitializeComponent();
            // The designer lays the four groups out in a grid, so the form is sized to hold one
            // group plus the button row.
            this.Width  = Group1.Width  + Group1.Left * 2;
            // With the designer sizes, the width is 446 + 7*2 = 460. Group1.Bottom is 7 + 319 =
            // 326, so the height is 319 + 14 + 28 + (333 - 326)*2 + 30 = 405.
            this.Height = Group1.Height + Group1.Top * 2 + BackButton.Height + (BackButton.Top - Group1.Bottom) * 2 + 30;

            // All groups are stacked at Group1's position, and CurrentStep toggles which one is
            // visible.
            Group2.Top = Group3.Top = Group4.Top = Group1.Top; 
            Group2.Left = Group3.Left = Group4.Left = Group1.Left; 
            
            // Going through the setter hides Groups 2 to 4 and disables Back and Finish from the
            // start.
            this.CurrentStep = 1;
            this.SetVersion();
		}

        #region Navigation
        /// <summary>
        /// Steps are clamped to 1..4, and only the matching group is shown. Back is disabled on
        /// step 1, and Finish is enabled only on step 4.
        /// </summary>
        private int CurrentStep {
            get {
                return currentStep;
            }
            set {
                // Out-of-range values are pulled back to the nearest bound, so 0 becomes 1 and 5
                // becomes 4.
                currentStep = value;
                if (currentStep < 1) currentStep = 1;
                if (currentStep > 4) currentStep = 4;

                Group1.Visible = 
                    Group2.Visible = 
                    Group3.Visible = 
                    Group4.Visible = false;
                
                // The buttons are reset before the switch, so each step starts from the same
                // defaults. Finish is enabled on entering step 4 here, and setBlinker changes it
                // only on later box or selection changes.
                BackButton.Enabled = NextButton.Enabled = true;
                FinishButton.Enabled = false;

                switch (currentStep) {
                    case 1: Group1.Visible = true;
                        BackButton.Enabled = false;
                        break;
                    case 2: Group2.Visible = true;
                        break;
                    case 3: Group3.Visible = true;
                        break;
                    case 4: Group4.Visible = true;
                        NextButton.Enabled = false;
                        FinishButton.Enabled = true ;
                        break;
                }
            }
        }
        #endregion

        #region Control Dispose

        protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit dispose, not during
			// finalization.
			if( disposing )
			{
				// components also holds the club manager added in PreLaunch, so it is disposed
				// with this form.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
			
		#endregion

		#region Windows Form Designer generated code

        /// <summary>
        /// Designer layout code. It places the four groups in a 2x2 grid, and the constructor later
        /// moves Groups 2 to 4 onto Group1.
        /// </summary>
        private void InitializeComponent()
        {
            this.Group1 = new System.Windows.Forms.GroupBox();
            this.minn_id = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.old_address = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.state = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.zip = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.startDate = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.city = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.street = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chbAmended = new System.Windows.Forms.CheckBox();
            this.BackButton = new System.Windows.Forms.Button();
            this.NextButton = new System.Windows.Forms.Button();
            this.FinishButton = new System.Windows.Forms.Button();
            this.QuitButton = new System.Windows.Forms.Button();
            this.Group2 = new System.Windows.Forms.GroupBox();
            this.chbLLC = new System.Windows.Forms.CheckBox();
            this.chbFinal = new System.Windows.Forms.CheckBox();
            this.Group3 = new System.Windows.Forms.GroupBox();
            this.gov_interest = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.tf_interest = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.Group4 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.SelectAllButton = new System.Windows.Forms.Button();
            this.ClearAllButton = new System.Windows.Forms.Button();
            this.lstMember = new System.Windows.Forms.ListBox();
            this.label16 = new System.Windows.Forms.Label();
            this.chbSchK = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            this.blinker = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.HlpButton = new System.Windows.Forms.Button();
            this.Group1.SuspendLayout();
            this.Group2.SuspendLayout();
            this.Group3.SuspendLayout();
            this.Group4.SuspendLayout();
            this.SuspendLayout();
            // 
            // Group1
            // 
            this.Group1.Controls.Add(this.minn_id);
            this.Group1.Controls.Add(this.label18);
            this.Group1.Controls.Add(this.old_address);
            this.Group1.Controls.Add(this.label17);
            this.Group1.Controls.Add(this.state);
            this.Group1.Controls.Add(this.label12);
            this.Group1.Controls.Add(this.zip);
            this.Group1.Controls.Add(this.label14);
            this.Group1.Controls.Add(this.startDate);
            this.Group1.Controls.Add(this.label4);
            this.Group1.Controls.Add(this.city);
            this.Group1.Controls.Add(this.label3);
            this.Group1.Controls.Add(this.street);
            this.Group1.Controls.Add(this.label2);
            this.Group1.Controls.Add(this.label1);
            this.Group1.Location = new System.Drawing.Point(7, 7);
            this.Group1.Name = "Group1";
            this.Group1.Size = new System.Drawing.Size(446, 319);
            this.Group1.TabIndex = 0;
            this.Group1.TabStop = false;
            // 
            // minn_id
            // 
            this.minn_id.Location = new System.Drawing.Point(33, 236);
            this.minn_id.Name = "minn_id";
            this.minn_id.Size = new System.Drawing.Size(84, 20);
            this.minn_id.TabIndex = 6;
            this.minn_id.Text = "";
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(20, 222);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(173, 14);
            this.label18.TabIndex = 25;
            this.label18.Text = "Minnessota ID number:";
            // 
            // old_address
            // 
            this.old_address.Location = new System.Drawing.Point(33, 187);
            this.old_address.Name = "old_address";
            this.old_address.Size = new System.Drawing.Size(320, 20);
            this.old_address.TabIndex = 5;
            this.old_address.Text = "";
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(20, 173);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(227, 14);
            this.label17.TabIndex = 23;
            this.label17.Text = "Enter former address, if changed:";
            // 
            // state
            // 
            this.state.Location = new System.Drawing.Point(227, 90);
            this.state.Name = "state";
            this.state.Size = new System.Drawing.Size(86, 20);
            this.state.TabIndex = 2;
            this.state.Text = "";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(213, 76);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(107, 14);
            this.label12.TabIndex = 21;
            this.label12.Text = "Enter state:";
            // 
            // zip
            // 
            this.zip.Location = new System.Drawing.Point(33, 139);
            this.zip.Name = "zip";
            this.zip.Size = new System.Drawing.Size(84, 20);
            this.zip.TabIndex = 3;
            this.zip.Text = "";
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(20, 125);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(173, 14);
            this.label14.TabIndex = 18;
            this.label14.Text = "Enter zip code:";
            // 
            // startDate
            // 
            this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startDate.Location = new System.Drawing.Point(227, 139);
            this.startDate.Name = "startDate";
            this.startDate.Size = new System.Drawing.Size(126, 20);
            this.startDate.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(213, 125);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(227, 14);
            this.label4.TabIndex = 5;
            this.label4.Text = "Date business started:";
            // 
            // city
            // 
            this.city.Location = new System.Drawing.Point(33, 97);
            this.city.Name = "city";
            this.city.Size = new System.Drawing.Size(87, 20);
            this.city.TabIndex = 1;
            this.city.Text = "";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(20, 83);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(107, 14);
            this.label3.TabIndex = 3;
            this.label3.Text = "Enter city or town:";
            // 
            // street
            // 
            this.street.Location = new System.Drawing.Point(33, 55);
            this.street.Name = "street";
            this.street.Size = new System.Drawing.Size(320, 20);
            this.street.TabIndex = 0;
            this.street.Text = "";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(20, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(227, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Enter number, street, and room or suite no.";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.label1.Location = new System.Drawing.Point(20, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(127, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "Club Information:";
            // 
            // chbAmended
            // 
            this.chbAmended.Location = new System.Drawing.Point(27, 35);
            this.chbAmended.Name = "chbAmended";
            this.chbAmended.Size = new System.Drawing.Size(293, 20);
            this.chbAmended.TabIndex = 0;
            this.chbAmended.Text = "Check this box if you are filing an amended return.";
            // 
            // BackButton
            // 
            this.BackButton.Location = new System.Drawing.Point(133, 333);
            this.BackButton.Name = "BackButton";
            this.BackButton.Size = new System.Drawing.Size(74, 28);
            this.BackButton.TabIndex = 1;
            this.BackButton.Text = "< Back";
            this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // NextButton
            // 
            this.NextButton.Location = new System.Drawing.Point(213, 333);
            this.NextButton.Name = "NextButton";
            this.NextButton.Size = new System.Drawing.Size(74, 28);
            this.NextButton.TabIndex = 2;
            this.NextButton.Text = "Next >";
            this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
            // 
            // FinishButton
            // 
            this.FinishButton.Location = new System.Drawing.Point(293, 333);
            this.FinishButton.Name = "FinishButton";
            this.FinishButton.Size = new System.Drawing.Size(74, 28);
            this.FinishButton.TabIndex = 3;
            this.FinishButton.Text = "Finish";
            this.FinishButton.Click += new System.EventHandler(this.FinishButton_Click);
            // 
            // QuitButton
            // 
            this.QuitButton.Location = new System.Drawing.Point(373, 333);
            this.QuitButton.Name = "QuitButton";
            this.QuitButton.Size = new System.Drawing.Size(74, 28);
            this.QuitButton.TabIndex = 4;
            this.QuitButton.Text = "Quit";
            this.QuitButton.Click += new System.EventHandler(this.QuitButton_Click);
            // 
            // Group2
            // 
            this.Group2.Controls.Add(this.chbLLC);
            this.Group2.Controls.Add(this.chbFinal);
            this.Group2.Controls.Add(this.chbAmended);
            this.Group2.Location = new System.Drawing.Point(460, 7);
            this.Group2.Name = "Group2";
            this.Group2.Size = new System.Drawing.Size(447, 319);
            this.Group2.TabIndex = 5;
            this.Group2.TabStop = false;
            // 
            // chbLLC
            // 
            this.chbLLC.Location = new System.Drawing.Point(27, 118);
            this.chbLLC.Name = "chbLLC";
            this.chbLLC.Size = new System.Drawing.Size(413, 28);
            this.chbLLC.TabIndex = 2;
            this.chbLLC.Text = "Check this box if your club is a Limited Liability Company.";
            // 
            // chbFinal
            // 
            this.chbFinal.Location = new System.Drawing.Point(27, 76);
            this.chbFinal.Name = "chbFinal";
            this.chbFinal.Size = new System.Drawing.Size(413, 28);
            this.chbFinal.TabIndex = 1;
            this.chbFinal.Text = "Check this box if you are filing a final return.";
            // 
            // Group3
            // 
            this.Group3.Controls.Add(this.gov_interest);
            this.Group3.Controls.Add(this.label10);
            this.Group3.Controls.Add(this.tf_interest);
            this.Group3.Controls.Add(this.label9);
            this.Group3.Location = new System.Drawing.Point(7, 333);
            this.Group3.Name = "Group3";
            this.Group3.Size = new System.Drawing.Size(446, 319);
            this.Group3.TabIndex = 6;
            this.Group3.TabStop = false;
            // 
            // gov_interest
            // 
            this.gov_interest.Location = new System.Drawing.Point(27, 139);
            this.gov_interest.Name = "gov_interest";
            this.gov_interest.Size = new System.Drawing.Size(140, 20);
            this.gov_interest.TabIndex = 1;
            this.gov_interest.Text = "";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(27, 111);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(393, 14);
            this.label10.TabIndex = 6;
            this.label10.Text = "Interest from U.S. government bond obligations:";
            // 
            // tf_interest
            // 
            this.tf_interest.Location = new System.Drawing.Point(27, 69);
            this.tf_interest.Name = "tf_interest";
            this.tf_interest.Size = new System.Drawing.Size(140, 20);
            this.tf_interest.TabIndex = 0;
            this.tf_interest.Text = "";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(27, 42);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(393, 20);
            this.label9.TabIndex = 4;
            this.label9.Text = "Interest income from non-Minnesota state and municipal bonds:";
            // 
            // Group4
            // 
            this.Group4.Controls.Add(this.label5);
            this.Group4.Controls.Add(this.SelectAllButton);
            this.Group4.Controls.Add(this.ClearAllButton);
            this.Group4.Controls.Add(this.lstMember);
            this.Group4.Controls.Add(this.label16);
            this.Group4.Controls.Add(this.chbSchK);
            this.Group4.Controls.Add(this.label15);
            this.Group4.Controls.Add(this.blinker);
            this.Group4.Controls.Add(this.label13);
            this.Group4.Location = new System.Drawing.Point(460, 333);
            this.Group4.Name = "Group4";
            this.Group4.Size = new System.Drawing.Size(447, 319);
            this.Group4.TabIndex = 7;
            this.Group4.TabStop = false;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(53, 236);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(367, 41);
            this.label5.TabIndex = 9;
            this.label5.Text = @"If you have entered no data in step 3, your club will only need to print Sch.  KPI for non-resident members.  If you have entered data in step 3, you will  need to print Sch. KPI for all members.";
            // 
            // SelectAllButton
            // 
            this.SelectAllButton.Location = new System.Drawing.Point(227, 284);
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Size = new System.Drawing.Size(80, 21);
            this.SelectAllButton.TabIndex = 8;
            this.SelectAllButton.Text = "Select All";
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // ClearAllButton
            // 
            this.ClearAllButton.Location = new System.Drawing.Point(133, 284);
            this.ClearAllButton.Name = "ClearAllButton";
            this.ClearAllButton.Size = new System.Drawing.Size(80, 21);
            this.ClearAllButton.TabIndex = 7;
            this.ClearAllButton.Text = "Clear All";
            this.ClearAllButton.Click += new System.EventHandler(this.ClearAllButton_Click);
            // 
            // lstMember
            // 
            this.lstMember.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.lstMember.ItemHeight = 12;
            this.lstMember.Location = new System.Drawing.Point(100, 118);
            this.lstMember.Name = "lstMember";
            this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstMember.Size = new System.Drawing.Size(260, 100);
            this.lstMember.TabIndex = 6;
            this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(153, 97);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(167, 20);
            this.label16.TabIndex = 5;
            this.label16.Text = "Schedule KPI (Members return)";
            // 
            // chbSchK
            // 
            this.chbSchK.Checked = true;
            this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSchK.Location = new System.Drawing.Point(140, 69);
            this.chbSchK.Name = "chbSchK";
            this.chbSchK.Size = new System.Drawing.Size(193, 21);
            this.chbSchK.TabIndex = 3;
            this.chbSchK.Text = "Form M3 (club return overview)";
            this.chbSchK.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label15
            // 
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.label15.Location = new System.Drawing.Point(200, 49);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(107, 13);
            this.label15.TabIndex = 2;
            this.label15.Text = "return selected";
            // 
            // blinker
            // 
            this.blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.blinker.Location = new System.Drawing.Point(147, 49);
            this.blinker.Name = "blinker";
            this.blinker.Size = new System.Drawing.Size(53, 13);
            this.blinker.TabIndex = 1;
            this.blinker.Text = "Complete";
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.label13.Location = new System.Drawing.Point(127, 21);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(180, 21);
            this.label13.TabIndex = 0;
            this.label13.Text = "Select forms to generate";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // HlpButton
            // 
            this.HlpButton.Location = new System.Drawing.Point(13, 333);
            this.HlpButton.Name = "HlpButton";
            this.HlpButton.Size = new System.Drawing.Size(74, 28);
            this.HlpButton.TabIndex = 10;
            this.HlpButton.Text = "Help";
            this.HlpButton.Click += new System.EventHandler(this.HlpButton_Click);
            // 
            // StateMN
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(913, 658);
            this.ControlBox = false;
            this.Controls.Add(this.HlpButton);
            this.Controls.Add(this.Group4);
            this.Controls.Add(this.Group2);
            this.Controls.Add(this.QuitButton);
            this.Controls.Add(this.FinishButton);
            this.Controls.Add(this.NextButton);
            this.Controls.Add(this.BackButton);
            this.Controls.Add(this.Group1);
            this.Controls.Add(this.Group3);
            this.Name = "StateMN";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Minnesota Tax Printer 2008";
            this.Group1.ResumeLayout(false);
            this.Group2.ResumeLayout(false);
            this.Group3.ResumeLayout(false);
            this.Group4.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region Prelaunch
		// Early startup function.  Terminate the launch by returning false.
		public bool PreLaunch(ClubManager _clubManager)
		{
            // This sets the reference to the app manager so that we can release it when we dispose
            components.Add( clubManager = _clubManager );

            // Get a reference to the current club.
            club = clubManager.CurrentClub;

            // This moves noncommon income to dividends
            club.ConvertNoncommnIncomeToDividends( 2008 );

            // Activate product.   If it returns false, the launch is terminated.
            if (!ActivateProduct(club))
				return false;

            // The stored default is true, so a club with no saved choice sees the warning unless
            // the generator is not a draft.
            bool show_warning = club.GetNodeBool(Config.RegistryKey,"mn_ShowDraftWarning",true);
            // When the generator is not a draft, false is stored, so the warning stays off on
            // later launches for this club.
            if (!PDFGenerator.IsDraftMN)
                show_warning = false;
            if (show_warning) 
            {
                DraftWarning dw = new DraftWarning();
                try 
                {
                    dw.ShowDialog(this);
                    // The dialog's own setting decides whether the warning appears on later
                    // launches.
                    show_warning = dw.ShowDraftWarning;
                } 
                finally 
                {
                    // Disposed in finally, so the dialog is released even if ShowDialog throws.
                    dw.Dispose();
                }
            }
            // Written back on every launch, including when the warning was not shown.
            club.SetNode(Config.RegistryKey,"mn_ShowDraftWarning",show_warning);

            // This reminder appears on every launch, after the draft warning.
            MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");

            // With TaxYear 2008, for example, the prompt asks whether to compute a 2009 final
            // return on 2008 forms.
            if ( ReportTaxPrinter2008.ClubDissolvedNextYear(club) )
            {
                // Answering Yes computes the following year's final return on this year's forms.
                // The earnings distribution below is then skipped.
                this.calculateShortYearReturn = (MessageBox.Show("Your club has been dissolved in "+(Config.TaxYear+1)+".  Would you like to use this software to calculate a "+(Config.TaxYear+1)+" final return using "+Config.TaxYear+" tax forms?  \n\r\n\rClick 'No' if you need to calculate a "+(Config.TaxYear)+" return.","Short-year final return", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes);
            }

            if (!calculateShortYearReturn )
            {
                // The using block disposes the distributor on both the early return and the normal
                // path.
                using (DistributeEarnings de = new DistributeEarnings(club, Config.TaxYear)) 
				{
                    // A failed or cancelled distribution ends the launch.
                    if (!de.Distribute()) { return false; }
                }
            }

            // Both loads must come after the short-year choice, because the member query uses
            // calculateShortYearReturn to pick its date range.
            this.LoadSchBSettings();
            // This fills the member list and selects every row, which also sets the status label.
            this.LoadK1Members();

			// Returning true lets the host go on and show the wizard.
			return true;
        }
		#endregion

        private void QuitButton_Click(object sender, System.EventArgs e)
        {
            // Closes without saving. Entries are written to the club only when Finish is pressed.
            this.Close();
        }

        private void NextButton_Click(object sender, System.EventArgs e)
        {
            // Increments through the setter, so the panel switch and the clamp to 4 both apply.
            CurrentStep++;
        }

        private void BackButton_Click(object sender, System.EventArgs e)
        {
            CurrentStep--;
        }

        private void FinishButton_Click(object sender, System.EventArgs e)
        {    
          // Entries are saved before the return is computed, so they are kept even if generation
          // fails.
          SaveSchBSettings();  
          // The short-year flag chosen in PreLaunch is passed on, so the report uses the same
          // period as the member list.
          ReportTaxPrinter2008 report = new ReportTaxPrinter2008(club,calculateShortYearReturn);

          ReportTaxPrinter2008.CM3MN m3;
          ArrayList ckpiCollection;
          // The interest amounts are passed as raw text from the boxes, and an empty Hashtable
          // fills the last input argument. The club return comes back in m3 and the member
          // schedules in ckpiCollection.
          report.CalculateReportMN( club.Name, club.EIN, street.Text, city.Text, state.Text, zip.Text, startDate.Value,
              old_address.Text, minn_id.Text, chbAmended.Checked, chbFinal.Checked, chbLLC.Checked, 
              tf_interest.Text, gov_interest.Text, new Hashtable(), out m3, out ckpiCollection );

          PDFGenerator gen = new PDFGenerator(club);

          // The PDF bytes are collected in memory through the java.io stream classes before
          // anything is written to disk.
          java.io.ByteArrayOutputStream     stream = new    java.io.ByteArrayOutputStream();
        
          // lstMember items and memberID are filled in the same order in LoadK1Members, so list
          // index i maps to memberID[i].
          ArrayList selected_members = new ArrayList();
          foreach (int i in lstMember.SelectedIndices )
                selected_members.Add( memberID[i] );

          // Walk the list backwards so removing an item never shifts an entry that has not been
          // checked yet. Schedules for members not selected in the list are dropped before the PDF
          // is generated.
          for (int i = ckpiCollection.Count-1; i >=0; i-- )
          {
            // The cast expects every element returned by CalculateReportMN to be a CKPI_MN.
            ReportTaxPrinter2008.CKPI_MN ckpi = (ReportTaxPrinter2008.CKPI_MN)ckpiCollection[i];
            bool found = false;
            // Each schedule is compared with every selected ID. For example, with schedules for
            // members 5, 7 and 9 and only 5 and 9 selected, the schedule for 7 is removed.
            foreach (int mid in selected_members)
                if (ckpi.memId == mid)
                {
                    found = true;
                    break;
                }
            if (!found)
                ckpiCollection.Remove(ckpi);
          }
          
          // With the M3 box cleared, null is passed for the club return so only the selected
          // member schedules are generated.
          gen.GenerateMN( chbSchK.Checked?(m3):null, ckpiCollection, ref stream);

          // A fixed name, so only the latest generated file is kept.
          string filename = "final_mn.pdf";
          // The relative name puts the file in the working directory, and each run overwrites the
          // previous file.
          java.io.FileOutputStream asw = new java.io.FileOutputStream(filename);
          // toByteArray copies the whole buffer, and the file is written in a single call.
          asw.write(stream.toByteArray());
          asw.flush();
          asw.close();

          // Start can return null when no new process is created. Otherwise the wizard blocks
          // until the viewer closes.
          System.Diagnostics.Process p = System.Diagnostics.Process.Start(filename);
          // The wait runs on the UI thread, so the form does not respond until the viewer exits.
          if (p != null)
              p.WaitForExit();
        }

        /// <summary>
        /// Keys must match those read in LoadSchBSettings. The start date is stored as a short date
        /// string and read back with GetNodeDateTime.
        /// </summary>
        private void SaveSchBSettings() {
            club.SetNode(Config.RegistryKey, "mn_street", street.Text);
            club.SetNode(Config.RegistryKey, "mn_city", city.Text);
            club.SetNode(Config.RegistryKey, "mn_state", state.Text);
            club.SetNode(Config.RegistryKey, "mn_zip", zip.Text);
            // ToShortDateString formats with the current culture, so the stored text depends on
            // the machine's date settings.
            club.SetNode(Config.RegistryKey, "mn_startDate", startDate.Value.ToShortDateString());
            club.SetNode(Config.RegistryKey, "mn_old_address", old_address.Text);
            club.SetNode(Config.RegistryKey, "mn_minn_id", minn_id.Text);
            club.SetNode(Config.RegistryKey, "mn_amended", chbAmended.Checked);
            club.SetNode(Config.RegistryKey, "mn_final", chbFinal.Checked);
            club.SetNode( Config.RegistryKey, "mn_llc", chbLLC.Checked );
            club.SetNode(Config.RegistryKey, "mn_tf_interest", tf_interest.Text);
            club.SetNode(Config.RegistryKey, "mn_gov_interest", gov_interest.Text);
        }

        /// <summary>
        /// Each saved value falls back to the control's current content when no value is stored.
        /// </summary>
        private void LoadSchBSettings() {
            // This is only a placeholder value. FirstTransactionDate overwrites it through ref
            // when it returns true.
            DateTime   earliestTransactionDate = DateTime.Now;
            // Without saved data, the start date defaults to the club's first transaction, or else
            // to January 1 of the current year.
            if ( AccountingBusinessLogic.FirstTransactionDate(club, 0,0,true, ref earliestTransactionDate)) {
                startDate.Value = earliestTransactionDate;
            } else {
                startDate.Value = new DateTime(DateTime.Now.Year,1,1);
            }
            street.Text     = club.GetNodeString( Config.RegistryKey, "mn_street", street.Text );
            city.Text       = club.GetNodeString( Config.RegistryKey, "mn_city", city.Text );
            zip.Text        = club.GetNodeString( Config.RegistryKey, "mn_zip", zip.Text );
            state.Text      = club.GetNodeString( Config.RegistryKey, "mn_state", state.Text );

            // A saved start date replaces the default computed above, and the default is kept only
            // when no date is stored.
            startDate.Value = club.GetNodeDateTime ( Config.RegistryKey,"mn_startDate",startDate.Value);
            old_address.Text   = club.GetNodeString( Config.RegistryKey, "mn_old_address", old_address.Text );
            minn_id.Text      = club.GetNodeString( Config.RegistryKey, "mn_minn_id", minn_id.Text );
            chbAmended.Checked= club.GetNodeBool(Config.RegistryKey,"mn_amended",chbAmended.Checked);
            chbFinal.Checked = club.GetNodeBool( Config.RegistryKey, "mn_final", chbFinal.Checked );
            chbLLC.Checked = club.GetNodeBool( Config.RegistryKey, "mn_llc", chbLLC.Checked );
            tf_interest.Text      = club.GetNodeString( Config.RegistryKey, "mn_tf_interest", tf_interest.Text );
            gov_interest.Text    = club.GetNodeString( Config.RegistryKey, "mn_gov_interest", gov_interest.Text );
        }

		private void LoadK1Members()
		{
			OleDbDataSource club_db = this.club.DB;
			// DISTINCT lists a member with several distributions only once. The ORDER BY fixes the
			// row order, and both memberID and the list box follow that order.
			IDbCommand cmd      = club_db.Cmd( @" SELECT DISTINCT cdm_member     as MemberID,
                  dmp_tax_id     as SSN,
                  dmp_first_name as FirstName,
                  dmp_last_name  as LastName FROM "+club.DB.Prefix+@"ICA_DISTRIBUTION_TO_MEMBER AS D INNER JOIN "+club.DB.Prefix+@"DCA_MEMBER_PROFILE AS MP ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) 
                  WHERE cdm_club=@club AND
        cdm_date>@start_date AND
        cdm_date<=@end_date  ORDER BY dmp_last_name, dmp_first_name");
            // Parameters are added in the same order their placeholders appear in the SQL. Keep
            // that order if the query changes.
            club_db.Param( cmd, "@club", club.ID );
            // The window runs from just after January 1 of the year to January 1 of the next year
            // inclusive. For TaxYear 2008 that is cdm_date > 2008-01-01 and <= 2009-01-01. For a
            // short-year return both ends move one year later.
            club_db.Param( cmd, "@start_date", new DateTime ( Config.TaxYear+(calculateShortYearReturn?1:0), 1, 1) );
            club_db.Param( cmd, "@end_date", new DateTime ( Config.TaxYear+1+(calculateShortYearReturn?1:0), 1, 1 ) );

            // memberID is cleared here, while the list box is filled only once, from PreLaunch.
            memberID.Clear();
			using ( IDataReader reader = cmd.ExecuteReader() ) 
			{
                while (reader.Read()) 
				{
					string SSN = reader["SSN"].ToString();
					// Members without a tax ID still get a row, shown with this placeholder text.
					if ( SSN == "" ) SSN = "No Tax ID Entered";
          // The cast requires the MemberID column to come back as a boxed int.
          memberID.Add( (int)reader["MemberID"] );
                    // Each row reads as first name, last name, a bar, then the tax ID or the
                    // placeholder text.
                    lstMember.Items.Add( reader["FirstName"].ToString() + " " + reader["LastName"].ToString()+" | "+SSN);
          
				}
			}
            // Every member starts selected. Each selection raises SelectedIndexChanged, which
            // refreshes the status label.
            for (int i = 0; i < lstMember.Items.Count; i++)
                lstMember.SetSelected(i,true);

		}
        private void ClearAllButton_Click(object sender, System.EventArgs e)
        {
            // Clearing raises SelectedIndexChanged. The label then shows Partial if the M3 box is
            // checked and Empty otherwise, and in the Empty case Finish is disabled on step 4.
            lstMember.ClearSelected();
        }

        private void SelectAllButton_Click(object sender, System.EventArgs e)
        {
            // This selects the same way LoadK1Members does, with each call raising
            // SelectedIndexChanged.
            for (int i = 0; i < lstMember.Items.Count; i++)
                lstMember.SetSelected(i, true);
        }
        /// <summary>
        /// Scoring gives 1 for the M3 box, and 2 when every member is selected or 1 when only some
        /// are. For example, M3 plus all members scores 3 and shows "Complete", and all members
        /// without M3 scores 2 and shows "Partial". An empty member list counts as all selected.
        /// </summary>
        private void setBlinker()
        {
            // M3 checked with no members selected scores 1 and shows Partial. M3 unchecked with no
            // members selected scores 0 and shows Empty.
            int blinkValue = 0;
            if (chbSchK.Checked == true)
                blinkValue++;
            if (lstMember.SelectedIndices.Count == lstMember.Items.Count)
                blinkValue += 2;
            else if (lstMember.SelectedIndices.Count > 0)
                blinkValue++;

            if (blinkValue == 3)
                blinker.Text = "Complete";
            else if (blinkValue > 0)
                blinker.Text = "Partial";
            else
                blinker.Text = "Empty";

            // Finish stays enabled on step 4 only while something is chosen to print.
            if (this.CurrentStep == 4)
                FinishButton.Enabled = blinkValue > 0;
        }
        /// <summary>
        /// Shared handler for both the M3 checkbox and the member list, so either change recomputes
        /// the label.
        /// </summary>
        private void CheckedChanged(object sender, System.EventArgs e)
        {
            setBlinker();
        }

        private void HlpButton_Click(object sender, System.EventArgs e)
        {
            // With no format arguments, string.Format returns the text unchanged. The shell opens
            // the page with the default handler.
            System.Diagnostics.ProcessStartInfo psi =
                new System.Diagnostics.ProcessStartInfo(string.Format("http://www.taxhelp.example/taxes/2008_mn.html")); 
            // Unlike the PDF viewer, the help page is not waited on, and the wizard stays usable.
            System.Diagnostics.Process.Start(psi);
        }
	}
}
