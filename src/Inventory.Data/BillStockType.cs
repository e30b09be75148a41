using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.SqlClient;
using Dorsanex.Data;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// This class performs the communication with the BillStockType
    /// table.
    /// </summary>
    public sealed class BillStockTypeDAL
    {
        #region Functions

        /// <summary>        
        /// Hides the default constructor.
        /// </summary>
        private BillStockTypeDAL() { }






        /// <summary>        
        /// Converts the current row of a data reader to a BillStockType entity.
        /// This method is used just in this class, so its access
        /// modifier is private.
        /// </summary>
        /// <param name="iDataReader">
        /// A data reader positioned on the row of the data to be converted.
        /// </param> 
        /// <returns> 
        /// A BillStockType object.
        /// </returns>
        private static BillStockTypeModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Only GBillStockTypeCode is checked for DBNull. When it is null, the property keeps
            // its default of Guid.Empty.
            BillStockTypeModel aBillStockType = new BillStockTypeModel();

            // A null BillStockTypeName does not throw, because ToString on DBNull returns text
            // rather than failing.
            aBillStockType.BillStockTypeName = iDataReader["BillStockTypeName"].ToString();
            if (iDataReader["GBillStockTypeCode"] != DBNull.Value)
                aBillStockType.GBillStockTypeCode = new Guid(iDataReader["GBillStockTypeCode"].ToString());
            return aBillStockType;

        }



        /// <summary>
        /// Inserts a BillStockType.
        /// </summary>
        public static Guid Insert
            (
            string billStockTypeName,SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = ""
            )
        {
            // call DorsanexConnectionManager to get active connection...
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Mention the name of the stored procedure that you will call.
            command.CommandText = "usp_BillStockTypeInsert";

            // The type of command that will execute
            command.CommandType = CommandType.StoredProcedure;

            // Pass the parameters to the stored procedure.
            command.Parameters.AddWithValue   ("@BillStockTypeName", billStockTypeName);

            // usp_BillStockTypeInsert must return the new Guid as its first column. If it returns
            // nothing, new Guid throws a FormatException and the connection is not handed back.
            Guid newGuid = new Guid(Convert.ToString(command.ExecuteScalar()));

            // close the connection...
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            return newGuid;

        }

        /// <summary>
        /// Selects a BillStockType.
        /// </summary>
        /// <param name="gBillStockTypeCode">
        /// An object of Guid type.
        /// </param>
        /// <returns> 
        /// A BillStockType object, or null if none is found.
        /// </returns>
        public static BillStockTypeModel Select(Guid gBillStockTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // call DorsanexConnectionManager to get active connection...
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Mention the name of the stored procedure that you will call.
            command.CommandText = "usp_BillStockTypeSelect";

            // The type of command that will execute            
            command.CommandType = CommandType.StoredProcedure;

            // Pass the parameters.            
            if (gBillStockTypeCode == Guid.Empty)
                command.Parameters.AddWithValue("@GBillStockTypeCode", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GBillStockTypeCode", gBillStockTypeCode);

            // Read the data into a datareader.            
            IDataReader iDataReader = command.ExecuteReader();
            // Define a new empty object for result.            
            BillStockTypeModel aBillStockType = null;
            // Relocate the data from the DataReader into the new object.            
            if(iDataReader.Read())
            {
                // Stays null when no row matches, so callers must test for null.
                aBillStockType = ConvertDataRowToObject(iDataReader);
            }
            // The reader is closed before the connection is handed back to
            // DorsanexConnectionManager.
            iDataReader.Close();
            // close the connection...
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            // Return the new object.            
            return aBillStockType;

        }

        /// <summary>
        /// Retrieves all BillStockType objects from the BillStockType table.
        /// </summary>
        /// <returns> 
        /// A list of BillStockType objects.
        /// </returns>
        public static List<BillStockTypeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // call DorsanexConnectionManager to get active connection...
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Mention the name of the stored procedure that you will call.
            command.CommandText = "usp_BillStockTypeSelectAll";

            // The type of command that will execute
            command.CommandType = CommandType.StoredProcedure;

            // Read the data into a datareader.            
            var aBillStockTypeList = new List<BillStockTypeModel>();
            // The list exists before reading starts, so an empty table gives an empty list rather
            // than null.
            IDataReader iDataReader = command.ExecuteReader();

            // Relocate the data from the DataReader into the new object.            
            while (iDataReader.Read())
            {
                aBillStockTypeList.Add(ConvertDataRowToObject(iDataReader));
            }
            // The reader must be closed before CloseConnection, as in Select.
            iDataReader.Close();

            // close the connection...
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            // Return the new object.            
            return aBillStockTypeList;

        }

        /// <summary>
        /// Updates a BillStockType.
        /// </summary>
        public static void Update
            (
            string billStockTypeName, Guid gBillStockTypeCode,SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = ""
            )
        {

            // call DorsanexConnectionManager to get active connection...
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Mention the name of the stored procedure that you will call.
            command.CommandText = "usp_BillStockTypeUpdate";

            // The type of command that will execute
            command.CommandType = CommandType.StoredProcedure;

            // Pass the parameters to the stored procedure.
            command.Parameters.AddWithValue   ("@BillStockTypeName", billStockTypeName);

            // Guid.Empty is sent as DBNull. What the procedure then updates depends on how
            // usp_BillStockTypeUpdate treats a null key.
            if (gBillStockTypeCode == Guid.Empty)
                command.Parameters.AddWithValue("@GBillStockTypeCode", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GBillStockTypeCode", gBillStockTypeCode);

            //Execute command

            command.ExecuteNonQuery();

            // close the connection...
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

        }

        /// <summary>
        ///  Delete a BillStockType.
        /// </summary>
        /// <param name="gBillStockTypeCode">
        /// An object of Guid type(key field).
        /// </param> 
        public static void Delete(Guid gBillStockTypeCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // call DorsanexConnectionManager to get active connection...
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Mention the name of the stored procedure that you will call.
            command.CommandText = "usp_BillStockTypeDelete";

            // The type of command that will execute
            command.CommandType = CommandType.StoredProcedure;

            // Pass the parameters.
            if (gBillStockTypeCode == Guid.Empty)
                command.Parameters.AddWithValue("@GBillStockTypeCode", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GBillStockTypeCode", gBillStockTypeCode);

            //Execute command            
            command.ExecuteNonQuery();

            // close the connection...
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);


        }

        #endregion

    }

}
