using System.Collections.Generic;

namespace androidDataAnalysis
{
    /// <summary>
    /// One raw contact. Each AddressInfo entry holds "key_contactd_address" (string) and
    /// "key_contactd_type" (tagContactAddressType).
    /// </summary>
    public class ContactChunk
    {
        public bool IsDeleted { get; set; }
        public int ContactID { get; set; }
        public string Name { get; set; }
        public List<Dictionary<string, object>> AddressInfo { get; } = new List<Dictionary<string, object>>();
    }
}
