/*
 * Declares three attributes that may only be placed on properties; two of them carry a single bool
 * that is set through the constructor and can later be read or changed through a property.
 */
using RFCommon.Properties;
using System;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TetrFramework;
using Color = System.Windows.Media.Color;

namespace RFCommon
{
    [AttributeUsage(AttributeTargets.Property)]
    public class TimeStampAttribute : System.Attribute
    {
        public TimeStampAttribute()
        {

        }
    }
    /// <summary>
    /// The flag given to the constructor is kept in the private field and returned by
    /// GetsParentPrimaryKeyAsValueAlways; the public setter also lets it be changed after
    /// construction.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GetsParentPrimaryKeyAsValueAlwaysAttribute : System.Attribute
    {
        private bool getsParentPrimaryKeyAsValueAlwaysAttribute;

        public GetsParentPrimaryKeyAsValueAlwaysAttribute(bool getsParentPrimaryKeyAsValueAlwaysAttribute)
        {
            this.getsParentPrimaryKeyAsValueAlwaysAttribute = getsParentPrimaryKeyAsValueAlwaysAttribute;
        }

        public virtual bool GetsParentPrimaryKeyAsValueAlways
        {
            get { return getsParentPrimaryKeyAsValueAlwaysAttribute; }
            set { this.getsParentPrimaryKeyAsValueAlwaysAttribute = value; }
        }
    }
    /// <summary>
    /// Works the same way as the attribute above, holding one bool exposed as
    /// SaveUserModifications.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SaveUserModificationsAttribute : System.Attribute
    {
        private bool saveUserModifications;

        public SaveUserModificationsAttribute(bool saveUserModifications)
        {
            this.saveUserModifications = saveUserModifications;
        }

        public virtual bool SaveUserModifications
        {
            get { return saveUserModifications; }
            set { this.saveUserModifications = value; }
        }
    }
}
