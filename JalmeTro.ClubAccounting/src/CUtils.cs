/*
 * Collects static helpers used across club accounting: a country table keyed by two-letter codes,
 * a set of formatters and converters, and helpers that split money amounts. The country table is
 * built and sorted by name once in the static constructor and is only read afterwards, by both
 * countriesByAbbr overloads. The getIntPart and getFloatPart overloads each funnel into one
 * four-argument worker, which uses isZero for the blank-on-zero rule, formats the value with a
 * period, and cuts the text at that period. setBraces and braceToChar add or strip the parentheses
 * used for negative amounts. Apart from the ref argument of AlternateValues, no method here
 * changes state after the static constructor.
 */
namespace JalmeTro.ClubAccounting {
	using System;
    using System.Collections;
    using System.Configuration;
    using System.Data.SqlTypes;
    using System.Globalization;
    using System.Security.Cryptography;
    using System.Text;

	public sealed class CUtils {
        /// <summary>
        /// Country entry pairing a code with a display name; IComparable orders entries by name, so
        /// ArrayList.Sort in the static constructor gives alphabetical order.
        /// </summary>
        public class CCountry : IComparable{
            public string abbr;
            public string name;
            public CCountry(string _abbr, string _name) {
                abbr = _abbr;
                name = _name;
            }
            /// <summary>
            /// Compares names with string.CompareTo, which is culture-sensitive; an argument that
            /// is not a CCountry, including null, throws ArgumentException rather than sorting
            /// first.
            /// </summary>
            public int CompareTo(object obj) {
                if(obj is CCountry) {
                    CCountry _this = this;
                    CCountry other = (CCountry)obj;
                    return _this.name.CompareTo(other.name);
                }

                else {
                    throw new ArgumentException("object is not a CCountry");
                }
            }
        }
        /// <summary>
        /// Filled once by the static constructor and only read afterwards; holds CCountry items in
        /// name order.
        /// </summary>
        static private ArrayList countries;
        /// <summary>
        /// A null handler makes the call a no-op, so long operations can report progress whether or
        /// not a dialog exists.
        /// </summary>
        static public void UpdateProgressDialog(IProgressHandler progressDialog, double value) {
            if (progressDialog != null) {
                progressDialog.Progress(value);
            }
        }

        /// <summary>
        /// Same null rule as the one-argument form, forwarding both the value and the message.
        /// </summary>
        static public void UpdateProgressDialog(IProgressHandler progressDialog, string message, double value) {
            if (progressDialog != null) {
                progressDialog.Progress(value, message);
            }
        }

        /// <summary>
        /// Runs once before CUtils is first used, so the country list exists by the time either
        /// countriesByAbbr overload runs; entries may be added in any order because the closing
        /// Sort puts them in name order.
        /// </summary>
        static CUtils() {
            CUtils.countries = new ArrayList();
            CUtils.countries.Add(new CCountry("AF", "Afghanistan"));
            CUtils.countries.Add(new CCountry("AL", "Albania"));
            CUtils.countries.Add(new CCountry("AG", "Algeria"));
            CUtils.countries.Add(new CCountry("AN", "Andorra"));
            CUtils.countries.Add(new CCountry("AO", "Angola"));
            CUtils.countries.Add(new CCountry("AC", "Antigua and Barbuda"));
            CUtils.countries.Add(new CCountry("AR", "Argentina"));
            CUtils.countries.Add(new CCountry("AM", "Armenia"));
            CUtils.countries.Add(new CCountry("AS", "Australia"));
            CUtils.countries.Add(new CCountry("AU", "Austria"));
            CUtils.countries.Add(new CCountry("AJ", "Azerbaijan"));
            CUtils.countries.Add(new CCountry("BF", "Bahamas, The"));
            CUtils.countries.Add(new CCountry("BA", "Bahrain"));
            CUtils.countries.Add(new CCountry("BG", "Bangladesh"));
            CUtils.countries.Add(new CCountry("BB", "Barbados"));
            CUtils.countries.Add(new CCountry("BO", "Belarus"));
            CUtils.countries.Add(new CCountry("BE", "Belgium"));
            CUtils.countries.Add(new CCountry("BH", "Belize"));
            CUtils.countries.Add(new CCountry("BN", "Benin"));
            CUtils.countries.Add(new CCountry("BT", "Bhutan"));
            CUtils.countries.Add(new CCountry("BL", "Bolivia"));
            CUtils.countries.Add(new CCountry("BK", "Bosnia and Herzegovina"));
            CUtils.countries.Add(new CCountry("BC", "Botswana"));
            CUtils.countries.Add(new CCountry("BR", "Brazil"));
            CUtils.countries.Add(new CCountry("BX", "Brunei"));
            CUtils.countries.Add(new CCountry("BU", "Bulgaria"));
            CUtils.countries.Add(new CCountry("UV", "Burkina Faso"));
            CUtils.countries.Add(new CCountry("BM", "Burma"));
            CUtils.countries.Add(new CCountry("BY", "Burundi"));
            CUtils.countries.Add(new CCountry("CB", "Cambodia"));
            CUtils.countries.Add(new CCountry("CM", "Cameroon"));
            CUtils.countries.Add(new CCountry("CA", "Canada"));
            CUtils.countries.Add(new CCountry("CV", "Cape Verde"));
            CUtils.countries.Add(new CCountry("CT", "Central African Republic"));
            CUtils.countries.Add(new CCountry("CD", "Chad"));
            CUtils.countries.Add(new CCountry("CI", "Chile"));
            CUtils.countries.Add(new CCountry("CH", "China"));
            CUtils.countries.Add(new CCountry("CO", "Colombia"));
            CUtils.countries.Add(new CCountry("CN", "Comoros"));
            CUtils.countries.Add(new CCountry("CF", "Republic of Congo"));
            CUtils.countries.Add(new CCountry("CG", "Dem. Republic of Congo"));
            CUtils.countries.Add(new CCountry("CS", "Costa Rica"));
            CUtils.countries.Add(new CCountry("IV", "Cote d'Ivoire"));
            CUtils.countries.Add(new CCountry("HR", "Croatia"));
            CUtils.countries.Add(new CCountry("CU", "Cuba"));
            CUtils.countries.Add(new CCountry("CY", "Cyprus"));
            CUtils.countries.Add(new CCountry("EZ", "Czech Republic"));
            CUtils.countries.Add(new CCountry("DA", "Denmark"));
            CUtils.countries.Add(new CCountry("DJ", "Djibouti"));
            CUtils.countries.Add(new CCountry("DO", "Dominica"));
            CUtils.countries.Add(new CCountry("DR", "Dominican Republic"));
            CUtils.countries.Add(new CCountry("EC", "Ecuador"));
            CUtils.countries.Add(new CCountry("EG", "Egypt"));
            CUtils.countries.Add(new CCountry("ES", "El Salvador"));
            CUtils.countries.Add(new CCountry("EK", "Equatorial Guinea"));
            CUtils.countries.Add(new CCountry("ER", "Eritrea"));
            CUtils.countries.Add(new CCountry("EN", "Estonia"));
            CUtils.countries.Add(new CCountry("ET", "Ethiopia"));
            CUtils.countries.Add(new CCountry("FJ", "Fiji"));
            CUtils.countries.Add(new CCountry("FI", "Finland"));
            CUtils.countries.Add(new CCountry("FR", "France"));
            CUtils.countries.Add(new CCountry("GB", "Gabon"));
            CUtils.countries.Add(new CCountry("GA", "Gambia, The"));
            CUtils.countries.Add(new CCountry("GG", "Georgia"));
            CUtils.countries.Add(new CCountry("GM", "Germany"));
            CUtils.countries.Add(new CCountry("GH", "Ghana"));
            CUtils.countries.Add(new CCountry("GR", "Greece"));
            CUtils.countries.Add(new CCountry("GJ", "Grenada"));
            CUtils.countries.Add(new CCountry("GT", "Guatemala"));
            CUtils.countries.Add(new CCountry("GV", "Guinea"));
            CUtils.countries.Add(new CCountry("PU", "Guinea-Bissau"));
            CUtils.countries.Add(new CCountry("GY", "Guyana"));
            CUtils.countries.Add(new CCountry("HA", "Haiti"));
            CUtils.countries.Add(new CCountry("VT", "Holy See"));
            CUtils.countries.Add(new CCountry("HO", "Honduras"));
            CUtils.countries.Add(new CCountry("HU", "Hungary"));
            CUtils.countries.Add(new CCountry("IC", "Iceland"));
            CUtils.countries.Add(new CCountry("IN", "India"));
            CUtils.countries.Add(new CCountry("ID", "Indonesia"));
            CUtils.countries.Add(new CCountry("IR", "Iran"));
            CUtils.countries.Add(new CCountry("IZ", "Iraq"));
            CUtils.countries.Add(new CCountry("EI", "Ireland"));
            CUtils.countries.Add(new CCountry("IS", "Israel"));
            CUtils.countries.Add(new CCountry("IT", "Italy"));
            CUtils.countries.Add(new CCountry("JM", "Jamaica"));
            CUtils.countries.Add(new CCountry("JA", "Japan"));
            CUtils.countries.Add(new CCountry("JO", "Jordan"));
            CUtils.countries.Add(new CCountry("KZ", "Kazakhstan"));
            CUtils.countries.Add(new CCountry("KE", "Kenya"));
            CUtils.countries.Add(new CCountry("KR", "Kiribati"));
            CUtils.countries.Add(new CCountry("KN", "Korea, North"));
            CUtils.countries.Add(new CCountry("KS", "Korea, South"));
            CUtils.countries.Add(new CCountry("KU", "Kuwait"));
            CUtils.countries.Add(new CCountry("KG", "Kyrgyzstan"));
            CUtils.countries.Add(new CCountry("LA", "Laos"));
            CUtils.countries.Add(new CCountry("LG", "Latvia"));
            CUtils.countries.Add(new CCountry("LE", "Lebanon"));
            CUtils.countries.Add(new CCountry("LT", "Lesotho"));
            CUtils.countries.Add(new CCountry("LI", "Liberia"));
            CUtils.countries.Add(new CCountry("LY", "Libya"));
            CUtils.countries.Add(new CCountry("LS", "Liechtenstein"));
            CUtils.countries.Add(new CCountry("LH", "Lithuania"));
            CUtils.countries.Add(new CCountry("LU", "Luxembourg"));
            CUtils.countries.Add(new CCountry("MK", "Macedonia"));
            CUtils.countries.Add(new CCountry("MA", "Madagascar"));
            CUtils.countries.Add(new CCountry("MI", "Malawi"));
            CUtils.countries.Add(new CCountry("MY", "Malaysia"));
            CUtils.countries.Add(new CCountry("MV", "Maldives"));
            CUtils.countries.Add(new CCountry("ML", "Mali"));
            CUtils.countries.Add(new CCountry("MT", "Malta"));
            CUtils.countries.Add(new CCountry("RM", "Marshall Islands"));
            CUtils.countries.Add(new CCountry("MR", "Mauritania"));
            CUtils.countries.Add(new CCountry("MP", "Mauritius"));
            CUtils.countries.Add(new CCountry("MX", "Mexico"));
            CUtils.countries.Add(new CCountry("FM", "Micronesia"));
            CUtils.countries.Add(new CCountry("MD", "Moldova"));
            CUtils.countries.Add(new CCountry("MN", "Monaco"));
            CUtils.countries.Add(new CCountry("MG", "Mongolia"));
            CUtils.countries.Add(new CCountry("MO", "Morocco"));
            CUtils.countries.Add(new CCountry("MZ", "Mozambique"));
            CUtils.countries.Add(new CCountry("WA", "Namibia"));
            CUtils.countries.Add(new CCountry("NR", "Nauru"));
            CUtils.countries.Add(new CCountry("NP", "Nepal"));
            CUtils.countries.Add(new CCountry("NL", "Netherlands"));
            CUtils.countries.Add(new CCountry("NZ", "New Zealand"));
            CUtils.countries.Add(new CCountry("NU", "Nicaragua"));
            CUtils.countries.Add(new CCountry("NG", "Niger"));
            CUtils.countries.Add(new CCountry("NI", "Nigeria"));
            CUtils.countries.Add(new CCountry("NO", "Norway"));
            CUtils.countries.Add(new CCountry("MU", "Oman"));
            CUtils.countries.Add(new CCountry("PK", "Pakistan"));
            CUtils.countries.Add(new CCountry("PS", "Palau"));
            CUtils.countries.Add(new CCountry("PM", "Panama"));
            CUtils.countries.Add(new CCountry("PP", "Papua New Guinea"));
            CUtils.countries.Add(new CCountry("PA", "Paraguay"));
            CUtils.countries.Add(new CCountry("PE", "Peru"));
            CUtils.countries.Add(new CCountry("RP", "Philippines"));
            CUtils.countries.Add(new CCountry("PL", "Poland"));
            CUtils.countries.Add(new CCountry("PO", "Portugal"));
            CUtils.countries.Add(new CCountry("QA", "Qatar"));
            CUtils.countries.Add(new CCountry("RO", "Romania"));
            CUtils.countries.Add(new CCountry("RU", "Russia"));
            CUtils.countries.Add(new CCountry("RW", "Rwanda"));
            CUtils.countries.Add(new CCountry("SC", "Saint Kitts and Nevis"));
            CUtils.countries.Add(new CCountry("ST", "Saint Lucia"));
            CUtils.countries.Add(new CCountry("VC", "Saint Vincent and the Grenadines"));
            CUtils.countries.Add(new CCountry("WS", "Samoa"));
            CUtils.countries.Add(new CCountry("SM", "San Marino"));
            CUtils.countries.Add(new CCountry("TP", "Sao Tome and Principe"));
            CUtils.countries.Add(new CCountry("SA", "Saudi Arabia"));
            CUtils.countries.Add(new CCountry("SG", "Senegal"));
            CUtils.countries.Add(new CCountry("SE", "Seychelles"));
            CUtils.countries.Add(new CCountry("SL", "Sierra Leone"));
            CUtils.countries.Add(new CCountry("SN", "Singapore"));
            CUtils.countries.Add(new CCountry("LO", "Slovakia"));
            CUtils.countries.Add(new CCountry("SI", "Slovenia"));
            CUtils.countries.Add(new CCountry("BP", "Solomon Islands"));
            CUtils.countries.Add(new CCountry("SO", "Somalia"));
            CUtils.countries.Add(new CCountry("SF", "South Africa"));
            CUtils.countries.Add(new CCountry("SP", "Spain"));
            CUtils.countries.Add(new CCountry("CE", "Sri Lanka"));
            CUtils.countries.Add(new CCountry("SU", "Sudan"));
            CUtils.countries.Add(new CCountry("NS", "Suriname"));
            CUtils.countries.Add(new CCountry("WZ", "Swaziland"));
            CUtils.countries.Add(new CCountry("SW", "Sweden"));
            CUtils.countries.Add(new CCountry("SZ", "Switzerland"));
            CUtils.countries.Add(new CCountry("SY", "Syria"));
            CUtils.countries.Add(new CCountry("TI", "Tajikistan"));
            CUtils.countries.Add(new CCountry("TZ", "Tanzania"));
            CUtils.countries.Add(new CCountry("TH", "Thailand"));
            CUtils.countries.Add(new CCountry("TO", "Togo"));
            CUtils.countries.Add(new CCountry("TN", "Tonga"));
            CUtils.countries.Add(new CCountry("TD", "Trinidad and Tobago"));
            CUtils.countries.Add(new CCountry("TS", "Tunisia"));
            CUtils.countries.Add(new CCountry("TU", "Turkey"));
            CUtils.countries.Add(new CCountry("TX", "Turkmenistan"));
            CUtils.countries.Add(new CCountry("TV", "Tuvalu"));
            CUtils.countries.Add(new CCountry("UG", "Uganda"));
            CUtils.countries.Add(new CCountry("UP", "Ukraine"));
            CUtils.countries.Add(new CCountry("TC", "United Arab Emirates"));
            CUtils.countries.Add(new CCountry("UK", "United Kingdom"));
            CUtils.countries.Add(new CCountry("US", "United States"));
            CUtils.countries.Add(new CCountry("UY", "Uruguay"));
            CUtils.countries.Add(new CCountry("UZ", "Uzbekistan"));
            CUtils.countries.Add(new CCountry("NH", "Vanuatu"));
            CUtils.countries.Add(new CCountry("VE", "Venezuela"));
            CUtils.countries.Add(new CCountry("VM", "Vietnam"));
            CUtils.countries.Add(new CCountry("YM", "Yemen"));
            CUtils.countries.Add(new CCountry("ZA", "Zambia"));
            CUtils.countries.Add(new CCountry("ZI", "Zimbabwe"));
            CUtils.countries.Add(new CCountry("SR", "Serbia"));
            CUtils.countries.Add(new CCountry("MW", "Montenegro"));
            CUtils.countries.Add(new CCountry("TW", "Taiwan"));
            
            // Uses CCountry.CompareTo, so the order is by display name, not by code: "Serbia",
            // added near the end, lands between "Senegal" and "Seychelles".
            CUtils.countries.Sort();
        }


        /// <summary>
        /// Linear scan with case-sensitive Equals that returns the first matching name: "US" gives
        /// "United States" while "us" gives an empty string, as does a null or unknown code.
        /// </summary>
        public static string countriesByAbbr(string abbr) {
            foreach(CCountry cc in CUtils.countries) {
                if(cc.abbr.Equals(abbr)) {
                    return cc.name;
                }
            }

            return "";
        }

        /// <summary>
        /// Builds a new list on each call, with United States and Canada placed first and then
        /// every sorted entry, so those two appear both at the top and in their alphabetical place.
        /// The sorted part holds the same CCountry objects as the static table, so changing their
        /// fields changes the table.
        /// </summary>
        public static ArrayList countriesByAbbr() {
            ArrayList retVal = new ArrayList();
            retVal.Add(new CCountry("US", "United States"));
            retVal.Add(new CCountry("CA", "Canada"));

            foreach (CCountry cc in CUtils.countries) {
                retVal.Add(cc);
            }

            return retVal;
        }

        /// <summary>
        /// Private constructor keeps the class from being instantiated; every member is used
        /// through the type name.
        /// </summary>
        private CUtils() {
        }

		/// <summary>
		/// Toggles a between b and c and returns the new value: with b "yes" and c "no", an a of
		/// "yes" becomes "no", and any other a, including "no", becomes "yes". The comparison is
		/// case-sensitive, and a null a throws NullReferenceException.
		/// </summary>
		static public string AlternateValues(ref string a, string b, string c) {
			if(a.Equals(b)) {
				a = c;
			}
			
			else {
				a = b;
			}

			return a;
		}
		
		/// <summary>
		/// Returns an empty string for null and value.ToString() otherwise, so callers can
		/// concatenate or compare the result without a null check.
		/// </summary>
		static public string notNull(object value) {
			if(value == null) {
                return "";
			}
			
			else {
                return value.ToString();
			}
		}	
			
        
        /// <summary>
        /// Only a value of exactly ten characters is changed. The inserts run from right to left so
        /// earlier positions stay valid: "1234567890" becomes "123456-7890", then "123)456-7890",
        /// then "(123)456-7890". Other lengths come back as given, and a null argument throws.
        /// </summary>
        static public string toPhoneFormat(string val) {
            if(val.Length == 10) {
                val = val.Insert(6, "-");
                val = val.Insert(3, ")");
                val = val.Insert(0, "(");
            }
			
            return val;
        }
			
        /// <summary>
        /// Nine characters become groups of 3, 2 and 4. The insert at 5 runs before the insert at 3
        /// so the first index is not shifted: "123456789" becomes "12345-6789", then "123-45-6789".
        /// The characters are not checked to be digits.
        /// </summary>
        static public string toSSNFormat(string val) {
            if(val.Length == 9) {
                val = val.Insert(5, "-");
                val = val.Insert(3, "-");
            }
			
            return val;
        }
			
		/// <summary>
		/// Hashes the UTF-8 bytes of the password with MD5 and returns the 16-byte digest as 32
		/// lowercase hex characters; equal passwords always give equal strings, so stored values
		/// can be compared directly.
		/// </summary>
		public static string getPasswordHash(string password) {
            System.Text.Encoder encoder = System.Text.Encoding.UTF8.GetEncoder();

            char[] unicodeChars = password.ToCharArray();

            // Declare an unsigned byte array with this length
            Byte[] utf8Bytes = new Byte[encoder.GetByteCount(unicodeChars, 0, unicodeChars.Length, true)];
            // Load UTF8 bytes into the utf8Bytes array and get the actual length
            int bytesUsed = encoder.GetBytes(unicodeChars, 0, unicodeChars.Length, utf8Bytes, 0, true);

            Byte[] b = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(utf8Bytes);
            StringBuilder temp = new StringBuilder();

            // Each byte becomes two characters, high nibble first, by indexing the digit string:
            // byte 0x3C gives "3" then "c".
            foreach (byte chr in b) {
                temp.Append("0123456789abcdef"[chr >> 4]);
                temp.Append("0123456789abcdef"[chr & 0xf]);
            }

            string hashPassword = temp.ToString();

            return hashPassword;
		}

        /// <summary>
        /// Maps the empty string to SqlString.Null so an empty field is stored as a database NULL;
        /// any other string, including whitespace, is wrapped as a value.
        /// </summary>
        public static SqlString nullIfEmpty(string value) {
            if (value != "") {
                return new SqlString(value);
            } else {
                return SqlString.Null;
            }
        }

        /// <summary>
        /// Zero becomes SqlByte.Null and any other value is wrapped. The short, int and long
        /// overloads below follow the same rule, so a real zero cannot be stored through any of
        /// them.
        /// </summary>
        public static SqlByte nullIfZero(byte value) {
            if (value != 0) {
                return new SqlByte(value);
            } else {
                return SqlByte.Null;
            }
        }

        public static SqlInt16 nullIfZero(short value) {
            if (value != 0) {
                return new SqlInt16(value);
            } else {
                return SqlInt16.Null;
            }
        }

        public static SqlInt32 nullIfZero(int value) {
            if (value != 0) {
                return new SqlInt32(value);
            } else {
                return SqlInt32.Null;
            }
        }

        public static SqlInt64 nullIfZero(long value) {
            if (value != 0) {
                return new SqlInt64(value);
            } else {
                return SqlInt64.Null;
            }
        }

        /// <summary>
        /// Linear membership test; an empty array gives false and a null array throws.
        /// </summary>
        static public bool idInsideParameters(int id, int[] parameters) {
            for(int i = 0; i < parameters.Length; i++) {
                if (id == parameters[i]) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Wraps the two values in an array and defers to the array form.
        /// </summary>
        static public double Max(double value1, double value2) {
            double[] inputArray = {value1, value2};
            return Max(inputArray);
        }

        /// <summary>
        /// Starts from double.MinValue, so an empty array returns double.MinValue instead of
        /// throwing; NaN items never win the comparison.
        /// </summary>
        static public double Max(double[] values) {
            double retVal = double.MinValue;

            double current;
            foreach(double value in values) {
                current = (double)value;

                if(current > retVal) {
                    retVal = current;
                }
            }

            return retVal;
        }

        static public double Min(double value1, double value2) {
            double[] inputArray = {value1, value2};
            return Min(inputArray);
        }

        /// <summary>
        /// Mirror of Max that starts from double.MaxValue, which is also what an empty array
        /// returns.
        /// </summary>
        static public double Min(double[] values) {
            double retVal = double.MaxValue;

            double current;
            foreach(double value in values) {
                current = (double)value;

                if(current < retVal) {
                    retVal = current;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Hard-wired to false.
        /// </summary>
        static public bool isBeta() {
            return false;
        }

        /// <summary>
        /// Scales p by 10 to the power of number and rounds to a whole number, so true means p
        /// rounds to zero at that many decimals. isZero(0.004, 2) scales to 0.4, rounds to 0 and
        /// returns true; isZero(0.006, 2) scales to 0.6, rounds to 1 and returns false. Math.Round
        /// rounds exact halves to the even neighbour by default.
        /// </summary>
        static public bool isZero(double p, int number) {
            double d_trunc = Math.Round(p * Math.Pow(10, number));
            if(d_trunc == 0) {
                return true;
            }

            else {
                return false;
            }
        }

        /// <summary>
        /// Parses with NumberStyles.Number in the current culture; text that fails to parse leaves
        /// val at 0, which the default flags turn into an empty string.
        /// </summary>
        static public string getIntPart(string value) {
            double val = 0;
            double.TryParse(value, NumberStyles.Number, null, out val);

            return getIntPart(val);
        }

        static public string getFloatPart(string value) {
            double val = 0;
            double.TryParse(value, NumberStyles.Number, null, out val);

            return getFloatPart(val);
        }

        static public string getIntPart(double value) {
            return getIntPart(value, false, false, false);
        }

        static public string getIntPart(double value, bool braces) {
            return getIntPart(value, braces, false, false);
        }

        static public string getIntPart(double value, bool braces, bool returnZeroes) {
            return getIntPart(value, braces, returnZeroes, false);
        }

        /// <summary>
        /// Same parsing rule as the one-argument string form, then forwards all three flags.
        /// </summary>
        static public string getIntPart(string value, bool braces, bool returnZeroes, bool addDecimalPoint) {
            double val = 0;
            double.TryParse(value, NumberStyles.Number, null, out val);

            return getIntPart(val, braces, returnZeroes, addDecimalPoint);
        }

        /// <summary>
        /// Core integer-part worker. A value that rounds to zero at two places gives "" unless
        /// returnZeroes is set. Otherwise the value is formatted with two decimals in the invariant
        /// culture, which always contains a period, and the text before the first period is
        /// returned: 1234.567 becomes "1234.57" and yields "1234", and 0.999 becomes "1.00" and
        /// yields "1".
        /// </summary>
        static public string getIntPart(double value, bool braces, bool returnZeroes, bool addDecimalPoint) {
            if(isZero(value, 2) && !returnZeroes) {
                return "";
            }
				
            string retVal = value.ToString("0.00", CultureInfo.InvariantCulture);
				
            // When braces is set, the text comes from Format.Financial instead, and the cut is
            // made at the first period in that text.
            if(braces) {
                retVal = Format.Financial(value);
            }
				
            int pos      = retVal.IndexOf(".");
            string front = retVal.Substring(0, pos);
            string end	 = retVal.Substring(pos + 1);
            // Appends a period only to a non-empty front, giving "1234." for the example above.
            if(addDecimalPoint && front != "") {
                front = front + ".";
            }

            return front;
        }

        /// <summary>
        /// A negative value is shown as its rounded absolute value in parentheses, so -3.456
        /// becomes "(3.46)"; any other value is rounded to two places, so 2.5 becomes "2.50".
        /// ToString has no culture argument here, so the decimal separator follows the current
        /// culture.
        /// </summary>
        static public string setBraces(double value) {
            if(value < 0) {
				return "("+(Math.Round(Math.Abs(value), 2).ToString("0.00"))+")";
            }
				
            else {
                double roundedval = Math.Round(value, 2);
                return roundedval.ToString("0.00");
            }
        }

        static public string setBraces(string value) {
            // Empty text returns "" directly. Other text is parsed like getIntPart, so unparsable
            // text, including null, formats as "0.00".
            if (value == "") { return ""; }
            double val = 0;
            double.TryParse(value, NumberStyles.Number, null, out val);

            return setBraces(val);
        }

        static public string braceToChar(string value) {
            return braceToChar(value, "");
        }

        static public string braceToChar(string value, string symbol) {
            return braceToChar(value, symbol, false);
        }

        /// <summary>
        /// Replaces both parentheses with symbol, so the default empty symbol strips them: "(3.46)"
        /// becomes "3.46", and the symbol "-" gives "-3.46-". addPeriod appends a period only when
        /// some text is left.
        /// </summary>
        static public string braceToChar(string value, string symbol, bool addPeriod) {
            value = value.Replace(")", symbol).Replace("(", symbol);

            if(addPeriod && value.Length > 0) {
                value = value + ".";
            }

            return value;
        }

        static public string getFloatPart(double value) {
            return getFloatPart(value, false, false, 2);
        }

        static public string getFloatPart(double value, bool braces) {
            return getFloatPart(value, braces, false, 2);
        }

        static public string getFloatPart(double value, bool braces, bool returnZeroes) {
            return getFloatPart(value, braces, returnZeroes, 2);
        }

        /// <summary>
        /// Core fractional-part worker. It builds a format with num_of_digits zeros after the
        /// period, formats the value in the invariant culture, and returns the text after the first
        /// period: with two digits, 12.5 becomes "12.50" and yields "50". The zero test uses the
        /// same digit count, so with two digits 0.004 yields "" unless returnZeroes is set.
        /// </summary>
        static public string getFloatPart(double value, bool braces, bool returnZeroes, int num_of_digits) {
            if(isZero(value, num_of_digits) && !returnZeroes) {
                return "";
            }

            string format = "";
            for (int i = 0; i < num_of_digits; i++) {
                format += "0";
            }

            string retVal = value.ToString("0." + format, CultureInfo.InvariantCulture);
            // When braces is set, the text comes from Format.Financial with the same digit count,
            // and the same cut is applied.
            if(braces) {
                retVal = Format.Financial(value, num_of_digits);
            }
				
            int pos 	= retVal.IndexOf(".");
            string end 		= retVal.Substring(pos + 1);
            return end;
        }

        /// <summary>
        /// Walks from the end so that removing index i never shifts characters still to be visited.
        /// Only ASCII '0' to '9' survive, so "(123) 456-7890" becomes "1234567890".
        /// </summary>
        public static string removeNonDigits(string value) {
            for (int i = value.Length - 1; i >= 0; i--) {
                if (value[i] < '0' || value[i] > '9') {
                    value = value.Remove(i, 1);
                }
            }

            return value;
        }

        /// <summary>
        /// Swaps each period for a space, keeping the length the same, so "12.50" becomes "12 50".
        /// </summary>
        public static string hideDecimalPoint(string value) {
            return value.Replace('.', ' ');
        }
				
        /// <summary>
        /// Collapses each whitespace run that comes before a non-whitespace character into one
        /// space and drops trailing whitespace. A leading run also becomes one space, so "  a \t b
        /// " gives " a b". Null input, or input with no non-whitespace character, returns null.
        /// </summary>
        static public string TrimInteriorToo(string name) {
            if (name == null) {
                return null;
            }

            StringBuilder squeezed = new StringBuilder(name.Length);
            bool previous_space = false;
            foreach (char ch in name) {
                if (char.IsWhiteSpace(ch)) {
                    previous_space = true;
                } else {
                    if (previous_space) {
                        squeezed.Append(' ');
                    }
                    squeezed.Append(ch);
                    previous_space = false;
                }
            }

            if (squeezed.Length == 0) {
                return null;
            }
            else {
                return squeezed.ToString();
            }
        }

        static public bool RoundDecimalsInDB() {
            // Reads the RoundDecimalsInDB app setting; only the exact text "1" means true, so a
            // missing key or any other value gives false.
            return ConfigurationManager.AppSettings["RoundDecimalsInDB"] == "1";
        }

        /// <summary>
        /// Removes hyphens, then formats exactly nine remaining characters as groups of 3, 2 and 4,
        /// so "123-456789" becomes "123-45-6789". Any other length returns the original argument,
        /// hyphens included, and a null argument throws.
        /// </summary>
        public static string formatSSN(string ssn) {
            string retVal = "";
            string newSSN = ssn.Replace("-","");
            if(newSSN.Length == 9) {
                retVal = newSSN.Substring(0, 3) + "-" + newSSN.Substring(3,2) + "-" +newSSN.Substring(5, 4);
            } else {
                retVal = ssn;
            }
            return retVal; 
        }

        /// <summary>
        /// Removes hyphens and spaces, then puts one hyphen after the first two characters when
        /// more than two remain: "12 3456789" becomes "12-3456789". Two or fewer characters return
        /// the original argument.
        /// </summary>
        public static string formatEIN(string ein) {
            string retVal = "";
            string newEIN = ein.Replace("-", "").Replace(" ","");
            if(newEIN.Length > 2) {
                retVal = newEIN.Substring(0,2) + "-" + newEIN.Substring(2);
            } else {
                retVal = ein;
            }
            return retVal; 
        }

    } // CUtils
} // JalmeTro.ClubAccounting
