namespace androidDataAnalysis
{
    /// <summary>
    /// One WhatsApp message. KeyRemoteJid is the chat ("number@s.whatsapp.net", or a group id),
    /// Number its part before '@', Timestamp in milliseconds since 1970 as the database stores it.
    /// </summary>
    public class WhatsappChunk
    {
        public string KeyRemoteJid { get; set; }
        public string Number { get; set; }
        public bool FromMe { get; set; }
        public string Text { get; set; }
        public long Timestamp { get; set; }
        public bool IsDeleted { get; set; }
    }
}
