/*
 * Runs a four-page wizard that gathers a club's Massachusetts return inputs and prints the result
 * as a PDF. PreLaunch has to run before the form is shown: it takes the current club, may switch
 * to a short-year return, distributes earnings, restores saved entries, fills the member list and
 * asks which members are residents. The pages collect the club address, the filing checkboxes,
 * three interest amounts and the forms to generate, while the CurrentStep setter decides which
 * page and which buttons are live. FinishButton_Click saves the entries, has ReportTaxPrinter2007
 * calculate Form 3 and the 3K-1 schedules, keeps only the schedules of selected members, then
 * writes and opens final_ma.pdf. memberID and the list box items are filled side by side and must
 * stay in the same order.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting.TaxPrinter2007State
{
	/// <summary>
	/// Holds the wizard state shared between PreLaunch and FinishButton_Click: the club, the
	/// short-year choice, the resident table and the member IDs behind the list.
	/// </summary>
	public class StateMA : StateBase
	{
		private System.ComponentModel.IContainer components;
		private ClubManager clubManager;
		/// <summary>
		/// Taken from the manager's CurrentClub in PreLaunch. It supplies the saved ma_ settings,
		/// the database and the input to the report and PDF generator, so nothing on this form
		/// works before PreLaunch sets it.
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
		private System.Windows.Forms.Label blinker;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox zip;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		/// <summary>
		/// Member IDs in the same order as lstMember's items. Position i here belongs to list item
		/// i, which is how selected rows are turned back into member IDs.
		/// </summary>
		private ArrayList memberID = new ArrayList();
		/// <summary>
		/// Set only in PreLaunch. When true, the member query moves one year later, the earnings
		/// distribution is skipped, and the flag is passed to the report.
		/// </summary>
		private bool calculateShortYearReturn = false;
		private System.Windows.Forms.CheckBox chbInitial;
		private System.Windows.Forms.CheckBox chbFinal;
		private System.Windows.Forms.TextBox gov_interest;
		private System.Windows.Forms.TextBox ma_interest;
		private System.Windows.Forms.TextBox state;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.CheckBox chbNameChange;
		private System.Windows.Forms.CheckBox chbAddressChange;
		private System.Windows.Forms.CheckBox chbAmended;
		private System.Windows.Forms.TextBox nonma_interest;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button HlpButton;

		/// <summary>
		/// Filled from the SelectResidents dialog and handed unchanged to CalculateReportMA.
		/// </summary>
		private Hashtable residents = new Hashtable();

		public StateMA()
		{
			components = new System.ComponentModel.Container();
			InitializeComponent();

			// The designer places the four groups in a 2x2 grid. They are stacked onto Group1's
			// spot below, so the form is sized to one group plus the button row.
			this.Width = this.Group1.Width + this.Group1.Left*2 ;
			// With the designer values the width is 446 + 7*2 = 460 and the height is 319 + 7*2 +
			// 28 + (333 - 326)*2 + 30 = 405, where 326 is Group1's bottom (7 + 319).
			// InitializeComponent must run first, or these sizes would not exist yet.
			this.Height = this.Group1.Height + this.Group1.Top*2 + this.BackButton.Height
						+ (this.BackButton.Top - this.Group1.Bottom)*2 + 30;

			this.Group2.Top = this.Group3.Top = this.Group4.Top = this.Group1.Top;
			this.Group2.Left = this.Group3.Left = this.Group4.Left = this.Group1.Left;

			// Assigning the property rather than the field runs the setter, so Group1 alone is
			// visible and Back and Finish start disabled.
			this.CurrentStep = 1;
		}

		int currentStep = 1;
		private int CurrentStep
		{
			get
			{
				return currentStep;
			}
			set
			{
				currentStep = value;
				// Clamps to 1..4, so Back on step 1 or Next on step 4 leaves the step unchanged.
				if (currentStep < 1)
				{
					currentStep = 1;
				}
				else if (currentStep > 4)
				{
					currentStep = 4;
				}

				// Everything is hidden and reset first, so each case only turns on what differs
				// from the middle pages, where both Back and Next work and Finish is off.
				this.Group1.Visible = this.Group2.Visible = this.Group3.Visible = this.Group4.Visible = false;
				this.BackButton.Enabled = this.NextButton.Enabled = true;
				this.FinishButton.Enabled = false;

				switch (currentStep)
				{
					case 1:
					{
						this.Group1.Visible = true;
						this.BackButton.Enabled = false;
						break;
					}
					case 2:
					{
						this.Group2.Visible = true;
						break;
					}
					case 3:
					{
						this.Group3.Visible = true;
						break;
					}
					case 4:
					{
						this.Group4.Visible = true;
						this.NextButton.Enabled = false;
						this.FinishButton.Enabled = true;
						break;
					}
				}
			}
		}
		#region Dispose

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

		#endregion Dispose
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Group1 = new System.Windows.Forms.GroupBox();
			this.state = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.zip = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.city = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.street = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.chbInitial = new System.Windows.Forms.CheckBox();
			this.chbFinal = new System.Windows.Forms.CheckBox();
			this.BackButton = new System.Windows.Forms.Button();
			this.NextButton = new System.Windows.Forms.Button();
			this.FinishButton = new System.Windows.Forms.Button();
			this.QuitButton = new System.Windows.Forms.Button();
			this.Group2 = new System.Windows.Forms.GroupBox();
			this.chbAmended = new System.Windows.Forms.CheckBox();
			this.chbNameChange = new System.Windows.Forms.CheckBox();
			this.chbAddressChange = new System.Windows.Forms.CheckBox();
			this.Group3 = new System.Windows.Forms.GroupBox();
			this.nonma_interest = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.gov_interest = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.ma_interest = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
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
			this.Group1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.state,
																				 this.label12,
																				 this.zip,
																				 this.label14,
																				 this.city,
																				 this.label3,
																				 this.street,
																				 this.label2,
																				 this.label1});
			this.Group1.Location = new System.Drawing.Point(7, 7);
			this.Group1.Name = "Group1";
			this.Group1.Size = new System.Drawing.Size(446, 319);
			this.Group1.TabIndex = 0;
			this.Group1.TabStop = false;
			// 
			// state
			// 
			this.state.Location = new System.Drawing.Point(240, 97);
			this.state.Name = "state";
			this.state.Size = new System.Drawing.Size(113, 20);
			this.state.TabIndex = 2;
			this.state.Text = "";
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(227, 83);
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
			this.zip.Text = "";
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
			this.city.Text = "";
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
			// chbInitial
			// 
			this.chbInitial.Location = new System.Drawing.Point(20, 35);
			this.chbInitial.Name = "chbInitial";
			this.chbInitial.Size = new System.Drawing.Size(293, 20);
			this.chbInitial.TabIndex = 0;
			this.chbInitial.Text = "Check this box if you are filing an initial return.";
			// 
			// chbFinal
			// 
			this.chbFinal.Location = new System.Drawing.Point(20, 76);
			this.chbFinal.Name = "chbFinal";
			this.chbFinal.Size = new System.Drawing.Size(293, 21);
			this.chbFinal.TabIndex = 1;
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
			this.Group2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.chbAmended,
																				 this.chbNameChange,
																				 this.chbAddressChange,
																				 this.chbInitial,
																				 this.chbFinal});
			this.Group2.Location = new System.Drawing.Point(460, 7);
			this.Group2.Name = "Group2";
			this.Group2.Size = new System.Drawing.Size(447, 319);
			this.Group2.TabIndex = 5;
			this.Group2.TabStop = false;
			// 
			// chbAmended
			// 
			this.chbAmended.Location = new System.Drawing.Point(20, 194);
			this.chbAmended.Name = "chbAmended";
			this.chbAmended.Size = new System.Drawing.Size(293, 21);
			this.chbAmended.TabIndex = 4;
			this.chbAmended.Text = "Check this box if you are filing an amended return.";
			// 
			// chbNameChange
			// 
			this.chbNameChange.Location = new System.Drawing.Point(20, 111);
			this.chbNameChange.Name = "chbNameChange";
			this.chbNameChange.Size = new System.Drawing.Size(293, 21);
			this.chbNameChange.TabIndex = 2;
			this.chbNameChange.Text = "Check this box if your club\'s name has changed.";
			// 
			// chbAddressChange
			// 
			this.chbAddressChange.Location = new System.Drawing.Point(20, 153);
			this.chbAddressChange.Name = "chbAddressChange";
			this.chbAddressChange.Size = new System.Drawing.Size(293, 20);
			this.chbAddressChange.TabIndex = 3;
			this.chbAddressChange.Text = "Check this box if your club\'s address has changed.";
			// 
			// Group3
			// 
			this.Group3.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.nonma_interest,
																				 this.label4,
																				 this.gov_interest,
																				 this.label10,
																				 this.ma_interest,
																				 this.label9});
			this.Group3.Location = new System.Drawing.Point(7, 333);
			this.Group3.Name = "Group3";
			this.Group3.Size = new System.Drawing.Size(446, 319);
			this.Group3.TabIndex = 6;
			this.Group3.TabStop = false;
			// 
			// nonma_interest
			// 
			this.nonma_interest.Location = new System.Drawing.Point(27, 208);
			this.nonma_interest.Name = "nonma_interest";
			this.nonma_interest.Size = new System.Drawing.Size(140, 20);
			this.nonma_interest.TabIndex = 2;
			this.nonma_interest.Text = "";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(27, 180);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(393, 14);
			this.label4.TabIndex = 8;
			this.label4.Text = "Interest income from Non-Massachusetts municipal bonds:";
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
			this.label10.Text = "Interest from U.S. government obligations:";
			// 
			// ma_interest
			// 
			this.ma_interest.Location = new System.Drawing.Point(27, 76);
			this.ma_interest.Name = "ma_interest";
			this.ma_interest.Size = new System.Drawing.Size(140, 20);
			this.ma_interest.TabIndex = 0;
			this.ma_interest.Text = "";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(27, 49);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(393, 20);
			this.label9.TabIndex = 4;
			this.label9.Text = "Interest income from Massachusetts banks:";
			// 
			// Group4
			// 
			this.Group4.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.SelectAllButton,
																				 this.ClearAllButton,
																				 this.lstMember,
																				 this.label16,
																				 this.chbSchK,
																				 this.label15,
																				 this.blinker,
																				 this.label13});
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
			this.lstMember.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lstMember.ItemHeight = 12;
			this.lstMember.Location = new System.Drawing.Point(100, 153);
			this.lstMember.Name = "lstMember";
			this.lstMember.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstMember.Size = new System.Drawing.Size(260, 100);
			this.lstMember.TabIndex = 6;
			this.lstMember.SelectedIndexChanged += new System.EventHandler(this.CheckedChanged);
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(153, 132);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(167, 20);
			this.label16.TabIndex = 5;
			this.label16.Text = "Schedule 3K-1 (Members return)";
			// 
			// chbSchK
			// 
			this.chbSchK.Checked = true;
			this.chbSchK.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbSchK.Location = new System.Drawing.Point(140, 76);
			this.chbSchK.Name = "chbSchK";
			this.chbSchK.Size = new System.Drawing.Size(193, 21);
			this.chbSchK.TabIndex = 3;
			this.chbSchK.Text = "Form 3 (club return overview)";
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
			// StateMA
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(913, 658);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.HlpButton,
																		  this.Group4,
																		  this.Group2,
																		  this.QuitButton,
																		  this.FinishButton,
																		  this.NextButton,
																		  this.BackButton,
																		  this.Group1,
																		  this.Group3});
			this.Name = "StateMA";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Massachusetts Tax Printer 2007";
			this.Group1.ResumeLayout(false);
			this.Group2.ResumeLayout(false);
			this.Group3.ResumeLayout(false);
			this.Group4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion Windows Form Designer generated code

		/// <summary>
		/// Returns false if product activation or the earnings distribution fails, and the rest of
		/// the setup is then skipped. The steps run in a fixed order because the member query
		/// depends on the short-year answer.
		/// </summary>
		public bool PreLaunch(JalmeTro.ClubAccounting.Desktop.ClubManager _clubManager)
		{
			// Adding the manager to components means Dispose disposes it along with this form.
			components.Add(clubManager = _clubManager);


			club = clubManager.CurrentClub;

			// Runs on the club before activation is checked, with the year written as 2007 rather
			// than taken from Config.TaxYear.
			club.ConvertNoncommnIncomeToDividends(2007);

			if(!ActivateProduct(club))
				return false;

			bool showDraftWarning = club.GetNodeBool(Config.RegistryKey,"ma_ShowDraftWarning",true);
			showDraftWarning=false;
			if(showDraftWarning)
			{
				DraftWarning dw = new DraftWarning();
				try
				{
					dw.ShowDialog(this);
					showDraftWarning = dw.ShowDraftWarning;
				}
				finally
				{
					if(dw!=null)
						dw.Dispose();
				}
			}
			club.SetNode(Config.RegistryKey,"ma_ShowDraftWarning",showDraftWarning);

			System.Windows.Forms.MessageBox.Show("Before running your taxes, make sure to go to the TOOLS menu and use the Year End Tasks wizard to properly close your books for the year.");



			// Answering Yes shifts the member query to the following year and skips the earnings
			// distribution below.
			if (ReportTaxPrinter2007.ClubDissolvedNextYear(club))
			{
				// With Config.TaxYear at 2007, the prompt reads that the club was dissolved in
				// 2008 and offers a 2008 final return on 2007 forms. No, or a club not dissolved
				// the next year, leaves the flag false.
				calculateShortYearReturn =
					(DialogResult.Yes ==
					MessageBox.Show(
					"Your club has been dissolved in "+(Config.TaxYear+1)
					+".  Would you like to use this software to calculate a "
					+(Config.TaxYear+1)+" final return using "+Config.TaxYear+" tax forms?  \n\r\n\rClick 'No' if you need to calculate a "
					+Config.TaxYear+" return.",
					"Short-year final return",MessageBoxButtons.YesNo));
			}

			// should occur before ShowDialog below
			if (!calculateShortYearReturn)
			{
				// The distribution covers Config.TaxYear, and the object is disposed whether
				// Distribute returns true, returns false or throws.
				DistributeEarnings de = new DistributeEarnings(club, Config.TaxYear);
				try
				{
					// A failed distribution aborts setup, and PreLaunch returns false.
					if (!de.Distribute())
						return false;
				}
				finally
				{
					if(de!=null)
						de.Dispose();
				}
			}

			// Must run after calculateShortYearReturn is settled, since the member query's dates
			// depend on it. memberID must be filled before the filter below reads it.
			LoadSchBSettings();
			LoadK1Members();

			// Starts from every member of the club and is cut down below to those who appear in
			// memberID.
			ArrayList members = club.loadAllMembers();
			// Walks backwards because members are removed in place. Only members who received a
			// distribution in the return period are kept, so the resident choice covers the same
			// people as the list.
			for (int i = members.Count-1; i >= 0; --i)
			{
				Member member = (Member)members[i];
				if (!memberID.Contains(member.ID)) members.Remove(member);
			}

			// Receives only the filtered members together with the state code "MA".
			SelectResidents SR = new SelectResidents(members,"MA");
			try
			{
				// residents is replaced only on OK. Otherwise it stays the empty table set at
				// construction.
				if (SR.ShowDialog() == DialogResult.OK) residents = SR.residents;
			}
			finally
			{
				if(SR!=null)
					SR.Dispose();
			}

			return true;
		}

		private void QuitButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void NextButton_Click(object sender, System.EventArgs e)
		{
			// Only moves the counter. The setter switches the page and the button states.
			CurrentStep++;
		}

		private void BackButton_Click(object sender, System.EventArgs e)
		{
			CurrentStep--;
		}

		/// <summary>
		/// Runs the whole print: save the entries, calculate, ask about the efile limits, filter
		/// the member schedules, build the PDF, write it and open it.
		/// </summary>
		private void FinishButton_Click(object sender, System.EventArgs e)
		{
			// Saved before calculating, so entries persist even if the user cancels at the prompt
			// below.
			SaveSchBSettings();
			ReportTaxPrinter2007 report = new ReportTaxPrinter2007(club,calculateShortYearReturn);
			// These starting values are replaced, because a method must assign its out arguments
			// before it returns.
			ReportTaxPrinter2007.CF3MA cf3MA = new ReportTaxPrinter2007.CF3MA();
			// Receives the CK1_MA schedules from the calculation and is then narrowed to the
			// selected members.
			ArrayList cK1Array = new ArrayList();

			// The results come back through the two out arguments. The message below shows only
			// when this returns false (the club is past the limits), and Cancel stops before any
			// PDF is written.
			bool calculateSuccessful = report.CalculateReportMA(
				club.Name,
				club.EIN,
				street.Text,
				city.Text,state.Text,zip.Text,
				this.chbAmended.Checked,
				this.chbFinal.Checked,
				this.chbInitial.Checked,
				this.chbNameChange.Checked,
				this.chbAddressChange.Checked,
				ma_interest.Text,
				gov_interest.Text,
				nonma_interest.Text,
				new Hashtable(),
				residents,
				out cf3MA,
				out cK1Array);

			if(!calculateSuccessful)
			{
				// OK goes on to the PDF step with the data already calculated.
				if (DialogResult.Cancel ==
					MessageBox.Show(this,
					"The tax printer has found that your club meets one of the following \n" +
					"criteria and, by law, must 'efile': \n" +
					"\n1. Have 25 or more partners (as determined by number of Schedule K-1s \n    at the federal level or Schedule 3K-1s at the state level)" +
					"\n2. Have more than $50,000 in gross income (sum of interest, \n    dividend, and other income for investment clubs)" +
					"\n3. Have more than $100,000 in stock sale proceeds (gross \n    sales proceeds, not taxable capital gain) " +
					" \n\n" +
					"The tax printer can still generate your Member 3K-1 forms, and the data \n" +
					"generated for your Club Form 3 may help facilitate the completion of \n" +
					"your 'efiled' return.  See www.dor.state.ma.us for more information. \n" +
					"Please choose to 'Continue' or 'Cancel'.",
					"Important Information",MessageBoxButtons.OKCancel,MessageBoxIcon.Asterisk))
				{
					return;
				}
			}

			// The generator writes into baos, and the collected bytes go to disk in a single write
			// afterwards.
			JalmeTro.ClubAccounting.TaxPrinter2007StatePDF.PDFGenerator generator = new JalmeTro.ClubAccounting.TaxPrinter2007StatePDF.PDFGenerator(club);
			java.io.ByteArrayOutputStream baos = new java.io.ByteArrayOutputStream();
			// Holds member IDs, not list positions. For example, with memberID [12, 7, 30] and
			// items 0 and 2 selected, it holds 12 and 30.
			ArrayList indexArray = new ArrayList();
			// memberID and lstMember's items are filled in the same loop in LoadK1Members, so a
			// list index also indexes memberID. Any change that sorts, filters or inserts list
			// items without doing the same to memberID makes this map to the wrong members.
			foreach(int index in lstMember.SelectedIndices)
			{
				indexArray.Add((int)(this.memberID[index]));
			}
			// Walks backwards because items are removed from cK1Array during the loop. Only
			// schedules whose memId belongs to a selected member are kept.
			for(int i = cK1Array.Count-1 ; i >= 0; i--)
			{
				ReportTaxPrinter2007.CK1_MA ck1 = (ReportTaxPrinter2007.CK1_MA)cK1Array[i];
				bool isCheckedMember = false;
				foreach(int memberNo in indexArray)
				{
					if(ck1.memId==memberNo)
					{
						isCheckedMember = true;
						break;
					}
				}
				if(!isCheckedMember)
					cK1Array.Remove(ck1);
			}
			

			// Passing null leaves Form 3 out of the PDF.
			generator.GenerateMA(chbSchK.Checked?cf3MA:null,cK1Array,ref baos);
			string filename = "final_ma.pdf";
			// The relative name writes into the current working directory and replaces the
			// previous output each time.
			java.io.FileOutputStream fs = new java.io.FileOutputStream(filename);
			fs.write(baos.toByteArray());
			fs.flush();
			fs.close();

			// The file opens in its associated program. Start can return null when an already
			// running process handles it, and otherwise this form waits until the viewer exits.
			Process p = Process.Start(filename);
			if (p != null)
				p.WaitForExit();
		}

		/// <summary>
		/// Stores each field under an ma_ key that LoadSchBSettings reads back. A new field needs a
		/// key in both methods, or its value will not carry over between runs.
		/// </summary>
		private void SaveSchBSettings()
		{
			club.SetNode(Config.RegistryKey, "ma_street", street.Text);
			club.SetNode(Config.RegistryKey, "ma_city",   city.Text);
			club.SetNode(Config.RegistryKey, "ma_state",  state.Text);
			club.SetNode(Config.RegistryKey, "ma_zip",    zip.Text);
			club.SetNode(Config.RegistryKey, "ma_amended", chbAmended.Checked);
			club.SetNode(Config.RegistryKey, "ma_final", chbFinal.Checked);
			club.SetNode(Config.RegistryKey, "ma_initial", chbInitial.Checked);
			club.SetNode(Config.RegistryKey, "ma_address_change", chbAddressChange.Checked);
			club.SetNode(Config.RegistryKey, "ma_name_change", chbNameChange.Checked);
			club.SetNode(Config.RegistryKey, "ma_ma_interest", ma_interest.Text);
			club.SetNode(Config.RegistryKey, "ma_nonma_interest", nonma_interest.Text);
			club.SetNode(Config.RegistryKey, "ma_gov_interest", gov_interest.Text);
		}

		/// <summary>
		/// Called from PreLaunch before the form is shown, so the pages open with the club's last
		/// saved entries.
		/// </summary>
		private void LoadSchBSettings()
		{
			// Each current value serves as the default, so keys that are missing keep what the
			// designer set.
			street.Text   	= club.GetNodeString(Config.RegistryKey, "ma_street", street.Text);
			city.Text  		= club.GetNodeString(Config.RegistryKey, "ma_city", city.Text);
			state.Text  	= club.GetNodeString(Config.RegistryKey, "ma_state", state.Text);
			zip.Text    	= club.GetNodeString(Config.RegistryKey, "ma_zip", zip.Text);
			chbAmended.Checked = club.GetNodeBool(Config.RegistryKey, "ma_amended", chbAmended.Checked);
			chbFinal.Checked = club.GetNodeBool(Config.RegistryKey, "ma_final", chbFinal.Checked);
			chbInitial.Checked = club.GetNodeBool(Config.RegistryKey, "ma_initial", chbInitial.Checked);
			chbAddressChange.Checked 
				= club.GetNodeBool(Config.RegistryKey, "ma_address_change", chbAddressChange.Checked);
			chbNameChange.Checked 
				= club.GetNodeBool(Config.RegistryKey, "ma_name_change", chbNameChange.Checked);
			ma_interest.Text = club.GetNodeString(Config.RegistryKey, "ma_ma_interest", ma_interest.Text);
			nonma_interest.Text = club.GetNodeString(Config.RegistryKey, "ma_nonma_interest", nonma_interest.Text);
			gov_interest.Text = club.GetNodeString(Config.RegistryKey, "ma_gov_interest", gov_interest.Text);
		}

		/// <summary>
		/// Lists the members who received a distribution in the return period, sorted by last and
		/// then first name, and selects all of them. DISTINCT over the four columns collapses
		/// identical rows, such as one per distribution for the same member.
		/// </summary>
		private void LoadK1Members()
		{
			OleDbDataSource db = club.DB;

			System.Data.IDbCommand cmd;

			// db.Prefix is put in front of both table names, and the club and both dates are bound
			// as parameters.
			cmd = db.Cmd(
				" SELECT DISTINCT cdm_member     as MemberID,                  " +
				"                 dmp_tax_id     as SSN,                  " +
				"                 dmp_first_name as FirstName,                  " +
				"                 dmp_last_name  as LastName " +
				"FROM " + db.Prefix + "ICA_DISTRIBUTION_TO_MEMBER AS D " +
				"INNER JOIN " + db.Prefix + "DCA_MEMBER_PROFILE AS MP" +
				" ON (D.cdm_club = MP.dmp_club) AND (D.cdm_member = MP.dmp_member) " +
				" WHERE cdm_club=@club AND " +
				"       cdm_date>@start_date AND " +
				"       cdm_date<=@end_date " +
				" ORDER BY dmp_last_name, dmp_first_name");
			db.Param(cmd, "@club", club.ID);
			// The window excludes its start and includes its end. For TaxYear 2007 it is after
			// 2007-01-01 up to and including 2008-01-01; for a short-year return it is after
			// 2008-01-01 up to and including 2009-01-01.
			db.Param(cmd, "@start_date",
				new DateTime(Config.TaxYear+(calculateShortYearReturn?1:0),1,1));
			db.Param(cmd, "@end_date",
				new DateTime(Config.TaxYear+1+(calculateShortYearReturn?1:0),1,1));

			memberID.Clear();
			IDataReader reader = cmd.ExecuteReader();
			try
			{
				while(reader.Read())
				{
					string ssn = reader["SSN"].ToString();
					// The placeholder is for display only and does not change memberID.
					if (ssn == "") ssn = "No Tax ID Entered";
					// The unboxing cast needs the column to come back as a 32-bit integer. Any
					// other type throws here, and the reader is still disposed by the finally
					// block.
					memberID.Add((int)reader["MemberID"]);
					// Items read "first last | tax ID", and the list's Courier New font keeps the
					// text in fixed-width columns.
					lstMember.Items.Add(reader["FirstName"].ToString()+" "+
						reader["LastName"].ToString() +" | " +
						ssn);
				}
			}
			finally
			{
				if(reader!=null)
					reader.Dispose();
			}
			// Selecting items raises SelectedIndexChanged, which runs setBlinker. CurrentStep is 1
			// here, so Finish is left alone.
			for (int i = 0; i < lstMember.Items.Count; ++i) lstMember.SetSelected(i,true);
		}

		/// <summary>
		/// Deselecting goes through CheckedChanged to setBlinker. With members listed, the member
		/// part of the score drops to 0.
		/// </summary>
		private void ClearAllButton_Click(object sender, System.EventArgs e)
		{
			lstMember.ClearSelected();
		}

		private void SelectAllButton_Click(object sender, System.EventArgs e)
		{
			// Each SetSelected can raise SelectedIndexChanged, so setBlinker may run once per item
			// and ends up with the full count.
			for (int i = 0; i < lstMember.Items.Count ; ++i) lstMember.SetSelected(i,true);
		}

		/// <summary>
		/// Sets the status label from the Form 3 checkbox and the member selection.
		/// </summary>
		private void setBlinker()
		{
			// Starts at 0 and adds 1 for Form 3 and up to 2 for the member selection, giving a
			// range of 0 to 3.
			int done =0;
			if (chbSchK.Checked) done++;
			// Form 3 scores 1, all members score 2 and some members score 1, so only 3 means
			// everything. For example, Form 3 plus 2 of 5 members gives 2, which is "Partial".
			// With no members listed, 0 equals 0, so the member part counts as complete.
			if (lstMember.SelectedIndices.Count  == lstMember.Items.Count) done += 2;
			else if (lstMember.SelectedIndices.Count  >  0) done++;

			if (done == 3) blinker.Text = "Complete";
			else if (done > 0) blinker.Text = "Partial";
			else blinker.Text = "Empty";
			// Finish is only touched on the last step, because the CurrentStep setter controls it
			// on the other steps.
			if (CurrentStep == 4) FinishButton.Enabled = (done >0);
		}

		/// <summary>
		/// Shared handler for the Form 3 checkbox and the member list's selection changes, so
		/// either one refreshes the status label and, on step 4, the Finish button.
		/// </summary>
		private void CheckedChanged(object sender, System.EventArgs e)
		{
			setBlinker();
		}

		private void HlpButton_Click(object sender, System.EventArgs e)
		{
			// Hands a fixed help page address to the shell, which opens it with the program
			// registered for web links.
			System.Diagnostics.ProcessStartInfo si = new System.Diagnostics.ProcessStartInfo("http://www.taxhelp.example/taxes/2007_ma.html");
			System.Diagnostics.Process.Start(si);
		}

	}
}
