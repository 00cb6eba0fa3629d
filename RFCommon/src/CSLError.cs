/*
 * Carries an error reply read from XML: XmlSerializer copies the code, msg, alreadyLoginIP and
 * alreadyLoginUser attributes into the backing fields through the properties. Attributes missing
 * from the element leave the strings null and code at 0. As a plain serializable class it can be
 * built from a string by Tetr_DeserializeFromString in UsefulExtensions.
 */
namespace RFCommon
{
    /// <remarks/>
    [System.Serializable]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class CSLError
    {
        
        private string alreadyLoginIPField;
        
        private string alreadyLoginUserField;
        
        /// <summary>
        /// The code attribute must parse as a 32-bit integer. Text such as "abc" makes
        /// XmlSerializer throw, and Tetr_DeserializeFromXmlElement turns that into a null result.
        /// </summary>
        private int codeField;

        private string msgField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string alreadyLoginIP
        {
            get
            {
                return this.alreadyLoginIPField;
            }
            set
            {
                this.alreadyLoginIPField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string alreadyLoginUser
        {
            get
            {
                return this.alreadyLoginUserField;
            }
            set
            {
                this.alreadyLoginUserField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int code
        {
            get
            {
                return this.codeField;
            }
            set
            {
                this.codeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string msg
        {
            get
            {
                return this.msgField;
            }
            set
            {
                this.msgField = value;
            }
        }
    }
}
