/*
 * Runs a four-step Windows Forms wizard that collects address and return answers for a club's
 * state partnership return and produces a PDF of it. PreLaunch runs first. It activates the
 * product, handles the draft warning, asks about a short-year return and distributes earnings. It
 * then loads the members who received distributions in the tax-year window, lets the user mark
 * residents and restores the saved answers. Back and Next move through the four stacked groups via
 * CurrentStep, and Finish stores the answers with the club, computes the return from the fields
 * and resident table, writes the PDF and opens it.
 */
namespace JalmeTro.ClubAccounting.TaxPrinter2008State
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using JalmeTro.Data;
	using JalmeTro.ClubAccounting.Desktop;
	using JalmeTro.ClubAccounting.TaxPrinter2008StatePDF;

	/// <summary>
	/// Four-step wizard for the club's Georgia partnership return. PreLaunch must succeed before
	/// the form is shown, because it loads the club, the partner list and the saved answers.
	/// </summary>
	public class StateGA : StateBase
	{
		/// <summary>
		/// Disposed in Dispose, and PreLaunch adds the club manager to it, so the manager's
		/// lifetime is tied to this form.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private ClubManager clubManager = null;
		private DesktopClub club = null;
		private System.Windows.Forms.GroupBox Group1;
		private System.Windows.Forms.Button BackButton;
		private System.Windows.Forms.Button NextButton;
		private System.Windows.Forms.Button FinishButton;
		private System.Windows.Forms.Button QuitButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Backing field for CurrentStep. Once set through the property it always holds 1 to 4.
		/// </summary>
		private int currentStep = 1;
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
		private System.Windows.Forms.CheckBox c1;
		/// <summary>
		/// Set only in PreLaunch, when the club is dissolved the next year and the user answers
		/// Yes. It shifts the query window in LoadK1Members and is passed to the report on Finish.
		/// </summary>
		private bool calculateShortYearReturn;
		private System.Windows.Forms.CheckBox c2;
		private System.Windows.Forms.TextBox state;
		private System.Windows.Forms.TextBox countycode;
		private System.Windows.Forms.TextBox county;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.TextBox old_address;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.TextBox c4_text;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox c3_text;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox books;
		private System.Windows.Forms.TextBox telephone;
		private System.Windows.Forms.Button HlpButton;
		/// <summary>
		/// IDs of members with a distribution in the query window, filled by LoadK1Members. It
		/// filters the resident dialog's list and supplies the recipient count for c2.
		/// </summary>
		private ArrayList memberID = new ArrayList();
		/// <summary>
		/// Stays empty unless the resident dialog returns OK. It is passed to the report and
		/// compared by count with memberID.
		/// </summary>
		private Hashtable residents = new Hashtable();

		public StateGA()
		{
			//
			// Required for Windows Form Designer support
			//
			components = new System.ComponentModel.Container();
			// Must run before the sizing lines below, because they read the designer positions of
			// Group1 and BackButton.
			InitializeComponent();

			// The form is sized from Group1 alone. With the designer values, Width = 446 + 7*2 =
			// 460 and Height = 319 + 14 + 28 + (333 - 326)*2 + 30 = 405.
			this.Width = Group1.Width + Group1.Left * 2;
			this.Height = Group1.Height + Group1.Top * 2 + BackButton.Height + (BackButton.Top - Group1.Bottom) * 2 + 30;

			// The designer lays the four groups out in a 2x2 grid. Here they are stacked on
			// Group1's spot so only the visible one shows.
			Group2.Top = Group3.Top = Group4.Top = Group1.Top;
			Group2.Left = Group3.Left = Group4.Left = Group1.Left;

			// Going through the property rather than the field applies the visibility and button
			// states for step 1.
			CurrentStep = 1;

			SetVersion();
		}

		/// <summary>
		/// Clamps the step to 1..4, hides every group and then shows one. Back is disabled on step
		/// 1, Next on step 4, and Finish is enabled only on step 4.
		/// </summary>
		private int CurrentStep
		{
			get
			{
				return this.currentStep;
			}
			set
			{
				// Out-of-range values are clamped, so 0 from Back on step 1 becomes 1 and 5
				// becomes 4.
				currentStep = value;
				if (currentStep < 1)
					currentStep = 1;
				else if (currentStep > 4)
					currentStep = 4;

				// Everything is reset first, so each case only turns on what differs from the
				// default.
				Group1.Visible
					= Group2.Visible
					= Group3.Visible
					= Group4.Visible
					= false;
				BackButton.Enabled
					= NextButton.Enabled
					= true;
				// On step 4 Finish is enabled here without looking at chbSchK. setBlinker applies
				// that check only when the checkbox changes.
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
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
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
		private void InitializeComponent()
		{
			this.Group1 = new System.Windows.Forms.GroupBox();
			this.label18 = new System.Windows.Forms.Label();
			this.old_address = new System.Windows.Forms.TextBox();
			this.countycode = new System.Windows.Forms.TextBox();
			this.county = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.state = new System.Windows.Forms.TextBox();
			this.zip = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.chbAmended = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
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
			this.c4_text = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.c3_text = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.c1 = new System.Windows.Forms.CheckBox();
			this.c2 = new System.Windows.Forms.CheckBox();
			this.Group3 = new System.Windows.Forms.GroupBox();
			this.telephone = new System.Windows.Forms.TextBox();
			this.books = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.Group4 = new System.Windows.Forms.GroupBox();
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
			this.Group1.Controls.Add(this.label18);
			this.Group1.Controls.Add(this.old_address);
			this.Group1.Controls.Add(this.countycode);
			this.Group1.Controls.Add(this.county);
			this.Group1.Controls.Add(this.label12);
			this.Group1.Controls.Add(this.label17);
			this.Group1.Controls.Add(this.state);
			this.Group1.Controls.Add(this.zip);
			this.Group1.Controls.Add(this.label14);
			this.Group1.Controls.Add(this.chbAmended);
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
			// label18
			// 
			this.label18.Location = new System.Drawing.Point(27, 215);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(366, 20);
			this.label18.TabIndex = 27;
			this.label18.Text = "If this is a new address,  enter the old address in the space below.";
			// 
			// old_address
			// 
			this.old_address.Location = new System.Drawing.Point(33, 243);
			this.old_address.Name = "old_address";
			this.old_address.Size = new System.Drawing.Size(320, 20);
			this.old_address.TabIndex = 6;
			this.old_address.Text = "";
			// 
			// countycode
			// 
			this.countycode.Location = new System.Drawing.Point(33, 180);
			this.countycode.Name = "countycode";
			this.countycode.Size = new System.Drawing.Size(84, 20);
			this.countycode.TabIndex = 4;
			this.countycode.Text = "";
			// 
			// county
			// 
			this.county.Location = new System.Drawing.Point(253, 180);
			this.county.Name = "county";
			this.county.Size = new System.Drawing.Size(84, 20);
			this.county.TabIndex = 5;
			this.county.Text = "";
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(247, 166);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(106, 14);
			this.label12.TabIndex = 23;
			this.label12.Text = "County:";
			// 
			// label17
			// 
			this.label17.Location = new System.Drawing.Point(27, 166);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(153, 14);
			this.label17.TabIndex = 22;
			this.label17.Text = "County Code No. (see help):";
			// 
			// state
			// 
			this.state.Location = new System.Drawing.Point(33, 139);
			this.state.Name = "state";
			this.state.Size = new System.Drawing.Size(84, 20);
			this.state.TabIndex = 2;
			this.state.Text = "";
			// 
			// zip
			// 
			this.zip.Location = new System.Drawing.Point(253, 139);
			this.zip.Name = "zip";
			this.zip.Size = new System.Drawing.Size(84, 20);
			this.zip.TabIndex = 3;
			this.zip.Text = "";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(247, 125);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(106, 14);
			this.label14.TabIndex = 18;
			this.label14.Text = "Zip code:";
			// 
			// chbAmended
			// 
			this.chbAmended.Location = new System.Drawing.Point(20, 284);
			this.chbAmended.Name = "chbAmended";
			this.chbAmended.Size = new System.Drawing.Size(293, 21);
			this.chbAmended.TabIndex = 7;
			this.chbAmended.Text = "Check this box if you are filing an amended return.";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(27, 125);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(113, 14);
			this.label4.TabIndex = 5;
			this.label4.Text = "State:";
			// 
			// city
			// 
			this.city.Location = new System.Drawing.Point(33, 97);
			this.city.Name = "city";
			this.city.Size = new System.Drawing.Size(320, 20);
			this.city.TabIndex = 1;
			this.city.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(27, 83);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(226, 14);
			this.label3.TabIndex = 3;
			this.label3.Text = "City or Town:";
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
			this.label2.Location = new System.Drawing.Point(27, 42);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(226, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Number and Street:";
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
			this.Group2.Controls.Add(this.c4_text);
			this.Group2.Controls.Add(this.label10);
			this.Group2.Controls.Add(this.c3_text);
			this.Group2.Controls.Add(this.label9);
			this.Group2.Controls.Add(this.c1);
			this.Group2.Controls.Add(this.c2);
			this.Group2.Location = new System.Drawing.Point(460, 7);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(447, 319);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// c4_text
			// 
			this.c4_text.Location = new System.Drawing.Point(27, 263);
			this.c4_text.Name = "c4_text";
			this.c4_text.Size = new System.Drawing.Size(140, 20);
			this.c4_text.TabIndex = 3;
			this.c4_text.Text = "";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(27, 236);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(393, 14);
			this.label10.TabIndex = 15;
			this.label10.Text = "Interest on obligations of United States:";
			// 
			// c3_text
			// 
			this.c3_text.Location = new System.Drawing.Point(27, 187);
			this.c3_text.Name = "c3_text";
			this.c3_text.Size = new System.Drawing.Size(140, 20);
			this.c3_text.TabIndex = 2;
			this.c3_text.Text = "";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(27, 153);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(393, 27);
			this.label9.TabIndex = 13;
			this.label9.Text = "State and municipal bond interest other than Georgia or political subdivision the" +
				"reof:";
			// 
			// c1
			// 
			this.c1.Location = new System.Drawing.Point(20, 35);
			this.c1.Name = "c1";
			this.c1.Size = new System.Drawing.Size(413, 27);
			this.c1.TabIndex = 0;
			this.c1.Text = "1. Is this the partnership\'s final return?";
			// 
			// c2
			// 
			this.c2.Location = new System.Drawing.Point(20, 90);
			this.c2.Name = "c2";
			this.c2.Size = new System.Drawing.Size(413, 28);
			this.c2.TabIndex = 1;
			this.c2.Text = "2. Do you have Non-Resident Partners?";
			// 
			// Group3
			// 
			this.Group3.Controls.Add(this.telephone);
			this.Group3.Controls.Add(this.books);
			this.Group3.Controls.Add(this.label8);
			this.Group3.Controls.Add(this.label7);
			this.Group3.Location = new System.Drawing.Point(7, 333);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(446, 319);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
			// 
			// telephone
			// 
			this.telephone.Location = new System.Drawing.Point(33, 166);
			this.telephone.Name = "telephone";
			this.telephone.Size = new System.Drawing.Size(320, 20);
			this.telephone.TabIndex = 1;
			this.telephone.Text = "";
			// 
			// books
			// 
			this.books.Location = new System.Drawing.Point(33, 90);
			this.books.Name = "books";
			this.books.Size = new System.Drawing.Size(320, 20);
			this.books.TabIndex = 0;
			this.books.Text = "";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(27, 139);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(306, 20);
			this.label8.TabIndex = 2;
			this.label8.Text = "Telephone Number";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(27, 62);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(366, 20);
			this.label7.TabIndex = 0;
			this.label7.Text = "Location of Books for Audit - City, State:";
			// 
			// Group4
			// 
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
			// chbSchK
			// 
			this.chbSchK.Checked = true;
			this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbSchK.Location = new System.Drawing.Point(140, 76);
			this.chbSchK.Name = "chbSchK";
			this.chbSchK.Size = new System.Drawing.Size(193, 21);
			this.chbSchK.TabIndex = 3;
			this.chbSchK.Text = "Form 700 (club return overview)";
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
			// StateGA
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
			this.Name = "StateGA";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Georgia Tax Printer 2008";
			this.Group1.ResumeLayout(false);
			this.Group2.ResumeLayout(false);
			this.Group3.ResumeLayout(false);
			this.Group4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Returns false, leaving the form unshown, when activation or earnings distribution fails,
		/// and true otherwise.
		/// </summary>
		public bool PreLaunch(ClubManager _clubManager)
		{
			// Adding the manager to components means it is disposed together with this form.
			this.components.Add(clubManager = _clubManager);
			this.club = clubManager.CurrentClub;
			// The year is passed as a literal 2008 here, not taken from Config.TaxYear.
			this.club.ConvertNoncommnIncomeToDividends(2008);

			if(!ActivateProduct(this.club))
				return false;

			//***** draft warning
			bool showDraftWarning = club.GetNodeBool( Config.RegistryKey, "ga_ShowDraftWarning", true );
			// When IsDraftGA is off, the warning is skipped and the stored flag is overwritten
			// with false.
			if( !JalmeTro.ClubAccounting.TaxPrinter2008StatePDF.PDFGenerator.IsDraftGA )
				showDraftWarning = false;
			if( showDraftWarning )
			{
				using( DraftWarning dlg = new DraftWarning() )
				{
					dlg.ShowDialog( this );
					showDraftWarning = dlg.ShowDraftWarning;
				}
			}
			// Saves the choice made in the dialog, so the warning stays off on later launches once
			// declined.
			club.SetNode( Config.RegistryKey, "ga_ShowDraftWarning", showDraftWarning );

			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");

			if (ReportTaxPrinter2008.ClubDissolvedNextYear(club))
			{
				// For TaxYear 2008 the prompt offers a 2009 final return on 2008 forms, and No
				// keeps the normal 2008 return.
				calculateShortYearReturn = MessageBox.Show(
					"Your club has been dissolved in " + (Config.TaxYear + 1) +
					".  Would you like to use this software to calculate a " + (Config.TaxYear + 1) +
					" final return using " + Config.TaxYear + " tax forms?  " +
					"\n\r\n\rClick 'No' if you need to calculate a " + Config.TaxYear + " return.",
					"Short-year final return", MessageBoxButtons.YesNo) == DialogResult.Yes;
			}

			// Short-year returns skip the earnings distribution. If distribution fails, the launch
			// is aborted.
			if (!calculateShortYearReturn)
			{
				using (DistributeEarnings de = new DistributeEarnings(club, Config.TaxYear))
				{
					if (!de.Distribute())
						return false;
				}
			}

			// This must run after calculateShortYearReturn is set, because it picks the date
			// window from it.
			LoadK1Members();
			// Starts from every club member and keeps only those LoadK1Members found.
			ArrayList members = club.loadAllMembers();
			// Walks backwards so that removing an entry doesn't skip the next one. Members with no
			// distribution in the window are dropped.
			for (int i = members.Count - 1; i >= 0; i--)
			{
				Member mem = (Member)members[i];
				if (!memberID.Contains(mem.ID))
					members.Remove(mem);
			}

			// The resident dialog is given only the distribution recipients, so residents can't
			// name a member outside memberID.
			using (SelectResidents SR = new SelectResidents(members, "GA"))
			{
				// If the dialog is cancelled, residents stays as an empty table.
				if (SR.ShowDialog() == DialogResult.OK)
					residents = SR.residents;
			}

			// This must come after residents and memberID are filled, because it derives c2 from
			// their counts.
			LoadSchBSettings();
			return true;
		}

		void LoadK1Members()
		{
		    // Selects each member once, thanks to DISTINCT, who had any distribution row for this
		    // club in the window. The join to the profile adds name and tax ID, rows are ordered
		    // by last then first name, and only MemberID is read back.
		    OleDbDataSource cdb = club.DB;
			System.Data.IDbCommand cmd = cdb.Cmd(
				" SELECT DISTINCT cdm_member     as MemberID, " +
				"                 dmp_tax_id     as SSN, " +
				"                 dmp_first_name as FirstName, " +
				"                 dmp_last_name  as LastName" +
                " FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D INNER JOIN " + club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP ON " +
					"(D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) " +
				" WHERE cdm_club=@club AND " +
				"       cdm_date>@start_date AND " +
				"       cdm_date<=@end_date " +
				" ORDER BY dmp_last_name, dmp_first_name" );
			club.DB.Param(cmd, "@club", club.ID);
			// The window excludes the start date and includes the end date. For TaxYear 2008 that
			// is 2008-01-01 < date <= 2009-01-01. A short-year return shifts both dates one year
			// later.
			club.DB.Param(cmd, "@start_date", new DateTime(Config.TaxYear + (calculateShortYearReturn ? 1 : 0), 1, 1));
			club.DB.Param(cmd, "@end_date", new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn ? 1 : 0), 1, 1));
            // Cleared so that a repeated call doesn't add IDs twice.
            memberID.Clear();
			using (System.Data.IDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
					memberID.Add((int)reader[ "MemberID" ]);
			}
		}

		private void QuitButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void NextButton_Click(object sender, System.EventArgs e)
		{
			// The property clamps, so Next can't go past step 4.
			CurrentStep++;
		}

		private void BackButton_Click(object sender, System.EventArgs e)
		{
			// The property clamps, so Back can't go below step 1.
			CurrentStep--;
		}

		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			// Answers are saved before anything else, even when no form is selected.
			SaveSchBSettings();

			// With the form box cleared, nothing is generated, and in neither case does Finish
			// close the wizard.
			if (chbSchK.Checked)
			{
				ReportTaxPrinter2008 rtp = new ReportTaxPrinter2008(club, calculateShortYearReturn);
				ReportTaxPrinter2008.C700GA year;
				ArrayList k1;

				// Fills year and k1 from the typed fields, the resident table and an empty second
				// table. The arguments are positional, so their order must match the method's
				// parameters.
				rtp.CalculateReportGA(
					club.Name,
					club.EIN,
					street.Text,
					city.Text,
					state.Text,
					zip.Text,
					countycode.Text,
					county.Text,
					old_address.Text,
					c1.Checked,
					c2.Checked,
					c3_text.Text,
					c4_text.Text,
					books.Text,
					telephone.Text,
					chbAmended.Checked,
					residents,
					new Hashtable(),
					out year,
					out k1);

				// GenerateGA writes into baos, and its bytes are then copied to the file in one
				// write.
				PDFGenerator pdf = new PDFGenerator(club);
				// The PDF is built in memory and then written to a relative path in the current
				// directory, replacing any earlier file.
				java.io.ByteArrayOutputStream baos = new java.io.ByteArrayOutputStream();
				pdf.GenerateGA(year, k1, ref baos);
				string filename = "final_ga.pdf";
				java.io.FileOutputStream fos = new java.io.FileOutputStream(filename);
				fos.write(baos.toByteArray());
				fos.flush();
				fos.close();

				// Opens the file with its associated program and blocks this form until that
				// process exits. Start can return null, in which case nothing waits.
				System.Diagnostics.Process process = System.Diagnostics.Process.Start(filename);
				if (process != null)
					process.WaitForExit();
			}
		}

		/// <summary>
		/// Each answer is stored under a ga_ key. LoadSchBSettings reads the same keys, so a key
		/// renamed in one method must be renamed in the other.
		/// </summary>
		private void SaveSchBSettings()
		{
			club.SetNode( Config.RegistryKey, "ga_street", street.Text );
			club.SetNode( Config.RegistryKey, "ga_city", city.Text );
			club.SetNode( Config.RegistryKey, "ga_state", state.Text );
			club.SetNode( Config.RegistryKey, "ga_zip", zip.Text );
			club.SetNode( Config.RegistryKey, "ga_county", county.Text );
			club.SetNode( Config.RegistryKey, "ga_countycode", countycode.Text );
			club.SetNode( Config.RegistryKey, "ga_old_address", old_address.Text);
			club.SetNode( Config.RegistryKey, "ga_amended", chbAmended.Checked );
			club.SetNode( Config.RegistryKey, "ga_c1", c1.Checked );
			club.SetNode( Config.RegistryKey, "ga_c2", c2.Checked );
			club.SetNode( Config.RegistryKey, "ga_c3_text", c3_text.Text );
			club.SetNode( Config.RegistryKey, "ga_c4_text", c4_text.Text );
			club.SetNode( Config.RegistryKey, "ga_books", books.Text );
			club.SetNode( Config.RegistryKey, "ga_telephone", telephone.Text );
		}

		private void LoadSchBSettings()
		{
			// Each control's current value is the default. A missing key therefore leaves the
			// designer value, which is empty text or an unchecked box.
			street.Text = club.GetNodeString( Config.RegistryKey, "ga_street", street.Text );
			city.Text = club.GetNodeString( Config.RegistryKey, "ga_city", city.Text );
			state.Text = club.GetNodeString( Config.RegistryKey, "ga_state", state.Text );
			zip.Text = club.GetNodeString( Config.RegistryKey, "ga_zip", zip.Text );
			county.Text = club.GetNodeString( Config.RegistryKey, "ga_county", county.Text );
			countycode.Text = club.GetNodeString( Config.RegistryKey, "ga_countycode", countycode.Text );
			old_address.Text = club.GetNodeString( Config.RegistryKey, "ga_old_address", old_address.Text );
			chbAmended.Checked = club.GetNodeBool( Config.RegistryKey, "ga_amended", chbAmended.Checked );
			c1.Checked = club.GetNodeBool( Config.RegistryKey, "ga_c1", c1.Checked );
			c2.Checked = club.GetNodeBool( Config.RegistryKey, "ga_c2", c2.Checked );
			c3_text.Text = club.GetNodeString( Config.RegistryKey, "ga_c3_text", c3_text.Text );
			c4_text.Text = club.GetNodeString( Config.RegistryKey, "ga_c4_text", c4_text.Text );
			books.Text = club.GetNodeString( Config.RegistryKey, "ga_books", books.Text );
			telephone.Text = club.GetNodeString( Config.RegistryKey, "ga_telephone", telephone.Text );
			// Overrides the saved c2 answer. It is checked unless every distribution recipient was
			// marked a resident. For example, 5 recipients with 3 residents gives checked. A
			// cancelled selection gives 0 != 5, so it is checked, while 0 recipients with 0
			// residents leaves it unchecked.
			c2.Checked = !(residents.Count == memberID.Count);

		}

		/// <summary>
		/// Only one form can be chosen, so count is 0 or 1. Finish follows it only while on step 4.
		/// </summary>
		private void setBlinker()
		{
			// The counter form leaves room for more checkboxes, but with chbSchK alone the blinker
			// text simply follows that box.
			int count = 0;
			if (chbSchK.Checked) count++;
			if (count == 1)
				blinker.Text = "Complete";
			else
				blinker.Text = "Empty";
			// Reads through the property. Off step 4 only the label changes, and CurrentStep
			// re-enables Finish when step 4 is entered.
			if (CurrentStep == 4)
				FinishButton.Enabled = count > 0;
		}

		/// <summary>
		/// Wired only to chbSchK.CheckedChanged in InitializeComponent.
		/// </summary>
		private void CheckedChanged(object sender, System.EventArgs e)
		{
			this.setBlinker();
		}

		private void HlpButton_Click(object sender, System.EventArgs e)
		{
			// The address is handed to the shell, which opens it with the default handler, and
			// this method doesn't wait for the browser.
			System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2008_ga.html");
			System.Diagnostics.Process.Start(psi);
		}
	}
}
