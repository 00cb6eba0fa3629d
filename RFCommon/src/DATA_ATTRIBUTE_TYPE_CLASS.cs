/*
 * Describes one attribute type: the ID that DATA_ATTRIBUTE_CLASS.AttributeType matches, its names,
 * and two Visibility settings.
 */
using System.Windows;

namespace RFCommon
{
    public class DATA_ATTRIBUTE_TYPE_CLASS
    {

        public byte ID { get; set; }
        public string AttributeTypeName { get; set; }
        public Visibility HasPossibleValue { get; set; }
        public Visibility HasSuffix { get; set; }

        public string ShortName { get; set; }
    }
}
