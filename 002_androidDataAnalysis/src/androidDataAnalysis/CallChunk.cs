namespace androidDataAnalysis
{
    /// <summary>
    /// One call log row; DateTime is in seconds since 1970, Type is the log's call type
    /// (1 incoming, 2 outgoing, 3 missed on Android) and Duration is in seconds.
    /// </summary>
    public class CallChunk
    {
        public string Name { get; set; }
        public string Number { get; set; }
        public long DateTime { get; set; }
        public int Type { get; set; }
        public long Duration { get; set; }
        public bool IsDeleted { get; set; }
    }
}
