using System;

namespace JalmeTro.ClubAccounting.TaxPrinter2008State
{
    using System.ComponentModel;
    using System.Windows.Forms;

    using JalmeTro.AppServices;
    using JalmeTro.ClubAccounting.TaxPrinter2009;
    using JalmeTro.ClubAccounting.Desktop;
    using JalmeTro.Util;
    
    using Microsoft.Win32;
    
    /// <summary>
    /// Base form for the printer windows. It shows the version in the title and activates the
    /// product one club at a time.
    /// </summary>
    public class StateBase : Form
    {
        /// <summary>
        /// Gets the version and build number to display to the user.
        /// </summary>
        protected string Version
        {
            get
            {
                // A version of "2.0" and build 15 give "2.0 build 15".
                return AppInfo.Version + " build " + AppInfo.BuildNumber;
            }
        }

        /// <summary>
        /// Sets the version and build number on initialized on the form's title bar.
        /// </summary>
        protected void SetVersion()
        {
            // Repeated calls append the version only once, since any title that already holds
            // "version" in any letter case is left alone.
            if (!this.Text.ToLower().Contains("version"))
            {
                this.Text += "  |  version:" + this.Version;
            }            
        }

        /// <summary>
        /// Used to activate a club when the user switches to that club.
        /// </summary>
        /// <param name="club">The selected club</param>
        /// <returns>True/false if the club is activated or not.</returns>
        protected bool ActivateProduct(DesktopClub club)
        {
            // create a registry key that has all clubs and serial numbers.
            RegistryKey clubs =
                Registry.CurrentUser.CreateSubKey(Config.RegistryKey + "\\Clubs");

            // the club's ID names its serial number value in the registry.
            string id = ((Club)club).ID.ToString(System.Globalization.CultureInfo.InvariantCulture);

            using (ProductActivation p = new ProductActivation())
            {
                p.UsesGroupName = true;
                p.RegistryPath = Config.RegistryKey;
                // A club with no stored value starts with an empty serial, and the dialog then
                // asks the user for one.
                p.SerialNumber = clubs.GetValue(id, string.Empty) as string;
                p.GroupName = ((Club)club).Name;
                p.ValidatingSerialNumber += ValidateSerialNumber; ;

                // show serial number dialog if app is not activated.
                if (!p.IsActivated)
                {
                    using (TaxPrinterRegistrationDialog dialog = new TaxPrinterRegistrationDialog(p))
                    {
                        // Closing the dialog without a valid serial leaves the product not
                        // activated, and the method returns false.
                        dialog.ShowDialog();
                    }
                }

                // update the registry if necessary.
                if (p.IsActivated)
                {
                    // Only an activated serial is written back under the club's ID, so a cancelled
                    // or rejected entry leaves the stored value unchanged.
                    clubs.SetValue(id, p.SerialNumber);
                }

                // return if we are activated or not.
                return p.IsActivated;
            }
        }

        /// <summary>
        /// Tests to see the serial number given to this product is valid.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Property information</param>
        private void ValidateSerialNumber(object sender, CancelEventArgs e)
        {
            ProductActivation p = (ProductActivation)sender;

            // the serial number must start with "CXW 09" for the printer.
            if (!p.SerialNumber.ToUpper().StartsWith("CXW 09"))
            {
                // Setting Cancel rejects the serial. The prefix test ignores case, so "cxw 09"
                // passes too.
                e.Cancel = true;
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // StateBase
            // 
            this.ClientSize = new System.Drawing.Size(292, 256);
            this.Name = "StateBase";
            this.ResumeLayout(false);

        }
    }
}
