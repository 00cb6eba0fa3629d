/*
 * Models one node of a zone hierarchy for WPF binding. The node does not store the tree. Parent
 * names, children and nesting level are derived on demand from the global list GM.gm.__ZONES by
 * matching IDParent to ID, so reading Children from a root downward sets each child's Level. The
 * class keeps two lock-synchronized tag collections with case-insensitive duplicate checks and a
 * confirmed database delete. It toggles zone access for the currently opened user, and caches
 * per-zone object counts for the tagged percentage.
 */
using TetrFramework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Data;
using System.Xml.Serialization;
using System.Windows.Input;
using System.Windows.Controls;

namespace RFCommon
{
    [DisplayClassAs("C_ZONE", "Zones", "", "__ZONES", 3)]
    public class Zone : INotifyPropertyChanged
    {
        public override string ToString()
        {
            return FullZoneName;
        }

        /// <summary>
        /// Zones start active unless another value is assigned.
        /// </summary>
        private bool? mIsActive = true;

        public bool? IsActive
        {
            get { return mIsActive; }
            set
            {
                mIsActive = value;
                RaisePropertyChanged();
            }
        }


        private bool mIsInTaggedMode = false;
        public bool IsInTaggedMode
        {
            get { return mIsInTaggedMode; }
            set {
                mIsInTaggedMode = value;
                RaisePropertyChanged();
            }
        }



        object _itemsLock = new object();
        object _itemsLockBox = new object();
        public Zone()
        {
            // At construction IDParent is still null, so Level always starts at 0 here; reading
            // the parent's Children later assigns the real depth.
            if (!IDParent.HasValue) Level = 0;

            // The initializer's lock objects are replaced before registration, so the objects
            // passed to EnableCollectionSynchronization are the ones the tag methods lock.
            _itemsLock = new object();
            TempTagsFound = new ObservableCollection<ITag>();
            BindingOperations.EnableCollectionSynchronization(TempTagsFound, _itemsLock);

            _itemsLockBox = new object();
            TagsBox = new ObservableCollection<ITag>();
            BindingOperations.EnableCollectionSynchronization(TagsBox, _itemsLockBox);

            AccessForUserCommand = new ActionCommand(OnAccessForUser);
        }

        [IgnoreRender(true)]
        public ICommand AccessForUserCommand
        {
            get;
        }
        /// <summary>
        /// Toggles each zone in the list filled by GM.gm independently. A zone in AccessibleZoneIDs
        /// is removed and marked inaccessible, and any other zone is added and marked accessible.
        /// With zone A accessible and zone B not, one call leaves A inaccessible and B accessible,
        /// so a mixed set is inverted rather than made uniform.
        /// </summary>
        private void OnAccessForUser(object obj)
        {
            ObservableCollection<Zone> FlatList = new ObservableCollection<Zone>();
            GM.gm.Filter_All_Children_Of_Zone(this, FlatList);

            if(FlatList.Count > 0)
            {
                foreach(Zone z in FlatList)
                {
                    if(GM.gm.__CURRENT_OPENED_USER.UserRights.AccessibleZoneIDs?.Contains(z.ID) ??false)
                    {
                        GM.gm.__CURRENT_OPENED_USER.UserRights.AccessibleZoneIDs.Remove(z.ID);
                        z.IsAccessedForCurrentOpenedUser = false;
                    }
                    else
                    {
                        GM.gm.__CURRENT_OPENED_USER.UserRights.AccessibleZoneIDs.Add(z.ID);
                        z.IsAccessedForCurrentOpenedUser = true;
                    } 
                }
            }
            // The reload is raised even when no zones were gathered.
            GM.gm.RaiseItemsControlAccessibleZonesReload();
        }

        private bool? mIsAccessedForCurrentOpenedUser = null;
        [IgnoreRender(true)]
        public bool? IsAccessedForCurrentOpenedUser
        {
            // Read lazily from the current user's AccessibleZoneIDs on first access, then cached.
            // With no opened user or no id list the result stays null, and the lookup is retried
            // on the next read. Once cached, the value changes only through the setter.
            get
            {
                if(!mIsAccessedForCurrentOpenedUser.HasValue)
                {
                    mIsAccessedForCurrentOpenedUser = GM.gm.__CURRENT_OPENED_USER?.UserRights.AccessibleZoneIDs?.Contains(this.ID);
                }
                return mIsAccessedForCurrentOpenedUser;
            }
            set
            {
                mIsAccessedForCurrentOpenedUser = value;
                RaisePropertyChanged();
            }
        }


        private int mID;
        [JsonPropertyName("ID")]
        public int ID
        {
            get { return mID; }
            // Children is derived from ID, so changing ID also notifies Children.
            set
            {
                mID = value;
                RaisePropertyChanged();
                RaisePropertyChanged("Children");
            }
        }


        private string mIDext;
        [DisplayAs("C_ID_EXT", true, "")]
        [JsonPropertyName("IDext")]
        public string IDext
        {
            get { return mIDext; }
            set
            {
                mIDext = value;
                RaisePropertyChanged();
            }
        }


        private int? mIDParent;
        [JsonPropertyName("IDParent")]
        public int? IDParent
        {
            get { return mIDParent; }
            set
            {
                mIDParent = value;
                RaisePropertyChanged();
            }
        }


        private string mZoneName;
        [JsonPropertyName("ZoneName")]
        public string ZoneName
        {
            get { return mZoneName; }
            set
            {
                mZoneName = value;
                RaisePropertyChanged();
                // FullZoneName embeds this name, so it is notified too; the full names of
                // descendant zones are not notified.
                RaisePropertyChanged("FullZoneName");
            }
        }



        [JsonIgnore]
        public string FullZoneName
        {
            get
            {
                // Recursively prefixes the parent's full name: parent "Building" and name "Floor
                // 1" give "Building ⮞ Floor 1". With no parent, the lookup uses -2 and the arrow
                // is omitted. If the parent id is not in __ZONES, the null prefix joins as empty
                // and the result is " ⮞ Floor 1".
                return GM.gm?.__ZONES?.FirstOrDefault(o => o.ID == (IDParent ?? -2))?.FullZoneName + (IDParent == null ? "" : " ⮞ ") + ZoneName;
            }
            set
            {
                // Setting FullZoneName overwrites the ZoneName backing field but raises a change
                // only for FullZoneName.
                mZoneName = value;
                RaisePropertyChanged();
            }
        }

        [JsonIgnore]
        public string FirstZoneName
        {
            get
            {
                // Returns the root segment: "Building ⮞ Floor 1" gives "Building", and a top-level
                // zone returns its own name.
                if (String.IsNullOrWhiteSpace(FullZoneName)) return null;
                var arr = FullZoneName.Split('⮞');
                return arr.Length > 0 ? arr[0].Trim() : null;
            }
        }

        private ObservableCollection<Zone> mChildren;
        [JsonPropertyName("Children")]
        public ObservableCollection<Zone> Children
        {
            get
            {
                // Rebuilt from __ZONES on every read, so each read returns a new collection, and
                // any value assigned through the setter is replaced on the next read.
                mChildren = GM.gm.__ZONES.Where(o => o.IDParent == this.ID).ToObservableCollection();
                // Sets each child's depth from this zone's depth, so levels are right once parents
                // are read first, as when walking down from a root: root 0, child 1, grandchild 2.
                mChildren.ToList().ForEach(o => o.Level = this.Level + 1);
                return mChildren;
            }
            set
            {
                mChildren = value;
                RaisePropertyChanged();
            }
        }

        public int FoundPercent
        {
            get
            {
                // Percentage of Objects whose status counts as found; a null or empty Objects
                // gives 0. Convert.ToInt32 rounds to the nearest value with ties to even: 3 of 4
                // gives 75, 2 of 3 gives 67, and 1 of 8 (12.5) gives 12.
                return Objects?.Any() != true ? 0 :
                    Convert.ToInt32(((Objects.Where(o => o.InventoryStatus?.IsConsideredFound ?? false).Count()) * 100.0) / Objects.Count());
            }
        }

        private ObservableCollection<IndividualObject> mObjects;
        [JsonPropertyName("Objects")]
        [XmlIgnore]
        public ObservableCollection<IndividualObject> Objects
        {
            // Only Objects is notified; FoundPercent and ObjectListAsString are recomputed on
            // read, but bound views are not told they changed.
            set { mObjects = value; RaisePropertyChanged(); }
            get
            {
                return mObjects;
            }
        }
        public string ObjectListAsString
        {
            get
            {
                if (Objects == null) return null;
                // One family name per line, joined with CRLF.
                return String.Join("\r\n", Objects.Select(o => o.ObjectFamilyName));
            }
        }

        /// <summary>
        /// Plain auto-property; replacing it raises no change notification.
        /// </summary>
        [JsonPropertyName("Antennas")]
        public ObservableCollection<AGAntenna> Antennas { get; set; }




        private int mLevel;
        [JsonPropertyName("Level")]
        public int Level
        {
            get { return mLevel; }
            set
            {
                mLevel = value;
                RaisePropertyChanged();
            }
        }
        [JsonIgnore]
        public int FontSize
        {
            // Level 0 gives 16, level 1 gives 14, level 2 gives 12.
            get { return 16 - Level * 2; }
        }
        [JsonIgnore]
        public int FontWeight
        {
            // Each level lowers the weight by 200: level 0 gives 900, level 1 gives 700, level 2
            // gives 500.
            get { return 900 - Level * 200; }
        }


        private bool mIsExpanded = true;
        [JsonIgnore]
        public bool IsExpanded
        {
            get { return mIsExpanded; }
            set
            {
                mIsExpanded = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts true until ImageLoadingProces is set.
        /// </summary>
        bool imageLoadingProces = true;

        bool hasImage;
        /// <summary>
        /// Default image settings: 200 wide and 200 pixels, with auto-crop, ordinal number and
        /// color part turned off.
        /// </summary>
        private CLASS_IMAGE_EDITABLE mImageClass = new CLASS_IMAGE_EDITABLE()
        {
            ExWidth = 200,
            SizeInPixels = 200,
            AutoCrop = false,
            ShowOrdinalNo = false,
            ShowColorPart = false
        };


        private bool mIsInvisible;
        [JsonIgnore]
        public bool IsInvisible
        {
            get { return mIsInvisible; }
            set
            {
                mIsInvisible = value;
                RaisePropertyChanged();
            }
        }



        /// <summary>
        /// Tags kept for this zone, guarded by _itemsLockBox in AddToTagBox and RemoveFromTagsBox.
        /// </summary>
        private ObservableCollection<ITag> mTagsBox;
        [XmlIgnore]
        [JsonIgnore]
        public ObservableCollection<ITag> TagsBox
        {
            get { return mTagsBox; }
            set
            {
                mTagsBox = value;
                RaisePropertyChanged();
            }
        }



        /// <summary>
        /// Tags found but not yet kept, guarded by _itemsLock in AddTempTag and RemoveFromTemp.
        /// </summary>
        private ObservableCollection<ITag> mTempTagsFound;
        [XmlIgnore]
        [JsonIgnore]
        public ObservableCollection<ITag> TempTagsFound
        {
            get { return mTempTagsFound; }
            set
            {
                mTempTagsFound = value;
                RaisePropertyChanged();
            }
        }

        public void AddTempTag(ITag tempTag)
        {
            lock (_itemsLock)
            {
                // Ids are compared upper-cased, so "ab12" matches "AB12". A null id is swapped for
                // a different fixed string on each side, so null-id tags are not matched to each
                // other and get added.
                if (!TempTagsFound.Select(o => o.tagid?.ToUpper() ?? "dsf$$@@@").Contains(tempTag.tagid?.ToUpper() ?? "$@@@YYY")) TempTagsFound.Add(tempTag);
            }
        }
        public void AddToTagBox(ITag tag)
        {
            lock (_itemsLockBox)
            {
                if (!TagsBox.Select(o => o.tagid?.ToUpper() ?? "#$%#$").Contains(tag.tagid?.ToUpper() ?? "df3qr!!!||"))
                {
                    // Only a newly added tag is flagged JustTaken; a duplicate is left untouched.
                    tag.JustTaken = true;
                    TagsBox.Add(tag); 
                }
            }
        }
        public void RemoveFromTemp(ITag tag)
        {
            lock (_itemsLock)
            {
                TempTagsFound.Remove(tag);
            }
        }
        public void RemoveFromTagsBox(ITag tag)
        {
            lock (_itemsLockBox)
            {
                // The confirmation, the database update and the removal all run while
                // _itemsLockBox is held.
                var ans = MessageBox.Show(Application.Current.TryFindResource("C_SURE_DELETE?") as string, "", MessageBoxButton.YesNo);
                if (ans == MessageBoxResult.Yes)
                {
                    // Uses IDAction 253. CONVERT style 2 reads an EPCTag id as hex digits, and
                    // style 0 takes other ids' characters as bytes. Single quotes are doubled to
                    // keep the id one literal.
                    var deleteQuery = "UPDATE [" + GM._DB_ + "].[dbo].[TagsLog]  " +
                                                 "SET IsDeleted = 1 " +
                                                 "WHERE IDAction=253 " +
                                                 "AND TagHex=CONVERT(varbinary(max), '" + tag.tagid?.Replace("'", "''") + "', " + (tag is EPCTag ? "2" : "0") + ")";
                    // The tag is removed from TagsBox only after the update reports success.
                    if (Actions.PopulateNonQuery(deleteQuery))
                    {
                        TagsBox.Remove(tag);
                        MessageBox.Show(Application.Current.TryFindResource("C_DELETED") as string);
                    }
                    else
                    {
                        MessageBox.Show(Application.Current.TryFindResource("C_CANNOT_DELETE") as string);
                    }

                }
            }
        }


        #region PROPERTY CHANGE
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
        #endregion


        [IgnoreRender(true)]
        public CLASS_IMAGE_EDITABLE ImageClass
        {
            get { return mImageClass; }
            set
            {
                mImageClass = value;
                RaisePropertyChanged();
            }
        }

        public bool HasImage
        {
            get { return hasImage; }
            set
            {
                hasImage = value;
                RaisePropertyChanged();
            }
        }

        [IgnoreRender(true)]
        public bool ImageLoadingProces
        {
            get { return imageLoadingProces; }
            set
            {
                imageLoadingProces = value;
                RaisePropertyChanged();
            }
        }

        public int? TotalDescendants
        {
            get
            {
                // Reading Children here rebuilds the list and resets child levels; a zone with no
                // children yields null rather than 0.
                if (Children.Count > 0)
                    return GetTotalDescendants(this);
                else
                    return null;
            }
        }
        /// <summary>
        /// Counts every zone below zone, each child adding 1 plus its own descendants. The early
        /// return checks this instance's Children, already non-empty when reached from
        /// TotalDescendants, so recursion stops when zone.Children is empty, which yields 0. A root
        /// with children A and B, where A has one child, gives (1+1)+(1+0)=3.
        /// </summary>
        private int? GetTotalDescendants(Zone zone)
        {
            int? sum = 0;

            if (Children.Count == 0) return null;
            else
            {
                if (zone.Children != null)
                {
                    foreach (var child in zone.Children)
                    {
                        sum = sum + (1 + GetTotalDescendants(child));
                    }
                }
            }

            return sum;
        }

        private int? mTotalObjectsHere = null;
        public int TotalObjectsHere
        {
            get
            {
                if (!mTotalObjectsHere.HasValue)
                {
                    // Counted once from __OBJECTS_INDIVIDUAL on first read and cached. Later
                    // changes to that list are not reflected, and no change is notified.
                    mTotalObjectsHere = GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.IDZone == this.ID).Count();
                }
                return mTotalObjectsHere ?? 0;
            }
        }

        private int? mTotalTaggedObjectsHere = null;
        public int TotalTaggedObjectsHere
        {
            get
            {
                if (!mTotalTaggedObjectsHere.HasValue)
                {
                    // Cached the same way; an object counts as tagged when its TagsBox has any
                    // entry.
                    mTotalTaggedObjectsHere = GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.IDZone == this.ID).Where(o => o.TagsBox.Any()).Count();
                }
                return mTotalTaggedObjectsHere ?? 0;
            }
        }

        public int TaggedPercent
        {
            get
            {
                // 5 tagged of 8 gives 62.5, rounded to even as 62; a zone with no objects gives 0.
                if (TotalObjectsHere <= 0) return 0;
                else return Convert.ToInt32((TotalTaggedObjectsHere * 100.0) / TotalObjectsHere);
            }
        }


    }
}
