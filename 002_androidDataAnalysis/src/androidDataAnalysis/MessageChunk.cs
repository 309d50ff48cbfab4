namespace androidDataAnalysis
{
    /// <summary>
    /// One SMS; DateTime is in seconds since 1970, Flags is sms.type (1 received, 2 sent on
    /// Android) and ContactName is the name of the contact having the address, or null.
    /// </summary>
    public class MessageChunk
    {
        public long ID { get; set; }
        public long ThreadID { get; set; }
        public string Address { get; set; }
        public long DateTime { get; set; }
        public int Flags { get; set; }
        public string Text { get; set; }
        public string ContactName { get; set; }
        public bool IsDeleted { get; set; }
    }
}
