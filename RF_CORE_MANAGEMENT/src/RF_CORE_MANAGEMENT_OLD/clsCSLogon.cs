/*
 * Plain data holders for an XML logon reply, filled and written by XmlSerializer: a reader entry,
 * an account entry and an error entry. Each value travels as an XML attribute named exactly after
 * its property. Every property just stores and returns its backing field, so the classes check
 * nothing themselves, and any meaning given to codes or levels comes from the code that uses them.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RF_CORE_MANAGEMENT_OLD
{
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class CSLReader
    {
        /// <summary>
        /// Backing fields start as null and keep that value when the serializer finds no matching
        /// attribute, so an absent attribute gives null, not an empty string.
        /// </summary>
        private string descField;

        private string reader_idField;

        /// <summary>
        /// The attribute name is taken from the property name, so renaming desc or reader_id
        /// changes which XML attribute is read and written.
        /// </summary>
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

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string reader_id
        {
            get
            {
                return this.reader_idField;
            }
            set
            {
                this.reader_idField = value;
            }
        }
    }

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class CSLAccount
    {
        private string descField;

        /// <summary>
        /// Stored as a byte, so the level attribute must parse as a whole number from 0 to 255; any
        /// other text makes deserialization throw.
        /// </summary>
        private byte levelField;

        private string usernameField;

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

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class CSLError
    {
        private string alreadyLoginIPField;

        private string alreadyLoginUserField;

        /// <summary>
        /// Left at 0 when the code attribute is absent, so a missing code cannot be told apart from
        /// an explicit code of 0.
        /// </summary>
        private int codeField;

        private string msgField;

        /// <summary>
        /// Both alreadyLoginIP and alreadyLoginUser are plain optional strings that stay null
        /// unless the reply carries them.
        /// </summary>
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
