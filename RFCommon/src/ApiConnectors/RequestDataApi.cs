/*
 * Declares an internal class that has no members.
 */
namespace RFCommon.ApiConnectors
{
    internal class RequestDataApi
    {
    }
}
