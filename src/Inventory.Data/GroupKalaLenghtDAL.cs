/*
 * Reads and writes rows of the GroupKalaLenght settings table in SQL Server through stored
 * procedures, and copies a list of those rows into another database. Each stored-procedure method
 * gets its command from ConfigureCommand, using the optional connection, transaction and database
 * name, and hands the same transaction back to CloseConnection when done, so callers can chain
 * several calls inside one transaction. Reads go through ConvertDataRowToObject, which turns one
 * reader row into a model. InsertToOtherDB works on its own connection built from a connection
 * string and does not use the shared manager.
 */
using Inventory.Entity;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Inventory.Data
{
    public sealed class GroupKalaLenghtDAL : BaseData
    {

        /// <summary>
        /// Builds a model from the row the reader is currently on, so the caller must have called
        /// Read and got true first. Each column is turned into text and parsed again, so a NULL
        /// column (text "") throws FormatException. A value outside 0 to 255 in any byte column
        /// throws OverflowException. For example, a SerialLength of 300 fails here even though the
        /// int columns would accept it.
        /// </summary>
        private static GroupKalaLenghtModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            GroupKalaLenghtModel obj = new GroupKalaLenghtModel();
            obj.Id = int.Parse(iDataReader["Id"].ToString());
            obj.GroupKala1 = byte.Parse(iDataReader["GroupKala1"].ToString());
            obj.GroupKala2 = byte.Parse(iDataReader["GroupKala2"].ToString());
            obj.GroupKala3 = byte.Parse(iDataReader["GroupKala3"].ToString());
            obj.GroupKala4 = byte.Parse(iDataReader["GroupKala4"].ToString());
            obj.GroupKala5 = byte.Parse(iDataReader["GroupKala5"].ToString());
            obj.GroupKala6 = byte.Parse(iDataReader["GroupKala6"].ToString());
            obj.SerialLength = byte.Parse(iDataReader["SerialLength"].ToString());
            obj.BarcodeLenght = int.Parse(iDataReader["BarcodeLenght"].ToString());
            obj.BarcodeType = int.Parse(iDataReader["BarcodeType"].ToString());
            obj.SerialStandard = int.Parse(iDataReader["SerialStandard"].ToString());
            obj.KalaSerialCount = int.Parse(iDataReader["KalaSerialCount"].ToString());
            obj.LeftKalaSerial = int.Parse(iDataReader["LeftKalaSerial"].ToString());
            // bool.Parse accepts only "True" or "False" in any letter case, which is the text a
            // bit column yields; a column read back as 0 or 1 would throw.
            obj.KalaName = bool.Parse(iDataReader["KalaName"].ToString());
            obj.KalaNameGroup = int.Parse(iDataReader["KalaNameGroup"].ToString());
            obj.KalaName1 = int.Parse(iDataReader["KalaName1"].ToString());
            obj.KalaName2 = int.Parse(iDataReader["KalaName2"].ToString());
            obj.KalaName3 = int.Parse(iDataReader["KalaName3"].ToString());
            obj.KalaName4 = int.Parse(iDataReader["KalaName4"].ToString());
            obj.KalaName5 = int.Parse(iDataReader["KalaName5"].ToString());
            return obj;
        }

        #region Methods

        /// <summary>
        /// Adds one row through usp_GroupKalaLenghtInsert and returns the Guid that the procedure
        /// sends back as its first scalar value. The parameters are sent in the procedure's own
        /// names, and the order of the AddWithValue calls does not matter because they are bound by
        /// name.
        /// </summary>
        public static Guid Insert(byte groupKala1, byte groupKala2, byte groupKala3, byte groupKala4, byte groupKala5, byte groupKala6, byte serialLength, int BarcodeLenght, int BarcodeType, Guid gCompanyID, int SerialStandard, int KalaSerialCount, bool KalaName, int KalaNameGroup, int KalaName1, int KalaName2, int KalaName3, int KalaName4, int KalaName5, int LeftKalaSerial, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_GroupKalaLenghtInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GroupKala1", groupKala1);
            cmd.Parameters.AddWithValue("@GroupKala2", groupKala2);
            cmd.Parameters.AddWithValue("@GroupKala3", groupKala3);
            cmd.Parameters.AddWithValue("@GroupKala4", groupKala4);
            cmd.Parameters.AddWithValue("@GroupKala5", groupKala5);
            cmd.Parameters.AddWithValue("@GroupKala6", groupKala6);
            cmd.Parameters.AddWithValue("@SerialLength", serialLength);
            cmd.Parameters.AddWithValue("@BarcodeLenght", BarcodeLenght);
            cmd.Parameters.AddWithValue("@BarcodeType", BarcodeType);
            cmd.Parameters.AddWithValue("@SerialStandard", SerialStandard);
            cmd.Parameters.AddWithValue("@KalaSerialCount", KalaSerialCount);
            cmd.Parameters.AddWithValue("@LeftKalaSerial", LeftKalaSerial);
            cmd.Parameters.AddWithValue("@KalaName", KalaName);
            cmd.Parameters.AddWithValue("@KalaNameGroup", KalaNameGroup);
            cmd.Parameters.AddWithValue("@KalaName1", KalaName1);
            cmd.Parameters.AddWithValue("@KalaName2", KalaName2);
            cmd.Parameters.AddWithValue("@KalaName3", KalaName3);
            cmd.Parameters.AddWithValue("@KalaName4", KalaName4);
            cmd.Parameters.AddWithValue("@KalaName5", KalaName5);
            // ExecuteScalar returns null when the procedure produces no result set, and ToString
            // on that throws; a result whose text is not a Guid throws FormatException. In either
            // case the CloseConnection call below is skipped.
            Guid id = new Guid(cmd.ExecuteScalar().ToString());
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return id;
        }

        /// <summary>
        /// Returns the row with the given Id, or null when the procedure returns no rows. Only the
        /// first row is read, so any further rows are ignored.
        /// </summary>
        public static GroupKalaLenghtModel Select(int id, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_GroupKalaLenghtSelect";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Id", id);
            IDataReader iDataReader = cmd.ExecuteReader();
            GroupKalaLenghtModel groupkalalenght = null;
            if (iDataReader.Read())
                groupkalalenght = ConvertDataRowToObject(iDataReader);
            // The reader is closed before CloseConnection because an open reader keeps the
            // connection busy, and no other command could run on it meanwhile.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return groupkalalenght;
        }

        /// <summary>
        /// Returns every row from usp_GroupKalaLenghtSelectAll in the order the procedure gives
        /// them; an empty result gives an empty list, never null.
        /// </summary>
        public static List<GroupKalaLenghtModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_GroupKalaLenghtSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            IDataReader iDataReader = cmd.ExecuteReader();
            List<GroupKalaLenghtModel> lstGroupKalaLenght = new List<GroupKalaLenghtModel>();
            while (iDataReader.Read())
                lstGroupKalaLenght.Add(ConvertDataRowToObject(iDataReader));
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lstGroupKalaLenght;
        }

        /// <summary>
        /// Writes all fields of the row with the given Id through usp_GroupKalaLenghtUpdate.
        /// Whatever the procedure does when no row has that Id, this method does not report it,
        /// since the count from ExecuteNonQuery is discarded.
        /// </summary>
        public static void Update(int id, byte groupKala1, byte groupKala2, byte groupKala3, byte groupKala4, byte groupKala5, byte groupKala6, byte serialLength, int BarcodeLenght, int BarcodeType, int SerialStandard, int KalaSerialCount, bool KalaName, int KalaNameGroup, int KalaName1, int KalaName2, int KalaName3, int KalaName4, int KalaName5, int LeftKalaSerial, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_GroupKalaLenghtUpdate";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Id", id);
            cmd.Parameters.AddWithValue("@GroupKala1", groupKala1);
            cmd.Parameters.AddWithValue("@GroupKala2", groupKala2);
            cmd.Parameters.AddWithValue("@GroupKala3", groupKala3);
            cmd.Parameters.AddWithValue("@GroupKala4", groupKala4);
            cmd.Parameters.AddWithValue("@GroupKala5", groupKala5);
            cmd.Parameters.AddWithValue("@GroupKala6", groupKala6);
            cmd.Parameters.AddWithValue("@SerialLength", serialLength);
            cmd.Parameters.AddWithValue("@BarcodeLenght", BarcodeLenght);
            cmd.Parameters.AddWithValue("@BarcodeType", BarcodeType);
            cmd.Parameters.AddWithValue("@SerialStandard", SerialStandard);
            cmd.Parameters.AddWithValue("@KalaSerialCount", KalaSerialCount);
            cmd.Parameters.AddWithValue("@LeftKalaSerial", LeftKalaSerial);
            cmd.Parameters.AddWithValue("@KalaName", KalaName);
            cmd.Parameters.AddWithValue("@KalaNameGroup", KalaNameGroup);
            cmd.Parameters.AddWithValue("@KalaName1", KalaName1);
            cmd.Parameters.AddWithValue("@KalaName2", KalaName2);
            cmd.Parameters.AddWithValue("@KalaName3", KalaName3);
            cmd.Parameters.AddWithValue("@KalaName4", KalaName4);
            cmd.Parameters.AddWithValue("@KalaName5", KalaName5);

            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        /// <summary>
        /// Copies the given models into the GroupKalaLenght table of another database, one
        /// statement per item on a single connection opened for the whole loop. Id is not sent, so
        /// the destination assigns its own key when it inserts.
        /// </summary>
        public static void InsertToOtherDB(List<GroupKalaLenghtModel> GroupKalaLenght, string DestinationSqlConnectionString)
        {
            // When the table has any row, the UPDATE has no WHERE clause and sets every row to the
            // item's values; only an empty table gets an INSERT. Traced for items A then B on an
            // empty table: A is inserted, then B finds that row and overwrites it, leaving one row
            // holding B.
            var cmdText = @"IF EXISTS (SELECT TOP 1 1 FROM GroupKalaLenght)
BEGIN UPDATE GroupKalaLenght SET GroupKala1 = @GroupKala1, GroupKala2 = @GroupKala2, GroupKala3 = @GroupKala3, groupKala4 = @groupKala4, groupKala5 = @groupKala5, groupKala6 = @groupKala6, SerialLength = @SerialLength, BarcodeLenght = @BarcodeLenght, BarcodeType = @BarcodeType, SerialStandard = @SerialStandard, KalaSerialCount = @KalaSerialCount, LeftKalaSerial = @LeftKalaSerial, KalaName = @KalaName, KalaNameGroup = @KalaNameGroup, KalaName1 = @KalaName1, KalaName2 = @KalaName2, KalaName3 = @KalaName3, KalaName4 = @KalaName4, KalaName5 = @KalaName5 END
ELSE BEGIN INSERT INTO GroupKalaLenght (GroupKala1, GroupKala2, GroupKala3, groupKala4, groupKala5, groupKala6, SerialLength, BarcodeLenght, BarcodeType, SerialStandard, KalaSerialCount, LeftKalaSerial, KalaName, KalaNameGroup, KalaName1, KalaName2, KalaName3, KalaName4, KalaName5) VALUES (@GroupKala1, @GroupKala2, @GroupKala3, @groupKala4, @groupKala5, @groupKala6, @SerialLength, @BarcodeLenght, @BarcodeType, @SerialStandard, @KalaSerialCount, @LeftKalaSerial, @KalaName, @KalaNameGroup, @KalaName1, @KalaName2, @KalaName3, @KalaName4, @KalaName5) END";

            var Connection = new SqlConnection(DestinationSqlConnectionString);
            SqlCommand cmd = Connection.CreateCommand();
            cmd.CommandText = cmdText;
            Connection.Open();

            foreach (var item in GroupKalaLenght)
            {
                // The one command is reused for every item, so the previous item's parameters must
                // be cleared first or adding the same names again would give duplicate parameters.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@GroupKala1", item.GroupKala1);
                cmd.Parameters.AddWithValue("@GroupKala2", item.GroupKala2);
                cmd.Parameters.AddWithValue("@GroupKala3", item.GroupKala3);
                cmd.Parameters.AddWithValue("@GroupKala4", item.GroupKala4);
                cmd.Parameters.AddWithValue("@GroupKala5", item.GroupKala5);
                cmd.Parameters.AddWithValue("@GroupKala6", item.GroupKala6);
                cmd.Parameters.AddWithValue("@SerialLength", item.SerialLength);
                cmd.Parameters.AddWithValue("@BarcodeLenght", item.BarcodeLenght);
                cmd.Parameters.AddWithValue("@BarcodeType", item.BarcodeType);
                cmd.Parameters.AddWithValue("@SerialStandard", item.SerialStandard);
                cmd.Parameters.AddWithValue("@KalaSerialCount", item.KalaSerialCount);
                cmd.Parameters.AddWithValue("@LeftKalaSerial", item.LeftKalaSerial);
                cmd.Parameters.AddWithValue("@KalaName", item.KalaName);
                cmd.Parameters.AddWithValue("@KalaNameGroup", item.KalaNameGroup);
                cmd.Parameters.AddWithValue("@KalaName1", item.KalaName1);
                cmd.Parameters.AddWithValue("@KalaName2", item.KalaName2);
                cmd.Parameters.AddWithValue("@KalaName3", item.KalaName3);
                cmd.Parameters.AddWithValue("@KalaName4", item.KalaName4);
                cmd.Parameters.AddWithValue("@KalaName5", item.KalaName5);
                cmd.ExecuteNonQuery();
            }
            // The connection is closed only when every item has run; an exception in the loop
            // leaves this line unreached.
            Connection.Close();

        }

        #endregion
    }
}
