/*
 * Maps rows from the KalaToAttribute stored procedures to KalaToAttributeModel objects and wraps
 * each procedure in a static method. Every method runs the same steps: get a command from
 * DorsanexConnectionManager.ConfigureCommand with the optional connection, transaction and
 * database name, set the procedure name, add parameters, execute, then pass the command's
 * connection and the same transaction to CloseConnection. A Guid argument equal to Guid.Empty is
 * sent as DBNull, so Guid.Empty is how a caller passes SQL NULL. Rows that are read go through
 * ConvertDataRowToObject, and readers are closed before CloseConnection runs.
 */
namespace Inventory.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using Inventory.Entity;
    public sealed class KalaToAttributeDAL
    {
        /// <summary>
        /// This is the only constructor and it is private, so the class cannot be instantiated and
        /// every member is used statically.
        /// </summary>
        private KalaToAttributeDAL()
        {

        }


        /// <summary>
        /// Builds a model from the reader's current row, so the caller must already have called
        /// Read and got true. A column holding DBNull leaves its property untouched, at whatever
        /// value a new KalaToAttributeModel starts with.
        /// </summary>
        static KalaToAttributeModel ConvertDataRowToObject(IDataReader iDataReader)
        {

            KalaToAttributeModel kalaToAttributeObj = new KalaToAttributeModel();
            

			// The value is turned into text and parsed, so it must read as a whole number from 0
			// to 255; anything else makes byte.Parse throw.
			if(iDataReader["IsMandatory"] != System.DBNull.Value)
				kalaToAttributeObj.IsMandatory = byte.Parse(iDataReader["IsMandatory"].ToString());

			// Guid columns go through their string form and the Guid constructor, which throws
			// FormatException for text that is not a Guid.
			if(iDataReader["GKalaToAttributeID"] != System.DBNull.Value)
				kalaToAttributeObj.GKalaToAttributeID = new Guid(iDataReader["GKalaToAttributeID"].ToString());

			if(iDataReader["GCompanyID"] != System.DBNull.Value)
				kalaToAttributeObj.GCompanyID = new Guid(iDataReader["GCompanyID"].ToString());

			if(iDataReader["GKalaID"] != System.DBNull.Value)
				kalaToAttributeObj.GKalaID = new Guid(iDataReader["GKalaID"].ToString());

			if(iDataReader["GAttributeID"] != System.DBNull.Value)
				kalaToAttributeObj.GAttributeID = new Guid(iDataReader["GAttributeID"].ToString());

            return kalaToAttributeObj;
        }


        /// <summary>
        /// Inserts a row and returns the Guid that the procedure gives back as its first result
        /// value. isMandatory is always sent as given, and the three Guid arguments follow the
        /// Guid.Empty-to-DBNull rule.
        /// </summary>
        public static Guid Insert(byte isMandatory , Guid gCompanyID , Guid gKalaID , Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);


            _SqlCommand.CommandText = "usp_KalaToAttributeInsert";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

			_SqlCommand.Parameters.AddWithValue("@IsMandatory" , isMandatory);
			// Guid.Empty means no value here: the parameter is still added, but as DBNull, so the
			// procedure receives NULL.
			if (gCompanyID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GCompanyID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GCompanyID" , gCompanyID);
			if (gKalaID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GKalaID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GKalaID" , gKalaID);
			if (gAttributeID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GAttributeID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GAttributeID" , gAttributeID);

			// Convert.ToString turns a null or DBNull result into an empty string, and new
			// Guid("") throws FormatException. A procedure that returns no value therefore makes
			// Insert throw before CloseConnection is reached.
			Guid id = new Guid(Convert.ToString(_SqlCommand.ExecuteScalar()));

            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);

            return id;


        }


        /// <summary>
        /// Returns the row for one Guid key, or null when the procedure returns no rows. Only the
        /// first row is read, even if more come back.
        /// </summary>
        public static KalaToAttributeModel Select(Guid gKalaToAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {
            KalaToAttributeModel kalaToAttribute = null;
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);


            _SqlCommand.CommandText = "usp_KalaToAttributeSelect";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

			// Passing Guid.Empty sends NULL as the key, so the result depends on how the procedure
			// handles NULL.
			if (gKalaToAttributeID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GKalaToAttributeID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GKalaToAttributeID" , gKalaToAttributeID);

            IDataReader iDataReader = _SqlCommand.ExecuteReader();

            if (iDataReader.Read())
            {
                kalaToAttribute = ConvertDataRowToObject(iDataReader);
            }
            // The reader is closed before CloseConnection so the connection is not handed back
            // with an open reader, which would block further commands on it.
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);

            return kalaToAttribute;

        }

        /// <summary>
        /// Returns every row for one GKalaID in the order the procedure yields them. No rows gives
        /// an empty list, never null.
        /// </summary>
        public static List<KalaToAttributeModel> SelectByGKalaID(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);


            _SqlCommand.CommandText = "usp_KalaToAttributeSelectByGKalaID";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

			if (gKalaID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GKalaID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GKalaID" , gKalaID);

            List<KalaToAttributeModel> _Collection = new List<KalaToAttributeModel>();

            IDataReader iDataReader = _SqlCommand.ExecuteReader();

            while (iDataReader.Read())
            {
                _Collection.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);

            return _Collection;

        }


        /// <summary>
        /// Returns the first column of the first row exactly as ExecuteScalar gives it, with no
        /// conversion. The result is null when there are no rows and DBNull when that value is
        /// NULL, so callers must check before casting.
        /// </summary>
        public static object SelectByGKalaIDTop(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);


            _SqlCommand.CommandText = "usp_KalaToAttributeSelectByGKalaIDTop";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

			if (gKalaID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GKalaID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GKalaID" , gKalaID);

            object count = _SqlCommand.ExecuteScalar();

            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);

            return count;

        }


        /// <summary>
        /// Uses the same reading loop as SelectByGKalaID, but the procedure takes no parameters.
        /// </summary>
        public static List<KalaToAttributeModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);


            _SqlCommand.CommandText = "usp_KalaToAttributeSelectAll";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

            List<KalaToAttributeModel> _Collection = new List<KalaToAttributeModel>();

            IDataReader iDataReader = _SqlCommand.ExecuteReader();

            while (iDataReader.Read())
            {
                _Collection.Add(ConvertDataRowToObject(iDataReader));
            }
            iDataReader.Close();
            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);

            return _Collection;

        }


        /// <summary>
        /// Rewrites the row identified by gKalaToAttributeID with the given values. The
        /// affected-row count is discarded, so the caller is not told whether a row matched.
        /// </summary>
        public static void Update(byte isMandatory , Guid gKalaToAttributeID , Guid gCompanyID , Guid gKalaID , Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);

            _SqlCommand.CommandText = "usp_KalaToAttributeUpdate";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

			_SqlCommand.Parameters.AddWithValue("@IsMandatory" , isMandatory);
			if (gKalaToAttributeID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GKalaToAttributeID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GKalaToAttributeID" , gKalaToAttributeID);
			if (gCompanyID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GCompanyID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GCompanyID" , gCompanyID);
			if (gKalaID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GKalaID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GKalaID" , gKalaID);
			if (gAttributeID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GAttributeID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GAttributeID" , gAttributeID);
            _SqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);


        }


        /// <summary>
        /// Deletes the row with the given key; Guid.Empty sends a NULL key.
        /// </summary>
        public static void Delete(Guid gKalaToAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);


            _SqlCommand.CommandText = "usp_KalaToAttributeDelete";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

			if (gKalaToAttributeID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GKalaToAttributeID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GKalaToAttributeID" , gKalaToAttributeID);

            _SqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);

        }


        /// <summary>
        /// Deletes by GKalaID rather than by row key, so one call can remove every row the
        /// procedure matches for that GKalaID.
        /// </summary>
        public static void DeleteByGKalaID(Guid gKalaID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);


            _SqlCommand.CommandText = "usp_KalaToAttributeDeleteByGKalaID";

            _SqlCommand.CommandType = CommandType.StoredProcedure;

			if (gKalaID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GKalaID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GKalaID" , gKalaID);

            _SqlCommand.ExecuteNonQuery();

            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);

        }

		public static Guid InsertUpdate(Guid Gid, byte isMandatory , Guid gCompanyID , Guid gKalaID , Guid gAttributeID, SqlConnection sqlcon = null, SqlTransaction sqlTran = null , string DatabaseName = "")
        {
            SqlCommand _SqlCommand = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);


            _SqlCommand.CommandText = "usp_KalaToAttributeInsertUpdate";
            _SqlCommand.CommandType = CommandType.StoredProcedure;
            if (Gid == default(Guid))
                _SqlCommand.Parameters.AddWithValue("@GKalaToAttributeID", System.DBNull.Value);
            else
                _SqlCommand.Parameters.AddWithValue("@GKalaToAttributeID", Gid);

            _SqlCommand.Parameters.AddWithValue("@IsMandatory" , isMandatory);
			if (gCompanyID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GCompanyID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GCompanyID" , gCompanyID);
			if (gKalaID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GKalaID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GKalaID" , gKalaID);
			if (gAttributeID == default(Guid)) 
				_SqlCommand.Parameters.AddWithValue("@GAttributeID" , System.DBNull.Value);
			else
				_SqlCommand.Parameters.AddWithValue("@GAttributeID" , gAttributeID);
            Guid id = new Guid(Convert.ToString(_SqlCommand.ExecuteScalar()));

            DorsanexConnectionManager.CloseConnection(_SqlCommand.Connection, sqlTran);

            return id;


        }
    }
}
