using System;
using System.Globalization;
using System.Text;
using JalmeTro.Testing;

namespace JalmeTro.Util {
  /// <summary>
  /// Provides simple string manipulation.
  /// </summary>
  public sealed class Str {

    /// <summary>
    /// The constructor is private because every member is static, so no instance is ever needed.
    /// </summary>
    private Str() {}
    /// <summary>
    /// True if the argument is non-empty and every character is a digit.
    /// False if the argument is empty or null, or contains a non-digit.
    /// </summary>
    public static bool IsNumeric ( string @string ) {
      if ( @string == null ) return false;
      foreach ( char c in @string ) if ( !char.IsDigit(c) ) return false;
      // An empty string passes the loop untouched, so this length check is what makes "" give
      // false. char.IsDigit accepts any Unicode decimal digit, not only '0'-'9'; IsNumeric(char)
      // below is the ASCII-only test.
      return @string.Length != 0;
    }
    
    [TestCase(5)]
    private static void TestIsNumeric () {
      Test.OK( !IsNumeric( (string)null ),  "null is not"              );
      Test.OK( !IsNumeric( "" ),            "empty string is not"      );
      Test.OK(  IsNumeric( "123" ),         "123 is"                   );
      Test.OK( !IsNumeric( "ABC" ),         "ABC is not"               );
      Test.OK( !IsNumeric( "12C" ),         "12C is not"               );
    }

    /// <summary>
    /// True if the argument is non-empty and every character is a letter.
    /// False if the argument is empty or null, or contains a non-letter.
    /// </summary>
    public static bool IsAlphabetic ( string @string ) {
      if ( @string == null ) return false;
      foreach ( char c in @string ) if ( !char.IsLetter(c) ) return false;
      // An empty string passes the loop untouched, so this length check is what makes "" give
      // false. char.IsLetter accepts any Unicode letter; IsAlphabetic(char) below accepts only
      // ASCII a-z and A-Z.
      return @string.Length != 0;
    }
    
    [TestCase(5)]
    private static void TestIsAlphabetic () {
      Test.OK( !IsAlphabetic( (string)null),  "null is not"              );
      Test.OK( !IsAlphabetic( "" ),           "empty string is not"      );
      Test.OK( !IsAlphabetic(  "123" ),       "123 is not"               );
      Test.OK(  IsAlphabetic( "ABC" ),        "ABC is"                   );
      Test.OK( !IsAlphabetic( "12C" ),        "12C is not"               );
    }


    /// <summary> Return a copy of <tt>@string</tt> containing only its letters and digits. </summary>
    public static string StripNonAlphanumeric ( string @string ) {
      if ( @string == null  ) return null;
      StringBuilder sb = new StringBuilder();
      StripNonAlphanumeric( sb, @string );
      return sb.ToString();
    }
    
    [TestCase(3)]
    private static void TestStripNonAlphanumericString () {
      Test.OK( StripNonAlphanumeric((string)null) == null,    "null               -> ''          " );
      Test.OK( StripNonAlphanumeric("")           == "",      "''                 -> ''          " );
      Test.OK( StripNonAlphanumeric("`abyz{/0189:@ABYZ[") == "abyz0189ABYZ",     "`abyz{/0189:@ABYZ[ -> abyz0989ABYZ" );
    }

    /// <summary> Returns the number of characters appended to sb.</summary>
    public static int StripNonAlphanumeric ( StringBuilder sb, string @string ) {
      if ( @string == null  ) return 0;
      // The length is recorded before appending so the result counts only this call's characters.
      // It stays correct when sb already holds text: with 5 characters already in sb and input
      // "a-b", sb ends at 7 and 2 is returned.
      int start = sb.Length;

      foreach ( char c in @string  ) if ( char.IsLetterOrDigit(c) ) sb.Append(c);

      return sb.Length - start;
    }
    
    [TestCase(3)]
    private static void TestStripNonAlphanumericStringBuilderString () {
      #region div
      StringBuilder sb = new StringBuilder();

      sb.Length = 0;
      Test.OK( StripNonAlphanumeric(sb,(string)null) == sb.Length && sb.Length == 0 && sb.ToString() == "", "null               -> ''          " );
      sb.Length = 0;
      Test.OK( StripNonAlphanumeric(sb,"")           == sb.Length && sb.Length == 0 && sb.ToString() == "", "''                 -> ''          " );
      sb.Length = 0;
      Test.OK( StripNonAlphanumeric(sb,"`abyz{/0189:@ABYZ[") == sb.Length && sb.Length == 12 && sb.ToString() == "abyz0189ABYZ", "`abyz{/0189:@ABYZ[ -> abyz0189ABYZ" );
      #endregion
    }


    /// <summary>
    /// Return <tt>@string</tt>, except that an empty string ("") gives null.
    /// </summary>
    public static string ConvertEmptyToNull ( string @string ) {
      // Only the exact empty string becomes null. Whitespace such as " " is returned as is.
      return @string == "" ? null : @string;
    }
    
    [TestCase(4)]
    private static void TestConvertEmptyToNull () {
      Test.OK(  ConvertEmptyToNull(null)==null,    "null -> null"  );
      Test.OK(  ConvertEmptyToNull("")  ==null,    "''   -> null"  );
      Test.OK(  ConvertEmptyToNull("ab")=="ab",    "ab   -> ab  "  );
      Test.OK(  ConvertEmptyToNull("12")=="12",    "12   -> 12  "  );
    }


    /// <summary>
    /// Return <tt>@string</tt>, except that null gives an empty string ("").
    /// </summary>
    public static string ConvertNullToEmpty ( string @string ) {
      return @string == null ? "" : @string;
    }
    
    [TestCase(4)]
    private static void TestConvertNullToEmpty () {
      Test.OK(  ConvertNullToEmpty(null)=="",      "null -> ''"  );
      Test.OK(  ConvertNullToEmpty("")  =="",      "''   -> ''"  );
      Test.OK(  ConvertNullToEmpty("ab")=="ab",    "ab   -> ab"  );
      Test.OK(  ConvertNullToEmpty("12")=="12",    "12   -> 12"  );
    }
    
    
    /// <summary>
    /// Return a new string containing <tt>@string</tt> left aligned in a field of
    /// <tt>width</tt> characters, padded on the right with spaces.  If
    /// <tt>@string</tt> is already that long, or <tt>width</tt> is negative,
    /// returns <tt>@string</tt> unchanged.  A <tt>null</tt> gives <tt>width</tt> spaces.
    /// </summary>
    public static string LeftAlign ( int width, string @string ) {
      // The null test comes before the width test, so null always yields width spaces.
      if ( @string == null )
        return new string(' ',width);
      if ( width < 0  )
        return @string;
      // PadRight never shortens, so a string longer than width comes back whole: width 6 and
      // "12345678" gives "12345678".
      return @string.PadRight(width);
    }
    
    [TestCase(8)]
    private static void TestLeftAlign () {
      Test.OK( LeftAlign(4,null   ) == "    ",     " 4, null       -> '    '    " );
      Test.OK( LeftAlign(4,""     ) == "    ",     " 4, ''         -> '    '    " );
      Test.OK( LeftAlign(2,"a"    ) == "a ",      " 2, 'a'        -> 'a '      " );
      Test.OK( LeftAlign(-1,""    ) == "",        "-1, ''         -> ''        " );
      Test.OK( LeftAlign(8,"12345678") == "12345678", " 8, '12345678' -> '12345678'" );
      Test.OK( LeftAlign(6,"12345678") == "12345678", " 6, '12345678' -> '12345678'" );
      Test.OK( LeftAlign(-1,"12345678") == "12345678","-1, '12345678' -> '12345678'" );
      Test.OK( LeftAlign(6,"1234")     == "1234  ",   " 6, '1234'     -> '1234  '  " );
    }


    /// <summary>
    /// Return a new string containing <tt>@string</tt> right aligned in a field of
    /// <tt>width</tt> characters, padded on the left with spaces.  If
    /// <tt>@string</tt> is already that long, or <tt>width</tt> is negative,
    /// returns <tt>@string</tt> unchanged.  A <tt>null</tt> gives <tt>width</tt> spaces.
    /// </summary>
    public static string RightAlign ( int width, string @string ) {
      if ( @string == null )
        return new string(' ',width);
      if ( width < 0  )
        return @string;
      // PadLeft never shortens, so a string longer than width comes back whole.
      return @string.PadLeft(width);
    }
    
    [TestCase(8)]
    private static void TestRightAlign () {
      Test.OK( RightAlign(4,null   ) == "    ",     " 4, null       ->     '    '" );
      Test.OK( RightAlign(4,""     ) == "    ",     " 4, ''         ->     '    '" );
      Test.OK( RightAlign(2,"a"    ) == " a",      " 2, 'a'        ->       ' a'" );
      Test.OK( RightAlign(-1,""    ) == "",        "-1, ''         ->         ''" );
      Test.OK( RightAlign(8,"12345678") == "12345678", " 8, '12345678' -> '12345678'" );
      Test.OK( RightAlign(6,"12345678") == "12345678", " 6, '12345678' -> '12345678'" );
      Test.OK( RightAlign(-1,"12345678") == "12345678","-1, '12345678' -> '12345678'" );
      Test.OK( RightAlign(6,"1234")     == "  1234",   " 6, '1234'     ->   '  1234'" );
    }


    /// <summary>
    /// True if the argument is null or empty, or every character of the argument is one
    /// for which Char.IsWhiteSpace(char) is true.  False otherwise.
    /// </summary>
    public static bool IsWhitespace ( string @string ) {
      // Null and "" both count as whitespace. ToInt relies on this to return its default for both.
      if ( @string == null ) return true;
      foreach ( char c in @string ) if ( !char.IsWhiteSpace(c) ) return false;
      return true;
    }
    
    [TestCase(5)]
    private static void TestIsWhitespace () {
      Test.OK(  IsWhitespace( null ),         "null       is" );
      Test.OK(  IsWhitespace( "" ),           "''         is" );
      Test.OK(  IsWhitespace( " \t\n\r" ),    "' \t\n\r'  is" );
      Test.OK( !IsWhitespace( "a" ),          "'a'        is not" );
      Test.OK( !IsWhitespace( "a b c" ),      "'a b c'    is not" );
    }


    /// <summary> Return <tt>@string.ToUpper().</tt> </summary>
    public static string ToUpperCase ( string @string ) {
      if ( @string == null  ) return null;
      StringBuilder sb = new StringBuilder();
      ToUpperCase( sb, @string );
      return sb.ToString();
    }
    
    [TestCase(3)]
    private static void TestToUpperCaseString () {
      Test.OK( ToUpperCase((string)null) == null, "null               -> null              " );
      Test.OK( ToUpperCase("")           == "",   "''                 -> ''                " );
      Test.OK( ToUpperCase("`abyz{/0189:@ABYZ[") == "`ABYZ{/0189:@ABYZ[",       "`abyz{/0189:@ABYZ[ -> `ABYZ{/0189:@ABYZ[" );
    }


    /// <summary>
    /// Returns the number of characters appended to sb.  None of the
    /// characters appended to sb are in
    /// <tt>char.InvariantToLower()</tt>.
    /// </summary>
    public static int ToUpperCase ( StringBuilder sb, string @string ) {
      if ( @string == null ) return 0;
      foreach ( char c in @string  )
        sb.Append( char.ToUpper( c, CultureInfo.InvariantCulture ) );
      // Exactly one character is appended per input character, so the input length is the count
      // appended.
      return @string.Length;
    }
    
    [TestCase(3)]
    private static void TestToUpperCaseStringBuilderString () {
      #region div
      StringBuilder sb = new StringBuilder();

      sb.Length = 0;
      Test.OK( ToUpperCase(sb,(string)null) == sb.Length && sb.Length == 0 && sb.ToString() == "", "null               -> null              " );
      sb.Length = 0;
      Test.OK( ToUpperCase(sb,"")           == sb.Length && sb.Length == 0 && sb.ToString() == "", "''                 -> ''                " );
      sb.Length = 0;
      Test.OK( ToUpperCase(sb,"`abyz{/0189:@ABYZ[") == sb.Length && sb.Length == 18 && sb.ToString() == "`ABYZ{/0189:@ABYZ[",       "`abyz{/0189:@ABYZ[ -> `ABYZ{/0189:@ABYZ[" );
      #endregion
    }


    /// <summary>
    /// Return <tt>@string.ToLower().</tt> 
    /// </summary>
    public static string ToLowerCase ( string @string ) {
      if ( @string == null  ) return null;
      StringBuilder sb = new StringBuilder();
      ToLowerCase( sb, @string );
      return sb.ToString();
    }
    
    [TestCase(3)]
    private static void TestToLowerCaseString () {
      Test.OK( ToLowerCase((string)null) == null, "null               -> null              " );
      Test.OK( ToLowerCase("")           == "",   "''                 -> ''                " );
      Test.OK( ToLowerCase("`abyz{/0189:@ABYZ[") == "`abyz{/0189:@abyz[",       "`abyz{/0189:@ABYZ[ -> `abyz{/0189:@abyz[" );
    }


    /// <summary> Returns the number of characters appended to sb.  None of the
    /// appended character are in <tt>char.InvariantToUpper()</tt>.
    /// </summary>
    public static int ToLowerCase ( StringBuilder sb, string @string ) {
      if ( @string == null ) return 0;
      foreach ( char c in @string  )
        sb.Append( char.ToLower( c, CultureInfo.InvariantCulture ) );
      return @string.Length;
    }
    
    [TestCase(3)]
    private static void TestToLowerCaseStringBuilderString () {
      #region div
      StringBuilder sb = new StringBuilder();

      sb.Length = 0;
      Test.OK( ToLowerCase(sb,(string)null) == sb.Length && sb.Length == 0 && sb.ToString() == "", "null               -> null              " );
      sb.Length = 0;
      Test.OK( ToLowerCase(sb,"")           == sb.Length && sb.Length == 0 && sb.ToString() == "", "''                 -> ''                " );
      sb.Length = 0;
      Test.OK( ToLowerCase(sb,"`abyz{/0189:@abyz[") == sb.Length && sb.Length == 18 && sb.ToString() == "`abyz{/0189:@abyz[",       "`abyz{/0189:@ABYZ[ -> `abyz{/0189:@abyz[" );
      #endregion
    }


    /// <summary>
    /// Return a TitleCased copy of <tt>@string</tt> no matter what case its in.
    /// </summary>
    public static string ToTitleCase ( string @string ) {
      if ( @string == null  ) return null;
      StringBuilder sb = new StringBuilder();
      ToTitleCase( sb, @string );
      return sb.ToString();
    }
    
    [TestCase(14)]
    private static void TestToTitleCaseString () {
      #region div
      Test.OK( ToTitleCase((string)null) == null, "null        -> null       " );
      Test.OK( ToTitleCase(""          ) == "",   "''          -> ''         " );
      Test.OK( ToTitleCase("abc"       ) == "Abc","abc         -> Abc        " );
      Test.OK( ToTitleCase("Abc"       ) == "Abc","Abc         -> Abc        " );
      Test.OK( ToTitleCase("aBC"       ) == "Abc","aBC         -> Abc        " );
      Test.OK( ToTitleCase("ABC"       ) == "Abc","ABC         -> Abc        " );
      Test.OK( ToTitleCase("abc, l.l.c.") == "Abc, L.L.C.",    "abc, l.l.c. -> Abc, L.L.C." );
      Test.OK( ToTitleCase("Abc, L.L.C.") == "Abc, L.L.C.",    "Abc, L.L.C. -> Abc, L.L.C." );
      Test.OK( ToTitleCase("aBC, l.L.c.") == "Abc, L.L.C.",    "aBC, l.L.c. -> Abc, L.L.C." );
      Test.OK( ToTitleCase("ABC, L.L.C.") == "Abc, L.L.C.",    "ABC, L.L.C. -> Abc, L.L.C." );
      Test.OK( ToTitleCase("abc,llc"    ) == "Abc,Llc",        "abc,llc     -> Abc,Llc    " );
      Test.OK( ToTitleCase("Abc,Llc"    ) == "Abc,Llc",        "Abc,Llc     -> Abc,Llc    " );
      Test.OK( ToTitleCase("aBC,lLC"    ) == "Abc,Llc",        "aBC,lLC     -> Abc,Llc    " );
      Test.OK( ToTitleCase("ABC,LLC"    ) == "Abc,Llc",        "ABC,LLC     -> Abc,Llc    " );
      #endregion
    }


    /// <summary> Return number of characters appended to sb. </summary>
    public static int ToTitleCase ( StringBuilder sb, string @string ) {
      if ( @string == null ) return 0;
      // The flag is true when the next cased character starts a word. It begins true so the first
      // character is capitalized, and every whitespace or punctuation character sets it again.
      // "l.l.c." therefore becomes "L.L.C.", and an apostrophe also starts a new word.
      bool sawLowerCase = true;   // so at beginning of a string we'll capitalized it.
      foreach ( char c in @string  ) {
        // Separators are copied unchanged and re-arm capitalization for the character after them.
        if ( char.IsWhiteSpace(c) || char.IsPunctuation(c) ) {
          sawLowerCase = true;
          sb.Append( c );
        } else if ( sawLowerCase ) {
          // Any non-separator clears the flag, including a digit. In "3rd" the '3' takes the
          // capital slot, so the result is "3rd".
          sawLowerCase = false;
          sb.Append( char.ToUpper( c, CultureInfo.InvariantCulture ) );
        } else 
          sb.Append( char.ToLower( c, CultureInfo.InvariantCulture ) );
      }
      // One character is appended per input character, so the input length is the count appended.
      return @string.Length;
    }


    /// <summary>
    /// If <tt>@string</tt> is all uppercase, returns <tt>ToTitleCase(@string)</tt>.
    /// Otherwise, returns <tt>@string</tt>.
    /// </summary>
    public static string ToTitleCaseIfUPPERCASE ( string @string ) {
      if ( @string == null ) return @string;
      StringBuilder sb = new StringBuilder();
      ToTitleCaseIfUPPERCASE( sb, @string );
      return sb.ToString();
    }
    
    [TestCase(14)]
    private static void TestToTitleCaseIfUPPERCASEString () {
      #region div
      Test.OK( ToTitleCaseIfUPPERCASE((string)null) == null, "null        -> null       " );
      Test.OK( ToTitleCaseIfUPPERCASE(""          ) == "",   "''          -> ''         " );
      Test.OK( ToTitleCaseIfUPPERCASE("abc"       ) == "abc","abc         -> abc        " );
      Test.OK( ToTitleCaseIfUPPERCASE("Abc"       ) == "Abc","Abc         -> Abc        " );
      Test.OK( ToTitleCaseIfUPPERCASE("aBC"       ) == "aBC","aBC         -> aBC        " );
      Test.OK( ToTitleCaseIfUPPERCASE("ABC"       ) == "Abc","ABC         -> Abc        " );
      Test.OK( ToTitleCaseIfUPPERCASE("abc, l.l.c.") == "abc, l.l.c.",    "abc, l.l.c. -> abc, l.l.c." );
      Test.OK( ToTitleCaseIfUPPERCASE("Abc, L.L.C.") == "Abc, L.L.C.",    "Abc, L.L.C. -> Abc, L.L.C." );
      Test.OK( ToTitleCaseIfUPPERCASE("aBC, l.L.c.") == "aBC, l.L.c.",    "aBC, l.L.c. -> aBC, l.l.c." );
      Test.OK( ToTitleCaseIfUPPERCASE("ABC, L.L.C.") == "Abc, L.L.C.",    "ABC, L.L.C. -> Abc, L.L.C." );
      Test.OK( ToTitleCaseIfUPPERCASE("abc,llc"    ) == "abc,llc",    "abc,llc     -> abc,llc    " );
      Test.OK( ToTitleCaseIfUPPERCASE("Abc,Llc"    ) == "Abc,Llc",    "Abc,Llc     -> Abc,Llc    " );
      Test.OK( ToTitleCaseIfUPPERCASE("aBC,lLC"    ) == "aBC,lLC",    "aBC,lLC     -> aBC,lLC    " );
      Test.OK( ToTitleCaseIfUPPERCASE("ABC,LLC"    ) == "Abc,Llc",    "ABC,LLC     -> Abc,Llc    " );
      #endregion
    }
    
    
    /// <summary> Return number of characters appended to sb. </summary>
    public static int ToTitleCaseIfUPPERCASE ( StringBuilder sb, string @string ) {
      if ( @string == null ) return 0;
      // The string counts as all uppercase when upper-casing it changes nothing. A string with no
      // cased letters, such as "123", also passes and goes through the loop below unchanged.
      if ( @string.ToUpper(CultureInfo.InvariantCulture) != @string ) {
        sb.Append(@string);
      } else {
        bool sawLowerCase = true;   // so at beginning of a string we'll capitalized it.
        foreach ( char c in @string  ) {
          if ( char.IsWhiteSpace(c) || char.IsPunctuation(c) ) {
            sawLowerCase = true;
            sb.Append( c );
          } else if ( sawLowerCase ) {
            sawLowerCase = false;
            // On this branch the string is already all uppercase, so the first letter of a word is
            // copied as is, with no conversion.
            sb.Append( c );
          } else 
            sb.Append( char.ToLower( c, CultureInfo.InvariantCulture ) );
        }
      }
      return @string.Length;
    }


    /// <summary>
    /// If <tt>@string</tt> has at least one lower-case letter,
    /// returns <tt>@string</tt>,
    /// otherwise, returns <tt>ToLower(@string)</tt>.
    /// </summary>
    public static string ToLowerCaseIfUPPERCASE ( string @string ) {
      if ( @string == null ) return null;
      StringBuilder sb = new StringBuilder();
      ToLowerCaseIfUPPERCASE( sb, @string );
      return sb.ToString();
    }
    
    [TestCase(14)]
    private static void TestToLowerCaseIfUPPERCASEString () {
      #region div
      Test.OK( ToLowerCaseIfUPPERCASE((string)null) == null, "null        -> null       " );
      Test.OK( ToLowerCaseIfUPPERCASE(""          ) == "",   "''          -> ''         " );
      Test.OK( ToLowerCaseIfUPPERCASE("abc"       ) == "abc","abc         -> abc        " );
      Test.OK( ToLowerCaseIfUPPERCASE("Abc"       ) == "Abc","Abc         -> Abc        " );
      Test.OK( ToLowerCaseIfUPPERCASE("aBC"       ) == "aBC","aBC         -> aBC        " );
      Test.OK( ToLowerCaseIfUPPERCASE("ABC"       ) == "abc","ABC         -> abc        " );
      Test.OK( ToLowerCaseIfUPPERCASE("abc, l.l.c.") == "abc, l.l.c.",    "abc, l.l.c. -> abc, l.l.c." );
      Test.OK( ToLowerCaseIfUPPERCASE("Abc, L.L.C.") == "Abc, L.L.C.",    "Abc, L.L.C. -> Abc, L.L.C." );
      Test.OK( ToLowerCaseIfUPPERCASE("aBC, l.L.c.") == "aBC, l.L.c.",    "aBC, l.L.c. -> aBC, l.L.c." );
      Test.OK( ToLowerCaseIfUPPERCASE("ABC, L.L.C.") == "abc, l.l.c.",    "ABC, L.L.C. -> abc, l.l.c." );
      Test.OK( ToLowerCaseIfUPPERCASE("abc,llc"    ) == "abc,llc",    "abc,llc     -> abc,llc    " );
      Test.OK( ToLowerCaseIfUPPERCASE("Abc,Llc"    ) == "Abc,Llc",    "Abc,Llc     -> Abc,Llc    " );
      Test.OK( ToLowerCaseIfUPPERCASE("aBC,lLC"    ) == "aBC,lLC",    "aBC,lLC     -> aBC,lLC    " );
      Test.OK( ToLowerCaseIfUPPERCASE("ABC,LLC"    ) == "abc,llc",    "ABC,LLC     -> abc,llc    " );
      #endregion
    }


    /// <summary> Returns number of characters appended to sb. </summary>
    public static int ToLowerCaseIfUPPERCASE ( StringBuilder sb, string @string ) {
      if ( @string == null ) return 0;
      foreach ( char c in @string  ) {
        // One lowercase character anywhere is enough to keep the whole string unchanged. The early
        // return skips the lower-casing below.
        if ( char.IsLower(c) ) {
          sb.Append(@string);
          return @string.Length;
        }
      }
      // This is reached only when no character is lowercase, and that includes strings with no
      // letters at all.
      return ToLowerCase(sb,@string);
    }


    /// <summary>
    /// Like <tt>ToTitleCaseIfUPPERCASE</tt>, except that all lower-case
    /// strings are title-cased too.
    /// </summary>
    public static string ToTitleCaseIfForcedCase ( string @string ) {
      if ( @string == null ) return @string;
      StringBuilder sb = new StringBuilder();
      ToTitleCaseIfForcedCase( sb, @string );
      return sb.ToString();
    }
    
    [TestCase(14)]
    private static void TestToTitleCaseIfForcedCaseString () {
      #region div
      Test.OK( ToTitleCaseIfForcedCase((string)null) == null, "null        -> null       " );
      Test.OK( ToTitleCaseIfForcedCase(""          ) == "",   "''          -> ''         " );
      Test.OK( ToTitleCaseIfForcedCase("abc"       ) == "Abc","abc         -> Abc        " );
      Test.OK( ToTitleCaseIfForcedCase("Abc"       ) == "Abc","Abc         -> Abc        " );
      Test.OK( ToTitleCaseIfForcedCase("aBC"       ) == "aBC","aBC         -> aBC        " );
      Test.OK( ToTitleCaseIfForcedCase("ABC"       ) == "Abc","ABC         -> Abc        " );
      Test.OK( ToTitleCaseIfForcedCase("abc, l.l.c.") == "Abc, L.L.C.",    "abc, l.l.c. -> Abc, L.L.C." );
      Test.OK( ToTitleCaseIfForcedCase("Abc, L.L.C.") == "Abc, L.L.C.",    "Abc, L.L.C. -> Abc, L.L.C." );
      Test.OK( ToTitleCaseIfForcedCase("aBC, l.L.c.") == "aBC, l.L.c.",    "aBC, l.L.c. -> aBC, l.L.c." );
      Test.OK( ToTitleCaseIfForcedCase("ABC, L.L.C.") == "Abc, L.L.C.",    "ABC, L.L.C. -> Abc, L.L.C." );
      Test.OK( ToTitleCaseIfForcedCase("abc,llc"    ) == "Abc,Llc",    "abc,llc     -> Abc,Llc    " );
      Test.OK( ToTitleCaseIfForcedCase("Abc,Llc"    ) == "Abc,Llc",    "Abc,Llc     -> Abc,Llc    " );
      Test.OK( ToTitleCaseIfForcedCase("aBC,lLC"    ) == "aBC,lLC",    "aBC,lLC     -> aBC,lLC    " );
      Test.OK( ToTitleCaseIfForcedCase("ABC,LLC"    ) == "Abc,Llc",    "ABC,LLC     -> Abc,Llc    " );
      #endregion
    }


    /// <summary> Returns number of characters appended to sb. </summary>
    public static int ToTitleCaseIfForcedCase ( StringBuilder sb, string @string ) {
      if ( @string == null ) return 0;
      bool allUpper = true;
      bool allLower = true;
      foreach ( char c in @string  ) {
        if ( char.IsLower(c) )  allUpper = false;
        if ( char.IsUpper(c) )  allLower = false;
        // Once both upper and lower have been seen, the case is mixed and no further character can
        // change the outcome.
        if ( allUpper == false && allLower == false ) break;
      }
      // Equal flags mean either mixed case (both false) or no cased letters at all (both true).
      // Either way the string is kept as written. Only all-lower or all-upper strings are
      // title-cased.
      if ( allLower == allUpper ) {
        sb.Append(@string);
        return @string.Length;
      } 
      return ToTitleCase(sb,@string);
    }


    /// <summary> Return <tt>@string</tt> truncated to at most <tt>width</tt>  characters.  </summary>
    public static string Truncate ( int width, string @string ) {
      if ( @string == null ) return null;
      // This returns before building the StringBuilder, because a negative capacity would throw
      // there. It also avoids calling the StringBuilder overload with a negative width.
      if ( width <= 0 ) return "";
      StringBuilder sb = new StringBuilder(width);
      Truncate( sb, width, @string );
      return sb.ToString();
    }
    
    [TestCase(6)]
    private static void TestTruncateIntString () {
      Test.OK( Truncate(4,null    ) == null, " 4, null   -> null  " );
      Test.OK( Truncate(4,""      ) == "",   " 4, ''     -> ''    " );
      Test.OK( Truncate(5,"123456") == "12345",    " 5, 123456 -> 12345 " );
      Test.OK( Truncate(7,"123456") == "123456",   " 7, 123456 -> 123456" );
      Test.OK( Truncate(0,"123456") == "",         " 0, 123456 -> ''    " );
      Test.OK( Truncate(-1,"123456") == "",        "-1, 123456 -> ''    " );
    }

    /// <summary>
    /// Returns number of characters appended to sb; will be &lt;= width.
    /// </summary>
    public static int Truncate ( StringBuilder sb, int width, string @string ) {
      if ( @string == null ) return 0;
      // The width must not be negative here, because Append with a negative count throws.
      // Truncate(int,string) filters this case out before it calls this overload.
      if ( @string.Length > width ) {
        sb.Append( @string, 0, width );
        return width;
      } else {
        sb.Append( @string );
        return @string.Length;
      }
    }



    /// <summary>
    /// Return <tt>string.Substring(startIndex,length)</tt> if possible.
    /// <p/>
    /// Return <tt>null</tt> if <tt>null == string</tt>.
    /// <p/>
    /// Return empty string if the indices are nonsensical.
    /// <p/>
    /// Any attempt to interpret nonsensical indices is an error, so we only try to be
    /// somewhat helpful.
    /// </summary>
    public static string SafeSubstring ( string @string, int startIndex, int length ) {
      if ( @string == null ) return null;
      // A negative length, or a start past the end, gives "". A start equal to the length passes
      // this check and yields "" at Substring.
      if ( length < 0 || startIndex > @string.Length ) return ""; // nonsense
      // A negative start shifts the window right and shortens it by the same amount: ("abcdef",
      // -2, 4) becomes start 0, length 2, giving "ab".
      if ( startIndex < 0 ) { length = length+startIndex; startIndex = 0; }
      // The shift can leave nothing to take: ("abcdef", -5, 3) gives length -2 and so "".
      if ( length < 0 ) return "";
      // An overrun is clipped to the end of the string: ("abcdef", 4, 10) gives length 2, "ef".
      if ( startIndex+length > @string.Length ) length = @string.Length-startIndex;
      return @string.Substring(startIndex,length);
    }

    /// <summary>
    /// Return <tt>string.Substring(startIndex)</tt> if possible.
    /// <p/>
    /// Return <tt>null</tt> if <tt>null == string</tt>.
    /// <p/>
    /// Return empty string if the indices are nonsensical.
    /// <p/>
    /// Any attempt to interpret nonsensical indices is an error, so we only try to be
    /// somewhat helpful.
    /// </summary>
    public static string SafeSubstring ( string @string, int startIndex ) {
      if ( @string == null ) return null;
      // A start equal to the length passes and returns "". A negative start is treated as 0, so
      // the whole string is returned.
      if ( startIndex > @string.Length ) return ""; // nonsense
      if ( startIndex < 0 ) startIndex = 0;
      return @string.Substring(startIndex);
    }


    /// <summary>
    /// Return a string <tt>@string[0:maxLength]</tt> or, if it's short enough,
    /// <tt>@string</tt> itself.  If <tt>@string</tt> is too long, an ellipses
    /// (<tt>"..."</tt>) are always placed at the end of the new string.
    /// When <tt>maxLength</tt> is too short (less than 3) it ignores it and
    /// returns <tt>@string</tt>.
    /// </summary>
    public static string Elide ( string @string, int maxLength ) {
      if ( @string == null ) return null;
      // A maxLength below 3 has no room for "...", so the string is returned whole even when it is
      // longer.
      if ( @string.Length <= maxLength || maxLength < 3 ) return @string;
      // The result is exactly maxLength characters long, ellipsis included: "ABCDEFG" with 6 gives
      // "ABC...".
      return SafeSubstring(@string,0,maxLength-3)+"...";
    }
    
    [TestCase(5)]
    private void TestElide () {
      Test.Eq( "0",     Elide( "0",      2 ) );
      Test.Eq( "AB...", Elide("ABCDEF", 5 ) );
      Test.Eq( "ABCDEF",Elide("ABCDEF", 6 ) );
      Test.Eq( "ABC...",Elide("ABCDEFG", 6) );
      Test.Eq( "ABCDEF",Elide("ABCDEF", 6 ) );
    }


    /// <summary>
    /// Return def if @string is null or contains only white space (e.g. " \t\n\n"),
    /// or is not a valid integer; else return int.Parse(@string).
    /// </summary>
    public static int ToInt ( string @string, int def ) {
      // Null, "" and whitespace go straight to the default, without building an exception.
      if ( IsWhitespace(@string) ) return def;
      try {
        // The invariant culture keeps parsing the same whatever the thread's locale. Surrounding
        // whitespace and a leading sign are accepted.
        return int.Parse(@string,CultureInfo.InvariantCulture);
      } catch ( FormatException ) {
        return def;
      } catch ( OverflowException ) {
        return def;
      }
    }


    /// <summary>
    /// Return a short string giving the duration in its largest unit and,
    /// below a minute, in seconds.
    /// </summary>
    public static string Duration ( TimeSpan duration ) {
      // Math.Abs lets negative spans choose their unit the same way as positive ones. The shown
      // components keep their sign. Only the two largest units are kept: 1 day 2 h 30 min gives
      // "1d 02h", dropping the minutes.
      if ( Math.Abs(duration.TotalDays)>=1.0 )
        return string.Format( CultureInfo.InvariantCulture,
                              "{0:0}d {1:00}h",
                              duration.Days,
                              duration.Hours );
      // The Hours component is under 24 here because at least a whole day was handled above: 3 h 5
      // min 40 s gives "3h 05m".
      if ( Math.Abs(duration.TotalHours)>=1.0 )
        return string.Format( CultureInfo.InvariantCulture,
                              "{0:0}h {1:00}m",
                              duration.Hours,
                              duration.Minutes );
      // 90 seconds gives "1m 30s".
      if ( Math.Abs(duration.TotalMinutes)>=1.0 )
        return string.Format( CultureInfo.InvariantCulture,
                              "{0:0}m {1:00}s",
                              duration.Minutes,
                              duration.Seconds );
      // Below one minute, the total seconds are shown with one decimal: 12.34 s gives "12.3s".
      return string.Format( CultureInfo.InvariantCulture, 
                            "{0:0.0}s", 
                            duration.TotalSeconds );
    }



    /// <summary>
    /// Format argument 0 is the raw count, 1 is kibibytes and 2 is mebibytes. The tests run from
    /// largest to smallest, so each size picks the first threshold it reaches. Fewer decimals are
    /// shown as the number grows, which keeps the figure about three digits wide in a 4-character
    /// field. For example, 1536 gives "1.50K", 15360 gives "15.0K", 5242880 gives "5.00M", and 500
    /// gives " 500 bytes".
    /// </summary>
    public static string FormatByteSize ( long byteCount ) {
      return
        string.Format( 
          CultureInfo.InvariantCulture,
          byteCount >= 100*1024*1024 ? "{2,4:0}M" :
            byteCount >=  10*1024*1024 ? "{2,4:0.0}M" :
              byteCount >=        1024*1024 ? "{2,4:0.00}M" :
                byteCount >=   100*1024 ? "{1,4:0}K" :
                  byteCount >=    10*1024 ? "{1,4:0.0}K" :
                    byteCount >=      1024 ? "{1,4:0.00}K" :
                               "{0,4:0} bytes",
          byteCount,
          byteCount/1024.0,
          byteCount/1024.0/1024.0 );
    }



    /// <summary>
    ///
    /// If <tt>c</tt> is an ASCII alphabetic character, return
    /// <tt>true</tt>, otherwise, return <tt>false</tt>.
    /// </summary>
    public static bool IsAlphabetic ( char c ) {
      // Only ASCII letters are accepted, unlike char.IsLetter, so accented and other Unicode
      // letters give false.
      return ( 'a' <= c && c <= 'z' || 'A' <= c && c <= 'Z' );
    }



    
    /// <summary>
    /// Return a string containing only ASCII alphabetic characters or null if string is null.
    /// </summary>
    public static string StripNonalphabetic ( string @string ) {
      if ( @string == null ) return @string;
      // The capacity is set to the input length, the most that can be kept.
      StringBuilder sb = new StringBuilder(@string.Length);
      foreach ( char c in @string  ) {
        // This uses the ASCII-only test, so non-ASCII letters are removed too.
        if ( IsAlphabetic(c) ) sb.Append(c);
      }
      return sb.ToString();
    }



    /// <summary>
    ///
    /// If <tt>c</tt> is an ASCII digit, return
    /// <tt>true</tt>, otherwise, return <tt>false</tt>.
    /// </summary>
    public static bool IsNumeric ( char c ) {
      // Only '0' to '9' are accepted, unlike char.IsDigit, which also accepts other Unicode
      // decimal digits.
      return ( '0' <= c && c <= '9' );
    }



    /// <summary>
    /// Return a string containing only numeric characters or null if string is null.
    /// </summary>
    public static string StripNonnumeric ( string @string ) {
      if ( @string == null ) return @string;
      StringBuilder sb = new StringBuilder(@string.Length);
      foreach ( char c in @string  ) {
        // This uses the ASCII-only digit test. Signs, decimal points and non-ASCII digits are
        // removed: "-1.5" gives "15".
        if ( IsNumeric(c) ) sb.Append(c);
      }
      return sb.ToString();
    }
  }
}
