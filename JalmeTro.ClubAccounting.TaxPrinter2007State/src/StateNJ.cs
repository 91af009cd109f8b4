/*
 * Runs a four-page Windows Forms wizard that gathers details for the club's New Jersey partnership
 * return, then calculates the return and writes and opens it as a PDF. PreLaunch has to run before
 * any handler, since it sets the club they all use. It checks activation, may switch to a
 * short-year return, distributes earnings, restores saved entries, loads the members with
 * distributions in the year window and asks which are residents. CurrentStep decides which group
 * is shown and which buttons work, and Next and Back step it, skipping the disbanding page unless
 * a final return is checked. Finish saves the entries, passes them and the resident table to the
 * report calculation, clears the print flag on unselected members' K-1 entries, and generates the
 * file.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.Util;

using java.io;
using JalmeTro.ClubAccounting.TaxPrinter2007StatePDF;
using System.Diagnostics;

namespace JalmeTro.ClubAccounting.TaxPrinter2007State
{
	/// <summary>
	/// Summary description for StateNJ.
	/// </summary>
	public class StateNJ : JalmeTro.ClubAccounting.TaxPrinter2007State.StateBase
	{       
		/// <summary>
		/// Created in the constructor; after PreLaunch it also holds the club manager, so both are
		/// disposed with the form.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Set by PreLaunch; its CurrentClub is copied into club once.
        /// </summary>
        private ClubManager           clubManager = null;
        /// <summary>
        /// The club every load, save and report call works on. It stays null until PreLaunch runs,
        /// so handlers used before that would fail.
        /// </summary>
        private DesktopClub                 club  = null;

		private System.Windows.Forms.GroupBox Group1;
		private System.Windows.Forms.Button BackButton;
		private System.Windows.Forms.Button NextButton;
		private System.Windows.Forms.Button FinishButton;
		private System.Windows.Forms.Button QuitButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox Group2;
		private System.Windows.Forms.GroupBox Group3;
		private System.Windows.Forms.GroupBox Group4;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox city;
		private System.Windows.Forms.TextBox street;
		private System.Windows.Forms.ListBox lstMember;
		private System.Windows.Forms.CheckBox chbSchK;
		private System.Windows.Forms.Button SelectAllButton;
		private System.Windows.Forms.Button ClearAllButton;
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox zip;
		private bool calculateShortYearReturn;
		private System.Windows.Forms.CheckBox chbInitial;
		private System.Windows.Forms.CheckBox chbFinal;
		private System.Windows.Forms.TextBox state;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.Button HlpButton;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.RadioButton c1_3;
		private System.Windows.Forms.RadioButton c1_2;
		private System.Windows.Forms.RadioButton c1_4;
		private System.Windows.Forms.RadioButton c1_1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox payment;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.TextBox gain;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox interest_nj;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox interest_us;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.CheckBox chbHedge;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox DisbandVote;
		private System.Windows.Forms.TextBox GainAfterVote;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox FinalWithdrawals;
		private System.Windows.Forms.Label label10;

        /// <summary>
        /// Backing field for CurrentStep. Writes should go through the property, since only the
        /// setter updates visibility and buttons.
        /// </summary>
        private int                currentStep  = 1;
        /// <summary>
        /// Member IDs in the same order as the lstMember items, filled by LoadK1Members. PreLaunch
        /// filters members by it and Finish maps selected list positions through it.
        /// </summary>
        private ArrayList          memberID     = new ArrayList();
        /// <summary>
        /// Resident selection from SelectResidentsNJ, handed unchanged to the NJ report calculation
        /// in Finish.
        /// </summary>
        private Hashtable          residents    = new Hashtable();

        public StateNJ()
		{
			//
			// Required for Windows Form Designer support
			//
            components = new System.ComponentModel.Container();
			// components is created before InitializeComponent so PreLaunch can add to it.
			InitializeComponent();

            // Sizes the window to one group plus margins. With the designer values that is 536 +
            // 8*2 = 552 wide and 368 + 16 + 33 + 8*2 + 30 = 463 high.
            this.Width  = Group1.Width + Group1.Left * 2;
            this.Height = Group1.Height + Group1.Top * 2 +
                          BackButton.Height + (BackButton.Top - Group1.Bottom) * 2 + 30;
            
            // The designer lays the four groups out in a grid. Here they are all moved onto
            // Group1's spot and shown one at a time.
            Group2.Top = Group3.Top = Group4.Top = Group1.Top;
            Group2.Left = Group3.Left = Group4.Left = Group1.Left;

            // Assigning through the property rather than the field hides groups 2 to 4 and
            // disables Back, so the wizard opens on the first page.
            CurrentStep = 1;
		}

        /// <summary>
        /// Wizard page number. Apart from setBlinker touching Finish on step 4, this setter alone
        /// sets group visibility and the Back, Next and Finish buttons.
        /// </summary>
        private int CurrentStep
        {
            get { return currentStep; }
            set
            {
                currentStep = value;
                // Clamped to 1..4. Every assignment hides all groups and resets the buttons before
                // showing the current one, so the step alone decides what is visible.
                if(currentStep < 1) currentStep = 1;
                else if(currentStep > 4) currentStep = 4;
                
                Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = false;
                // Defaults for the middle steps. The switch overrides them at the ends: no Back on
                // step 1 and no Next on step 4.
                BackButton.Enabled = NextButton.Enabled = true;
                FinishButton.Enabled = false;
                switch(currentStep)
                {
                    case 1 :
                        Group1.Visible = true;
                        BackButton.Enabled = false;
                        break;
                      
                    case 2 :
                        Group2.Visible = true;
                        break;
                      
                    case 3 :
                        Group3.Visible = true;
                        break;

                    case 4 :
                        Group4.Visible = true;
                        NextButton.Enabled = false;
                        // Finish turns on whenever step 4 is entered, whatever is selected;
                        // setBlinker can turn it off only when the selection later changes.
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
			// Disposing components also disposes the club manager added in PreLaunch.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Group1 = new System.Windows.Forms.GroupBox();
			c1_3 = new System.Windows.Forms.RadioButton();
			c1_2 = new System.Windows.Forms.RadioButton();
			c1_4 = new System.Windows.Forms.RadioButton();
			c1_1 = new System.Windows.Forms.RadioButton();
			label6 = new System.Windows.Forms.Label();
			startDate = new System.Windows.Forms.DateTimePicker();
			label5 = new System.Windows.Forms.Label();
			state = new System.Windows.Forms.TextBox();
			label12 = new System.Windows.Forms.Label();
			zip = new System.Windows.Forms.TextBox();
			label14 = new System.Windows.Forms.Label();
			city = new System.Windows.Forms.TextBox();
			label3 = new System.Windows.Forms.Label();
			street = new System.Windows.Forms.TextBox();
			label2 = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			chbInitial = new System.Windows.Forms.CheckBox();
			chbFinal = new System.Windows.Forms.CheckBox();
			BackButton = new System.Windows.Forms.Button();
			NextButton = new System.Windows.Forms.Button();
			FinishButton = new System.Windows.Forms.Button();
			QuitButton = new System.Windows.Forms.Button();
			Group2 = new System.Windows.Forms.GroupBox();
			chbHedge = new System.Windows.Forms.CheckBox();
			chbAmended = new System.Windows.Forms.CheckBox();
			Group3 = new System.Windows.Forms.GroupBox();
			payment = new System.Windows.Forms.TextBox();
			label7 = new System.Windows.Forms.Label();
			label17 = new System.Windows.Forms.Label();
			interest_us = new System.Windows.Forms.TextBox();
			gain = new System.Windows.Forms.TextBox();
			label8 = new System.Windows.Forms.Label();
			label11 = new System.Windows.Forms.Label();
			interest_nj = new System.Windows.Forms.TextBox();
			Group4 = new System.Windows.Forms.GroupBox();
			SelectAllButton = new System.Windows.Forms.Button();
			ClearAllButton = new System.Windows.Forms.Button();
			lstMember = new System.Windows.Forms.ListBox();
			label16 = new System.Windows.Forms.Label();
			chbSchK = new System.Windows.Forms.CheckBox();
			label15 = new System.Windows.Forms.Label();
			blinker = new System.Windows.Forms.Label();
			label13 = new System.Windows.Forms.Label();
			HlpButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.DisbandVote = new System.Windows.Forms.TextBox();
            this.GainAfterVote = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.FinalWithdrawals = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            Group1.SuspendLayout();
			Group2.SuspendLayout();
			Group3.SuspendLayout();
			Group4.SuspendLayout();
			SuspendLayout();
			// 
			// Group1
			// 
			Group1.Controls.Add(c1_3);
			Group1.Controls.Add(c1_2);
			Group1.Controls.Add(c1_4);
			Group1.Controls.Add(c1_1);
			Group1.Controls.Add(label6);
			Group1.Controls.Add(startDate);
			Group1.Controls.Add(label5);
			Group1.Controls.Add(state);
			Group1.Controls.Add(label12);
			Group1.Controls.Add(zip);
			Group1.Controls.Add(label14);
			Group1.Controls.Add(city);
			Group1.Controls.Add(label3);
			Group1.Controls.Add(street);
			Group1.Controls.Add(label2);
			Group1.Controls.Add(label1);
			Group1.Location = new System.Drawing.Point(8, 8);
			Group1.Name = "Group1";
			Group1.Size = new System.Drawing.Size(536, 368);
			Group1.TabIndex = 0;
			Group1.TabStop = false;
			// 
			// c1_3
			// 
			c1_3.Location = new System.Drawing.Point(56, 293);
			c1_3.Name = "c1_3";
			c1_3.Size = new System.Drawing.Size(264, 19);
			c1_3.TabIndex = 30;
			c1_3.Text = "Limited Liability Company";
			// 
			// c1_2
			// 
			c1_2.Location = new System.Drawing.Point(56, 268);
			c1_2.Name = "c1_2";
			c1_2.Size = new System.Drawing.Size(264, 19);
			c1_2.TabIndex = 29;
			c1_2.Text = "Limited Partnership";
			// 
			// c1_4
			// 
			c1_4.Location = new System.Drawing.Point(56, 318);
			c1_4.Name = "c1_4";
			c1_4.Size = new System.Drawing.Size(264, 19);
			c1_4.TabIndex = 25;
			c1_4.Text = "Limited Liability Partnership";
			// 
			// c1_1
			// 
			c1_1.Location = new System.Drawing.Point(56, 243);
			c1_1.Name = "c1_1";
			c1_1.Size = new System.Drawing.Size(232, 19);
			c1_1.TabIndex = 24;
			c1_1.Text = "General Partnership";
			// 
			// label6
			// 
			label6.Location = new System.Drawing.Point(24, 219);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(296, 21);
			label6.TabIndex = 27;
			label6.Text = "Type of partnership:";
			// 
			// startDate
			// 
			startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			startDate.Location = new System.Drawing.Point(288, 178);
			startDate.Name = "startDate";
			startDate.Size = new System.Drawing.Size(136, 22);
			startDate.TabIndex = 22;
			// 
			// label5
			// 
			label5.Location = new System.Drawing.Point(272, 161);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(168, 16);
			label5.TabIndex = 23;
			label5.Text = "Date business started:";
			// 
			// state
			// 
			state.Location = new System.Drawing.Point(288, 112);
			state.Name = "state";
			state.Size = new System.Drawing.Size(136, 22);
			state.TabIndex = 2;
			// 
			// label12
			// 
			label12.Location = new System.Drawing.Point(272, 96);
			label12.Name = "label12";
			label12.Size = new System.Drawing.Size(152, 16);
			label12.TabIndex = 21;
			label12.Text = "Enter state:";
			// 
			// zip
			// 
			zip.Location = new System.Drawing.Point(40, 177);
			zip.Name = "zip";
			zip.Size = new System.Drawing.Size(100, 22);
			zip.TabIndex = 3;
			// 
			// label14
			// 
			label14.Location = new System.Drawing.Point(24, 160);
			label14.Name = "label14";
			label14.Size = new System.Drawing.Size(208, 17);
			label14.TabIndex = 18;
			label14.Text = "Enter zip code:";
			// 
			// city
			// 
			city.Location = new System.Drawing.Point(40, 120);
			city.Name = "city";
			city.Size = new System.Drawing.Size(176, 22);
			city.TabIndex = 1;
			// 
			// label3
			// 
			label3.Location = new System.Drawing.Point(24, 104);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(152, 16);
			label3.TabIndex = 3;
			label3.Text = "Enter city or town:";
			// 
			// street
			// 
			street.Location = new System.Drawing.Point(40, 66);
			street.Name = "street";
			street.Size = new System.Drawing.Size(384, 22);
			street.TabIndex = 0;
			// 
			// label2
			// 
			label2.Location = new System.Drawing.Point(24, 48);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(272, 15);
			label2.TabIndex = 1;
			label2.Text = "Enter number, street, and room or suite no.";
			// 
			// label1
			// 
			label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			label1.Location = new System.Drawing.Point(24, 24);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(152, 16);
			label1.TabIndex = 0;
			label1.Text = "Club Information:";
			// 
			// chbInitial
			// 
			chbInitial.Location = new System.Drawing.Point(24, 24);
			chbInitial.Name = "chbInitial";
			chbInitial.Size = new System.Drawing.Size(352, 23);
			chbInitial.TabIndex = 0;
			chbInitial.Text = "Check this box if you are filing an initial return.";
			// 
			// chbFinal
			// 
			chbFinal.Location = new System.Drawing.Point(24, 53);
			chbFinal.Name = "chbFinal";
			chbFinal.Size = new System.Drawing.Size(352, 24);
			chbFinal.TabIndex = 1;
			chbFinal.Text = "Check this box if you are filing a final return.";
			// 
			// BackButton
			// 
			BackButton.Location = new System.Drawing.Point(160, 384);
			BackButton.Name = "BackButton";
			BackButton.Size = new System.Drawing.Size(88, 33);
			BackButton.TabIndex = 1;
			BackButton.Text = "< Back";
			BackButton.Click += new System.EventHandler(BackButton_Click);
			// 
			// NextButton
			// 
			NextButton.Location = new System.Drawing.Point(256, 384);
			NextButton.Name = "NextButton";
			NextButton.Size = new System.Drawing.Size(88, 33);
			NextButton.TabIndex = 2;
			NextButton.Text = "Next >";
			NextButton.Click += new System.EventHandler(NextButton_Click);
			// 
			// FinishButton
			// 
			FinishButton.Location = new System.Drawing.Point(352, 384);
			FinishButton.Name = "FinishButton";
			FinishButton.Size = new System.Drawing.Size(88, 33);
			FinishButton.TabIndex = 3;
			FinishButton.Text = "Finish";
			FinishButton.Click += new System.EventHandler(FinishButton_Click);
			// 
			// QuitButton
			// 
			QuitButton.Location = new System.Drawing.Point(448, 384);
			QuitButton.Name = "QuitButton";
			QuitButton.Size = new System.Drawing.Size(88, 33);
			QuitButton.TabIndex = 4;
			QuitButton.Text = "Quit";
			QuitButton.Click += new System.EventHandler(QuitButton_Click);
			// 
			// Group2
			// 
			Group2.Controls.Add(payment);
			Group2.Controls.Add(chbHedge);
			Group2.Controls.Add(label7);
			Group2.Controls.Add(label17);
			Group2.Controls.Add(chbAmended);
			Group2.Controls.Add(interest_us);
			Group2.Controls.Add(chbInitial);
			Group2.Controls.Add(gain);
			Group2.Controls.Add(chbFinal);
			Group2.Controls.Add(label8);
			Group2.Controls.Add(interest_nj);
			Group2.Controls.Add(label11);
			Group2.Location = new System.Drawing.Point(552, 8);
			Group2.Name = "Group2";
			Group2.Size = new System.Drawing.Size(536, 368);
			Group2.TabIndex = 5;
			Group2.TabStop = false;
			// 
			// chbHedge
			// 
			chbHedge.Location = new System.Drawing.Point(482, 21);
			chbHedge.Name = "chbHedge";
			chbHedge.Size = new System.Drawing.Size(48, 21);
			chbHedge.TabIndex = 5;
			chbHedge.Text = "Check this box if your club is a hedge fund.";
			chbHedge.Visible = false;
			// 
			// chbAmended
			// 
			chbAmended.Location = new System.Drawing.Point(24, 83);
			chbAmended.Name = "chbAmended";
			chbAmended.Size = new System.Drawing.Size(352, 24);
			chbAmended.TabIndex = 4;
			chbAmended.Text = "Check this box if you are filing an amended return.";
			// 
			// Group3
			// 
            Group3.Controls.Add(this.label4);
            Group3.Controls.Add(this.DisbandVote);
            Group3.Controls.Add(this.GainAfterVote);
            Group3.Controls.Add(this.label9);
            Group3.Controls.Add(this.FinalWithdrawals);
            Group3.Controls.Add(this.label10);
			Group3.Location = new System.Drawing.Point(8, 384);
			Group3.Name = "Group3";
			Group3.Size = new System.Drawing.Size(536, 368);
			Group3.TabIndex = 6;
			Group3.TabStop = false;
			// 
			// payment
			// 
			payment.Location = new System.Drawing.Point(24, 315);
			payment.Name = "payment";
			payment.Size = new System.Drawing.Size(168, 22);
			payment.TabIndex = 11;
			// 
			// label7
			// 
			label7.Location = new System.Drawing.Point(21, 125);
			label7.Name = "label7";
			label7.Size = new System.Drawing.Size(472, 17);
			label7.TabIndex = 6;
			label7.Text = "Interest/dividends from US Government investments:";
			// 
			// label17
			// 
			label17.Location = new System.Drawing.Point(21, 289);
			label17.Name = "label17";
			label17.Size = new System.Drawing.Size(509, 23);
			label17.TabIndex = 12;
			label17.Text = "Payment made with 2006 NJ PART-100 as deposit for 2007 Partnership Filing Fee:";
			// 
			// interest_us
			// 
			interest_us.Location = new System.Drawing.Point(24, 145);
			interest_us.Name = "interest_us";
			interest_us.Size = new System.Drawing.Size(168, 22);
			interest_us.TabIndex = 5;
			// 
			// gain
			// 
			gain.Location = new System.Drawing.Point(24, 255);
			gain.Name = "gain";
			gain.Size = new System.Drawing.Size(168, 22);
			gain.TabIndex = 9;
			// 
			// label8
			// 
			label8.Location = new System.Drawing.Point(21, 177);
			label8.Name = "label8";
			label8.Size = new System.Drawing.Size(472, 20);
			label8.TabIndex = 8;
			label8.Text = "Interest/dividends from NJ Government investments:";
			// 
			// label11
			// 
			label11.Location = new System.Drawing.Point(21, 229);
			label11.Name = "label11";
			label11.Size = new System.Drawing.Size(509, 23);
			label11.TabIndex = 10;
			label11.Text = "Capital gain/(loss) associated with sales of exempt NJ or Federal obligations:";
			// 
			// interest_nj
			// 
			interest_nj.Location = new System.Drawing.Point(24, 200);
			interest_nj.Name = "interest_nj";
			interest_nj.Size = new System.Drawing.Size(168, 22);
			interest_nj.TabIndex = 7;
			// 
			// Group4
			// 
			Group4.Controls.Add(SelectAllButton);
			Group4.Controls.Add(ClearAllButton);
			Group4.Controls.Add(lstMember);
			Group4.Controls.Add(label16);
			Group4.Controls.Add(chbSchK);
			Group4.Controls.Add(label15);
			Group4.Controls.Add(blinker);
			Group4.Controls.Add(label13);
			Group4.Location = new System.Drawing.Point(552, 384);
			Group4.Name = "Group4";
			Group4.Size = new System.Drawing.Size(536, 368);
			Group4.TabIndex = 7;
			Group4.TabStop = false;
			// 
			// SelectAllButton
			// 
			SelectAllButton.Location = new System.Drawing.Point(272, 320);
			SelectAllButton.Name = "SelectAllButton";
			SelectAllButton.Size = new System.Drawing.Size(96, 24);
			SelectAllButton.TabIndex = 8;
			SelectAllButton.Text = "Select All";
			SelectAllButton.Click += new System.EventHandler(SelectAllButton_Click);
			// 
			// ClearAllButton
			// 
			ClearAllButton.Location = new System.Drawing.Point(160, 320);
			ClearAllButton.Name = "ClearAllButton";
			ClearAllButton.Size = new System.Drawing.Size(96, 24);
			ClearAllButton.TabIndex = 7;
			ClearAllButton.Text = "Clear All";
			ClearAllButton.Click += new System.EventHandler(ClearAllButton_Click);
			// 
			// lstMember
			// 
			lstMember.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			lstMember.ItemHeight = 17;
			lstMember.Location = new System.Drawing.Point(137, 177);
			lstMember.Name = "lstMember";
			lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			lstMember.Size = new System.Drawing.Size(312, 72);
			lstMember.TabIndex = 6;
			lstMember.SelectedIndexChanged += new System.EventHandler(CheckedChanged);
			// 
			// label16
			// 
			label16.Location = new System.Drawing.Point(168, 151);
			label16.Name = "label16";
			label16.Size = new System.Drawing.Size(248, 23);
			label16.TabIndex = 5;
			label16.Text = "Schedule NJK-1 (Members return)";
			// 
			// chbSchK
			// 
			chbSchK.Checked = true;
			chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
			chbSchK.Location = new System.Drawing.Point(168, 88);
			chbSchK.Name = "chbSchK";
			chbSchK.Size = new System.Drawing.Size(281, 24);
			chbSchK.TabIndex = 3;
			chbSchK.Text = "Form NJ-1065 (club return overview)";
			chbSchK.CheckedChanged += new System.EventHandler(CheckedChanged);
			// 
			// label15
			// 
			label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			label15.Location = new System.Drawing.Point(240, 57);
			label15.Name = "label15";
			label15.Size = new System.Drawing.Size(128, 27);
			label15.TabIndex = 2;
			label15.Text = "return selected";
			// 
			// blinker
			// 
			blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			blinker.Location = new System.Drawing.Point(168, 57);
			blinker.Name = "blinker";
			blinker.Size = new System.Drawing.Size(72, 27);
			blinker.TabIndex = 1;
			blinker.Text = "Complete";
			// 
			// label13
			// 
			label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			label13.Location = new System.Drawing.Point(152, 24);
			label13.Name = "label13";
			label13.Size = new System.Drawing.Size(216, 24);
			label13.TabIndex = 0;
			label13.Text = "Select forms to generate";
			label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// HlpButton
			// 
			HlpButton.Location = new System.Drawing.Point(16, 384);
			HlpButton.Name = "HlpButton";
			HlpButton.Size = new System.Drawing.Size(88, 33);
			HlpButton.TabIndex = 10;
			HlpButton.Text = "Help";
			HlpButton.Click += new System.EventHandler(HlpButton_Click);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(24, 57);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(472, 35);
			this.label4.TabIndex = 12;
			this.label4.Text = "When did the club vote to disband? (date can be earlier than 1/1/07, if appropria" +
				"te):";
			// 
			// DisbandVote
			// 
			this.DisbandVote.Location = new System.Drawing.Point(27, 95);
			this.DisbandVote.Name = "DisbandVote";
			this.DisbandVote.Size = new System.Drawing.Size(168, 22);
			this.DisbandVote.TabIndex = 11;
			// 
			// GainAfterVote
			// 
			this.GainAfterVote.Location = new System.Drawing.Point(27, 276);
			this.GainAfterVote.Name = "GainAfterVote";
			this.GainAfterVote.Size = new System.Drawing.Size(168, 22);
			this.GainAfterVote.TabIndex = 15;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(24, 147);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(472, 37);
			this.label9.TabIndex = 14;
			this.label9.Text = "When were the final withdrawals completed? (leave blank if the final withdrawals " +
				"were completed in 2008)";
			// 
			// FinalWithdrawals
			// 
			this.FinalWithdrawals.Location = new System.Drawing.Point(27, 187);
			this.FinalWithdrawals.Name = "FinalWithdrawals";
			this.FinalWithdrawals.Size = new System.Drawing.Size(168, 22);
			this.FinalWithdrawals.TabIndex = 13;
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(24, 236);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(509, 37);
			this.label10.TabIndex = 16;
			this.label10.Text = "Enter the capital gain/loss associated with the sale of US or NJ government secu" +
				"rities AFTER the date of the club\'s vote to disband:";
			// 
			// StateNJ
			// 
			AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			ClientSize = new System.Drawing.Size(1131, 790);
			ControlBox = false;
			Controls.Add(HlpButton);
			Controls.Add(Group4);
			Controls.Add(Group2);
			Controls.Add(QuitButton);
			Controls.Add(FinishButton);
			Controls.Add(NextButton);
			Controls.Add(BackButton);
			Controls.Add(Group1);
			Controls.Add(Group3);
			Name = "StateNJ";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "New Jersey Tax Printer 2007";
			Group1.ResumeLayout(false);
			Group1.PerformLayout();
			Group2.ResumeLayout(false);
			Group2.PerformLayout();
			Group3.ResumeLayout(false);
			Group3.PerformLayout();
			Group4.ResumeLayout(false);
			ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Prepares the wizard for the manager's current club and returns whether it should be
        /// shown. It returns false when activation or earnings distribution does not succeed. The
        /// order matters: the short-year choice comes before loading members, and loading members
        /// comes before the residents dialog.
        /// </summary>
        public bool PreLaunch(ClubManager _clubManager)
        {
            // Adding the manager to components ties its disposal to this form's Dispose.
            components.Add(clubManager = _clubManager);
            // Copied once; later changes to the manager's current club do not reach this form.
            club = clubManager.CurrentClub;
            club.ConvertNoncommnIncomeToDividends(2007);
            // Returning false tells the caller not to go on with the wizard. The income conversion
            // above has already run by then.
            if (!ActivateProduct(club)) { return false; }

            //--------------------------------------------------------------------------------
            //  Draft warning
            //--------------------------------------------------------------------------------
            bool showDraftWarning = club.GetNodeBool(Config.RegistryKey,
                                                "nj_ShowDraftWarning", true);

            showDraftWarning = false;
            if(showDraftWarning)
            {
                DraftWarning dw = new DraftWarning();
                using(dw)
                {
                    dw.ShowDialog(this);
                    showDraftWarning = dw.ShowDraftWarning;
                }
            }
            club.SetNode(Config.RegistryKey, "nj_ShowDraftWarning", showDraftWarning);

            // Shown on every launch, before any of the year checks below.
            MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");
			
            //--------------------------------------------------------------------------------
            //  Is club dissolved during new year
            //--------------------------------------------------------------------------------
            if(ReportTaxPrinter2007.ClubDissolvedNextYear(club))
            {
                // Stays false unless the club is dissolved in the following year and the user
                // answers Yes. Once true, it moves the member date window and the report to the
                // next year.
                calculateShortYearReturn = MessageBox.Show("Your club has been dissolved in "
                                                            + (Config.TaxYear + 1) + ".  Would you like to use this software to calculate a " + 
                                                            (Config.TaxYear + 1) + " final return using " + 
                                                            Config.TaxYear + " tax forms?  " +
															"\n\r\n\rClick 'No' if you need to calculate a " + Config.TaxYear + " return.",
                                                           "Short-year final return", MessageBoxButtons.YesNo)
                                                    == DialogResult.Yes;
            }

            //--------------------------------------------------------------------------------
            //  Distribute earnings
            //--------------------------------------------------------------------------------

            if(!calculateShortYearReturn)
            {
                // Earnings are distributed only for a normal-year return. A failed distribution
                // aborts the launch with false.
                using(DistributeEarnings de = new DistributeEarnings(club, Config.TaxYear))
                {
                    if(!de.Distribute()) return false;
                }
            }

            //--------------------------------------------------------------------------------
            //  Load mermbers
            //--------------------------------------------------------------------------------
            LoadSchBSettings();
            // Must follow the short-year decision, since the date window in LoadK1Members depends
            // on it. It must also precede the filter below, which keeps only members found in
            // memberID.
            LoadK1Members();
            // Every club member is loaded, then cut down to those LoadK1Members found, so the
            // residents dialog lists only members with distributions in the window.
            ArrayList allMemebers = club.loadAllMembers();
            // Walks backwards so removing an entry does not shift the ones still to be checked.
            for (int i = allMemebers.Count - 1; i >= 0; i--)
            {
                Member member = (Member)allMemebers[i];
                // ArrayList.Contains compares with Equals on boxed values. member.ID must
                // therefore be the same type as the int IDs stored in memberID, or no member
                // matches and all are removed.
                if (memberID.Contains(member.ID) == false)
                {
                    allMemebers.Remove(member);
                }
            }
            // residents is replaced only when the dialog returns OK; otherwise it stays the empty
            // table from the field initializer.
            using(SelectResidentsNJ sr = new SelectResidentsNJ(allMemebers))
            {
                if(sr.ShowDialog() == DialogResult.OK)
                {
                    residents = sr.residents;
                }
            }

            return true;
        }

        private void QuitButton_Click(object sender, System.EventArgs e)
        {
             this.Close();
        }

        /// <summary>
        /// Example: with the final box unchecked, Next on step 2 goes to 4; checked, it goes to 3.
        /// On step 4 Next is disabled, and the setter's clamp would hold the step at 4 anyway.
        /// </summary>
        private void NextButton_Click(object sender, System.EventArgs e)
        {
            // Step 3 holds the disbanding questions, so Next jumps from step 2 straight to step 4
            // unless the final-return box is checked. Back mirrors this from step 4. The box is
            // read at each click, so changing it affects only later moves.
            if(!chbFinal.Checked && CurrentStep == 2) CurrentStep += 2;
            else ++CurrentStep;
        }

        private void BackButton_Click(object sender, System.EventArgs e)
        {
            // Example: with the final box unchecked, Back from 4 goes to 2. Step 3 is reached only
            // with the box checked, and Back from there goes to 2.
            if(!chbFinal.Checked && CurrentStep == 4) CurrentStep -= 2;
            else --CurrentStep;
        }

        /// <summary>
        /// Builds the return from the entries on screen and writes it as a PDF. It saves settings,
        /// calculates into the NJ-1065 object and the K-1 list, flags unselected members, generates
        /// into memory, then writes and opens the file.
        /// </summary>
        private void FinishButton_Click(object sender, System.EventArgs e)
        {
            // Settings are stored before the return is calculated, so the entries persist even if
            // generation fails afterwards.
            SaveSchBSettings();

            // The short-year flag chosen in PreLaunch moves the report to the following year,
            // matching the member window used in LoadK1Members.
            ReportTaxPrinter2007 ktax = new ReportTaxPrinter2007(club, calculateShortYearReturn);
            
            // Both objects are replaced by the out arguments of CalculateReportNJ, which has to
            // assign them.
            ReportTaxPrinter2007.C1065NJ s1065NJ = new ReportTaxPrinter2007.C1065NJ();
            ArrayList s1fullList = new ArrayList();

            // The partnership type is passed as 1 to 4 in radio-button order; with none checked it
            // falls to 4.
            ktax.CalculateReportNJ(club.Name,
			                       club.EIN,
                                   street.Text, city.Text, state.Text, zip.Text,
                                   startDate.Value,
                                   c1_1.Checked ? 1 :
                                   c1_2.Checked ? 2 :
                                   c1_3.Checked ? 3 : 4,
                                   chbAmended.Checked, chbFinal.Checked, chbInitial.Checked, true,
                                   interest_us.Text, interest_nj.Text, gain.Text, payment.Text, DisbandVote.Text, FinalWithdrawals.Text, GainAfterVote.Text,
                                   new Hashtable(), residents,
                                   out s1065NJ, out s1fullList);

            // The generator writes into a java.io byte stream passed by ref, so the whole PDF is
            // held in memory before anything reaches disk.
            PDFGenerator pdf = new PDFGenerator(club);
            ByteArrayOutputStream output = new ByteArrayOutputStream();

            ArrayList selectedIds = new ArrayList();
            // SelectedIndices are used as positions in memberID. This holds only while lstMember
            // items and memberID are filled together in the same order, as LoadK1Members does.
            foreach (int i in lstMember.SelectedIndices)
            {
                selectedIds.Add(memberID[i]);
            }

            // Unselected members' K-1 entries stay in the list with print set to false, so the
            // list keeps every member and only the print flag changes.
            for (int i = s1fullList.Count - 1; i >= 0; i--)
            {
                // Every entry in the list must be a CK1_NJ, or the cast throws.
                ReportTaxPrinter2007.CK1_NJ k1 = (ReportTaxPrinter2007.CK1_NJ)s1fullList[i];
                bool found = false;
                // Example: with selected IDs 4 and 9, an entry with memId 7 finds no match and
                // gets print false. Entries 4 and 9 keep the flag the calculation gave them.
                foreach (int mID in selectedIds)
                {
                    if (k1.memId == mID)
                    {
                        found = true;
                        break;
                    }
                }
                if (found == false)
                {
                    k1.print = false;
                }
            }
            // Unchecking the NJ-1065 box passes null, so only member schedules are generated.
            pdf.GenerateNJ(chbSchK.Checked ? s1065NJ : null, s1fullList,
                      ref output);

            // A relative name, so the file is written to the current working directory and
            // overwritten on each run.
            string fileName = "final_nj.pdf";
            {
                // The in-memory buffer is written to the file in a single write call.
                FileOutputStream fos = new FileOutputStream(fileName);
                fos.write(output.toByteArray());
                fos.flush();
                fos.close();
                // Opened with the shell's associated viewer. Process.Start can return null when no
                // new process is started; otherwise this blocks the form until the viewer exits.
                Process p = System.Diagnostics.Process.Start(fileName);
                if (p != null) p.WaitForExit();
            }
        }

        /// <summary>
        /// Stores the entries under Config.RegistryKey with nj_ keys, which LoadSchBSettings reads
        /// back by the same names. A key added here needs a matching read there to be restored.
        /// </summary>
        private void SaveSchBSettings()
        {
            club.SetNode(Config.RegistryKey, "nj_street", street.Text);
            club.SetNode(Config.RegistryKey, "nj_city",   city.Text);
            club.SetNode(Config.RegistryKey, "nj_state",  state.Text);
            club.SetNode(Config.RegistryKey, "nj_zip",    zip.Text);
            // Saved as a short date string in the current culture and read back by GetNodeDateTime
            // in LoadSchBSettings.
            club.SetNode(Config.RegistryKey, "nj_startDate", startDate.Value.ToShortDateString());
            club.SetNode(Config.RegistryKey, "nj_amended", chbAmended.Checked);
            club.SetNode(Config.RegistryKey, "nj_hedge", chbHedge.Checked);
            club.SetNode(Config.RegistryKey, "nj_final",   chbFinal.Checked);
            club.SetNode(Config.RegistryKey, "nj_initial", chbInitial.Checked);
            club.SetNode(Config.RegistryKey, "nj_c1", 
                c1_1.Checked ? "1" :
                c1_2.Checked ? "2" : 
                c1_3.Checked ? "3" : "4");
            club.SetNode(Config.RegistryKey, "nj_interest_us", interest_us.Text);
            club.SetNode(Config.RegistryKey, "nj_interest_nj", interest_nj.Text);
            club.SetNode(Config.RegistryKey, "nj_gain", gain.Text);
            club.SetNode(Config.RegistryKey, "nj_payment", payment.Text);
            club.SetNode(Config.RegistryKey, "nj_DisbandVote", DisbandVote.Text);
            club.SetNode(Config.RegistryKey, "nj_FinalWithdrawals", FinalWithdrawals.Text);
            club.SetNode(Config.RegistryKey, "nj_GainAfterVote", GainAfterVote.Text);
        }

        /// <summary>
        /// Fills the controls from saved settings, passing each control's current value as the
        /// default, so a missing key leaves the designer value. PreLaunch calls it before
        /// LoadK1Members.
        /// </summary>
        private void LoadSchBSettings()
        {
            street.Text = club.GetNodeString(Config.RegistryKey, "nj_street", street.Text);
            city.Text   = club.GetNodeString(Config.RegistryKey, "nj_city",   city.Text);
            state.Text  = club.GetNodeString(Config.RegistryKey, "nj_state",  state.Text);
            zip.Text    = club.GetNodeString(Config.RegistryKey, "nj_zip",    zip.Text);
            startDate.Value = club.GetNodeDateTime(Config.RegistryKey, "nj_startDate", startDate.Value);
            chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "nj_amended",   chbAmended.Checked);
            chbHedge.Checked = club.GetNodeBool(Config.RegistryKey, "nj_hedge", chbHedge.Checked);
            chbFinal.Checked   = club.GetNodeBool(Config.RegistryKey, "nj_final",     chbFinal.Checked);
            chbInitial.Checked = club.GetNodeBool(Config.RegistryKey, "nj_initial",   chbInitial.Checked);
            interest_us.Text = club.GetNodeString(Config.RegistryKey, "nj_interest_us", interest_us.Text);
            interest_nj.Text = club.GetNodeString(Config.RegistryKey, "nj_interest_nj", interest_nj.Text);
            gain.Text = club.GetNodeString(Config.RegistryKey, "nj_gain", gain.Text);
            payment.Text = club.GetNodeString(Config.RegistryKey, "nj_payment", payment.Text);
            // The type is stored as "1" to "4", with 1 as the default. Any value other than 1 to 3
            // selects c1_4, matching the mapping in FinishButton_Click and SaveSchBSettings.
            int cc = club.GetNodeInt(Config.RegistryKey, "nj_c1", 1);
            if(cc == 1) c1_1.Checked = true;
            else if(cc == 2) c1_2.Checked = true;
            else if(cc == 3) c1_3.Checked = true;
            else c1_4.Checked = true;

            //--------------------------------------------------------------------------------
            //  Get club start date
            //--------------------------------------------------------------------------------
            DateTime firstTransaction = System.DateTime.Now;
            // A first transaction date, when one is found, replaces any stored start date.
            if(AccountingBusinessLogic.FirstTransactionDate(club, ref firstTransaction))
            {
                startDate.Value = firstTransaction;
            }

            // Always recomputed from the club's last withdrawal, so the saved setting is not read
            // back here.
            FinalWithdrawals.Text = (new ReportTaxPrinter2007(club)).LastWithdrawal();
            // These two are read after the withdrawal date is set and do not depend on it.
            DisbandVote.Text = club.GetNodeString(Config.RegistryKey, "nj_DisbandVote", DisbandVote.Text);
            GainAfterVote.Text = club.GetNodeString(Config.RegistryKey, "nj_GainAfterVote", GainAfterVote.Text);
        }

        /// <summary>
        /// Lists each member who received a distribution within the year window, sorted by last
        /// then first name. It fills memberID and lstMember together, row by row.
        /// </summary>
        private void LoadK1Members()
        {
            JalmeTro.Data.OleDbDataSource ds = this.club.DB;
            // DISTINCT collapses a member with several distributions into one row. The table
            // prefix comes from the club's data source, and the club and dates go in as
            // parameters.
            System.Data.IDbCommand cmd =
                ds.Cmd(" SELECT DISTINCT cdm_member     as MemberID, " +
                             " dmp_tax_id     as SSN, " +
                             " dmp_first_name as FirstName, " +
                             " dmp_last_name  as LastName" +
                       " FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D" +
                         " INNER JOIN " + club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP" +
                           " ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member)" +
                       " WHERE cdm_club=@club AND" +
                       "       cdm_date>@start_date AND" +
                       "       cdm_date<=@end_date" +
                       " ORDER BY dmp_last_name, dmp_first_name");

            ds.Param(cmd, "@club",       club.ID);
            // The start bound is exclusive and the end inclusive. With TaxYear 2007 this reads
            // distributions dated after 1/1/2007 up to and including 1/1/2008. A short-year return
            // shifts both bounds a year, to after 1/1/2008 through 1/1/2009.
            ds.Param(cmd, "@start_date", new DateTime(Config.TaxYear + (calculateShortYearReturn ? 1 : 0),      1, 1));
            ds.Param(cmd, "@end_date",   new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn ? 1 : 0), 1, 1));

            // Only memberID is cleared here, not lstMember. The method must therefore run on an
            // empty list for positions in the two to stay aligned.
            memberID.Clear();
            using(System.Data.IDataReader reader = cmd.ExecuteReader())
            {
                while(reader.Read())
                {
                    // A NULL tax ID reads as DBNull, whose ToString is empty, so it also gets the
                    // note below.
                    string ssn = reader["SSN"].ToString();
                    // An empty tax ID shows a readable note in the list instead of a blank.
                    if(ssn == "") ssn = "No Tax ID Entered";
                    // The column must hold an int, or the cast throws.
                    memberID.Add((int)reader["MemberID"]);
                    lstMember.Items.Add(reader["FirstName"].ToString() + " "
                                      + reader["LastName" ].ToString() + " | "
                                      + ssn);
                }
            }

            // All members start selected, so the default selection is Complete while the NJ-1065
            // box stays checked.
            for(int i = 0; i < lstMember.Items.Count; i++)
                lstMember.SetSelected(i, true);
        }

        /// <summary>
        /// ClearSelected raises SelectedIndexChanged, so the blinker updates. On step 4 Finish
        /// stays enabled only if the NJ-1065 box is checked.
        /// </summary>
        private void ClearAllButton_Click(object sender, System.EventArgs e)
        {
            lstMember.ClearSelected();
        }

        /// <summary>
        /// Each SetSelected raises SelectedIndexChanged, so setBlinker runs once per item.
        /// </summary>
        private void SelectAllButton_Click(object sender, System.EventArgs e)
        {
            for(int i = 0; i < lstMember.Items.Count; i++)
                lstMember.SetSelected(i, true);
        }

        /// <summary>
        /// Rates the output selection as Complete, Partial or Empty. On step 4 it disables Finish
        /// when the count is 0, meaning no NJ-1065 and no members selected.
        /// </summary>
        private void setBlinker()
        {
            int count = 0;
            if(chbSchK.Checked) ++count;
            // The NJ-1065 box counts 1, and the members count 2 when all are selected or 1 when
            // only some are, so 3 means Complete. Example: box checked and 2 of 5 members selected
            // gives 2, which is Partial. With no members loaded, 0 selected equals 0 items, which
            // also adds 2.
            if (lstMember.SelectedIndices.Count == lstMember.Items.Count) count += 2;
            else if (lstMember.SelectedIndices.Count > 0) ++count;
            if(count == 3)
            {
                blinker.Text = "Complete";
            }
            else if(count > 0)
            {
                blinker.Text = "Partial";
            }
            else
            {
                blinker.Text = "Empty";
            }

            // Finish is adjusted here only on step 4; on other steps the CurrentStep setter
            // controls it.
            if (CurrentStep == 4) FinishButton.Enabled = (count > 0);

        }

        /// <summary>
        /// Shared handler for the NJ-1065 box and the member list, so either change recomputes the
        /// blinker.
        /// </summary>
        private void CheckedChanged(object sender, System.EventArgs e)
        {
            setBlinker();
        }

        private void HlpButton_Click(object sender, System.EventArgs e)
        {
        // Opens the help page in the default browser.
        System.Diagnostics.ProcessStartInfo url = new  System.Diagnostics.ProcessStartInfo("http://www.vendor.example/taxes/2007_nj.html");
            // The address goes to the shell's default handler. The returned process is not
            // awaited, unlike the PDF viewer in Finish.
            System.Diagnostics.Process.Start(url);
        }
	}
}
