#region using

using System;
using System.Data;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2012StatePDF;

#endregion

namespace JalmeTro.ClubAccounting.TaxPrinter2012State {
	public partial class StateIN : StateBase {
		private System.ComponentModel.IContainer components;

		// Private globals
		private ClubManager clubManager;
		private DesktopClub club;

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
		private System.Windows.Forms.CheckBox chbFinal;
		private System.Windows.Forms.TextBox state;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.Button HlpButton;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.RadioButton c1_2;
		private System.Windows.Forms.RadioButton c1_1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox interest_us;
        private System.Windows.Forms.CheckBox chbInitial;
        private System.Windows.Forms.TextBox phone;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox county;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chbFederalExtension;
        private System.Windows.Forms.TextBox state_of_formation;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox first_return;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.CheckBox chbMemberOfOtherPartnership;

		// Primitives
		private int currentStep = 1;

		private int CurrentStep {
			get {
				return currentStep;
			} // get
			set {
				currentStep = value;
				if (currentStep < 1)
					currentStep = 1;
				if (currentStep > 4)
					currentStep = 4;

				Group1.Visible = false; // Hide all...
				Group2.Visible = false;
				Group3.Visible = false;
				Group4.Visible = false;
				BackButton.Enabled = true;
				NextButton.Enabled = true;
				FinishButton.Enabled = false;

				switch(currentStep) { // ...and show current group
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
				} // switch
			} // set
		} // CurrentStep

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) 
					components.Dispose();
			} // if
			base.Dispose( disposing );
		} // Dispose

		#region Windows Form Designer generated code

		private void InitializeComponent() {
            this.Group1 = new System.Windows.Forms.GroupBox();
            this.c1_2 = new System.Windows.Forms.RadioButton();
            this.c1_1 = new System.Windows.Forms.RadioButton();
            this.label6 = new System.Windows.Forms.Label();
            this.startDate = new System.Windows.Forms.DateTimePicker();
            this.label5 = new System.Windows.Forms.Label();
            this.state = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.zip = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.city = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.street = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chbFinal = new System.Windows.Forms.CheckBox();
            this.BackButton = new System.Windows.Forms.Button();
            this.NextButton = new System.Windows.Forms.Button();
            this.FinishButton = new System.Windows.Forms.Button();
            this.QuitButton = new System.Windows.Forms.Button();
            this.Group2 = new System.Windows.Forms.GroupBox();
            this.chbMemberOfOtherPartnership = new System.Windows.Forms.CheckBox();
            this.chbFederalExtension = new System.Windows.Forms.CheckBox();
            this.chbInitial = new System.Windows.Forms.CheckBox();
            this.chbAmended = new System.Windows.Forms.CheckBox();
            this.interest_us = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.Group3 = new System.Windows.Forms.GroupBox();
            this.first_return = new System.Windows.Forms.TextBox();
            this.state_of_formation = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.phone = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.county = new System.Windows.Forms.TextBox();
            this.Group4 = new System.Windows.Forms.GroupBox();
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
            this.Group1.Controls.Add(this.c1_2);
            this.Group1.Controls.Add(this.c1_1);
            this.Group1.Controls.Add(this.label6);
            this.Group1.Controls.Add(this.startDate);
            this.Group1.Controls.Add(this.label5);
            this.Group1.Controls.Add(this.state);
            this.Group1.Controls.Add(this.label12);
            this.Group1.Controls.Add(this.zip);
            this.Group1.Controls.Add(this.label14);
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
            // c1_2
            // 
            this.c1_2.Location = new System.Drawing.Point(47, 226);
            this.c1_2.Name = "c1_2";
            this.c1_2.Size = new System.Drawing.Size(220, 17);
            this.c1_2.TabIndex = 7;
            this.c1_2.Text = "Limited Liability Company";
            // 
            // c1_1
            // 
            this.c1_1.Location = new System.Drawing.Point(47, 205);
            this.c1_1.Name = "c1_1";
            this.c1_1.Size = new System.Drawing.Size(193, 16);
            this.c1_1.TabIndex = 5;
            this.c1_1.Text = "General Partnership";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(20, 184);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(247, 18);
            this.label6.TabIndex = 27;
            this.label6.Text = "Type of partnership:";
            // 
            // startDate
            // 
            this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startDate.Location = new System.Drawing.Point(240, 153);
            this.startDate.Name = "startDate";
            this.startDate.Size = new System.Drawing.Size(113, 20);
            this.startDate.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(227, 139);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(140, 13);
            this.label5.TabIndex = 23;
            this.label5.Text = "Date business started:";
            // 
            // state
            // 
            this.state.Location = new System.Drawing.Point(240, 104);
            this.state.Name = "state";
            this.state.Size = new System.Drawing.Size(113, 20);
            this.state.TabIndex = 2;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(227, 87);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(126, 14);
            this.label12.TabIndex = 21;
            this.label12.Text = "Enter state:";
            // 
            // zip
            // 
            this.zip.Location = new System.Drawing.Point(33, 153);
            this.zip.Name = "zip";
            this.zip.Size = new System.Drawing.Size(84, 20);
            this.zip.TabIndex = 3;
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(20, 139);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(173, 14);
            this.label14.TabIndex = 18;
            this.label14.Text = "Enter zip code:";
            // 
            // city
            // 
            this.city.Location = new System.Drawing.Point(33, 104);
            this.city.Name = "city";
            this.city.Size = new System.Drawing.Size(147, 20);
            this.city.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(20, 90);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(127, 14);
            this.label3.TabIndex = 3;
            this.label3.Text = "Enter city or town:";
            // 
            // street
            // 
            this.street.Location = new System.Drawing.Point(33, 57);
            this.street.Name = "street";
            this.street.Size = new System.Drawing.Size(320, 20);
            this.street.TabIndex = 0;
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
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, (System.Drawing.FontStyle.Bold), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(20, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(127, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "Club Information:";
            // 
            // chbFinal
            // 
            this.chbFinal.Location = new System.Drawing.Point(27, 50);
            this.chbFinal.Name = "chbFinal";
            this.chbFinal.Size = new System.Drawing.Size(293, 21);
            this.chbFinal.TabIndex = 0;
            this.chbFinal.Text = "Check this box if you are filing a final return.";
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
            this.Group2.Controls.Add(this.chbMemberOfOtherPartnership);
            this.Group2.Controls.Add(this.chbFederalExtension);
            this.Group2.Controls.Add(this.chbInitial);
            this.Group2.Controls.Add(this.chbAmended);
            this.Group2.Controls.Add(this.chbFinal);
            this.Group2.Controls.Add(this.interest_us);
            this.Group2.Controls.Add(this.label8);
            this.Group2.Location = new System.Drawing.Point(460, 7);
            this.Group2.Name = "Group2";
            this.Group2.Size = new System.Drawing.Size(405, 319);
            this.Group2.TabIndex = 5;
            this.Group2.TabStop = false;
            // 
            // chbMemberOfOtherPartnership
            // 
            this.chbMemberOfOtherPartnership.Location = new System.Drawing.Point(27, 127);
            this.chbMemberOfOtherPartnership.Name = "chbMemberOfOtherPartnership";
            this.chbMemberOfOtherPartnership.Size = new System.Drawing.Size(438, 39);
            this.chbMemberOfOtherPartnership.TabIndex = 35;
            this.chbMemberOfOtherPartnership.Text = "Check this box if partnership is a member of any other partnership(s).";
            // 
            // chbFederalExtension
            // 
            this.chbFederalExtension.Location = new System.Drawing.Point(27, 104);
            this.chbFederalExtension.Name = "chbFederalExtension";
            this.chbFederalExtension.Size = new System.Drawing.Size(329, 21);
            this.chbFederalExtension.TabIndex = 34;
            this.chbFederalExtension.Text = "Check this box if federal extension has been granted.";
            // 
            // chbInitial
            // 
            this.chbInitial.Location = new System.Drawing.Point(27, 21);
            this.chbInitial.Name = "chbInitial";
            this.chbInitial.Size = new System.Drawing.Size(293, 21);
            this.chbInitial.TabIndex = 9;
            this.chbInitial.Text = "Check this box if you are filing an initial return.";
            // 
            // chbAmended
            // 
            this.chbAmended.Location = new System.Drawing.Point(27, 77);
            this.chbAmended.Name = "chbAmended";
            this.chbAmended.Size = new System.Drawing.Size(320, 21);
            this.chbAmended.TabIndex = 1;
            this.chbAmended.Text = "Check this box if you are filing an amended return.";
            // 
            // interest_us
            // 
            this.interest_us.Location = new System.Drawing.Point(37, 228);
            this.interest_us.Name = "interest_us";
            this.interest_us.Size = new System.Drawing.Size(140, 20);
            this.interest_us.TabIndex = 1;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(24, 205);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(393, 20);
            this.label8.TabIndex = 8;
            this.label8.Text = "Interest from Federal obligations that is exludible from Indiana income:";
            // 
            // Group3
            // 
            this.Group3.Controls.Add(this.first_return);
            this.Group3.Controls.Add(this.state_of_formation);
            this.Group3.Controls.Add(this.label10);
            this.Group3.Controls.Add(this.label9);
            this.Group3.Controls.Add(this.phone);
            this.Group3.Controls.Add(this.label4);
            this.Group3.Controls.Add(this.label7);
            this.Group3.Controls.Add(this.county);
            this.Group3.Location = new System.Drawing.Point(7, 333);
            this.Group3.Name = "Group3";
            this.Group3.Size = new System.Drawing.Size(446, 319);
            this.Group3.TabIndex = 6;
            this.Group3.TabStop = false;
            // 
            // first_return
            // 
            this.first_return.Location = new System.Drawing.Point(33, 56);
            this.first_return.Name = "first_return";
            this.first_return.Size = new System.Drawing.Size(84, 20);
            this.first_return.TabIndex = 34;
            // 
            // state_of_formation
            // 
            this.state_of_formation.Location = new System.Drawing.Point(33, 218);
            this.state_of_formation.Name = "state_of_formation";
            this.state_of_formation.Size = new System.Drawing.Size(84, 20);
            this.state_of_formation.TabIndex = 32;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(20, 39);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(230, 15);
            this.label10.TabIndex = 35;
            this.label10.Text = "Enter year of first IN return:";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(20, 203);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(230, 15);
            this.label9.TabIndex = 33;
            this.label9.Text = "Enter state where club was formed:";
            // 
            // phone
            // 
            this.phone.Location = new System.Drawing.Point(33, 162);
            this.phone.Name = "phone";
            this.phone.Size = new System.Drawing.Size(84, 20);
            this.phone.TabIndex = 30;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(20, 93);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(173, 14);
            this.label4.TabIndex = 29;
            this.label4.Text = "Enter Indiana county:";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(20, 147);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(173, 15);
            this.label7.TabIndex = 31;
            this.label7.Text = "Enter telephone number:";
            // 
            // county
            // 
            this.county.Location = new System.Drawing.Point(33, 107);
            this.county.Name = "county";
            this.county.Size = new System.Drawing.Size(84, 20);
            this.county.TabIndex = 28;
            // 
            // Group4
            // 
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
            // SelectAllButton
            // 
            this.SelectAllButton.Location = new System.Drawing.Point(227, 277);
            this.SelectAllButton.Name = "SelectAllButton";
            this.SelectAllButton.Size = new System.Drawing.Size(80, 21);
            this.SelectAllButton.TabIndex = 8;
            this.SelectAllButton.Text = "Select All";
            this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
            // 
            // ClearAllButton
            // 
            this.ClearAllButton.Location = new System.Drawing.Point(133, 277);
            this.ClearAllButton.Name = "ClearAllButton";
            this.ClearAllButton.Size = new System.Drawing.Size(80, 21);
            this.ClearAllButton.TabIndex = 7;
            this.ClearAllButton.Text = "Clear All";
            this.ClearAllButton.Click += new System.EventHandler(this.ClearAllButton_Click);
            // 
            // lstMember
            // 
            this.lstMember.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lstMember.ItemHeight = 12;
            this.lstMember.Location = new System.Drawing.Point(114, 140);
            this.lstMember.Name = "lstMember";
            this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstMember.Size = new System.Drawing.Size(260, 76);
            this.lstMember.TabIndex = 1;
            this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(140, 118);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(207, 20);
            this.label16.TabIndex = 5;
            this.label16.Text = "Schedule IN K-1 (Members return)";
            // 
            // chbSchK
            // 
            this.chbSchK.Checked = true;
            this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbSchK.Location = new System.Drawing.Point(140, 76);
            this.chbSchK.Name = "chbSchK";
            this.chbSchK.Size = new System.Drawing.Size(234, 21);
            this.chbSchK.TabIndex = 0;
            this.chbSchK.Text = "Form IT-65 (club return overview)";
            this.chbSchK.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // label15
            // 
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label15.Location = new System.Drawing.Point(200, 49);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(107, 24);
            this.label15.TabIndex = 2;
            this.label15.Text = "return selected";
            // 
            // blinker
            // 
            this.blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.blinker.Location = new System.Drawing.Point(140, 49);
            this.blinker.Name = "blinker";
            this.blinker.Size = new System.Drawing.Size(60, 24);
            this.blinker.TabIndex = 1;
            this.blinker.Text = "Complete";
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, (System.Drawing.FontStyle.Bold), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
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
            // StateIN
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1131, 790);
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
            this.Name = "StateIN";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Indiana Tax Printer 2012";
            this.Group1.ResumeLayout(false);
            this.Group1.PerformLayout();
            this.Group2.ResumeLayout(false);
            this.Group2.PerformLayout();
            this.Group3.ResumeLayout(false);
            this.Group3.PerformLayout();
            this.Group4.ResumeLayout(false);
            this.ResumeLayout(false);

		} // InitializeComponent

		#endregion

        public bool PreLaunch(ClubManager _clubManager) {
			components.Add( clubManager = _clubManager );
			club = clubManager.CurrentClub;

            ((Club)club).ConvertNoncommnIncomeToDividends(2012);

            if (!ActivateProduct(club))
                return false;

            // *********************
            bool showWarning = club.GetNodeBool(
                Config.RegistryKey, "in_ShowDraftWarning", true);
            if (!PDFGenerator.IsDraftIN)
                showWarning = false;
            if (showWarning) {
                using (DraftWarning form = new DraftWarning()) {
                    form.ShowDialog(this);
                    showWarning = form.ShowDraftWarning;
                }
            } // if

            club.SetNode(
                Config.RegistryKey, "in_ShowDraftWarning", showWarning);

            System.Windows.Forms.MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");

			if (ReportTaxPrinter2012.ClubDissolvedNextYear((Club)club)) {
				calculateShortYearReturn =
					System.Windows.Forms.MessageBox.Show(
					"Your club has been dissolved in "+(Config.TaxYear+1)+".  Would you like to use this software to calculate a "+(Config.TaxYear+1)+" final return using " + Config.TaxYear + " tax forms?  \n\r\n\rClick 'No' if you need to calculate a "+Config.TaxYear+" return.",
						"Short-year final return", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes;
			}

			if (!calculateShortYearReturn) {
				using (DistributeEarnings form = new DistributeEarnings(club, Config.TaxYear)) {
					if (!form.Distribute())
						return false;
				} // using
			}

            LoadSchBSettings();
			LoadK1Members();

			// Get nonresident members
			System.Collections.ArrayList members =
				((Club)club).loadAllMembers();
            for (int i = members.Count - 1; i >= 0; i--) {
                Member member = (Member)members[i];
                if (!memberID.Contains(member.ID)) {
                    members.Remove(member);
                }
            }

			// Select residents
			using (SelectResidents form =
				new SelectResidents(members, "IN")) {
				if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
					residents = form.residents;
				}
			}

			return true;
		} // PreLaunch

		private void QuitButton_Click(object sender, System.EventArgs e) {
			Close();
		} // QuitButton_Click

		private void NextButton_Click(object sender, System.EventArgs e) {
			CurrentStep++;
		} // NextButton_Click

		private void BackButton_Click(object sender, System.EventArgs e) {
			CurrentStep--;
		} // BackButton_Click

		private void FinishButton_Click(object sender, System.EventArgs e) {
			SaveSchBSettings();

			// Prepare return
			ReportTaxPrinter2012 report = new ReportTaxPrinter2012((Club)club,
				calculateShortYearReturn);
			ReportTaxPrinter2012.C65IN schedB = new ReportTaxPrinter2012.C65IN();
			System.Collections.ArrayList schK1s = new System.Collections.ArrayList();
			report.CalculateReportIN(((Club)club).Name, ((Club)club).EIN,
				street.Text, city.Text, state.Text, zip.Text, startDate.Value,
				(c1_2.Checked == true ? 2 : 1),
				chbAmended.Checked, chbFinal.Checked,
				chbInitial.Checked, chbFederalExtension.Checked,
				chbMemberOfOtherPartnership.Checked,
				interest_us.Text, phone.Text, county.Text,
				state_of_formation.Text, first_return.Text,
				new System.Collections.Hashtable(), residents,
				out schedB, out schK1s);

			// Generate PDF report
			PDFGenerator pdf = new PDFGenerator((Club)club);
			java.io.ByteArrayOutputStream baos = new java.io.ByteArrayOutputStream();

			// Select which members to print
			System.Collections.ArrayList selectedMemberID = new System.Collections.ArrayList();
			foreach (int i in lstMember.SelectedIndices) {
				selectedMemberID.Add(memberID[i]);
			}

			for (int i = schK1s.Count - 1; i >= 0; i--) {
				ReportTaxPrinter2012.CK1_IN schK1 =
					(ReportTaxPrinter2012.CK1_IN)schK1s[i];
				bool selected = false;
				foreach (int memberID in selectedMemberID) {
					if (schK1.memId == memberID) {
						selected = true;
						break;
					}
				}

				if (!selected) {
					schK1.print = false;
				}
			}

			pdf.GenerateIN(chbSchK.Checked ? schedB : null, schK1s, ref baos);

            string name = "final_in.pdf";
			java.io.FileOutputStream writer = new java.io.FileOutputStream(name);
			writer.write(baos.toByteArray());
			writer.flush();
			writer.close();
			System.Diagnostics.Process process =
				System.Diagnostics.Process.Start(name);
			if (process != null)
				process.WaitForExit();
		} // FinishButton_Click

		// Data storage and retrieval
		private void SaveSchBSettings() {
			club.SetNode(Config.RegistryKey, "in_street", street.Text);
			club.SetNode(Config.RegistryKey, "in_city", city.Text);
			club.SetNode(Config.RegistryKey, "in_state", state.Text);
			club.SetNode(Config.RegistryKey, "in_zip", zip.Text);
			club.SetNode(Config.RegistryKey, "in_startDate", startDate.Value.ToShortDateString());
			club.SetNode(Config.RegistryKey, "in_amended", chbAmended.Checked);
			club.SetNode(Config.RegistryKey, "in_final", chbFinal.Checked);
			club.SetNode(Config.RegistryKey, "in_c1", (c1_1.Checked == true ? "1" : "2"));
			club.SetNode(Config.RegistryKey, "in_interest_us", interest_us.Text);
			club.SetNode(Config.RegistryKey, "in_initial", chbInitial.Checked);
            club.SetNode(Config.RegistryKey, "in_extension", chbFederalExtension.Checked);
            club.SetNode(Config.RegistryKey, "in_member_of_other", chbMemberOfOtherPartnership.Checked);
            club.SetNode(Config.RegistryKey, "in_first_return", first_return.Text);
            club.SetNode(Config.RegistryKey, "in_phone", phone.Text);
            club.SetNode(Config.RegistryKey, "in_county", county.Text);
            club.SetNode(Config.RegistryKey, "in_state_of_formation", state_of_formation.Text);
		} // SaveSchBSettings

		private void LoadSchBSettings() {
			street.Text = club.GetNodeString(Config.RegistryKey, "in_street", street.Text);
			city.Text = club.GetNodeString(Config.RegistryKey, "in_city", city.Text);
			state.Text = club.GetNodeString(Config.RegistryKey, "in_state", state.Text);
			zip.Text = club.GetNodeString(Config.RegistryKey, "in_zip", zip.Text);
			startDate.Value = club.GetNodeDateTime(Config.RegistryKey, "in_startDate", startDate.Value);
			chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "in_amended", chbAmended.Checked);
			 chbFinal.Checked = club.GetNodeBool(Config.RegistryKey, "in_final", chbFinal.Checked);
			interest_us.Text = club.GetNodeString(Config.RegistryKey, "in_interest_us", interest_us.Text);
			int nValue = club.GetNodeInt(Config.RegistryKey, "in_c1", 1);
			if (nValue == 2)
				c1_2.Checked = true; else c1_1.Checked = true;

            DateTime startUpDate = System.DateTime.Now;
            startUpDate = AccountingBusinessLogic.FirstTransactionDate((Club)club, ref startUpDate) ? startUpDate : startDate.Value;
            startDate.Value = startUpDate;

			chbInitial.Checked = club.GetNodeBool(Config.RegistryKey, "in_initial", chbInitial.Checked);
            chbFederalExtension.Checked = club.GetNodeBool(Config.RegistryKey, "in_extension", chbFederalExtension.Checked);
            chbMemberOfOtherPartnership.Checked = club.GetNodeBool(Config.RegistryKey, "in_member_of_other", chbMemberOfOtherPartnership.Checked);
            first_return.Text = club.GetNodeString(Config.RegistryKey, "in_first_return", first_return.Text);
            phone.Text = club.GetNodeString(Config.RegistryKey, "in_phone", phone.Text);
            county.Text = club.GetNodeString(Config.RegistryKey, "in_county", county.Text);
            state_of_formation.Text = club.GetNodeString(Config.RegistryKey, "in_state_of_formation", "IN");
		} // LoadSchBSettings

		// Load K1 members list from DB
		private System.Collections.ArrayList memberID =
			new System.Collections.ArrayList();
		private System.Collections.Hashtable residents =
			new System.Collections.Hashtable(); 
		private void LoadK1Members() {
			Club club = (Club)this.club;
			IDbCommand cmd = club.DB.Cmd(
				" SELECT DISTINCT cdm_member     as MemberID,                  dmp_tax_id     as SSN,                  dmp_first_name as FirstName,                  dmp_last_name  as LastName"+
				" FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D" +
				" INNER JOIN " + club.DB.Prefix +
				"DCA_MEMBER_PROFILE AS MP ON (D.cdm_club = MP.dmp_club)" +
				" AND (D.cdm_member = MP.dmp_member) " +
				" WHERE cdm_club=@club AND " +
				"       cdm_date>@start_date AND " +
				"       cdm_date<=@end_date " +
				" ORDER BY dmp_last_name, dmp_first_name");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date",
				new DateTime(Config.TaxYear + (calculateShortYearReturn ? 1 : 0), 1, 1));
			club.DB.Param(cmd, "@end_date",
				new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn ? 1 : 0), 1, 1));
			memberID.Clear();
            using (IDataReader reader = cmd.ExecuteReader()) {
                while (reader.Read()) {
                    string ssn = reader["SSN"].ToString();
                    if (ssn == "")
                        ssn = "No Tax ID Entered";
                    memberID.Add((int)reader["MemberID"]);
                    lstMember.Items.Add(
                        reader["FirstName"] + " " + reader["LastName"] + " | " +
                        ssn);
                } // while
            }
			for (int i = 0; i < lstMember.Items.Count; i++) {
				lstMember.SetSelected(i, true);
			}
		} // LoadK1Members

		private void ClearAllButton_Click(object sender, System.EventArgs e) {
			lstMember.ClearSelected();
		} // ClearAllButton_Click

		private void SelectAllButton_Click(object sender, System.EventArgs e) {
			for (int i = 0; i < lstMember.Items.Count; i++) {
				lstMember.SetSelected(i, true);
			}
		} // SelectAllButton_Click

		private void setBlinker() {
			int nActive = 0;
			if (chbSchK.Checked)
				nActive++;
			if (lstMember.SelectedIndices.Count == lstMember.Items.Count)
				nActive += 2;
			else if (lstMember.SelectedIndices.Count > 0)
				nActive++;

			if (nActive == 3)
				blinker.Text = "Complete";
			else if (nActive > 0)
				blinker.Text = "Partial";
			else
				blinker.Text = "Empty";

			if (CurrentStep == 4)
				FinishButton.Enabled = nActive > 0;
		} // setBlinker

		private void CheckedChanged(object sender, System.EventArgs e) {
			setBlinker();
		} // CheckedChanged

		private void HlpButton_Click(object sender, System.EventArgs e) {
			System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2012_in.html");
			System.Diagnostics.Process.Start(info);
		} // HlpButton_Click
	}
}
