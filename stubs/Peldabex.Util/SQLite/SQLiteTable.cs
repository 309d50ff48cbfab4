// Stand-in for the maker's utility library: the table description that SQLiteHelper.CreateTable
// turns into CREATE TABLE.
using System.Collections.Generic;

namespace Peldabex.Util.SQLite
{
    public enum ColType
    {
        /// <summary>No declared type (any value).</summary>
        UnknownType,
        Integer,
        Boolean
    }

    public class SQLiteColumn
    {
        public SQLiteColumn(string columnName, ColType colDataType, bool primaryKey = false, bool autoIncrement = false, bool notNull = false, string defaultValue = "")
        {
            ColumnName = columnName;
            ColDataType = colDataType;
            PrimaryKey = primaryKey;
            AutoIncrement = autoIncrement;
            NotNull = notNull;
            DefaultValue = defaultValue;
        }

        public string ColumnName { get; set; }
        public ColType ColDataType { get; set; }
        public bool PrimaryKey { get; set; }
        public bool AutoIncrement { get; set; }
        public bool NotNull { get; set; }
        /// <summary>Null or empty: no DEFAULT clause.</summary>
        public string DefaultValue { get; set; }
    }

    public class SQLiteTable
    {
        public SQLiteTable()
        {
            Columns = new List<SQLiteColumn>();
        }

        public string TableName { get; set; }
        public List<SQLiteColumn> Columns { get; private set; }
    }
}
