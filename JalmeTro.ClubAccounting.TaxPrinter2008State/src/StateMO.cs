/*
 * Runs a three-page wizard that collects club address, return flags and two income lines, then
 * builds the state return PDF. PreLaunch must be called before the form is shown, because it binds
 * the club that every later handler reads. It also converts income, handles product activation,
 * optional earnings distribution and K-1 member loading, and asks which members are residents. The
 * CurrentStep setter shows one group box per page, and the groups are stacked onto Group1's
 * position. Finish saves the page values under "mo_"-prefixed club nodes, calculates the return,
 * writes the PDF to disk and opens it.
 */
namespace JalmeTro.ClubAccounting.TaxPrinter2008State
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	using JalmeTro.Util;
	using JalmeTro.Data;
	using JalmeTro.ClubAccounting;
	using JalmeTro.ClubAccounting.Desktop;
	using JalmeTro.ClubAccounting.TaxPrinter2008State;
	using JalmeTro.ClubAccounting.TaxPrinter2008StatePDF;

	using java.io ;

	/// <summary>
	/// Wizard that prepares the Missouri state tax return.
	/// </summary>
	public class StateMO : StateBase
	{
		public StateMO()
		{
			// Required designer variable.
			components = new System.ComponentModel.Container();
			//
			// Create UI
			//
			InitializeComponent();

			this.Width = Group1.Width + Group1.Left*2;
			// The form is sized so that one page group plus the button row fits. With the designer
			// values this gives 446+7*2=460 wide and 319+14+28+(333-326)*2+30=405 high.
			this.Height = Group1.Height + Group1.Top*2 + BackButton.Height + (BackButton.Top-Group1.Bottom)*2 + 30 ;
			//
			// Set final form positions
			//
			Group2.Top = Group3.Top = Group4.Top = Group1.Top;
			// All groups share Group1's position, so only their visibility decides which page is
			// seen.
			Group2.Left = Group3.Left = Group4.Left = Group1.Left;

			// Load first page
			CurrentStep = 1;
			SetVersion();
		}

		/// <summary>
		/// Returns false when activation or earnings distribution fails, and the form should not be
		/// shown then. Returns true even if the resident dialog is cancelled, leaving residents
		/// empty.
		/// </summary>
		public bool PreLaunch(ClubManager _clubManager)
		{
			// Adding the manager to components means disposing the form also disposes the manager.
			this.components.Add(this.clubManager = _clubManager);
			this.club = clubManager.CurrentClub;

			club.ConvertNoncommnIncomeToDividends(2008);

			if (!this.ActivateProduct(this.club))
				return false;

			// The preference defaults to true but is forced off when the generator is not in draft
			// mode. The final value is stored back, so unchecking it in the dialog suppresses it
			// on later runs.
			bool showWarning = club.GetNodeBool(Config.RegistryKey, "mo_ShowDraftWarning", true);
			if (!PDFGenerator.IsDraftMO)
				showWarning = false;

			if (showWarning)
			{
				using (DraftWarning dlg = new DraftWarning())
				{
					dlg.ShowDialog(this);
					showWarning = dlg.ShowDraftWarning;
				}
			}
			club.SetNode(Config.RegistryKey, "mo_ShowDraftWarning", showWarning);

			MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");

			// if club dissolved, ask if calculate short-year final return
			if(ReportTaxPrinter2008.ClubDissolvedNextYear(club))
			{
				// With TaxYear 2008 this offers a 2009 final return on 2008 forms. Yes shifts the
				// K-1 date window one year later and is passed on to the report calculation.
				this.calculateShortYearReturn = MessageBox.Show("Your club has been dissolved in " + (Config.TaxYear+1) + ".  Would you like to use this software to calculate a " + (Config.TaxYear+1) + " final return using " + Config.TaxYear + " tax forms?  \n\r\n\rClick 'No' if you need to calculate a " + Config.TaxYear + " return.", "Short-year final return", MessageBoxButtons.YesNo)==DialogResult.Yes;
			}

			if(!this.calculateShortYearReturn) // not doing any windup
			{
				// Distribution is skipped for a short-year return. A failed distribution aborts
				// the launch.
				using (DistributeEarnings distributeEarnings = new DistributeEarnings(club, Config.TaxYear))
				{
					if (!distributeEarnings.Distribute())
						return false;
				}
			}


			//
			// needs K-1 members
			LoadSchBSettings();
			// Fills memberID, which the filter below depends on, so it must run first.
			LoadK1Members();

			ArrayList sortedMembers = club.loadAllMembers();
			// Iterating backwards keeps Remove from shifting members that have not been checked
			// yet.
			for(int i=sortedMembers.Count-1;i>-1;i--)
			{
				Member m = (Member)sortedMembers[i];
				if(!memberID.Contains(m.ID))
				{
					sortedMembers.Remove(m);
				}
			}

			using (SelectResidents dlg = new SelectResidents(sortedMembers, "MO"))
			{
				if (dlg.ShowDialog()==DialogResult.OK)
					residents = dlg.residents;
			}

			return true;

		}

		/// <summary>
		/// Collects IDs of members who received distributions after 1 January of the tax year (or
		/// the next year for a short-year return) through 1 January of the following year. For
		/// example, with 2008 the range is after 2008-01-01 up to and including 2009-01-01.
		/// </summary>
		private void LoadK1Members()
		{
			OleDbDataSource db = club.DB;
			IDbCommand accountRcs = db.Cmd(
				" SELECT DISTINCT cdm_member     as MemberID, "+
				"                 dmp_tax_id     as SSN, "+
				"                 dmp_first_name as FirstName, "+
				"                 dmp_last_name  as LastName "+
				"FROM " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D "+
				"INNER JOIN " + club.DB.Prefix + "DCA_MEMBER_PROFILE AS MP "+
				"  ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) "+
				" WHERE cdm_club=@club AND        " +
				"        cdm_date>@start_date AND        " +
				"        cdm_date<=@end_date  " +
				"ORDER BY dmp_last_name, dmp_first_name");
			db.Param(accountRcs, "@club", club.ID);
			db.Param(accountRcs, "@start_date", new DateTime(Config.TaxYear+(calculateShortYearReturn?1:0), 1, 1));
			db.Param(accountRcs, "@end_date", new DateTime(Config.TaxYear+1+(calculateShortYearReturn?1:0), 1, 1));

			// Cleared first so repeated calls do not accumulate IDs.
			memberID.Clear();
			using (IDataReader reader = accountRcs.ExecuteReader())
			{
				while (reader.Read())
				{
					string ssn = reader["SSN"].ToString();
					if (ssn=="")
						ssn = "No Tax ID Entered";
					// The cast requires the MemberID column to come back as a 32-bit integer.
					memberID.Add((int)reader["MemberID"]);
				}
			}
		}

		private void QuitButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void NextButton_Click(object sender, EventArgs e)
		{
			CurrentStep++;
		}

		private void BackButton_Click(object sender, System.EventArgs e)
		{
			CurrentStep--;
		}

		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			SaveSchBSettings();

			// With the box unchecked, Finish only saves the settings.
			if (chbSchK.Checked)
			{
				ReportTaxPrinter2008	taxC = new ReportTaxPrinter2008(club, this.calculateShortYearReturn);
				ReportTaxPrinter2008.C1065MO k = new ReportTaxPrinter2008.C1065MO();
				ArrayList	k1s = new ArrayList();

				// The out parameters replace the C1065MO and ArrayList created above with the
				// calculated return and the K-1 list.
				taxC.CalculateReportMO(club.Name, club.EIN, street.Text, city.Text, "", zip.Text, chbNewAddress.Checked, chbAmended.Checked, chbFinal.Checked, 
					line4.Text, line11.Text, new Hashtable(), residents, out k, out k1s);

				// ***************Launch the PDF Print!***********************************
				PDFGenerator pdfGen = new PDFGenerator(club);
				ByteArrayOutputStream ms = new ByteArrayOutputStream();
				pdfGen.GenerateMO(k, k1s, ref ms);

				// open pdf
				string filename = "final_mo.pdf";
				// The file goes to the current working directory under a fixed name, replacing any
				// earlier output.
				FileOutputStream fos = new FileOutputStream(filename);
				fos.write(ms.toByteArray());
				fos.flush();
				fos.close();
				// Opens the PDF with its associated application. When a process is returned, the
				// UI thread blocks until that viewer exits; a null result skips the wait.
				System.Diagnostics.Process myProcess = System.Diagnostics.Process.Start(filename);
				if (myProcess != null)
					myProcess.WaitForExit();
			}
		}

		/// <summary>
		/// Key names must match LoadSchBSettings so values round-trip between runs.
		/// </summary>
		private void SaveSchBSettings()
		{
			club.SetNode(Config.RegistryKey, "mo_street", street.Text);
			club.SetNode(Config.RegistryKey, "mo_city", city.Text);
			club.SetNode(Config.RegistryKey, "mo_zip", zip.Text);
			club.SetNode(Config.RegistryKey, "mo_amended", chbAmended.Checked);
			club.SetNode(Config.RegistryKey, "mo_newAddress", chbNewAddress.Checked);
			club.SetNode(Config.RegistryKey, "mo_final", chbFinal.Checked);
			club.SetNode(Config.RegistryKey, "mo_line4", line4.Text);
			club.SetNode(Config.RegistryKey, "mo_line11", line11.Text);
		}

		private void LoadSchBSettings()
		{
			// Each current control value serves as the default, so the designer's empty text and
			// unchecked boxes apply on a first run.
			street.Text = club.GetNodeString(Config.RegistryKey, "mo_street", street.Text);
			city.Text = club.GetNodeString(Config.RegistryKey, "mo_city", city.Text);
			zip.Text = club.GetNodeString(Config.RegistryKey, "mo_zip", zip.Text);
			chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "mo_amended", chbAmended.Checked);
			chbNewAddress.Checked = club.GetNodeBool(Config.RegistryKey, "mo_newAddress", chbNewAddress.Checked);
			chbFinal.Checked = club.GetNodeBool(Config.RegistryKey, "mo_final", chbFinal.Checked);
			line4.Text = club.GetNodeString(Config.RegistryKey, "mo_line4", line4.Text);
			line11.Text = club.GetNodeString(Config.RegistryKey, "mo_line11", line11.Text);
		}

		/// <summary>
		/// Score is 0 or 1, tracking only chbSchK. Finish is adjusted only while on the last page.
		/// </summary>
		private void setBlinker()
		{
			int score=0;
            if (this.chbSchK.Checked)
                score++;

            if (score == 1)
				this.blinker.Text= "Complete";
			else
				this.blinker.Text="Empty";

			if(this.CurrentStep==3)
			{
				this.FinishButton.Enabled = score>0;
			}
		}

		private int currentStep = 1;

		/// <summary>
		/// Filled by the SelectResidents dialog and passed unchanged to CalculateReportMO.
		/// </summary>
		private Hashtable residents = new Hashtable();		// contains pairs of member_id strings and indication of selected residence/nonresidence

		/// <summary>
		/// Member IDs produced by LoadK1Members; PreLaunch drops club members not listed here
		/// before resident selection.
		/// </summary>
		private ArrayList memberID = new ArrayList();

		/// <summary>
		/// The setter clamps to 1..3, hides every group and resets the buttons, then shows the page
		/// for the new step. Pressing Next on step 3 sets 4, which clamps back to 3 and redraws the
		/// same page.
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
				if (currentStep<1)
				{
					currentStep = 1;
				}
				else if (currentStep>3)
				{
					currentStep = 3;
				}

				Group1.Visible = Group2.Visible = Group3.Visible = Group4.Visible = false;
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
						// Page 3 shows Group4; Group3 is never made visible by this setter.
						Group4.Visible = true;
						NextButton.Enabled = false;
						// Entering page 3 enables Finish whatever the state of chbSchK.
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
					// This also disposes the club manager added in PreLaunch.
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private System.ComponentModel.IContainer components;

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Group1 = new System.Windows.Forms.GroupBox();
			this.chbNewAddress = new System.Windows.Forms.CheckBox();
			this.zip = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.city = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.street = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.chbAmended = new System.Windows.Forms.CheckBox();
			this.chbFinal = new System.Windows.Forms.CheckBox();
			this.BackButton = new System.Windows.Forms.Button();
			this.NextButton = new System.Windows.Forms.Button();
			this.FinishButton = new System.Windows.Forms.Button();
			this.QuitButton = new System.Windows.Forms.Button();
			this.Group2 = new System.Windows.Forms.GroupBox();
			this.line11 = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.line4 = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.Group3 = new System.Windows.Forms.GroupBox();
			this.Group4 = new System.Windows.Forms.GroupBox();
			this.chbSchK = new System.Windows.Forms.CheckBox();
			this.label15 = new System.Windows.Forms.Label();
			this.blinker = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.HlpButton = new System.Windows.Forms.Button();
			this.Group1.SuspendLayout();
			this.Group2.SuspendLayout();
			this.Group4.SuspendLayout();
			this.SuspendLayout();
			// 
			// Group1
			// 
			this.Group1.Controls.Add(this.chbNewAddress);
			this.Group1.Controls.Add(this.zip);
			this.Group1.Controls.Add(this.label14);
			this.Group1.Controls.Add(this.city);
			this.Group1.Controls.Add(this.label3);
			this.Group1.Controls.Add(this.street);
			this.Group1.Controls.Add(this.label2);
			this.Group1.Controls.Add(this.label1);
			this.Group1.Controls.Add(this.chbAmended);
			this.Group1.Controls.Add(this.chbFinal);
			this.Group1.Location = new System.Drawing.Point(7, 7);
			this.Group1.Name = "Group1";
			this.Group1.Size = new System.Drawing.Size(446, 319);
			this.Group1.TabIndex = 0;
			this.Group1.TabStop = false;
			// 
			// chbNewAddress
			// 
			this.chbNewAddress.Location = new System.Drawing.Point(27, 180);
			this.chbNewAddress.Name = "chbNewAddress";
			this.chbNewAddress.Size = new System.Drawing.Size(293, 21);
			this.chbNewAddress.TabIndex = 3;
			this.chbNewAddress.Text = "Is this a new address?";
			// 
			// zip
			// 
			this.zip.Location = new System.Drawing.Point(33, 139);
			this.zip.Name = "zip";
			this.zip.Size = new System.Drawing.Size(84, 20);
			this.zip.TabIndex = 2;
			this.zip.Text = "";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(27, 125);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(106, 14);
			this.label14.TabIndex = 18;
			this.label14.Text = "Enter zip code:";
			// 
			// city
			// 
			this.city.Location = new System.Drawing.Point(33, 97);
			this.city.Name = "city";
			this.city.Size = new System.Drawing.Size(134, 20);
			this.city.TabIndex = 1;
			this.city.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(27, 83);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(226, 14);
			this.label3.TabIndex = 3;
			this.label3.Text = "Enter city or town AND state:";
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
			// chbAmended
			// 
			this.chbAmended.Location = new System.Drawing.Point(27, 222);
			this.chbAmended.Name = "chbAmended";
			this.chbAmended.Size = new System.Drawing.Size(293, 21);
			this.chbAmended.TabIndex = 4;
			this.chbAmended.Text = "Check this box if you are filing an amended return.";
			// 
			// chbFinal
			// 
			this.chbFinal.Location = new System.Drawing.Point(27, 257);
			this.chbFinal.Name = "chbFinal";
			this.chbFinal.Size = new System.Drawing.Size(413, 27);
			this.chbFinal.TabIndex = 5;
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
			this.Group2.Controls.Add(this.line11);
			this.Group2.Controls.Add(this.label10);
			this.Group2.Controls.Add(this.line4);
			this.Group2.Controls.Add(this.label9);
			this.Group2.Location = new System.Drawing.Point(460, 7);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(447, 319);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// line11
			// 
			this.line11.Location = new System.Drawing.Point(33, 132);
			this.line11.Name = "line11";
			this.line11.Size = new System.Drawing.Size(114, 20);
			this.line11.TabIndex = 1;
			this.line11.Text = "";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(27, 104);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(393, 21);
			this.label10.TabIndex = 15;
			this.label10.Text = "Interest from exempt federal obligations:";
			// 
			// line4
			// 
			this.line4.Location = new System.Drawing.Point(33, 62);
			this.line4.Name = "line4";
			this.line4.Size = new System.Drawing.Size(114, 20);
			this.line4.TabIndex = 0;
			this.line4.Text = "";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(27, 35);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(393, 14);
			this.label9.TabIndex = 13;
			this.label9.Text = "State and local bond interest (except Missouri):";
			// 
			// Group3
			// 
			this.Group3.Location = new System.Drawing.Point(7, 333);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(446, 319);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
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
			this.chbSchK.Text = "Form 1065 (club return overview)";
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
			// StateMO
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
			this.Name = "StateMO";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Missouri Tax Printer 2008";
			this.Group1.ResumeLayout(false);
			this.Group2.ResumeLayout(false);
			this.Group4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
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
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.TextBox city;
		private System.Windows.Forms.TextBox street;
		private System.Windows.Forms.CheckBox chbSchK;
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox zip;
		/// <summary>
		/// Set only in PreLaunch, and false unless the user answers Yes to the short-year prompt.
		/// </summary>
		private bool calculateShortYearReturn;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.CheckBox chbFinal;
		private System.Windows.Forms.CheckBox chbNewAddress;
		private System.Windows.Forms.TextBox line11;
		private System.Windows.Forms.TextBox line4;
		private System.Windows.Forms.Button HlpButton;

		private void CheckedChanged(object sender, System.EventArgs e)
		{
			// Wired to chbSchK, so the status label and Finish button follow that checkbox.
			setBlinker();
		}

		private void HlpButton_Click(object sender, System.EventArgs e)
		{
			// open web page in browser
			System.Diagnostics.ProcessStartInfo MyProcInfo = new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2008_mo.html");
			// Opens the help page in the default browser without waiting.
			System.Diagnostics.Process.Start(MyProcInfo);
		}
	}
}
