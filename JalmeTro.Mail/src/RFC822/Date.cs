/*
 * Formats DateTime values as RFC 822 date text and parses such text back into local DateTime
 * values. The three DeparseDate overloads all end in the FieldWriter version, which writes the
 * weekday, a comma, the day, month, year, time and numeric zone offset as separate tokens. Parsing
 * reads a FieldLexer token stream: an optional weekday and comma, then day, month, year, time and
 * zone, each checked before the next one is read. The parsed fields are taken as wall-clock time
 * in the stated zone, moved to UTC by subtracting the zone offset, then converted to the machine's
 * local time.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;

namespace JalmeTro.Mail.RFC822 {
    public sealed class Date {

        /// <summary>
        /// Month abbreviations, indexed by DateTime.Month - 1, so January is index 0.
        /// </summary>
        private static readonly string[] _Months =
            new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

        /// <summary>
        /// The class has only static members, so no instances are made.
        /// </summary>
        private Date() {
        }

        public static string DeparseDate(DateTime date) {
            FieldWriter fw = new FieldWriter();
            DeparseDate(fw, date);
            return fw.ToString();
        }

        public static void DeparseDate(StringBuilder sb, DateTime date) {
            // The StringWriter uses the invariant culture, and its output is appended to the
            // caller's builder.
            DeparseDate(new FieldWriter(new StringWriter(sb, CultureInfo.InvariantCulture)), date);
        }

        public static void DeparseDate(FieldWriter writer, DateTime date) {
            string day;
            // Weekday names are fixed English abbreviations, not taken from any culture; the
            // default arm shares Saturday's text.
            switch (date.DayOfWeek) {
                case DayOfWeek.Sunday:
                    day = "Sun";
                    break;
                case DayOfWeek.Monday:
                    day = "Mon";
                    break;
                case DayOfWeek.Tuesday:
                    day = "Tue";
                    break;
                case DayOfWeek.Wednesday:
                    day = "Wed";
                    break;
                case DayOfWeek.Thursday:
                    day = "Thu";
                    break;
                case DayOfWeek.Friday:
                    day = "Fri";
                    break;
                case DayOfWeek.Saturday:
                default:
                    day = "Sat";
                    break;
            }
            // A Utc-kind date converts to itself, so its offset is zero; local and unspecified
            // dates are treated as local time, so at UTC+02:00 this gives 2 hours.
            TimeSpan localOffset = date - date.ToUniversalTime();

            writer.WriteAtom(day);
            writer.WriteSpecial(Tokens.Comma);
            // Day is padded to two digits and year to four, using invariant digits.
            writer.WriteAtom(date.Day.ToString("00", NumberFormatInfo.InvariantInfo));
            writer.WriteAtom(_Months[date.Month - 1]);
            writer.WriteAtom(date.Year.ToString("0000", NumberFormatInfo.InvariantInfo));
            writer.WriteAtom(string.Format(CultureInfo.InvariantCulture,
                "{0:00}:{1:00}:{2:00}",
                date.Hour, date.Minute, date.Second));

            // The "+00;-00" format picks a sign section: an offset of -5:30 gives TotalHours -5.5,
            // cast to -5, printed as "-05", then Abs(-30) adds "30" for "-0530". A zero offset
            // uses the first section and prints "+0000". The checked block makes an overflowing
            // cast throw instead of wrapping.
            checked {
                writer.WriteAtom(string.Format(CultureInfo.InvariantCulture,
                    "{0:+00;-00}{1:00}",
                    (int)localOffset.TotalHours, Math.Abs(localOffset.Minutes)));
            }
        }

        /// <summary>
        /// A null string is reported as FormatException, the same exception as bad text, and the
        /// whole string must be used up because expectEnd is true.
        /// </summary>
        public static DateTime ParseDate(string value) {
            if (value == null)
                throw new FormatException();
            return ParseDate(new FieldLexer(value), true);
        }

        /// <summary>
        /// With expectEnd false, parsing stops after the zone token so the caller can keep reading
        /// from the same lexer.
        /// </summary>
        public static DateTime ParseDate(FieldLexer lexer, bool expectEnd) {
            // The saved state lets the parser rewind when the leading weekday and comma are
            // missing.
            FieldLexer.State state = lexer.Save();

            // some mail sent by pegasus mail is buggy
            if (!lexer.Expect(Tokens.Atom) || !lexer.Expect(Tokens.Comma))
                state.Restore(lexer);

            if (!lexer.Expect(Tokens.Atom))
                throw new FormatException();

            // int.Parse throws on a non-numeric atom. The day's range is checked only near the
            // end, once month and year are known.
            int day = int.Parse(lexer.TokenText, NumberFormatInfo.InvariantInfo);
            if (!lexer.Expect(Tokens.Atom))
                throw new FormatException();

            int month;
            // Month names are matched case-insensitively, so "JAN" and "jan" are both accepted.
            switch (lexer.TokenText.ToLower(CultureInfo.InvariantCulture)) {
                case "jan": month = 1; break;
                case "feb": month = 2; break;
                case "mar": month = 3; break;
                case "apr": month = 4; break;
                case "may": month = 5; break;
                case "jun": month = 6; break;
                case "jul": month = 7; break;
                case "aug": month = 8; break;
                case "sep": month = 9; break;
                case "oct": month = 10; break;
                case "nov": month = 11; break;
                case "dec": month = 12; break;
                default:
                    throw new FormatException();
            }

            if (!lexer.Expect(Tokens.Atom))
                throw new FormatException();
            int year = int.Parse(lexer.TokenText, NumberFormatInfo.InvariantInfo);
            if (year < 0)
                throw new FormatException();
            // Two-digit years are widened: 0–49 become 2000–2049 and 50–99 become 1900–1999, so
            // "98" gives 1998 and "07" gives 2007. Values of 100 and above are used unchanged.
            if (0 <= year && year < 50)
                year += 2000;
            else if (50 <= year && year < 100)
                year += 1900;

            if (!lexer.Expect(Tokens.Atom))
                throw new FormatException();
            int hour = int.Parse(lexer.TokenText, NumberFormatInfo.InvariantInfo);
            if (hour < 0 || hour > 23)
                throw new FormatException();
            if (!lexer.Expect(Tokens.Colon) || !lexer.Expect(Tokens.Atom))
                throw new FormatException();
            int minute = int.Parse(lexer.TokenText, NumberFormatInfo.InvariantInfo);
            if (minute < 0 || minute > 60)
                throw new FormatException();
            int second;
            // Seconds are optional: "10:30" with no third part gives second 0.
            if (lexer.Expect(Tokens.Colon)) {
                if (!lexer.Expect(Tokens.Atom))
                    throw new FormatException();
                second = int.Parse(lexer.TokenText, NumberFormatInfo.InvariantInfo);
                if (second < 0 || second > 59)
                    throw new FormatException();
            } else {
                second = 0;
            }

            if (!lexer.Expect(Tokens.Atom))
                throw new FormatException();
            string z = lexer.TokenText;
            int zoneOffset;
            if (z.Length == 5 && (z[0] == '-' || z[0] == '+')
                && '0' <= z[1] && z[1] <= '9'
                && '0' <= z[2] && z[2] <= '9'
                && '0' <= z[3] && z[3] <= '9'
                && '0' <= z[4] && z[4] <= '9') {
                // RFC 1123 5.2.14
                // This is <sign>, two digits of hour, and two digits of minutes: "+/-hhmm".
                zoneOffset = (checked(
                    (z[1] - '0') * 10 * 60 +
                    (z[2] - '0') * 60 +
                    (z[3] - '0') * 10 +
                    (z[4] - '0')));
                // The sign is applied after the digits are summed: "+0530" gives 5*60+30 = 330
                // minutes, and "-0800" gives 480, negated to -480.
                if (z[0] == '-')
                    zoneOffset = checked(0 - zoneOffset);
            } else {
                // Names are compared case-insensitively. Any name not listed gets offset 0, the
                // same as UT and GMT.
                switch (z.ToUpper(CultureInfo.InvariantCulture)) {
                    case "EDT":
                        zoneOffset = -4 * 60;
                        break;
                    case "EST":
                    case "CDT":
                        zoneOffset = -5 * 60;
                        break;
                    case "CST":
                    case "MDT":
                        zoneOffset = -6 * 60;
                        break;
                    case "MST":
                    case "PDT":
                        zoneOffset = -7 * 60;
                        break;
                    case "PST":
                        zoneOffset = -8 * 60;
                        break;
                    case "UT":
                    case "GMT":
                        zoneOffset = 0;
                        break;
                    default:
                        zoneOffset = 0;
                        break; // crappy mail clients
                }
            }
            // Tokens after the zone make the parse fail only when the caller asked for the end of
            // input.
            if (expectEnd && !lexer.Expect(Tokens.End))
                throw new FormatException();

            // The day is checked against the real length of the month: 29 Feb 2001 fails because
            // DaysInMonth returns 28.
            if (day < 1 || DateTime.DaysInMonth(year, month) < day)
                throw new FormatException();

            DateTime date = new DateTime(year, month, day, hour, minute, second);
            // Subtracting the offset gives UTC, so 12:00 at +0530 becomes 06:30. ToLocalTime
            // treats the Unspecified-kind value as UTC and converts it to the machine's zone.
            date = date.AddMinutes(0 - zoneOffset).ToLocalTime();
            return date;
        }
    }

}
