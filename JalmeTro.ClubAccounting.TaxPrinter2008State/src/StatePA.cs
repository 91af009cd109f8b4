/*
 * A four-page wizard form collects the inputs for a PA partnership return, then calculates the
 * return and writes it out as a PDF. The inputs are the address and filing flags, the partnership
 * type, yes/no questions, exempt income amounts and which members' K-1s to print. PreLaunch binds
 * the club, runs the setup dialogs and earnings distribution, restores saved answers, fills the
 * member list and asks which members are residents. FinishButton_Click depends on all of that
 * state. The CurrentStep setter alone decides which page is visible and which navigation buttons
 * work. memberID and lstMember are parallel lists: LoadK1Members fills them together and
 * FinishButton_Click maps list selections back to member IDs through them.
 */
namespace JalmeTro.ClubAccounting.TaxPrinter2008State {
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using java.io;
	using System.Diagnostics;
	using JalmeTro.ClubAccounting;
	using JalmeTro.ClubAccounting.Desktop;
	using System.Data;
	using JalmeTro.ClubAccounting.TaxPrinter2008StatePDF;
	using JalmeTro.Data;

	/// <summary>
	/// Holds the state that lives between PreLaunch and Finish: the bound club, the member IDs
	/// parallel to lstMember, the residents table and the short-year choice.
	/// </summary>
	public class StatePA : StateBase {
		/// <summary>
		/// Created in the constructor before InitializeComponent runs, and disposed in Dispose
		/// together with whatever was added to it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private ClubManager clubManager;
		/// <summary>
		/// The club that was current when PreLaunch ran. Every settings read and write, the member
		/// query and the report use it.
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
		/// <summary>
		/// A page-4 status label whose text setBlinker switches between Complete, Partial and
		/// Empty.
		/// </summary>
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox zip;
		/// <summary>
		/// Read by LoadK1Members to shift the distribution date window by one year, and passed to
		/// the report in FinishButton_Click.
		/// </summary>
		private bool calculateShortYearReturn;
		private System.Windows.Forms.CheckBox chbInitial;
		private System.Windows.Forms.CheckBox chbFinal;
		private System.Windows.Forms.TextBox state;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.Button HlpButton;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox dividend_us;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.TextBox interest_us;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox dividend_pa;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox interest_pa;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.CheckBox chbAddressChange;
		private System.Windows.Forms.RadioButton c1_2;
		private System.Windows.Forms.RadioButton c1_1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox AccountPA;
		private System.Windows.Forms.CheckBox c6;
		private System.Windows.Forms.CheckBox c5;
		private System.Windows.Forms.CheckBox c4;
		private System.Windows.Forms.CheckBox c2;
		private System.Windows.Forms.CheckBox c3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox c11;
		private System.Windows.Forms.CheckBox c10;
		private System.Windows.Forms.CheckBox c9;
		private System.Windows.Forms.CheckBox c7;
		private System.Windows.Forms.CheckBox c8;
		private TextBox gains;
		private Label label9;

		/// <summary>
		/// Always written through CurrentStep, so page visibility and the button states follow
		/// every change.
		/// </summary>
		private int currentStep = 1;
		/// <summary>
		/// Entry i is the member ID for line i of lstMember. It holds boxed ints, hence the casts
		/// when it is read.
		/// </summary>
		private ArrayList memberID = new ArrayList();

		/// <summary>
		/// Passed unchanged to CalculateReportPA as the table of resident members.
		/// </summary>
		private Hashtable residents = new Hashtable();

		public StatePA() {
			components = new System.ComponentModel.Container();

			InitializeComponent();

			// Size the form around one page, plus the button row beneath it and a fixed margin of
			// 30.
			this.Width = Group1.Width + Group1.Left * 2;
			// Group1 sits at (7,7) and is 500x347, and the buttons sit at top 359 with height 28.
			// Width is therefore 500+14 = 514 and Height is 347+14+28+(359-354)*2+30 = 429.
			this.Height = Group1.Height + Group1.Top * 2 + BackButton.Height + (BackButton.Top - Group1.Bottom) * 2 + 30;

			// All four pages share Group1's position, so exactly one visible group fills the form.
			Group2.Top = Group3.Top = Group4.Top = Group1.Top;
			// The designer places Group2, Group3 and Group4 at (512,15), (7,387) and (512,364).
			// These lines move them on top of Group1.
			Group2.Left = Group3.Left = Group4.Left = Group1.Left;

			// Assigning through the property rather than the field runs the page and button logic
			// for page 1.
			CurrentStep = 1;

			SetVersion();
		}

		/// <summary>
		/// Reaching step 4 enables Finish whatever the K-1 selection is. setBlinker only narrows
		/// that on the next change to the selection or to chbSchK.
		/// </summary>
		private int CurrentStep {
			get {
				return currentStep;
			}
			set {
				currentStep = value;
				// Clamp to the four wizard pages so Back on page 1 and Next on page 4 leave the
				// page unchanged.
				if (currentStep < 1)
					currentStep = 1;
				else if (currentStep > 4)
					currentStep = 4;

				// Hide all pages and reset the buttons first, then enable only what the current
				// page needs.
				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = false;
				BackButton.Enabled = NextButton.Enabled = true;
				FinishButton.Enabled = false;

				switch (currentStep) {
					case 1 :
						Group1.Visible = true; BackButton.Enabled = false;
						break;
					case 2 :
						Group2.Visible = true;
						break;
					case 3 :
						Group3.Visible = true;
						break;
					case 4 :
						Group4.Visible = true; NextButton.Enabled = false; FinishButton.Enabled = true;
						break;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds all four pages at designer positions, which the constructor later stacks. Both
		/// chbSchK.CheckedChanged and lstMember.SelectedIndexChanged are wired to CheckedChanged.
		/// c1_1 (general partnership) and chbSchK start checked, and lstMember allows extended
		/// multi-selection.
		/// </summary>
		private void InitializeComponent() {
			this.Group1 = new System.Windows.Forms.GroupBox();
			this.AccountPA = new System.Windows.Forms.TextBox();
			this.c1_2 = new System.Windows.Forms.RadioButton();
			this.chbAddressChange = new System.Windows.Forms.CheckBox();
			this.c1_1 = new System.Windows.Forms.RadioButton();
			this.startDate = new System.Windows.Forms.DateTimePicker();
			this.label6 = new System.Windows.Forms.Label();
			this.chbAmended = new System.Windows.Forms.CheckBox();
			this.chbInitial = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.chbFinal = new System.Windows.Forms.CheckBox();
			this.state = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.zip = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.city = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.street = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.BackButton = new System.Windows.Forms.Button();
			this.NextButton = new System.Windows.Forms.Button();
			this.FinishButton = new System.Windows.Forms.Button();
			this.QuitButton = new System.Windows.Forms.Button();
			this.Group2 = new System.Windows.Forms.GroupBox();
			this.c11 = new System.Windows.Forms.CheckBox();
			this.c10 = new System.Windows.Forms.CheckBox();
			this.c9 = new System.Windows.Forms.CheckBox();
			this.c7 = new System.Windows.Forms.CheckBox();
			this.c8 = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.c6 = new System.Windows.Forms.CheckBox();
			this.c5 = new System.Windows.Forms.CheckBox();
			this.c4 = new System.Windows.Forms.CheckBox();
			this.c2 = new System.Windows.Forms.CheckBox();
			this.c3 = new System.Windows.Forms.CheckBox();
			this.Group3 = new System.Windows.Forms.GroupBox();
			this.gains = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.dividend_us = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.interest_pa = new System.Windows.Forms.TextBox();
			this.interest_us = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.dividend_pa = new System.Windows.Forms.TextBox();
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
			this.Group1.Controls.Add(this.AccountPA);
			this.Group1.Controls.Add(this.c1_2);
			this.Group1.Controls.Add(this.chbAddressChange);
			this.Group1.Controls.Add(this.c1_1);
			this.Group1.Controls.Add(this.startDate);
			this.Group1.Controls.Add(this.label6);
			this.Group1.Controls.Add(this.chbAmended);
			this.Group1.Controls.Add(this.chbInitial);
			this.Group1.Controls.Add(this.label5);
			this.Group1.Controls.Add(this.chbFinal);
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
			this.Group1.Size = new System.Drawing.Size(500, 347);
			this.Group1.TabIndex = 0;
			this.Group1.TabStop = false;
			// 
			// AccountPA
			// 
			this.AccountPA.Location = new System.Drawing.Point(317, 298);
			this.AccountPA.Name = "AccountPA";
			this.AccountPA.Size = new System.Drawing.Size(99, 20);
			this.AccountPA.TabIndex = 11;
			// 
			// c1_2
			// 
			this.c1_2.Location = new System.Drawing.Point(47, 300);
			this.c1_2.Name = "c1_2";
			this.c1_2.Size = new System.Drawing.Size(265, 16);
			this.c1_2.TabIndex = 10;
			this.c1_2.Text = "Limited Liability Company - enter PA account #:";
			// 
			// chbAddressChange
			// 
			this.chbAddressChange.Location = new System.Drawing.Point(22, 226);
			this.chbAddressChange.Name = "chbAddressChange";
			this.chbAddressChange.Size = new System.Drawing.Size(391, 21);
			this.chbAddressChange.TabIndex = 8;
			this.chbAddressChange.Text = "Check this box if there is a tax ID/name/address change";
			// 
			// c1_1
			// 
			this.c1_1.Checked = true;
			this.c1_1.Location = new System.Drawing.Point(47, 278);
			this.c1_1.Name = "c1_1";
			this.c1_1.Size = new System.Drawing.Size(233, 17);
			this.c1_1.TabIndex = 9;
			this.c1_1.TabStop = true;
			this.c1_1.Text = "General Partnership";
			// 
			// startDate
			// 
			this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.startDate.Location = new System.Drawing.Point(240, 125);
			this.startDate.Name = "startDate";
			this.startDate.Size = new System.Drawing.Size(113, 20);
			this.startDate.TabIndex = 4;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(20, 257);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(260, 19);
			this.label6.TabIndex = 33;
			this.label6.Text = "Type of partnership:";
			// 
			// chbAmended
			// 
			this.chbAmended.Location = new System.Drawing.Point(22, 200);
			this.chbAmended.Name = "chbAmended";
			this.chbAmended.Size = new System.Drawing.Size(391, 21);
			this.chbAmended.TabIndex = 7;
			this.chbAmended.Text = "Check this box if you are filing an amended return.";
			// 
			// chbInitial
			// 
			this.chbInitial.Location = new System.Drawing.Point(22, 149);
			this.chbInitial.Name = "chbInitial";
			this.chbInitial.Size = new System.Drawing.Size(391, 20);
			this.chbInitial.TabIndex = 5;
			this.chbInitial.Text = "Check this box if you are filing an initial return.";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(227, 110);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(140, 14);
			this.label5.TabIndex = 23;
			this.label5.Text = "Date business started:";
			// 
			// chbFinal
			// 
			this.chbFinal.Location = new System.Drawing.Point(22, 174);
			this.chbFinal.Name = "chbFinal";
			this.chbFinal.Size = new System.Drawing.Size(391, 21);
			this.chbFinal.TabIndex = 6;
			this.chbFinal.Text = "Check this box if you are filing a final return.";
			// 
			// state
			// 
			this.state.Location = new System.Drawing.Point(240, 88);
			this.state.Name = "state";
			this.state.Size = new System.Drawing.Size(113, 20);
			this.state.TabIndex = 2;
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(227, 74);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(126, 14);
			this.label12.TabIndex = 21;
			this.label12.Text = "Enter state:";
			// 
			// zip
			// 
			this.zip.Location = new System.Drawing.Point(33, 124);
			this.zip.Name = "zip";
			this.zip.Size = new System.Drawing.Size(84, 20);
			this.zip.TabIndex = 3;
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(20, 109);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(173, 15);
			this.label14.TabIndex = 18;
			this.label14.Text = "Enter zip code:";
			// 
			// city
			// 
			this.city.Location = new System.Drawing.Point(33, 88);
			this.city.Name = "city";
			this.city.Size = new System.Drawing.Size(147, 20);
			this.city.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(20, 74);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(127, 14);
			this.label3.TabIndex = 3;
			this.label3.Text = "Enter city or town:";
			// 
			// street
			// 
			this.street.Location = new System.Drawing.Point(33, 52);
			this.street.Name = "street";
			this.street.Size = new System.Drawing.Size(320, 20);
			this.street.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(20, 36);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(227, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Enter number, street, and room or suite no.";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label1.Location = new System.Drawing.Point(20, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(127, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Club Information:";
			// 
			// BackButton
			// 
			this.BackButton.Location = new System.Drawing.Point(137, 359);
			this.BackButton.Name = "BackButton";
			this.BackButton.Size = new System.Drawing.Size(74, 28);
			this.BackButton.TabIndex = 1;
			this.BackButton.Text = "< Back";
			this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
			// 
			// NextButton
			// 
			this.NextButton.Location = new System.Drawing.Point(217, 359);
			this.NextButton.Name = "NextButton";
			this.NextButton.Size = new System.Drawing.Size(74, 28);
			this.NextButton.TabIndex = 2;
			this.NextButton.Text = "Next >";
			this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
			// 
			// FinishButton
			// 
			this.FinishButton.Location = new System.Drawing.Point(297, 359);
			this.FinishButton.Name = "FinishButton";
			this.FinishButton.Size = new System.Drawing.Size(74, 28);
			this.FinishButton.TabIndex = 3;
			this.FinishButton.Text = "Finish";
			this.FinishButton.Click += new System.EventHandler(this.FinishButton_Click);
			// 
			// QuitButton
			// 
			this.QuitButton.Location = new System.Drawing.Point(377, 359);
			this.QuitButton.Name = "QuitButton";
			this.QuitButton.Size = new System.Drawing.Size(74, 28);
			this.QuitButton.TabIndex = 4;
			this.QuitButton.Text = "Quit";
			this.QuitButton.Click += new System.EventHandler(this.QuitButton_Click);
			// 
			// Group2
			// 
			this.Group2.Controls.Add(this.c11);
			this.Group2.Controls.Add(this.c10);
			this.Group2.Controls.Add(this.c9);
			this.Group2.Controls.Add(this.c7);
			this.Group2.Controls.Add(this.c8);
			this.Group2.Controls.Add(this.label4);
			this.Group2.Controls.Add(this.c6);
			this.Group2.Controls.Add(this.c5);
			this.Group2.Controls.Add(this.c4);
			this.Group2.Controls.Add(this.c2);
			this.Group2.Controls.Add(this.c3);
			this.Group2.Location = new System.Drawing.Point(512, 15);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(500, 346);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// c11
			// 
			this.c11.Location = new System.Drawing.Point(15, 279);
			this.c11.Name = "c11";
			this.c11.Size = new System.Drawing.Size(457, 22);
			this.c11.TabIndex = 9;
			this.c11.Text = "Has the club changed its method of accounting for Federal tax purposes?";
			// 
			// c10
			// 
			this.c10.Location = new System.Drawing.Point(15, 250);
			this.c10.Name = "c10";
			this.c10.Size = new System.Drawing.Size(391, 24);
			this.c10.TabIndex = 8;
			this.c10.Text = "Has the club sold any tax credits?";
			// 
			// c9
			// 
			this.c9.Location = new System.Drawing.Point(15, 230);
			this.c9.Name = "c9";
			this.c9.Size = new System.Drawing.Size(391, 20);
			this.c9.TabIndex = 7;
			this.c9.Text = "Does the club have any corporate partners?";
			// 
			// c7
			// 
			this.c7.Location = new System.Drawing.Point(15, 159);
			this.c7.Name = "c7";
			this.c7.Size = new System.Drawing.Size(457, 20);
			this.c7.TabIndex = 5;
			this.c7.Text = "Does the club have any foreign operations or own a foreign bank account?";
			// 
			// c8
			// 
			this.c8.Location = new System.Drawing.Point(15, 181);
			this.c8.Name = "c8";
			this.c8.Size = new System.Drawing.Size(480, 43);
			this.c8.TabIndex = 6;
			this.c8.Text = "Is this club involved in a Reportable Transaction, Listed Transaction, or Registe" +
				"red Tax Shelter?";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(31, 306);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(452, 33);
			this.label4.TabIndex = 34;
			this.label4.Text = "If you answer YES to any of the above questions, see the instructions for additi" +
				"onal information you need to provide.";
			// 
			// c6
			// 
			this.c6.Location = new System.Drawing.Point(15, 125);
			this.c6.Name = "c6";
			this.c6.Size = new System.Drawing.Size(468, 36);
			this.c6.TabIndex = 4;
			this.c6.Text = "Has the IRS changed the taxable income of the club for any prior year for which a" +
				" PA amended return has not been filed?";
			// 
			// c5
			// 
			this.c5.Location = new System.Drawing.Point(15, 92);
			this.c5.Name = "c5";
			this.c5.Size = new System.Drawing.Size(468, 32);
			this.c5.TabIndex = 3;
			this.c5.Text = "Was there any distribution of property or transfer of a partnership interest duri" +
				"ng the taxable year?";
			// 
			// c4
			// 
			this.c4.Location = new System.Drawing.Point(15, 69);
			this.c4.Name = "c4";
			this.c4.Size = new System.Drawing.Size(391, 21);
			this.c4.TabIndex = 2;
			this.c4.Text = "Does the club have any foreign members?";
			// 
			// c2
			// 
			this.c2.Location = new System.Drawing.Point(15, 18);
			this.c2.Name = "c2";
			this.c2.Size = new System.Drawing.Size(391, 20);
			this.c2.TabIndex = 0;
			this.c2.Text = "During the tax year did this club own an interest in another partnership?";
			// 
			// c3
			// 
			this.c3.Location = new System.Drawing.Point(15, 43);
			this.c3.Name = "c3";
			this.c3.Size = new System.Drawing.Size(391, 21);
			this.c3.TabIndex = 1;
			this.c3.Text = "Does this club have any tax-exempt members?";
			// 
			// Group3
			// 
			this.Group3.Controls.Add(this.gains);
			this.Group3.Controls.Add(this.label9);
			this.Group3.Controls.Add(this.dividend_us);
			this.Group3.Controls.Add(this.label7);
			this.Group3.Controls.Add(this.label17);
			this.Group3.Controls.Add(this.interest_pa);
			this.Group3.Controls.Add(this.interest_us);
			this.Group3.Controls.Add(this.label8);
			this.Group3.Controls.Add(this.label11);
			this.Group3.Controls.Add(this.dividend_pa);
			this.Group3.Location = new System.Drawing.Point(7, 387);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(500, 347);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
			// 
			// gains
			// 
			this.gains.Location = new System.Drawing.Point(22, 276);
			this.gains.Name = "gains";
			this.gains.Size = new System.Drawing.Size(140, 20);
			this.gains.TabIndex = 4;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(20, 237);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(424, 36);
			this.label9.TabIndex = 14;
			this.label9.Text = "Capital gains/(losses) from disposition of US Government or PA-tax exempt securi" +
				"ties issued before February 1, 1994:";
			// 
			// dividend_us
			// 
			this.dividend_us.Location = new System.Drawing.Point(22, 204);
			this.dividend_us.Name = "dividend_us";
			this.dividend_us.Size = new System.Drawing.Size(140, 20);
			this.dividend_us.TabIndex = 3;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(20, 31);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(393, 20);
			this.label7.TabIndex = 6;
			this.label7.Text = "Municipal bond interest from sources outside PA:";
			// 
			// label17
			// 
			this.label17.Location = new System.Drawing.Point(20, 179);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(424, 19);
			this.label17.TabIndex = 12;
			this.label17.Text = "US Government dividends:";
			// 
			// interest_pa
			// 
			this.interest_pa.Location = new System.Drawing.Point(22, 54);
			this.interest_pa.Name = "interest_pa";
			this.interest_pa.Size = new System.Drawing.Size(140, 20);
			this.interest_pa.TabIndex = 0;
			// 
			// interest_us
			// 
			this.interest_us.Location = new System.Drawing.Point(22, 150);
			this.interest_us.Name = "interest_us";
			this.interest_us.Size = new System.Drawing.Size(140, 20);
			this.interest_us.TabIndex = 2;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(20, 75);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(393, 20);
			this.label8.TabIndex = 8;
			this.label8.Text = "Municipal bond dividends from sources outside PA:";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(20, 127);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(424, 20);
			this.label11.TabIndex = 10;
			this.label11.Text = "US Government interest:";
			// 
			// dividend_pa
			// 
			this.dividend_pa.Location = new System.Drawing.Point(22, 98);
			this.dividend_pa.Name = "dividend_pa";
			this.dividend_pa.Size = new System.Drawing.Size(140, 20);
			this.dividend_pa.TabIndex = 1;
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
			this.Group4.Location = new System.Drawing.Point(512, 364);
			this.Group4.Name = "Group4";
			this.Group4.Size = new System.Drawing.Size(500, 347);
			this.Group4.TabIndex = 7;
			this.Group4.TabStop = false;
			// 
			// SelectAllButton
			// 
			this.SelectAllButton.Location = new System.Drawing.Point(245, 298);
			this.SelectAllButton.Name = "SelectAllButton";
			this.SelectAllButton.Size = new System.Drawing.Size(80, 21);
			this.SelectAllButton.TabIndex = 8;
			this.SelectAllButton.Text = "Select All";
			this.SelectAllButton.Click += new System.EventHandler(this.SelectAllButton_Click);
			// 
			// ClearAllButton
			// 
			this.ClearAllButton.Location = new System.Drawing.Point(149, 298);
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
			this.lstMember.Location = new System.Drawing.Point(114, 153);
			this.lstMember.Name = "lstMember";
			this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstMember.Size = new System.Drawing.Size(260, 136);
			this.lstMember.TabIndex = 1;
			this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(140, 131);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(207, 20);
			this.label16.TabIndex = 5;
			this.label16.Text = "Schedule K-1 (Members return)";
			// 
			// chbSchK
			// 
			this.chbSchK.Checked = true;
			this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbSchK.Location = new System.Drawing.Point(140, 76);
			this.chbSchK.Name = "chbSchK";
			this.chbSchK.Size = new System.Drawing.Size(234, 21);
			this.chbSchK.TabIndex = 0;
			this.chbSchK.Text = "Form PA-20S/PA-65 + schedules";
			this.chbSchK.CheckedChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label15
			// 
			this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label15.Location = new System.Drawing.Point(200, 49);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(107, 24);
			this.label15.TabIndex = 2;
			this.label15.Text = "return selected";
			// 
			// blinker
			// 
			this.blinker.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.blinker.Location = new System.Drawing.Point(140, 49);
			this.blinker.Name = "blinker";
			this.blinker.Size = new System.Drawing.Size(60, 24);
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
			this.HlpButton.Location = new System.Drawing.Point(17, 359);
			this.HlpButton.Name = "HlpButton";
			this.HlpButton.Size = new System.Drawing.Size(74, 28);
			this.HlpButton.TabIndex = 10;
			this.HlpButton.Text = "Help";
			this.HlpButton.Click += new System.EventHandler(this.HlpButton_Click);
			// 
			// StatePA
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1259, 859);
			this.ControlBox = false;
			this.Controls.Add(this.HlpButton);
			this.Controls.Add(this.Group4);
			this.Controls.Add(this.Group2);
			this.Controls.Add(this.Group1);
			this.Controls.Add(this.Group3);
			this.Controls.Add(this.QuitButton);
			this.Controls.Add(this.FinishButton);
			this.Controls.Add(this.BackButton);
			this.Controls.Add(this.NextButton);
			this.Name = "StatePA";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Pennsylvania Tax Printer 2008";
			this.Group1.ResumeLayout(false);
			this.Group1.PerformLayout();
			this.Group2.ResumeLayout(false);
			this.Group3.ResumeLayout(false);
			this.Group3.PerformLayout();
			this.Group4.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Returns false if activation or earnings distribution fails. It returns true otherwise,
		/// including when the residency dialog is cancelled. The order matters: LoadK1Members must
		/// run after calculateShortYearReturn is settled because the date window comes from it, and
		/// the member filter below reads the memberID list that LoadK1Members has just filled.
		/// </summary>
		public bool PreLaunch(ClubManager _clubManager) {
			// Adding the manager to components means it is disposed together with this form.
			components.Add(this.clubManager = _clubManager);
			club = clubManager.CurrentClub;
			club.ConvertNoncommnIncomeToDividends(2008);

			// On failure the method returns before any setting is read or any other dialog is
			// shown.
			if(!ActivateProduct(club))
				return false;

			// The setting defaults to true, so the warning shows on first use.
			bool showPAWarning = club.GetNodeBool(Config.RegistryKey, "pa_ShowDraftWarning", true);
			// The draft warning can only appear for draft PA forms. The user's "show again" choice
			// is saved back for the next run.
			if(!PDFGenerator.IsDraftPA)
				showPAWarning = false;

			if(showPAWarning) {
				using(DraftWarning dw = new DraftWarning())
				{dw.ShowDialog(this); showPAWarning = dw.ShowDraftWarning;}
			}
			club.SetNode(Config.RegistryKey, "pa_ShowDraftWarning", showPAWarning);

			// This reminder appears on every launch that gets past activation, before any figures
			// are computed.
			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");

			// The short-year question is asked only when the club is dissolved in the year after
			// TaxYear. Otherwise calculateShortYearReturn stays false.
			if(ReportTaxPrinter2008.ClubDissolvedNextYear(club))
				calculateShortYearReturn = MessageBox.Show("Your club has been dissolved in " + (Config.TaxYear+1) + ".  Would you like to use this software to calculate a " + (Config.TaxYear+1) + " final return using " + Config.TaxYear + " tax forms?  \n\r\n\rClick 'No' if you need to calculate a " + Config.TaxYear + " return.", "Short-year final return", MessageBoxButtons.YesNo) == DialogResult.Yes;

			// Earnings are distributed only for a regular-year return. A failed distribution
			// aborts the launch with false.
			if(!calculateShortYearReturn)
				using(DistributeEarnings de = new DistributeEarnings(club, Config.TaxYear))
				if(!de.Distribute())
				return false;

			LoadSchBSettings();
			LoadK1Members();

			ArrayList members = club.loadAllMembers();
			// Walk backwards so removing items does not shift the indexes still to be visited.
			// This limits the residency dialog to members who received distributions in the
			// window.
			for(int i=members.Count-1; i>=0; i--) {
				Member member = (Member) members[i];
				if(!memberID.Contains(member.ID))
					members.Remove(member);
			}

			// The dialog is shown modally and disposed straight after, whether or not OK was
			// pressed.
			SelectResidents select = new SelectResidents(members, "PA"); 
			if(select.ShowDialog() == DialogResult.OK) {
				// If the dialog is cancelled, residents stays as the empty table it was
				// initialised with.
				residents = select.residents;
			} select.Dispose();


			return true;
		}

		private void QuitButton_Click(object sender, System.EventArgs e) {
			// Closes without saving. Answers are persisted only when Finish runs.
			Close();
		}

		private void NextButton_Click(object sender, System.EventArgs e) {
			CurrentStep += 1;
		}

		private void BackButton_Click(object sender, System.EventArgs e) {
			CurrentStep -= 1;
		}

		/// <summary>
		/// The form stays open afterwards, so the user can go back, change answers and press Finish
		/// again. Each run rebuilds the report from the current control values.
		/// </summary>
		private void FinishButton_Click(object sender, System.EventArgs e) {

			// Answers are saved before calculating, so they persist even if the calculation or PDF
			// step throws.
			SaveSchBSettings();
			// A new report object is built on each click, using the short-year choice made in
			// PreLaunch.
			ReportTaxPrinter2008 report = new ReportTaxPrinter2008(club, calculateShortYearReturn);

			// These starting values are replaced, because CalculateReportPA assigns both through
			// out parameters.
			ReportTaxPrinter2008.C1065PA pa = new ReportTaxPrinter2008.C1065PA();
			ArrayList k1 = new ArrayList();

			// The partnership type is passed as 1 for a general partnership and 2 for an LLC.
			report.CalculateReportPA(
				club.Name,
				club.EIN,
				street.Text,
				city.Text,
				state.Text,
				zip.Text,
				startDate.Value,
				c1_1.Checked?1:2,
				AccountPA.Text,
				chbAmended.Checked,
				chbFinal.Checked,
				chbInitial.Checked,
				chbAddressChange.Checked,
				interest_us.Text,
				interest_pa.Text,
				dividend_us.Text,
				dividend_pa.Text,
				gains.Text,
				c2.Checked,
				c3.Checked,
				c4.Checked,
				c5.Checked,
				c6.Checked,
				c7.Checked,
				c8.Checked,
				c9.Checked,
				c10.Checked,
				c11.Checked,
				new Hashtable(),
				residents,
				out pa, 
				out k1
				);

			PDFGenerator pdf = new PDFGenerator(club);
			// GeneratePA writes the whole PDF into this in-memory buffer. It reaches disk only
			// after generation returns.
			ByteArrayOutputStream os = new ByteArrayOutputStream();

			ArrayList printableMembers = new ArrayList();
			// SelectedIndices are positions in lstMember, and they map onto memberID because
			// LoadK1Members fills both lists in the same order.
			foreach(int index in lstMember.SelectedIndices)
				printableMembers.Add((int)memberID[index]);
			// Drop the print flag for every K-1 whose member is not selected in the list. Members
			// in k1 that never appeared in the list also end up unprinted.
			for(int i = k1.Count-1; i>=0; i--) {
				ReportTaxPrinter2008.CK1_PA member =(ReportTaxPrinter2008.CK1_PA)k1[i];
				bool select = false;
				// This is a linear scan per K-1. For example, with members 5 and 9 selected, a K-1
				// with memId 7 finds no match and gets print set to false.
				foreach(int id in printableMembers)
					if(member.memId == id) { select = true; break; }
				// The flag is only ever cleared here, so selected members keep whatever print
				// value CalculateReportPA gave them.
				if(!select) member.print = false;
			}
			// Passing null for pa leaves out the main return and its schedules, so only K-1s are
			// generated.
			pdf.GeneratePA(chbSchK.Checked? pa : null, k1, ref os);

			// The relative path writes into the current working directory and overwrites the
			// previous output each time.
			string file = @"final_pa.pdf";
			java.io.FileOutputStream outputStream = new java.io.FileOutputStream(file);
			outputStream.write(os.toByteArray());
			outputStream.flush();
			outputStream.close();
			// Process.Start may return null when an already running viewer takes the file.
			// Otherwise the form blocks until the viewer exits.
			using(Process proc = Process.Start(file)) if(proc != null) proc.WaitForExit();
		}

		/// <summary>
		/// Writes the inputs of pages 1 to 3 under Config.RegistryKey. The key names must match
		/// LoadSchBSettings exactly or the answers will not come back. Only c1_1 is stored for the
		/// partnership pair. The start date is stored as a short date string and read back with
		/// GetNodeDateTime. The page-4 selection is not stored, so it resets on each launch.
		/// </summary>
		private void SaveSchBSettings() {
			club.SetNode(Config.RegistryKey, "pa_street", street.Text);
			club.SetNode(Config.RegistryKey, "pa_city", city.Text);
			club.SetNode(Config.RegistryKey, "pa_state", state.Text);
			club.SetNode(Config.RegistryKey, "pa_zip", zip.Text);
			club.SetNode(Config.RegistryKey, "pa_startDate", startDate.Value.ToShortDateString());
			club.SetNode(Config.RegistryKey, "pa_amended", chbAmended.Checked);
			club.SetNode(Config.RegistryKey, "pa_addresschange", chbAddressChange.Checked);
			club.SetNode(Config.RegistryKey, "pa_final", chbFinal.Checked);
			club.SetNode(Config.RegistryKey, "pa_initial", chbInitial.Checked);

			club.SetNode(Config.RegistryKey, "pa_c1", c1_1.Checked);
			club.SetNode(Config.RegistryKey, "pa_c2", c2.Checked);
			club.SetNode(Config.RegistryKey, "pa_c3", c3.Checked);
			club.SetNode(Config.RegistryKey, "pa_c4", c4.Checked);
			club.SetNode(Config.RegistryKey, "pa_c5", c5.Checked);
			club.SetNode(Config.RegistryKey, "pa_c6", c6.Checked);
			club.SetNode(Config.RegistryKey, "pa_c7", c7.Checked);
			club.SetNode(Config.RegistryKey, "pa_c8", c8.Checked);
			club.SetNode(Config.RegistryKey, "pa_c9", c9.Checked);
			club.SetNode(Config.RegistryKey, "pa_c10", c10.Checked);
			club.SetNode(Config.RegistryKey, "pa_c11", c11.Checked);

			club.SetNode(Config.RegistryKey, "pa_account", AccountPA.Text);


			club.SetNode(Config.RegistryKey, "pa_interest_us", interest_us.Text);
			club.SetNode(Config.RegistryKey, "pa_interest_pa", interest_pa.Text);
			club.SetNode(Config.RegistryKey, "pa_dividend_us", dividend_us.Text);
			club.SetNode(Config.RegistryKey, "pa_dividend_pa", dividend_pa.Text);
			club.SetNode(Config.RegistryKey, "pa_gain", gains.Text);
		}

		/// <summary>
		/// Each control's current value is the default, so a missing key leaves the designer value
		/// in place: empty text, unchecked boxes and c1_1 checked.
		/// </summary>
		private void LoadSchBSettings() {
			street.Text = club.GetNodeString(Config.RegistryKey, "pa_street", street.Text);
			city.Text = club.GetNodeString(Config.RegistryKey, "pa_city", city.Text);
			state.Text = club.GetNodeString(Config.RegistryKey, "pa_state", state.Text);
			zip.Text = club.GetNodeString(Config.RegistryKey, "pa_zip", zip.Text);
			startDate.Value = club.GetNodeDateTime(Config.RegistryKey, "pa_startDate", startDate.Value);
			chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "pa_amended", chbAmended.Checked);
			chbAddressChange.Checked = club.GetNodeBool(Config.RegistryKey, "pa_addresschange", chbAddressChange.Checked);
			chbFinal.Checked = club.GetNodeBool(Config.RegistryKey, "pa_final", chbFinal.Checked);
			chbInitial.Checked = club.GetNodeBool(Config.RegistryKey, "pa_initial", chbInitial.Checked);

			interest_pa.Text = club.GetNodeString(Config.RegistryKey, "pa_interest_pa", interest_pa.Text);
			dividend_pa.Text = club.GetNodeString(Config.RegistryKey, "pa_dividend_pa", dividend_pa.Text);
			interest_us.Text = club.GetNodeString(Config.RegistryKey, "pa_interest_us", interest_us.Text);
			dividend_us.Text = club.GetNodeString(Config.RegistryKey, "pa_dividend_us", dividend_us.Text);
			gains.Text = club.GetNodeString(Config.RegistryKey, "pa_gain", gains.Text);

			AccountPA.Text = club.GetNodeString(Config.RegistryKey, "pa_account", AccountPA.Text);
			
			c1_1.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c1", c1_1.Checked);
			// Only pa_c1 is stored, so the LLC radio button is set as its complement to keep the
			// pair consistent.
			c1_2.Checked = !c1_1.Checked;
			c2.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c2", c2.Checked);
			c3.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c3", c3.Checked);
			c4.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c4", c4.Checked);
			c5.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c5", c5.Checked);
			c6.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c6", c6.Checked);
			c7.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c7", c7.Checked);
			c8.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c8", c8.Checked);
			c9.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c9", c9.Checked);
			c10.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c10", c10.Checked);
			c11.Checked = club.GetNodeBool(Config.RegistryKey, "pa_c11", c11.Checked);

			// When the club has a first transaction date, it replaces the start date that was just
			// loaded from settings.
			DateTime d = DateTime.Now;
			// d starts as the current time but is used only when FirstTransactionDate returns
			// true, with the found date returned through the ref argument.
			if(AccountingBusinessLogic.FirstTransactionDate(club, ref d)) startDate.Value = d;
		}

		/// <summary>
		/// Lists the members who have a distribution row in the tax-year window, sorted by last
		/// name and then first name. Each row adds one line to lstMember and one ID to memberID at
		/// the same position.
		/// </summary>
		private void LoadK1Members() {
			OleDbDataSource db = club.DB;
			// db.Prefix goes in front of both table names. The inner join keeps only distributions
			// whose member has a profile row in the same club.
			IDbCommand cmd = db.Cmd(" SELECT DISTINCT cdm_member     as MemberID," +
				" dmp_tax_id     as SSN," +
				" dmp_first_name as FirstName," +
				" dmp_last_name  as LastName" +
				" FROM "+db.Prefix+"ICA_DISTRIBUTION_TO_MEMBER AS D" +
				" INNER JOIN "+db.Prefix+"DCA_MEMBER_PROFILE AS MP" +
				" ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) " +
				" WHERE cdm_club=@club AND" +
				"       cdm_date>@start_date AND" +
				"       cdm_date<=@end_date " +
				" ORDER BY dmp_last_name, dmp_first_name"
				);

			db.Param(cmd, "@club", club.ID);
			// The distribution window is after Jan 1 of the start year, up to and including Jan 1
			// of the next year. For example, with TaxYear 2008 it is (2008-01-01, 2009-01-01]. A
			// short-year return shifts it to (2009-01-01, 2010-01-01].
			db.Param(cmd, "@start_date", new DateTime(Config.TaxYear + (calculateShortYearReturn?1:0), 1, 1));
			db.Param(cmd, "@end_date", new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn?1:0), 1, 1));
			// Clearing memberID keeps it aligned with lstMember when the list is filled.
			memberID.Clear();

			using(IDataReader rdr = cmd.ExecuteReader()) {
				while(rdr.Read()) {
					string ssn = rdr["SSN"].ToString();
					// A placeholder keeps the list line readable for members with no tax ID.
					if(ssn == "") ssn = "No Tax ID Entered";
					// The cast requires the column to come back as a 32-bit integer. The ID goes
					// in at the same index as the list line added next.
					memberID.Add((int)rdr["MemberID"]);
					lstMember.Items.Add(rdr["FirstName"].ToString() + " " + rdr["LastName"].ToString() + " | " + ssn);
				}
			}

			// Every member starts selected, so by default all K-1s are produced.
			for(int i=0; i<lstMember.Items.Count; i++)
				lstMember.SetSelected(i, true);
		}

		private void ClearAllButton_Click(object sender, System.EventArgs e) {
			// This raises SelectedIndexChanged, so setBlinker runs. On page 4 it disables Finish
			// unless chbSchK is checked.
			lstMember.ClearSelected();
		}

		private void SelectAllButton_Click(object sender, System.EventArgs e) {
			// Each SetSelected call raises SelectedIndexChanged, so setBlinker runs once per item
			// and the last run sees the full selection.
			for(int i=0; i<lstMember.Items.Count; i++)
				lstMember.SetSelected(i, true);
		}

		/// <summary>
		/// decMask adds 1 when the main form is checked, 2 when every member is selected, and 1
		/// when only some are. Form plus all members gives 3, shown as "Complete". Form plus some
		/// members gives 2, and form alone gives 1, both shown as "Partial". Nothing selected gives
		/// 0, shown as "Empty".
		/// </summary>
		private void setBlinker() {
			int decMask = 0;
			if(chbSchK.Checked) decMask++;
			// With an empty member list both counts are 0, so this branch still adds 2. The form
			// checked then gives 3 (Complete), and the form unchecked gives 2 (Partial), which
			// leaves Finish enabled.
			if(lstMember.SelectedIndices.Count == lstMember.Items.Count)
				decMask += 2;
			else if(lstMember.SelectedIndices.Count > 0)
				decMask++;

			if(decMask == 3)
				blinker.Text = "Complete";
			else if(decMask > 0)
				blinker.Text = "Partial";
			else 
				blinker.Text = "Empty";

			// Finish stays disabled while nothing is selected, but only on the last step. On the
			// other steps the CurrentStep setter controls the buttons.
			if(CurrentStep == 4)
				FinishButton.Enabled = decMask > 0;
		}

		/// <summary>
		/// Both the form checkbox and the member list share this handler, so either change
		/// refreshes the status text and the Finish button.
		/// </summary>
		private void CheckedChanged(object sender, System.EventArgs e) {
			setBlinker();
		}

		private void HlpButton_Click(object sender, System.EventArgs e) {
			// The help address opens through the shell's default handler. The returned process is
			// not kept or waited on.
			ProcessStartInfo ps = new ProcessStartInfo(@"http://www.taxhelp.example/taxes/2008_pa.html");
			Process.Start(ps);
		}
	}
}
