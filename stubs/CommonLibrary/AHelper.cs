// Stand-in for the maker's common library (not available): AHelper, the Shamsi (Persian) calendar
// conversions the library calls, and the product switch it reads.
using System;
using System.Globalization;

namespace DORSANEX.CommonLibrary
{
    public enum Aplus { None, Nira }

    public class AHelper
    {
        static readonly PersianCalendar Calendar = new PersianCalendar();

        /// <summary>Which of the maker's products runs the library; set by the application.</summary>
        public static Aplus SystemType { get; set; }

        /// <summary>Gregorian date to Shamsi "yyyy/MM/dd".</summary>
        public static string ToShamsi(DateTime date)
        {
            return string.Format("{0:0000}/{1:00}/{2:00}", Calendar.GetYear(date), Calendar.GetMonth(date), Calendar.GetDayOfMonth(date));
        }

        /// <summary>Gregorian date and time to Shamsi "yyyy/MM/dd HH:mm:ss".</summary>
        public static string ToShamsiDateTime(DateTime date)
        {
            return ToShamsi(date) + date.ToString(" HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>Shamsi "yyyy/MM/dd" to the Gregorian date.</summary>
        public static DateTime ToMiladi(string shamsi)
        {
            string[] parts = shamsi.Split('/');
            return Calendar.ToDateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), 0, 0, 0, 0);
        }
    }
}

namespace DPA.CommonLibrary
{
    /// <summary>The same helper under the maker's older namespace.</summary>
    public class AHelper : DORSANEX.CommonLibrary.AHelper { }
}
