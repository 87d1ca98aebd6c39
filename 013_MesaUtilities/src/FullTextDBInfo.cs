/*
 * Holds the name of a full-text search table, its database and the current database name.
 */
namespace MesaUtilities
{
    public class FullTextDBInfo
    {
        public string FTS_DatabaseName { get; set; }

        public string CUR_DatabaseName { get; set; }

        public string FTS_TableName { get; set; }

        public string FTS_TableNameFull
        {
            get
            {
                // For example, "FtsDb" and "Docs" give "FtsDb.dbo.Docs"; a null part becomes empty
                // text.
                return FTS_DatabaseName + ".dbo." + FTS_TableName;
            }
        }

        public FullTextDBInfo(string databaseName, string currentdatabasename, string tableName)
        {
            this.FTS_DatabaseName = databaseName;
            this.CUR_DatabaseName = currentdatabasename;
            this.FTS_TableName = tableName;
        }
    }
}
