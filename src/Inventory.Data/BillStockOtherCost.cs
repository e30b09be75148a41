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
    /// This class performs the communication with the BillStockOtherCost
    /// table.
    /// </summary>
    public sealed class BillStockOtherCostDAL
    {
        #region Functions

        /// <summary>        
        /// Hides the default constructor.
        /// </summary>
        private BillStockOtherCostDAL() { }






        /// <summary>        
        /// Converts the current row of a data reader to a BillStockOtherCost entity.
        /// This method is used just in this class, so its access
        /// modifier is private.
        /// </summary>
        /// <param name="iDataReader">
        /// A data reader positioned on the row of the data to be converted.
        /// </param> 
        /// <returns> 
        /// A BillStockOtherCost object.
        /// </returns>
        private static BillStockOtherCostModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Every column except Description is checked for DBNull, and a null leaves the
            // property at its default. A Guid.Empty on the model therefore stands for a null
            // column, which matches how Insert and Update send Guid.Empty as DBNull.
            BillStockOtherCostModel aBillStockOtherCost = new BillStockOtherCostModel();

            // Description is not guarded, but ToString on DBNull does not throw, so a null
            // description reads back without an exception.
            aBillStockOtherCost.Description = iDataReader["Description"].ToString();
            if (iDataReader["Price"] != DBNull.Value)
                aBillStockOtherCost.Price = decimal.Parse(iDataReader["Price"].ToString());
            // byte.Parse throws an OverflowException if the stored value lies outside 0 to 255.
            if (iDataReader["BillStockOtherCostTypeCode"] != DBNull.Value)
                aBillStockOtherCost.BillStockOtherCostTypeCode = byte.Parse(iDataReader["BillStockOtherCostTypeCode"].ToString());
            if (iDataReader["GBillStockOtherCostId"] != DBNull.Value)
                aBillStockOtherCost.GBillStockOtherCostId = new Guid(iDataReader["GBillStockOtherCostId"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value)
                aBillStockOtherCost.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GBillStockOtherCostTypeCode"] != DBNull.Value)
                aBillStockOtherCost.GBillStockOtherCostTypeCode = new Guid(iDataReader["GBillStockOtherCostTypeCode"].ToString());
            if (iDataReader["GBillStockId"] != DBNull.Value)
                aBillStockOtherCost.GBillStockId = new Guid(iDataReader["GBillStockId"].ToString());
            if (iDataReader["GMoinId"] != DBNull.Value)
                aBillStockOtherCost.GMoinId = new Guid(iDataReader["GMoinId"].ToString());
            if (iDataReader["GTafzilId"] != DBNull.Value)
                aBillStockOtherCost.GTafzilId = new Guid(iDataReader["GTafzilId"].ToString());
            if (iDataReader["GTafzil5Id"] != DBNull.Value)
                aBillStockOtherCost.GTafzil5Id = new Guid(iDataReader["GTafzil5Id"].ToString());
            if (iDataReader["GTafzil6Id"] != DBNull.Value)
                aBillStockOtherCost.GTafzil6Id = new Guid(iDataReader["GTafzil6Id"].ToString());
            return aBillStockOtherCost;

        }



        /// <summary>
        /// Inserts a BillStockOtherCost.
        /// </summary>
        public static Guid Insert
            (
            string description, decimal price, byte billStockOtherCostTypeCode, Guid gCompanyID, Guid gBillStockOtherCostTypeCode, Guid gBillStockId, Guid gMoinId, Guid gTafzilId, Guid gTafzil5Id, Guid gTafzil6Id,SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = ""
            )
        {
            // call DorsanexConnectionManager to get active connection...
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            
            // Mention the name of the stored procedure that you will call.
            command.CommandText = "usp_BillStockOtherCostInsert";

            // The type of command that will execute
            command.CommandType = CommandType.StoredProcedure;

            // Pass the parameters to the stored procedure.
            command.Parameters.AddWithValue   ("@Description", description);
            // Price and the type code are always sent as given. A zero is stored as zero, never as
            // null.
            command.Parameters.AddWithValue   ("@Price", price);
            command.Parameters.AddWithValue   ("@BillStockOtherCostTypeCode", billStockOtherCostTypeCode);

            // Each optional Guid key below follows the same rule: Guid.Empty is sent as DBNull so
            // the column stays null instead of holding Guid.Empty. ConvertDataRowToObject turns
            // that null back into Guid.Empty.
            if (gCompanyID == Guid.Empty)
                command.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            if (gBillStockOtherCostTypeCode == Guid.Empty)
                command.Parameters.AddWithValue("@GBillStockOtherCostTypeCode", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GBillStockOtherCostTypeCode", gBillStockOtherCostTypeCode);

            if (gBillStockId == Guid.Empty)
                command.Parameters.AddWithValue("@GBillStockId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GBillStockId", gBillStockId);

            if (gMoinId == Guid.Empty)
                command.Parameters.AddWithValue("@GMoinId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GMoinId", gMoinId);

            if (gTafzilId == Guid.Empty)
                command.Parameters.AddWithValue("@GTafzilId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzilId", gTafzilId);

            if (gTafzil5Id == Guid.Empty)
                command.Parameters.AddWithValue("@GTafzil5Id", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzil5Id", gTafzil5Id);

            if (gTafzil6Id == Guid.Empty)
                command.Parameters.AddWithValue("@GTafzil6Id", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzil6Id", gTafzil6Id);

            // usp_BillStockOtherCostInsert must return the new id as the first column of its first
            // row. If it returns no row or a non-Guid value, new Guid throws a FormatException
            // before the connection is handed back.
            Guid newGuid = new Guid(Convert.ToString(command.ExecuteScalar()));

            // close the connection...
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            return newGuid;

        }

        /// <summary>
        /// Selects a BillStockOtherCost.
        /// </summary>
        /// <param name="gBillStockOtherCostId">
        /// An object of Guid type.
        /// </param>
        /// <returns> 
        /// A BillStockOtherCost object, or null if none is found.
        /// </returns>
        public static BillStockOtherCostModel Select(Guid gBillStockOtherCostId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // call DorsanexConnectionManager to get active connection...
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Mention the name of the stored procedure that you will call.
            command.CommandText = "usp_BillStockOtherCostSelect";

            // The type of command that will execute            
            command.CommandType = CommandType.StoredProcedure;

            // Pass the parameters.            
            if (gBillStockOtherCostId == Guid.Empty)
                command.Parameters.AddWithValue("@GBillStockOtherCostId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GBillStockOtherCostId", gBillStockOtherCostId);

            // Read the data into a datareader.            
            IDataReader iDataReader = command.ExecuteReader();
            // Define a new empty object for result.            
            BillStockOtherCostModel aBillStockOtherCost = null;
            // Relocate the data from the DataReader into the new object.            
            if(iDataReader.Read())
            {
                // aBillStockOtherCost stays null when no row matches, so callers of Select must
                // test for null. This differs from the BSPeymanNerkh classes, which return an
                // empty model.
                aBillStockOtherCost = ConvertDataRowToObject(iDataReader);
            }
            // The reader is closed before CloseConnection, since the connection cannot be reused
            // while a reader is open on it.
            iDataReader.Close();
            // close the connection...
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);
            // Return the new object.            
            return aBillStockOtherCost;

        }

        /// <summary>
        /// Retrieves all BillStockOtherCost objects from the BillStockOtherCost table.
        /// </summary>
        /// <returns> 
        /// A list of BillStockOtherCost objects.
        /// </returns>
        public static List<BillStockOtherCostModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // call DorsanexConnectionManager to get active connection...
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Mention the name of the stored procedure that you will call.
            command.CommandText = "usp_BillStockOtherCostSelectAll";

            // The type of command that will execute
            command.CommandType = CommandType.StoredProcedure;

            // Read the data into a datareader.            
            var aBillStockOtherCostList = new List<BillStockOtherCostModel>();
            // The list is created before the reader, so an empty result yields an empty list,
            // never null.
            IDataReader iDataReader = command.ExecuteReader();

            // Relocate the data from the DataReader into the new object.            
            while (iDataReader.Read())
            {
                aBillStockOtherCostList.Add(ConvertDataRowToObject(iDataReader));
            }
            // Closing the reader must come before handing the connection back, as in Select.
            iDataReader.Close();

            // close the connection...
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            // Return the new object.            
            return aBillStockOtherCostList;

        }

        /// <summary>
        /// Updates a BillStockOtherCost.
        /// </summary>
        public static void Update
            (
            string description, decimal price, byte billStockOtherCostTypeCode, Guid gBillStockOtherCostId, Guid gCompanyID, Guid gBillStockOtherCostTypeCode, Guid gBillStockId, Guid gMoinId, Guid gTafzilId, Guid gTafzil5Id, Guid gTafzil6Id,SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = ""
            )
        {

            // call DorsanexConnectionManager to get active connection...
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Mention the name of the stored procedure that you will call.
            command.CommandText = "usp_BillStockOtherCostUpdate";

            // The type of command that will execute
            command.CommandType = CommandType.StoredProcedure;

            // Pass the parameters to the stored procedure.
            command.Parameters.AddWithValue   ("@Description", description);
            // Unlike the Guid keys, price and type code are passed straight through, so zero is
            // written as zero.
            command.Parameters.AddWithValue   ("@Price", price);
            command.Parameters.AddWithValue   ("@BillStockOtherCostTypeCode", billStockOtherCostTypeCode);

            // A Guid.Empty key is sent as DBNull. Which rows that affects is decided by
            // usp_BillStockOtherCostUpdate.
            if (gBillStockOtherCostId == Guid.Empty)
                command.Parameters.AddWithValue("@GBillStockOtherCostId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GBillStockOtherCostId", gBillStockOtherCostId);

            // The remaining keys use the same Guid.Empty to DBNull rule as Insert. This lets an
            // update clear a link by passing Guid.Empty.
            if (gCompanyID == Guid.Empty)
                command.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            if (gBillStockOtherCostTypeCode == Guid.Empty)
                command.Parameters.AddWithValue("@GBillStockOtherCostTypeCode", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GBillStockOtherCostTypeCode", gBillStockOtherCostTypeCode);

            if (gBillStockId == Guid.Empty)
                command.Parameters.AddWithValue("@GBillStockId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GBillStockId", gBillStockId);

            if (gMoinId == Guid.Empty)
                command.Parameters.AddWithValue("@GMoinId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GMoinId", gMoinId);

            if (gTafzilId == Guid.Empty)
                command.Parameters.AddWithValue("@GTafzilId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzilId", gTafzilId);

            if (gTafzil5Id == Guid.Empty)
                command.Parameters.AddWithValue("@GTafzil5Id", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzil5Id", gTafzil5Id);

            if (gTafzil6Id == Guid.Empty)
                command.Parameters.AddWithValue("@GTafzil6Id", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GTafzil6Id", gTafzil6Id);

            //Execute command

            command.ExecuteNonQuery();

            // close the connection...
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

        }

        /// <summary>
        ///  Delete a BillStockOtherCost.
        /// </summary>
        /// <param name="gBillStockOtherCostId">
        /// An object of Guid type(key field).
        /// </param> 
        public static void Delete(Guid gBillStockOtherCostId, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // call DorsanexConnectionManager to get active connection...
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Mention the name of the stored procedure that you will call.
            command.CommandText = "usp_BillStockOtherCostDelete";

            // The type of command that will execute
            command.CommandType = CommandType.StoredProcedure;

            // Pass the parameters.
            if (gBillStockOtherCostId == Guid.Empty)
                command.Parameters.AddWithValue("@GBillStockOtherCostId", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GBillStockOtherCostId", gBillStockOtherCostId);

            //Execute command            
            command.ExecuteNonQuery();

            // close the connection...
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);


        }

        #endregion

    }

}
