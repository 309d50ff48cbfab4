/*
 * Keeps the registration record in a SQLite file beside the executable. The private constructor
 * creates the file and its User table when the file is missing, then loads all rows. The current
 * user is the first row whose effective flag is set. SetCurrentUserInfo changes only the in-memory
 * record; AddUser inserts a row, and SetUserEffective writes the current record back through
 * UpdateUser. The SQL statements run inside catch-all blocks, so their failures are not reported
 * to callers. TypeConverter maps query rows to objects by matching property names to column names.
 */
using Android_Data_Recovery.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.IO;
using Peldabex.Util.SQLite;
using Peldabex.Util;
using Microsoft.Win32;

namespace Android_Data_Recovery.Managers
{
    /// <summary>
    /// 用户管理，负责保存，加载，检查用户注册信息
    /// </summary>
    public class UserManager
    {
        private static UserManager instance;

        private static readonly object _lock = new object();
        /// <summary>
        /// Resolved from the application base directory, so the database follows the install
        /// folder, not the working directory.
        /// </summary>
        string register_db = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AndroidDataRecoveryReg.db");
      
        /// <summary>
        /// Replaced on every GetCurrentUserInfo call and used there to find the effective user.
        /// </summary>
        List<UserInfo> userInfos = new List<UserInfo>();
        
        /// <summary>
        /// Starts as an empty record. GetCurrentUserInfo sets it to null when no row is effective,
        /// so readers must check for null, as IsCurrentUserEffective does.
        /// </summary>
        UserInfo currentUserInfo = new UserInfo();
        /// <summary>
        /// 当前用户只读属性。
        /// </summary>
        public UserInfo CurrentUserInfo
        {
            get
            {
                return currentUserInfo;
            }
        }



        private UserManager()
        {
            
            //如果不存在数据库文件则创建
            if (!File.Exists(register_db))
            {
                
                // The table is created only together with a new file. A file that exists without a
                // User table is left as it is, and the later select fails silently.
                SQLiteConnection.CreateFile(register_db);

                using (SQLiteConnection connection = new SQLiteConnection("Data Source = " + register_db))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        connection.Open();

                        command.Connection = connection;
                        SQLiteHelper helper = new SQLiteHelper(command);
                        try
                        {
                            SQLiteTable dataTable = new SQLiteTable();
                            dataTable.TableName = "User";

                            // AddUser and UpdateUser write every column here except userID and
                            // result.
                            dataTable.Columns.Add(new SQLiteColumn("userID", ColType.Integer, true, false, true, ""));
                            dataTable.Columns.Add(new SQLiteColumn("name", ColType.UnknownType));
                            dataTable.Columns.Add(new SQLiteColumn("code", ColType.UnknownType));
                            dataTable.Columns.Add(new SQLiteColumn("level", ColType.Integer));
                            dataTable.Columns.Add(new SQLiteColumn("registerTime", ColType.UnknownType));
                            dataTable.Columns.Add(new SQLiteColumn("effective", ColType.Boolean));
                            dataTable.Columns.Add(new SQLiteColumn("limitTime", ColType.Integer));
                            dataTable.Columns.Add(new SQLiteColumn("result", ColType.Integer));
                            dataTable.Columns.Add(new SQLiteColumn("limitCount", ColType.Integer));

                            // An error while creating the table is swallowed, leaving the newly
                            // created database file without the User table.
                            helper.CreateTable(dataTable);
                        }
                        catch
                        {

                        }
                        connection.Close();

                    }
                }
            }
            // Loading the stored record is the last constructor step, so the first GetInstance
            // already has CurrentUserInfo filled.
            GetCurrentUserInfo();
        }

        /// <summary>
        /// 得到单例
        /// </summary>
        /// <returns></returns>
        public static UserManager GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null)
                    {
                        instance = new UserManager();
                    }
                }
            }
            return instance;
        }


        

        /// <summary>
        /// 从数据库加载注册信息,并得到当前用户信息
        /// </summary>
        /// <returns></returns>
        public UserInfo GetCurrentUserInfo()
        {

            using (SQLiteConnection connection = new SQLiteConnection("Data Source = " + register_db))
            {
                using (SQLiteCommand command = new SQLiteCommand())
                {
                    connection.Open();

                    command.Connection = connection;
                    SQLiteHelper helper = new SQLiteHelper(command);
                    try
                    {
                        // If DataTableToList returns null because a column is missing,
                        // FirstOrDefault throws and the catch swallows it. In that case
                        // currentUserInfo keeps its previous value.
                        DataTable dt = helper.Select("SELECT * FROM User");
                        userInfos = dt.DataTableToList<UserInfo>();
                        // Only the first effective row counts; later effective rows are ignored.
                        currentUserInfo = userInfos.FirstOrDefault(p => p.Effective);
                    }
                    catch
                    {

                    }
                    connection.Close();

                }
            }
            return CurrentUserInfo;
        }


        /// <summary>
        /// 检查用户是否有效
        /// </summary>
        /// <returns></returns>
        public bool IsCurrentUserEffective()
        {

            // Returns false when no effective user was found, including when the current record is
            // null.
            if (CurrentUserInfo != null && CurrentUserInfo.Effective)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// 设置当前用户信息
        /// </summary>
        /// <param name="name"></param>
        /// <param name="code"></param>
        /// <param name="effective"></param>
        /// <param name="userLevel"></param>
        /// <param name="limitCount"></param>
        /// <param name="registerTime"></param>
        /// <param name="limitTime"></param>
        public void SetCurrentUserInfo(string name, string code, bool effective,int userLevel,int limitCount,string registerTime,int limitTime)
        {
            // A new object replaces the old one, and nothing is written to the database.
            // SetUserEffective or UpdateUser must be called to store it.
            currentUserInfo = new UserInfo();
            currentUserInfo.Code = code;
            currentUserInfo.Effective = effective;
            currentUserInfo.Level = userLevel;
            currentUserInfo.LimitCount = limitCount;
            currentUserInfo.Name = name;
            currentUserInfo.RegisterTime = registerTime;
            currentUserInfo.LimitTime = limitTime;
        }


        public void SetUserEffective(bool isEffective)
        {
            // Requires a current record, which is null after a load that found no effective row.
            // The flag is changed in memory first, then written together with the rest of the
            // record.
            currentUserInfo.Effective = isEffective;
            UpdateUser(currentUserInfo);
        }

        /// <summary>
        /// 向数据库中增加用户
        /// </summary>
        /// <param name="info"></param>
        public void AddUser(UserInfo info)
        {
            using (SQLiteConnection connection = new SQLiteConnection("Data Source = " + register_db))
            {
                using (SQLiteCommand command = new SQLiteCommand())
                {
                    connection.Open();

                    command.Connection = connection;
                    SQLiteHelper helper = new SQLiteHelper(command);
                    try
                    {
                        // Keys are the column names; userID and result are not supplied.
                        var items = new Dictionary<string, Object>();
                        items.Add("name", info.Name);
                        items.Add("code", info.Code);
                        items.Add("level", info.Level);
                        items.Add("registerTime", info.RegisterTime);
                        items.Add("effective", info.Effective);
                        items.Add("limitTime", info.LimitTime);
                        items.Add("limitCount", info.LimitCount);
                        // Insert failures are swallowed, so the caller cannot tell whether the row
                        // was stored.
                        helper.Insert("User", items);
                    }
                    catch
                    {

                    }
                    connection.Close();

                }
            }
        }

        /// <summary>
        /// 更新用户
        /// </summary>
        public void UpdateUser(UserInfo info)
        {
            using (SQLiteConnection connection = new SQLiteConnection("Data Source = " + register_db))
            {
                using (SQLiteCommand command = new SQLiteCommand())
                {
                    connection.Open();

                    command.Connection = connection;
                    SQLiteHelper helper = new SQLiteHelper(command);
                    try
                    {
                        StringBuilder sql = new StringBuilder();
                        // The statement has no WHERE clause, so every row in User receives these
                        // values.
                        sql.Append("UPDATE User SET ");
                        sql.Append("name = @name,");
                        sql.Append("code = @code,");
                        sql.Append("level = @level,");
                        sql.Append("registerTime = @registerTime,");
                        sql.Append("effective = @effective,");
                        sql.Append("limitTime = @limitTime,");
                        sql.Append("limitCount = @limitCount");
                        command.CommandText = sql.ToString();
                        // Values are bound as parameters rather than concatenated, so names and
                        // codes that contain quotes are stored exactly as given.
                        command.Parameters.AddWithValue("@name", info.Name);
                        command.Parameters.AddWithValue("@code", info.Code);
                        command.Parameters.AddWithValue("@level", info.Level);
                        command.Parameters.AddWithValue("@registerTime", info.RegisterTime);
                        command.Parameters.AddWithValue("@effective", info.Effective);
                        command.Parameters.AddWithValue("@limitTime", info.LimitTime);
                        command.Parameters.AddWithValue("@limitCount", info.LimitCount);
                        command.ExecuteNonQuery();
                       
                    }
                    catch
                    {

                    }
                    connection.Close();

                }
            }
        }
    }


    /// <summary>
    /// 扩展表格
    /// </summary>
    public static class TypeConverter
    {
        /// <summary>
        /// DataTable 转换为List 集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="table">DataTable</param>
        /// <returns>List泛型集合</returns>                
        public static List<T> DataTableToList<T>(this DataTable table) where T : class, new()
        {
            // Returns null, not an empty list, if anything outside the per-property conversion
            // fails, such as a property with no column of the same name.
            try
            {
                // This throwaway instance only supplies the runtime type used to look up each
                // property.
                T t = Activator.CreateInstance<T>();
                System.Type type = t.GetType();

                List<T> list = new List<T>();

                //遍历DataTable中所有的数据行  
                foreach (DataRow row in table.Rows)
                {

                    //复制该行对应实体  
                    T t2 = Activator.CreateInstance<T>();
                    //创建该实体对应的属性列表  
                    System.Reflection.PropertyInfo[] properties = t2.GetType().GetProperties();
                    // Each public property reads the column with the same name. DataTable falls
                    // back to a case-insensitive match, so property Name reads column name. A
                    // missing column throws outside the inner try and ends the whole conversion.
                    foreach (var pi in properties)
                    {
                        //得到数据表中在实体中对应的属性  
                        System.Reflection.PropertyInfo info = type.GetProperty(pi.Name);
                        //将数据表实体复制给数据表中  
                        object value = row[pi.Name];

                        //获取指定Type对象表示的类型的基础类型。如果type为空将执行else方法 

                        Type t_defaultType = Nullable.GetUnderlyingType(info.PropertyType) ?? info.PropertyType;
                        try
                        {
                            //如果对象为null或者System.DBNull.Value，表示数据表中没有该列数据，会将结构体的默认值赋予给结构体  
                            object safeValue;

                            // Null or DBNull becomes null; anything else is converted to the
                            // property's type, with Nullable unwrapped. For example, a stored
                            // integer 5 read as a long converts to 5 for an int property, while
                            // the text abc for an int property throws and is skipped.
                            safeValue = (value != null && !DBNull.Value.Equals(value)) ? Convert.ChangeType(value, t_defaultType) : null;

                            info.SetValue(t2, safeValue, null);
                        }
                        catch (Exception)
                        {
                            // A failed conversion or assignment skips only that property, which
                            // keeps its default value.
                            continue;
                        }
                    }
                    //添加到对应的实体列表中  
                    list.Add(t2);
                }
                return list;
            }
            catch
            {
                return null;
            }
        }

    }
}
