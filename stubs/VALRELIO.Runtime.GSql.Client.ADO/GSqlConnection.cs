// Stand-in for the platform assembly VALRELIO.Runtime.GSql.Client.ADO: a connection that opens the native
// connection of the provider its connection string names and, in TRANSLATE mode, turns ":NAME" parameters
// into the native "@NAME" form.
using System;
using System.Data.Common;
using System.Text.RegularExpressions;
using Npgsql;

namespace VALRELIO.Runtime.GSql.Client.ADO
{
    public class GSqlConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string NativeConnectionString { get { return Read("NativeConnectionString"); } set { this["NativeConnectionString"] = value; } }

        public string NativeProvider { get { return Read("NativeProvider"); } set { this["NativeProvider"] = value; } }

        public string TranslateMode { get { return Read("TranslateMode"); } set { this["TranslateMode"] = value; } }

        public string NativeDBType { get { return Read("NativeDBType"); } set { this["NativeDBType"] = value; } }

        private string Read(string key)
        {
            object value;
            return TryGetValue(key, out value) ? (string)value : null;
        }
    }

    public class GSqlConnection : IDisposable
    {
        static GSqlConnection()
        {
            DbProviderFactories.RegisterFactory("Npgsql", NpgsqlFactory.Instance);
        }

        private bool _translate;

        public string ConnectionString { get; set; }

        public DbConnection NativeConnection { get; private set; }

        /// <summary>Opens the native connection; a provider that is not registered fails with its name.</summary>
        public void Open()
        {
            GSqlConnectionStringBuilder builder = new GSqlConnectionStringBuilder { ConnectionString = ConnectionString };
            NativeConnection = DbProviderFactories.GetFactory(builder.NativeProvider).CreateConnection();
            NativeConnection.ConnectionString = builder.NativeConnectionString;
            _translate = string.Equals(builder.TranslateMode, "TRANSLATE", StringComparison.OrdinalIgnoreCase);
            NativeConnection.Open();
        }

        public DbCommand CreateCommand(string sql)
        {
            DbCommand command = NativeConnection.CreateCommand();
            command.CommandText = _translate ? Translate(sql) : sql;
            return command;
        }

        /// <summary>":NAME" outside quoted text becomes "@NAME"; "::" casts stay.</summary>
        public static string Translate(string sql)
        {
            return Regex.Replace(sql, @"'[^']*'|(?<![:\w]):(\w+)", m => m.Groups[1].Success ? "@" + m.Groups[1].Value : m.Value);
        }

        public void Dispose()
        {
            if (NativeConnection != null)
            {
                NativeConnection.Dispose();
            }
        }
    }
}
