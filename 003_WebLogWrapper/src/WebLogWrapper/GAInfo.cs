namespace WebLogWrapper
{
    /// <summary>
    /// One queued usage event, holding the values GAReport was given.
    /// </summary>
    public class GAInfo
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string Category { get; set; }

        public string Action { get; set; }

        public string Lable { get; set; }

        public string Dimension { get; set; }
    }
}
