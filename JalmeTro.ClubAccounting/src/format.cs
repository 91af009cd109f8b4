/*
 * Turns numbers and dates into report text, and trims names to a length limit. Numbers use
 * settings from a new NumberFormatInfo rather than the current culture. The decimal overloads
 * convert to double and share the double code. Format has only static members and cannot be
 * instantiated.
 */
namespace JalmeTro.ClubAccounting
{
    using System;
    using System.Globalization;

    public sealed class Format
    {
        private Format()
        {
        }

        public static string Financial(double v)
        {
            return Financial(v, 2);
        }

        public static string Financial(double v, int decimalPoints)
        {
            NumberFormatInfo info = new NumberFormatInfo();
            info.NumberDecimalDigits = decimalPoints;
            // Pattern 0 puts negatives in parentheses, with the comma grouping and dot decimal of
            // a new NumberFormatInfo: -1234.5 at 2 places gives (1,234.50).
            info.NumberNegativePattern = 0;
            return v.ToString("N", info);
        }

        public static string Financial(decimal v)
        {
            return Financial(v, 2);
        }

        public static string Financial(decimal v, int decimalPoints)
        {
            return Financial((double)v, decimalPoints);
        }

        public static string FractionAsPercent(double v, int decimalPoints)
        {
            NumberFormatInfo info = new NumberFormatInfo();
            info.PercentDecimalDigits = decimalPoints;
            // The default percent pattern puts a space before the sign, so 0.1234 at 2 places
            // formats as 12.34 %; the split keeps 12.34 and the % is joined back on, giving
            // 12.34%.
            return v.ToString("P", info).Split(new char[] { ' ' })[0] + "%";
        }

        public static string Percent(double v, int decimalPoints)
        {
            NumberFormatInfo info = new NumberFormatInfo();
            info.PercentDecimalDigits = decimalPoints;
            // Takes a value already in percent, so 12.34 becomes 0.1234 and prints as 12.34%.
            v /= 100d;
            return v.ToString("P", info).Split(new char[] { ' ' })[0] + "%";
        }

        public static string DateReportFormat(DateTime d)
        {
            // In a custom format the slash stands for the current culture's date separator, so the
            // output follows that culture.
            return d.ToString("MM/dd/yy");
        }

        public static string Currency(double v)
        {
            return Currency(v, 2);
        }

        public static string Currency(double v, int decimalPoints)
        {
            NumberFormatInfo info = new NumberFormatInfo();
            info.CurrencySymbol = "$";
            info.CurrencyDecimalDigits = decimalPoints;
            // Negatives come out in parentheses: -5 gives ($5.00).
            return v.ToString("C", info);
        }

        public static string Currency(decimal v)
        {
            return Currency(v, 2);
        }

        public static string Currency(decimal v, int decimalPoints)
        {
            return Currency((double)v, decimalPoints);
        }

        public static string ReportCompany(string name, int max_length)
        {
            // Cuts a longer name to max_length characters; a name that fits is returned unchanged.
            if (name.Length > max_length)
                name = name.Substring(0, max_length);
            return name;
        }

        public static string LengthLimitedString(string name, int max_length)
        {
            if (name.Length > max_length)
                name = name.Substring(0, max_length);
            return name;
        }
    }
}
