/*
 * Reversibly maps a string over a 62-character alphabet of digits and letters, shifting each
 * character's index by (position+1)*6 modulo 62; DecodePW subtracts the same shift.
 */
using DPA.CommonLibrary;

namespace Inventory.Data
{
    public class clsEncoding : BaseData
    {

        public clsEncoding()
        {
        }

        private static char[] pwchr = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz".ToCharArray();



        public static string EncodePW(string upw)
        {
            int pl = upw.Length;
            string EncodePW = "";
            for (int i = 0; i < pl; i++)
            {
                // Example: 'A' (index 10) at i = 0 gives (10+6)%62 = 16, which is 'G'. A character
                // outside the alphabet has index -1 and does not decode back to itself.
                EncodePW += pwchr[(FindPWCharIndex(upw[i]) + (i + 1) * 6) % 62].ToString();
            }
            return EncodePW;
        }

        public static string DecodePW(string EncodeduPW)
        {
            int l = EncodeduPW.Length;
            string uPW = "";
            for (int i = 0; i < l; i++)
            {
                // Adding 62 twice keeps the index non-negative once (i+1)*6 exceeds 62, because C#
                // % keeps the sign of the dividend.
                uPW += pwchr[((FindPWCharIndex(EncodeduPW[i]) + 62 - (i + 1) * 6) % 62 + 62) % 62].ToString();
            }
            return uPW;
        }

        private static int FindPWCharIndex(char c)
        {
            for (int i = 0; i < 62; i++)
            {
                if (c == pwchr[i])
                    return i;
            }
            return -1;
        }
    }

}
