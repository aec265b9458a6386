// Stand-in for the platform assembly VALRELIO.Services.Lang: the user's language and the language resource
// strings kept in table T_LANG_RESSTRING of the platform's database.
using System.Data;
using VALRELIO.Services.GSqlWraper;

namespace VALRELIO.Services.Lang
{
    public static class LangContext
    {
        /// <summary>zh-CN.</summary>
        public const int SystemWorkLanguageID = 2052;

        public static int CurrentUserPreferenceLanguageID { get; private set; } = SystemWorkLanguageID;

        public static void SetCurrentUserPreferenceLanguageID(int langId)
        {
            CurrentUserPreferenceLanguageID = langId;
        }
    }

    public interface IDbResourceStringInfo
    {
        string LangResDomainID { get; set; }
        string StringID { get; set; }
        int LangID { get; set; }
        string ResValue { get; set; }
        string ResDesc { get; set; }
    }

    public static class LangFactory
    {
        public static IDbResourceStringInfo GetEmptyResourceStringInfo()
        {
            return new DbResourceStringInfo();
        }

        public static DbResourceManager GetDbResourceManager()
        {
            return new DbResourceManager();
        }

        private class DbResourceStringInfo : IDbResourceStringInfo
        {
            public string LangResDomainID { get; set; }
            public string StringID { get; set; }
            public int LangID { get; set; }
            public string ResValue { get; set; }
            public string ResDesc { get; set; }
        }

        public class DbResourceManager
        {
            /// <summary>The text it is created with is also kept as the string's default.</summary>
            public bool Insert(IDbResourceStringInfo info)
            {
                return LiteDB.ExecuteNonQuery("INSERT INTO T_LANG_RESSTRING (F_RESDOMAIN_ID,F_STRINGID,F_LANG_ID,F_VALUE,F_DESC,F_DEFAULT_VAULE,F_DEFAULT_DESC)" +
                    " VALUES (:DOMAIN,:STRINGID,:LANG,:VALUE,:DESC,:DEFAULT_VALUE,:DEFAULT_DESC)", p =>
                    {
                        AddKey(p, info.LangResDomainID, info.StringID, info.LangID);
                        p.AddWithValue("VALUE", DbType.String, info.ResValue);
                        p.AddWithValue("DESC", DbType.String, info.ResDesc);
                        p.AddWithValue("DEFAULT_VALUE", DbType.String, info.ResValue);
                        p.AddWithValue("DEFAULT_DESC", DbType.String, info.ResDesc);
                    }) > 0;
            }

            public bool Update(IDbResourceStringInfo info)
            {
                return LiteDB.ExecuteNonQuery("UPDATE T_LANG_RESSTRING SET F_VALUE=:VALUE,F_DESC=:DESC" +
                    " WHERE F_RESDOMAIN_ID=:DOMAIN AND F_STRINGID=:STRINGID AND F_LANG_ID=:LANG", p =>
                    {
                        AddKey(p, info.LangResDomainID, info.StringID, info.LangID);
                        p.AddWithValue("VALUE", DbType.String, info.ResValue);
                        p.AddWithValue("DESC", DbType.String, info.ResDesc);
                    }) > 0;
            }

            /// <summary>The string in one language, or null when there is none.</summary>
            public IDbResourceStringInfo GetResourceString(string domainId, string stringId, int langId)
            {
                return LiteDB.ExecuteAndGetInstance<DbResourceStringInfo>("SELECT F_VALUE,F_DESC FROM T_LANG_RESSTRING" +
                    " WHERE F_RESDOMAIN_ID=:DOMAIN AND F_STRINGID=:STRINGID AND F_LANG_ID=:LANG", (dr, info) =>
                    {
                        info.LangResDomainID = domainId;
                        info.StringID = stringId;
                        info.LangID = langId;
                        info.ResValue = dr.Get<string>("F_VALUE");
                        info.ResDesc = dr.Get<string>("F_DESC");
                    }, p => AddKey(p, domainId, stringId, langId));
            }

            private static void AddKey(IParameterSet p, string domainId, string stringId, int langId)
            {
                p.AddWithValue("DOMAIN", DbType.String, domainId);
                p.AddWithValue("STRINGID", DbType.String, stringId);
                p.AddWithValue("LANG", DbType.String, langId.ToString());
            }
        }
    }
}
