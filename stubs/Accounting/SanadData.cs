// Stand-in for the maker's accounting system (not available): the voucher (Sanad) data calls the
// inventory library makes. It stores vouchers through the accounting procedures of the same database.
using System;
using System.Data;
using System.Data.SqlClient;
using Inventory.Data;
using JalnovoAccModel;

namespace JalnovoAccData
{
    public static class SanadData
    {
        /// <summary>Nira's credit check of a voucher's accounts; the stand-in has no credit rules to apply.</summary>
        public static void CheckCredSanad(SanadModel sanad, int kind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            throw new NotSupportedException("The accounting system's credit check is not part of this stand-in.");
        }

        public static Guid Insert(SanadModel sanad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SanadInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@SanadDate", sanad.SanadDate);
            cmd.Parameters.AddWithValue("@SanadDesc", sanad.SanadDesc);
            cmd.Parameters.AddWithValue("@OperKind", sanad.OperKind);
            cmd.Parameters.AddWithValue("@GOperID", sanad.GOperID);
            cmd.Parameters.AddWithValue("@FinancialYear", sanad.FinancialYear);
            Guid gSanadID = new Guid(Convert.ToString(cmd.ExecuteScalar()));
            if (sanad.lstSanadrad != null)
                foreach (SanadradModel sanadrad in sanad.lstSanadrad)
                {
                    cmd.Parameters.Clear();
                    cmd.CommandText = "usp_SanadradInsert";
                    cmd.Parameters.AddWithValue("@GSanadID", gSanadID);
                    cmd.Parameters.AddWithValue("@GAccID", sanadrad.GAccID);
                    cmd.Parameters.AddWithValue("@GSubDetailID", sanadrad.GSubDetailID);
                    cmd.Parameters.AddWithValue("@Debit", sanadrad.Debit);
                    cmd.Parameters.AddWithValue("@Credit", sanadrad.Credit);
                    cmd.Parameters.AddWithValue("@Description", (object)sanadrad.Description ?? "");
                    cmd.ExecuteNonQuery();
                }
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
            return gSanadID;
        }

        public static void Delete(Guid gSanadID, Guid gUCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SanadDelete";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GSanadID", gSanadID);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }

        public static void DeleteByGOperId(Guid gOperID, byte operKind, Guid gUCode, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SanadDeleteByGOperID";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GOperID", gOperID);
            cmd.Parameters.AddWithValue("@OperKind", operKind);
            cmd.ExecuteNonQuery();
            DpaConnectionManager.CloseConnection(cmd.Connection, sqlTran);
        }
    }
}
