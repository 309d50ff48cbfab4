namespace Android_Data_Recovery.Managers
{
    /// <summary>
    /// One row of the User table. Every property has a column of the same name, which
    /// TypeConverter.DataTableToList needs.
    /// </summary>
    public class UserInfo
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public string RegisterTime { get; set; }
        public int Level { get; set; }
        public int LimitTime { get; set; }
        public int LimitCount { get; set; }
        public bool Effective { get; set; }
    }
}
