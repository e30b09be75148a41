/*
 * Reads and writes order-point rows (reorder level, maximum stock, auto-order flag, order amount
 * settings and buying deadline), each tied to an inventory, an item, a company and a unit. Every
 * public method follows the same pattern: get a command from
 * DorsanexConnectionManager.ConfigureCommand with the optional connection, transaction and
 * database name, fill it, execute it, then pass the command's connection and the same transaction
 * to CloseConnection. The two list readers send every result row through ConvertDataRowToObject.
 * Most writers send Guid.Empty keys to the database as NULL. UpdateFromSanadKala and the
 * parameterless InsertUpdate create rows with fixed default values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Static methods only, with no fields, so calls share no state apart from any connection or
    /// transaction the caller passes in.
    /// </summary>
    public sealed class KalaOrderPointDAL
    {
        /// <summary>
        /// Maps the current reader row to a new model and does not advance the reader; the caller
        /// must call Read first. The reader must expose every column named below, because indexing
        /// a missing column throws.
        /// </summary>
        private static KalaOrderPointModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            KalaOrderPointModel Object = new KalaOrderPointModel();
            // Nullable columns are checked against DBNull and skipped, so the model keeps its
            // default value for them; the value is read back through ToString and then parsed.
            if (iDataReader["OrderPoint"] != DBNull.Value) Object.OrderPoint = decimal.Parse(iDataReader["OrderPoint"].ToString());
            if (iDataReader["MaxInventory"] != DBNull.Value) Object.MaxInventory = decimal.Parse(iDataReader["MaxInventory"].ToString());
            // A bit column's ToString gives "True" or "False", which bool.Parse accepts.
            if (iDataReader["AutoOrder"] != DBNull.Value) Object.AutoOrder = bool.Parse(iDataReader["AutoOrder"].ToString());
            if (iDataReader["BuyDeadLine"] != DBNull.Value) Object.BuyDeadLine = int.Parse(iDataReader["BuyDeadLine"].ToString());
            if (iDataReader["OrderAmountTypeCode"] != DBNull.Value) Object.OrderAmountTypeCode = byte.Parse(iDataReader["OrderAmountTypeCode"].ToString());
            if (iDataReader["OrderAmountFixed"] != DBNull.Value) Object.OrderAmountFixed = decimal.Parse(iDataReader["OrderAmountFixed"].ToString());
            if (iDataReader["GKalaOrderPointId"] != DBNull.Value) Object.GKalaOrderPointId = new Guid(iDataReader["GKalaOrderPointId"].ToString());
            // Unlike the columns around it, this one has no DBNull check, so a NULL here becomes
            // the empty string and Int32.Parse throws.
            Object.KalaOrderPointId = Int32.Parse(iDataReader["KalaOrderPointId"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value) Object.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GInvID"] != DBNull.Value) Object.GInvID = new Guid(iDataReader["GInvID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value) Object.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            // Assigns OrderAmountTypeCode a second time, so this value is the one that is kept.
            // Prepending "0" lets a NULL column, whose ToString is the empty string, parse as 0
            // and not throw; "3" becomes "03", which parses to 3.
            Object.OrderAmountTypeCode = Byte.Parse("0"+iDataReader["OrderAmountTypeCode"].ToString());

            if (iDataReader["GKalaUnitID"] != DBNull.Value) Object.GKalaUnitID = new Guid(iDataReader["GKalaUnitID"].ToString());
            // The text columns are not checked for DBNull: DBNull.ToString() returns the empty
            // string, so a NULL name or code arrives in the model as "".
            Object.InvCode = iDataReader["InvCode"].ToString();
            Object.InvName = iDataReader["InvName"].ToString();
            Object.KalaName = iDataReader["KalaName"].ToString();
            Object.KalaNo = iDataReader["KalaNo"].ToString();
            Object.Vahed1 = iDataReader["Vahed1"].ToString();
            Object.Code1 = iDataReader["Code1"].ToString();
            Object.Code2 = iDataReader["Code2"].ToString();
            Object.Code3 = iDataReader["Code3"].ToString();
            Object.Code4 = iDataReader["Code4"].ToString();
            Object.Code5 = iDataReader["Code5"].ToString();
            Object.Code6 = iDataReader["Code6"].ToString();
            Object.Name1 = iDataReader["Name1"].ToString();
            Object.Name2 = iDataReader["Name2"].ToString();
            Object.Name3 = iDataReader["Name3"].ToString();
            Object.Name4 = iDataReader["Name4"].ToString();
            Object.Name5 = iDataReader["Name5"].ToString();
            Object.Name6 = iDataReader["Name6"].ToString();
            Object.KalaDesc = iDataReader["KalaDesc"].ToString();
            Object.KalaDesc2 = iDataReader["KalaDesc2"].ToString();
            Object.KalaDesc3 = iDataReader["KalaDesc3"].ToString();
            Object.KalaDesc4 = iDataReader["KalaDesc4"].ToString();
            Object.IranCode = iDataReader["IranCode"].ToString();
            Object.FaniNo = iDataReader["FaniNo"].ToString();
            return Object;
        }

		/// <summary>
		/// Select all records from the KalaOrderPoint table.
		/// </summary>
		public static List<KalaOrderPointModel> SelectAll(System.Data.SqlClient.SqlConnection sqlcon = null, System.Data.SqlClient.SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // The reader is opened before the try block, so the finally only closes the reader and
            // the connection once ExecuteReader has returned.
            var CmDml = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

		    CmDml.CommandText = "usp_KalaOrderPointSelectAll";
		    CmDml.CommandType = CommandType.StoredProcedure;
            IDataReader IDataReader = CmDml.ExecuteReader();

            List<KalaOrderPointModel> List = new List<KalaOrderPointModel>();

            try
            {
                // Each Read moves to the next row, and ConvertDataRowToObject copies it into a new
                // model, so the list keeps the procedure's row order. An empty result gives an
                // empty list, not null.
                while (IDataReader.Read())
                {
                    List.Add(ConvertDataRowToObject(IDataReader));
                }
            }
            finally
            {
                // The reader is closed before CloseConnection is called, because a connection with
                // an open reader cannot run another command.
                IDataReader.Close();
                DorsanexConnectionManager.CloseConnection(CmDml.Connection, sqlTran);
            }

		    return List;
        }

		/// <summary>
		/// Inserts a record into the KalaOrderPoint table.
		/// </summary>
		public static Guid Insert(
			decimal orderPoint, 
			decimal maxInventory, 
			bool autoOrder, 
			byte orderAmountTypeCode, 
			decimal orderAmountFixed, 
			Guid gCompanyID, 
			Guid gInvID, 
			Guid gKalaID, 
			Guid gKalaUnitID, 
			int BuyDeadLine,
			System.Data.SqlClient.SqlConnection sqlcon = null, 
			System.Data.SqlClient.SqlTransaction sqlTran = null, 
			string DatabaseName = "")
        {
        	// Sends the values of one new row to the insert procedure and reads back its generated
        	// key.
        	var CmDml = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

		    CmDml.CommandText = "usp_KalaOrderPointInsert";
		    CmDml.CommandType = CommandType.StoredProcedure;
            CmDml.Parameters.AddWithValue("@OrderPoint", orderPoint);
            CmDml.Parameters.AddWithValue("@MaxInventory", maxInventory);
            CmDml.Parameters.AddWithValue("@AutoOrder", autoOrder);
            CmDml.Parameters.AddWithValue("@OrderAmountTypeCode", orderAmountTypeCode);
            CmDml.Parameters.AddWithValue("@OrderAmountFixed", orderAmountFixed);
            // Each of the four foreign keys is sent as NULL when it equals Guid.Empty, so callers
            // use Guid.Empty to mean "not set".
            if (gCompanyID == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            }
            if (gInvID == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GInvID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GInvID", gInvID);
            }
            if (gKalaID == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GKalaID", gKalaID);
            }
            if (gKalaUnitID == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GKalaUnitID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GKalaUnitID", gKalaUnitID);
            }
            CmDml.Parameters.AddWithValue("@BuyDeadLine", BuyDeadLine);

            // The first column of the first row is turned into a Guid through its string form. If
            // the procedure returns no row, Convert.ToString(null) gives "" and the Guid
            // constructor throws FormatException.
            Guid gKalaOrderPointId = new Guid(Convert.ToString(CmDml.ExecuteScalar()));

		    DorsanexConnectionManager.CloseConnection(CmDml.Connection, sqlTran);

		    return gKalaOrderPointId;
        }

        /// <summary>
        /// Select the records of one inventory from the KalaOrderPoint table.
        /// </summary>
        public static List<KalaOrderPointModel> SelectByGInvID(Guid gInvID
            , System.Data.SqlClient.SqlConnection sqlcon = null
            , System.Data.SqlClient.SqlTransaction sqlTran = null
            , string DatabaseName = "")
        {
            // Returns every row the procedure gives for one inventory, mapped the same way as in
            // SelectAll.
            var CmDml = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            CmDml.CommandText = "usp_KalaOrderPointSelectByGInvID";
            CmDml.CommandType = CommandType.StoredProcedure;
            // Unlike the writers, this method sends Guid.Empty to the procedure as is, not as
            // NULL.
            CmDml.Parameters.AddWithValue("@GInvID", gInvID);
            IDataReader iDataReader = CmDml.ExecuteReader();

            List<KalaOrderPointModel> list = new List<KalaOrderPointModel>();

            try
            {
                while (iDataReader.Read())
                {
                    list.Add(ConvertDataRowToObject(iDataReader));
                }
            }
            finally
            {
                iDataReader.Close();
                DorsanexConnectionManager.CloseConnection(CmDml.Connection, sqlTran);
            }

            return list;
        }
        
        /// <summary>
        /// Select the first value for one inventory from the KalaOrderPoint table.
        /// </summary>
        public static object SelectByGInvIDTop(Guid gInvID
            , System.Data.SqlClient.SqlConnection sqlcon = null
            , System.Data.SqlClient.SqlTransaction sqlTran = null
            , string DatabaseName = "")
        {
            // Returns the raw first cell of the procedure's result without converting it. That is
            // null when no row comes back, and DBNull.Value when the cell holds NULL, so callers
            // must handle both cases.
            var CmDml = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            CmDml.CommandText = "usp_KalaOrderPointSelectByGInvIDTop";
            CmDml.CommandType = CommandType.StoredProcedure;
            if (gInvID == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GInvID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GInvID", gInvID);
            }

            object result = CmDml.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(CmDml.Connection, sqlTran);

            return result;
        }

		/// <summary>
		/// Updates a record in the KalaOrderPoint table.
		/// </summary>
		public static void Update(
			decimal orderPoint, 
			decimal maxInventory, 
			bool autoOrder, 
			byte orderAmountTypeCode, 
			decimal orderAmountFixed, 
			Guid gKalaOrderPointId, 
			Guid gCompanyID, 
			Guid gInvID, 
			Guid gKalaID, 
			Guid gKalaUnitID, 
			int BuyDeadLine,
			System.Data.SqlClient.SqlConnection sqlcon = null, 
			System.Data.SqlClient.SqlTransaction sqlTran = null, 
			string DatabaseName = "")
        {
        	// Sends every column of an existing row to the update procedure. Which row is changed
        	// depends on gKalaOrderPointId, which is sent as NULL when it is Guid.Empty.
        	var CmDml = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

		    CmDml.CommandText = "usp_KalaOrderPointUpdate";
		    CmDml.CommandType = CommandType.StoredProcedure;
            CmDml.Parameters.AddWithValue("@OrderPoint", orderPoint);
            CmDml.Parameters.AddWithValue("@MaxInventory", maxInventory);
            CmDml.Parameters.AddWithValue("@AutoOrder", autoOrder);
            CmDml.Parameters.AddWithValue("@OrderAmountTypeCode", orderAmountTypeCode);
            CmDml.Parameters.AddWithValue("@OrderAmountFixed", orderAmountFixed);
            if (gKalaOrderPointId == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GKalaOrderPointId", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GKalaOrderPointId", gKalaOrderPointId);
            }
            if (gCompanyID == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            }
            if (gInvID == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GInvID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GInvID", gInvID);
            }
            if (gKalaID == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GKalaID", gKalaID);
            }
            if (gKalaUnitID == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GKalaUnitID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GKalaUnitID", gKalaUnitID);
            }
            CmDml.Parameters.AddWithValue("@BuyDeadLine", BuyDeadLine);
            // The number of affected rows is not read, so updating a key that does not exist goes
            // unnoticed here.
            CmDml.ExecuteNonQuery();

		    DorsanexConnectionManager.CloseConnection(CmDml.Connection, sqlTran);
        }

		/// <summary>
		/// Deletes a record from the KalaOrderPoint table.
		/// </summary>
		public static void Delete(
			Guid gKalaOrderPointId, 
			System.Data.SqlClient.SqlConnection sqlcon = null, 
			System.Data.SqlClient.SqlTransaction sqlTran = null, 
			string DatabaseName = "")
        {
        	// Removes one row by its key through the delete procedure. A Guid.Empty key is sent as
        	// NULL.
        	var CmDml = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

		    CmDml.CommandText = "usp_KalaOrderPointDelete";
		    CmDml.CommandType = CommandType.StoredProcedure;
            if (gKalaOrderPointId == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GKalaOrderPointId", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GKalaOrderPointId", gKalaOrderPointId);
            }

            CmDml.ExecuteNonQuery();

		    DorsanexConnectionManager.CloseConnection(CmDml.Connection, sqlTran);
        }
        
		/// <summary>
		/// Deletes the records of one inventory from the KalaOrderPoint table.
		/// </summary>
		public static void DeleteByGInvID(
			Guid gInvID, 
			System.Data.SqlClient.SqlConnection sqlcon = null, 
			System.Data.SqlClient.SqlTransaction sqlTran = null, 
			string DatabaseName = "")
        {
        	// Removes all order points of one inventory. A Guid.Empty inventory is sent as NULL,
        	// and the procedure decides what NULL matches.
        	var CmDml = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

		    CmDml.CommandText = "usp_KalaOrderPointDeleteByGInvID";
		    CmDml.CommandType = CommandType.StoredProcedure;
            if (gInvID == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GInvID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GInvID", gInvID);
            }

            CmDml.ExecuteNonQuery();

		    DorsanexConnectionManager.CloseConnection(CmDml.Connection, sqlTran);
        }
        
		/// <summary>
		/// Inserts a list of records into the KalaOrderPoint table.
		/// </summary>
		public static void InsertGroup(
            List<KalaOrderPointModel> ListKalaOrderPoint,
			System.Data.SqlClient.SqlConnection sqlcon = null, 
			System.Data.SqlClient.SqlTransaction sqlTran = null, 
			string DatabaseName = "")
        {
        	// Runs the same insert procedure as Insert once for each model, reusing one command.
        	// Generated keys are not read back, because ExecuteNonQuery is used.
        	var CmDml = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

		    CmDml.CommandText = "usp_KalaOrderPointInsert";
		    CmDml.CommandType = CommandType.StoredProcedure;

            // Each row is a separate execution, and no transaction is started here. If a row fails
            // partway through the list, the rows already inserted stay unless the caller's sqlTran
            // is rolled back. An empty list runs nothing and only closes the connection.
            foreach (KalaOrderPointModel objKalaOrderPointModel in ListKalaOrderPoint)
            {
                // Clearing is needed because AddWithValue appends: without it, the second item
                // would add a second @OrderPoint and every other name again.
                CmDml.Parameters.Clear();
                CmDml.Parameters.AddWithValue("@OrderPoint", objKalaOrderPointModel.OrderPoint);
                CmDml.Parameters.AddWithValue("@MaxInventory", objKalaOrderPointModel.MaxInventory);
                CmDml.Parameters.AddWithValue("@AutoOrder", objKalaOrderPointModel.AutoOrder);
                CmDml.Parameters.AddWithValue("@OrderAmountTypeCode",objKalaOrderPointModel.OrderAmountTypeCode);
                CmDml.Parameters.AddWithValue("@OrderAmountFixed", objKalaOrderPointModel.OrderAmountFixed);
                if (objKalaOrderPointModel.GCompanyID == Guid.Empty)
                {
                    CmDml.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
                }
                else
                {
                    CmDml.Parameters.AddWithValue("@GCompanyID", objKalaOrderPointModel.GCompanyID);
                }
                if (objKalaOrderPointModel.GInvID == Guid.Empty)
                {
                    CmDml.Parameters.AddWithValue("@GInvID", DBNull.Value);
                }
                else
                {
                    CmDml.Parameters.AddWithValue("@GInvID", objKalaOrderPointModel.GInvID);
                }
                if (objKalaOrderPointModel.GKalaID == Guid.Empty)
                {
                    CmDml.Parameters.AddWithValue("@GKalaID", DBNull.Value);
                }
                else
                {
                    CmDml.Parameters.AddWithValue("@GKalaID", objKalaOrderPointModel.GKalaID);
                }
                if (objKalaOrderPointModel.GKalaUnitID == Guid.Empty)
                {
                    CmDml.Parameters.AddWithValue("@GKalaUnitID", DBNull.Value);
                }
                else
                {
                    CmDml.Parameters.AddWithValue("@GKalaUnitID", objKalaOrderPointModel.GKalaUnitID);
                }
                CmDml.Parameters.AddWithValue("@BuyDeadLine", objKalaOrderPointModel.BuyDeadLine);

                CmDml.ExecuteNonQuery();
            }

		    DorsanexConnectionManager.CloseConnection(CmDml.Connection, sqlTran);
        }
        
		/// <summary>
		/// Deletes the records of one item from the KalaOrderPoint table.
		/// </summary>
		public static void DeleteByGKalaID(
            Guid gKalaID,
			System.Data.SqlClient.SqlConnection sqlcon = null, 
			System.Data.SqlClient.SqlTransaction sqlTran = null, 
			string DatabaseName = "")
        {
            var CmDml = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            CmDml.CommandText = "DELETE FROM KalaOrderPoint WHERE GKalaID = @GKalaID";
            CmDml.Parameters.AddWithValue("@GKalaID", gKalaID);
            CmDml.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(CmDml.Connection, sqlTran);
        }


        /// <summary>
        /// Inserts missing records into the KalaOrderPoint table for the incoming items of a document.
        /// </summary>
        public static void UpdateFromSanadKala(
            List<SanadKalaEntity> ListSanadKala,
            System.Data.SqlClient.SqlConnection sqlcon = null,
            System.Data.SqlClient.SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // Makes sure every inventory and item pair that appears on a document line has an
            // order-point row. Pairs that already have a row are left untouched.
            var CmDml = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The existence check and the insert run as one batch for each pair. New rows get
            // OrderPoint 1, MaxInventory 1, AutoOrder 0, OrderAmountTypeCode 0, OrderAmountFixed 1
            // and BuyDeadLine 10, with no company or unit.
            var sql = @"IF NOT EXISTS (SELECT TOP 1 1 FROM KalaOrderPoint WHERE GInvId = @GInvId AND GKalaId = @GKalaId)
                                    INSERT INTO KalaOrderPoint 
	                                    (GInvId, GKalaId, OrderPoint, MaxInventory, AutoOrder, OrderAmountTypeCode, OrderAmountFixed, BuyDeadLine)
                                    VALUES
	                                    (@GInvId, @GKalaId, 1, 1, 0, 0, 1, 10)";

            CmDml.CommandText = sql;
            foreach (var item in ListSanadKala)
            {
                // Lines whose Varede is zero are skipped. For example, a list with lines (inv A,
                // item X, Varede 5), (inv A, item X, Varede 2) and (inv B, item Y, Varede 0)
                // inserts at most one row, for A/X: the second A/X line finds the row made by the
                // first, and the B/Y line is skipped.
                if (item.Varede == 0)
                    continue;
                // The parameters are rebuilt for each line, since the same command text runs once
                // per line.
                CmDml.Parameters.Clear();
                CmDml.Parameters.AddWithValue("@GKalaID", item.GKalaID);
                CmDml.Parameters.AddWithValue("@GInvID", item.GInvID);
                CmDml.ExecuteNonQuery();
            }

            DorsanexConnectionManager.CloseConnection(CmDml.Connection, sqlTran);
        }


        /// <summary>
        /// Inserts or updates a record in the KalaOrderPoint table.
        /// </summary>
        public static Guid InsertUpdate(
            Guid Gid,
            decimal orderPoint,
            decimal maxInventory,
            bool autoOrder,
            byte orderAmountTypeCode,
            decimal orderAmountFixed,
            Guid gCompanyID,
            Guid gInvID,
            Guid gKalaID,
            Guid gKalaUnitID,
            System.Data.SqlClient.SqlConnection sqlcon = null,
            System.Data.SqlClient.SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // The procedure either adds or updates one row, based on the key passed in; the key it
            // returns is converted the same way as in Insert. This overload sends no @BuyDeadLine.
            var CmDml = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            CmDml.CommandText = "usp_KalaOrderPointInsertUpdate";
            CmDml.CommandType = CommandType.StoredProcedure;

            // Guid.Empty is sent as a NULL @GKalaOrderPointID.
            if (Gid == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GKalaOrderPointID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GKalaOrderPointID", Gid);
            }

            CmDml.Parameters.AddWithValue("@OrderPoint", orderPoint);
            CmDml.Parameters.AddWithValue("@MaxInventory", maxInventory);
            CmDml.Parameters.AddWithValue("@AutoOrder", autoOrder);
            CmDml.Parameters.AddWithValue("@OrderAmountTypeCode", orderAmountTypeCode);
            CmDml.Parameters.AddWithValue("@OrderAmountFixed", orderAmountFixed);
            if (gCompanyID == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            }
            if (gInvID == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GInvID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GInvID", gInvID);
            }
            if (gKalaID == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GKalaID", gKalaID);
            }
            if (gKalaUnitID == Guid.Empty)
            {
                CmDml.Parameters.AddWithValue("@GKalaUnitID", DBNull.Value);
            }
            else
            {
                CmDml.Parameters.AddWithValue("@GKalaUnitID", gKalaUnitID);
            }
            Guid GKalaSupId = new Guid(Convert.ToString(CmDml.ExecuteScalar()));
            DorsanexConnectionManager.CloseConnection(CmDml.Connection, sqlTran);

            return GKalaSupId;
        }

        /// <summary>
        /// Rebuilds the KalaOrderPoint table with default records for every item in every inventory.
        /// </summary>
        public static void InsertUpdate(
            System.Data.SqlClient.SqlConnection sqlcon = null,
            System.Data.SqlClient.SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // Replaces the whole table: every existing row is deleted, then one default row is
            // created for each pair of an item from tblKala and an inventory from tblInv.
            var CmDml = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            CmDml.CommandText = "DELETE FROM KalaOrderPoint";
            // The delete runs first as its own statement. If the following insert fails, only a
            // caller's transaction can bring the removed rows back.
            CmDml.ExecuteNonQuery();

            // CROSS JOIN pairs every item with every inventory, so 3 items and 2 inventories give
            // 6 rows. Each row gets OrderPoint 1, MaxInventory 1, AutoOrder false,
            // OrderAmountTypeCode 1 and OrderAmountFixed 1, with a NULL unit, no company, and ''
            // for BuyDeadLine.
            CmDml.CommandText = @"INSERT INTO [KalaOrderPoint]
(
	 [OrderPoint]
    ,[MaxInventory]
    ,[AutoOrder]
    ,[OrderAmountTypeCode]
    ,[OrderAmountFixed]
    ,[GInvID]
    ,[GKalaID]
    ,[GKalaUnitID]
    ,[BuyDeadLine]
)
SELECT 1 AS [OrderPoint]
      ,1 AS [MaxInventory]
      ,CAST(0 AS bit) AS [AutoOrder]
      ,1 AS [OrderAmountTypeCode]
      ,1 AS [OrderAmountFixed]
      ,[GInvID]
      ,[GKalaID]
      ,NULL AS [GKalaUnitID]
      ,''
FROM tblKala CROSS JOIN tblInv";
            CmDml.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(CmDml.Connection, sqlTran);
        }


        /// <summary>
        /// inv Have Kalas
        /// </summary>
        public static bool InvHaveKala(Guid GKalaID, Guid GInvID,
            System.Data.SqlClient.SqlConnection sqlcon = null,
            System.Data.SqlClient.SqlTransaction sqlTran = null,
            string DatabaseName = "")
        {
            // Tells whether an order-point row exists for the given item and inventory pair.
            var CmDml = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // SELECT TOP 1 1 returns one cell holding 1 when a match exists and no row otherwise.
            // Both keys are sent as given, so Guid.Empty is compared literally, not as NULL.
            CmDml.CommandText = @"SELECT TOP 1 1 FROM dbo.KalaOrderPoint
WHERE GInvID = @GInvID AND GKalaID = @GKalaID";
            CmDml.Parameters.AddWithValue("@GKalaID", GKalaID);
            CmDml.Parameters.AddWithValue("@GInvID", GInvID);
            object result = CmDml.ExecuteScalar();
            var InvHaveKala = false;
            // ExecuteScalar returns null when no row matches. Only a returned value whose text is
            // "1" counts as true.
            if (result != null && result.ToString() == "1")
                InvHaveKala = true;
            DorsanexConnectionManager.CloseConnection(CmDml.Connection, sqlTran);
            return InvHaveKala;
        }
    }
}
