/*
 * Round-trips text through two encoders and checks that the encoded form differs from the input
 * and decodes back exactly. DpaConnectionManager handles connection strings and clsEncoding
 * handles passwords.
 */
using System.Data.SqlClient;
using Inventory.Data;
using Xunit;

namespace Inventory.Data.Tests
{
    public class EncodingTests
    {
        [Fact]
        public void ScrambledSqlconConnectionStringDecriptsBackUnchanged()
        {
            string connectionString = "Data Source=127.0.0.1,14333;Initial Catalog=Inventory;User ID=sa;Password=x;Encrypt=false";
            string scrambled = DpaConnectionManager.Encript(connectionString);

            Assert.NotEqual(connectionString, scrambled);
            Assert.Equal(connectionString, DpaConnectionManager.Decript(scrambled));
            Assert.Equal("Inventory", new SqlConnectionStringBuilder(DpaConnectionManager.Decript(scrambled)).InitialCatalog);
        }

        [Fact]
        public void PasswordOfLettersAndDigitsRoundTrips()
        {
            string password = "Admin2024xyzZ9";
            string encoded = clsEncoding.EncodePW(password);

            Assert.NotEqual(password, encoded);
            // Encoding keeps the length, so each character of the password maps to exactly one
            // encoded character.
            Assert.Equal(password.Length, encoded.Length);
            Assert.Equal(password, clsEncoding.DecodePW(encoded));
        }
    }
}
