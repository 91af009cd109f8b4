/*
 * Stores a club member's profile for the desktop database: a bare ICA_MEMBER row supplies the
 * member ID, and one DCA_MEMBER_PROFILE row keyed by club and member holds the profile fields.
 * Insert creates the member row and takes its generated identity as ID, which InsertProfile and
 * updateProfile then use as the key. Both profile statements go through ExecuteProfileCommand,
 * which binds every field with a StringFormat shared by all members and then tells the club it
 * changed. The formats are built together, once, the first time any of them is read.
 */
using System;
using System.Data;
using System.Drawing;
using JalmeTro.Data;
using JalmeTro.ClubAccounting;
using StringFormat = JalmeTro.Data.StringFormat;


namespace JalmeTro.ClubAccounting.Desktop
{
  public class DesktopMember : Member
  {
    public readonly DesktopClub Club;

    /// <summary>
    /// Keeps the club typed as DesktopClub so its DB object can be used for the member's own
    /// commands.
    /// </summary>
    protected internal DesktopMember(DesktopClub club) : base(club) {
      Club = club;
    }

    public string ContactName
    {
      set { _contactName = value; }
      get { return _contactName; }
    }

    public string ContactPhone
    {
      set { _contactPhone = value; }
      get { return _contactPhone; }
    }


    /// <summary>
    /// Always reports success with an empty error; a failing command surfaces as an exception from
    /// ExecuteProfileCommand, and if no profile row matches the club and member the update changes
    /// nothing yet still returns true.
    /// </summary>
    public override bool updateProfile(out string error, int update_by) {
      error = "";
      ExecuteProfileCommand
        ( @" update DCA_MEMBER_PROFILE
                     set dmp_first_name    = @first_name,
                         dmp_initial       = @initial,
                         dmp_last_name     = @last_name,
                         dmp_tax_id        = @tax_id,
                         dmp_email         = @email,
                         dmp_street1       = @street1,
                         dmp_street2       = @street2,
                         dmp_city          = @city,
                         dmp_subdivision   = @subdivision,
                         dmp_postal_code   = @postal_code,
                         dmp_country       = @country,
                         dmp_home_phone    = @home_phone,
                         dmp_work_phone    = @work_phone,
                         dmp_fax           = @fax,
                         dmp_assoc_no      = @assoc_no,
                         dmp_position      = @position,
                         dmp_contact_name  = @contact_name,
                         dmp_contact_phone = @contact_phone
                   where dmp_club          = @club
                     and dmp_member        = @member
        " );
      return true;
    }

    /// <summary>
    /// The e-mail address is written with the rest of the profile.
    /// </summary>
    public override bool updateEmail() {
      // Rewrites the whole profile, so the result is whatever updateProfile returns, which is
      // always true.
      string error;
      return updateProfile(out error, 0);
    }

    public override void InsertProfile()
    {
      // Keys the new profile row on this member's current ID, so ID must already be set, for
      // example by Insert.
      ExecuteProfileCommand
        ( @" insert into DCA_MEMBER_PROFILE (
                     dmp_first_name,
                     dmp_initial,
                     dmp_last_name,
                     dmp_tax_id,
                     dmp_email,
                     dmp_street1,
                     dmp_street2,
                     dmp_city,
                     dmp_subdivision,
                     dmp_postal_code,
                     dmp_country,
                     dmp_home_phone,
                     dmp_work_phone,
                     dmp_fax,
                     dmp_assoc_no,
                     dmp_position,
                     dmp_contact_name,
                     dmp_contact_phone,
                     dmp_club,
                     dmp_member
                 ) values (
                     @first_name,
                     @initial,
                     @last_name,
                     @tax_id,
                     @email,
                     @street1,
                     @street2,
                     @city,
                     @subdivision,
                     @postal_code,
                     @country,
                     @home_phone,
                     @work_phone,
                     @fax,
                     @assoc_no,
                     @position,
                     @contact_name,
                     @contact_phone,
                     @club,
                     @member
                 ) " );
    }

    public int Insert() {
      // Only the club column is written; the profile fields live in the separate profile table.
      IDbCommand cmd = Club.DB.Cmd
        ( @" insert into ICA_MEMBER (cmb_club)
                   values (@club)
                 " );
      Club.DB.Param(cmd, "@club", Club.ID);
      cmd.ExecuteNonQuery();

      // @@IDENTITY gives the last identity value generated in the session, so it is read straight
      // after the insert to pick up this member's new ID.
      ID = (int) Club.DB.Cmd("select @@IDENTITY").ExecuteScalar();
      return ID;
    }

    /// <summary>
    /// Each format getter builds every format on first use, then returns the shared static
    /// instance.
    /// </summary>
    static public StringFormat FirstNameFormat
    {
      get
      {
        if(_fmt_first_name == null) CreateFormats();
        return _fmt_first_name;
      }
    }

    static public StringFormat InitialFormat
    {
      get
      {
        if(_fmt_initial == null) CreateFormats();
        return _fmt_initial;
      }
    }

    static public StringFormat LastNameFormat
    {
      get
      {
        if(_fmt_last_name == null) CreateFormats();
        return _fmt_last_name;
      }
    }

    static public StringFormat TaxIDFormat
    {
      get
      {
        if(_fmt_tax_id == null) CreateFormats();
        return _fmt_tax_id;
      }
    }

    static public StringFormat EmailFormat
    {
      get
      {
        if(_fmt_email == null) CreateFormats();
        return _fmt_email;
      }
    }

    static public StringFormat Street1Format
    {
      get
      {
        if(_fmt_street1 == null) CreateFormats();
        return _fmt_street1;
      }
    }

    static public StringFormat Street2Format
    {
      get
      {
        if(_fmt_street2 == null) CreateFormats();
        return _fmt_street2;
      }
    }

    static public StringFormat CityFormat
    {
      get
      {
        if(_fmt_city == null) CreateFormats();
        return _fmt_city;
      }
    }

    static public StringFormat SubdivisionFormat
    {
      get
      {
        if(_fmt_subdivision == null) CreateFormats();
        return _fmt_subdivision;
      }
    }

    static public StringFormat PostalCodeFormat
    {
      get
      {
        if(_fmt_postal_code == null) CreateFormats();
        return _fmt_postal_code;
      }
    }

    static public StringFormat CountryFormat
    {
      get
      {
        if(_fmt_country == null) CreateFormats();
        return _fmt_country;
      }
    }

    static public StringFormat HomePhoneFormat
    {
      get
      {
        if(_fmt_home_phone == null) CreateFormats();
        return _fmt_home_phone;
      }
    }

    static public StringFormat WorkPhoneFormat
    {
      get
      {
        if(_fmt_work_phone == null) CreateFormats();
        return _fmt_work_phone;
      }
    }

    static public StringFormat FaxFormat
    {
      get
      {
        if(_fmt_fax == null) CreateFormats();
        return _fmt_fax;
      }
    }

    static public StringFormat AssociationNoFormat
    {
      get
      {
        if(_fmt_assoc_no == null) CreateFormats();
        return _fmt_assoc_no;
      }
    }

    static public StringFormat PositionFormat
    {
      get
      {
        if(_fmt_position == null) CreateFormats();
        return _fmt_position;
      }
    }

    static public StringFormat ContactNameFormat
    {
      get
      {
        if(_fmt_contact_name == null) CreateFormats();
        return _fmt_contact_name;
      }
    }

    static public StringFormat ContactPhoneFormat
    {
      get
      {
        if(_fmt_contact_phone == null) CreateFormats();
        return _fmt_contact_phone;
      }
    }


    public int UniqueId;

    public int StateIndex;

    private int _countryIndex;

    public int CountryIndex
    {
      set
      {
        _countryIndex = value;
        // Index 0 sets Country to "us"; any other value, for example 1 or 5 or -1, sets it to
        // "ca".
        Country = (_countryIndex == 0 ? "us" : "ca");
      }
      get { return _countryIndex; }
    }

    public string MobilePhone;

    public Bitmap Photo;

    private string _contactName = "";
    private string _contactPhone = "";

    public DateTime FirstContribution;
    public DateTime WithdrawalDate;

    public string GetDisplayName()
    {
      return Name;
    }

    /// <summary>
    /// Beyond the base attributes only ContactPhone is copied, and only when the source is a
    /// DesktopMember; ContactName keeps its current value.
    /// </summary>
    public override void CopyAttributes(Member _member)
    {
      base.CopyAttributes(_member);

      DesktopMember deskmem;
      if(_member is DesktopMember)
      {
        deskmem = (DesktopMember)_member;
        ContactPhone = deskmem.ContactPhone;
      }
    }

    /// <summary>
    /// Locks on the DesktopClub type object and rechecks each field inside the lock, so callers
    /// racing on first use create each format only once even though the getters test their field
    /// outside the lock.
    /// </summary>
    private static void CreateFormats()
    {
      lock(typeof(DesktopClub))
      {
        if(_fmt_first_name == null) _fmt_first_name = new StringFormat(32);
        if(_fmt_initial == null) _fmt_initial = new StringFormat(32);
        if(_fmt_last_name == null) _fmt_last_name = new StringFormat(32);
        if(_fmt_tax_id == null) _fmt_tax_id = new StringFormat(9);
        if(_fmt_email == null) _fmt_email = new StringFormat(50);
        if(_fmt_street1 == null) _fmt_street1 = new StringFormat(128);
        if(_fmt_street2 == null) _fmt_street2 = new StringFormat(128);
        if(_fmt_city == null) _fmt_city = new StringFormat(50);
        if(_fmt_subdivision == null) _fmt_subdivision = new StringFormat(50);
        if(_fmt_postal_code == null) _fmt_postal_code = new StringFormat(16);
        if(_fmt_country == null) _fmt_country = new StringFormat(2);
        if(_fmt_home_phone == null) _fmt_home_phone = new StringFormat(20);
        if(_fmt_work_phone == null) _fmt_work_phone = new StringFormat(20);
        if(_fmt_fax == null) _fmt_fax = new StringFormat(20);
        if(_fmt_assoc_no == null) _fmt_assoc_no = new StringFormat(16);
        if(_fmt_position == null) _fmt_position = new StringFormat(20);
        if(_fmt_contact_name == null) _fmt_contact_name = new StringFormat(32);
        if(_fmt_contact_phone == null) _fmt_contact_phone = new StringFormat(20);
      }
    }

    /// <summary>
    /// Static, so one set of formats serves every member instance.
    /// </summary>
    static private StringFormat _fmt_first_name;
    static private StringFormat _fmt_initial;
    static private StringFormat _fmt_last_name;
    static private StringFormat _fmt_tax_id;
    static private StringFormat _fmt_email;
    static private StringFormat _fmt_street1;
    static private StringFormat _fmt_street2;
    static private StringFormat _fmt_city;
    static private StringFormat _fmt_subdivision;
    static private StringFormat _fmt_postal_code;
    static private StringFormat _fmt_country;
    static private StringFormat _fmt_home_phone;
    static private StringFormat _fmt_work_phone;
    static private StringFormat _fmt_fax;
    static private StringFormat _fmt_assoc_no;
    static private StringFormat _fmt_position;
    static private StringFormat _fmt_contact_name;
    static private StringFormat _fmt_contact_phone;

    /// <summary>
    /// Binds every parameter used by both the profile insert and update, so either statement text
    /// can be passed in, and binds more values than neither statement would need to drop.
    /// </summary>
    void ExecuteProfileCommand(string commandText)
    {
      IDbCommand cmd = Club.DB.Cmd(commandText);
      Club.DB.Param(cmd, "@first_name", FirstNameFormat, FirstName);
      Club.DB.Param(cmd, "@initial", InitialFormat, Initial);
      Club.DB.Param(cmd, "@last_name", LastNameFormat, LastName);
      // Dashes are removed from the tax ID before binding, e.g. "12-345" becomes "12345".
      Club.DB.Param(cmd, "@tax_id", TaxIDFormat, SSN.Replace("-", ""));
      Club.DB.Param(cmd, "@email", EmailFormat, Email);
      Club.DB.Param(cmd, "@street1", Street1Format, Street1);
      Club.DB.Param(cmd, "@street2", Street2Format, Street2);
      Club.DB.Param(cmd, "@city", CityFormat, City);
      // Several parameters take values stored under other names: State for subdivision, Zip for
      // postal code, NAICNo for the association number, Role for position and Contact for contact
      // name.
      Club.DB.Param(cmd, "@subdivision", SubdivisionFormat, State);
      Club.DB.Param(cmd, "@postal_code", PostalCodeFormat, Zip);
      Club.DB.Param(cmd, "@country", CountryFormat, Country);
      Club.DB.Param(cmd, "@home_phone", HomePhoneFormat, HomePh);
      Club.DB.Param(cmd, "@work_phone", WorkPhoneFormat, WorkPh);
      Club.DB.Param(cmd, "@fax", FaxFormat, Fax);
      Club.DB.Param(cmd, "@assoc_no", AssociationNoFormat, NAICNo);
      Club.DB.Param(cmd, "@position", PositionFormat, Role);
      Club.DB.Param(cmd, "@contact_name", ContactNameFormat, Contact);
      Club.DB.Param(cmd, "@contact_phone", ContactPhoneFormat, ContactPhone);
      Club.DB.Param(cmd, "@club", Club.ID);
      Club.DB.Param(cmd, "@member", ID);
      cmd.ExecuteNonQuery();
      // Runs only after the command succeeds; an exception from ExecuteNonQuery skips the club
      // notification.
      Club.Updated();
    }
  }
}
