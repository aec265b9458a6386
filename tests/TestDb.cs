/*
 * Creates test rows in the database named by the VALRELIO_DB connection string. Dictionaries and
 * aliases go through the library's own Bll.Dictionary calls. Rows the library only reads are
 * written as raw SQL over a new Npgsql connection on each Execute call.
 */
using System;
using Npgsql;

namespace VALRELIO.Services.Dictionary.Tests
{
    /// <summary>Fresh dictionaries and the rows that the library only reads, in the database of VALRELIO_DB.</summary>
    internal static class TestDb
    {
        public static string NewDictionary(string moduleCode = "MODULE", string name = "颜色", string desc = "颜色字典")
        {
            string guid = Guid.NewGuid().ToString();
            // A failed registration throws, so a broken setup stops the test here instead of
            // surfacing as a later assertion.
            if (!Bll.Dictionary.RegistDictionary(guid, moduleCode, name, desc))
            {
                throw new InvalidOperationException("RegistDictionary failed");
            }
            return guid;
        }

        /// <summary>Gives the dictionary an alias, its own unless one is given, through Bll.Dictionary.Update.</summary>
        public static string SetAlias(string guid, string alias = null)
        {
            VALRELIO.Runtime.Ioc.Dictionary.Model.DictionaryInfo info = Bll.Dictionary.GetSingleDictionaryInfoByGuid(guid);
            // Without an alias argument, the guid makes it unique: guid "abc" gives "alias-abc".
            info.DictAliasCode = alias ?? "alias-" + guid;
            if (!Bll.Dictionary.Update(info))
            {
                throw new InvalidOperationException("Update failed");
            }
            return info.DictAliasCode;
        }

        public static int NewId()
        {
            // Gives 1 to int.MaxValue minus 1, so it never returns 0, the parent id that marks a
            // top-level module row.
            return Random.Shared.Next(1, int.MaxValue);
        }

        /// <summary>Runs one statement with the values as $1, $2, ...</summary>
        public static void Execute(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(Environment.GetEnvironmentVariable("VALRELIO_DB")))
            {
                connection.Open();
                using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
                {
                    foreach (object value in values)
                    {
                        // The parameters have no names, so Npgsql binds them by position: the
                        // first value to $1, the second to $2, and so on.
                        command.Parameters.Add(new NpgsqlParameter { Value = value });
                    }
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
