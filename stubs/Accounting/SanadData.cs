// Stand-in for the maker's accounting system (not available): the voucher (Sanad) data calls the
// inventory library makes. It stores vouchers through the accounting procedures of the same database
// (stubs/Accounting/Sanad.sql). Nira's credit check of a voucher is the accounting system's own rule, which
// the stand-in can't know: CheckCredSanad lets every voucher through.
using System;
using System.Data;
using System.Data.SqlClient;
using Inventory.Data;
using JalnovoAccModel;

namespace JalnovoAccData
{
    public static class SanadData
    {
        /// <summary>Nira's credit check of a voucher's accounts; the stand-in has no credit rules to apply and lets it through.</summary>
        public static void CheckCredSanad(SanadModel sanad, int kind, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
        }

        static object OrNull(Guid g) => g == Guid.Empty ? DBNull.Value : g;

        public static Guid Insert(SanadModel sanad, SqlConnection sqlcon = null, SqlTransaction sqlTran = null, string DatabaseName = "")
        {
            SqlCommand cmd = DpaConnectionManager.ConfigureCommand(sqlcon, sqlTran, DatabaseName);
            cmd.CommandText = "usp_SanadInsert";
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@GSanadID", OrNull(sanad.GSanadID));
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
                    cmd.Parameters.AddWithValue("@GAccID", OrNull(sanadrad.GAccID));
                    cmd.Parameters.AddWithValue("@GSubDetailID", OrNull(sanadrad.GSubDetailID));
                    cmd.Parameters.AddWithValue("@GSubDetailID5", OrNull(sanadrad.GSubDetailID5));
                    cmd.Parameters.AddWithValue("@GSubDetailID6", OrNull(sanadrad.GSubDetailID6));
                    cmd.Parameters.AddWithValue("@GSubDetailIDVAT", OrNull(sanadrad.GSubDetailIDVAT));
                    cmd.Parameters.AddWithValue("@AccKind", sanadrad.AccKind);
                    cmd.Parameters.AddWithValue("@GCurrencyTypeID", OrNull(sanadrad.GCurrencyTypeID));
                    cmd.Parameters.AddWithValue("@CurrencyPrice", sanadrad.CurrencyPrice);
                    cmd.Parameters.AddWithValue("@CurrencyRate", sanadrad.CurrencyRate);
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
