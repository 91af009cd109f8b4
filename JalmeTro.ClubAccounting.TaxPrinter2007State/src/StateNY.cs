/*
 * Collects the data for a New York partnership return in a four-step wizard and turns it into a
 * PDF. PreLaunch must run first. It takes the current club from the manager and runs activation,
 * the dissolution question and the earnings distribution. It then restores saved answers, loads
 * the members who had distributions in the tax window, and asks which of them are residents and
 * what their partner status is. The steps only switch between four stacked groups through
 * CurrentStep. Finish saves the answers back to the club, computes the report and writes the
 * IT-204 and the selected K-1 pages to a file, which it then opens.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;


namespace JalmeTro.ClubAccounting.TaxPrinter2007State
{

	/// <summary>
	/// Four-step wizard for the New York return. Call PreLaunch before showing it, and show it only
	/// if PreLaunch returns true.
	/// </summary>
	public class StateNY : StateBase
	{
		/// <summary>
		/// Created in the constructor. PreLaunch adds the club manager to it, so disposing the form
		/// through Dispose also disposes the manager.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private JalmeTro.ClubAccounting.Desktop.ClubManager clubManager;
		private JalmeTro.ClubAccounting.Desktop.DesktopClub club;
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
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.TextBox city;
		private System.Windows.Forms.TextBox street;
		private System.Windows.Forms.CheckBox chbSchK;
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox zip;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		// short year final return value
		private bool calculateShortYearReturn;
		/// <summary>
		/// Backing field for CurrentStep. It should be written only through that property so the
		/// clamping and the group and button states stay consistent.
		/// </summary>
		private int currentStep = 1;
		private System.Windows.Forms.TextBox state;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.RadioButton c1_1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox chbFinal;
		private System.Windows.Forms.TextBox gov_interest;
		private System.Windows.Forms.TextBox tf_interest;
		private System.Windows.Forms.CheckBox chbNewAddress;
		private System.Windows.Forms.RadioButton c1_2;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox reason;
		private System.Windows.Forms.CheckBox chb2005;
		private System.Windows.Forms.CheckBox chb2006;
		private System.Windows.Forms.Button HlpButton;
		private System.Windows.Forms.RadioButton c1_5;
		private System.Windows.Forms.RadioButton c1_4;
		private System.Windows.Forms.RadioButton c1_3;
        private CheckBox chbAudit;
        // this stores club member id corresponding to entry in the combo box
        private ArrayList memberID = new ArrayList();
        /// <summary>
        /// These three tables are replaced by the ones from SelectResidentsNY when that dialog
        /// returns OK. Otherwise these empty tables are passed to CalculateReportNY unchanged.
        /// </summary>
        private Hashtable residents = new Hashtable();
        private Hashtable residents2 = new Hashtable();
        private Hashtable residents3 = new Hashtable();
        /// <summary>
        /// Replaced by the SelectPartnerStatusNY table only when that dialog returns OK. It is
        /// passed as is to the report.
        /// </summary>
        private Hashtable partner_status = new Hashtable();
        private ListBox lstMember;
        private Label label16;
        private Button SelectAllButton;
        private Button ClearAllButton;

        public StateNY()
		{
			// InitializeComponent does not use this container. It is created here so it is
			// non-null when PreLaunch adds the manager to it.
			components=new Container();

			// Required for Windows Form Designer support.
			InitializeComponent();
			// The form is sized to fit one group, and all four groups are stacked at Group1's
			// position. Only the group for the current step is visible.
			this.Width =Group1.Width+Group1.Left*2;
			// Worked example with the designer values: Group1 is 536x368 at (8,8), and BackButton
			// is 33 high at top 384, so Group1.Bottom is 376. Width = 536 + 16 = 552. Height = 368
			// + 16 + 33 + 16 + 30 = 463. This replaces the design-time client size of 1103x767,
			// which holds all four groups side by side.
			this.Height =Group1.Height+Group1.Top*2+BackButton.Height+(BackButton.Top-Group1.Bottom)*2+30;
			// In the designer, Group2 sits at (552,8), Group3 at (8,384) and Group4 at (552,384).
			// These two lines move all of them onto Group1 at (8,8).
			Group2.Top =Group3.Top =Group4.Top =Group1.Top;
			Group2.Left =Group3.Left =Group4.Left =Group1.Left;

			// The field already holds 1, but only the setter hides the groups that the designer
			// left visible. Without this call, all four groups would show at once.
			CurrentStep=1;

		}

		/// <summary>
		/// Setting the step clamps it to 1..4, so Back on step 1 and Next on step 4 do nothing. It
		/// also resets every group and button before enabling the ones that step needs.
		/// </summary>
		private int CurrentStep
        {
			get 
            {
				return currentStep;
			}
			set
            {
				currentStep = value;
				if (currentStep < 1) 
                {
					currentStep = 1;
				} 
                else if (currentStep > 4) 
                {
					currentStep = 4;
				}
				// Everything is reset first, so each case only needs to state how it differs from
				// the defaults. Steps 2 and 3 keep Back and Next enabled and Finish disabled.
				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible =false;
				BackButton.Enabled = NextButton.Enabled = true;
				FinishButton.Enabled = false;
						
				switch (currentStep) 
                {
					case 1:
						Group1.Visible = true;
						BackButton.Enabled = false;
						break;
					case 2:
						Group2.Visible = true;
						break;
					case 3:
						Group3.Visible = true;
						break;
					case 4:
						Group4.Visible = true;
						NextButton.Enabled = false;
						FinishButton.Enabled = true;
						break;
				}
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            Group1 = new System.Windows.Forms.GroupBox();
            c1_5 = new System.Windows.Forms.RadioButton();
            c1_4 = new System.Windows.Forms.RadioButton();
            c1_3 = new System.Windows.Forms.RadioButton();
            startDate = new System.Windows.Forms.DateTimePicker();
            label5 = new System.Windows.Forms.Label();
            c1_2 = new System.Windows.Forms.RadioButton();
            c1_1 = new System.Windows.Forms.RadioButton();
            label6 = new System.Windows.Forms.Label();
            chbNewAddress = new System.Windows.Forms.CheckBox();
            state = new System.Windows.Forms.TextBox();
            zip = new System.Windows.Forms.TextBox();
            label14 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            city = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            street = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            chbAmended = new System.Windows.Forms.CheckBox();
            BackButton = new System.Windows.Forms.Button();
            NextButton = new System.Windows.Forms.Button();
            FinishButton = new System.Windows.Forms.Button();
            QuitButton = new System.Windows.Forms.Button();
            Group2 = new System.Windows.Forms.GroupBox();
            chbAudit = new System.Windows.Forms.CheckBox();
            chb2006 = new System.Windows.Forms.CheckBox();
            chb2005 = new System.Windows.Forms.CheckBox();
            reason = new System.Windows.Forms.TextBox();
            label9 = new System.Windows.Forms.Label();
            chbFinal = new System.Windows.Forms.CheckBox();
            Group3 = new System.Windows.Forms.GroupBox();
            gov_interest = new System.Windows.Forms.TextBox();
            tf_interest = new System.Windows.Forms.TextBox();
            label8 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            Group4 = new System.Windows.Forms.GroupBox();
            lstMember = new System.Windows.Forms.ListBox();
            label16 = new System.Windows.Forms.Label();
            chbSchK = new System.Windows.Forms.CheckBox();
            label15 = new System.Windows.Forms.Label();
            blinker = new System.Windows.Forms.Label();
            label13 = new System.Windows.Forms.Label();
            HlpButton = new System.Windows.Forms.Button();
            SelectAllButton = new System.Windows.Forms.Button();
            ClearAllButton = new System.Windows.Forms.Button();
            Group1.SuspendLayout();
            Group2.SuspendLayout();
            Group3.SuspendLayout();
            Group4.SuspendLayout();
            this.SuspendLayout();
            // 
            // Group1
            // 
            Group1.Controls.Add(this.c1_5);
            Group1.Controls.Add(this.c1_4);
            Group1.Controls.Add(this.c1_3);
            Group1.Controls.Add(this.startDate);
            Group1.Controls.Add(this.label5);
            Group1.Controls.Add(this.c1_2);
            Group1.Controls.Add(this.c1_1);
            Group1.Controls.Add(this.label6);
            Group1.Controls.Add(this.chbNewAddress);
            Group1.Controls.Add(this.state);
            Group1.Controls.Add(this.zip);
            Group1.Controls.Add(this.label14);
            Group1.Controls.Add(this.label4);
            Group1.Controls.Add(this.city);
            Group1.Controls.Add(this.label3);
            Group1.Controls.Add(this.street);
            Group1.Controls.Add(this.label2);
            Group1.Controls.Add(this.label1);
            Group1.Location = new System.Drawing.Point(8, 8);
            Group1.Name = "Group1";
            Group1.Size = new System.Drawing.Size(536, 368);
            Group1.TabIndex = 0;
            Group1.TabStop = false;
            // 
            // c1_5
            // 
            this.c1_5.Location = new System.Drawing.Point(64, 322);
            this.c1_5.Name = "c1_5";
            this.c1_5.Size = new System.Drawing.Size(232, 18);
            this.c1_5.TabIndex = 35;
            this.c1_5.Text = "Other";
            // 
            // c1_4
            // 
            this.c1_4.Location = new System.Drawing.Point(64, 304);
            this.c1_4.Name = "c1_4";
            this.c1_4.Size = new System.Drawing.Size(232, 18);
            this.c1_4.TabIndex = 34;
            this.c1_4.Text = "Limited Liability Company";
            // 
            // c1_3
            // 
            this.c1_3.Location = new System.Drawing.Point(64, 286);
            this.c1_3.Name = "c1_3";
            this.c1_3.Size = new System.Drawing.Size(232, 18);
            this.c1_3.TabIndex = 33;
            this.c1_3.Text = "Limited Partnership";
            // 
            // startDate
            // 
            this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startDate.Location = new System.Drawing.Point(288, 160);
            this.startDate.Name = "startDate";
            this.startDate.Size = new System.Drawing.Size(152, 22);
            this.startDate.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(280, 144);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(208, 16);
            this.label5.TabIndex = 32;
            this.label5.Text = "Date business started:";
            // 
            // c1_2
            // 
            this.c1_2.Location = new System.Drawing.Point(64, 268);
            this.c1_2.Name = "c1_2";
            this.c1_2.Size = new System.Drawing.Size(264, 18);
            this.c1_2.TabIndex = 31;
            this.c1_2.Text = "Limited Liability Partnership";
            // 
            // c1_1
            // 
            this.c1_1.Location = new System.Drawing.Point(64, 250);
            this.c1_1.Name = "c1_1";
            this.c1_1.Size = new System.Drawing.Size(232, 18);
            this.c1_1.TabIndex = 6;
            this.c1_1.Text = "General Partnership";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(32, 227);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(296, 16);
            this.label6.TabIndex = 29;
            this.label6.Text = "1. Type of partnership:";
            // 
            // chbNewAddress
            // 
            this.chbNewAddress.Location = new System.Drawing.Point(35, 188);
            this.chbNewAddress.Name = "chbNewAddress";
            this.chbNewAddress.Size = new System.Drawing.Size(352, 24);
            this.chbNewAddress.TabIndex = 5;
            this.chbNewAddress.Text = "Check this box if this is a new address.";
            // 
            // state
            // 
            this.state.Location = new System.Drawing.Point(288, 112);
            this.state.Name = "state";
            this.state.Size = new System.Drawing.Size(100, 22);
            this.state.TabIndex = 2;
            // 
            // zip
            // 
            this.zip.Location = new System.Drawing.Point(40, 160);
            this.zip.Name = "zip";
            this.zip.Size = new System.Drawing.Size(100, 22);
            this.zip.TabIndex = 3;
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(32, 144);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(128, 16);
            this.label14.TabIndex = 18;
            this.label14.Text = "Enter zip code:";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(280, 96);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(136, 16);
            this.label4.TabIndex = 5;
            this.label4.Text = "Enter state:";
            // 
            // city
            // 
            this.city.Location = new System.Drawing.Point(40, 112);
            this.city.Name = "city";
            this.city.Size = new System.Drawing.Size(160, 22);
            this.city.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(32, 96);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(272, 16);
            this.label3.TabIndex = 3;
            this.label3.Text = "Enter city or town:";
            // 
            // street
            // 
            this.street.Location = new System.Drawing.Point(40, 63);
            this.street.Name = "street";
            this.street.Size = new System.Drawing.Size(384, 22);
            this.street.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(32, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(376, 15);
            this.label2.TabIndex = 1;
            this.label2.Text = "Enter number, street, and room or suite no.";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(24, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(152, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Club Information:";
            // 
            // chbAmended
            // 
            this.chbAmended.Location = new System.Drawing.Point(32, 32);
            this.chbAmended.Name = "chbAmended";
            this.chbAmended.Size = new System.Drawing.Size(352, 25);
            this.chbAmended.TabIndex = 0;
            this.chbAmended.Text = "Check this box if you are filing an amended return.";
            // 
            // BackButton
            // 
            this.BackButton.Location = new System.Drawing.Point(160, 384);
            this.BackButton.Name = "BackButton";
            this.BackButton.Size = new System.Drawing.Size(88, 33);
            this.BackButton.TabIndex = 1;
            this.BackButton.Text = "< Back";
            this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // NextButton
            // 
            this.NextButton.Location = new System.Drawing.Point(256, 384);
            this.NextButton.Name = "NextButton";
            this.NextButton.Size = new System.Drawing.Size(88, 33);
            this.NextButton.TabIndex = 2;
            this.NextButton.Text = "Next >";
            this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
            // 
            // FinishButton
            // 
            this.FinishButton.Location = new System.Drawing.Point(352, 384);
            this.FinishButton.Name = "FinishButton";
            this.FinishButton.Size = new System.Drawing.Size(88, 33);
            this.FinishButton.TabIndex = 3;
            this.FinishButton.Text = "Finish";
            this.FinishButton.Click += new System.EventHandler(this.FinishButton_Click);
            // 
            // QuitButton
            // 
            this.QuitButton.Location = new System.Drawing.Point(448, 384);
            this.QuitButton.Name = "QuitButton";
            this.QuitButton.Size = new System.Drawing.Size(88, 33);
            this.QuitButton.TabIndex = 4;
            this.QuitButton.Text = "Quit";
            this.QuitButton.Click += new System.EventHandler(this.QuitButton_Click);
            // 
            // Group2
            // 
            Group2.Controls.Add(this.chbAudit);
            Group2.Controls.Add(this.chb2006);
            Group2.Controls.Add(this.chb2005);
            Group2.Controls.Add(this.reason);
            Group2.Controls.Add(this.label9);
            Group2.Controls.Add(this.chbFinal);
            Group2.Controls.Add(this.chbAmended);
            Group2.Location = new System.Drawing.Point(552, 8);
            Group2.Name = "Group2";
            Group2.Size = new System.Drawing.Size(536, 368);
            Group2.TabIndex = 5;
            Group2.TabStop = false;
            // 
            // chbAudit
            // 
            this.chbAudit.Location = new System.Drawing.Point(32, 286);
            this.chbAudit.Name = "chbAudit";
            this.chbAudit.Size = new System.Drawing.Size(496, 50);
            this.chbAudit.TabIndex = 14;
            this.chbAudit.Text = "Is the partnership being audited by the IRS or has it been audited in a prior year" +
                "?";
            // 
            // chb2006
            // 
            this.chb2006.Location = new System.Drawing.Point(32, 156);
            this.chb2006.Name = "chb2006";
            this.chb2006.Size = new System.Drawing.Size(496, 32);
            this.chb2006.TabIndex = 3;
            this.chb2006.Text = "Check this box if you filed a 2006 New York State return.";
            // 
            // chb2005
            // 
            this.chb2005.Location = new System.Drawing.Point(32, 108);
            this.chb2005.Name = "chb2005";
            this.chb2005.Size = new System.Drawing.Size(496, 33);
            this.chb2005.TabIndex = 2;
            this.chb2005.Text = "Check this box if you filed a 2005 New York State return.";
            // 
            // reason
            // 
            this.reason.Location = new System.Drawing.Point(37, 240);
            this.reason.Name = "reason";
            this.reason.Size = new System.Drawing.Size(432, 22);
            this.reason.TabIndex = 4;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(29, 209);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(472, 25);
            this.label9.TabIndex = 13;
            this.label9.Text = "If you didn\'t file 2005 or 2006 New York tax return state a reason:";
            // 
            // chbFinal
            // 
            this.chbFinal.Location = new System.Drawing.Point(32, 70);
            this.chbFinal.Name = "chbFinal";
            this.chbFinal.Size = new System.Drawing.Size(496, 32);
            this.chbFinal.TabIndex = 1;
            this.chbFinal.Text = "Check this box if you are filing a final return.";
            // 
            // Group3
            // 
            Group3.Controls.Add(this.gov_interest);
            Group3.Controls.Add(this.tf_interest);
            Group3.Controls.Add(this.label8);
            Group3.Controls.Add(this.label7);
            Group3.Location = new System.Drawing.Point(8, 384);
            Group3.Name = "Group3";
            Group3.Size = new System.Drawing.Size(536, 368);
            Group3.TabIndex = 6;
            Group3.TabStop = false;
            // 
            // gov_interest
            // 
            this.gov_interest.Location = new System.Drawing.Point(40, 208);
            this.gov_interest.Name = "gov_interest";
            this.gov_interest.Size = new System.Drawing.Size(120, 22);
            this.gov_interest.TabIndex = 1;
            // 
            // tf_interest
            // 
            this.tf_interest.Location = new System.Drawing.Point(40, 112);
            this.tf_interest.Name = "tf_interest";
            this.tf_interest.Size = new System.Drawing.Size(120, 22);
            this.tf_interest.TabIndex = 0;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(32, 168);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(368, 32);
            this.label8.TabIndex = 2;
            this.label8.Text = "US Government interest/dividends:";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(32, 72);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(440, 32);
            this.label7.TabIndex = 0;
            this.label7.Text = "Municipal bond interest/dividends from sources outside NY:";
            // 
            // Group4
            // 
            Group4.Controls.Add(this.SelectAllButton);
            Group4.Controls.Add(this.ClearAllButton);
            Group4.Controls.Add(this.lstMember);
            Group4.Controls.Add(this.label16);
            Group4.Controls.Add(this.chbSchK);
            Group4.Controls.Add(this.label15);
            Group4.Controls.Add(this.blinker);
            Group4.Controls.Add(this.label13);
            Group4.Location = new System.Drawing.Point(552, 384);
            Group4.Name = "Group4";
            Group4.Size = new System.Drawing.Size(536, 368);
            Group4.TabIndex = 7;
            Group4.TabStop = false;
            // 
            // lstMember
            // 
            this.lstMember.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lstMember.ItemHeight = 17;
            this.lstMember.Location = new System.Drawing.Point(122, 185);
            this.lstMember.Name = "lstMember";
            this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstMember.Size = new System.Drawing.Size(312, 72);
            this.lstMember.TabIndex = 6;
            this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(153, 159);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(248, 23);
            this.label16.TabIndex = 7;
            this.label16.Text = "Schedule K-1 (Members return)";
            // 
            // chbSchK
            // 
            this.chbSchK.Checked = true;
            this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSchK.Location = new System.Drawing.Point(156, 88);
            this.chbSchK.Name = "chbSchK";
            this.chbSchK.Size = new System.Drawing.Size(229, 47);
            this.chbSchK.TabIndex = 3;
            this.chbSchK.Text = "Form IT-204 (club return overview)";
            this.chbSchK.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label15
            // 
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label15.Location = new System.Drawing.Point(240, 57);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(128, 15);
            this.label15.TabIndex = 2;
            this.label15.Text = "return selected";
            // 
            // blinker
            // 
            this.blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.blinker.Location = new System.Drawing.Point(156, 57);
            this.blinker.Name = "blinker";
            this.blinker.Size = new System.Drawing.Size(84, 28);
            this.blinker.TabIndex = 1;
            this.blinker.Text = "Complete";
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label13.Location = new System.Drawing.Point(152, 24);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(216, 24);
            this.label13.TabIndex = 0;
            this.label13.Text = "Select forms to generate";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // HlpButton
            // 
            this.HlpButton.Location = new System.Drawing.Point(16, 384);
            this.HlpButton.Name = "HlpButton";
            this.HlpButton.Size = new System.Drawing.Size(88, 33);
            this.HlpButton.TabIndex = 10;
            this.HlpButton.Text = "Help";
            this.HlpButton.Click += new System.EventHandler(this.HlpButton_Click);
            // 
            // SelectAllButton
            // 
            this.SelectAllButton.Location = new System.Drawing.Point(285, 276);
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Size = new System.Drawing.Size(96, 24);
            this.SelectAllButton.TabIndex = 10;
            this.SelectAllButton.Text = "Select All";
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // ClearAllButton
            // 
            this.ClearAllButton.Location = new System.Drawing.Point(173, 276);
            this.ClearAllButton.Name = "ClearAllButton";
            this.ClearAllButton.Size = new System.Drawing.Size(96, 24);
            this.ClearAllButton.TabIndex = 9;
            this.ClearAllButton.Text = "Clear All";
            this.ClearAllButton.Click += new System.EventHandler(this.ClearAllButton_Click);
            // 
            // StateNY
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(1103, 767);
            this.ControlBox = false;
            this.Controls.Add(this.HlpButton);
            this.Controls.Add(Group4);
            this.Controls.Add(Group2);
            this.Controls.Add(this.QuitButton);
            this.Controls.Add(this.FinishButton);
            this.Controls.Add(this.NextButton);
            this.Controls.Add(this.BackButton);
            this.Controls.Add(Group1);
            this.Controls.Add(Group3);
            this.Name = "StateNY";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "New York Tax Printer 2007";
            Group1.ResumeLayout(false);
            Group1.PerformLayout();
            Group2.ResumeLayout(false);
            Group2.PerformLayout();
            Group3.ResumeLayout(false);
            Group3.PerformLayout();
            Group4.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion

		#region Event handlers

		/// <summary>
		/// Returns false when activation fails or the earnings distribution returns false.
		/// Otherwise it returns true after both selection dialogs, even if they are cancelled. The
		/// steps below run in a fixed order because later ones read state set by earlier ones.
		/// </summary>
		public bool PreLaunch(JalmeTro.ClubAccounting.Desktop.ClubManager _clubManager)
        {
			// Adding the manager to components means it is disposed along with this form.
			components.Add(clubManager = _clubManager);
			club = clubManager.CurrentClub;
			// Runs for year 2007 before the activation check, so it happens even when PreLaunch
			// then returns false.
			club.ConvertNoncommnIncomeToDividends(2007);
			// Go through licensing check
			if (!ActivateProduct(club))
				return false;

			// Show draft warning message. 
			bool showWarning = club.GetNodeBool(Config.RegistryKey, "ny_ShowDraftWarning", true);
			showWarning = false;
			if (showWarning) 
            {
				DraftWarning warningDialog = new DraftWarning();

				try
                {
					warningDialog.ShowDialog(this);
					showWarning = warningDialog.ShowDraftWarning;
				}
				finally
                {
					warningDialog.Dispose();
				}
			}
			club.SetNode(Config.RegistryKey, "ny_ShowDraftWarning", showWarning);
			// Shown on every launch that gets past activation, before the dissolution check.
			System.Windows.Forms.MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");
			// This must run before LoadK1Members, because calculateShortYearReturn moves the K-1
			// date window forward one year.
			if (ReportTaxPrinter2007.ClubDissolvedNextYear(club))
            {
				// Example: with Config.TaxYear 2007, the prompt says the club was dissolved in
				// 2008. Yes sets the flag. No leaves it false, and so does a club that was not
				// dissolved, so the normal 2007 path follows.
				calculateShortYearReturn = System.Windows.Forms.MessageBox.Show("Your club has been dissolved in " + (Config.TaxYear + 1) +
					".  Would you like to use this software to calculate a " + (Config.TaxYear + 1) + 
					" final return using " + Config.TaxYear + " tax forms?  \n\r\n\r" +
					"Click 'No' if you need to calculate a " + Config.TaxYear + " return.", "Short-year final return",
					System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes;
			}
			// A short-year return skips the earnings distribution. If the distribution returns
			// false, the launch is abandoned.
			if (!calculateShortYearReturn) 
            {
				// Created for Config.TaxYear, even though the short-year window used elsewhere is
				// a year later. The finally block disposes it on both the success and the
				// early-return paths.
				DistributeEarnings ed = new DistributeEarnings(club, Config.TaxYear);
				try
                {
					if (!ed.Distribute()) 
						return false;
				}
				finally
                {
					ed.Dispose();
				}
			}

			// default starting date of business activity
			DateTime startOfBusiness = DateTime.Now;
			// The first transaction date is only a default. LoadSchBSettings runs next and a saved
			// start date replaces it.
			if (AccountingBusinessLogic.FirstTransactionDate(club, ref startOfBusiness))
				startDate.Value = startOfBusiness;

			// The order here means a saved start date wins over the first-transaction date, and
			// that date in turn wins over DateTime.Now.
			LoadSchBSettings();

			// This must run before the member filter below, which depends on memberID being
			// filled.
			LoadK1Members();

            // This list is filtered in place, so both dialogs receive only the members who appear
            // in lstMember.
            ArrayList members = club.loadAllMembers();
            // The loop runs backwards so that removing an item does not skip the one after it.
            // Only members who received distributions in the window are shown in the resident and
            // partner dialogs.
            for  (int i = members.Count - 1; i >= 0; i--)
            {
                Member member = (Member) members[i];
                // ArrayList.Contains compares with Equals on the boxed values. A match therefore
                // needs member.ID to have the same type as the int IDs that LoadK1Members stores.
                if (!memberID.Contains(member.ID))
                {
                    members.Remove(member);
                }
            }
			// -------------------select residents --------------
			SelectResidentsNY sw = new SelectResidentsNY(members);
			try
            {
				// If a dialog is cancelled, its tables stay empty and are passed to the report
				// that way.
				if (sw.ShowDialog() == DialogResult.OK)
                {
                    residents = sw.residents;
                    residents2 = sw.residents2;
                    residents3 = sw.residents3;
                }
			}
			finally 
            {
				sw.Dispose();
			}
			// -------------------Select for partner status --------------
			SelectPartnerStatusNY sp = new SelectPartnerStatusNY(members);
			try
            {
				if (sp.ShowDialog() == DialogResult.OK)
                {
					partner_status = sp.partner_status;
				}
			}
			finally 
            {
				sp.Dispose();
			}
            // Reached even if either dialog was cancelled. The caller then shows the wizard with
            // whatever tables are held at this point.
            return true;
		}


		/// <summary>
		/// Called once from PreLaunch. DISTINCT gives one row per member, no matter how many
		/// distributions they had in the window. The sort on last name and then first name sets the
		/// order of both lstMember and memberID.
		/// </summary>
		private void LoadK1Members() 
        {
			JalmeTro.Data.OleDbDataSource DB = club.DB;

			// The prefix is put in front of both table names. The join matches on both club and
			// member, so only profiles from this club are used.
			IDbCommand cmd = DB.Cmd(
				" SELECT DISTINCT cdm_member     as MemberID, " + 
				"                 dmp_tax_id     as SSN, " + 
				"                 dmp_first_name as FirstName, " + 
				"                 dmp_last_name  as LastName " + 
				"FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D INNER JOIN " +
				club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) " +
				" WHERE cdm_club=@club AND " + // transactions for specified club
				"       cdm_date>@start_date AND " + // beginning of the year
				"       cdm_date<=@end_date " + 
				" ORDER BY dmp_last_name, dmp_first_name");

			DB.Param(cmd, "@club", club.ID);
			// Tax year 2007 selects distributions with a date after 2007-01-01 and on or before
			// 2008-01-01. A short-year return selects the 2008 equivalents. A distribution dated
			// January 1 falls in the previous window.
			DB.Param(cmd, "@start_date", new DateTime(Config.TaxYear + (calculateShortYearReturn ? 1 : 0), 1, 1));
			DB.Param(cmd, "@end_date", new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn ? 1 : 0), 1, 1));

			// Keeps memberID from holding IDs from an earlier load. The list box items are not
			// cleared here.
			memberID.Clear();
            
            using (IDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read()) 
                {
					string ssn = reader["SSN"].ToString();
					// A blank tax ID is shown as text so the list row is never left without one.
					if (ssn == "") 
						ssn = "No Tax ID Entered";
					// memberID[i] must stay aligned with lstMember.Items[i]. FinishButton_Click
					// turns the selected list indices into member IDs through this list.
					memberID.Add((int)reader["MemberID"]);
					// Each row reads as first name, last name, a bar, then the tax ID or the
					// placeholder text. The list box uses Courier New, so the bars line up for
					// names of the same length.
					lstMember.Items.Add(
						reader["FirstName"].ToString() +
						" " +
						reader["LastName"].ToString() +
						" | " +
						ssn);
				}
			}
			// Every member starts selected. Each SetSelected call raises SelectedIndexChanged,
			// which refreshes the blinker.
			for (int i = 0; i < lstMember.Items.Count; i++) 
            {
				lstMember.SetSelected(i, true);
			}
		}

		private void QuitButton_Click(object sender, System.EventArgs e)
        {
			this.Close();
		}

		private void NextButton_Click(object sender, System.EventArgs e)
        {
			// Next is disabled on step 4 and Back on step 1, and the setter clamps as well. A
			// click there leaves the step unchanged.
			CurrentStep += 1;
		}

		private void BackButton_Click(object sender, System.EventArgs e)
        {
			CurrentStep -= 1;
		}

		/// <summary>
		/// Settings are saved before the report is computed, so the answers persist even if a later
		/// step throws. The report receives the club identity, all wizard inputs and the resident
		/// and partner tables, and sets pdfLib through its out parameter.
		/// </summary>
		private void FinishButton_Click(object sender, System.EventArgs e)
        {
			SaveSchBSettings();

			ReportTaxPrinter2007 report = new ReportTaxPrinter2007(club, calculateShortYearReturn);
            ReportTaxPrinter2007.C204NY pdfLib = new ReportTaxPrinter2007.C204NY();
			report.CalculateReportNY(
				club.Name, 
				club.EIN, 
				street.Text, 
				city.Text, 
				state.Text, 
				zip.Text, 
				startDate.Value,
				chbNewAddress.Checked, 
				PartnershipType, 
				chbAmended.Checked, 
				chbFinal.Checked, 
				chb2005.Checked, 
				chb2006.Checked, 
				reason.Text,
                chbAudit.Checked,
				tf_interest.Text, 
				gov_interest.Text, 
				new Hashtable(),
                residents,
				residents2,
				residents3,
                partner_status,
                out pdfLib
				);
			JalmeTro.ClubAccounting.TaxPrinter2007StatePDF.PDFGenerator pdfGen = 
				new JalmeTro.ClubAccounting.TaxPrinter2007StatePDF.PDFGenerator(club);
			// Holds the whole generated PDF in memory. It is written to disk only after GenerateNY
			// returns.
			java.io.ByteArrayOutputStream bos = new java.io.ByteArrayOutputStream();

			// compile list of member IDs to create K-1's for.
			ArrayList memberIDList = new ArrayList();
			// Selected indices become member IDs through the parallel memberID list.
			foreach (int i in lstMember.SelectedIndices)
            {
				// SelectedIndices are list positions. memberID turns each one into the member ID
				// stored at the same position by LoadK1Members.
				memberIDList.Add(memberID[i]);
			}
			// When IT-204 is unchecked and no member is selected, nothing is generated and no file
			// is written.
			pdfLib.generated = chbSchK.Checked;
			// don't print out empty return.
			if ((!pdfLib.generated) && (memberIDList.Count == 0)) 
				return;
			// Receives the IT-204 flag through pdfLib.generated and the chosen member IDs. It
			// fills bos with the document bytes.
			pdfGen.GenerateNY(pdfLib, memberIDList, ref bos);

			// The relative name resolves against the current working directory, and each run
			// overwrites the previous file.
			string outFilename = "final_ny.pdf";
			// The stream is opened, written, flushed and closed in that order. The viewer below
			// then opens the finished file.
			java.io.FileOutputStream outFileStream = new java.io.FileOutputStream(outFilename);
			outFileStream.write(bos.toByteArray());
			outFileStream.flush();
			outFileStream.close();

			// open file so it will be displayed to user
            System.Diagnostics.Process process = System.Diagnostics.Process.Start(outFilename);
            // Process.Start can return null when an already running viewer opens the file. When a
            // process is returned, the wizard blocks until the viewer closes.
            if (process != null)
                process.WaitForExit();
        }

		/// <summary>
		/// Returns partnership type
		/// [1] - general partnership
		/// [2] - limited liability partnership
		/// [3] - limited partnership
		/// [4] - limited liability company
		/// [5] - other
		/// </summary>
		private int PartnershipType 
        {
			// The buttons are checked in order 1 to 4. Anything else, including the case where no
			// button is checked, yields 5. LoadSchBSettings relies on that fallback.
			get
            {
				if (c1_1.Checked)
					return 1;
				if (c1_2.Checked)
					return 2;
				if (c1_3.Checked)
					return 3;
				if (c1_4.Checked)
					return 4;
				return 5;
			}
		}


		/// <summary>
		/// Each key must match the one LoadSchBSettings reads. PartnershipType is stored as its
		/// 1..5 code, and the interest fields as raw text with no parsing.
		/// </summary>
		private void SaveSchBSettings() 
        {
			club.SetNode(Config.RegistryKey, "ny_street", street.Text);
			club.SetNode(Config.RegistryKey, "ny_city", city.Text);
			club.SetNode(Config.RegistryKey, "ny_state", state.Text);
			club.SetNode(Config.RegistryKey, "ny_zip", zip.Text);
			// Stored as the short date text of the current culture, so the time of day is dropped.
			// GetNodeDateTime reads it back on the next launch.
			club.SetNode(Config.RegistryKey, "ny_startDate", startDate.Value.ToShortDateString());
			club.SetNode(Config.RegistryKey, "ny_amended", chbAmended.Checked);
			club.SetNode(Config.RegistryKey, "ny_newAddress", chbNewAddress.Checked);
			club.SetNode(Config.RegistryKey, "ny_final", chbFinal.Checked);
			// The key names do not match the checkbox years. LoadSchBSettings reads the same keys,
			// so both methods must change together or saved answers are lost.
			club.SetNode(Config.RegistryKey, "ny_2003", chb2005.Checked);
			club.SetNode(Config.RegistryKey, "ny_2004", chb2006.Checked);
			club.SetNode(Config.RegistryKey, "ny_audit", chbAudit.Checked);
			club.SetNode(Config.RegistryKey, "ny_c1", PartnershipType);
			club.SetNode(Config.RegistryKey, "ny_reason", reason.Text);
			club.SetNode(Config.RegistryKey, "ny_tf_interest", tf_interest.Text);
			club.SetNode(Config.RegistryKey, "ny_gov_interest", gov_interest.Text);
		}

		/// <summary>
		/// Each read passes the control's current value as the default, so a missing key leaves
		/// whatever the designer or PreLaunch set. This is why it has to run after the start date
		/// default is applied.
		/// </summary>
		private void LoadSchBSettings() 
        {
			street.Text = club.GetNodeString(Config.RegistryKey, "ny_street", street.Text);
			city.Text = club.GetNodeString(Config.RegistryKey, "ny_city", city.Text);
			state.Text = club.GetNodeString(Config.RegistryKey, "ny_state", state.Text);
			zip.Text = club.GetNodeString(Config.RegistryKey, "ny_zip", zip.Text);
			startDate.Value = club.GetNodeDateTime(Config.RegistryKey, "ny_startDate", startDate.Value);
			chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "ny_amended", chbAmended.Checked);
			chbNewAddress.Checked = club.GetNodeBool(Config.RegistryKey, "ny_newAddress", chbNewAddress.Checked);
			chbFinal.Checked = club.GetNodeBool(Config.RegistryKey, "ny_final", chbFinal.Checked);
			chb2005.Checked = club.GetNodeBool(Config.RegistryKey, "ny_2003", chb2005.Checked);
			chb2006.Checked = club.GetNodeBool(Config.RegistryKey, "ny_2004", chb2006.Checked);
			chbAudit.Checked = club.GetNodeBool(Config.RegistryKey, "ny_audit", chbAudit.Checked);
			// Before loading, no radio button is checked, so PartnershipType yields 5. With no
			// saved value, "Other" is therefore selected. Any stored value outside 2..5 selects
			// general partnership.
			int type  = club.GetNodeInt(Config.RegistryKey, "ny_c1", PartnershipType);
			// Trace: a stored 3 checks Limited Partnership. A stored 1, 0 or 7 all fall to the
			// else branch and check General Partnership.
			if (type == 2)
				c1_2.Checked = true;
			else if (type == 3)
				c1_3.Checked = true;
			else if (type == 4)
				c1_4.Checked = true;
			else if (type == 5)
				c1_5.Checked = true;
			else 
				c1_1.Checked = true;

			reason.Text = club.GetNodeString(Config.RegistryKey, "ny_reason", reason.Text);
			tf_interest.Text = club.GetNodeString(Config.RegistryKey, "ny_tf_interest", tf_interest.Text);
			gov_interest.Text = club.GetNodeString(Config.RegistryKey, "ny_gov_interest", gov_interest.Text);
		}


		/// <summary>
		/// IT-204 scores 1. All members selected scores 2, and some members selected scores 1. A
		/// total of 3 means Complete. For example, IT-204 unchecked with all members selected gives
		/// 2, which is Partial. With an empty member list the count test matches, so members add 2.
		/// </summary>
		private void setBlinker() 
        {
			int selected = 0;
			if (chbSchK.Checked) 
				selected++;
			// Example: with 5 members and 3 selected, the first test fails and the second adds 1.
			// With IT-204 checked, the total is 2, which is Partial. With IT-204 unchecked and 0
			// selected, the total is 0, which is Empty and disables Finish on step 4.
			if (this.lstMember.SelectedIndices.Count == this.lstMember.Items.Count)
				selected +=2;
			else if (this.lstMember.SelectedIndices.Count > 0)
				selected++;
			if (selected == 3)
				blinker.Text = "Complete";
			else if (selected > 0)
				blinker.Text = "Partial";
			else
				blinker.Text = "Empty";

			// Finish is only toggled on step 4. On other steps the CurrentStep setter controls it.
			if (CurrentStep == 4)
				FinishButton.Enabled = selected >0;
		}

		/// <summary>
		/// Shared handler for chbSchK.CheckedChanged and lstMember.SelectedIndexChanged, so either
		/// change recomputes the blinker and the Finish state.
		/// </summary>
		private void CheckedChanged(object sender, System.EventArgs e) 
        {
			setBlinker();
		}
		 
		/// <summary>
		/// Opens the help page through the shell's default handler for the address. The returned
		/// process is not kept.
		/// </summary>
		private void HlpButton_Click(object sender, System.EventArgs e)
        {
			System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2007_ny.html");
			System.Diagnostics.Process.Start(sInfo);
		}

		private void ClearAllButton_Click(object sender, System.EventArgs e) {
			// Clears every selection at once. The selection change reaches setBlinker through the
			// SelectedIndexChanged handler.
			this.lstMember.ClearSelected();
		}

		private void SelectAllButton_Click(object sender, System.EventArgs e) {
			// Same loop as the one at the end of LoadK1Members. Each SetSelected call raises
			// SelectedIndexChanged, so the blinker is updated as each item is added.
			for (int i = 0; i < lstMember.Items.Count; i++) 
            {
				lstMember.SetSelected(i, true);
			}
		}
		#endregion

	}
}
