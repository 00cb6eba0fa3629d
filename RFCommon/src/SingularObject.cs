/*
 * Holds one individual object as a bindable record: integer IDs for itself, its family, serial and
 * campaign, an optional zone, a quantity, a tag list and a collection of UI elements. Family and
 * zone names are not stored, and each read looks them up by ID in the shared gm lists. Setters
 * notify bindings through the class's own PropertyChanged event by way of RaisePropertyChanged.
 * Combo_Item_Byte is a separate plain holder of a nullable byte ID, a text and an icon source.
 */
using System;
using System.Collections.Generic; 
using System.ComponentModel;
using System.Linq;
using System.Windows;
using TetrFramework;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using static RFCommon.GM; 

namespace RFCommon
{ 
    /// <summary>
    /// Individual object. It implements change notification itself rather than inheriting it.
    /// </summary>
    public class SingularObject : ISingularObject, INotifyPropertyChanged
    {

        #region Full

        /// <summary>
        /// This field is public, so code that writes mID directly bypasses the setter and raises no
        /// notification.
        /// </summary>
        public int mID;
        public int ID
        {
            get
            {
                return mID;
            }
            set
            {
                mID = value;
                RaisePropertyChanged("ID");
            }
        }

        public int mIDFamily;
        [DisplayAs("C_ID_FAMILY", true)]
        public int IDFamily
        {
            get
            {
                return mIDFamily;
            }
            set
            {
                mIDFamily = value;
                // Unlike the IDZone setter, this does not also notify the derived
                // ObjectFamilyName.
                RaisePropertyChanged("IDFamily");
            }
        }

        private int mIDSerial;
        [DisplayAs("C_ID_SERIAL", true)]
        public int IDSerial
        {
            get
            {
                return mIDSerial;
            }
            set
            {
                mIDSerial = value;
                RaisePropertyChanged("IDSerial");
            }
        }        

        private int? mIDZone;
        public int? IDZone
        {
            get
            {
                return mIDZone;
            }
            set
            {
                mIDZone = value;
                RaisePropertyChanged("IDZone");
                // ZoneName is derived from IDZone, so it is notified as well.
                RaisePropertyChanged("ZoneName");
            }
        }

        public string ObjectFamilyName
        {
            // Searched on every read, so a rename or addition in the shared family list appears on
            // the next read but raises no notification here.
            get
            {
                // Looked up on every read. Null when no family has ID equal to IDFamily.
                return gm.__OBJECT_FAMILIES.FirstOrDefault(o => o.ID == IDFamily)?.ObjectFamilyName;
            }
        }

        public string ZoneName
        {
            get
            {
                // Null when no zone matches.
                return gm.__ZONES.FirstOrDefault(o => o.ID == IDZone)?.ZoneName;
            }
        }

        private int mTotalQty;
        public int TotalQty
        {
            get
            {
                return mTotalQty;
            }
            set
            {
                mTotalQty = value;
                RaisePropertyChanged("TotalQty");
            }
        }

        private List<CSLTagEPC> mTags;
        public List<CSLTagEPC> Tags
        {
            get
            {
                return mTags;
            }
            set
            {
                // No notification is raised, so replacing the list does not refresh bindings to
                // Tags.
                mTags = value;
            }
        }

        int mIDCampaign;
        public int IDCampaign
        {
            get
            {
                return mIDCampaign;
            }
            set
            {
                mIDCampaign = value;
                RaisePropertyChanged("IDCampaign");
            }
        }

        /// <summary>
        /// Starts as an empty collection, so the getter returns null only after null has been
        /// assigned.
        /// </summary>
        private ObservableCollection<UIElement> mAttributeELEMZ = new ObservableCollection<UIElement>();
        /// <summary>
        /// XmlIgnore keeps the UI elements out of XML serialization.
        /// </summary>
        [XmlIgnore]
        [IgnoreRender(true)]
        public ObservableCollection<UIElement> AttributeELEMZ
        {
            get
            {
                return mAttributeELEMZ;
            }
            set
            {
                mAttributeELEMZ = value;
                RaisePropertyChanged("AttributeELEMZ");
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Null until a handler subscribes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When called without an argument, CallerMemberName fills prop with the calling member's
        /// name.
        /// </summary>
        public void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String prop = "")
        {
            // Skipping the call when no handler is attached avoids a NullReferenceException from
            // invoking a null delegate.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
            }
        }

        #endregion
        
    }


    /// <summary>
    /// Combo box item keyed by a nullable byte.
    /// </summary>
    public class Combo_Item_Byte
    {        
        /// <summary>
        /// These are plain auto-properties with no change notification, so edits made after an item
        /// is bound are not pushed to the view.
        /// </summary>
        public Nullable<Byte> ID { get; set; }
        public string VALUETEXT { get; set; }
        public string IconSource { get; set; }
        
    }
}
