/*
 * Responsible entry in a hierarchy linked by IDParent, with notifying properties for binding and
 * JSON names fixed by JsonPropertyName. Children and TotalDescendants query GM.gm.__RESPONSIBLES
 * on each read, and TotObjUnderResp counts GM.gm.__OBJECTS_INDIVIDUAL once and caches the result.
 * User extends it with login and rights data, and UserRights holds an edit flag and a list of zone
 * IDs.
 */
using RFCommon;
using TetrFramework;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace RFCommon
{
    [DisplayClassAsAttribute("C_RESPONSIBLE", "Responsibles", "", "__RESPONSIBLES", 4)]
    public class Responsible : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts true, so a new entry counts as active until set otherwise; null is also accepted.
        /// </summary>
        private bool? mIsActive = true;
        [DisplayAsAttribute("C_IS_ACTIVE", true, "")]
        public bool? IsActive
        {
            get { return mIsActive; }
            set
            {
                mIsActive = value;
                RaisePropertyChanged("IsActive");
            }
        }

        public override string ToString()
        {
            return Name;
        }

        [JsonPropertyName("ID")]
        public int ID { get; set; }

        [JsonPropertyName("IDParent")]
        [DisplayAsAttribute("C_IDPARENT", true, "")]
        public int? IDParent
        {
            get { return mIDParent; }
            set
            {
                mIDParent = value;
                RaisePropertyChanged("IDParent");
            }
        }
        private int? mIDParent;

        private string mName;
        [DisplayAsAttribute("C_NAME", true, "")]
        [JsonPropertyName("Name")]
        public string Name
        {
            get { return mName; }
            set
            {
                mName = value;
                RaisePropertyChanged("Name");
            }
        }

        private int? mIDZone;


        /// <summary>
        /// IDZone, IDext and IDPosition are auto-properties, so changing them raises no
        /// PropertyChanged.
        /// </summary>
        [JsonPropertyName("IDZone")]
        [DisplayAsAttribute("C_IDZone", true, "")]
        public int? IDZone { get; set; }

        [JsonPropertyName("IDext")]
        [DisplayAsAttribute("C_ID_EXT", true, "")]
        public string IDext { get; set; }


        [JsonPropertyName("IDPosition")]
        [DisplayAsAttribute("C_ID_POSITION", true, "")]
        public int? IDPosition { get; set; }

        public bool? IsUser { get; set; }

        #region Virtuals

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
        #endregion



        /// <summary>
        /// Null until assigned; XmlIgnore keeps the list out of XmlSerializer output, while JSON
        /// still includes it under Objects.
        /// </summary>
        private ObservableCollection<IndividualObject> mObjects;

        [DisplayAsAttribute("C_OBJECT", true, "")]
        [JsonPropertyName("Objects")]
        [XmlIgnore]
        [DontCopy(true)]
        public ObservableCollection<IndividualObject> Objects
        {
            get { return mObjects; }
            set
            {
                mObjects = value;
                RaisePropertyChanged("Objects");
            }
        }

        /// <summary>
        /// Joins each object's ObjectFamilyName with CRLF: two objects named A and B give "A\r\nB",
        /// an empty list gives an empty string, and a null list gives null.
        /// </summary>
        [DisplayAsAttribute("C_OBJECT_LIST_AS_STRING", true, "")]
        public string ObjectListAsString => Objects == null ? null : string.Join("\r\n", Objects.Select(o => o.ObjectFamilyName));

        private ObservableCollection<Responsible> mChildren;
        [JsonPropertyName("Children")]
        [DisplayAsAttribute("C_CHILDREN", true, "")]
        public ObservableCollection<Responsible> Children
        {
            get
            {
                // Rebuilt from the global list on each read, so every call allocates a new
                // collection; the setter's mChildren is never returned.
                return GM.gm.__RESPONSIBLES
                    .Where(o => o.IDParent == ID)
                    .ToObservableCollection() ?? new ObservableCollection<Responsible>();
            }
            set
            {
                mChildren = value;
                RaisePropertyChanged("Children");
            }
        }

        private int? mTotObjUnderResp;

        [DisplayAsAttribute("C_TOT_OBJ_UNDER_RESP", true, "")]
        public int? TotObjUnderResp
        {
            get
            {
                // Counts once and caches the result, so later changes to __OBJECTS_INDIVIDUAL are
                // not seen. A count of 0 is cached too, because HasValue is then true, and with no
                // setter nothing resets it.
                if (!mTotObjUnderResp.HasValue)
                    mTotObjUnderResp = GM
                        .gm
                        .__OBJECTS_INDIVIDUAL
                        .Where(o => o.IDResponsible == ID)
                        .Count();

                return mTotObjUnderResp.GetValueOrDefault();
            }
        }

        private bool mIsInvisible = false;
        /// <summary>
        /// JsonIgnore keeps this flag out of System.Text.Json serialization in both directions.
        /// </summary>
        [JsonIgnore]
        [DisplayAsAttribute("C_IS_INVISIBLE", true, "")]
        public bool IsInvisible
        {
            get { return mIsInvisible; }
            set
            {
                mIsInvisible = value;
                RaisePropertyChanged("IsInvisible");
            }
        }


        /// <summary>
        /// Each instance gets its own image object with these preset values, so changing one
        /// entry's image settings does not touch another's.
        /// </summary>
        CLASS_IMAGE_EDITABLE mImageClass = new CLASS_IMAGE_EDITABLE()
        {
            ExWidth = 200,
            SizeInPixels = 200,
            AutoCrop = false,
            ShowOrdinalNo = false,
            ShowColorPart = false,
        };


        [IgnoreRender(true)]
        public CLASS_IMAGE_EDITABLE ImageClass { get { return mImageClass; } set { mImageClass = value; RaisePropertyChanged("ImageClass"); } }

        private bool hasImage;
        [DisplayAsAttribute("C_HAS_IMAGE", true, "")]
        public bool HasImage
        {
            get { return hasImage; }
            set
            {
                hasImage = value;
                RaisePropertyChanged("HasImage");
            }
        }



        /// <summary>
        /// Starts true and stays so until a caller sets it false.
        /// </summary>
        bool imageLoadingProcess = true;
        [IgnoreRender(true)]
        public bool ImageLoadingProcess { get { return imageLoadingProcess; } set { imageLoadingProcess = value; RaisePropertyChanged("ImageLoadingProcess"); } }

        [DisplayAsAttribute("C_TOTAL_DESCENDANCE", true, "")]
        public int? TotalDescendants
        {
            get
            {
                // Null when there are no children; otherwise the recursive count. With two
                // children where one has a child of its own, the root gets (1+0)+(1+1) = 3.
                return Children.Count <= 0 ? null : GetTotalDescendants(this);

            }
        }
        private int? GetTotalDescendants(Responsible responsible)
        {
            var count = 0;

            // Parsed as (1 + result) ?? 0; the result is never null here, so each child adds one
            // plus its descendants. A loop in the IDParent links recurses without end.
            if (responsible.Children != null)
                foreach (var Child in responsible.Children)
                    count += 1 + GetTotalDescendants(Child) ?? 0;


            return count;
        }

    }

    /// <summary>
    /// Forwards ID and Name to the base properties, so both share the base storage, and the base
    /// Name setter still raises the base PropertyChanged.
    /// </summary>
    public class User : Responsible, INotifyPropertyChanged
    {
        public new int ID { get { return base.ID; } set { base.ID = value; } }

        public string UserName { get; set; }

        public new string Name { get { return base.Name; } set { base.Name = value; } }

        public bool IsAdmin { get; set; }

        public UserRights UserRights { get; set; }

        [IgnoreRender(true)]
        [NameInSqlTable(null)]
        public string pqhash { get; set; }

        #region Virtuals
        /// <summary>
        /// Hides the base event. Because User lists INotifyPropertyChanged again, interface
        /// subscribers attach here, while the inherited setters raise the base event; only this
        /// class's RaisePropertyChanged reaches these subscribers.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
        public new void RaisePropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
        #endregion
    }

    public class UserRights : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty list, so ToString and readers work before any zone is assigned;
        /// assigning null makes ToString throw.
        /// </summary>
        List<int> mAccessibleZoneIDs = new List<int>();
        public override string ToString()
        {
            // Prints, for example, "CanEdit -> True; AccessibleZoneIDs -> 1,4", or nothing after
            // the last arrow when the list is empty.
            return $"CanEdit -> {CanEdit}; AccessibleZoneIDs -> {string.Join(",", AccessibleZoneIDs.ToArray())}";
        }
        public bool CanEdit { get; set; }
        /// <summary>
        /// Replacing the list notifies, but adding or removing items does not, since
        /// List&lt;int&gt; raises no events.
        /// </summary>
        public List<int> AccessibleZoneIDs { get { return mAccessibleZoneIDs; } set { mAccessibleZoneIDs = value; RaisePropertyChanged("AccessibleZoneIDs"); } }

        #region Virtuals

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
        #endregion
    }
}
