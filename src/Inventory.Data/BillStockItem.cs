/*
 * Maps BillStockItem rows between SQL Server and BillStockItemModel objects, using stored
 * procedures plus one inline report query. Each public method gets a command from
 * DorsanexConnectionManager.ConfigureCommand using the caller's optional connection, transaction
 * and database name. It runs the command, then calls CloseConnection with that same transaction.
 * Reads turn each reader row into a model through ConvertDataRowToObject. Insert goes the other
 * way, sending empty GUIDs as NULL and null strings as empty text. SelectForReport returns a
 * DataSet whose columns carry display headers instead of model properties.
 */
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
    /// This class performs the communication with the BillStockItem
    /// table.
    /// </summary>
    public sealed class BillStockItemDAL
    {
        //###### Constructors

        /// <summary>        
        /// Hides the default constructor.
        /// </summary>
        private BillStockItemDAL() { }


        //###### Methods

        /// <summary>        
        /// Converts the current row of a data reader to a BillStockItem entity.
        /// This method is used just in this class, so its access
        /// modifier is private.
        /// </summary>
        /// <param name="iDataReader">
        /// A data reader positioned on the row of the data to be converted.
        /// </param> 
        /// <returns> 
        /// A BillStockItem object.
        /// </returns>
        private static BillStockItemModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // Any column found to be DBNull is skipped, so that property keeps the default the new
            // model gives it.
            BillStockItemModel aBillStockItem = new BillStockItemModel();

            // Each value is read as text and parsed again, so a column is only accepted if its
            // text form parses into the property's type.
            if (iDataReader["BillStockItemID"] != DBNull.Value)
                aBillStockItem.BillStockItemID = int.Parse(iDataReader["BillStockItemID"].ToString());

            if (iDataReader["GBillStockItemID"] != DBNull.Value)
                aBillStockItem.GBillStockItemID = new Guid(iDataReader["GBillStockItemID"].ToString());

            if (iDataReader["GBillStockID"] != DBNull.Value)
                aBillStockItem.GBillStockID = new Guid(iDataReader["GBillStockID"].ToString());

            if (iDataReader["GKalaID"] != DBNull.Value)
                aBillStockItem.GKalaID = new Guid(iDataReader["GKalaID"].ToString());

            if (iDataReader["GroupID"] != DBNull.Value)
                aBillStockItem.GroupID = int.Parse(iDataReader["GroupID"].ToString());

            // These string columns have no DBNull check because DBNull.ToString() returns an empty
            // string, so a NULL KalaNo becomes "" rather than null.
            aBillStockItem.KalaNo = iDataReader["KalaNo"].ToString();
            aBillStockItem.KalaName = iDataReader["KalaName"].ToString();
            aBillStockItem.Vahed1 = iDataReader["Vahed1"].ToString();

            if (iDataReader["Quantityv1"] != DBNull.Value)
                aBillStockItem.Quantityv1 = decimal.Parse(iDataReader["Quantityv1"].ToString());

            if (iDataReader["AcceptQuantity"] != DBNull.Value)
                aBillStockItem.AcceptQuantity = decimal.Parse(iDataReader["AcceptQuantity"].ToString());

            // QualityDesc is read only when QualityCode is present; a row with a NULL code leaves
            // both properties at their defaults even if a description exists.
            if (iDataReader["QualityCode"] != DBNull.Value)
            {
                // byte.Parse limits the code to 0 through 255; larger stored values throw
                // OverflowException.
                aBillStockItem.QualityCode = byte.Parse(iDataReader["QualityCode"].ToString());
                aBillStockItem.QualityDesc = iDataReader["QualityDesc"].ToString();
            }

            if (iDataReader["OtherCost"] != DBNull.Value)
                aBillStockItem.OtherCost = decimal.Parse(iDataReader["OtherCost"].ToString());

            aBillStockItem.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            aBillStockItem.SefareshNo = iDataReader["SefareshNo"].ToString();

            if (iDataReader["GKalaSecUnitID"] != DBNull.Value)
                aBillStockItem.GKalaSecUnitID = new Guid(iDataReader["GKalaSecUnitID"].ToString());

            aBillStockItem.SecUnitName = iDataReader["SecUnitName"].ToString();

            if (iDataReader["SecUnitQuantity"] != DBNull.Value)
                aBillStockItem.SecUnitQuantity = decimal.Parse(iDataReader["SecUnitQuantity"].ToString());
            if (iDataReader["VATPrice"] != DBNull.Value)
                aBillStockItem.VATPrice = decimal.Parse(iDataReader["VATPrice"].ToString());

            aBillStockItem.Descript = iDataReader["Descript"].ToString();

            if (iDataReader["DiscountPercent"] != DBNull.Value)
                aBillStockItem.DiscountPercent = decimal.Parse(iDataReader["DiscountPercent"].ToString());

            if (iDataReader["DiscountPrice"] != DBNull.Value)
                aBillStockItem.DiscountPrice = decimal.Parse(iDataReader["DiscountPrice"].ToString());

            // A SQL bit column comes back as a bool whose text is "True" or "False", which is
            // exactly what bool.Parse accepts.
            if (iDataReader["IsAward"] != DBNull.Value)
                aBillStockItem.IsAward = bool.Parse(iDataReader["IsAward"].ToString());

            // Unlike KalaNo above, these strings are checked for DBNull, so a NULL leaves the
            // property at its model default instead of becoming "".
            if (iDataReader["DescQuality"] != DBNull.Value)
                aBillStockItem.DescQuality = iDataReader["DescQuality"].ToString();

            if (iDataReader["BastehKind"] != DBNull.Value)
                aBillStockItem.BastehKind = iDataReader["BastehKind"].ToString();

            if (iDataReader["BastehCount"] != DBNull.Value)
                aBillStockItem.BastehCount = decimal.Parse(iDataReader["BastehCount"].ToString());

            if (iDataReader["CountInBasteh"] != DBNull.Value)
                aBillStockItem.CountInBasteh = decimal.Parse(iDataReader["CountInBasteh"].ToString());

            // The reader is left on the same row; the caller advances it.
            return aBillStockItem;

        }

        /// <summary>
        /// Inserts a BillStockItem.
        /// </summary>
        public static Guid Insert
            (
            BillStockItemModel BillStockItem,SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName  = ""
            )
        {
            // call DorsanexConnectionManager to get active connection...
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Mention the name of the stored procedure that you will call.
            command.CommandText = "usp_BillStockItemInsert";

            // The type of command that will execute
            command.CommandType = CommandType.StoredProcedure;

            // Pass the parameters to the stored procedure.
            if (BillStockItem.GBillStockID == Guid.Empty)
                command.Parameters.AddWithValue   ("@GBillStockID", DBNull.Value);
            else
                command.Parameters.AddWithValue   ("@GBillStockID", BillStockItem.GBillStockID);

            // Guid.Empty means no reference, so it is sent as SQL NULL instead of the all-zero
            // GUID, keeping any foreign-key check from seeing a nonexistent row.
            if (BillStockItem.GKalaID == Guid.Empty)
                command.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKalaID", BillStockItem.GKalaID);

            // Numeric and flag values go through unchanged, so an unset decimal is stored as 0 and
            // not NULL.
            command.Parameters.AddWithValue   ("@Quantityv1", BillStockItem.Quantityv1);
            command.Parameters.AddWithValue   ("@AcceptQuantity", BillStockItem.AcceptQuantity);
            command.Parameters.AddWithValue   ("@QualityCode"        , BillStockItem.QualityCode);
            command.Parameters.AddWithValue   ("@OtherCost", BillStockItem.OtherCost);

            // A null reference number is stored as an empty string, so RadyabiNo, SefareshNo and
            // Descript never reach the procedure as NULL from this method.
            if (BillStockItem.RadyabiNo == null)
                command.Parameters.AddWithValue ("@RadyabiNo", "");
            else
                command.Parameters.AddWithValue ("@RadyabiNo", BillStockItem.RadyabiNo);

            if (BillStockItem.SefareshNo == null)
                command.Parameters.AddWithValue ("@SefareshNo", "");
            else
                command.Parameters.AddWithValue ("@SefareshNo", BillStockItem.SefareshNo);

            if (BillStockItem.GKalaSecUnitID == Guid.Empty)
                command.Parameters.AddWithValue("@GKalaSecUnitID", DBNull.Value);
            else
                command.Parameters.AddWithValue("@GKalaSecUnitID", BillStockItem.GKalaSecUnitID);

            command.Parameters.AddWithValue   ("@SecUnitQuantity", BillStockItem.SecUnitQuantity);
            command.Parameters.AddWithValue   ("@VATPrice", BillStockItem.VATPrice);

            if (BillStockItem.Descript == null)
                command.Parameters.AddWithValue("@Descript", "");
            else
                command.Parameters.AddWithValue("@Descript", BillStockItem.Descript);

            command.Parameters.AddWithValue   ("@DiscountPercent", BillStockItem.DiscountPercent);
            command.Parameters.AddWithValue   ("@DiscountPrice", BillStockItem.DiscountPrice);
            command.Parameters.AddWithValue   ("@IsAward", BillStockItem.IsAward);
            // These four values are passed without any null or empty mapping, unlike the fields
            // above.
            command.Parameters.AddWithValue("@DescQuality", BillStockItem.DescQuality);
            command.Parameters.AddWithValue("@BastehKind", BillStockItem.BastehKind);
            command.Parameters.AddWithValue("@BastehCount", BillStockItem.BastehCount);
            command.Parameters.AddWithValue("@CountInBasteh", BillStockItem.CountInBasteh);

            // The procedure must return the new item's GUID as the first column of its first row.
            // GBillStockItemID is never sent, so the key comes from this result. A NULL result
            // turns into "" and new Guid("") throws FormatException.
            Guid newGuid = new Guid(Convert.ToString(command.ExecuteScalar()));

            // close the connection...
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            // Only the GUID is returned; the passed model's GBillStockItemID is not updated, so
            // callers must assign it themselves if they need it.
            return newGuid;

        }

        /// <summary>
        /// Selects the BillStockItems of a BillStock.
        /// </summary>
        /// <param name="gBillStockID">
        /// An object of Guid type.
        /// </param>
        /// <returns> 
        /// A list of BillStockItem objects.
        /// </returns>
        public static List<BillStockItemModel> SelectByGBillStockID(Guid gBillStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // call DorsanexConnectionManager to get active connection...
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Mention the name of the stored procedure that you will call.
            command.CommandText = "usp_BillStockItemSelectByGBillStockID";

            // The type of command that will execute            
            command.CommandType = CommandType.StoredProcedure;

            // Pass the parameters.            
            command.Parameters.AddWithValue("@GBillStockID", gBillStockID);

            // Read the data into a datareader.            
            IDataReader iDataReader = command.ExecuteReader();

            // Reading once before the loop and again at its end is the same as while (Read()). A
            // bill with no items returns an empty list, never null.
            bool flag = iDataReader.Read();
            var aBillStockItemList = new List<BillStockItemModel>();

            // Relocate the data from the DataReader into the new object.            
            while (flag)
            {
                // ConvertDataRowToObject reads the row the reader is on now, so the next Read must
                // come only after it returns.
                aBillStockItemList.Add(ConvertDataRowToObject(iDataReader));
                flag = iDataReader.Read();
            }

            // The reader is closed before the connection is handed back. Without MARS, a
            // SqlConnection cannot run another command while a reader is still open on it.
            iDataReader.Close();            
            
            // close the connection...
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

            // Return the new object.            
            return aBillStockItemList;

        }

        /// <summary>
        ///  Delete the BillStockItems of a BillStock.
        /// </summary>
        /// <param name="gBillStockID">
        /// An object of Guid type.
        /// </param> 
        public static void DeleteByGBillStockID(Guid gBillStockID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // call DorsanexConnectionManager to get active connection...
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            
            // Mention the name of the stored procedure that you will call.
            command.CommandText = "usp_BillStockItemDeleteByGBillStockID";

            // The type of command that will execute
            command.CommandType = CommandType.StoredProcedure;

            // Pass the parameters.
            command.Parameters.AddWithValue("@GBillStockID", gBillStockID);

            //Execute command            
            command.ExecuteNonQuery();

            // close the connection...
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);


        }


        /// <summary>
        /// Builds a report of one bill's items, with item, unit, quality and supplementary-detail
        /// columns joined in. When IsPrice is false, the accepted-quantity column is filled with
        /// zeros.
        /// </summary>
        public static DataSet SelectForReport(Guid GBillStockID, bool IsPrice, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {

            // This holds a SQL expression, not a number. It is placed directly into the query text
            // as the select item for the accepted-quantity column.
            string Price;

	        // Only two fixed fragments are possible, so the column list always keeps the same
	        // shape: true gives the real AcceptQuantity column, false gives the literal 0 under
	        // the same header.
	        if (IsPrice)
		        Price = "dbo.BillStockItem.AcceptQuantity";
	        else
		        Price = "0";

            // Unlike the other methods, the query is inline text. CommandType stays at whatever
            // the configured command had.
            SqlCommand command = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // The INNER JOIN to View_KalaService drops any item whose GKalaID has no match there.
            // The LEFT joins keep items that lack a quality code, supplementary detail or
            // secondary unit, and fill those columns with NULL. TD.C0001 to C0026 come from the
            // TakmilDetail row whose GOperID equals the item's GBillStockItemID.
            command.CommandText = @"SELECT  dbo.BillStockItem.BillStockItemID, dbo.BillStockItem.GBillStockItemID, dbo.BillStockItem.GBillStockID, dbo.BillStockItem.Quantityv1 AS مقدار, 
       " + Price + @" AS [مقدار تائید شده], dbo.BillStockItem.OtherCost AS اضافات, dbo.BillStockItem.RadyabiNo AS ردیابی, 
        dbo.BillStockItem.SefareshNo AS سفارش, dbo.BillStockItem.SecUnitQuantity AS [مقدار واحد2], dbo.BillStockItem.VATPrice AS [مالیات ارزش افزوده], 
        dbo.BillStockItem.Descript AS شرح, dbo.BillStockItem.DiscountPercent AS [درصد تخفیف], dbo.BillStockItem.DiscountPrice AS [مبلغ تخفیف], 
        dbo.BillStockItem.IsAward AS جایزه, dbo.View_KalaService.KalaNo AS [کد کالا], dbo.View_KalaService.KalaName AS [نام کالا], 
        dbo.View_KalaService.vahed1 AS [واحد شمارش], dbo.tblSecondaryUnits.SecUnitName AS [واحد 2], TD.C0001 AS [تکمیلی 1], TD.C0002 AS [تکمیلی 2], 
        TD.C0003 AS [تکمیلی 3], TD.C0004 AS [تکمیلی 4], TD.C0005 AS [تکمیلی 5], TD.C0006 AS [تکمیلی 6], TD.C0007 AS [تکمیلی 7], TD.C0008 AS [تکمیلی 8], 
        TD.C0009 AS [تکمیلی 9], TD.C0010 AS [تکمیلی 10], TD.C0011 AS [تکمیلی 11], TD.C0012 AS [تکمیلی 12], TD.C0013 AS [تکمیلی 13], TD.C0014 AS [تکمیلی 14], 
        TD.C0015 AS [تکمیلی 15], TD.C0016 AS [تکمیلی 16], TD.C0017 AS [تکمیلی 17], TD.C0018 AS [تکمیلی 18], TD.C0019 AS [تکمیلی 19], TD.C0020 AS [تکمیلی 20], 
        TD.C0021 AS [تکمیلی 21], TD.C0022 AS [تکمیلی 22], TD.C0023 AS [تکمیلی 23], TD.C0024 AS [تکمیلی 24], TD.C0025 AS [تکمیلی 25], TD.C0026 AS [تکمیلی 26],
        dbo.BillStockItem.DescQuality, dbo.BillStockItem.BastehKind as [نوع بسته], dbo.BillStockItem.BastehCount as [تعداد بسته], dbo.BillStockItem.CountInBasteh as [تعداد در بسته], 
        dbo.QualityResultType.QualityResultTitle AS کیفیت
FROM  dbo.BillStockItem INNER JOIN
        dbo.View_KalaService ON dbo.BillStockItem.GKalaID = dbo.View_KalaService.GKalaID LEFT OUTER JOIN
        dbo.QualityResultType ON dbo.BillStockItem.QualityCode = dbo.QualityResultType.QualityResultCode LEFT OUTER JOIN
        dbo.TakmilDetail AS TD ON dbo.BillStockItem.GBillStockItemID = TD.GOperID LEFT OUTER JOIN
        dbo.tblSecondaryUnits ON dbo.BillStockItem.GKalaSecUnitID = dbo.tblSecondaryUnits.GSecUnitID
WHERE  dbo.BillStockItem.GBillStockID = @GBillStockID";

            // The bill GUID is sent as a real parameter even though the Price fragment is joined
            // into the text, so only the fixed column choice changes the query string.
            command.Parameters.AddWithValue   ("@GBillStockID", GBillStockID);

            // The result is loaded into a DataSet here, so all rows are in memory before the
            // connection is closed on the next step.
            DataSet ds = DorsanexConnectionManager.ExecuteDataset(command);
            
            // close the connection...
            DorsanexConnectionManager.CloseConnection(command.Connection, sqlTran);

	        // Column names in the returned table are the display headers from the query, so any
	        // consumer must look them up by those headers and not by the BillStockItem field
	        // names.
	        return ds;

        }






    }

}
