/*
 * Reads and writes MontajProduct rows through stored procedures and maps them to
 * MontajProductModel objects. Each public method gets a SqlCommand from
 * DorsanexConnectionManager.ConfigureCommand, passing on its optional connection, transaction and
 * database name. It then names a stored procedure, adds parameters, executes the command and hands
 * the command's connection and the transaction to CloseConnection. SelectByGMontajID turns each
 * reader row into a model through ConvertDataRowToObject. Insert returns the Guid that its
 * procedure yields as a scalar, and DeleteByGMontajID returns nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using JalnovoDataAccess;
using Inventory.Entity;

namespace Inventory.Data
{
    /// <summary>
    /// Represents entity for MontajProduct table
    /// </summary>
    public sealed class MontajProductDAL
    {
        #region --------- Methods -------------
        /// <summary>
        /// Create a new MontajProduct object
        /// </summary>
        /// <param name="iDataReader">A IDataReader</param>	
        /// <returns>A MontajProduct entity </returns>
        private static MontajProductModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Columns are read by name, so the reader must supply every column named below,
            // including the joined ones such as InvName, KalaName and SecUnitName; otherwise the
            // indexer throws.
            var entity                  = new MontajProductModel();

            // A NULL in a guarded column leaves the model property at its default. Non-NULL values
            // go through ToString and are then parsed back, so Guid text must be well formed. For
            // decimals, ToString and decimal.Parse both use the current culture, so they agree
            // with each other.
            if (iDataReader["GMontajProductID"]         != DBNull.Value) entity.GMontajProductID        = new Guid(iDataReader["GMontajProductID"].ToString() ?? string.Empty);
            if (iDataReader["GMontajID"]                != DBNull.Value) entity.GMontajID               = new Guid(iDataReader["GMontajID"].ToString() ?? string.Empty);
            if (iDataReader["GKalaID"]                  != DBNull.Value) entity.GKalaID                 = new Guid(iDataReader["GKalaID"].ToString() ?? string.Empty);
            if (iDataReader["GInvID"]                   != DBNull.Value) entity.GInvID                  = new Guid(iDataReader["GInvID"].ToString() ?? string.Empty);
            if (iDataReader["Quantity"]                 != DBNull.Value) entity.Quantity                = decimal.Parse(iDataReader["Quantity"].ToString() ?? string.Empty);
            if (iDataReader["CostPrice"]                != DBNull.Value) entity.CostPrice               = decimal.Parse(iDataReader["CostPrice"].ToString() ?? string.Empty);
            if (iDataReader["GCompanyID"]               != DBNull.Value) entity.GCompanyID              = new Guid(iDataReader["GCompanyID"].ToString() ?? string.Empty);
            if (iDataReader["UnitPrice"]                != DBNull.Value) entity.UnitPrice               = decimal.Parse(iDataReader["UnitPrice"].ToString() ?? string.Empty);

            // The order number depends on the sale request link. If GSaleRequestId holds a value,
            // SefareshNo is filled from the SaleRequestNo column. If it is NULL, SefareshNo is
            // filled from the SefareshNo column and GSaleRequestId keeps its default.
            if (iDataReader["GSaleRequestId"]           != DBNull.Value)
            {
            entity.GSaleRequestId                       = new Guid(iDataReader["GSaleRequestId"].ToString() ?? string.Empty);
            entity.SefareshNo                           = iDataReader["SaleRequestNo"].ToString() ?? string.Empty;
            }else entity.SefareshNo                     = iDataReader["SefareshNo"]       .ToString() ?? string.Empty;
            // String columns are not checked for NULL, because DBNull.ToString() gives an empty
            // string, so a NULL RadyabiNo becomes "". The ?? fallback only covers a null returned
            // by ToString itself.
            entity.RadyabiNo                            = iDataReader["RadyabiNo"]       .ToString() ?? string.Empty;
            if (iDataReader["MontajProductID"]          != DBNull.Value) entity.MontajProductID         = Int32.Parse(iDataReader["MontajProductID"].ToString() ?? string.Empty);
            entity.BarCode                              = iDataReader["BarCode"]          .ToString() ?? string.Empty;
            entity.FaniNo                               = iDataReader["FaniNo"]           .ToString() ?? string.Empty;
            entity.InvCode                              = iDataReader["InvCode"]          .ToString() ?? string.Empty;
            entity.InvName                              = iDataReader["InvName"]          .ToString() ?? string.Empty;
            entity.KalaName                             = iDataReader["KalaName"]         .ToString() ?? string.Empty;
            entity.KalaNo                               = iDataReader["KalaNo"]           .ToString() ?? string.Empty;
            entity.Vahed1                               = iDataReader["Vahed1"]           .ToString() ?? string.Empty;
            if (iDataReader["GKalaSecUnitID"]           != DBNull.Value) entity.GKalaSecUnitID          = new Guid(iDataReader["GKalaSecUnitID"].ToString() ?? string.Empty);
            if (iDataReader["SecUnitQuantity"]          != DBNull.Value) entity.SecUnitQuantity         = decimal.Parse(iDataReader["SecUnitQuantity"].ToString() ?? string.Empty);
            // bool.Parse accepts "True" or "False", which is the text of a boxed bit value. Any
            // other text throws.
            if (iDataReader["SerialForce"]              != DBNull.Value) entity.SerialForce             = bool.Parse(iDataReader["SerialForce"].ToString() ?? string.Empty);
            entity.SecUnitName                          = iDataReader["SecUnitName"].ToString() ?? string.Empty;
            // TotalPrice has no DBNull check and is converted straight from the boxed value, so
            // this column must hold a number in every row read.
            entity.TotalPrice                           = Convert.ToDecimal(iDataReader["TotalPrice"]);
            return entity;
        }

        /// <summary>
        /// The Insert Method inserts a new record into the MontajProduct table
        /// </summary>	
        public static Guid Insert(MontajProductModel MontajProduct, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // With no connection or transaction given, the default arguments are passed on, and
            // ConfigureCommand decides which connection the command uses.
            SqlCommand iDbCommand                   = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
            iDbCommand.CommandText                    = "usp_MontajProductInsert";
            iDbCommand.CommandType                    = CommandType.StoredProcedure;

            // For the linked ids, Guid.Empty is sent as SQL NULL and any other Guid is sent as is.
            // GSaleRequestId below is not mapped this way and is sent as whatever value the model
            // holds.
            if (MontajProduct.GMontajID == Guid.Empty) iDbCommand      .Parameters.AddWithValue("@GMontajID", DBNull.Value); else iDbCommand.Parameters.AddWithValue("@GMontajID", MontajProduct.GMontajID);
            if (MontajProduct.GKalaID == Guid.Empty) iDbCommand        .Parameters.AddWithValue("@GKalaID", DBNull.Value); else iDbCommand.Parameters.AddWithValue("@GKalaID", MontajProduct.GKalaID);
            if (MontajProduct.GInvID == Guid.Empty) iDbCommand         .Parameters.AddWithValue("@GInvID", DBNull.Value); else iDbCommand.Parameters.AddWithValue("@GInvID", MontajProduct.GInvID);
                               // Quantity, CostPrice, UnitPrice, SecUnitQuantity and TotalPrice
                               // are value types, so they are always sent as numbers. A zero
                               // reaches the procedure as 0, not as NULL.
                               iDbCommand                              .Parameters.AddWithValue("@Quantity", MontajProduct.Quantity);
                               iDbCommand                              .Parameters.AddWithValue("@CostPrice", MontajProduct.CostPrice);
            if (MontajProduct.GCompanyID == Guid.Empty) iDbCommand     .Parameters.AddWithValue("@GCompanyID", DBNull.Value); else iDbCommand.Parameters.AddWithValue("@GCompanyID", MontajProduct.GCompanyID);
                   iDbCommand                                          .Parameters.AddWithValue("@UnitPrice", MontajProduct.UnitPrice);
                   iDbCommand                                          .Parameters.AddWithValue("@GSaleRequestId", MontajProduct.GSaleRequestId);
                   iDbCommand                                          .Parameters.AddWithValue("@SefareshNo", MontajProduct.SefareshNo);
                   iDbCommand                                          .Parameters.AddWithValue("@RadyabiNo", MontajProduct.RadyabiNo);
            if (MontajProduct.GKalaSecUnitID == Guid.Empty) iDbCommand.Parameters.AddWithValue("@GkalaSecUnitID", DBNull.Value); else iDbCommand.Parameters.AddWithValue("@GkalaSecUnitID", MontajProduct.GKalaSecUnitID);
                   iDbCommand                                          .Parameters.AddWithValue("@SecUnitQuantity", MontajProduct.SecUnitQuantity);
                   iDbCommand                                          .Parameters.AddWithValue("@TotalPrice", MontajProduct.TotalPrice);

            // ExecuteScalar gives the first column of the first row the procedure returns. That
            // value is turned into text and parsed as the new row's Guid. If there is no row,
            // Convert.ToString gives "" and the Guid constructor throws a FormatException.
            var newGuid = new Guid(Convert.ToString(iDbCommand.ExecuteScalar()));
            // The connection and transaction are handed back only after the scalar has been read.
            // The new id is returned after that.
            DorsanexConnectionManager.CloseConnection(iDbCommand.Connection, sqlTran);
            return newGuid;
        }

        /// <summary>
        /// The SelectByGMontajID method selects the records of a Montaj from the MontajProduct table
        /// </summary>	
        public static List<MontajProductModel> SelectByGMontajID(Guid gMontajID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand iDbCommand                   = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
            iDbCommand.CommandText                  = "usp_MontajProductSelectByGMontajID";
            iDbCommand.CommandType                  = CommandType.StoredProcedure;

            // An empty id is sent as NULL, the same mapping that Insert uses for foreign keys.
            if (gMontajID == Guid.Empty) iDbCommand.Parameters.AddWithValue("@GMontajID", DBNull.Value); else iDbCommand.Parameters.AddWithValue("@GMontajID", gMontajID);
            var entities                            = new List<MontajProductModel>();

            var iDataReader = iDbCommand.ExecuteReader();
            // Each row becomes one model, in the order the procedure returns the rows. When no
            // rows match, the list comes back empty.
            while (iDataReader.Read())
            {
                entities.Add(ConvertDataRowToObject(iDataReader));
            }
            DorsanexConnectionManager.CloseConnection(iDbCommand.Connection, sqlTran);
            iDataReader.Close();
            return entities;
        }

        /// <summary>
        /// The DeleteByGMontajID method deletes the records of a Montaj from the MontajProduct table
        /// </summary>	
        public static void DeleteByGMontajID(Guid gMontajID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand iDbCommand                   = DorsanexConnectionManager.ConfigureCommand(sqlcon,sqlTran,DatabaseName);
            iDbCommand.CommandText                      = "usp_MontajProductDeleteByGMontajID";
            iDbCommand.CommandType                      = CommandType.StoredProcedure;

            // Unlike SelectByGMontajID, this sends gMontajID as is, so Guid.Empty reaches the
            // procedure as a zero Guid and not as NULL.
            iDbCommand.Parameters.AddWithValue("@GMontajID", gMontajID);

            // The number of affected rows is discarded, so the caller cannot tell whether any
            // product rows were deleted.
            iDbCommand.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(iDbCommand.Connection, sqlTran);
        }
        #endregion
    }
}
