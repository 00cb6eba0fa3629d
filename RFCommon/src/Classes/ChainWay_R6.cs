
/*
 * Declares a public class with no members.
 */
namespace RFCommon.Classes
{
    public class ChainWay_R6
    {
    }
}
