/*
 * View model for one inventory status: its ID, localized name, display colour, rule flags and a
 * checkbox state. The name is stored as a language string list and translated with GM.Lang on each
 * read. ObjectsCount is computed live from the global GM.gm.__OBJECTS_INDIVIDUAL list.
 * RefreshObjectsCount only raises a change so that bindings read the count again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using TetrFramework;
using static RFCommon.GM;

namespace RFCommon
{
    [DisplayClassAs(STR: "C_STATUS", PROPERTY: "Statuses", MYARRAYNAME: "__INVENTORY_STATUSES", ORDERSTARTSFROM: 8)]
    public class InventoryStatus : BaseViewModel
    {
        /// <summary>The standard statuses found by a device (CheckDB seeds them): they need a tag on the item.</summary>
        public enum IDStatusEnum : byte { CORRECT = 1, ACCOUNTING = 6 }

        byte? iD;

        /// <summary>
        /// Setting the ID also raises a change for StatusNameTranslated, so a bound label is
        /// re-read.
        /// </summary>
        public byte? ID
        {
            get { return mID; }
            set
            {
                mID = value;
                RaisePropertyChanged("ID");
                RaisePropertyChanged(nameof(StatusNameTranslated));
            }
        }
        private byte? mID { get; set; }
        
        /// <summary>
        /// Never returns null. Convert.ToInt32 turns a null ID into 0 and, for example, ID 6 into
        /// 6.
        /// </summary>
        public int? IDint
        {
            get { return Convert.ToInt32(mID); }
            
        }


        public long SerialID { get; set; }
        string mStatusName;
        
        public string StatusName
        {
            get { return mStatusName; }
            set { mStatusName = value; RaisePropertyChanged("StatusName"); }
        }
        public List<XMLLangString> mStatusNameXML;

        public List<XMLLangString> StatusNameXML
        {
            // Created lazily on first read, so StatusNameTranslated always has a list to
            // translate.
            get
            {
                if (mStatusNameXML == null)
                {
                    mStatusNameXML = "".Tetr_XMLToListFromStringApp();
                }
                return mStatusNameXML;
            }
            set
            {
                mStatusNameXML = value;
                RaisePropertyChanged(nameof(StatusNameXML));
                
            }
        }

        /// <summary>
        /// Translates with the current GM.Lang on every read; a language switch shows up only after
        /// a change is raised for this property.
        /// </summary>
        public string StatusNameTranslated { get { return StatusNameXML.Xlate(GM.Lang); } }

        public bool NeedResponsible { get; set; }
        public bool NeedComment { get; set; }
        public bool IsStandard { get; set; }
        public bool? IsConsideredFound {  get; set; }
         string mColor;
        
        public string Color 
        { 
            get { return mColor; } 
            set 
            { 
                mColor = value;
                RaisePropertyChanged("Color");
            }
        }

        bool isChecked = true;
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        public int ObjectsCount
        {
            // An object's IDRichStatus of 0 is treated as null before comparing. A status with a
            // null ID therefore counts objects whose status is 0 or null, while status 6 counts
            // only objects with IDRichStatus 6.
            get { return GM.gm.__OBJECTS_INDIVIDUAL.Count(x => (x.IDRichStatus == 0 ? null : x.IDRichStatus) == ID); }
        }

        public void RefreshObjectsCount()
        {
            RaisePropertyChanged("ObjectsCount");
        } 

        public override string ToString()
        {
            // Never returns null, so list controls that call ToString get an empty caption when no
            // translation exists.
            return StatusNameTranslated ?? "";
        }
        public event EventHandler LanguageChanged;
    }
}
