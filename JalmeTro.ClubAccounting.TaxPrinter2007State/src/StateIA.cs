/*
 * Drives an Iowa 2007 partnership return as a four-step wizard. PreLaunch has to run before the
 * form is shown, because it sets the club and the short-year flag, fills the start date, loads
 * saved entries, and builds the member and resident lists. Those fields are what
 * FinishButton_Click later reads. Back and Next only move CurrentStep, which shows one of four
 * stacked groups and sets which buttons are enabled. Finish saves every entry as a club setting,
 * and when the return checkbox is ticked it computes the figures through ReportTaxPrinter2007,
 * writes them to a PDF and opens that file.
 */
namespace JalmeTro.ClubAccounting.TaxPrinter2007State {
	using System;
    using System.Drawing;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Diagnostics;

    using JalmeTro.ClubAccounting.Desktop;
    using JalmeTro.ClubAccounting;
    using JalmeTro.Util;
    using JalmeTro.AppServices;
    using JalmeTro.ClubAccounting.TaxPrinter2007StatePDF;

    /// <summary>
    /// Gets ActivateProduct from StateBase, and PreLaunch refuses to launch unless that returns
    /// true.
    /// </summary>
    public class StateIA : StateBase {
		/// <summary>
		/// Required designer variable.
		/// </summary> 
		private System.ComponentModel.IContainer components;
    
	    /// <summary>
	    /// It is added to components in PreLaunch, so it is disposed together with the form.
	    /// </summary>
	    private ClubManager clubManager;
	    /// <summary>
	    /// The club returned by clubManager.CurrentClub; every database query and saved setting in
	    /// this form goes through it.
	    /// </summary>
	    private DesktopClub club;
    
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
		private System.Windows.Forms.TextBox city;
		private System.Windows.Forms.TextBox street;
		private System.Windows.Forms.CheckBox chbSchK;
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox zip;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;

	    /// <summary>
	    /// Set to true only when the club is dissolved the next year and the user answers Yes. It
	    /// then skips earnings distribution, moves the member query one year later and is passed to
	    /// the report.
	    /// </summary>
	    private bool calculateShortYearReturn;

		private System.Windows.Forms.TextBox state;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.RadioButton c1_1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox interest_iowa;
		private System.Windows.Forms.TextBox income_3y_ago;
		private System.Windows.Forms.RadioButton c1_2;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button HlpButton;
		private System.Windows.Forms.TextBox interest_federal;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox income_1y_ago;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox income_2y_ago;
		private System.Windows.Forms.Label label11;

		/// <summary>
		/// Always write through CurrentStep rather than this field, or the group visibility and
		/// button states will not follow.
		/// </summary>
		private int currentStep = 1;

		/// <summary>
		/// Holds the IDs of members who had a distribution in the query window. LoadK1Members fills
		/// it, and PreLaunch uses it to filter the list offered for resident selection.
		/// </summary>
		ArrayList memberID = new ArrayList();
        /// <summary>
        /// Replaced by the SelectResidents result only when that dialog returns OK. It is passed to
        /// CalculateReportIA unchanged.
        /// </summary>
        Hashtable residents = new Hashtable();

        public StateIA() {
			//
			// Required for Windows Form Designer support
			//
			components = new System.ComponentModel.Container();
		// This must come before the sizing below, because that code reads Group1 and BackButton,
		// which are created here.
		InitializeComponent();
            // The window is sized from Group1. For example, 446 + 7*2 = 460 wide, and 319 + 14 +
            // (28 + (333-326)*2) + 30 = 405 high.
            this.Width = Group1.Width+Group1.Left*2;
            this.Height = Group1.Height+Group1.Top*2 + (BackButton.Height +(BackButton.Top - Group1.Bottom) * 2)+30;
            // The designer lays the four groups out in a 2x2 grid. They are stacked on Group1's
            // position so that only the visible step shows.
            Group2.Top = Group3.Top = Group4.Top = Group1.Top;
            Group2.Left = Group3.Left = Group4.Left = Group1.Left;
			// Without this assignment all four stacked groups would stay visible, and the Back and
			// Finish buttons would keep their designer states.
			CurrentStep = 1;
		}

		/// <summary>
		/// Any value is clamped to 1..4. All groups are hidden and the buttons reset before the
		/// current step is applied, so each step starts from the same state.
		/// </summary>
		private int CurrentStep {
            get { return currentStep; }
			set {
				currentStep = value;
				if(currentStep < 1) {
					currentStep = 1;
				}
				else if(currentStep > 4) {
					currentStep = 4;
				}

				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = false;
				BackButton.Enabled = NextButton.Enabled = true;
				FinishButton.Enabled = false;

				// For example, Back on step 1 sets 0, which is clamped to 1, so the wizard stays
				// put. Back is disabled there in any case.
				switch(currentStep) {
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
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				
				// The container also holds the club manager added in PreLaunch, so disposing the
				// form disposes that manager too.
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            Group1 = new System.Windows.Forms.GroupBox();
            startDate = new System.Windows.Forms.DateTimePicker();
            label5 = new System.Windows.Forms.Label();
            c1_2 = new System.Windows.Forms.RadioButton();
            c1_1 = new System.Windows.Forms.RadioButton();
            label6 = new System.Windows.Forms.Label();
            state = new System.Windows.Forms.TextBox();
            zip = new System.Windows.Forms.TextBox();
            label14 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            city = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            street = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            BackButton = new System.Windows.Forms.Button();
            NextButton = new System.Windows.Forms.Button();
            FinishButton = new System.Windows.Forms.Button();
            QuitButton = new System.Windows.Forms.Button();
            Group2 = new System.Windows.Forms.GroupBox();
            interest_federal = new System.Windows.Forms.TextBox();
            label10 = new System.Windows.Forms.Label();
            interest_iowa = new System.Windows.Forms.TextBox();
            label9 = new System.Windows.Forms.Label();
            Group3 = new System.Windows.Forms.GroupBox();
            income_1y_ago = new System.Windows.Forms.TextBox();
            label12 = new System.Windows.Forms.Label();
            income_2y_ago = new System.Windows.Forms.TextBox();
            label11 = new System.Windows.Forms.Label();
            income_3y_ago = new System.Windows.Forms.TextBox();
            label8 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            Group4 = new System.Windows.Forms.GroupBox();
            chbSchK = new System.Windows.Forms.CheckBox();
            label15 = new System.Windows.Forms.Label();
            blinker = new System.Windows.Forms.Label();
            label13 = new System.Windows.Forms.Label();
            HlpButton = new System.Windows.Forms.Button();
            Group1.SuspendLayout();
            Group2.SuspendLayout();
            Group3.SuspendLayout();
            Group4.SuspendLayout();
            this.SuspendLayout();
            // 
            // Group1
            // 
            Group1.Controls.Add(startDate);
            Group1.Controls.Add(label5);
            Group1.Controls.Add(c1_2);
            Group1.Controls.Add(c1_1);
            Group1.Controls.Add(label6);
            Group1.Controls.Add(state);
            Group1.Controls.Add(zip);
            Group1.Controls.Add(label14);
            Group1.Controls.Add(label4);
            Group1.Controls.Add(city);
            Group1.Controls.Add(label3);
            Group1.Controls.Add(street);
            Group1.Controls.Add(label2);
            Group1.Controls.Add(label1);
            Group1.Location = new System.Drawing.Point(7, 7);
            Group1.Name = "Group1";
            Group1.Size = new System.Drawing.Size(446, 319);
            Group1.TabIndex = 0;
            Group1.TabStop = false;
            // 
            // startDate
            // 
            startDate.Format = DateTimePickerFormat.Short;
            startDate.Location = new System.Drawing.Point(240, 139);
            startDate.Name = "startDate";
            startDate.Size = new System.Drawing.Size(127, 20);
            startDate.TabIndex = 4;
            // 
            // label5
            // 
            label5.Location = new System.Drawing.Point(233, 125);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(174, 14);
            label5.TabIndex = 32;
            label5.Text = "Date business started:";
            // 
            // c1_2
            // 
            c1_2.Location = new System.Drawing.Point(53, 253);
            c1_2.Name = "c1_2";
            c1_2.Size = new System.Drawing.Size(220, 21);
            c1_2.TabIndex = 7;
            c1_2.Text = "Limited Liability Company";
            // 
            // c1_1
            // 
            c1_1.Location = new System.Drawing.Point(53, 226);
            c1_1.Name = "c1_1";
            c1_1.Size = new System.Drawing.Size(194, 21);
            c1_1.TabIndex = 6;
            c1_1.Text = "General Partnership";
            // 
            // label6
            // 
            label6.Location = new System.Drawing.Point(27, 198);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(246, 14);
            label6.TabIndex = 29;
            label6.Text = "1. Type of entity:";
            // 
            // state
            // 
            state.Location = new System.Drawing.Point(240, 97);
            state.Name = "state";
            state.Size = new System.Drawing.Size(83, 20);
            state.TabIndex = 2;
            // 
            // zip
            // 
            zip.Location = new System.Drawing.Point(33, 139);
            zip.Name = "zip";
            zip.Size = new System.Drawing.Size(84, 20);
            zip.TabIndex = 3;
            // 
            // label14
            // 
            label14.Location = new System.Drawing.Point(27, 125);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(106, 14);
            label14.TabIndex = 18;
            label14.Text = "Enter zip code:";
            // 
            // label4
            // 
            label4.Location = new System.Drawing.Point(233, 83);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(114, 14);
            label4.TabIndex = 5;
            label4.Text = "Enter state:";
            // 
            // city
            // 
            city.Location = new System.Drawing.Point(33, 97);
            city.Name = "city";
            city.Size = new System.Drawing.Size(134, 20);
            city.TabIndex = 1;
            // 
            // label3
            // 
            label3.Location = new System.Drawing.Point(27, 83);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(226, 14);
            label3.TabIndex = 3;
            label3.Text = "Enter city or town:";
            // 
            // street
            // 
            street.Location = new System.Drawing.Point(33, 55);
            street.Name = "street";
            street.Size = new System.Drawing.Size(320, 20);
            street.TabIndex = 0;
            // 
            // label2
            // 
            label2.Location = new System.Drawing.Point(27, 42);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(313, 13);
            label2.TabIndex = 1;
            label2.Text = "Enter number, street, and room or suite no.";
            // 
            // label1
            // 
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            label1.Location = new System.Drawing.Point(20, 21);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(127, 14);
            label1.TabIndex = 0;
            label1.Text = "Club Information:";
            // 
            // BackButton
            // 
            BackButton.Location = new System.Drawing.Point(133, 333);
            BackButton.Name = "BackButton";
            BackButton.Size = new System.Drawing.Size(74, 28);
            BackButton.TabIndex = 1;
            BackButton.Text = "< Back";
            BackButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // NextButton
            // 
            NextButton.Location = new System.Drawing.Point(213, 333);
            NextButton.Name = "NextButton";
            NextButton.Size = new System.Drawing.Size(74, 28);
            NextButton.TabIndex = 2;
            NextButton.Text = "Next >";
            NextButton.Click += new System.EventHandler(this.NextButton_Click);
            // 
            // FinishButton
            // 
            FinishButton.Location = new System.Drawing.Point(293, 333);
            FinishButton.Name = "FinishButton";
            FinishButton.Size = new System.Drawing.Size(74, 28);
            FinishButton.TabIndex = 3;
            FinishButton.Text = "Finish";
            FinishButton.Click += new System.EventHandler(this.FinishButton_Click);
            // 
            // QuitButton
            // 
            QuitButton.Location = new System.Drawing.Point(373, 333);
            QuitButton.Name = "QuitButton";
            QuitButton.Size = new System.Drawing.Size(74, 28);
            QuitButton.TabIndex = 4;
            QuitButton.Text = "Quit";
            QuitButton.Click += new System.EventHandler(this.QuitButton_Click);
            // 
            // Group2
            // 
            Group2.Controls.Add(interest_federal);
            Group2.Controls.Add(label10);
            Group2.Controls.Add(interest_iowa);
            Group2.Controls.Add(label9);
            Group2.Location = new System.Drawing.Point(460, 7);
            Group2.Name = "Group2";
            Group2.Size = new System.Drawing.Size(447, 319);
            Group2.TabIndex = 5;
            Group2.TabStop = false;
            // 
            // interest_federal
            // 
            interest_federal.Location = new System.Drawing.Point(26, 127);
            interest_federal.Name = "interest_federal";
            interest_federal.Size = new System.Drawing.Size(140, 20);
            interest_federal.TabIndex = 1;
            // 
            // label10
            // 
            label10.Location = new System.Drawing.Point(23, 97);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(393, 27);
            label10.TabIndex = 15;
            label10.Text = "US Government interest/dividends:";
            // 
            // interest_iowa
            // 
            interest_iowa.Location = new System.Drawing.Point(26, 58);
            interest_iowa.Name = "interest_iowa";
            interest_iowa.Size = new System.Drawing.Size(140, 20);
            interest_iowa.TabIndex = 0;
            // 
            // label9
            // 
            label9.Location = new System.Drawing.Point(23, 28);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(393, 27);
            label9.TabIndex = 13;
            label9.Text = "Municipal bond interest/dividends from sources outside IA:";
            // 
            // Group3
            // 
            Group3.Controls.Add(income_1y_ago);
            Group3.Controls.Add(label12);
            Group3.Controls.Add(income_2y_ago);
            Group3.Controls.Add(label11);
            Group3.Controls.Add(income_3y_ago);
            Group3.Controls.Add(label8);
            Group3.Controls.Add(label7);
            Group3.Location = new System.Drawing.Point(7, 333);
            Group3.Name = "Group3";
            Group3.Size = new System.Drawing.Size(446, 319);
            Group3.TabIndex = 6;
            Group3.TabStop = false;
            // 
            // income_1y_ago
            // 
            income_1y_ago.Location = new System.Drawing.Point(33, 233);
            income_1y_ago.Name = "income_1y_ago";
            income_1y_ago.Size = new System.Drawing.Size(100, 20);
            income_1y_ago.TabIndex = 2;
            // 
            // label12
            // 
            label12.Location = new System.Drawing.Point(27, 210);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(39, 20);
            label12.TabIndex = 6;
            label12.Text = "2006:";
            // 
            // income_2y_ago
            // 
            income_2y_ago.Location = new System.Drawing.Point(33, 176);
            income_2y_ago.Name = "income_2y_ago";
            income_2y_ago.Size = new System.Drawing.Size(100, 20);
            income_2y_ago.TabIndex = 1;
            // 
            // label11
            // 
            label11.Location = new System.Drawing.Point(27, 153);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(39, 20);
            label11.TabIndex = 4;
            label11.Text = "2005:";
            // 
            // income_3y_ago
            // 
            income_3y_ago.Location = new System.Drawing.Point(33, 120);
            income_3y_ago.Name = "income_3y_ago";
            income_3y_ago.Size = new System.Drawing.Size(100, 20);
            income_3y_ago.TabIndex = 0;
            // 
            // label8
            // 
            label8.Location = new System.Drawing.Point(27, 97);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(39, 20);
            label8.TabIndex = 2;
            label8.Text = "2004:";
            // 
            // label7
            // 
            label7.Location = new System.Drawing.Point(27, 51);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(366, 46);
            label7.TabIndex = 0;
            label7.Text = "Enter Iowa net income for three preceding years.  You should be using the  totals " +
        "from Column(7), Part 2 of the respective years.";
            // 
            // Group4
            // 
            Group4.Controls.Add(chbSchK);
            Group4.Controls.Add(label15);
            Group4.Controls.Add(blinker);
            Group4.Controls.Add(label13);
            Group4.Location = new System.Drawing.Point(460, 333);
            Group4.Name = "Group4";
            Group4.Size = new System.Drawing.Size(447, 319);
            Group4.TabIndex = 7;
            Group4.TabStop = false;
            // 
            // chbSchK
            // 
            chbSchK.Checked = true;
            chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
            chbSchK.Location = new System.Drawing.Point(140, 76);
            chbSchK.Name = "chbSchK";
            chbSchK.Size = new System.Drawing.Size(193, 41);
            chbSchK.TabIndex = 3;
            chbSchK.Text = "Form 1065 (club return overview) + nonresident K1s.";
            chbSchK.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label15
            // 
            label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            label15.Location = new System.Drawing.Point(200, 49);
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size(107, 13);
            label15.TabIndex = 2;
            label15.Text = "return selected";
            // 
            // blinker
            // 
            blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            blinker.Location = new System.Drawing.Point(147, 49);
            blinker.Name = "blinker";
            blinker.Size = new System.Drawing.Size(53, 13);
            blinker.TabIndex = 1;
            blinker.Text = "Complete";
            // 
            // label13
            // 
            label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            label13.Location = new System.Drawing.Point(127, 21);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(180, 21);
            label13.TabIndex = 0;
            label13.Text = "Select forms to generate";
            label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // HlpButton
            // 
            HlpButton.Location = new System.Drawing.Point(13, 333);
            HlpButton.Name = "HlpButton";
            HlpButton.Size = new System.Drawing.Size(74, 28);
            HlpButton.TabIndex = 10;
            HlpButton.Text = "Help";
            HlpButton.Click += new System.EventHandler(this.HlpButton_Click);
            // 
            // StateIA
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(913, 658);
            this.ControlBox = false;
            this.Controls.Add(HlpButton);
            this.Controls.Add(Group4);
            this.Controls.Add(Group2);
            this.Controls.Add(QuitButton);
            this.Controls.Add(FinishButton);
            this.Controls.Add(NextButton);
            this.Controls.Add(BackButton);
            this.Controls.Add(Group1);
            this.Controls.Add(Group3);
            this.Name = "StateIA";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Iowa Tax Printer 2007";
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

		/// <summary>
		/// Returns false when activation fails or earnings distribution fails, and the caller then
		/// does not show the form. The order of the steps below matters because later steps read
		/// the state that earlier ones set.
		/// </summary>
		public bool PreLaunch(ClubManager _clubManager) {
			//Setup database object
            components.Add(clubManager = _clubManager);
            // Every later step, including the activation check, works on this club.
            club = clubManager.CurrentClub;

            // This runs before the activation check, so it takes effect even when the launch is
            // then aborted.
            club.ConvertNoncommnIncomeToDividends(2007);
            // Returning false tells the caller not to show the wizard.
            if (!ActivateProduct(club)) return false;

            bool ShowDraftWarning = club.GetNodeBool(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_ShowDraftWarning", true);
            ShowDraftWarning = false;        
            club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_ShowDraftWarning", ShowDraftWarning);

            // Shown on every launch that passes activation, before any return-type question.
            MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");


            // For example, with Config.TaxYear 2007 this asks whether a dissolved club wants a
            // 2008 final return on 2007 forms. In every other case the flag stays false.
            if (ReportTaxPrinter2007.ClubDissolvedNextYear(club))
                calculateShortYearReturn = DialogResult.Yes == MessageBox.Show("Your club has been dissolved in " + (Config.TaxYear + 1) + ".  Would you like to use this software to calculate a " + (Config.TaxYear + 1) + " final return using " + Config.TaxYear + " tax forms?  \n\r\n\rClick 'No' if you need to calculate a "+Config.TaxYear+" return.", "Short-year final return", MessageBoxButtons.YesNo);

            // Earnings are distributed only for a regular return. A failed distribution aborts the
            // launch.
            if (!calculateShortYearReturn)
            {
                // The using block disposes the distribution helper whether it succeeds or fails.
                using (DistributeEarnings dEarnings = new DistributeEarnings(club, Config.TaxYear))
                {
                    if (!dEarnings.Distribute()) return false;
                }
            }
            
			// FirstTransactionDate fills dt through ref. Only a true result copies it into the
			// picker, otherwise the picker keeps its own value.
			DateTime dt = DateTime.Now;
			if (AccountingBusinessLogic.FirstTransactionDate(club, ref dt))
				startDate.Value = dt;

            // Must run after startDate is set from the first transaction, so a saved start date
            // overrides it and that date is only the fallback.
            LoadSchBSettings();
            // Reads calculateShortYearReturn, so it has to follow the dissolved-club prompt above.
            LoadK1Members();
            // Starts from every member of the club and is narrowed below to the IDs gathered by
            // LoadK1Members.
            ArrayList members = club.loadAllMembers();
            // Walks backwards so that removing a member does not skip the next one. Only members
            // with a distribution in the tax window are kept.
            for (int x = members.Count - 1; x >= 0; x--)
            {
                Member tmpMember = ((Member)members[x]);
                if (!memberID.Contains(tmpMember.ID))
                    members.Remove(tmpMember);
            }
            // The dialog receives only the filtered members, together with the state code IA.
            using (SelectResidents sr = new SelectResidents(members, "IA"))
            {
                if (sr.ShowDialog() == DialogResult.OK)
                {
                    // If the dialog is not accepted, residents stays the empty table it was
                    // created with.
                    residents = sr.residents;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds memberID from one query over the distribution table joined to member profiles.
        /// The query also selects SSN and names, but only MemberID is read here.
        /// </summary>
        private void LoadK1Members()
        {
            JalmeTro.Data.OleDbDataSource DB = club.DB;

            System.Data.IDbCommand cmd = DB.Cmd(
                    " SELECT DISTINCT cdm_member     as MemberID," +
                    "                 dmp_tax_id     as SSN," +
                    "                 dmp_first_name as FirstName," +
                    "                 dmp_last_name  as LastName" +
                    " FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D" +
                    " INNER JOIN " + club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP" +
                    " ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) " +
                    " WHERE cdm_club=@club AND " +
                    "       cdm_date>@start_date AND " +
                    "       cdm_date<=@end_date " +
                    " ORDER BY dmp_last_name, dmp_first_name"
                );
            // Restricts the query to the current club's rows.
            club.DB.Param(cmd, "@club", club.ID);
            // The window is exclusive at the start and inclusive at the end. With Config.TaxYear
            // 2007 it covers distributions after 2007-01-01 up to and including 2008-01-01; a
            // short-year return shifts both ends one year later.
            club.DB.Param(cmd, "@start_date", new DateTime(Config.TaxYear + (calculateShortYearReturn ? 1 : 0), 1, 1));
            club.DB.Param(cmd, "@end_date", new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn ? 1 : 0), 1, 1));

            // Clearing first keeps repeated calls from adding members twice.
            memberID.Clear();

            // The reader is closed by using, even if a cast of MemberID throws.
            using (System.Data.IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    // DISTINCT in the query means each member ID is added only once.
                    memberID.Add((int)dr["MemberID"]);
                }
            }
        }

		/// <summary>
		/// Closes the wizard without saving. Settings are saved only through Finish.
		/// </summary>
		private void QuitButton_Click(object sender, System.EventArgs e) {
			Close();
		}

		/// <summary>
		/// Next can never go past step 4, because the setter clamps the value.
		/// </summary>
		private void NextButton_Click(object sender, System.EventArgs e) {
			CurrentStep++;
		}

		/// <summary>
		/// The setter clamps at 1, so Back cannot drop below the first step.
		/// </summary>
		private void BackButton_Click(object sender, System.EventArgs e) {
			CurrentStep--;
		}

		private void FinishButton_Click(object sender, System.EventArgs e) {
            // Settings are saved before the checkbox is tested, so entries persist even when no
            // form is generated.
            SaveSchBSettings();
            
            if (chbSchK.Checked)
            {
                // The short-year flag given here decides which year the report covers.
                ReportTaxPrinter2007 rp = new ReportTaxPrinter2007(club, calculateShortYearReturn);
                ReportTaxPrinter2007.C1065IA data = new ReportTaxPrinter2007.C1065IA();

                // The entity type is passed as 2 for a Limited Liability Company and 1 otherwise.
                // The amount and income fields go through as raw text without any parsing here,
                // and data is filled through the out argument.
                rp.CalculateReportIA(
                    club.Name,
                    club.EIN,
                    street.Text,
                    city.Text,
                    state.Text,
                    zip.Text,
                    startDate.Value,
                    c1_2.Checked ? 2 : 1,
                    interest_iowa.Text,
                    interest_federal.Text,
                    income_3y_ago.Text,
                    income_2y_ago.Text,
                    income_1y_ago.Text,
                    new Hashtable(),
                    residents,
                    out data
                );

                // The PDF is built in memory, then written to final_ia.pdf in the current working
                // directory, replacing any earlier file.
                PDFGenerator GenForm = new PDFGenerator(club);
                java.io.ByteArrayOutputStream bufOut = new java.io.ByteArrayOutputStream();
                // GenerateIA writes the filled Iowa form into bufOut.
                GenForm.GenerateIA(data, ref bufOut);

                // The path is relative, so it resolves against the process's current directory.
                String filename = "final_ia.pdf";
                //Open output pdf
                java.io.FileOutputStream fos2 = new java.io.FileOutputStream(filename);
                fos2.write(bufOut.toByteArray());
                fos2.flush();
                // The whole buffer is written in one call and then the stream is closed.
                fos2.close();
                // The file is opened with its shell association. Start can return null, and
                // otherwise the wizard blocks until the viewer exits.
                System.Diagnostics.Process spro = System.Diagnostics.Process.Start(filename);
                // After the viewer exits, the wizard remains open on step 4, so Finish can be
                // pressed again.
                if (spro != null) spro.WaitForExit(); 
            }
        }

        /// <summary>
        /// Each key written here must match the key that LoadSchBSettings reads, or the saved value
        /// will not be restored on the next launch.
        /// </summary>
        private void SaveSchBSettings()
        {
            // All the settings live under Config.RegistryKey with an ia_ prefix on each key.
            club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_street", street.Text);
            club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_city", city.Text);
            club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_state", state.Text);
            club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_zip", zip.Text);
            // The date is stored in the current culture's short date format.
            club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_startDate", startDate.Value.ToShortDateString());
            // Stores the entity type in the same 2/1 coding that LoadSchBSettings reads back.
            club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_c1", c1_2.Checked?2:1);
            
            club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_interest_iowa", interest_iowa.Text);
            club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_interest_federal", interest_federal.Text);
            club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_income_3y", income_3y_ago.Text);
            club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_income_2y", income_2y_ago.Text);
            club.SetNode(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_income_1y", income_1y_ago.Text);
        }


        /// <summary>
        /// Each control's current value is the default when no setting has been saved.
        /// </summary>
        private void LoadSchBSettings() {

            // Each control's own value is passed in as the default, so an unsaved key leaves the
            // control as it was.
            street.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_street", street.Text);
            city.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_city", city.Text);
            state.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_state", state.Text);
            zip.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_zip", zip.Text);
            // The stored date, when one exists, replaces the first-transaction date that PreLaunch
            // put into the picker.
            startDate.Value = club.GetNodeDateTime(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_startDate", startDate.Value);
            // Any stored value other than 2 selects General Partnership.
            int e = club.GetNodeInt(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_c1", c1_2.Checked ? 2 : 1);
            if (e == 2) c1_2.Checked = true;
            else c1_1.Checked = true;
            
            interest_iowa.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_interest_iowa", interest_iowa.Text);
            interest_federal.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_interest_federal", interest_federal.Text);            
            income_3y_ago.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_income_3y", income_3y_ago.Text);
            income_2y_ago.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_income_2y", income_2y_ago.Text);
            income_1y_ago.Text = club.GetNodeString(JalmeTro.ClubAccounting.Config.RegistryKey, "ia_income_1y", income_1y_ago.Text);
        }

        /// <summary>
        /// With a single checkbox the count is only 0 or 1. Finish is touched only on the last
        /// step, because CurrentStep controls it elsewhere.
        /// </summary>
        private void setBlinker()
        {
            // Counts the ticked return checkboxes.
            int chbCount = 0;
            if (chbSchK.Checked) chbCount++;
            // The label next to "return selected" reads "Complete" when the box is ticked and
            // "Empty" when it is not.
            if (chbCount == 1) blinker.Text = "Complete";
            else blinker.Text = "Empty";
            // With the box cleared on step 4, Finish is disabled, so no empty run can be started.
            if (CurrentStep == 4) FinishButton.Enabled = chbCount > 0;
        }

        /// <summary>
        /// In the designer this handler is attached only to chbSchK.
        /// </summary>
        private void CheckedChanged(object sender, System.EventArgs e)
        {
            setBlinker();
        }

        private void HlpButton_Click(object sender, System.EventArgs e)
        {
            // Opens the help page through the shell, so it appears in the default browser, and
            // does not wait for it.
            ProcessStartInfo sInfo = new ProcessStartInfo("http://www.help.example/taxes/2007_ia.html");
            Process.Start(sInfo);
        }
	}
}
