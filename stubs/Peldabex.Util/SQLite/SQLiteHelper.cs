// Stand-in for the maker's utility library: runs queries through a command whose connection the
// caller has opened.
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Text;

namespace Peldabex.Util.SQLite
{
    public class SQLiteHelper
    {
        private readonly SQLiteCommand command;

        public SQLiteHelper(SQLiteCommand command)
        {
            this.command = command;
        }

        public DataTable Select(string sql)
        {
            command.CommandText = sql;
            command.Parameters.Clear();
            DataTable table = new DataTable();
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
            {
                adapter.Fill(table);
            }
            return table;
        }

        /// <summary>
        /// INSERT of one row; the values go in as parameters.
        /// </summary>
        public void Insert(string tableName, Dictionary<string, object> values)
        {
            StringBuilder columns = new StringBuilder();
            StringBuilder names = new StringBuilder();
            command.Parameters.Clear();
            int i = 0;
            foreach (KeyValuePair<string, object> pair in values)
            {
                if (i > 0)
                {
                    columns.Append(", ");
                    names.Append(", ");
                }
                string parameter = "@p" + i;
                columns.Append(Quote(pair.Key));
                names.Append(parameter);
                command.Parameters.AddWithValue(parameter, pair.Value);
                i++;
            }
            command.CommandText = "INSERT INTO " + Quote(tableName) + " (" + columns + ") VALUES (" + names + ")";
            command.ExecuteNonQuery();
            command.Parameters.Clear();
        }

        /// <summary>
        /// CREATE TABLE from the columns: name, type (none for UnknownType), PRIMARY KEY,
        /// AUTOINCREMENT, NOT NULL, DEFAULT.
        /// </summary>
        public void CreateTable(SQLiteTable table)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("CREATE TABLE ").Append(Quote(table.TableName)).Append(" (");
            for (int i = 0; i < table.Columns.Count; i++)
            {
                SQLiteColumn column = table.Columns[i];
                if (i > 0)
                {
                    sql.Append(", ");
                }
                sql.Append(Quote(column.ColumnName));
                if (column.ColDataType == ColType.Integer)
                {
                    sql.Append(" INTEGER");
                }
                else if (column.ColDataType == ColType.Boolean)
                {
                    sql.Append(" BOOLEAN");
                }
                if (column.PrimaryKey)
                {
                    sql.Append(" PRIMARY KEY");
                    if (column.AutoIncrement)
                    {
                        sql.Append(" AUTOINCREMENT");
                    }
                }
                if (column.NotNull)
                {
                    sql.Append(" NOT NULL");
                }
                if (!string.IsNullOrEmpty(column.DefaultValue))
                {
                    // DDL takes no parameters: the value is written as a quoted literal.
                    sql.Append(" DEFAULT '").Append(column.DefaultValue.Replace("'", "''")).Append("'");
                }
            }
            sql.Append(")");
            command.CommandText = sql.ToString();
            command.Parameters.Clear();
            command.ExecuteNonQuery();
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
