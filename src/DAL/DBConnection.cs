/*
 * Wraps a native connection string in a GSql connection string and keeps it in one static field,
 * which GetConnection then uses for each new connection it hands out. StudioConnectionString must
 * run before GetConnection, or GetConnection returns null.
 */
using System.Collections.Generic;
using DB = VALRELIO.Runtime.GSql.Client.ADO;


namespace VALRELIO.Services.Dictionary.DAL
{
    public class DbConnection
    {
        public static string _StudioConnectionString = null;

        /// <summary>
        /// The provider and database type default to SqlClient and SQL Server, and the translate
        /// mode is always set to "TRANSLATE".
        /// </summary>
        public static void StudioConnectionString(string connString,string sProviderName= "System.Data.SqlClient" ,string sDatabaseType= "Microsoft SQL Server")        
        {            
            DB.GSqlConnectionStringBuilder builder = new DB.GSqlConnectionStringBuilder();
            builder.NativeConnectionString = connString;
            builder.NativeProvider = sProviderName;
            builder.TranslateMode = "TRANSLATE";
            builder.NativeDBType = sDatabaseType;            
            _StudioConnectionString =builder.ToString();
        }

        public static DB.GSqlConnection GetConnection()
        {
            // Also returns null if the field was set to an empty string.
            if (string.IsNullOrEmpty(_StudioConnectionString))
            {
                return null;
            }
            DB.GSqlConnection conn = new DB.GSqlConnection();
            conn.ConnectionString = _StudioConnectionString;
            return conn;
        }
    }
}
