/*
 * Holds an account record read from XML: XmlSerializer maps the desc, level and username
 * attributes onto the private backing fields through the matching properties. AnonymousType keeps
 * the type from declaring a named XML type of its own.
 */
using System;

namespace RFCommon
{
    /// <remarks/>
    [System.Serializable]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class CSLAccount
    {
        private string descField;

        /// <summary>
        /// Backing value for the level attribute. As a byte it accepts only 0 to 255, so a larger
        /// or negative value in the XML makes deserialization fail.
        /// </summary>
        private byte levelField;

        private string usernameField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string desc
        {
            get
            {
                return this.descField;
            }
            set
            {
                this.descField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte level
        {
            get
            {
                return this.levelField;
            }
            set
            {
                this.levelField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string username
        {
            get
            {
                return this.usernameField;
            }
            set
            {
                this.usernameField = value;
            }
        }
    }
}
