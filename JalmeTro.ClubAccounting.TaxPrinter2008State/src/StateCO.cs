/*
 * A Windows Forms wizard for a club's Colorado return. The caller runs PreLaunch first. PreLaunch
 * sets the club, checks activation, may ask about a short-year return, distributes earnings, and
 * loads saved entries and the member list; it returns false if the wizard should not be shown. The
 * user then moves between the visible step panels, and the CurrentStep setter keeps panel
 * visibility and button states consistent. Finish saves the entries under the club's settings and,
 * if the form is selected, calculates the return, writes the PDF and opens it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;

using JalmeTro.Data;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.ClubAccounting.TaxPrinter2008StatePDF;
using java.io;

namespace JalmeTro.ClubAccounting.TaxPrinter2008State
{
	#region StateCO

	public class StateCO : StateBase
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Both fields are null until PreLaunch runs, and Finish reads the club, so PreLaunch must
		/// come before the form is shown.
		/// </summary>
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
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox Group2;
		private System.Windows.Forms.GroupBox Group3;
		private System.Windows.Forms.GroupBox Group4;
		private System.Windows.Forms.TextBox ExColoradoGain;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox Line6;
		private System.Windows.Forms.TextBox Line3;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.TextBox city;
		private System.Windows.Forms.TextBox street;
		private System.Windows.Forms.CheckBox chbSchK;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox zip;
		/// <summary>
		/// Set only in PreLaunch. It is read when the member date window is built and when the
		/// report is created on Finish.
		/// </summary>
		private bool calculateShortYearReturn = false;
		private System.Windows.Forms.TextBox state;
		/// <summary>
		/// The backing field for CurrentStep. Write through the property instead, because only the
		/// setter updates group visibility and the buttons.
		/// </summary>
		private int currentStep = 1;
		private System.Windows.Forms.CheckBox chbFinal;
		private System.Windows.Forms.DateTimePicker startDate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button HlpButton;
		private System.Windows.Forms.CheckBox chbAdjustment;
		/// <summary>
		/// Values are clamped to 1..4. All groups are hidden first and then the one for the step is
		/// shown. Back is off on step 1, and Next is off with Finish on at step 4.
		/// </summary>
		private int CurrentStep
		{
			get { return currentStep; }
			set
			{
				currentStep = value;
				if (currentStep < 1)
					currentStep = 1;
				else if (currentStep > 4)
					currentStep = 4;

				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = false;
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
						FinishButton.Enabled = true;
						break;
				}
			}
		}
		
		/// <summary>
		/// Filled with member IDs by LoadK1Members and checked by PreLaunch when it prunes the
		/// member list.
		/// </summary>
		ArrayList memberID = new ArrayList();
		Hashtable residents = new Hashtable();
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.TextBox ColoradoID;
		private System.Windows.Forms.Label label6;

		public StateCO()
		{
			this.components = new System.ComponentModel.Container();
			InitializeComponent();

			// The window is sized to fit Group1 alone, because all four groups are stacked on
			// Group1's spot and only one is visible at a time.
			this.Width  = Group1.Width  + Group1.Left*2;
			// With the designer values, width is 446 + 7*2 = 460, and height is 319 + 14 + 28 +
			// (333 - 326)*2 + 30 = 405.
			this.Height = Group1.Height + Group1.Top*2
				+ BackButton.Height + (BackButton.Top - Group1.Bottom)*2 + 30;

			// The designer lays the groups out in a 2x2 grid. This moves them onto Group1's
			// position so they replace each other in the same space.
			Group2.Top = Group3.Top = Group4.Top = Group1.Top;
			Group2.Left = Group3.Left = Group4.Left = Group1.Left;

			// This is set after the stacking so that only Group1 shows and Back starts disabled.
			this.CurrentStep = 1;
			SetVersion();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Once PreLaunch has added the club manager to components, disposing this form also
			// disposes that manager. The caller should not use it after the form is gone.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
			this.Group1 = new System.Windows.Forms.GroupBox();
			this.ColoradoID = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.chbAdjustment = new System.Windows.Forms.CheckBox();
			this.startDate = new System.Windows.Forms.DateTimePicker();
			this.label5 = new System.Windows.Forms.Label();
			this.state = new System.Windows.Forms.TextBox();
			this.zip = new System.Windows.Forms.TextBox();
			this.chbFinal = new System.Windows.Forms.CheckBox();
			this.label14 = new System.Windows.Forms.Label();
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
			this.Group3 = new System.Windows.Forms.GroupBox();
			this.chbAmended = new System.Windows.Forms.CheckBox();
			this.ExColoradoGain = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.Line6 = new System.Windows.Forms.TextBox();
			this.Line3 = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.Group4 = new System.Windows.Forms.GroupBox();
			this.chbSchK = new System.Windows.Forms.CheckBox();
			this.label15 = new System.Windows.Forms.Label();
			this.blinker = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.HlpButton = new System.Windows.Forms.Button();
			this.Group1.SuspendLayout();
			this.Group3.SuspendLayout();
			this.Group4.SuspendLayout();
			this.SuspendLayout();
			// 
			// Group1
			// 
			this.Group1.Controls.Add(this.ColoradoID);
			this.Group1.Controls.Add(this.label6);
			this.Group1.Controls.Add(this.chbAdjustment);
			this.Group1.Controls.Add(this.startDate);
			this.Group1.Controls.Add(this.label5);
			this.Group1.Controls.Add(this.state);
			this.Group1.Controls.Add(this.zip);
			this.Group1.Controls.Add(this.chbFinal);
			this.Group1.Controls.Add(this.label14);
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
			// ColoradoID
			// 
			this.ColoradoID.Location = new System.Drawing.Point(33, 186);
			this.ColoradoID.Name = "ColoradoID";
			this.ColoradoID.Size = new System.Drawing.Size(84, 20);
			this.ColoradoID.TabIndex = 5;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(27, 172);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(173, 14);
			this.label6.TabIndex = 35;
			this.label6.Text = "Enter Colorado account number:";
			// 
			// chbAdjustment
			// 
			this.chbAdjustment.Location = new System.Drawing.Point(33, 242);
			this.chbAdjustment.Name = "chbAdjustment";
			this.chbAdjustment.Size = new System.Drawing.Size(407, 58);
			this.chbAdjustment.TabIndex = 7;
			this.chbAdjustment.Text = "Please check here only if you are filing this return for the purpose of reporting" +
				" the proper amount of Colorado income tax due. This affects the line 4(a) checkb" +
				"ox.";
			// 
			// startDate
			// 
			this.startDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.startDate.Location = new System.Drawing.Point(240, 139);
			this.startDate.Name = "startDate";
			this.startDate.Size = new System.Drawing.Size(127, 20);
			this.startDate.TabIndex = 4;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(233, 125);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(174, 14);
			this.label5.TabIndex = 32;
			this.label5.Text = "Date business started:";
			// 
			// state
			// 
			this.state.Location = new System.Drawing.Point(240, 97);
			this.state.Name = "state";
			this.state.Size = new System.Drawing.Size(83, 20);
			this.state.TabIndex = 2;
			// 
			// zip
			// 
			this.zip.Location = new System.Drawing.Point(33, 139);
			this.zip.Name = "zip";
			this.zip.Size = new System.Drawing.Size(84, 20);
			this.zip.TabIndex = 3;
			// 
			// chbFinal
			// 
			this.chbFinal.Location = new System.Drawing.Point(33, 217);
			this.chbFinal.Name = "chbFinal";
			this.chbFinal.Size = new System.Drawing.Size(407, 27);
			this.chbFinal.TabIndex = 6;
			this.chbFinal.Text = "Check this box if you are filing a final return.";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(27, 125);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(106, 14);
			this.label14.TabIndex = 18;
			this.label14.Text = "Enter zip code:";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(233, 83);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(114, 14);
			this.label4.TabIndex = 5;
			this.label4.Text = "Enter state:";
			// 
			// city
			// 
			this.city.Location = new System.Drawing.Point(33, 97);
			this.city.Name = "city";
			this.city.Size = new System.Drawing.Size(134, 20);
			this.city.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(27, 83);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(226, 14);
			this.label3.TabIndex = 3;
			this.label3.Text = "Enter city or town:";
			// 
			// street
			// 
			this.street.Location = new System.Drawing.Point(33, 55);
			this.street.Name = "street";
			this.street.Size = new System.Drawing.Size(320, 20);
			this.street.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(27, 42);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(313, 13);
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
			this.Group2.Location = new System.Drawing.Point(460, 7);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(447, 319);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// Group3
			// 
			this.Group3.Controls.Add(this.chbAmended);
			this.Group3.Controls.Add(this.ExColoradoGain);
			this.Group3.Controls.Add(this.label9);
			this.Group3.Controls.Add(this.Line6);
			this.Group3.Controls.Add(this.Line3);
			this.Group3.Controls.Add(this.label8);
			this.Group3.Controls.Add(this.label7);
			this.Group3.Location = new System.Drawing.Point(7, 333);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(446, 319);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
			// 
			// chbAmended
			// 
			this.chbAmended.Location = new System.Drawing.Point(30, 49);
			this.chbAmended.Name = "chbAmended";
			this.chbAmended.Size = new System.Drawing.Size(407, 27);
			this.chbAmended.TabIndex = 7;
			this.chbAmended.Text = "Check this box if you are filing an amended return.";
			// 
			// ExColoradoGain
			// 
			this.ExColoradoGain.Location = new System.Drawing.Point(33, 280);
			this.ExColoradoGain.Name = "ExColoradoGain";
			this.ExColoradoGain.Size = new System.Drawing.Size(100, 20);
			this.ExColoradoGain.TabIndex = 5;
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(31, 241);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(384, 28);
			this.label9.TabIndex = 4;
			this.label9.Text = "Enter excludable Colorado capital gain. Very few clubs will have excludable gains" +
				". See CO FYI Income 15 for details.";
			// 
			// Line6
			// 
			this.Line6.Location = new System.Drawing.Point(33, 201);
			this.Line6.Name = "Line6";
			this.Line6.Size = new System.Drawing.Size(100, 20);
			this.Line6.TabIndex = 3;
			// 
			// Line3
			// 
			this.Line3.Location = new System.Drawing.Point(33, 136);
			this.Line3.Name = "Line3";
			this.Line3.Size = new System.Drawing.Size(100, 20);
			this.Line3.TabIndex = 1;
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(27, 170);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(349, 28);
			this.label8.TabIndex = 2;
			this.label8.Text = "Enter interest/dividends on US Government investments.";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(27, 105);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(366, 28);
			this.label7.TabIndex = 0;
			this.label7.Text = "Enter state and local bond interest/dividends (except Colorado)";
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
			this.chbSchK.Text = "Form 106 (club return overview)";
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
			// StateCO
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1155, 772);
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
			this.Name = "StateCO";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Colorado Tax Printer 2008";
			this.Group1.ResumeLayout(false);
			this.Group1.PerformLayout();
			this.Group3.ResumeLayout(false);
			this.Group3.PerformLayout();
			this.Group4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region -- PreLaunch --
		/// <summary>
		/// Returns false when activation fails or the earnings allocation is cancelled, so the
		/// wizard should not be shown.
		/// </summary>
		public bool PreLaunch(ClubManager _clubManager)
		{
			clubManager = _clubManager; // We keep a copy of the Club Manager.
			// The container disposes the club manager along with this form.
			components.Add(clubManager);
			club = clubManager.CurrentClub; // Keep a copy of the Current Club.

			// Runs for the configured tax year before activation and before earnings are
			// distributed, so the data used by the steps that follow has already been through it.
			club.ConvertNoncommnIncomeToDividends(Config.TaxYear);

			if (! ActivateProduct(club))
				return false;

			// Skip draft warning if pdf software isn't a draft version.
			bool showDraftWarning = club.GetNodeBool(Config.RegistryKey, "co_ShowDraftWarning", true);
			// The warning only appears for draft PDF software. Whatever flag results is written
			// back below.
			if (! PDFGenerator.IsDraftCO)
				showDraftWarning = false;

			#region The draft warning form.
			if (showDraftWarning)
			{
				DraftWarning dw = new DraftWarning();
				try 
				{
					dw.ShowDialog(this);
					showDraftWarning = dw.ShowDraftWarning;
				}
				finally
				{
					dw.Dispose();
				}
			}

			// The flag is stored even when no dialog was shown. With non-draft PDF software this
			// writes false, so a later draft build will not show the warning for this club unless
			// the setting is reset.
			club.SetNode(Config.RegistryKey, "co_ShowDraftWarning", showDraftWarning);
			#endregion

			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");

			#region Check for a short year return.
			if (ReportTaxPrinter2008.ClubDissolvedNextYear(club))
			{
				// Yes means the following year's final return is prepared on this year's forms.
				// This flag also shifts the member query window by one year.
				calculateShortYearReturn = 
					(MessageBox.Show("Your club has been dissolved in " + (Config.TaxYear+1) + 
					".  Would you like to use this software to calculate a " +
					(Config.TaxYear+1) + " final return using " +
					Config.TaxYear + " tax forms?  \n\r\n\rClick 'No' if you need to calculate a " +
					Config.TaxYear + " return.",
					"Short-year final return", MessageBoxButtons.YesNo) == DialogResult.Yes);
			}
			#endregion

			#region Distribute earnings here, if this is not a short year return.
			// Short-year returns skip allocation. Distribute returns false only when the 1099
			// dialog is cancelled.
			if (! calculateShortYearReturn)
			{
				// The using block disposes the distribution helper even on the early return.
				using (DistributeEarnings de = new DistributeEarnings(this.club, Config.TaxYear))
				{
					if (!de.Distribute())
					{
						return false;
					}
				}
			}
			#endregion

			#region Get the "start date".
			// The start date stays at today unless the club has a first transaction date.
			DateTime dt = DateTime.Now;
			// FirstTransactionDate fills dt through ref and returns whether it found one. If it
			// returns false, the picker keeps its designer default and dt is ignored.
			if (AccountingBusinessLogic.FirstTransactionDate(club, ref dt))
				this.startDate.Value = dt;
			#endregion

			// This must run after the start date is set: saved values override the first
			// transaction date, and missing keys keep it.
			LoadSchBSettings();
			// This must run after calculateShortYearReturn is decided, because that flag sets the
			// date window.
			LoadK1Members();

			#region Remove members not included in the return.
			ArrayList members = club.loadAllMembers();
			// The loop walks backwards so removals don't shift indices still to be visited.
			for(int i=members.Count-1; i>=0; i--)
			{
				Member m = (Member)members[i];
				if(!memberID.Contains(m.ID))
					members.Remove(m);
			}
			#endregion

			return true;
		}
		#endregion
		

		#region LoadK1Members
		private void LoadK1Members()
		{
			OleDbDataSource ds = club.DB;
			// The window is exclusive at the start and inclusive at the end. For 2008 that is
			// cdm_date > 2008-01-01 and <= 2009-01-01. A short-year return uses 2009-01-01 to
			// 2010-01-01.
			IDbCommand cmd = ds.Cmd(@" SELECT DISTINCT cdm_member     as MemberID,
                  dmp_tax_id     as SSN,
                  dmp_first_name as FirstName,
                  dmp_last_name  as LastName
        FROM " + club.DB.Prefix + @"ICA_DISTRIBUTION_TO_MEMBER AS D
        INNER JOIN " + club.DB.Prefix + @"DCA_MEMBER_PROFILE AS MP ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member)
        WHERE cdm_club=@club AND
        cdm_date>@start_date AND
        cdm_date<=@end_date
        ORDER BY dmp_last_name, dmp_first_name");

			// The club ID restricts both distributions and profiles, because the join also matches
			// on the club column.
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", new DateTime(Config.TaxYear + (calculateShortYearReturn ? 1 : 0), 1, 1));
			club.DB.Param(cmd, "@end_date", new DateTime(Config.TaxYear + 1 + (calculateShortYearReturn ? 1 : 0), 1, 1));

			// Cleared so that a repeated load doesn't add the same IDs twice.
			memberID.Clear();

			using(IDataReader reader = cmd.ExecuteReader())
			{
				while(reader.Read())
				{
					string tax_id = reader["SSN"].ToString();
					if(tax_id == "") tax_id = "No Tax ID Entered";

					// The unboxing cast requires the MemberID column to come back as a 32-bit
					// integer; any other stored type throws InvalidCastException. Rows are
					// distinct over all four selected columns, not over the member ID alone.
					memberID.Add((int)reader["MemberID"]);
				}
			}
		}
		#endregion
		
		#region QuitButton_Click
		private void QuitButton_Click(object sender, System.EventArgs e)
		{
 			// Quitting closes without calling SaveSchBSettings, so edits made in this session are
 			// not kept.
 			Close();
		}
		#endregion

		#region NextButton_Click
		private void NextButton_Click(object sender, System.EventArgs e)
		{
			CurrentStep++;
			// Group2 has no controls, so Next always jumps from step 1 to step 3.
			if(CurrentStep == 2) CurrentStep++; // Skip Group2
		}
		#endregion

		#region BackButton_Click
		private void BackButton_Click(object sender, System.EventArgs e)
		{
			// On step 1 Back is disabled, and the setter would clamp 0 back to 1 anyway.
			CurrentStep--;
			// Back from step 3 lands on step 1, mirroring Next.
			if(CurrentStep == 2) CurrentStep--; // Skip Group2
		}
		#endregion

		#region FinishButton_Click
		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			// Settings are saved even when no form is selected.
			SaveSchBSettings();

			// If the form is unchecked, Finish only saves the settings and produces no output.
			if(chbSchK.Checked)
			{
				ReportTaxPrinter2008             rpt = new ReportTaxPrinter2008(this.club, calculateShortYearReturn);
				ReportTaxPrinter2008.C106CO schK = new ReportTaxPrinter2008.C106CO();
				ArrayList        payroll = new ArrayList();

				// The three amount fields go in as the raw text the user typed, together with an
				// empty table. The schK created above is replaced by the out argument.
				rpt.CalculateReportCO(
					club.Name,
					club.EIN,
					street.Text,
					city.Text,
					state.Text,
					zip.Text,
					ColoradoID.Text,
					startDate.Value,
					chbFinal.Checked,
					chbAmended.Checked,
					chbAdjustment.Checked,
					Line3.Text,
					Line6.Text,
					ExColoradoGain.Text,
					new Hashtable(),
					out schK);

				PDFGenerator pdf = new PDFGenerator(this.club);
				// The PDF is built in memory as a Java byte stream and only then copied to the
				// file in a single write.
				ByteArrayOutputStream os = new ByteArrayOutputStream();
				pdf.GenerateCO(schK, ref os);
				// A relative name writes into the current working directory, overwriting any
				// earlier copy.
				string fileName = "final_co.pdf";
                java.io.FileOutputStream fos = new FileOutputStream(fileName);
				fos.write(os.toByteArray());
				fos.flush();
				fos.close();
				// The PDF opens in its associated viewer. If a new process is returned, the wizard
				// blocks until that viewer exits.
				Process p = Process.Start(fileName);
				if (p != null)
					p.WaitForExit();
			}
		}
		#endregion

		#region SaveSchBSettings
		/// <summary>
		/// Each key here must match the one read in LoadSchBSettings. Renaming a key on only one
		/// side makes that entry fall back to the control's current value on the next launch.
		/// </summary>
		private void SaveSchBSettings()
		{
			this.club.SetNode(Config.RegistryKey, "co_street", street.Text);
			this.club.SetNode(Config.RegistryKey, "co_city", city.Text);
			this.club.SetNode(Config.RegistryKey, "co_state", state.Text);
			this.club.SetNode(Config.RegistryKey, "co_zip", zip.Text);
			this.club.SetNode(Config.RegistryKey, "co_id", ColoradoID.Text);
			// Stored as a short date string in the current culture's format.
			this.club.SetNode(Config.RegistryKey, "co_startDate", startDate.Value.ToShortDateString());
			this.club.SetNode(Config.RegistryKey, "co_final", chbFinal.Checked);
			this.club.SetNode(Config.RegistryKey, "co_amended", chbAmended.Checked);
			this.club.SetNode(Config.RegistryKey, "co_adjustments", chbAdjustment.Checked);
			this.club.SetNode(Config.RegistryKey, "co_line3", Line3.Text);
			this.club.SetNode(Config.RegistryKey, "co_line6", Line6.Text);
			this.club.SetNode(Config.RegistryKey, "co_exColoradoGain", ExColoradoGain.Text);
		}
		#endregion

		#region LoadSchBSettings
		/// <summary>
		/// Each control's current value is the default, so keys that were never saved leave the
		/// control unchanged.
		/// </summary>
		private void LoadSchBSettings()
		{
			street.Text = this.club.GetNodeString(Config.RegistryKey, "co_street", street.Text);
			city.Text = this.club.GetNodeString(Config.RegistryKey, "co_city", city.Text);
			state.Text = this.club.GetNodeString(Config.RegistryKey, "co_state", state.Text);
			zip.Text = this.club.GetNodeString(Config.RegistryKey, "co_zip", zip.Text);
			ColoradoID.Text = this.club.GetNodeString(Config.RegistryKey, "co_id", ColoradoID.Text);
			// The saved string is read back as a date. A value stored in another culture's
			// short-date format depends on how GetNodeDateTime parses it.
			startDate.Value = this.club.GetNodeDateTime(Config.RegistryKey, "co_startDate", startDate.Value);
			chbFinal.Checked = this.club.GetNodeBool(Config.RegistryKey, "co_final", chbFinal.Checked);
			chbAmended.Checked = this.club.GetNodeBool(Config.RegistryKey, "co_amended", chbAmended.Checked);
			chbAdjustment.Checked = this.club.GetNodeBool(Config.RegistryKey, "co_adjustments", chbAdjustment.Checked);
			Line3.Text = this.club.GetNodeString(Config.RegistryKey, "co_line3", Line3.Text);
			Line6.Text = this.club.GetNodeString(Config.RegistryKey, "co_line6", Line6.Text);
			ExColoradoGain.Text = this.club.GetNodeString(Config.RegistryKey, "co_exColoradoGain", ExColoradoGain.Text);
		}
		#endregion

		#region setBlinker, CheckedChanged
		/// <summary>
		/// Only one form can be chosen, so the label reads "Complete" exactly when chbSchK is
		/// checked. Finish is only touched while on step 4.
		/// </summary>
		private void setBlinker()
		{
			// Counts the checked forms. There is one checkbox, so s is 0 or 1.
			int s = 0;

			if (chbSchK.Checked) s++;

			if (s == 1)
				blinker.Text = "Complete";
			else
				blinker.Text = "Empty";

			// On steps 1 and 3 Finish stays disabled as the setter left it. Example: unchecking on
			// step 4 disables Finish, but Back then Next re-enables it, because the setter turns
			// Finish on at step 4 whatever the checkbox says.
			if (CurrentStep == 4)
				FinishButton.Enabled = s > 0;
		}
		private void CheckedChanged(object sender, System.EventArgs e)
		{
			// Wired to the checkbox's CheckedChanged event, so the label and Finish follow every
			// toggle.
			setBlinker();
		}
		#endregion

		private void HlpButton_Click(object sender, System.EventArgs e)
		{
			// Opens the help page with the system's default handler for the address.
			System.Diagnostics.ProcessStartInfo siDoc =
				new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2008_co.html");
			// The started process is not waited on, so the wizard stays usable while the help page
			// is open.
			System.Diagnostics.Process.Start(siDoc);
		}

    }
    #endregion

}
