/*
 * Reads quality result types from the QualityResultType table with inline SQL and maps each row to
 * a QualityModel, either one by code or all of them ordered by code. Both queries dispose their
 * reader with using and release the connection in a finally block, so it is handed back even when
 * the query or the mapping throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections.Generic;
using Inventory.Entity;
using DORSANEX.CommonLibrary;

namespace Inventory.Data
{
    /// <summary>
    /// Summary description for QualityResultTypeDAL.
    /// </summary>
    public sealed class QualityResultTypeDAL
    {
        #region Condider Object

        /// <summary>
        /// Converts From DataRow To QualityTypeModel
        /// </summary>
        /// <param name="iDataReader"></param>
        /// <returns>QualityTypeModel</returns>
        private static QualityModel ConvertDataRowToObject(IDataReader iDataReader)
        {
            // QualityResultCode and isSystem are parsed from their text form, so a NULL in either
            // column throws. A bit column's text is "True" or "False", which bool.Parse accepts.
            QualityModel holder = new QualityModel();
            holder.QualityCode = int.Parse(iDataReader["QualityResultCode"].ToString());
            holder.QualityDesc = iDataReader["QualityResultTitle"].ToString();
            holder.isSystem = bool.Parse(iDataReader["isSystem"].ToString());
            return holder;
        }
        #endregion

        #region Select


       /// <summary>
       /// Returns null when no row has the given code; if several rows match, only the first is
       /// mapped.
       /// </summary>
       public static QualityModel Select(int code, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            #region SqlString

            string sqlStr = @"SELECT * FROM QualityResultType WHERE QualityResultCode = @QualityResultCode";

            #endregion

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlStr;
            cmd.Parameters.AddWithValue("@QualityResultCode", code);

            QualityModel holder = null;
            try
            {
                using (IDataReader idr = cmd.ExecuteReader())
                {
                    if (idr.Read())
                    {
                        holder = ConvertDataRowToObject(idr);
                    }
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return holder;
        }

        public static List<QualityModel> SelectAll(SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            #region SqlString

            // ORDER BY returns the list ascending by code; a table with no rows yields an empty
            // list.
            string sqlStr = "SELECT * FROM QualityResultType ORDER BY QualityResultCode ";

            #endregion

            SqlCommand cmd = DorsanexConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = sqlStr;
            cmd.CommandType = CommandType.Text;

            List<QualityModel> holder = new List<QualityModel>();
            try
            {
                using (IDataReader idr = cmd.ExecuteReader())
                {
                    while (idr.Read())
                    {
                        holder.Add(ConvertDataRowToObject(idr));
                    }
                }
            }
            finally
            {
                DorsanexConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            }

            return holder;
        }

        #endregion
    }
}
