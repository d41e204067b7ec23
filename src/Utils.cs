/*
 * Static helpers for cleaning imported text: ISBN hyphenation, stripping quote wrappers, parsing
 * dates with a caller-given pattern and month names, rounding away from zero, and month-end dates.
 * TryFormatISBN reports bad input with an empty string, while FormatISBN throws on a plus sign and
 * passes other lengths through.
 */
using System;
using System.Linq;
using System.Globalization;

namespace TrackerBox
{
   class Utils
   {
       public static string TryFormatISBN(string isbn)
       {
           if (isbn == null) return "";
           if (isbn.Length == 0) return isbn;

           if (isbn.Contains("+"))
           {
               return "";
           }

           string digits = isbn.Replace("-", "");

           for (int i = 0; i < digits.Length; i++)
           {
               // Char.IsNumber accepts any Unicode numeric character, not only ASCII 0-9.
               if (!Char.IsNumber(digits[i])) return "";
           }

           // Inserts run right to left so earlier indexes stay valid: 9781234567897 becomes
           // 978123456789-7, 97812345-6789-7, 9781-2345-6789-7, then 978-1-2345-6789-7.
           if (digits.Length == 13)
           {
               digits = digits.Insert(12, "-");
               digits = digits.Insert(8, "-");
               digits = digits.Insert(4, "-");
               digits = digits.Insert(3, "-");
           }
           else if (digits.Length == 10)
           {
               // For 0123456789 this gives 012345678-9, 0123-45678-9, then 0-123-45678-9.
               digits = digits.Insert(9, "-");
               digits = digits.Insert(4, "-");
               digits = digits.Insert(1, "-");
           }
           else
           {
               digits = "";
           }

           return digits;
       }

       public static string FormatISBN(string isbn)
       {
           if (isbn == "") return isbn;
           if (isbn == null) return "";

           if (isbn.Contains("+")) 
           {
               throw new Exception("The ISBN appears to have been modified by an outside program like Microsoft Excel. Please re-download your file and try again.");
           }

           // Unlike TryFormatISBN, characters are not checked for digits, and lengths other than
           // 10 or 13 come back with hyphens removed.
           string digits = isbn.Replace("-", "");
           if (digits.Length == 13)
           {
               digits = digits.Insert(12, "-");
               digits = digits.Insert(8, "-");
               digits = digits.Insert(4, "-");
               digits = digits.Insert(3, "-");
           }
           else if (digits.Length == 10)
           {
               digits = digits.Insert(9, "-");
               digits = digits.Insert(4, "-");
               digits = digits.Insert(1, "-");
           }

           return digits;
       }

       public static string StripQuotes(string s)
       {
           if (s == null) return s;
           if (s.Length == 0) return s;
           if (s.Length >= 2 && s[0] == '\"' && s[s.Length - 1] == '\"')
           {
               return s.Substring(1, s.Length - 2);
           }

           // Handles the =\"...\" form, so =\"0123\" becomes 0123; the first branch misses it
           // because s starts with '='.
           if (s.Length >= 3 && s.StartsWith("=\"") && s.EndsWith("\""))
           {
               return s.Substring(2, s.Length - 3);
           }

           return s;
       }

       public static DateTime StringToDate(string s, string format, CultureInfo ci = null)
       {
           DateTimeFormatInfo info = new DateTimeFormatInfo();
           info.FullDateTimePattern = format;
           info.ShortDatePattern = format;
           if (ci != null)
           {
               info.AbbreviatedMonthNames = ci.DateTimeFormat.AbbreviatedMonthNames;
               info.MonthNames = ci.DateTimeFormat.MonthNames;
           }
           // Parse, not ParseExact, is used, so the patterns guide how the date is read rather
           // than forcing an exact match; with NoCurrentDateDefault a time-only string gets the
           // date 1/1/0001.
           return DateTime.Parse(s, info, DateTimeStyles.NoCurrentDateDefault);
       }

       public static decimal RoundUp(decimal val)
       {
           // Rounds away from zero: 2.1 gives 3 and -2.1 gives -3.
           if (val > 0) return Math.Ceiling(val);
           if (val < 0) return Math.Floor(val);
           return val;
       }

       public static DateTime LastDayInMonth(int month, int year)
       {
           // February 2024 gives 29 February 2024.
           return new DateTime(year, month, DateTime.DaysInMonth(year, month));
       }
   }
}
