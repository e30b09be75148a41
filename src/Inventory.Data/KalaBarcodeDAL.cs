/*
 * Reads and writes barcode rows of the KalaBarcode table for one item key (GKalaId), checks a
 * barcode against other items, and proposes the next generated barcode. Every method builds its
 * command through DpaConnectionManager.ConfigureCommand with the optional connection, transaction
 * and database name, and runs one statement. It then passes the connection and the same
 * transaction to CloseConnection, so a caller can chain several calls by handing in the same
 * sqlcon and sqlTran. Rows read back are mapped to KalaBarcodeModel by one shared converter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Inventory.Entity;

namespace Inventory.Data
{
    public sealed class KalaBarcodeDAL
    {

        /// <summary>
        /// Maps the current reader row to a model. Nullable columns are checked against DBNull so a
        /// null leaves the property at its default, while Barcode is read with ToString, which
        /// turns a database null into an empty string.
        /// </summary>
        private static KalaBarcodeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            KalaBarcodeModel Kala = new KalaBarcodeModel();

            if (iDataReader["KalaBarcodeId"] != DBNull.Value)
                Kala.KalaBarcodeId = int.Parse(iDataReader["KalaBarcodeId"].ToString());

            Kala.Barcode = iDataReader["Barcode"].ToString();

            if (iDataReader["GKalaId"] != DBNull.Value)
                Kala.GKalaId = new Guid(iDataReader["GKalaId"].ToString());

            if (iDataReader["CreateType"] != DBNull.Value)
                Kala.CreateType = byte.Parse(iDataReader["CreateType"].ToString());

            return Kala;
        }

        /// <summary>
        /// Adds one barcode row for the model's item. KalaBarcodeId is not sent and nothing is read
        /// back, so the model keeps whatever id it already had.
        /// </summary>
        public static void Insert(KalaBarcodeModel Kala, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "INSERT INTO KalaBarcode (GKalaId, Barcode, CreateType) VALUES (@GKalaId, @Barcode, @CreateType)";

            cmd.Parameters.AddWithValue("@GKalaId", Kala.GKalaId);
            cmd.Parameters.AddWithValue("@Barcode", Kala.Barcode);
            cmd.Parameters.AddWithValue("@CreateType", Kala.CreateType);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns every barcode row of one item in the order the server yields them; an item with
        /// no barcodes gives an empty list, not null.
        /// </summary>
        public static List<KalaBarcodeModel> SelectAll(Guid GKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "SELECT * FROM KalaBarcode WHERE GKalaId = @GKalaId";

            cmd.Parameters.AddWithValue("@GKalaId", GKalaId);

            IDataReader iDataReader = cmd.ExecuteReader();

            List<KalaBarcodeModel> KalaBarcodeCol = new List<KalaBarcodeModel>();

            while (iDataReader.Read())
                KalaBarcodeCol.Add(ConvertDataRowToObject(iDataReader));

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return KalaBarcodeCol;
        }

        /// <summary>
        /// Removes every barcode row of the item in one statement, not a single barcode.
        /// </summary>
        public static void Delete(Guid GKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "DELETE FROM KalaBarcode WHERE GKalaId = @GKalaId";

            cmd.Parameters.AddWithValue("@GKalaID", GKalaId);

            cmd.ExecuteNonQuery();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Returns true when the barcode is already stored under a different item. Rows of the
        /// given GKalaId are excluded, so an item re-saving its own barcode is not reported as a
        /// duplicate.
        /// </summary>
        public static bool IsDuplicate(string Barcode, Guid GKalaId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            cmd.CommandText = "SELECT TOP 1 1 FROM KalaBarcode WHERE Barcode = @Barcode AND GKalaId <> @GKalaId";

            cmd.Parameters.AddWithValue("@Barcode", Barcode);
            cmd.Parameters.AddWithValue("@GKalaId", GKalaId);

            IDataReader iDataReader = cmd.ExecuteReader();

            bool flage = false;
            if (iDataReader.Read())
                flage = true;

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return flage;
        }

        /// <summary>
        /// Builds a candidate barcode that starts with BarcodeType, has BarcodeLenght digits in
        /// total, and is not already stored with CreateType 1.
        /// </summary>
        public static string GetNextBarcode(int BarcodeType, int BarcodeLenght, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, String DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The first statement takes the largest numeric tail (everything after the first
            // character) of CreateType 2 barcodes, or 0 when there are none. It left-pads that
            // tail with zeros to BarcodeLength, puts the type in front and stores the result as a
            // bigint. Example: type 2, length 13 and a largest tail of 41 give '2' +
            // '000000000041' = 2000000000041. The CTE then yields n = 1 to 100, and the query
            // returns one value @NewCodes + n, such as 2000000000042, whose text is not among the
            // CreateType 1 barcodes.
            cmd.CommandText = "DECLARE @NewCodes bigint\r\n" +
                              "SELECT @NewCodes = CAST(@BarcodeType AS nvarchar(20)) + RIGHT('00000000000000000000' + CAST(ISNULL(MAX(CAST(SUBSTRING(BarCode, 2, 100)  AS BIGINT)), 0) AS nvarchar(100)), @BarcodeLength) \r\n" +
                              "FROM KalaBarcode \r\n" +
                              "WHERE CreateType = 2;\r\n\r\n" +

                              "WITH CTE_Numbers AS (\r\n" +
                              "    SELECT n = 1\r\n" +
                              "    UNION ALL\r\n" +
                              "    SELECT n + 1 FROM CTE_Numbers WHERE n < 100 \r\n" +
                              ")\r\n" +
                              "SELECT TOP 1 @NewCodes + n AS Barcode\r\n" +
                              "FROM CTE_Numbers \r\n" +
                              "WHERE CAST(@NewCodes + n AS nvarchar(50)) NOT IN (SELECT Barcode FROM KalaBarcode WHERE CreateType = 1)";

            cmd.Parameters.AddWithValue("@BarcodeType", BarcodeType);
            // The type prefix takes one digit of the requested length, so only BarcodeLenght - 1
            // digits remain for the padded tail.
            cmd.Parameters.AddWithValue("@BarcodeLength", BarcodeLenght - 1);

            IDataReader iDataReader = cmd.ExecuteReader();

            string Barcode = string.Empty;
            // Errors raised while reading the row fall back to the first barcode of the type;
            // errors from ExecuteReader above are not caught here.
            try
            {
                // No row means none of the 100 candidates was free. The fallback is the type
                // followed by 1 padded to the remaining length, so type 2 and length 13 give
                // "2000000000001".
                if (iDataReader.Read())
                    Barcode = iDataReader["Barcode"].ToString();
                else
                    Barcode = BarcodeType + "1".PadLeft(BarcodeLenght - 1, '0');
            }
            catch
            {
                Barcode = BarcodeType + "1".PadLeft(BarcodeLenght - 1, '0');
            }

            iDataReader.Close();

            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return Barcode;
        }

    }
}
