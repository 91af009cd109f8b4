/*
 * Tracks a per-user demo period and a machine-bound activation, stored under RegistryPath in
 * HKEY_CURRENT_USER. The install date is written on first read, and the demo ends DemoMonths plus
 * DemoDays later, or at once when an Expired value exists. A stored activation code counts only
 * when it equals a token built from the boot-volume fingerprint, the serial number and, if
 * UsesGroupName is set, the group name. Values kept under a subkey for each serial are loaded
 * lazily by Restore. Persist writes them back when the code is set and again on dispose.
 */
using System;
using System.Resources;
using System.Data;
using System.Windows.Forms;
using System.Net.Mail;
using System.Collections.Specialized;
using System.Globalization;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;

using JalmeTro.Testing;
using JalmeTro.Util;

namespace JalmeTro.AppServices {
   public class ProductActivation: Observable {
      /// <summary>
      /// Used only by TestActivation, which deletes the whole key before and after its run.
      /// </summary>
      private const string TestKey = "SOFTWARE\\JalmeTro\\ActivationTest";

      /// <summary>
      /// Changing the path clears _restored so activation values are reloaded from the new
      /// location; InstallDate, HasDemoExpired and Restore throw InvalidOperationException while
      /// the path is null.
      /// </summary>
      [DefaultValue(null)]
      public string RegistryPath {
         get {
            return _appRegistryPath;
         }

         set {
            if (_appRegistryPath != value) {
               _appRegistryPath = value;
               _restored = false;
               OnUpdated(EventArgs.Empty);
            }
         }
      }

      [DefaultValue(30)]
      public int DemoDays {
         get {
            return _demoDays;
         }

         set {
            if (value != _demoDays) {
               _demoDays = value;
               OnUpdated(EventArgs.Empty);
            }
         }
      }

      [DefaultValue(0)]
      public int DemoMonths {
         get {
            return _demoMonths;
         }

         set {
            if (value != _demoMonths) {
               _demoMonths = value;
               OnUpdated(EventArgs.Empty);
            }
         }
      }

      public bool UsesGroupName {
         get {
            return this._usesGroupName;
         }
         set {
            if (value != this._usesGroupName) {
               this._usesGroupName = value;
               base.OnUpdated();
            }
         }
      }
	
      /// <summary>
      /// Handlers set Cancel to reject the current serial, and with no handlers any non-null serial
      /// passes.
      /// </summary>
      public event CancelEventHandler ValidatingSerialNumber;

      protected virtual void OnValidatingSerialNumber(CancelEventArgs e) {
         if (ValidatingSerialNumber != null) {
            ValidatingSerialNumber(this, e);
         }
      }

      /// <summary>
      /// The fingerprint is cached once computed; a null fingerprint is not cached, and then no
      /// activation code can be calculated.
      /// </summary>
      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string SystemID {
         get {
            if (_systemID == null) {
               _systemID = this.GetSystemFingerprint();
            }
            return _systemID;
         }
      }


      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public virtual bool IsActivated {
         // The expected code is recomputed on every read; when it is null, because of a missing or
         // rejected serial or a missing group name, nothing counts as activated, not even a null
         // stored code.
         get {
            string expectedCode = this.CalculateActivationCode();
            return expectedCode != null
               && this.ActivationCode == expectedCode;
         }
      }

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public virtual bool HasDemoExpired {
         get {

            // Read whether it has been force-expired yet

            if (!_readExpiryFlag) {
               if (RegistryPath == null) {
                  throw new InvalidOperationException();
               }
               // CreateSubKey creates the application key if it is missing; the flag is read only
               // once, so an Expired value this instance writes later does not change
               // _forceExpire, and any value named Expired forces expiry whatever it holds.
               RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath);
               _forceExpire = key.GetValue("Expired") != null;
               _readExpiryFlag = true;
            }

            // Calculate expiry date directly
            
            DateTime expiry
               = this.InstallDate
                  .AddMonths(this.DemoMonths)
                  .AddDays(this.DemoDays);
            // Months are added before days: an install on 31 January with one month and two days
            // gives 28 February, then 2 March in a non-leap year, and Now must be strictly later
            // than that.
            return _forceExpire || this.Now > expiry;
         }
      }

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public DateTime InstallDate {
         get {

            // Ensure that the installed date is read once
            // so as to remain consistent for the life of this
            // object.

            if (!_readInstallDate) {
               if (RegistryPath == null) {
                  throw new InvalidOperationException();
               }
               RegistryKey userKey = Registry.CurrentUser.CreateSubKey(RegistryPath);
               string dateValue = userKey.GetValue("InstallDate") as string;
               if (dateValue != null) {
                  // The date is stored in UTC with the "u" pattern, whose Z is a literal, so the
                  // parsed value has unspecified kind and ToLocalTime treats it as UTC; whole
                  // seconds are the finest unit kept.
                  _installDate = DateTime.ParseExact(dateValue, "u", CultureInfo.InvariantCulture).ToLocalTime();
               } else {
                  // With no stored date, the current Now becomes the install date and is saved at
                  // once, so the demo clock starts at the first query.
                  _installDate = this.Now;
                  userKey.SetValue("InstallDate",
                     _installDate.ToUniversalTime().ToString("u", CultureInfo.InvariantCulture));
               }
               _readInstallDate = true;
            }
            return _installDate;
         }
      }

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string SerialNumber {
         get {
            return _serialNumber;
         }
         set {
            value = Str.ConvertEmptyToNull(value);
            if (_serialNumber != value) {
               _serialNumber = value;
               // A new serial selects a different activation subkey, so the stored values must be
               // reloaded.
               this._restored = false;
               OnUpdated(EventArgs.Empty);
            }
         }
      }

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string ActivationCode {
         get {
            this.Restore();
            return _activationCode;
         }
         set {
            value = Str.ConvertEmptyToNull(value);
            if (_activationCode != value) {
               _activationCode = value;
               Persist();
               OnUpdated(EventArgs.Empty);
            }
         }
      }

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      private DateTime Now {
         get {
            return _now;
         }
         set {
            if (_now != value) {
               _now = value;
               OnUpdated(EventArgs.Empty);
            }
         }
      }

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string GroupName {
         get {
            this.Restore();
            return this._groupName;
         }
         set {
            if (_groupName != value) {
               _groupName = value;
               OnUpdated(EventArgs.Empty);
            }
         }
      }

      [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      protected virtual string ActivationRegistryPath {
         get {
            string serial = this.SerialNumber;
            if (serial == null) {
               return null;
            } else {
               return @"Activation\" + this.SerialNumber;
            }
         }
      }

      private void Persist() {
         if (!_persisted) {
            string appRegistryPath = this.RegistryPath;
            string activationRegistryPath = this.ActivationRegistryPath;
            if (appRegistryPath == null) {
               return;
            }

            RegistryKey appKey = Registry.CurrentUser.CreateSubKey(appRegistryPath);
            // Saving an Expired timestamp makes expiry permanent: later instances read the flag
            // and expire whatever the date.
            if (this.HasDemoExpired) {
               appKey.SetValue("Expired",
                  this.Now.ToUniversalTime().ToString("u", CultureInfo.InvariantCulture));
            }

            // Without a serial there is nowhere to store activation values, and _persisted stays
            // false so a later call tries again.
            if (activationRegistryPath == null) {
               return;
            }

            if (activationRegistryPath != null) {
               RegistryKey activationKey = appKey.CreateSubKey(activationRegistryPath);
               NameValueCollection parameters = new NameValueCollection();
               this.GetPersistentParameters(parameters);
               foreach (string name in parameters.Keys) {
                  string value = parameters[name];
                  // A null parameter removes the registry value, so clearing a code deletes its
                  // stored copy.
                  if (value == null) {
                     activationKey.DeleteValue(name, false);
                  } else {
                     activationKey.SetValue(name, parameters[name]);
                  }
               }
            }
            _persisted = true;
         }
      }

      /// <summary>
      /// Subclasses can add names here; each name becomes a string value under the activation key,
      /// and RestorePersistentParameters must read the same names back.
      /// </summary>
      protected virtual void GetPersistentParameters(NameValueCollection parameters) {
         parameters["ActivationCode"] = this.ActivationCode;
      }

      protected void Restore() {
         if (! _restored) {
            string appRegistryPath = this.RegistryPath;
            if (appRegistryPath == null) {
               throw new InvalidOperationException();
            }
            RegistryKey activationKey = null;

            string activationRegistryPath = this.ActivationRegistryPath;
            if (activationRegistryPath != null) {
               activationKey = Registry
                  .CurrentUser
                  .CreateSubKey(appRegistryPath)
                  .OpenSubKey(this.ActivationRegistryPath);
            }
            if (activationKey != null) {
               NameValueCollection parameters = new NameValueCollection();
               foreach (string name in activationKey.GetValueNames()) {
                  // Each value is cast to string, so a registry value of another type throws
                  // InvalidCastException.
                  parameters[name] = (string) activationKey.GetValue(name);
               }
               RestorePersistentParameters(parameters);
            }
            _restored = true;
         }
      }

      protected virtual void RestorePersistentParameters(NameValueCollection parameters) {
         this.ActivationCode = parameters["ActivationCode"];
      }

      protected override void OnUpdated(EventArgs e) {
         _persisted = false;
         base.OnUpdated(e);
      }

      protected override void Dispose(bool disposing) {
         if (disposing && RegistryPath != null) {
            this.Persist();
         }
         base.Dispose(disposing);
      }

      protected virtual string GetSystemFingerprint() {
         // The invariant culture keeps the fingerprint, and hence the code, independent of the
         // user's locale.
         return SystemInfo.BootVolumeSerialNumber.ToString(CultureInfo.InvariantCulture);
      }

      protected virtual string CalculateActivationCode() {
         string systemID = this.SystemID;
         string groupName = GroupName;
         string serialNumber = this.SerialNumber;
         // Returns null unless a fingerprint exists, the serial passes validation and, when
         // required, a group name is set.
         if (systemID == null || !this.ValidateSerialNumber()
            || this.UsesGroupName && groupName == null) {
            return null;
         }
         
         CryptoTokenBuilder builder = new CryptoTokenBuilder();
         builder.AddFactor(this.SystemID);
         // Upper-casing makes serials match without regard to case: abc and ABC give the same
         // token.
         builder.AddFactor(this.SerialNumber.ToUpper());
         if (this.UsesGroupName) {
            builder.AddFactor(Str.StripNonAlphanumeric(this.GroupName.ToUpper()));
         }
         return builder.Token;
      }

      public bool ValidateSerialNumber() {
         if (SerialNumber == null) {
            return false;
         }
         CancelEventArgs e = new CancelEventArgs();
         OnValidatingSerialNumber(e);
         return !e.Cancel;
      }

      [JalmeTro.Testing.TestCase(12)]
      protected virtual void TestActivation() {
         DeleteRegistryKey();
         DateTime start = DateTime.Now;
         using (ProductActivation p0 = BuildTestActivationPrivate()) {
            // Make this one the second before the install date, and
            // after that so the install date is preserved
            p0.Now = start.AddSeconds(-1);
            Test.OK(!p0.IsActivated, "should not be initially activated");
            Test.OK(!p0.HasDemoExpired, "should not be initially expired");
         }
         using (ProductActivation p1 = BuildTestActivationPrivate()) {
            p1.Now = start;

            Test.Name("install date should persist");
            DateTime earlier = start.AddSeconds(-1);
            // The stored date keeps only whole seconds, so the comparison uses the "u" text; p0's
            // first read recorded start minus one second.
            Test.Eq(earlier.ToString("u"), p1.InstallDate.ToString("u"));

            Test.OK(!p1.IsActivated, "demo should not be expired");

            p1.Now = start.AddMonths(1);
            Test.OK(!p1.HasDemoExpired, "demo should not be expired after 1m");

            p1.Now = start.AddMonths(1).AddDays(1);
            Test.OK(!p1.HasDemoExpired, "demo should not be expired after 1m1d");
         }

         using (ProductActivation p = BuildTestActivationPrivate()) {
            // The install is one second before start, so expiry is start plus one month and two
            // days minus one second; this Now is one second past it, while start plus one month
            // and one day fell before it.
            p.Now = start.AddMonths(1).AddDays(2);
            Test.OK(p.HasDemoExpired, "demo should be expired after 1m2d");

            p.Now = start.AddYears(1);
            Test.OK(p.HasDemoExpired, "demo should be expired after 1y");

            p.SerialNumber = this.TestSerial;
            // Setting a code saves it at once under this serial's subkey, along with an Expired
            // flag because this demo has expired; this arbitrary value cannot equal the calculated
            // token.
            p.ActivationCode = "GOBBLEDY";
            Test.OK(! p.IsActivated, "invalid activation code should not activate");

            p.ActivationCode = p.CalculateActivationCode();
            Test.OK(p.IsActivated, "valid activation code should activate");
         }

         using (ProductActivation p = BuildTestActivationPrivate()) {
            p.Now = start;
            p.SerialNumber = this.TestSerial;
            // The code saved by the earlier instance is restored lazily when IsActivated reads the
            // stored values.
            Test.OK(p.IsActivated, "activation should persist");
         }

         using (ProductActivation p = BuildTestActivationPrivate()) {
            p.Now = start;
            p.SerialNumber = this.TestSerial;
            Test.OK(p.IsActivated, "activation should still persist");
         }


         DeleteRegistryKey();
     }

      private ProductActivation BuildTestActivationPrivate() {
         ProductActivation result = BuildTestActivation();
         result.RegistryPath = TestKey;
         return result;
      }

      protected virtual ProductActivation BuildTestActivation() {
         // Builds an instance of the runtime type, which needs a public parameterless constructor;
         // the test's dates assume this demo of one month and two days.
         ProductActivation result = (ProductActivation) Activator.CreateInstance(this.GetType());
         result.DemoMonths = 1;
         result.DemoDays = 2;
         result.GroupName = "My Club!";
         return result;
      }

      /// <summary>
      /// Must be a serial that the type's ValidatingSerialNumber handlers accept, since the test
      /// expects it to activate.
      /// </summary>
      protected virtual string TestSerial {
         get { return "XXX"; }
      }

      private static void DeleteRegistryKey() {
         if (Registry.CurrentUser.OpenSubKey(TestKey) != null) {
            Registry.CurrentUser.DeleteSubKeyTree(TestKey);
         }
      }

      private bool _persisted;

      private string _serialNumber;

      private string _systemID;

      private string _activationCode;

      private bool _readInstallDate;

      private DateTime _installDate;

      private bool _readExpiryFlag;

      private bool _forceExpire;

      private string _appRegistryPath;

      private int _demoMonths;

      private bool _usesGroupName;

      private string _groupName;

      /// <summary>
      /// Starts true because there is nothing to load until RegistryPath or SerialNumber is set,
      /// and both setters clear it.
      /// </summary>
      private bool _restored = true;

      private int _demoDays = 30;

      private DateTime _now = DateTime.Now;

   }
}
