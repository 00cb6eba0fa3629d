/*
 * Plain bag of request values, with auto-properties and no serialization attributes or checks.
 */
namespace RFCommon
{
    public class CSLRequest
    {
        public string IP { get; set; }
        public string command { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string session_id { get; set; }
        public int level { get; set; }
    }
}
