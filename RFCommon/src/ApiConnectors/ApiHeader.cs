/*
 * Holds the key and value of one HTTP request header, as built by AuthRequestEnvelope.GetHeaders.
 */
namespace RFCommon.ApiConnectors
{
    public class ApiHeader
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
