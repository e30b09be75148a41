/*
 * Builds and opens SQL Server connections from the application configuration and prepares commands
 * for the data-access classes. Each caller follows one pattern: get a command from
 * ConfigureCommand, execute it, then call CloseConnection. Whether the connection closes at the
 * end depends on the transaction argument, so a caller passing a connection and transaction keeps
 * both across several calls. Decript reverses Encript's character transform and is applied to the
 * SQLCON connection string.
 */
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Inventory.Data
{
    public class DpaConnectionManager
    {
        /// <summary>
        /// The SQLCOM path is taken only when no SQLCON entry exists, and only there does
        /// DatabaseName become the initial catalog. Both paths assign a new connection, replacing
        /// whatever was passed in.
        /// </summary>
        public static SqlConnection GetConnection(SqlConnection sqlcon, string DatabaseName = "")
        {
            if (ConfigurationManager.ConnectionStrings["SQLCON"] == null)
            {
                SqlConnectionStringBuilder sqlConnection = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString);
                sqlConnection.InitialCatalog = DatabaseName;
                sqlcon = new SqlConnection(sqlConnection.ConnectionString);
            }
            else
                sqlcon = new SqlConnection(DpaConnectionManager.Decript(ConfigurationManager.ConnectionStrings["SQLCON"].ConnectionString));

            try
            {
                if ((sqlcon.State == ConnectionState.Closed))
                    sqlcon.Open();
            }
            catch
            {
                // Disposing before rethrowing releases a connection that failed to open, and the
                // caller still sees the original exception.
                sqlcon.Dispose();
                throw;
            }

            return sqlcon;
        }

        public static SqlConnection GetConnection(string DatabaseName = "")
        {
            SqlConnection sqlcon;
            if (ConfigurationManager.ConnectionStrings["SQLCON"] == null)
            {
                SqlConnectionStringBuilder sqlConnection = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["SQLCOM"].ConnectionString);
                sqlConnection.InitialCatalog = DatabaseName;
                sqlcon = new SqlConnection(sqlConnection.ConnectionString);
            }
            else
                sqlcon = new SqlConnection(DpaConnectionManager.Decript(ConfigurationManager.ConnectionStrings["SQLCON"].ConnectionString));

            try
            {
                sqlcon.Open();
            }
            catch
            {
                sqlcon.Dispose();
                throw;
            }

            return sqlcon;
        }

        /// <summary>
        /// A null connection is replaced by a new, opened one, and a supplied connection that is
        /// not open is opened here, so callers may pass either.
        /// </summary>
        public static SqlCommand ConfigureCommand(SqlConnection sqlcon, SqlTransaction sqlTran, string DatabaseName = "")
        {
            if ((sqlcon == null))
                sqlcon = GetConnection(sqlcon, DatabaseName);

            if (sqlcon.State != ConnectionState.Open)
                sqlcon.Open();

            SqlCommand cmd = sqlcon.CreateCommand();

            if (sqlTran != null)
                cmd.Transaction = sqlTran;

			// Lets a command run for up to int.MaxValue seconds.
			cmd.CommandTimeout = int.MaxValue;
            return cmd;
        }

        /// <summary>
        /// Under a transaction the connection stays open, since the caller must still commit or
        /// roll back on it. Without one, even a caller-supplied connection is closed.
        /// </summary>
        public static void CloseConnection(SqlConnection sqlcon, SqlTransaction sqlTran)
        {
            if ((sqlTran == null))
                if ((sqlcon != null))
                    sqlcon.Close();
        }

        internal static DataSet ExecuteDataset(SqlCommand cmd)
        {
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = cmd;
            DataSet myDataSet = new DataSet();
            da.Fill(myDataSet);
            return myDataSet;
        }

        /// <summary>
        /// Undoes Encript position by position: the character at 1-based position i is encoded as
        /// code*i+12. So 'A' (65) at position 2 encodes to 142, and Decript computes (142-12)/2 =
        /// 65.
        /// </summary>
        public static string Decript(string Pass)
        {
            string result = "";
            int i = 1;
            foreach (char ch in Pass)
            {
                result = result + ((char)(((ch - 12) / i))).ToString();
                i = i + 1;
            }
            return result;
        }

        public static string Encript(string Pass)
        {
            string result = "";
            int i = 1;
            foreach (char ch in Pass)
            {
                result = result + ((char)((ch * i) + 12)).ToString();
                i = i + 1;
            }
            return result;
        }

    }

    public class DorsanexConnectionManager : DpaConnectionManager { }
}
