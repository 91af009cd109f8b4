using System;
using System.Text.RegularExpressions;

namespace JalmeTro.ClubAccounting{
	using JalmeTro.Testing;

    public sealed class ParseValues
    {
        private ParseValues() {}

        /// <summary>
        /// Parses a string to a double.  Any exceptions thrown are caught
        /// and the function will return false.
        /// </summary>
        /// <param name="value">The double to be parsed</param>
        /// <param name="result">The out var the parsed double will be returned in</param>
        /// <returns>True if the string was successfully parsed to a double, false otherwise</returns>
        public static bool parseDouble(string value, ref double result)
        {
            return parseDouble(value, ref result, false);
        }

        /// <summary>
        /// Parses a string to a double.  Any exceptions thrown are caught
        /// and the function will return false.
        /// </summary>
        /// <param name="value">The double to be parsed</param>
        /// <param name="result">The out var the parsed double will be returned in</param>
        /// <param name="acceptNull">If true, a null value will be accepted, the result will be set to 0</param>
        /// <returns>True if the string was successfully parsed to a double, false otherwise</returns>
        public static bool parseDouble(string value, ref double result, bool acceptNull)
        {
            // Null is handled as an empty string, so with acceptNull it becomes 0 and without it
            // the parse fails.
            if (value == null)
                value = "";
            try
            {
                if (acceptNull && value.Equals("")) value = "0";
                result = double.Parse(value);
				// double.Parse can return NaN or an infinity without throwing, so these are
				// rejected here; result has already been overwritten by then.
				if(Double.IsNaN(result) || Double.IsInfinity(result) || Double.IsNegativeInfinity(result) || Double.IsPositiveInfinity(result))
					return false;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses a string to a int. Any exceptions thrown are caught
        /// and the function will return false.
        /// </summary>
        /// <param name="value">The string to be parsed.</param>
        /// <param name="result">The out var the parsed int will be returned in</param>
        /// <returns>True if the string was successfully parsed to an int</returns>
        public static bool parseInt(string value, ref int result)
        {
            return parseInt(value, ref result, false);
        }
        
        /// <summary>
        /// Parses a string to a int. Any exceptions thrown are caught
        /// and the function will return false.
        /// </summary>
        /// <param name="value">The string to be parsed.</param>
        /// <param name="result">The out var the parsed int will be returned in</param>
        /// <param name="acceptNull">If true, a null value will be accepted, the result will be set to 0</param>
        /// <returns>True if the string was successfully parsed to an int</returns>
        public static bool parseInt(string value, ref int result, bool acceptNull)
        {
            if (value == null)
                value = "";
            try
            {
                if (acceptNull && value.Equals("")) value = "0";
                // Parses with the current culture. For example "2147483648" overflows and returns
                // false, leaving result unchanged.
                result = int.Parse(value);
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses a string.  Any exceptions thrown are caught
        /// and the function will return false.
        /// </summary>
        /// <param name="value">The string to be parsed.</param>
        /// <param name="result">The out var the parsed int will be returned in</param>
        /// <returns>True if the string was successfully parsed to an int</returns>
        public static bool parseString(string value, ref string result)
        {
            // On null, result is set to an empty string but false is still returned.
            if (value != null)
                result = value;
            else
            {
                result = "";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses a string to a date.  Any exceptions thrown are caught
        /// and the function will return false.  Exceptions include out of range
        /// and invalid formats.
        /// </summary>
        /// <param name="value">The string to be parsed</param>
        /// <param name="result">The out var the parsed date will be returned in</param>
        /// <returns>True if the string was successfully parsed, false otherwise</returns>
        public static bool parseDate(string value, ref DateTime result)
        {
            if (value == null)
                value = "";
            try
            {
                // Six or eight digits with no slash are split as two, two, then the rest, so
                // "010203" becomes "01/02/03" and "01022003" becomes "01/02/2003", read by the
                // current culture's date order.
                if(value.Length == 6 || value.Length == 8){
                    if(value.IndexOf("/") < 0){
                        value = value.Substring(0,2) + "/" + 
                        value.Substring(2,2) + "/" + 
                        value.Substring(4);
                    }
                }

                result = DateTime.Parse(value);

                // Dates outside the years 1800 to 2070 are rejected and result is reset to the
                // current time.
                if(result.Year < 1800 || result.Year > 2070)
                {
                    result = DateTime.Now;
                    return false;
                }
            }
            catch (FormatException ) { return false; }
            catch (ArgumentOutOfRangeException ) { return false; }
            
            return true;
        }

        /// <summary>
        /// Parses a string to a bool.  Any exceptions result that the function will return
        /// false.
        /// </summary>
        /// <param name="value">The string to be parsed (can be null)</param>
        /// <param name="result">The out var where result will be returned</param>
        /// <returns>True if the string was successfully parsed, false otherwise</returns>
        /// <remarks>The only conditions where parsed to true are: "on", "1", or "true" for the value string)
		/// Addded a preference for responding when a null is sent.</remarks>
		public static bool parseBool(string value, ref bool result)
		{
			return parseBool(value, ref result, false);
		}
		/// <summary>
		/// A null value throws inside the try and returns false; result becomes false only when
		/// nullIsFalse is set and is otherwise left as it was. Any other string is accepted, and
		/// becomes true only for "on", "1" or any casing of "true".
		/// </summary>
		public static bool parseBool(string value, ref bool result, bool nullIsFalse)
		{
			try
			{
				if (value.Equals("on") || value.Equals("1") || value.ToLower().Equals("true"))
					result = true;
				else
					result = false;
			}
			catch (Exception)
			{
				if(nullIsFalse)
					result = false;
				return false;
			}
			return true;
		}

		[TestCase(24)]
		static void TestParseBool(){
			bool ret = true;
			Test.Eq(false, parseBool(null, ref ret, true));
			Test.Eq(false, ret);
			ret = true;
			Test.Eq(false, parseBool(null, ref ret, false));
			Test.Eq(true,  ret);
			ret = true;
			Test.Eq(true, parseBool("on", ref ret, true));
			Test.Eq(true, ret);
			ret = true;
			Test.Eq(true, parseBool("on", ref ret, false));
			Test.Eq(true, ret);
			ret = true;
			Test.Eq(true, parseBool("no", ref ret, true));
			Test.Eq(false,ret);
			ret = true;
			Test.Eq(true, parseBool("no", ref ret, false));
			Test.Eq(false, ret);
			ret = false;
			Test.Eq(false, parseBool(null, ref ret, true));
			Test.Eq(false, ret);
			ret = false;
			Test.Eq(false, parseBool(null, ref ret, false));
			Test.Eq(false, ret);
			ret = false;
			Test.Eq(true, parseBool("on", ref ret, true));
			Test.Eq(true, ret);
			ret = false;
			Test.Eq(true, parseBool("on", ref ret, false));
			Test.Eq(true, ret);
			ret = false;
			Test.Eq(true, parseBool("no", ref ret, true));
			Test.Eq(false,ret);
			ret = false;
			Test.Eq(true, parseBool("no", ref ret, false));
			Test.Eq(false, ret);
		}

		/// <summary>
		/// Without a comma, "First Last" is split at the first space; with one, "Last, First" is
		/// split at the first comma. Always returns true, and a null value throws.
		/// </summary>
		public static bool parseName(string value, out string FirstName, out string LastName){
			FirstName = LastName = "";
			if(value.IndexOf(",") < 0){
				string[] Names = value.Split(new Char[] {' '}, 2);
				if(Names.Length > 0)
					FirstName = Names[0];
				if(Names.Length > 1)
					LastName  = Names[1];
			}else{
				string[] Names = value.Split(new Char[] {','}, 2);
				if(Names.Length > 0)
					LastName = Names[0];
				if(Names.Length > 1)
					FirstName  = Names[1];
			}
			FirstName = FirstName.Trim();
			LastName  = LastName.Trim();
			return true;
		}

		public static bool IsValidEmail(string strIn) {
			// Return true if strIn is in valid e-mail format. 
			return 
				// FireFox does not accept "+" in email addresses... I'm leaving it out...
				Regex.IsMatch(strIn , 
				@"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
		}

		/// <summary>
		/// Accepts only the digits in the 3-2-4 dashed layout, such as 123-45-6789.
		/// </summary>
		public static bool IsValidSSN(string strIn) {
			return 
                Regex.IsMatch(strIn,
				              @"^([0-9]{3})-([0-9]{2})-([0-9]{4})$");
		}
		/// <summary>
		/// Accepts only the 3-3-4 dashed layout, such as 555-123-4567.
		/// </summary>
		public static bool IsValidPhone(string strIn) {
			return 
				Regex.IsMatch(strIn,
				              @"^([0-9]{3})-([0-9]{3})-([0-9]{4})$");
		}
		public static bool IsValidUserNameOrPassword(string strIn) {
			return Regex.IsMatch(strIn, @"^([\w-\.]+)$");
		}
	}
}
