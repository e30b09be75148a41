// Stand-in for the maker's common library (not available): the string conversions the library calls.
using System;

namespace DORSANEX.CommonLibrary
{
    public static class StringExtensions
    {
        public static Guid ToGuid(this string value)
        {
            return string.IsNullOrEmpty(value) ? Guid.Empty : new Guid(value);
        }

        public static int ToInt(this string value)
        {
            return string.IsNullOrEmpty(value) ? 0 : int.Parse(value);
        }

        public static DateTime ToDate(this string value)
        {
            return string.IsNullOrEmpty(value) ? DateTime.MinValue : DateTime.Parse(value);
        }
    }
}
