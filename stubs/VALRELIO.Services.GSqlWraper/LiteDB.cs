// Stand-in for the platform assembly VALRELIO.Services.GSqlWraper: runs statements through a GSqlConnection,
// by default one to the platform's database named by the environment variable VALRELIO_DB (PostgreSQL).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using VALRELIO.Runtime.GSql.Client.ADO;

namespace VALRELIO.Services.GSqlWraper
{
    public delegate void RecordMapper<T>(IDataReader dr, T info);

    public interface IParameterSet
    {
        void AddWithValue(string name, DbType dbType, object value);

        void AddWithValue(string name, object value);
    }

    public static class LiteDB
    {
        public static int ExecuteNonQuery(string sql, Action<IParameterSet> setParameters = null, GSqlConnection conn = null)
        {
            return Run(sql, setParameters, conn, command => command.ExecuteNonQuery());
        }

        public static T ExecuteScalar<T>(string sql, Action<IParameterSet> setParameters = null, GSqlConnection conn = null)
        {
            return Run(sql, setParameters, conn, command => ConvertValue<T>(command.ExecuteScalar()));
        }

        /// <summary>The first row, or null when there is none.</summary>
        public static T ExecuteAndGetInstance<T>(string sql, RecordMapper<T> mapper, Action<IParameterSet> setParameters = null, GSqlConnection conn = null) where T : class, new()
        {
            List<T> rows = Read(sql, mapper, setParameters, conn, 1);
            return rows.Count > 0 ? rows[0] : null;
        }

        public static List<T> ExecuteAndGetInstanceList<T>(string sql, RecordMapper<T> mapper, Action<IParameterSet> setParameters = null, GSqlConnection conn = null) where T : new()
        {
            return Read(sql, mapper, setParameters, conn, int.MaxValue);
        }

        /// <summary>A database NULL gives the type's default.</summary>
        public static T Get<T>(this IDataReader dr, string name)
        {
            return ConvertValue<T>(dr[name]);
        }

        private static T ConvertValue<T>(object value)
        {
            return value == null || value is DBNull ? default(T) : (T)Convert.ChangeType(value, typeof(T));
        }

        private static List<T> Read<T>(string sql, RecordMapper<T> mapper, Action<IParameterSet> setParameters, GSqlConnection conn, int maxRows) where T : new()
        {
            return Run(sql, setParameters, conn, command =>
            {
                List<T> rows = new List<T>();
                using (DbDataReader dr = command.ExecuteReader())
                {
                    while (rows.Count < maxRows && dr.Read())
                    {
                        T info = new T();
                        mapper(dr, info);
                        rows.Add(info);
                    }
                }
                return rows;
            });
        }

        private static TResult Run<TResult>(string sql, Action<IParameterSet> setParameters, GSqlConnection conn, Func<DbCommand, TResult> work)
        {
            using (GSqlConnection connection = conn ?? DefaultConnection())
            {
                connection.Open();
                using (DbCommand command = connection.CreateCommand(sql))
                {
                    if (setParameters != null)
                    {
                        setParameters(new ParameterSet(command));
                    }
                    return work(command);
                }
            }
        }

        private static GSqlConnection DefaultConnection()
        {
            GSqlConnectionStringBuilder builder = new GSqlConnectionStringBuilder();
            builder.NativeConnectionString = Environment.GetEnvironmentVariable("VALRELIO_DB");
            builder.NativeProvider = "Npgsql";
            builder.TranslateMode = "TRANSLATE";
            builder.NativeDBType = "PostgreSQL";
            return new GSqlConnection { ConnectionString = builder.ToString() };
        }

        /// <summary>Names are taken with or without their ':'; null is sent as DBNull.</summary>
        private class ParameterSet : IParameterSet
        {
            private readonly DbCommand _command;

            public ParameterSet(DbCommand command)
            {
                _command = command;
            }

            public void AddWithValue(string name, DbType dbType, object value)
            {
                Add(name, value).DbType = dbType;
            }

            public void AddWithValue(string name, object value)
            {
                Add(name, value);
            }

            private DbParameter Add(string name, object value)
            {
                DbParameter parameter = _command.CreateParameter();
                parameter.ParameterName = name.TrimStart(':');
                parameter.Value = value ?? DBNull.Value;
                _command.Parameters.Add(parameter);
                return parameter;
            }
        }
    }

    /// <summary>Draws numbers from the row of VALRELIO_SEQUENCE named after a table.</summary>
    public class SequenceGenerator
    {
        public static readonly SequenceGenerator Default = new SequenceGenerator();

        public long GetNextSequence(string name)
        {
            return LiteDB.ExecuteScalar<long>("UPDATE VALRELIO_SEQUENCE SET VALUE=VALUE+1 WHERE NAME=:NAME RETURNING VALUE",
                p => p.AddWithValue("NAME", DbType.String, name));
        }
    }
}
