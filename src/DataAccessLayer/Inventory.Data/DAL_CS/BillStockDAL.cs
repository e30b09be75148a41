/*
 * Maps bill-stock records between BillStockModel objects and the database, mostly through stored
 * procedures and partly through inline SQL. Every public method gets a command from the connection
 * manager, built from the optional connection, transaction and database name. It then fills in
 * parameters, executes the command and passes the command's connection and the same transaction to
 * CloseConnection. Reads that return models go through ConvertDataRowToObject, which leaves fields
 * unset for database nulls. Insert and Update send null strings as empty strings and empty Guids
 * as NULL. GetNextNo computes the next bill number for a year, and the report methods return raw
 * DataSet or DataTable results.
 */
using System;
using System.Collections.Generic;
using Inventory.Entity;
using System.Data.SqlClient;
using System.Data;

namespace Inventory.Data
{
    /// <summary>
    /// BillStock DataAccessLayer class
    /// </summary>
    public sealed class BillStockDAL
    {
        /// <summary>
        /// The private constructor stops the class from being instantiated; every member is static
        /// and is called through the class name.
        /// </summary>
        private BillStockDAL() { }
        //-----------------------------------------------------------------------------------------------------
        private static BillStockModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Builds one model from the reader's current row, so callers must call Read and get
            // true first. Every column named below must be in the result set, because indexing a
            // missing column name throws. Any procedure feeding this method has to return the full
            // column list.
            BillStockModel modelBillStock = new BillStockModel();

            // Value-typed columns are parsed from their text form only when they are not DBNull. A
            // NULL column leaves the field at the new model's initial value. For example, a row
            // with a NULL BillStockID yields a model whose BillStockID was never assigned.
            if (iDataReader["BillStockID"] != DBNull.Value)

                modelBillStock.BillStockID = int.Parse(iDataReader["BillStockID"].ToString());



            if (iDataReader["GBillStockID"] != DBNull.Value)

                modelBillStock.GBillStockID = new Guid(iDataReader["GBillStockID"].ToString());



            // Plain text columns have no DBNull check, and DBNull.Value.ToString() returns
            // String.Empty. A NULL BillStockNo therefore arrives as an empty string rather than
            // null, and the same holds for every unchecked text column below.
            modelBillStock.BillStockNo = iDataReader["BillStockNo"].ToString();



            // Date columns are kept as text in whatever form the value's ToString produces;
            // nothing here parses or validates them.
            modelBillStock.BillStockDate = iDataReader["BillStockDate"].ToString();



            modelBillStock.BillStockDesc = iDataReader["BillStockDesc"].ToString();



            modelBillStock.RegDate = iDataReader["RegDate"].ToString();



            if (iDataReader["FinancialYear"] != DBNull.Value)

                modelBillStock.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());



            if (iDataReader["ReciveKindCode"] != DBNull.Value)

                modelBillStock.ReciveKindCode = int.Parse(iDataReader["ReciveKindCode"].ToString());



            modelBillStock.ReciveKindName = iDataReader["ReciveKindName"].ToString();



            modelBillStock.CreatedDate = iDataReader["CreatedDate"].ToString();



            modelBillStock.LastUpdatedDate = iDataReader["LastUpdatedDate"].ToString();



            modelBillStock.OkDate = iDataReader["OkDate"].ToString();



            // FinalStatusCode is parsed as a byte. A stored value outside 0 to 255 makes
            // byte.Parse throw OverflowException, and the whole row fails to load.
            if (iDataReader["FinalStatusCode"] != DBNull.Value)

                modelBillStock.FinalStatusCode = byte.Parse(iDataReader["FinalStatusCode"].ToString());



            // A NULL OtherCost or Discount leaves the field unassigned. Insert and Update then
            // send the model's value as it stands, not NULL.
            if (iDataReader["OtherCost"] != DBNull.Value)

                modelBillStock.OtherCost = decimal.Parse(iDataReader["OtherCost"].ToString());



            if (iDataReader["Discount"] != DBNull.Value)

                modelBillStock.Discount = decimal.Parse(iDataReader["Discount"].ToString());



            // AtfNo comes back as an empty string when NULL, and Insert writes an empty string for
            // a null AtfNo, so the text matches in both directions.
            modelBillStock.AtfNo = iDataReader["AtfNo"].ToString();



            // BillStockTypeCode follows the same byte rule as FinalStatusCode: values above 255
            // throw during parsing.
            if (iDataReader["BillStockTypeCode"] != DBNull.Value)

                modelBillStock.BillStockTypeCode = byte.Parse(iDataReader["BillStockTypeCode"].ToString());



            // Each G-prefixed link column is converted only when present. Insert and Update treat
            // an empty Guid as no link and write NULL, the write-side counterpart of this check.
            if (iDataReader["GCompanyID"] != DBNull.Value)

                modelBillStock.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());



            if (iDataReader["GBuyFactureID"] != DBNull.Value)

                modelBillStock.GBuyFactureID = new Guid(iDataReader["GBuyFactureID"].ToString());



            if (iDataReader["GCreatedBy"] != DBNull.Value)

                modelBillStock.GCreatedBy = new Guid(iDataReader["GCreatedBy"].ToString());



            // CreatedByName and the other display names and codes read here are read-only for this
            // class: InvCode, InvName, MoinCode, MoinName, VendorCode, VendorName, ReciveKindName
            // and the SubDetail columns. Insert and Update send none of them.
            modelBillStock.CreatedByName = iDataReader["CreatedByName"].ToString();



            if (iDataReader["GInvID"] != DBNull.Value)

                modelBillStock.GInvID = new Guid(iDataReader["GInvID"].ToString());



            modelBillStock.InvCode = iDataReader["InvCode"].ToString();



            modelBillStock.InvName = iDataReader["InvName"].ToString();



            if (iDataReader["GLastUpdatedBy"] != DBNull.Value)

                modelBillStock.GLastUpdatedBy = new Guid(iDataReader["GLastUpdatedBy"].ToString());



            modelBillStock.LastUpdatedByName = iDataReader["LastUpdatedByName"].ToString();



            if (iDataReader["GOkBy"] != DBNull.Value)

                modelBillStock.GOkBy = new Guid(iDataReader["GOkBy"].ToString());



            modelBillStock.OkByName = iDataReader["OkByName"].ToString();



            if (iDataReader["GQcBy"] != DBNull.Value)

                modelBillStock.GQcBy = new Guid(iDataReader["GQcBy"].ToString());



            modelBillStock.QcByName = iDataReader["QcByName"].ToString();



            // QcDate has no DBNull check while GQcBy above is guarded. A record with no
            // quality-check data reads as an empty QcDate and an unset GQcBy.
            modelBillStock.QcDate = iDataReader["QcDate"].ToString();



            if (iDataReader["GSupplierID"] != DBNull.Value)

                modelBillStock.GSupplierID = new Guid(iDataReader["GSupplierID"].ToString());



            if (iDataReader["GMoinId"] != DBNull.Value)

                modelBillStock.GMoinId = new Guid(iDataReader["GMoinId"].ToString());



            modelBillStock.MoinCode = iDataReader["MoinCode"].ToString();



            modelBillStock.MoinName = iDataReader["MoinName"].ToString();



            // GTafzil5Id and GTafzil6Id each come with their own code and name columns, but Insert
            // and Update keep only the Guid.
            if (iDataReader["GTafzil5Id"] != DBNull.Value)

                modelBillStock.GTafzil5Id = new Guid(iDataReader["GTafzil5Id"].ToString());



            modelBillStock.SubDetailCode5 = iDataReader["SubDetailCode5"].ToString();



            modelBillStock.SubDetailName5 = iDataReader["SubDetailName5"].ToString();



            if (iDataReader["GTafzil6Id"] != DBNull.Value)

                modelBillStock.GTafzil6Id = new Guid(iDataReader["GTafzil6Id"].ToString());



            modelBillStock.SubDetailCode6 = iDataReader["SubDetailCode6"].ToString();



            modelBillStock.SubDetailName6 = iDataReader["SubDetailName6"].ToString();



            if (iDataReader["GTransferId"] != DBNull.Value)

                modelBillStock.GTransferId = new Guid(iDataReader["GTransferId"].ToString());



            if (iDataReader["GVendorID"] != DBNull.Value)

                modelBillStock.GVendorID = new Guid(iDataReader["GVendorID"].ToString());



            modelBillStock.VendorCode = iDataReader["VendorCode"].ToString();



            modelBillStock.VendorName = iDataReader["VendorName"].ToString();



            modelBillStock.CustName = iDataReader["CustName"].ToString();



            // TahvilGirande and TahvilDahande are the only text columns guarded by a DBNull check.
            // A NULL here leaves the field at the model's initial value instead of turning it into
            // an empty string.
            if (iDataReader["TahvilGirande"] != DBNull.Value)

                modelBillStock.TahvilGirande = iDataReader["TahvilGirande"].ToString();



            if (iDataReader["TahvilDahande"] != DBNull.Value)

                modelBillStock.TahvilDahande = iDataReader["TahvilDahande"].ToString();


            return modelBillStock;
        }
        //---------------------------------------------------------------------
        /// <summary>
        /// Insert a BillStock to BillStock table
        /// </summary>
        /// <param name="BillStock">BillStock that will insert</param>
        /// <returns>Record ID</returns>
        public static Guid Insert(BillStockModel BillStock, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The optional connection, transaction and database name go to the connection manager
            // unchanged; every method in this class passes them the same way.
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BillStockInsert";
            cmd.CommandType = CommandType.StoredProcedure;

            // Null string fields are sent as empty strings, so each of these parameters carries a
            // value. With AddWithValue, a null value object would leave the parameter without a
            // value.
            if (BillStock.BillStockNo == null) cmd.Parameters.AddWithValue("@BillStockNo", "");
            else cmd.Parameters.AddWithValue("@BillStockNo", BillStock.BillStockNo);


            if (BillStock.BillStockDate == null) cmd.Parameters.AddWithValue("@BillStockDate", "");
            else cmd.Parameters.AddWithValue("@BillStockDate", BillStock.BillStockDate);


            if (BillStock.BillStockDesc == null) cmd.Parameters.AddWithValue("@BillStockDesc", "");
            else cmd.Parameters.AddWithValue("@BillStockDesc", BillStock.BillStockDesc);


            if (BillStock.RegDate == null) cmd.Parameters.AddWithValue("@RegDate", "");
            else cmd.Parameters.AddWithValue("@RegDate", BillStock.RegDate);


            // Value-typed fields are always sent as the model holds them, zero included, with no
            // null mapping. This covers FinancialYear, ReciveKindCode, FinalStatusCode, OtherCost,
            // Discount and BillStockTypeCode.
            cmd.Parameters.AddWithValue("@FinancialYear", BillStock.FinancialYear);

            cmd.Parameters.AddWithValue("@ReciveKindCode", BillStock.ReciveKindCode);


            if (BillStock.CreatedDate == null) cmd.Parameters.AddWithValue("@CreatedDate", "");
            else cmd.Parameters.AddWithValue("@CreatedDate", BillStock.CreatedDate);


            if (BillStock.LastUpdatedDate == null) cmd.Parameters.AddWithValue("@LastUpdatedDate", "");
            else cmd.Parameters.AddWithValue("@LastUpdatedDate", BillStock.LastUpdatedDate);


            if (BillStock.OkDate == null) cmd.Parameters.AddWithValue("@OkDate", "");
            else cmd.Parameters.AddWithValue("@OkDate", BillStock.OkDate);

            cmd.Parameters.AddWithValue("@FinalStatusCode", BillStock.FinalStatusCode);

            cmd.Parameters.AddWithValue("@OtherCost", BillStock.OtherCost);

            cmd.Parameters.AddWithValue("@Discount", BillStock.Discount);


            if (BillStock.AtfNo == null) cmd.Parameters.AddWithValue("@AtfNo", "");
            else cmd.Parameters.AddWithValue("@AtfNo", BillStock.AtfNo);

            cmd.Parameters.AddWithValue("@BillStockTypeCode", BillStock.BillStockTypeCode);

            // An empty Guid means no link and is sent as DBNull.Value, so the column is stored as
            // NULL; any other Guid is sent as it is. For example, a model whose GSupplierID equals
            // Guid.Empty sends @GSupplierID as NULL.
            if (BillStock.GCompanyID == new Guid())
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", BillStock.GCompanyID);


            if (BillStock.GBuyFactureID == new Guid())
                cmd.Parameters.AddWithValue("@GBuyFactureID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBuyFactureID", BillStock.GBuyFactureID);


            if (BillStock.GCreatedBy == new Guid())
                cmd.Parameters.AddWithValue("@GCreatedBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCreatedBy", BillStock.GCreatedBy);


            if (BillStock.GInvID == new Guid())
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", BillStock.GInvID);


            if (BillStock.GLastUpdatedBy == new Guid())
                cmd.Parameters.AddWithValue("@GLastUpdatedBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GLastUpdatedBy", BillStock.GLastUpdatedBy);


            if (BillStock.GOkBy == new Guid())
                cmd.Parameters.AddWithValue("@GOkBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GOkBy", BillStock.GOkBy);


            if (BillStock.GSupplierID == new Guid())
                cmd.Parameters.AddWithValue("@GSupplierID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSupplierID", BillStock.GSupplierID);


            if (BillStock.GMoinId == new Guid())
                cmd.Parameters.AddWithValue("@GMoinId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GMoinId", BillStock.GMoinId);


            if (BillStock.GTafzil5Id == new Guid())
                cmd.Parameters.AddWithValue("@GTafzil5Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTafzil5Id", BillStock.GTafzil5Id);


            if (BillStock.GTafzil6Id == new Guid())
                cmd.Parameters.AddWithValue("@GTafzil6Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTafzil6Id", BillStock.GTafzil6Id);


            if (BillStock.GTransferId == new Guid())
                cmd.Parameters.AddWithValue("@GTransferId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTransferId", BillStock.GTransferId);


            if (BillStock.GVendorID == new Guid())
                cmd.Parameters.AddWithValue("@GVendorID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GVendorID", BillStock.GVendorID);

            // CustName, TahvilDahande and TahvilGirande are passed straight through with no null
            // or empty-string handling.
            cmd.Parameters.AddWithValue("@CustName", BillStock.CustName);

            cmd.Parameters.AddWithValue("@TahvilDahande", BillStock.TahvilDahande);

            cmd.Parameters.AddWithValue("@TahvilGirande", BillStock.TahvilGirande);



            // GQcBy and QcDate follow the same Guid and string rules as the fields above, only
            // later in the list. Stored-procedure parameters bind by name, so this order has no
            // effect on the call.
            if (BillStock.GQcBy == new Guid())
                cmd.Parameters.AddWithValue("@GQcBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GQcBy", BillStock.GQcBy);


            if (BillStock.QcDate == null) cmd.Parameters.AddWithValue("@QcDate", "");
            else cmd.Parameters.AddWithValue("@QcDate", BillStock.QcDate);

            // The first column of the procedure's first row is read as the new record's key:
            // ExecuteScalar returns it as an object, Convert.ToString turns it into text, and the
            // Guid constructor parses it. If the procedure returns no row, the text is not a Guid
            // and the constructor throws FormatException. Insert therefore either returns a parsed
            // key or throws.
            var Id = new Guid(Convert.ToString(cmd.ExecuteScalar()));

            // The connection is handed back only after the key has been read, and the caller's
            // transaction is passed along with it.
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return Id;
        }
        //-----------------------------------------------------------------------------------------------------
        public static BillStockModel Select(Guid gBillStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BillStockSelect";
            cmd.CommandType = CommandType.StoredProcedure;

            // The record is looked up by its Guid key, not by the integer BillStockID.
            cmd.Parameters.AddWithValue("@GBillStockID", gBillStockID);

            IDataReader iDataReader = cmd.ExecuteReader();
            BillStockModel model = null;

            // Only the first row is read. If the procedure returns none, the method returns null,
            // so callers must check before using the result; any extra rows are ignored.
            if (iDataReader.Read())
                model = ConvertDataRowToObject(iDataReader);
            // The reader is closed before the connection is handed back, because a connection
            // without MARS cannot run another command while a reader is open on it.
            iDataReader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return model;
        }
        //---------------------------------------------------------------------
        public static List<BillStockModel> SelectAll(int FinancialYear, Guid GuCode, int FinalStatusCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BillStockSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;
            // Filters by financial year, a user Guid and a status code. All three are passed
            // untouched, so an empty Guid or a zero status is sent as a real filter value, not as
            // NULL.
            cmd.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd.Parameters.AddWithValue("@GuCode", GuCode);
            cmd.Parameters.AddWithValue("@FinalStatusCode", FinalStatusCode);

            var reader = cmd.ExecuteReader();
            List<BillStockModel> lst = new List<BillStockModel>();
            // Each row becomes a model through ConvertDataRowToObject; no rows give an empty list,
            // never null.
            while (reader.Read())
                lst.Add(ConvertDataRowToObject(reader));
            reader.Close();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return lst;
        }
        //-----------------------------------------------------------------------------------------------------
        /// <summary>
        /// Get All  BillStock recordset as a table
        /// </summary>
        /// <returns>Table contain all of BillStock records</returns>
        public static DataSet SelectAllByDataSet(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Runs the same procedure as SelectAll but adds none of its three filter parameters,
            // and returns the result sets without converting them to models.
            cmd.CommandText = "usp_BillStockSelectAll";
            cmd.CommandType = CommandType.StoredProcedure;

            DataSet Ds = DorsanexConnectionManager.ExecuteDataset(cmd);

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return Ds;
        }
        //-----------------------------------------------------------------------------------------------------
        /// <summary>
        /// Update a BillStock to BillStock table
        /// </summary>
        /// <param name="BillStock">BillStock that will update</param>
        public static void Update(BillStockModel BillStock, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BillStockUpdate";
            cmd.CommandType = CommandType.StoredProcedure;

            // The row to change is found by GBillStockID, and every field below is rewritten. A
            // model that was not fully loaded first will overwrite stored values with its own
            // initial values.
            cmd.Parameters.AddWithValue("@GBillStockID", BillStock.GBillStockID);


            // The same conversions as Insert apply here: null strings become empty strings and
            // empty Guids become NULL.
            if (BillStock.BillStockNo == null) cmd.Parameters.AddWithValue("@BillStockNo", "");
            else cmd.Parameters.AddWithValue("@BillStockNo", BillStock.BillStockNo);


            if (BillStock.BillStockDate == null) cmd.Parameters.AddWithValue("@BillStockDate", "");
            else cmd.Parameters.AddWithValue("@BillStockDate", BillStock.BillStockDate);


            if (BillStock.BillStockDesc == null) cmd.Parameters.AddWithValue("@BillStockDesc", "");
            else cmd.Parameters.AddWithValue("@BillStockDesc", BillStock.BillStockDesc);


            if (BillStock.RegDate == null) cmd.Parameters.AddWithValue("@RegDate", "");
            else cmd.Parameters.AddWithValue("@RegDate", BillStock.RegDate);


            cmd.Parameters.AddWithValue("@FinancialYear", BillStock.FinancialYear);

            cmd.Parameters.AddWithValue("@ReciveKindCode", BillStock.ReciveKindCode);


            if (BillStock.CreatedDate == null) cmd.Parameters.AddWithValue("@CreatedDate", "");
            else cmd.Parameters.AddWithValue("@CreatedDate", BillStock.CreatedDate);


            if (BillStock.LastUpdatedDate == null) cmd.Parameters.AddWithValue("@LastUpdatedDate", "");
            else cmd.Parameters.AddWithValue("@LastUpdatedDate", BillStock.LastUpdatedDate);


            if (BillStock.OkDate == null) cmd.Parameters.AddWithValue("@OkDate", "");
            else cmd.Parameters.AddWithValue("@OkDate", BillStock.OkDate);

            cmd.Parameters.AddWithValue("@FinalStatusCode", BillStock.FinalStatusCode);

            cmd.Parameters.AddWithValue("@OtherCost", BillStock.OtherCost);

            cmd.Parameters.AddWithValue("@Discount", BillStock.Discount);


            if (BillStock.AtfNo == null) cmd.Parameters.AddWithValue("@AtfNo", "");
            else cmd.Parameters.AddWithValue("@AtfNo", BillStock.AtfNo);

            cmd.Parameters.AddWithValue("@BillStockTypeCode", BillStock.BillStockTypeCode);

            if (BillStock.GCompanyID == new Guid())
                cmd.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCompanyID", BillStock.GCompanyID);


            if (BillStock.GBuyFactureID == new Guid())
                cmd.Parameters.AddWithValue("@GBuyFactureID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GBuyFactureID", BillStock.GBuyFactureID);


            if (BillStock.GCreatedBy == new Guid())
                cmd.Parameters.AddWithValue("@GCreatedBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GCreatedBy", BillStock.GCreatedBy);


            if (BillStock.GInvID == new Guid())
                cmd.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GInvID", BillStock.GInvID);


            if (BillStock.GLastUpdatedBy == new Guid())
                cmd.Parameters.AddWithValue("@GLastUpdatedBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GLastUpdatedBy", BillStock.GLastUpdatedBy);


            if (BillStock.GOkBy == new Guid())
                cmd.Parameters.AddWithValue("@GOkBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GOkBy", BillStock.GOkBy);


            if (BillStock.GSupplierID == new Guid())
                cmd.Parameters.AddWithValue("@GSupplierID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GSupplierID", BillStock.GSupplierID);


            if (BillStock.GMoinId == new Guid())
                cmd.Parameters.AddWithValue("@GMoinId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GMoinId", BillStock.GMoinId);


            if (BillStock.GTafzil5Id == new Guid())
                cmd.Parameters.AddWithValue("@GTafzil5Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTafzil5Id", BillStock.GTafzil5Id);


            if (BillStock.GTafzil6Id == new Guid())
                cmd.Parameters.AddWithValue("@GTafzil6Id", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTafzil6Id", BillStock.GTafzil6Id);


            if (BillStock.GTransferId == new Guid())
                cmd.Parameters.AddWithValue("@GTransferId", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GTransferId", BillStock.GTransferId);


            if (BillStock.GVendorID == new Guid())
                cmd.Parameters.AddWithValue("@GVendorID", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GVendorID", BillStock.GVendorID);

            cmd.Parameters.AddWithValue("@CustName", BillStock.CustName);

            cmd.Parameters.AddWithValue("@TahvilDahande", BillStock.TahvilDahande);

            cmd.Parameters.AddWithValue("@TahvilGirande", BillStock.TahvilGirande);



            if (BillStock.GQcBy == new Guid())
                cmd.Parameters.AddWithValue("@GQcBy", DBNull.Value);
            else
                cmd.Parameters.AddWithValue("@GQcBy", BillStock.GQcBy);


            if (BillStock.QcDate == null) cmd.Parameters.AddWithValue("@QcDate", "");
            else cmd.Parameters.AddWithValue("@QcDate", BillStock.QcDate);

            // No affected-row count is checked, so a GBillStockID that matches nothing returns
            // normally.
            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        //-----------------------------------------------------------------------------------------------------
        /// <summary>
        /// Delete a BillStock to BillStock table
        /// </summary>
        /// <param name="gBillStockID">BillStock gBillStockID for delete</param>
        public static void Delete(Guid gBillStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_BillStockDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            // Deletes by Guid key; as in Update, the number of affected rows is not returned.
            cmd.Parameters.AddWithValue("@GBillStockID", gBillStockID);

            cmd.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        //-----------------------------------------------------------------------------------------------------
        public static string GetNextNo(int year, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // This is inline SQL rather than a procedure. The year's BillStockNo values are cast
            // to INT, the largest is taken, ISNULL turns a year with no bills into 0, and 1 is
            // added. A BillStockNo that is not numeric makes the CAST fail, and the call throws.
            cmd.CommandText = "SELECT ISNULL(MAX(CAST(BillStockNo AS INT)), 0) + 1 AS MaxNo From BillStock WHERE FinancialYear = @year";
            cmd.Parameters.AddWithValue("@year", year);
            // The number is computed, not reserved, so two calls before an Insert return the same
            // value.
            var result = cmd.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            // The result is left-padded with zeros to six characters. A largest stored number of
            // "000041" casts to 41, gives 42 and returns "000042", while an empty year gives 1 and
            // "000001". PadLeft never truncates, so 1000000 stays seven digits.
            return result.ToString().PadLeft(6, '0');
        }
        //-----------------------------------------------------------------------------------------------------
        public static void UpdateStatus(Guid GBillStockID, Guid GBuyFactureID, byte FinalStatusCode, Guid gOkBy, string OkDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // This inline UPDATE touches only GBuyFactureID, GOkBy, OkDate and FinalStatusCode,
            // and every other column keeps its stored value. Unlike Update, there is no mapping
            // here: an empty Guid is written as an empty Guid, not as NULL.
            cmd.CommandText = "Update BillStock Set GBuyFactureID = @GBuyFactureID, GOkBy = @GOkBy, OkDate = @OkDate, FinalStatusCode = @FinalStatusCode WHERE GBillStockID = @GBillStockID";
            cmd.Parameters.AddWithValue("@GBillStockID", GBillStockID);
            cmd.Parameters.AddWithValue("@GBuyFactureID", GBuyFactureID);
            cmd.Parameters.AddWithValue("@FinalStatusCode", FinalStatusCode);
            cmd.Parameters.AddWithValue("@GOkBy", gOkBy);
            cmd.Parameters.AddWithValue("@OkDate", OkDate);
            cmd.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
        //-----------------------------------------------------------------------------------------------------

        public static DataSet SelectForReport(Guid GBillStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Fetches one bill with its related names for a report, each column aliased to a
            // display heading. The nested joins read from the inside out: BillStock is left-joined
            // to the vendor row and then inner-joined to tblInv. A bill whose GInvID matches no
            // tblInv row therefore yields no row at all. Every other related table is attached by
            // an outer join and only adds NULLs when missing. TakmilDetail is joined on GOperID,
            // so several matching rows there repeat the bill once per row.
            cmd.CommandText= @"SELECT dbo.BillStock.BillStockID, dbo.BillStock.BillStockNo AS شماره, dbo.BillStock.BillStockDate AS تاریخ, dbo.BillStock.BillStockDesc AS شرح, 
    dbo.BillStock.RegDate AS [تاریخ ثبت], dbo.BillStock.CreatedDate AS [تاریخ ایجاد], dbo.BillStock.LastUpdatedDate AS [تاریخ ویرایش], 
    dbo.BillStock.OkDate AS [تاریخ تائید], dbo.BillStock.AtfNo AS عطف, Vendor.SubDetailCode AS [کد تامین کننده], Vendor.SubDetailName AS [نام تامین کننده], 
    dbo.tblSubDetailGroup.SubDetailCode AS [کد سطح 5], dbo.tblSubDetailGroup.SubDetailName AS [سطح 5], tblSubDetailGroup_1.SubDetailCode AS [کد سطح 6], 
    tblSubDetailGroup_1.SubDetailName AS [سطح 6], dbo.tblInv.InvCode AS [کد انبار], dbo.tblInv.InvName AS [نام انبار], dbo.tblCoding.AccCode AS [کد حساب], 
    dbo.tblCoding.AccName AS [عنوان حساب], dbo.BillStock.CustName AS [نام مشتری], TD.C0001 AS [تکمیلی 1], TD.C0002 AS [تکمیلی 2], TD.C0003 AS [تکمیلی 3], 
    TD.C0004 AS [تکمیلی 4], TD.C0005 AS [تکمیلی 5], TD.C0006 AS [تکمیلی 6], TD.C0007 AS [تکمیلی 7], TD.C0008 AS [تکمیلی 8], TD.C0009 AS [تکمیلی 9], 
    TD.C0010 AS [تکمیلی 10], TD.C0011 AS [تکمیلی 11], TD.C0012 AS [تکمیلی 12], TD.C0013 AS [تکمیلی 13], TD.C0014 AS [تکمیلی 14], TD.C0015 AS [تکمیلی 15], 
    TD.C0016 AS [تکمیلی 16], TD.C0017 AS [تکمیلی 17], TD.C0018 AS [تکمیلی 18], TD.C0019 AS [تکمیلی 19], TD.C0020 AS [تکمیلی 20], TD.C0021 AS [تکمیلی 21], 
    TD.C0022 AS [تکمیلی 22], TD.C0023 AS [تکمیلی 23], TD.C0024 AS [تکمیلی 24], TD.C0025 AS [تکمیلی 25], TD.C0026 AS [تکمیلی 26], dbo.BillStock.GBillStockID, 
    dbo.BillStock.TahvilGirande AS [تحویل گیرنده], dbo.BillStock.TahvilDahande AS [تحویل دهنده], dbo.TUA_User.uName AS [ثبت کننده], 
	TUA_User_1.uName AS [آخرین تغییر دهنده], TUA_User_2.uName AS [تائید کننده], TUA_User_3.uName AS [ثبت کنترل کیفی], BillStock.QcDate AS [تاریخ کنترل کیفی]
FROM dbo.tblSubDetailGroup RIGHT OUTER JOIN
    dbo.tblCoding RIGHT OUTER JOIN
    dbo.TUA_User RIGHT OUTER JOIN
    dbo.TUA_User AS TUA_User_2 RIGHT OUTER JOIN
    dbo.BillStock LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS Vendor ON dbo.BillStock.GVendorID = Vendor.GSubDetailID INNER JOIN
    dbo.tblInv ON dbo.BillStock.GInvID = dbo.tblInv.GInvID LEFT OUTER JOIN
    dbo.TUA_User AS TUA_User_3 ON dbo.BillStock.GQcBy = TUA_User_3.GuCode ON TUA_User_2.GuCode = dbo.BillStock.GOkBy LEFT OUTER JOIN
    dbo.TUA_User AS TUA_User_1 ON dbo.BillStock.GLastUpdatedBy = TUA_User_1.GuCode ON dbo.TUA_User.GuCode = dbo.BillStock.GCreatedBy LEFT OUTER JOIN
    dbo.TakmilDetail AS TD ON dbo.BillStock.GBillStockID = TD.GOperID ON dbo.tblCoding.GAccID = dbo.BillStock.GMoinId LEFT OUTER JOIN
    dbo.tblSubDetailGroup AS tblSubDetailGroup_1 ON dbo.BillStock.GTafzil6Id = tblSubDetailGroup_1.GSubDetailID ON 
    dbo.tblSubDetailGroup.GSubDetailID = dbo.BillStock.GTafzil5Id
WHERE  dbo.BillStock.GBillStockID = @GBillStockID";

            // The key is the only parameter, and it limits the result to that single bill.
            cmd.Parameters.AddWithValue("@GBillStockID", GBillStockID);

            DataSet Ds = DorsanexConnectionManager.ExecuteDataset(cmd);

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            return Ds;


        }
        //-----------------------------------------------------------------------------------------------------

        public static DataTable SelectQCReportByDate(string FromDate, string ToDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName); 
            // Reads a view filtered on its date column with BETWEEN, which includes rows equal to
            // FromDate or ToDate. Both bounds are passed as strings, so the comparison follows the
            // view column's type.
            cmd.CommandText = "SELECT * FROM  View_QCReport WHERE  [تاریخ] Between @FromDate And @ToDate";

            cmd.Parameters.AddWithValue("@FromDate", FromDate);

            cmd.Parameters.AddWithValue("@ToDate", ToDate);

            DataSet Ds= DorsanexConnectionManager.ExecuteDataset(cmd);

            DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);

            // Only the first table of the returned DataSet is given back to the caller.
            return Ds.Tables[0];
        }


    }

}
