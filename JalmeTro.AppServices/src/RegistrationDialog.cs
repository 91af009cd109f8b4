/*
 * Shows a Windows Forms dialog that collects a serial number plus contact and address details,
 * copies them into an OnlineRegistration, submits it, and reports its progress and outcome. The
 * constructor loads the country list and creates the registration through the Registration
 * property, which also wires its Progress and Completed events. OnLoad fills the controls from
 * that registration, and register_Click copies them back before calling Submit. The event handlers
 * then drive the status line, enable or disable input, and show the final message. The four
 * serial-number boxes filter keystrokes and pasted text to letters or digits.
 */
using System; 
using System.Collections;
using System.ComponentModel; 
using System.IO;
using System.Windows.Forms;
using JalmeTro.IO.Records;
using JalmeTro.Util;

namespace JalmeTro.AppServices
{
	public class RegistrationDialog : Dialog
	{
		/// <summary>
		/// Created lazily by the Registration getter. The constructor triggers that getter, so the
		/// field is set before OnLoad or any button handler reads it directly.
		/// </summary>
		private OnlineRegistration registration;
		/// <summary>
		/// Parallel arrays filled row by row from Countries.csv: countryNames[i] is combo item i
		/// and countryCodes[i] is its code. Lookups by SelectedIndex depend on this alignment.
		/// </summary>
		private string[] countryNames, countryCodes;

		private System.Windows.Forms.Button cancel;
		private System.Windows.Forms.ComboBox country;
		private System.Windows.Forms.TextBox address1;
		private System.Windows.Forms.TextBox address2;
		private System.Windows.Forms.TextBox municipality;
		private System.Windows.Forms.TextBox subdivision;
		private System.Windows.Forms.TextBox postalCode;
		private System.Windows.Forms.TextBox phone;
		private System.Windows.Forms.TextBox phoneExt;
		private System.Windows.Forms.TextBox fax;
		private System.Windows.Forms.Label countryLabel;
		private System.Windows.Forms.Label addressLabel;
		private System.Windows.Forms.Label municipalityLabel;
		private System.Windows.Forms.Label subdivisionLabel;
		private System.Windows.Forms.Label postalCodeLabel;
		private System.Windows.Forms.Label phoneExtLabel;
		private System.Windows.Forms.Label phoneLabel;
		private System.Windows.Forms.Label faxLabel;
		private System.Windows.Forms.Panel fieldsPanel;
		private System.Windows.Forms.Button register;
		private System.Windows.Forms.TextBox firstName;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.Label groupNameLabel;
		private System.Windows.Forms.Label statusMessage;
		private System.Windows.Forms.TextBox email;
		private System.Windows.Forms.TextBox groupName;
		private System.Windows.Forms.Label serialNumberLabel;
		private System.Windows.Forms.TextBox lastName;
		private System.Windows.Forms.CheckBox optIn;
		private System.Windows.Forms.TextBox serialNumberA;
		private System.Windows.Forms.TextBox serialNumberB;
		private System.Windows.Forms.TextBox serialNumberC;
		private System.Windows.Forms.TextBox serialNumberD;
		private System.Windows.Forms.Label serialNumberDashLabel;
		private System.Windows.Forms.Label emailLabel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = new Container();

		public RegistrationDialog(ProductActivation activation)
		{
			InitializeComponent();

			ArrayList names = new ArrayList(), codes = new ArrayList();
			using (TextReader tr = Resources.OpenText("Countries.csv"))
			{
				// Each record is quote-delimited and comma-separated, with the code in column 0
				// and the display name in column 1.
				RecordReader countries = new RecordReader(new DelimitedRecordFormat('"', ','), tr);
				while (countries.Read())
				{
					Record country = countries.Current;
					codes.Add(country[0]);
					names.Add(country[1]);
				}
			}
			this.countryNames = (string[]) names.ToArray(typeof(string));
			this.countryCodes = (string[]) codes.ToArray(typeof(string));
			this.country.Items.AddRange(countryNames);
			this.country.SelectedIndex = 0;

			Registration.Activation = activation;
		}

		/// <summary>
		/// Called once, by the Registration getter during construction, and overridable to supply a
		/// derived registration. Because the call comes from this constructor, an override runs
		/// before any subclass constructor body.
		/// </summary>
		protected virtual OnlineRegistration CreateRegistration()
		{
			return new OnlineRegistration();
		}

		public OnlineRegistration Registration
		{
			get
			{
				if (this.registration == null)
				{
					OnlineRegistration registration = CreateRegistration();
					// Adding the registration to components makes Dispose release it together with
					// the dialog.
					this.components.Add(registration);
					registration.Synchronizer = this;
					registration.Progress += new EventHandler(registration_Progress);
					registration.Completed += new EventHandler(registration_Completed);
					this.registration = registration;
				}
				return this.registration;
			}
		}

		/// <summary>
		/// Pass-through to the registration's Activation, so dialog and registration always share
		/// one activation object.
		/// </summary>
		public ProductActivation Activation
		{
			get { return this.Registration.Activation; }
			set { this.Registration.Activation = value; }
		}

		private void InitializeComponent()
		{
			this.register = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.fieldsPanel = new System.Windows.Forms.Panel();
			this.serialNumberDashLabel = new System.Windows.Forms.Label();
			this.serialNumberD = new System.Windows.Forms.TextBox();
			this.serialNumberC = new System.Windows.Forms.TextBox();
			this.serialNumberB = new System.Windows.Forms.TextBox();
			this.optIn = new System.Windows.Forms.CheckBox();
			this.email = new System.Windows.Forms.TextBox();
			this.emailLabel = new System.Windows.Forms.Label();
			this.groupNameLabel = new System.Windows.Forms.Label();
			this.serialNumberA = new System.Windows.Forms.TextBox();
			this.groupName = new System.Windows.Forms.TextBox();
			this.serialNumberLabel = new System.Windows.Forms.Label();
			this.nameLabel = new System.Windows.Forms.Label();
			this.country = new System.Windows.Forms.ComboBox();
			this.address1 = new System.Windows.Forms.TextBox();
			this.address2 = new System.Windows.Forms.TextBox();
			this.municipality = new System.Windows.Forms.TextBox();
			this.subdivision = new System.Windows.Forms.TextBox();
			this.postalCode = new System.Windows.Forms.TextBox();
			this.phone = new System.Windows.Forms.TextBox();
			this.phoneExt = new System.Windows.Forms.TextBox();
			this.fax = new System.Windows.Forms.TextBox();
			this.countryLabel = new System.Windows.Forms.Label();
			this.addressLabel = new System.Windows.Forms.Label();
			this.municipalityLabel = new System.Windows.Forms.Label();
			this.subdivisionLabel = new System.Windows.Forms.Label();
			this.postalCodeLabel = new System.Windows.Forms.Label();
			this.phoneExtLabel = new System.Windows.Forms.Label();
			this.phoneLabel = new System.Windows.Forms.Label();
			this.faxLabel = new System.Windows.Forms.Label();
			this.lastName = new System.Windows.Forms.TextBox();
			this.firstName = new System.Windows.Forms.TextBox();
			this.statusMessage = new System.Windows.Forms.Label();

			this.fieldsPanel.SuspendLayout();
			this.SuspendLayout();

			// Bottom buttons
			this.register.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.register.Location = new System.Drawing.Point(297, 393);
			this.register.Name = "register";
			this.register.Size = new System.Drawing.Size(75, 28);
			this.register.TabIndex = 2;
			this.register.Text = "Register";
			this.register.Click += new System.EventHandler(this.register_Click);
			this.cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(380, 393);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size(75, 28);
			this.cancel.TabIndex = 3;
			this.cancel.Text = "Cancel";
			this.cancel.Click += new System.EventHandler(this.cancel_Click);

			// fieldsPanel
			this.fieldsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.fieldsPanel.Controls.Add(this.serialNumberDashLabel);
			this.fieldsPanel.Controls.Add(this.serialNumberD);
			this.fieldsPanel.Controls.Add(this.serialNumberC);
			this.fieldsPanel.Controls.Add(this.serialNumberB);
			this.fieldsPanel.Controls.Add(this.optIn);
			this.fieldsPanel.Controls.Add(this.email);
			this.fieldsPanel.Controls.Add(this.emailLabel);
			this.fieldsPanel.Controls.Add(this.groupNameLabel);
			this.fieldsPanel.Controls.Add(this.serialNumberA);
			this.fieldsPanel.Controls.Add(this.groupName);
			this.fieldsPanel.Controls.Add(this.serialNumberLabel);
			this.fieldsPanel.Controls.Add(this.nameLabel);
			this.fieldsPanel.Controls.Add(this.country);
			this.fieldsPanel.Controls.Add(this.address1);
			this.fieldsPanel.Controls.Add(this.address2);
			this.fieldsPanel.Controls.Add(this.municipality);
			this.fieldsPanel.Controls.Add(this.subdivision);
			this.fieldsPanel.Controls.Add(this.postalCode);
			this.fieldsPanel.Controls.Add(this.phone);
			this.fieldsPanel.Controls.Add(this.phoneExt);
			this.fieldsPanel.Controls.Add(this.fax);
			this.fieldsPanel.Controls.Add(this.countryLabel);
			this.fieldsPanel.Controls.Add(this.addressLabel);
			this.fieldsPanel.Controls.Add(this.municipalityLabel);
			this.fieldsPanel.Controls.Add(this.subdivisionLabel);
			this.fieldsPanel.Controls.Add(this.postalCodeLabel);
			this.fieldsPanel.Controls.Add(this.phoneExtLabel);
			this.fieldsPanel.Controls.Add(this.phoneLabel);
			this.fieldsPanel.Controls.Add(this.faxLabel);
			this.fieldsPanel.Controls.Add(this.lastName);
			this.fieldsPanel.Controls.Add(this.firstName);
			this.fieldsPanel.Location = new System.Drawing.Point(16, 16);
			this.fieldsPanel.Name = "fieldsPanel";
			this.fieldsPanel.Size = new System.Drawing.Size(439, 370);
			this.fieldsPanel.TabIndex = 0;

			// serialNumberDashLabel
			this.serialNumberDashLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.serialNumberDashLabel.Location = new System.Drawing.Point(220, 0);
			this.serialNumberDashLabel.Name = "serialNumberDashLabel";
			this.serialNumberDashLabel.Size = new System.Drawing.Size(8, 21);
			this.serialNumberDashLabel.TabIndex = 3;
			this.serialNumberDashLabel.Text = "-";
			this.serialNumberDashLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

			// serialNumberD
			this.serialNumberD.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.serialNumberD.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.serialNumberD.Location = new System.Drawing.Point(283, 0);
			this.serialNumberD.MaxLength = 3;
			this.serialNumberD.Multiline = true;
			this.serialNumberD.Name = "serialNumberD";
			this.serialNumberD.Size = new System.Drawing.Size(45, 23);
			this.serialNumberD.TabIndex = 5;
			this.serialNumberD.Text = "WWW";
			this.serialNumberD.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.alphabetic_KeyPress);
			this.serialNumberD.TextChanged += new System.EventHandler(this.alphabetic_TextChanged);

			// serialNumberC
			this.serialNumberC.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.serialNumberC.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.serialNumberC.Location = new System.Drawing.Point(230, 0);
			this.serialNumberC.MaxLength = 6;
			this.serialNumberC.Multiline = true;
			this.serialNumberC.Name = "serialNumberC";
			this.serialNumberC.Size = new System.Drawing.Size(51, 23);
			this.serialNumberC.TabIndex = 4;
			this.serialNumberC.Text = "123456";
			this.serialNumberC.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numeric_KeyPress);
			this.serialNumberC.TextChanged += new System.EventHandler(this.numeric_TextChanged);

			// serialNumberB
			this.serialNumberB.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.serialNumberB.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.serialNumberB.Location = new System.Drawing.Point(182, 0);
			this.serialNumberB.MaxLength = 4;
			this.serialNumberB.Multiline = true;
			this.serialNumberB.Name = "serialNumberB";
			this.serialNumberB.Size = new System.Drawing.Size(36, 23);
			this.serialNumberB.TabIndex = 2;
			this.serialNumberB.Text = "4321";
			this.serialNumberB.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numeric_KeyPress);
			this.serialNumberB.TextChanged += new System.EventHandler(this.numeric_TextChanged);

			// optIn
			this.optIn.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.optIn.Location = new System.Drawing.Point(132, 346);
			this.optIn.Name = "optIn";
			this.optIn.Size = new System.Drawing.Size(256, 24);
			this.optIn.TabIndex = 35;
			this.optIn.Text = "Subscribe to Club Insider newsletter";

			// email
			this.email.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.email.Location = new System.Drawing.Point(131, 91);
			this.email.MaxLength = 50;
			this.email.Name = "email";
			this.email.Size = new System.Drawing.Size(256, 23);
			this.email.TabIndex = 12;
			this.email.Text = "Email";

			// emailLabel
			this.emailLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.emailLabel.Location = new System.Drawing.Point(50, 91);
			this.emailLabel.Name = "emailLabel";
			this.emailLabel.Size = new System.Drawing.Size(78, 21);
			this.emailLabel.TabIndex = 11;
			this.emailLabel.Text = "Email:";
			this.emailLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

			// groupNameLabel
			this.groupNameLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.groupNameLabel.Location = new System.Drawing.Point(51, 29);
			this.groupNameLabel.Name = "groupNameLabel";
			this.groupNameLabel.Size = new System.Drawing.Size(78, 21);
			this.groupNameLabel.TabIndex = 6;
			this.groupNameLabel.Text = "Club:";
			this.groupNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			
			// serialNumberA
			this.serialNumberA.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.serialNumberA.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.serialNumberA.Location = new System.Drawing.Point(132, 0);
			this.serialNumberA.MaxLength = 3;
			this.serialNumberA.Multiline = true;
			this.serialNumberA.Name = "serialNumberA";
			this.serialNumberA.Size = new System.Drawing.Size(38, 23);
			this.serialNumberA.TabIndex = 1;
			this.serialNumberA.Text = "MMM";
			this.serialNumberA.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.alphabetic_KeyPress);
			this.serialNumberA.TextChanged += new System.EventHandler(this.alphabetic_TextChanged);

			// groupName
			this.groupName.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.groupName.Location = new System.Drawing.Point(132, 29);
			this.groupName.Name = "groupName";
			this.groupName.ReadOnly = true;
			this.groupName.Size = new System.Drawing.Size(256, 23);
			this.groupName.TabIndex = 7;
			this.groupName.Text = "CLUB NAME";

			// serialNumberLabel
			this.serialNumberLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.serialNumberLabel.Location = new System.Drawing.Point(50, 0);
			this.serialNumberLabel.Name = "serialNumberLabel";
			this.serialNumberLabel.Size = new System.Drawing.Size(78, 21);
			this.serialNumberLabel.TabIndex = 0;
			this.serialNumberLabel.Text = "Serial #:";
			this.serialNumberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

			// nameLabel
			this.nameLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.nameLabel.Location = new System.Drawing.Point(50, 62);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(78, 21);
			this.nameLabel.TabIndex = 8;
			this.nameLabel.Text = "Your Name:";
			this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

			// country
			this.country.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.country.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.country.Location = new System.Drawing.Point(132, 124);
			this.country.Name = "country";
			this.country.Size = new System.Drawing.Size(256, 26);
			this.country.TabIndex = 14;

			// address1
			this.address1.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.address1.Location = new System.Drawing.Point(132, 156);
			this.address1.MaxLength = 128;
			this.address1.Name = "address1";
			this.address1.Size = new System.Drawing.Size(256, 23);
			this.address1.TabIndex = 16;
			this.address1.Text = "Address 1";

			// address2
			this.address2.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.address2.Location = new System.Drawing.Point(132, 185);
			this.address2.MaxLength = 128;
			this.address2.Name = "address2";
			this.address2.Size = new System.Drawing.Size(256, 23);
			this.address2.TabIndex = 17;
			this.address2.Text = "Address 2";

			// municipality
			this.municipality.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.municipality.Location = new System.Drawing.Point(132, 214);
			this.municipality.MaxLength = 50;
			this.municipality.Name = "municipality";
			this.municipality.Size = new System.Drawing.Size(256, 23);
			this.municipality.TabIndex = 19;
			this.municipality.Text = "Municipality";

			// subdivision
			this.subdivision.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.subdivision.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.subdivision.Location = new System.Drawing.Point(132, 243);
			this.subdivision.MaxLength = 50;
			this.subdivision.Name = "subdivision";
			this.subdivision.Size = new System.Drawing.Size(32, 23);
			this.subdivision.TabIndex = 21;
			this.subdivision.Text = "ST";

			// postalCode
			this.postalCode.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.postalCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.postalCode.Location = new System.Drawing.Point(203, 243);
			this.postalCode.MaxLength = 10;
			this.postalCode.Name = "postalCode";
			this.postalCode.Size = new System.Drawing.Size(82, 23);
			this.postalCode.TabIndex = 23;
			this.postalCode.Text = "POSTAL";

			// phone
			this.phone.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.phone.Location = new System.Drawing.Point(132, 278);
			this.phone.MaxLength = 14;
			this.phone.Name = "phone";
			this.phone.Size = new System.Drawing.Size(108, 23);
			this.phone.TabIndex = 25;
			this.phone.Text = "Phone";

			// phoneExt
			this.phoneExt.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.phoneExt.Location = new System.Drawing.Point(285, 278);
			this.phoneExt.MaxLength = 6;
			this.phoneExt.Name = "phoneExt";
			this.phoneExt.Size = new System.Drawing.Size(57, 23);
			this.phoneExt.TabIndex = 27;
			this.phoneExt.Text = "EXT";

			// fax
			this.fax.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.fax.Location = new System.Drawing.Point(132, 307);
			this.fax.MaxLength = 14;
			this.fax.Name = "fax";
			this.fax.Size = new System.Drawing.Size(108, 23);
			this.fax.TabIndex = 29;
			this.fax.Text = "Fax";
			
			// countryLabel
			this.countryLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.countryLabel.Location = new System.Drawing.Point(50, 125);
			this.countryLabel.Name = "countryLabel";
			this.countryLabel.Size = new System.Drawing.Size(78, 21);
			this.countryLabel.TabIndex = 13;
			this.countryLabel.Text = "Country:";
			this.countryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

			// addressLabel
			this.addressLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.addressLabel.Location = new System.Drawing.Point(50, 156);
			this.addressLabel.Name = "addressLabel";
			this.addressLabel.Size = new System.Drawing.Size(78, 21);
			this.addressLabel.TabIndex = 15;
			this.addressLabel.Text = "Address:";
			this.addressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

			// municipalityLabel
			this.municipalityLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.municipalityLabel.Location = new System.Drawing.Point(50, 214);
			this.municipalityLabel.Name = "municipalityLabel";
			this.municipalityLabel.Size = new System.Drawing.Size(78, 21);
			this.municipalityLabel.TabIndex = 18;
			this.municipalityLabel.Text = "City:";
			this.municipalityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

			// subdivisionLabel
			this.subdivisionLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.subdivisionLabel.Location = new System.Drawing.Point(50, 243);
			this.subdivisionLabel.Name = "subdivisionLabel";
			this.subdivisionLabel.Size = new System.Drawing.Size(78, 21);
			this.subdivisionLabel.TabIndex = 20;
			this.subdivisionLabel.Text = "State:";
			this.subdivisionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

			// postalCodeLabel
			this.postalCodeLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.postalCodeLabel.Location = new System.Drawing.Point(170, 243);
			this.postalCodeLabel.Name = "postalCodeLabel";
			this.postalCodeLabel.Size = new System.Drawing.Size(29, 21);
			this.postalCodeLabel.TabIndex = 22;
			this.postalCodeLabel.Text = "ZIP:";
			this.postalCodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

			// phoneExtLabel
			this.phoneExtLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.phoneExtLabel.Location = new System.Drawing.Point(246, 278);
			this.phoneExtLabel.Name = "phoneExtLabel";
			this.phoneExtLabel.Size = new System.Drawing.Size(35, 21);
			this.phoneExtLabel.TabIndex = 26;
			this.phoneExtLabel.Text = "Ext.:";
			this.phoneExtLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

			// phoneLabel
			this.phoneLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.phoneLabel.Location = new System.Drawing.Point(50, 278);
			this.phoneLabel.Name = "phoneLabel";
			this.phoneLabel.Size = new System.Drawing.Size(78, 21);
			this.phoneLabel.TabIndex = 24;
			this.phoneLabel.Text = "Phone:";
			this.phoneLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

			// faxLabel
			this.faxLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.faxLabel.Location = new System.Drawing.Point(50, 305);
			this.faxLabel.Name = "faxLabel";
			this.faxLabel.Size = new System.Drawing.Size(78, 21);
			this.faxLabel.TabIndex = 28;
			this.faxLabel.Text = "Fax:";
			this.faxLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

			// lastName
			this.lastName.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.lastName.Location = new System.Drawing.Point(263, 62);
			this.lastName.MaxLength = 32;
			this.lastName.Name = "lastName";
			this.lastName.Size = new System.Drawing.Size(125, 23);
			this.lastName.TabIndex = 10;
			this.lastName.Text = "Last";

			// firstName
			this.firstName.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.firstName.Location = new System.Drawing.Point(132, 62);
			this.firstName.MaxLength = 32;
			this.firstName.Name = "firstName";
			this.firstName.Size = new System.Drawing.Size(125, 23);
			this.firstName.TabIndex = 9;
			this.firstName.Text = "First";

			// statusMessage
			this.statusMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.statusMessage.Font = new System.Drawing.Font("Trebuchet MS", 10F);
			this.statusMessage.Location = new System.Drawing.Point(16, 398);
			this.statusMessage.Name = "statusMessage";
			this.statusMessage.Size = new System.Drawing.Size(271, 21);
			this.statusMessage.TabIndex = 1;
			this.statusMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// RegistrationDialog
			this.AcceptButton = this.register;
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 16);
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(472, 437);
			this.Controls.Add(this.statusMessage);
			this.Controls.Add(this.register);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.fieldsPanel);
			this.Name = "RegistrationDialog";
			this.Text = "Register Online";
			this.fieldsPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Values from the registration replace the placeholder texts set in InitializeComponent.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			string serialNumber = this.registration.Activation.SerialNumber;
			// A stored serial is split only when it has exactly 18 characters, laid out as 3
			// letters, a space, 4 digits, a dash, 6 digits, then 3 letters. For example, "ABC
			// 1234-567890XYZ" yields "ABC", "1234", "567890" and "XYZ". Any other length clears
			// all four boxes.
			this.serialNumberA.Text = serialNumber != null && serialNumber.Length == 18 ? serialNumber.Substring(0, 3) : "";
			this.serialNumberB.Text = serialNumber != null && serialNumber.Length == 18 ? serialNumber.Substring(4, 4) : "";
			this.serialNumberC.Text = serialNumber != null && serialNumber.Length == 18 ? serialNumber.Substring(9, 6) : "";
			this.serialNumberD.Text = serialNumber != null && serialNumber.Length == 18 ? serialNumber.Substring(15, 3) : "";
			this.groupName.Text = this.registration.Activation.GroupName;
			this.firstName.Text = this.registration.FirstName;
			this.lastName.Text = this.registration.LastName;
			this.email.Text = this.registration.Email;

			// Without a match this falls back to index 0, the first CSV row. If a code appears
			// more than once, the last match wins.
			int selectedCountry = 0;
			for (int i = 0; i < this.countryCodes.Length; i++)
				if (this.countryCodes[i] == this.registration.Country)
					selectedCountry = i;
			this.country.SelectedIndex = selectedCountry;
			this.address1.Text = this.registration.Address1;
			this.address2.Text = this.registration.Address2;
			this.municipality.Text = this.registration.Municipality;
			this.subdivision.Text = this.registration.Subdivision;
			this.postalCode.Text = this.registration.PostalCode;
			this.phone.Text = this.registration.Phone;
			this.phoneExt.Text = this.registration.PhoneExt;
			this.fax.Text = this.registration.Fax;
			this.optIn.Checked = this.registration.OptIn;

			this.firstName.Focus();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void register_Click(object sender, EventArgs e)
		{
			// Rebuilds the 18-character form that OnLoad parses, inserting the space after part A
			// and the dash after part B. Parts C and D are joined with no separator, so "ABC",
			// "1234", "567890" and "XYZ" become "ABC 1234-567890XYZ".
			this.Registration.Activation.SerialNumber = serialNumberA.Text.Trim() + " " + serialNumberB.Text.Trim() + "-" + serialNumberC.Text.Trim() + serialNumberD.Text.Trim();
			this.registration.FirstName = firstName.Text.Trim();
			this.registration.LastName = lastName.Text.Trim();
			this.registration.Email = email.Text.Trim();
			this.registration.Country = countryCodes[country.SelectedIndex];
			this.registration.Address1 = address1.Text.Trim();
			this.registration.Address2 = address2.Text.Trim();
			this.registration.Municipality = municipality.Text.Trim();
			this.registration.Subdivision = subdivision.Text.Trim();
			// These four fields pass through Str.StripNonAlphanumeric instead of Trim, so
			// punctuation typed in postal codes and phone numbers is dropped before submission.
			this.registration.PostalCode = Str.StripNonAlphanumeric(postalCode.Text);
			this.registration.Phone = Str.StripNonAlphanumeric(phone.Text);
			this.registration.PhoneExt = Str.StripNonAlphanumeric(phoneExt.Text);
			this.registration.Fax = Str.StripNonAlphanumeric(fax.Text);
			this.registration.OptIn = optIn.Checked;
			this.registration.Submit();
		}

		private void registration_Progress(object sender, EventArgs e)
		{
			// Input is allowed only while the registration is Idle. The fields panel follows the
			// Register button, so the form is locked for the whole exchange.
			this.register.Enabled = this.registration.Status == RegistrationStatus.Idle;
			switch (this.registration.Status)
			{
				case RegistrationStatus.Idle:
					statusMessage.Text = "";
					break;
				case RegistrationStatus.Connecting:
					statusMessage.Text = "Connecting...";
					break;
				case RegistrationStatus.Transmitting:
					statusMessage.Text = "Sending registration...";
					break;
				case RegistrationStatus.Receiving:
					statusMessage.Text = "Receiving response...";
					break;
			}
			// Refresh repaints immediately, so each status step shows even if the message loop is
			// not pumping between progress events.
			statusMessage.Refresh();
			if (fieldsPanel.Enabled != register.Enabled)
			{
				fieldsPanel.Enabled = register.Enabled;
				fieldsPanel.Refresh();
			}
		}

		private void registration_Completed(object sender, EventArgs args)
		{
			// Only Success closes the dialog. Every other result leaves it open with the entered
			// values kept, so the user can correct them and register again.
			switch (this.registration.Result)
			{
				case RegistrationResult.Success:
					MessageBox.Show(this, "Thank you for registering.", "Registration Complete");
					this.Close();
					break;

				case RegistrationResult.InvalidSerialNumber:
					MessageBox.Show(this, "Please double-check your serial number. You entered:\r\n\r\n" + this.registration.Activation.SerialNumber + "\r\n\r\nEnsure that you entered it exactly as it appears on your packaging.\r\n\r\nAlso check that you have not already used this serial number for another club.", "Invalid Serial Number");
					break;
				
				case RegistrationResult.DeclinedWithReason:
					MessageBox.Show(this, "JalmeTro could not accept your registration:\r\n\r\n" + string.Join("\r\n", this.registration.GetReasons()) + "\r\n\r\nPlease correct these problems, or try again later.", "Registration Refused");
					break;
				
				case RegistrationResult.ConnectionRefused:
					MessageBox.Show(this, "Could not connect to the registration server. Please temporarily disable your Internet firewall, or try again later.", "Connection Refused");
					break;

				case RegistrationResult.NameResolutionFailure:
					MessageBox.Show(this, "Could not resolve server name. Please ensure that you are connected to the Internet.", "Name Resolution Failed");
					break;

				default:
					// Reasons are joined with ", " and wrapped in parentheses, so {"timeout",
					// "busy"} becomes " (timeout, busy)". With no reasons the parentheses are left
					// out.
					string reason = string.Join(", ", this.Registration.GetReasons());
					if (reason.Length > 0) {
						reason = " (" + reason + ")";
					}
					MessageBox.Show(this, "Error communicating with server." + reason + " Please try again later.", "Registration Server Error");
					break;
			}
		}

		/// <summary>
		/// While idle this closes the dialog. During an exchange it aborts the registration
		/// instead.
		/// </summary>
		private void cancel_Click(object sender, System.EventArgs e)
		{
			if (this.registration.Status == RegistrationStatus.Idle)
			{
				this.Close();
			}
			else
			{
				this.Registration.Abort();
			}
		}

		private void alphabetic_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Control characters such as backspace are let through. Setting Handled stops any
			// other non-letter from reaching the box.
			if (!Str.IsAlphabetic(e.KeyChar) && !char.IsControl(e.KeyChar))
			{
				e.Handled = true;
			}
		}
	
		private void alphabetic_TextChanged(object sender, EventArgs e)
		{
			Control ctl = sender as Control;
			// Catches text that bypasses KeyPress, such as pasted text. Assigning the stripped
			// text raises TextChanged once more, but the new value passes the check, so it stops
			// there.
			if (!Str.IsAlphabetic(ctl.Text))
			{
				ctl.Text = Str.StripNonalphabetic(ctl.Text);
			}
		}

		private void numeric_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Same filter as alphabetic_KeyPress, but only digits and control characters are
			// accepted.
			if (!Str.IsNumeric(e.KeyChar) && !char.IsControl(e.KeyChar))
			{
				e.Handled = true;
			}
		}

		private void numeric_TextChanged(object sender, EventArgs e)
		{
			Control ctl = sender as Control;
			// Repairs pasted input the same way as alphabetic_TextChanged, keeping only digits.
			if (!Str.IsNumeric(ctl.Text))
			{
				ctl.Text = Str.StripNonnumeric(ctl.Text);
			}
		}
	}
}
