/*
 * Plain data holder for one attribute of a category: its ID, name, translated names, nature and
 * optional unit ID.
 */
using System.Collections.Generic; 

namespace RFCommon
{
    public class CategoryAttribute
    {
        public int ID { get; set; }

        public string AttributeName { get; set; }

        public List<TetrFramework.XMLLangString> AttributeNameXML { get; set; }
         
        public AttributeNature AttributeNature { get; set; }

        public byte? IDUnit { get; set; }
         
    }
}
