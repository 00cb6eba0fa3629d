/*
 * Carries a tag string together with an object's name, inventory id and a busy flag, as plain
 * properties.
 */
namespace RFCommon
{
    public class TagAndObjectData
    {
        public string TagString
        {
            get; set;
        }

        public bool NotBusy
        {
            get; set;
        }

        public string ObjectName
        {
            get; set;
        }

        public string InventoryID
        {
            get; set;
        }
    }
}
