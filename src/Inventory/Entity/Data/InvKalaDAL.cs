/*
 * Reads and writes tblInvKala rows, and the SanadKala rows tied to them, through stored procedures
 * and inline SQL, turning reader rows into InvKalaEntity objects. The public methods share one
 * pattern. ConfigureCommand builds a SqlCommand from the optional connection, transaction and
 * database name. Parameters are added and the command runs. CloseConnection then receives the
 * command's connection together with the caller's transaction. Two private mappers turn the
 * current reader row into an entity: one for full tblInvKala rows and a narrower one for
 * item-group rows. DeleteAll, InsertUpdate and Update_From_InvPricing write tblInvKala together
 * with SanadKala rows tagged OperKind 132.
 */
using Inventory.Entity;
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

	namespace Inventory.Data
	{
	
	/// <summary>
	///		Classe base para a entidade [tblInvKala]
	/// </summary>
	public sealed class InvKalaDAL 
	{

        /// <summary>
        /// Maps the reader's current row onto a new InvKalaEntity. The caller must already have
        /// called Read() and got true. Every column named here must exist in the result set,
        /// because the reader's indexer throws for an unknown column name. Any procedure whose rows
        /// pass through this mapper has to return all of them.
        /// </summary>
        private static InvKalaEntity ConvertDataRowToObject(System.Data.IDataReader iDataReader)
        {

            InvKalaEntity InvKalaEntity = new InvKalaEntity();
            // Numeric columns are checked for DBNull first, so a NULL column leaves the property
            // at its default. A non-null value is converted to text and parsed back, so
            // FirstAmount 12.5 arrives as "12.5" and becomes 12.5m.
            if (iDataReader["FirstAmount"] != DBNull.Value)
                InvKalaEntity.FirstAmount = decimal.Parse(iDataReader["FirstAmount"].ToString());
            if (iDataReader["FirstPrice"] != DBNull.Value)
                InvKalaEntity.FirstPrice = decimal.Parse(iDataReader["FirstPrice"].ToString());
            if (iDataReader["Amount"] != DBNull.Value)
                InvKalaEntity.Amount = decimal.Parse(iDataReader["Amount"].ToString());
            if (iDataReader["Price"] != DBNull.Value)
                InvKalaEntity.Price = decimal.Parse(iDataReader["Price"].ToString());
            if (iDataReader["UnitPrice"] != DBNull.Value)
                InvKalaEntity.UnitPrice = decimal.Parse(iDataReader["UnitPrice"].ToString());
            if (iDataReader["AveragePrice"] != DBNull.Value)
                InvKalaEntity.AveragePrice = decimal.Parse(iDataReader["AveragePrice"].ToString());
            if (iDataReader["StockAmount"] != DBNull.Value)
                InvKalaEntity.StockAmount = decimal.Parse(iDataReader["StockAmount"].ToString());
            if (iDataReader["FinancialYear"] != DBNull.Value)
                InvKalaEntity.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            // Text columns have no DBNull check. DBNull.ToString() returns an empty string, so a
            // NULL RadyabiNo or SefareshNo becomes "" rather than null.
            InvKalaEntity.RadyabiNo= iDataReader["RadyabiNo"].ToString();
            InvKalaEntity.SefareshNo= iDataReader["SefareshNo"].ToString();

            // Guid columns are rebuilt from their text form. A NULL column leaves the property at
            // Guid.Empty, which matches the Guid.Empty-to-NULL mapping the write methods use.
            if (iDataReader["GInvKalaId"] != DBNull.Value)
                InvKalaEntity.GInvKalaId = new Guid(iDataReader["GInvKalaId"].ToString());
            if (iDataReader["GCompanyID"] != DBNull.Value)
                InvKalaEntity.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());
            if (iDataReader["GGroupID"] != DBNull.Value)
                InvKalaEntity.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            if (iDataReader["GInvID"] != DBNull.Value)
                InvKalaEntity.GInvID = new Guid(iDataReader["GInvID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value)
                InvKalaEntity.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            // These descriptive columns come from the procedure's joins rather than from the
            // stored tblInvKala values. Like the other text columns, NULL becomes "".
            InvKalaEntity.KalaName = iDataReader["KalaName"].ToString();
            InvKalaEntity.KalaNo = iDataReader["KalaNo"].ToString();
            InvKalaEntity.Vahed1 = iDataReader["Vahed1"].ToString();
            InvKalaEntity.GroupName = iDataReader["GroupName"].ToString();
            InvKalaEntity.FaniNo = iDataReader["FaniNo"].ToString();
            InvKalaEntity.Code1 = iDataReader["Code1"].ToString();
            InvKalaEntity.Code2 = iDataReader["Code2"].ToString();
            InvKalaEntity.Code3 = iDataReader["Code3"].ToString();
            InvKalaEntity.Code4 = iDataReader["Code4"].ToString();
            InvKalaEntity.Name1 = iDataReader["Name1"].ToString();
            InvKalaEntity.Name2 = iDataReader["Name2"].ToString();
            InvKalaEntity.Name3 = iDataReader["Name3"].ToString();
            InvKalaEntity.Name4 = iDataReader["Name4"].ToString();
            // The secondary-unit columns are also required here. Adding a new caller of this
            // mapper means its procedure must return GKalaSecUnitID, SecUnitQuantity and
            // SecUnitName.
            if (iDataReader["GKalaSecUnitID"] != DBNull.Value)
                InvKalaEntity.GKalaSecUnitID = new Guid(iDataReader["GKalaSecUnitID"].ToString());
            if (iDataReader["SecUnitQuantity"] != DBNull.Value)
                InvKalaEntity.SecUnitQuantity = decimal.Parse(iDataReader["SecUnitQuantity"].ToString());
            InvKalaEntity.SecUnitName = iDataReader["SecUnitName"].ToString();
            

            return InvKalaEntity;
        }

		/// <summary>
		/// Insert uma nova instância de <see cref="InvKalaEntity"/> na base de dados.
		/// </summary>
		public static Guid Insert(decimal firstAmount, decimal firstPrice, decimal amount, decimal price, decimal orderPoint, decimal averagePrice, decimal stockAmount, int financialYear, string radyabiNo, string sefareshNo, System.Guid gCompanyID, System.Guid gGroupID, System.Guid gInvID, System.Guid gKalaID,System.Guid GkalaSecUnitID,decimal SecUnitQuantity, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{			
			// Insert takes no key argument. The row's GInvKalaId is produced by
			// usp_tblInvKalaInsert and read back below.
			SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd_obj.CommandText = "usp_tblInvKalaInsert";
			cmd_obj.CommandType = CommandType.StoredProcedure;
            // Parameter names must match the procedure's declared parameters. Decimal and int
            // values are sent as given, so 0 is stored as 0, not as NULL.
            cmd_obj.Parameters.AddWithValue("@FirstAmount", firstAmount);
            cmd_obj.Parameters.AddWithValue("@FirstPrice", firstPrice);
            cmd_obj.Parameters.AddWithValue("@Amount", amount);
            cmd_obj.Parameters.AddWithValue("@Price", price);
            cmd_obj.Parameters.AddWithValue("@OrderPoint", orderPoint);
            cmd_obj.Parameters.AddWithValue("@AveragePrice", averagePrice);
            cmd_obj.Parameters.AddWithValue("@StockAmount", stockAmount);
            cmd_obj.Parameters.AddWithValue("@FinancialYear", financialYear);
            // RadyabiNo and SefareshNo are passed straight through. A null string here is sent
            // without a DBNull substitution.
            cmd_obj.Parameters.AddWithValue("@RadyabiNo", radyabiNo);
            cmd_obj.Parameters.AddWithValue("@SefareshNo", sefareshNo);
            // Each foreign-key Guid equal to Guid.Empty is sent as SQL NULL. This lets callers
            // pass Guid.Empty for "no company/group/inv/kala" and keeps an all-zero Guid out of
            // the table.
            if (gCompanyID == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GCompanyID", gCompanyID);

            if (gGroupID == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GGroupID", gGroupID);

            if (gInvID == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GInvID", gInvID);

            if (gKalaID == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GKalaID", gKalaID);

            if (GkalaSecUnitID == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GkalaSecUnitID", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GkalaSecUnitID", GkalaSecUnitID);

            // SecUnitQuantity has no NULL mapping. A caller with no secondary unit still stores
            // its numeric value, typically 0.
            cmd_obj.Parameters.AddWithValue("@SecUnitQuantity", SecUnitQuantity);

            // The new key is taken from the first column of the first row that the procedure
            // returns. The value is converted to text and parsed as a Guid. A missing or NULL
            // result becomes "" and new Guid("") throws FormatException.
            System.Guid iresult = new Guid(Convert.ToString(cmd_obj.ExecuteScalar()));
			// The connection is handed back only after the scalar has been read, so the returned
			// Guid is already a plain value.
			DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
            return iresult;
      
		}


		/// <summary>
		/// Retorna uma instância de <see cref="InvKalaEntity"/> usando a chave primária informada como parâmetro.
		/// </summary>
		public static InvKalaEntity Select(System.Guid gInvKalaId,SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{			
			// Looks up one tblInvKala row by its key through usp_tblInvKalaSelect.
			SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd_obj.CommandText ="usp_tblInvKalaSelect";
			cmd_obj.CommandType = CommandType.StoredProcedure;

            // An empty key is sent as NULL. The method then returns whatever the procedure yields
            // for a NULL key, which in practice is usually no row and thus null.
            if (gInvKalaId == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GInvKalaId", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GInvKalaId", gInvKalaId);
			IDataReader dataReader = cmd_obj.ExecuteReader();
            InvKalaEntity _InvKala = null;
            // Only the first row is mapped. Any further rows are ignored. When the procedure
            // returns nothing, _InvKala stays null, so callers must check for null.
            if (dataReader.Read())
            _InvKala=ConvertDataRowToObject(dataReader);
            // The reader is closed before CloseConnection. Otherwise an open reader would still
            // hold the connection.
            dataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
            return _InvKala;
        }

       
		

		/// <summary>
		/// Retorna uma lista de <see cref="InvKalaEntity"/> do armazém e do ano financeiro informados.
		/// </summary>
        public static List<InvKalaEntity> SelectByGInvID(System.Guid gInvID, int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{			

			
			SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd_obj.CommandText = "usp_tblInvKalaSelectByGInvID";

			cmd_obj.CommandType = CommandType.StoredProcedure;
			// Unlike most methods here, gInvID is sent as-is, so Guid.Empty is queried as the
			// all-zero Guid rather than NULL.
			cmd_obj.Parameters.AddWithValue("@GInvID", gInvID);
            cmd_obj.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader dataReader = cmd_obj.ExecuteReader();
            List<InvKalaEntity> _InvKalaList = new List<InvKalaEntity>();
            
            // Each row is mapped by the shared mapper and then enriched with SerialForce, a column
            // the shared mapper does not read.
            while ( dataReader.Read())
            {
                InvKalaEntity _invKala = ConvertDataRowToObject(dataReader);
                // bool.Parse accepts only "True" or "False" (any case). SQL bit values arrive as
                // bool and stringify that way. A NULL SerialForce becomes "" and throws
                // FormatException, which aborts the whole list.
                _invKala.SerialForce = bool.Parse(dataReader["SerialForce"].ToString());
                _InvKalaList.Add(_invKala);
            }
            dataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
            return _InvKalaList;
        }

        /// <summary>
        /// Lists every tblInvKala row for one item through usp_tblInvKalaSelectByGKalaID. The
        /// result is empty, not null, when nothing matches.
        /// </summary>
        public static List<InvKalaEntity> SelectByGKalaID(System.Guid gKalaID,  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
           
            SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd_obj.CommandText = "usp_tblInvKalaSelectByGKalaID";

            cmd_obj.CommandType = CommandType.StoredProcedure;
            // Guid.Empty is sent as NULL, following the same convention as Insert and Update.
            if (gKalaID == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GKalaID", gKalaID);
            
            List<InvKalaEntity> _InvKalaList = new List<InvKalaEntity>();
            IDataReader dataReader = cmd_obj.ExecuteReader();
            while (dataReader.Read())
            {
                InvKalaEntity _invKala = ConvertDataRowToObject(dataReader);
                _InvKalaList.Add(_invKala);
            }
            dataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
            return _InvKalaList;
        }

        /// <summary>
        /// Returns the raw scalar from usp_tblInvKalaSelectByGInvIDTop without converting it. The
        /// result is null when the procedure returns no rows and DBNull.Value when the first column
        /// is NULL, so callers must test for both before casting.
        /// </summary>
        public static object SelectByGInvIDTop(System.Guid gInvID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{			

			
			SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd_obj.CommandText ="usp_tblInvKalaSelectByGInvIDTop";
			
			cmd_obj.CommandType = CommandType.StoredProcedure;
			// An empty inv id becomes NULL before the call.
			if ( gInvID == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
			    cmd_obj.Parameters.AddWithValue("@GInvID", gInvID);
			object _result=cmd_obj.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
            return _result;
        }
        
        /// <summary>
        /// Same raw-scalar contract as SelectByGInvIDTop, keyed by item instead. The result can be
        /// null, DBNull.Value or the procedure's first column.
        /// </summary>
        public static object SelectByGKalaIDTop(System.Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{			

			
			SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd_obj.CommandText ="usp_tblInvKalaSelectByGKalaIDTop";
			
			cmd_obj.CommandType = CommandType.StoredProcedure;
			if ( gKalaID == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GKalaID", gKalaID);
			object _result=cmd_obj.ExecuteScalar();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
            return _result;
        }

		/// <summary>
		/// Retorna uma lista de <see cref="InvKalaEntity"/> com todos os registros da tabela [tblInvKala].
		/// </summary>
        public static List<InvKalaEntity> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{			

			
			// Reads every row returned by usp_tblInvKalaSelectAll into memory at once. The list
			// holds as many entities as the procedure returns and is empty, not null, when there
			// are none.
			SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd_obj.CommandText ="usp_tblInvKalaSelectAll";
			
			cmd_obj.CommandType = CommandType.StoredProcedure;
            // The list is created before the reader opens, so an exception during reading leaves
            // nothing partially returned.
            List<InvKalaEntity> _InvKalaList = new List<InvKalaEntity>();
            IDataReader dataReader = cmd_obj.ExecuteReader();
            while (dataReader.Read())
            {
                InvKalaEntity _invKala = ConvertDataRowToObject(dataReader);
                _InvKalaList.Add(_invKala);
            }
            dataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
            return _InvKalaList;
        }

		/// <summary>
		/// Atualiza as informações da instância <see cref="InvKalaEntity"/> na base de dados.
		/// </summary>
        public static void Update(decimal firstAmount, decimal firstPrice, decimal amount, decimal price, decimal orderPoint, decimal averagePrice, decimal stockAmount, int financialYear, string radyabiNo, string sefareshNo, Guid gInvKalaId, Guid gCompanyID, Guid gGroupID, Guid gInvID, Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{
			
			// Update sends the same stored fields as Insert plus the row key. It sends no
			// GKalaSecUnitID or SecUnitQuantity, so usp_tblInvKalaUpdate receives no
			// secondary-unit values from this method.
			SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd_obj.CommandText ="usp_tblInvKalaUpdate";            
			cmd_obj.CommandType = CommandType.StoredProcedure;
            cmd_obj.Parameters.AddWithValue("@FirstAmount", firstAmount);
            cmd_obj.Parameters.AddWithValue("@FirstPrice", firstPrice);
            cmd_obj.Parameters.AddWithValue("@Amount", amount);
            cmd_obj.Parameters.AddWithValue("@Price", price);
            cmd_obj.Parameters.AddWithValue("@OrderPoint", orderPoint);
            cmd_obj.Parameters.AddWithValue("@AveragePrice", averagePrice);
            cmd_obj.Parameters.AddWithValue("@StockAmount", stockAmount);
            cmd_obj.Parameters.AddWithValue("@FinancialYear", financialYear);
            // As in Insert, the two text values are passed without a null check.
            cmd_obj.Parameters.AddWithValue("@RadyabiNo", radyabiNo);
            cmd_obj.Parameters.AddWithValue("@SefareshNo", sefareshNo);
            // The key follows the same Guid.Empty-to-NULL rule as the foreign keys. A caller
            // passing Guid.Empty sends NULL as the row key.
            if (gInvKalaId == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GInvKalaId", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GInvKalaId", gInvKalaId);
            if (gCompanyID == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GCompanyID", gCompanyID);
            if (gGroupID == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GGroupID", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GGroupID", gGroupID);
            if (gInvID == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GInvID", gInvID);
            if (gKalaID == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GKalaID", gKalaID);
            // No result or affected-row count is returned, so the caller cannot tell from this
            // method whether any row matched.
            cmd_obj.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
        }
        
        /// <summary>
		/// Remove um registro da tabela [tblInvKala] utilizando a chave primária.
		/// </summary>
        public static void Delete(System.Guid gInvKalaId,SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{			
			// Deletes a single tblInvKala row by key through usp_tblInvKalaDelete.
			SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd_obj.CommandText ="usp_tblInvKalaDelete";
			
			cmd_obj.CommandType = CommandType.StoredProcedure;
            // An empty key is sent as NULL rather than as the all-zero Guid.
            if (gInvKalaId == Guid.Empty)
                cmd_obj.Parameters.AddWithValue("@GInvKalaId", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GInvKalaId", gInvKalaId);
            cmd_obj.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
        }


        /// <summary>
        /// Removes all tblInvKala rows for one inv id through usp_tblInvKalaDeleteByGInvID.
        /// Guid.Empty is sent as NULL.
        /// </summary>
        public static void DeleteByGInvID(System.Guid gInvID,SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{			
			SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd_obj.CommandText ="usp_tblInvKalaDeleteByGInvID";
			
			cmd_obj.CommandType = CommandType.StoredProcedure;
			if ( gInvID == Guid.Empty)                          
                cmd_obj.Parameters.AddWithValue("@GInvID", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GInvID", gInvID);
            cmd_obj.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
        }


        /// <summary>
        /// Removes all tblInvKala rows for one item through usp_tblInvKalaDeleteByGKalaID.
        /// Guid.Empty is sent as NULL.
        /// </summary>
        public static void DeleteByGKalaID(System.Guid gKalaID,  SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
		{			
			SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
			cmd_obj.CommandText ="usp_tblInvKalaDeleteByGKalaID";
			
			cmd_obj.CommandType = CommandType.StoredProcedure;
			if ( gKalaID == Guid.Empty)                             
                cmd_obj.Parameters.AddWithValue("@GKalaID", DBNull.Value);
            else
                cmd_obj.Parameters.AddWithValue("@GKalaID", gKalaID);
            cmd_obj.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
        }

        /// <summary>
        /// Computes a remaining quantity for one item in one inv and financial year. It sums
        /// SanadKala view rows up to OperDate and returns the total of Varede minus the total of
        /// Sadere, leaving out the rows of the operation identified by GOperID and OperKind.
        /// </summary>
        public static decimal SelectByKalaID(Guid GkalaID, Guid GInvID, int FinancialYear, Guid GOperID, byte OperKind, string OperDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // ISNULL around each SUM makes the result 0 instead of NULL when no rows match.
            // Example: Varede rows 50 and 30 and a Sadere row of 20 give 80 - 20 = 60. The NOT IN
            // subquery removes every GSanadKalaID that belongs to the given GOperID/OperKind pair.
            string mCommand = @"SELECT ISNULL(SUM(Varede), 0) - ISNULL(SUM(Sadere), 0) AS Remain 
                                FROM View_SanadKala 
                                WHERE GKalaID = @GKalaID AND GInvID = @GInvID AND FinancialYear = @FinancialYear AND OperDate <= @OperDate
                                      AND GSanadKalaID NOT IN (SELECT GSanadKalaID FROM View_SanadKala WHERE GOperID = @GOperID AND OperKind = @OperKind)";

            SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            // Inline text command. CommandType is left at its default, Text.
            cmd_obj.CommandText = mCommand; 
            cmd_obj.Parameters.AddWithValue("@GKalaID", GkalaID);
            cmd_obj.Parameters.AddWithValue("@GInvID", GInvID);
            cmd_obj.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // Guid.Empty becomes NULL. Under default ANSI_NULLS, "GOperID = NULL" matches nothing,
            // so the subquery is empty and no rows are excluded.
            if (GOperID != Guid.Empty )
                cmd_obj.Parameters.AddWithValue("@GOperID", GOperID);
            else
                cmd_obj.Parameters.AddWithValue("@GOperID",System.DBNull.Value);
            cmd_obj.Parameters.AddWithValue("@OperKind", OperKind);
            // OperDate is bound as a string. The "OperDate <= @OperDate" test therefore compares
            // against whatever text the caller supplies, and the date format must match how the
            // view stores OperDate.
            cmd_obj.Parameters.AddWithValue("@OperDate", OperDate);
            decimal Remain = 0;
            System.Data.IDataReader dataReader = cmd_obj.ExecuteReader();
            // The aggregate always yields exactly one row, so Read() succeeds. The value is parsed
            // through its text form, and Remain starts at 0 as a default.
            if (dataReader.Read())
                Remain = decimal.Parse(dataReader["Remain"].ToString());
            dataReader.Close();
            
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
            
            return Remain;
        }

        /// <summary>
        /// Lists the items of one group from View_KalaServiceWithGroup, shaped as InvKalaEntity
        /// objects with zeroed stock figures. gGroupID is sent as-is, so Guid.Empty is not turned
        /// into NULL here.
        /// </summary>
        public static List<InvKalaEntity> SelectByGGroupID(System.Guid gGroupID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            
            // The constant columns exist so that ConvertDataRowToObject2 finds every column it
            // reads. Amounts, prices and FinancialYear come out as 0, and RadyabiNo and SefareshNo
            // come out as "". Price, the codes, the names, GGroupID, GKalaID, GroupName, KalaName,
            // KalaNo and Vahed1 are not aliased, so they must come from the view's own columns.
            cmd_obj.CommandText = @"SELECT *, 0 AS Amount,  0 AS UnitPrice,  0 AS AveragePrice,  0 AS FinancialYear,  0 AS FirstAmount,  0 AS FirstPrice, '' AS RadyabiNo, '' AS SefareshNo, 0 AS StockAmount
                FROM         dbo.View_KalaServiceWithGroup
                WHERE     (GGroupID = @GGroupId)";
            cmd_obj.Parameters.AddWithValue("@GGroupId", gGroupID);
            List<InvKalaEntity> _InvKalaList = new List<InvKalaEntity>();
            IDataReader dataReader = cmd_obj.ExecuteReader();
            while (dataReader.Read())
            {
                // The narrower mapper is used because this view lacks tblInvKala-only columns,
                // such as GInvKalaId, that the full mapper requires.
                InvKalaEntity _invKala = ConvertDataRowToObject2(dataReader);
                _InvKalaList.Add(_invKala);
            }
            dataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
            return _InvKalaList;
        }


        /// <summary>
        /// Maps rows that carry item and group data but no tblInvKala identity. GInvKalaId,
        /// GCompanyID, GInvID and the secondary-unit fields stay at their defaults on the returned
        /// entity.
        /// </summary>
        private static InvKalaEntity ConvertDataRowToObject2(System.Data.IDataReader iDataReader)
        {

            InvKalaEntity InvKalaEntity = new InvKalaEntity();
            if (iDataReader["FirstAmount"] != DBNull.Value)
                InvKalaEntity.FirstAmount = decimal.Parse(iDataReader["FirstAmount"].ToString());
            if (iDataReader["FirstPrice"] != DBNull.Value)
                InvKalaEntity.FirstPrice = decimal.Parse(iDataReader["FirstPrice"].ToString());
            if (iDataReader["Amount"] != DBNull.Value)
                InvKalaEntity.Amount = decimal.Parse(iDataReader["Amount"].ToString());
            if (iDataReader["Price"] != DBNull.Value)
                InvKalaEntity.Price = decimal.Parse(iDataReader["Price"].ToString());
            if (iDataReader["UnitPrice"] != DBNull.Value)
                InvKalaEntity.UnitPrice = decimal.Parse(iDataReader["UnitPrice"].ToString());
            if (iDataReader["AveragePrice"] != DBNull.Value)
                InvKalaEntity.AveragePrice = decimal.Parse(iDataReader["AveragePrice"].ToString());
            if (iDataReader["StockAmount"] != DBNull.Value)
                InvKalaEntity.StockAmount = decimal.Parse(iDataReader["StockAmount"].ToString());
            if (iDataReader["FinancialYear"] != DBNull.Value)
                InvKalaEntity.FinancialYear = int.Parse(iDataReader["FinancialYear"].ToString());
            // Text columns again turn NULL into "" through DBNull.ToString().
            InvKalaEntity.RadyabiNo = iDataReader["RadyabiNo"].ToString();
            InvKalaEntity.SefareshNo = iDataReader["SefareshNo"].ToString();
            InvKalaEntity.Code1 = iDataReader["Code1"].ToString();
            InvKalaEntity.Code2 = iDataReader["Code2"].ToString();
            InvKalaEntity.Code3 = iDataReader["Code3"].ToString();
            InvKalaEntity.Code4 = iDataReader["Code4"].ToString();
            InvKalaEntity.Name1 = iDataReader["Name1"].ToString();
            InvKalaEntity.Name2 = iDataReader["Name2"].ToString();
            InvKalaEntity.Name3 = iDataReader["Name3"].ToString();
            InvKalaEntity.Name4 = iDataReader["Name4"].ToString();
            // Group and item ids are the only Guids read. A NULL id leaves Guid.Empty.
            if (iDataReader["GGroupID"] != DBNull.Value)
                InvKalaEntity.GGroupID = new Guid(iDataReader["GGroupID"].ToString());
            if (iDataReader["GKalaID"] != DBNull.Value)
                InvKalaEntity.GKalaID = new Guid(iDataReader["GKalaID"].ToString());
            InvKalaEntity.GroupName = iDataReader["GroupName"].ToString();
            InvKalaEntity.KalaName = iDataReader["KalaName"].ToString();
            InvKalaEntity.KalaNo = iDataReader["KalaNo"].ToString();
            InvKalaEntity.Vahed1 = iDataReader["Vahed1"].ToString();

            return InvKalaEntity;
        }

        /// <summary>
        /// Builds one entity per item/inv/group combination whose net quantity for the year is
        /// positive. The net value is placed in FirstAmount, and the other numeric fields stay at
        /// their defaults.
        /// </summary>
        public static List<InvKalaEntity> SelectLastMojodi(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // SUM(Varede - Sadere) is per row, then grouped. For example, rows (10, 0) and (0, 4)
            // for the same item and inv give 6 and are kept. A total of 0 or below is dropped by
            // HAVING. A row where either column is NULL adds NULL, and SUM skips that row.
            cmd_obj.CommandText = @"SELECT SUM(Varede - Sadere) AS FirstAmount, GKalaID, GInvID, GGroupID
FROM   View_SanadKala 
WHERE FinancialYear = @FinancialYear
GROUP BY GKalaID, GInvID, GGroupID
HAVING SUM(Varede - Sadere) > 0";
            cmd_obj.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            IDataReader dataReader = cmd_obj.ExecuteReader();
            List<InvKalaEntity> _InvKalaList = new List<InvKalaEntity>();
            while (dataReader.Read())
            {
                InvKalaEntity invKalaEntity = new InvKalaEntity();

                if (dataReader["FirstAmount"] != DBNull.Value)
                    invKalaEntity.FirstAmount = decimal.Parse(dataReader["FirstAmount"].ToString());
                // FinancialYear is not selected, so it is copied from the argument. Every returned
                // entity carries the requested year.
                invKalaEntity.FinancialYear = FinancialYear;
                if (dataReader["GGroupID"] != DBNull.Value)
                    invKalaEntity.GGroupID = new Guid(dataReader["GGroupID"].ToString());
                if (dataReader["GKalaID"] != DBNull.Value)
                    invKalaEntity.GKalaID = new Guid(dataReader["GKalaID"].ToString());
                if (dataReader["GInvID"] != DBNull.Value)
                    invKalaEntity.GInvID = new Guid(dataReader["GInvID"].ToString());

                _InvKalaList.Add(invKalaEntity);
            }
            dataReader.Close();
            
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
            return _InvKalaList;
        }

        /// <summary>
        /// Reads one page of up to 100 tblInvKala rows with a positive FirstAmount for one inv and
        /// year. Only rows whose GInvKalaId appears as a GOperId in SyncLastUpdate on or after
        /// LastUpdatedDate are included.
        /// </summary>
        public static List<InvKalaEntity> SelectLastMojodiByPartition(int FinancialYear,Guid GInvId, int i, string LastUpdatedDate, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // ROW_NUMBER is ordered by GKalaID, so pages are stable only while that ordering is. A
            // change to the matching set between calls shifts which rows fall in each page. The
            // inner alias RowNumer is the name the outer filter uses.
            cmd_obj.CommandText = @"SELECT * FROM (
	SELECT  ROW_NUMBER() OVER (ORDER BY GKalaID) AS RowNumer, FirstAmount, UnitPrice, FirstPrice, GKalaID, GInvID, GGroupID
	FROM   tblInvKala 
	WHERE FinancialYear = @FinancialYear
	AND FirstAmount > 0
	AND GInvID = @GInvID AND GInvKalaId IN (SELECT GOperId FROM SyncLastUpdate WHERE LastUpdatedDate >= @LastUpdatedDate)) AS KKala
WHERE RowNumer BETWEEN @FromCode AND @ToCode";
            cmd_obj.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd_obj.Parameters.AddWithValue("@LastUpdatedDate", LastUpdatedDate);
            // LastUpdatedDate is bound as a string and compared with >= against
            // SyncLastUpdate.LastUpdatedDate, so the caller's format must match the stored values.
            cmd_obj.Parameters.AddWithValue("@GInvId", GInvId);
            // Page index i selects row numbers i*100+1 through (i+1)*100 inclusive. For example, i
            // = 0 gives 1..100 and i = 3 gives 301..400. A page past the end returns an empty
            // list, which callers can use to stop paging.
            cmd_obj.Parameters.AddWithValue("@FromCode", i*100+1);
            cmd_obj.Parameters.AddWithValue("@ToCode", (i+1)*100);
            IDataReader dataReader = cmd_obj.ExecuteReader();
            List<InvKalaEntity> _InvKalaList = new List<InvKalaEntity>();
            while (dataReader.Read())
            {
                InvKalaEntity invKalaEntity = new InvKalaEntity();

                if (dataReader["FirstAmount"] != DBNull.Value)
                    invKalaEntity.FirstAmount = decimal.Parse(dataReader["FirstAmount"].ToString());
                if (dataReader["UnitPrice"] != DBNull.Value)
                    invKalaEntity.UnitPrice = decimal.Parse(dataReader["UnitPrice"].ToString());
                if (dataReader["FirstPrice"] != DBNull.Value)
                    invKalaEntity.FirstPrice = decimal.Parse(dataReader["FirstPrice"].ToString());
                // FinancialYear is filled from the argument, as in SelectLastMojodi, because the
                // query does not return it.
                invKalaEntity.FinancialYear = FinancialYear;
                if (dataReader["GGroupID"] != DBNull.Value)
                    invKalaEntity.GGroupID = new Guid(dataReader["GGroupID"].ToString());
                if (dataReader["GKalaID"] != DBNull.Value)
                    invKalaEntity.GKalaID = new Guid(dataReader["GKalaID"].ToString());
                if (dataReader["GInvID"] != DBNull.Value)
                    invKalaEntity.GInvID = new Guid(dataReader["GInvID"].ToString());

                _InvKalaList.Add(invKalaEntity);
            }
            dataReader.Close();
            
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
            return _InvKalaList;
        }

        /// <summary>
        /// Removes the year's OperKind 132 SanadKala rows and then all of that year's tblInvKala
        /// rows.
        /// </summary>
        public static void DeleteAll(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Both DELETE statements run in one batch with the shared @FinancialYear parameter.
            // SanadKala rows of other OperKind values and rows of other years are left untouched.
            string Command = @"DELETE FROM SanadKala  WHERE FinancialYear = @FinancialYear AND OperKind = 132
                                DELETE FROM tblInvKala WHERE FinancialYear = @FinancialYear";
            SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd_obj.CommandText = Command;
            cmd_obj.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            cmd_obj.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
        }

        /// <summary>
        /// Inserts a tblInvKala row and a matching SanadKala row (OperKind 132) for each entity
        /// with a non-zero FirstAmount. It only inserts and never updates. Running it twice for the
        /// same data adds duplicate rows, so DeleteAll is the counterpart for clearing a year
        /// first.
        /// </summary>
        public static void InsertUpdate(List<InvKalaEntity> LstInvKala, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            // Returns before any command is built, so an empty list opens nothing and writes
            // nothing.
            if (LstInvKala.Count == 0)
                return;

            SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // One command object is reused for every row. Only its parameters change between
            // executions.
            cmd_obj.CommandText = @"INSERT INTO tblInvKala (GInvID,GKalaID,FirstAmount,FirstPrice,Amount,Price,OrderPoint,AveragePrice ,StockAmount,FinancialYear,RadyabiNo,SefareshNo, GCompanyID, UnitPrice)
                                                VALUES (@GInvID,@GKalaID,@FirstAmount,@FirstPrice,@Amount,@Price,@OrderPoint,@AveragePrice ,@StockAmount,@FinancialYear,@RadyabiNo,@SefareshNo, @GCompanyID, @UnitPrice)";
            foreach (InvKalaEntity invKala in LstInvKala)
            {
                // Zero-quantity entities are skipped. Negative amounts are not skipped and are
                // inserted as given.
                if (invKala.FirstAmount == decimal.Zero)
                    continue;

                // Parameters must be cleared on each pass. Otherwise AddWithValue would append a
                // second @GInvID and the execution would fail.
                cmd_obj.Parameters.Clear();

                cmd_obj.Parameters.AddWithValue("@GInvID", invKala.GInvID);
                cmd_obj.Parameters.AddWithValue("@GKalaID", invKala.GKalaID);
                cmd_obj.Parameters.AddWithValue("@FirstAmount", invKala.FirstAmount);
                // FirstPrice and Price are derived as FirstAmount × UnitPrice. For example, 5
                // units at 12 give 60. Amount and StockAmount simply repeat FirstAmount.
                cmd_obj.Parameters.AddWithValue("@FirstPrice", invKala.FirstAmount * invKala.UnitPrice);
                cmd_obj.Parameters.AddWithValue("@Amount", invKala.FirstAmount);
                cmd_obj.Parameters.AddWithValue("@Price", invKala.FirstAmount*invKala.UnitPrice);
                cmd_obj.Parameters.AddWithValue("@OrderPoint", invKala.OrderPoint);
                // AveragePrice is written as 0, and RadyabiNo and SefareshNo as "", whatever the
                // entity holds.
                cmd_obj.Parameters.AddWithValue("@AveragePrice", 0);
                cmd_obj.Parameters.AddWithValue("@StockAmount", invKala.FirstAmount);
                cmd_obj.Parameters.AddWithValue("@FinancialYear", invKala.FinancialYear);
                cmd_obj.Parameters.AddWithValue("@RadyabiNo", "");
                cmd_obj.Parameters.AddWithValue("@SefareshNo", "");
                // GCompanyID is written as the all-zero Guid itself, not NULL. This differs from
                // Insert, which turns Guid.Empty into NULL.
                cmd_obj.Parameters.AddWithValue("@GCompanyID", Guid.Empty);
                cmd_obj.Parameters.AddWithValue("@UnitPrice", invKala.UnitPrice);

                cmd_obj.ExecuteNonQuery();
            }

            // The second pass writes one SanadKala row per inserted tblInvKala row. It puts
            // FirstAmount into Varede, uses an empty OperDate, OperKind 132, a NULL GOperID and
            // zero Sadere and OtherCost.
            cmd_obj.CommandText = @"INSERT INTO SanadKala (GSanadKalaID, GKalaID, GInvID, OperDate, OperKind, GOperID, Varede, Sadere, OtherCost, FinancialYear) Values
                                                      (@GSanadKalaID, @GKalaID, @GInvID, '', 132, NULL, @Varede, 0, 0, @FinancialYear) ";
            foreach (InvKalaEntity invKala in LstInvKala)
            {
                // This uses the same zero test as the first loop, so both tables receive rows for
                // exactly the same entities.
                if (invKala.FirstAmount == decimal.Zero)
                    continue;
                cmd_obj.Parameters.Clear();
                // A fresh Guid is generated on the client for each SanadKala row's key.
                Guid GSanadKalaId = Guid.NewGuid();

                cmd_obj.Parameters.AddWithValue("@GSanadKalaID", GSanadKalaId);
                cmd_obj.Parameters.AddWithValue("@GKalaID", invKala.GKalaID);
                cmd_obj.Parameters.AddWithValue("@GInvID", invKala.GInvID);
                cmd_obj.Parameters.AddWithValue("@Varede", invKala.FirstAmount);
                cmd_obj.Parameters.AddWithValue("@FinancialYear", invKala.FinancialYear);

                cmd_obj.ExecuteNonQuery();
            }

            // Each ExecuteNonQuery runs separately. An exception partway through stops the loops
            // with the earlier rows already executed, and CloseConnection is not reached.
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
        }

        /// <summary>
        /// Builds a DataSet listing every item/inv pair found through KalaOrderPoint, together with
        /// that pair's FirstAmount and UnitPrice for the given year. The result is shaped with
        /// display column aliases.
        /// </summary>
        public static System.Data.DataSet SelectAllByInvForExcel(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // The inner query pairs tblKala with tblInv through KalaOrderPoint. The LEFT OUTER
            // JOIN keeps pairs that have no tblInvKala row and shows 0 for their amount and price.
            // ISNULL(FinancialYear, @FinancialYear) = @FinancialYear also lets tblInvKala rows
            // with a NULL year match any requested year. Rows are ordered by the aliased code
            // columns.
            cmd_obj.CommandText = "SELECT  InvKala.GINVID, InvKala.InvCode AS [کد انبار], InvKala.InvName AS [نام انبار], InvKala.GKALAID, InvKala.KalaNo AS [کد کالا], \r\n\tInvKala.KalaName AS [نام کالا], InvKala.vahed1 AS واحد, InvKala.FaniNo AS [شماره فنی], ISNULL(IVK.FirstAmount, 0) AS [مقدار اول دوره], \r\n\tISNULL(IVK.UnitPrice, 0) AS [مبلغ واحد], @FinancialYear AS [سال]\r\nFROM  (SELECT Inv.GInvID, Inv.InvCode, Inv.InvName, Kala.GKalaID, KalaNo, KalaName, vahed1, FaniNo\r\n        FROM  dbo.tblKala AS Kala INNER JOIN dbo.KalaOrderPoint AS Kop ON Kala.GKalaID = Kop.GKalaID INNER JOIN\r\n               dbo.tblInv AS Inv ON Kop.GInvID = Inv.GInvID) AS InvKala LEFT OUTER JOIN\r\n      (SELECT GInvID, GKalaID, FirstAmount, UnitPrice FROM dbo.tblInvKala \r\n\t   WHERE ISNULL(FinancialYear, @FinancialYear) = @FinancialYear) AS IVK ON InvKala.GInvID = IVK.GInvID AND InvKala.GKalaID = IVK.GKalaID\r\nORDER BY [کد انبار], [کد کالا]";
            cmd_obj.Parameters.AddWithValue("@FinancialYear", FinancialYear);
            // ExecuteDataset fills the DataSet from this command. Its connection is then passed to
            // CloseConnection like the others.
            System.Data.DataSet ds = DorsanexConnectionManager.ExecuteDataset(cmd_obj);
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
            return ds;
        }

        /// <summary>
        /// Runs usp_InvKalaExcel with no parameters and returns what ExecuteNonQuery reports. That
        /// is the number of affected rows, or -1 when the procedure reports no counts (for example
        /// under SET NOCOUNT ON).
        /// </summary>
        public static int FillDataFromInvKalaExcel(System.Data.SqlClient.SqlConnection sqlcon = null, System.Data.SqlClient.SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd_obj.CommandText = "usp_InvKalaExcel";
            cmd_obj.CommandType = System.Data.CommandType.StoredProcedure;
            // The count is returned as-is, so callers should not read -1 as failure by itself.
            int res = cmd_obj.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
            return res;
        }

        /// <summary>
        /// Deletes every row from InvKalaExcel with no filter.
        /// </summary>
        public static void EmptyInvKalaExcel(System.Data.SqlClient.SqlConnection sqlcon = null, System.Data.SqlClient.SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd_obj.CommandText = "DELETE FROM InvKalaExcel";
            
            cmd_obj.ExecuteNonQuery();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
        }

        /// <summary>
        /// For each SanadKalaModel, adds its Remain to the year's tblInvKala FirstAmount and to the
        /// Varede of the matching OperKind 132 SanadKala row. A row is created in either table when
        /// none exists yet.
        /// </summary>
        public static void Update_From_InvPricing(List<SanadKalaModel> LstSanadKala, System.Data.SqlClient.SqlConnection sqlcon = null, System.Data.SqlClient.SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Upsert keyed on (FinancialYear, GInvID, GKalaID). A new row gets FirstAmount =
            // @FirstAmount and zeros elsewhere. An existing row only has @FirstAmount added to its
            // FirstAmount. For example, 8 plus a Remain of 3 gives 11. Repeating a call with the
            // same list adds the amounts again.
            string str = @"IF NOT EXISTS (SELECT TOP 1 1 FROM tblInvKala WHERE FinancialYear = @FinancialYear AND GInvID = @GInvID AND GKalaID = @GKalaID)
BEGIN
	INSERT INTO [tblInvKala] ([FirstAmount], [FirstPrice], [UnitPrice], [Amount], [Price], [OrderPoint], [AveragePrice], [StockAmount],
		[FinancialYear], [RadyabiNo], [SefareshNo], [GCompanyID], [GGroupID], [GInvID], [GKalaID], [GKalaSecUnitID], [SecUnitQuantity]) 
	VALUES (@FirstAmount, @FirstPrice, @UnitPrice, @Amount, @Price, @OrderPoint, @AveragePrice, @StockAmount, @FinancialYear, @RadyabiNo,
			@SefareshNo, @GCompanyID, @GGroupID, @GInvID, @GKalaID, @GKalaSecUnitID, @SecUnitQuantity)
END
ELSE
BEGIN
	 UPDATE [tblInvKala] SET 
		[FirstAmount] = [FirstAmount] + @FirstAmount
	WHERE FinancialYear = @FinancialYear AND GInvID = @GInvID AND GKalaID = @GKalaID
END";
            cmd_obj.CommandText = str;
            // A single command is reused, and its parameters are cleared per model so names are
            // not duplicated.
            foreach (SanadKalaModel SanadKala in LstSanadKala)
            {
                cmd_obj.Parameters.Clear();
                cmd_obj.Parameters.AddWithValue("@GInvID", SanadKala.GInvID);
                cmd_obj.Parameters.AddWithValue("@GKalaID", SanadKala.GKalaID);
                cmd_obj.Parameters.AddWithValue("@FinancialYear", SanadKala.FinancialYear);
                // Remain is what feeds FirstAmount. All other numeric columns are bound to 0 and
                // only matter on the INSERT branch.
                cmd_obj.Parameters.AddWithValue("@FirstAmount", SanadKala.Remain);
                cmd_obj.Parameters.AddWithValue("@UnitPrice", 0);
                cmd_obj.Parameters.AddWithValue("@FirstPrice", 0);
                cmd_obj.Parameters.AddWithValue("@Amount", 0);
                cmd_obj.Parameters.AddWithValue("@Price", 0);
                cmd_obj.Parameters.AddWithValue("@OrderPoint", 0);
                cmd_obj.Parameters.AddWithValue("@AveragePrice", 0);
                cmd_obj.Parameters.AddWithValue("@StockAmount", 0);
                cmd_obj.Parameters.AddWithValue("@RadyabiNo", "");
                cmd_obj.Parameters.AddWithValue("@SefareshNo", "");
                // These ids are bound as NULL for new rows. The UPDATE branch does not touch them.
                cmd_obj.Parameters.AddWithValue("@GCompanyID", DBNull.Value);
                cmd_obj.Parameters.AddWithValue("@GGroupID", DBNull.Value);
                cmd_obj.Parameters.AddWithValue("@GkalaSecUnitID", DBNull.Value);
                cmd_obj.Parameters.AddWithValue("@SecUnitQuantity", 0);
                cmd_obj.ExecuteNonQuery();
            }

            // A second command is configured for the SanadKala pass and reuses the same
            // connection, transaction and database arguments.
            cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            // Same upsert shape for SanadKala, limited to OperKind 132. A new row stores
            // TotalPrice and Varede = Remain. An existing row only has Remain added to Varede, and
            // its TotalPrice stays unchanged.
            str = @"IF NOT EXISTS (SELECT TOP 1 1 FROM SanadKala WHERE OperKind = 132 AND FinancialYear = @FinancialYear AND GInvID = @GInvID AND GKalaID = @GKalaID)
BEGIN
	INSERT INTO SanadKala (GKalaID, GInvID, OperDate, TotalPrice, OperKind, GOperID, Varede, Sadere, OtherCost, FinancialYear)
                   VALUES (@GKalaID, @GInvID, '',    @TotalPrice, 132,      NULL,   @Varede, 0,      0,        @FinancialYear)
END
ELSE
BEGIN
	 UPDATE [SanadKala] SET 
		Varede = Varede + @Varede
	WHERE OperKind = 132 AND FinancialYear = @FinancialYear AND GInvID = @GInvID AND GKalaID = @GKalaID
END";
            cmd_obj.CommandText = str;
            foreach (SanadKalaModel SanadKala in LstSanadKala)
            {
                cmd_obj.Parameters.Clear();
                cmd_obj.Parameters.AddWithValue("@GKalaID", SanadKala.GKalaID);
                cmd_obj.Parameters.AddWithValue("@GInvID", SanadKala.GInvID);
                cmd_obj.Parameters.AddWithValue("@TotalPrice", SanadKala.TotalPrice);
                // Varede receives the same Remain that was added to FirstAmount in the first pass.
                // This keeps the two tables' totals for each key moving together.
                cmd_obj.Parameters.AddWithValue("@Varede", SanadKala.Remain);
                cmd_obj.Parameters.AddWithValue("@FinancialYear", SanadKala.FinancialYear);
                cmd_obj.ExecuteNonQuery();
            }

            // Only this second command's connection is passed to CloseConnection.
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
        }

        /// <summary>
        /// Reads the rows returned by usp_InvKalaSelectForTransfer for a year, using the full
        /// mapper plus SerialForce.
        /// </summary>
        public static List<InvKalaEntity> SelectAllForTransfer(int FinancialYear, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd_obj = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd_obj.CommandText = "usp_InvKalaSelectForTransfer";

            cmd_obj.CommandType = System.Data.CommandType.StoredProcedure;
            cmd_obj.Parameters.AddWithValue("@FinancialYear", FinancialYear);

            IDataReader dataReader = cmd_obj.ExecuteReader();
            List<InvKalaEntity> _InvKalaList = new List<InvKalaEntity>();

            while (dataReader.Read())
            {
                InvKalaEntity _invKala = ConvertDataRowToObject(dataReader);
                // As in SelectByGInvID, SerialForce must be a non-null bit. A NULL becomes "",
                // bool.Parse throws, and no list is returned.
                _invKala.SerialForce = bool.Parse(dataReader["SerialForce"].ToString());
                _InvKalaList.Add(_invKala);
            }
            dataReader.Close();
            DorsanexConnectionManager.CloseConnection(cmd_obj.Connection, sqlTran);
            return _InvKalaList;
        }
    }
}
