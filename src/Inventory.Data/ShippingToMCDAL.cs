/*
 * Stores and reads shipping records through stored procedures, plus one inline query that proposes
 * the next shipping number. Every method follows the same order:
 * DorsanexConnectionManager.ConfigureCommand builds the command from the optional connection,
 * transaction and database name; the method fills in the procedure or query and its parameters,
 * executes it, and then passes the connection and transaction to CloseConnection. Insert and
 * Update take a whole ShippingToMCModel, while Select and Delete are keyed by the GUID.
 * ConvertDataRowToObject builds the model for both read methods. GetNewCode derives its number
 * from the ShippingToMCNo values already stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DORSANEX.CommonLibrary;
using Inventory.Entity;

namespace Inventory.Data
{
    //class ShippingToMCDAL Provides services to manipulate object in data store
    public sealed class ShippingToMCDAL
    {
        /// <summary>
        /// Builds a model from the reader's current row. Nullable numeric, flag and GUID columns
        /// are checked for DBNull first because parsing its text would throw; when a column is
        /// NULL, the property keeps whatever the new model holds.
        /// </summary>
        private static ShippingToMCModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            var tShippingToMCModel = new ShippingToMCModel();

            if (iDataReader["ShippingToMCID"] != DBNull.Value)
                tShippingToMCModel.ShippingToMCID = int.Parse(iDataReader["ShippingToMCID"].ToString());
            if (iDataReader["GShippingToMCID"] != DBNull.Value)
                tShippingToMCModel.GShippingToMCID = new Guid(iDataReader["GShippingToMCID"].ToString());
            tShippingToMCModel.ShippingToMCNo = iDataReader["ShippingToMCNo"].ToString();
            // The date is kept as text exactly as the column renders it, and no date parsing
            // happens here.
            tShippingToMCModel.ShippingToMCDate = iDataReader["ShippingToMCDate"].ToString();
            tShippingToMCModel.ShippingToMCAtf = iDataReader["ShippingToMCAtf"].ToString();
            // A SQL bit column reaches the reader as a bool whose text is "True" or "False", which
            // bool.Parse accepts.
            if (iDataReader["IsPersonel"] != DBNull.Value)
                tShippingToMCModel.IsPersonel = bool.Parse(iDataReader["IsPersonel"].ToString());
            if (iDataReader["GCustomerID"] != DBNull.Value)
                tShippingToMCModel.GCustomerID = new Guid(iDataReader["GCustomerID"].ToString());
            // CustNo and CustName are read from the result set, but neither Insert nor Update
            // sends them, so they come from whatever the select procedures return alongside the
            // shipping columns.
            tShippingToMCModel.CustNo = iDataReader["CustNo"].ToString();
            tShippingToMCModel.CustName = iDataReader["CustName"].ToString();
            tShippingToMCModel.SDescription = iDataReader["SDescription"].ToString();
            if (iDataReader["GFormulaID"] != DBNull.Value)
                tShippingToMCModel.GFormulaID = new Guid(iDataReader["GFormulaID"].ToString());
            // Quantities use the current culture for both ToString and Parse, so a value like 3.25
            // survives the round trip unchanged.
            if (iDataReader["Quantity"] != DBNull.Value)
                tShippingToMCModel.Quantity = decimal.Parse(iDataReader["Quantity"].ToString());
            if (iDataReader["GSecUnitID"] != DBNull.Value)
                tShippingToMCModel.GSecUnitID = new Guid(iDataReader["GSecUnitID"].ToString());
            if (iDataReader["SecQuantity"] != DBNull.Value)
                tShippingToMCModel.SecQuantity = decimal.Parse(iDataReader["SecQuantity"].ToString());

            return tShippingToMCModel;
        }


        /// Inserts a row into the database.
        public static Guid Insert(ShippingToMCModel shippingtomcModel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Insert sends neither ShippingToMCID nor GShippingToMCID; the procedure creates the
            // keys and returns the GUID as the first column of its result.
            SqlCommand icCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            icCmd.CommandText = "usp_ShippingToMCInsert";
            icCmd.CommandType = CommandType.StoredProcedure;
            icCmd.Parameters.AddWithValue("@ShippingToMCNo", shippingtomcModel.ShippingToMCNo);
            icCmd.Parameters.AddWithValue("@ShippingToMCDate", shippingtomcModel.ShippingToMCDate);
            icCmd.Parameters.AddWithValue("@ShippingToMCAtf", shippingtomcModel.ShippingToMCAtf);
            icCmd.Parameters.AddWithValue("@IsPersonel", shippingtomcModel.IsPersonel);
            // Empty GUIDs on the model are written as NULL, the mirror of ConvertDataRowToObject
            // leaving NULL columns unset.
            if (shippingtomcModel.GCustomerID != default(Guid))
                icCmd.Parameters.AddWithValue("@GCustomerID", shippingtomcModel.GCustomerID);
            else
                icCmd.Parameters.AddWithValue("@GCustomerID", DBNull.Value);
            icCmd.Parameters.AddWithValue("@SDescription", shippingtomcModel.SDescription);
            if (shippingtomcModel.GFormulaID != default(Guid))
                icCmd.Parameters.AddWithValue("@GFormulaID", shippingtomcModel.GFormulaID);
            else
                icCmd.Parameters.AddWithValue("@GFormulaID", DBNull.Value);
            // Quantity and SecQuantity are sent as they are, including zero, because these
            // decimals have no empty marker here.
            icCmd.Parameters.AddWithValue("@Quantity", shippingtomcModel.Quantity);
            if (shippingtomcModel.GSecUnitID != default(Guid))
                icCmd.Parameters.AddWithValue("@GSecUnitID", shippingtomcModel.GSecUnitID);
            else
                icCmd.Parameters.AddWithValue("@GSecUnitID", DBNull.Value);
            icCmd.Parameters.AddWithValue("@SecQuantity", shippingtomcModel.SecQuantity);

            // Parsing the scalar throws FormatException if the procedure returns no row or a
            // non-GUID value, and in that case CloseConnection is not reached.
            var newID = new Guid(Convert.ToString(icCmd.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(icCmd.Connection, sqlTran);
            return newID;
        }


        //Selects a single row from the database.
        public static ShippingToMCModel Select(Guid gShippingToMCID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Left null when no row matches, so callers must check for null before using the
            // result.
            ShippingToMCModel odataObj = null;
            SqlCommand icCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            icCmd.CommandText = "usp_ShippingToMCSelect";
            icCmd.CommandType = CommandType.StoredProcedure;

            if (gShippingToMCID != default(Guid))
                icCmd.Parameters.AddWithValue("@GShippingToMCID", gShippingToMCID);
            else
                icCmd.Parameters.AddWithValue("@GShippingToMCID", DBNull.Value);

            IDataReader iReader = icCmd.ExecuteReader();

            // Only the first row is mapped, and any further rows are ignored.
            if (iReader.Read())
                odataObj = ConvertDataRowToObject(iReader);
            iReader.Close();

            DorsanexConnectionManager.CloseConnection(icCmd.Connection, sqlTran);

            return odataObj;
        }

        /// Selects all rows from the database.
        public static List<ShippingToMCModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand icCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            icCmd.CommandText = "usp_ShippingToMCSelectAll";
            icCmd.CommandType = CommandType.StoredProcedure;

            // Stays empty, not null, when the procedure returns no rows.
            var lst = new List<ShippingToMCModel>();
            IDataReader iReader = icCmd.ExecuteReader();

            while (iReader.Read())
                lst.Add(ConvertDataRowToObject(iReader));
            iReader.Close();

            DorsanexConnectionManager.CloseConnection(icCmd.Connection, sqlTran);
            return lst;
        }

        /// Updates a row in the database.
        public static void Update(ShippingToMCModel shippingtomcModel, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand icCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            icCmd.CommandText = "usp_ShippingToMCUpdate";
            icCmd.CommandType = CommandType.StoredProcedure;
            // Update sends both the integer key and the GUID key; which one decides the matched
            // row is settled inside usp_ShippingToMCUpdate.
            icCmd.Parameters.AddWithValue("@ShippingToMCID", shippingtomcModel.ShippingToMCID);
            if (shippingtomcModel.GShippingToMCID != default(Guid))
                icCmd.Parameters.AddWithValue("@GShippingToMCID", shippingtomcModel.GShippingToMCID);
            else
                icCmd.Parameters.AddWithValue("@GShippingToMCID", DBNull.Value);
            icCmd.Parameters.AddWithValue("@ShippingToMCNo", shippingtomcModel.ShippingToMCNo);
            icCmd.Parameters.AddWithValue("@ShippingToMCDate", shippingtomcModel.ShippingToMCDate);
            icCmd.Parameters.AddWithValue("@ShippingToMCAtf", shippingtomcModel.ShippingToMCAtf);
            icCmd.Parameters.AddWithValue("@IsPersonel", shippingtomcModel.IsPersonel);
            if (shippingtomcModel.GCustomerID != default(Guid))
                icCmd.Parameters.AddWithValue("@GCustomerID", shippingtomcModel.GCustomerID);
            else
                icCmd.Parameters.AddWithValue("@GCustomerID", DBNull.Value);
            icCmd.Parameters.AddWithValue("@SDescription", shippingtomcModel.SDescription);
            if (shippingtomcModel.GFormulaID != default(Guid))
                icCmd.Parameters.AddWithValue("@GFormulaID", shippingtomcModel.GFormulaID);
            else
                icCmd.Parameters.AddWithValue("@GFormulaID", DBNull.Value);
            icCmd.Parameters.AddWithValue("@Quantity", shippingtomcModel.Quantity);
            if (shippingtomcModel.GSecUnitID != default(Guid))
                icCmd.Parameters.AddWithValue("@GSecUnitID", shippingtomcModel.GSecUnitID);
            else
                icCmd.Parameters.AddWithValue("@GSecUnitID", DBNull.Value);
            icCmd.Parameters.AddWithValue("@SecQuantity", shippingtomcModel.SecQuantity);
            // The row count is discarded, so updating a missing record gives no signal to the
            // caller.
            icCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(icCmd.Connection, sqlTran);
        }

        /// Deletes a row from the database.
        public static void Delete(Guid gShippingToMCID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand icCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            icCmd.CommandText = "usp_ShippingToMCDelete";
            icCmd.CommandType = CommandType.StoredProcedure;

            if (gShippingToMCID != default(Guid))
                icCmd.Parameters.AddWithValue("@GShippingToMCID", gShippingToMCID);
            else
                icCmd.Parameters.AddWithValue("@GShippingToMCID", DBNull.Value);

            // No count is returned here either, so deleting a missing GUID looks like a successful
            // delete.
            icCmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(icCmd.Connection, sqlTran);
        }

        //generate new code
        public static string GetNewCode(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Treats every stored ShippingToMCNo as an integer, takes the largest and adds one.
            // ISNULL turns the NULL MAX of an empty table into 0, so the first code is 1. A stored
            // number that cannot be cast to INT makes SQL Server raise a conversion error.
            string Query = "SELECT ISNULL(MAX(CAST(ShippingToMCNo AS INT)), 0) + 1 FROM ShippingToMC";

            // No CommandType is set, so the command runs with the default text type, which is what
            // this inline query needs.
            SqlCommand icCmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            icCmd.CommandText = Query;

            // The number is padded with zeros to five characters, so a largest stored value of 41
            // gives 42 and then "00042". PadLeft never trims, so 100000 stays six digits. Because
            // MAX works on the cast value, padded and unpadded numbers compare numerically.
            string newCode = icCmd.ExecuteScalar().ToString().PadLeft(5, '0');
            DorsanexConnectionManager.CloseConnection(icCmd.Connection, sqlTran);
            return newCode;
        }

    }
}
