/*
 * Acts as the WPF view model for one tagged product. It holds the product's inventory, serial,
 * family, zone, responsible, comment and tag data, and raises change notifications for them.
 * Display names are found by matching stored IDs against the global GM.gm caches each time they
 * are read. Incoming tags go into TempTagsFound and TagsBox, each guarded by its own lock that is
 * also registered for WPF collection synchronization. Commands created in the constructor save and
 * delete the product with interpolated SQL sent through Actions. Saving compares the current
 * object with the snapshot in GM.gm.__CURRENT_INDIVIDUAL_OBJECT_originalInstance, records zone or
 * responsible moves as transactions, and keeps the last prefix, zone and responsible in
 * application settings for later ID generation and reuse.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml.Serialization;
using TetrFramework;

namespace RFCommon
{
    /// <summary>
    /// The class implements ISingularObject.Tags explicitly with a List&lt;CSLTagEPC&gt; further
    /// down, so that member is separate from the public UniqueList&lt;ITag&gt; Tags property.
    /// </summary>
    [DisplayClassAs("C_GUYQ", "__OBJECTS_INDIVIDUAL", "", "TaggedProducts", 1)]
    public class IndividualObject : BaseViewModel, IIndividualObject, ISingularObject, IAlert
    {

        /// <summary>
        /// ImageClass and ActiveImageClass start as two separate descriptors with the same
        /// settings: 200 wide, 200 pixels, no auto-crop and no ordinal number.
        /// </summary>
        private CLASS_IMAGE_EDITABLE mImageClass = new CLASS_IMAGE_EDITABLE { ExWidth = 200, SizeInPixels = 200, AutoCrop = false,ShowOrdinalNo=false };
        private CLASS_IMAGE_EDITABLE mActiveImageClass = new CLASS_IMAGE_EDITABLE { ExWidth = 200, SizeInPixels = 200, AutoCrop = false, ShowOrdinalNo = false };
        /// <summary>
        /// Phrases typed for this object that are not yet rows in the Phrases table. SaveNewPhrases
        /// inserts them and then replaces this collection with an empty one.
        /// </summary>
        private ObservableCollection<RFPhrase> mCommentsPhrasesToAdd = new ObservableCollection<RFPhrase>();
               


        #region clone of singular
        /// <summary>
        /// Each UniqueList starts over its own empty List. AllTags later builds a union of
        /// TagsFound and BarCodesFound.
        /// </summary>
        private UniqueList<ITag> mTags = new UniqueList<ITag>(new List<ITag>());
        private UniqueList<ITag> mTagsFound = new UniqueList<ITag>(new List<ITag>());
        private ObservableCollection<ITag> mObsTempTagsFound = new ObservableCollection<ITag>();
        /// <summary>
        /// Both fields stay null until the constructor creates the collections and registers their
        /// locks, so TagsBox members must not be used before construction finishes.
        /// </summary>
        private ObservableCollection<ITag> mTempTagsFound;
        private ObservableCollection<ITag> mTagsBox;
        private UniqueList<ITag> mBarCodesFound = new UniqueList<ITag>(new List<ITag>());
        private UniqueList<ITag> mItemWiseBarcodes = new UniqueList<ITag>(new List<ITag>());
        private UniqueList<ITag> mUniqueBarcodes = new UniqueList<ITag>(new List<ITag>());
        /// <summary>
        /// AllTags rebuilds this set on every read, so a value stored here only lasts until the
        /// next get.
        /// </summary>
        private HashSet<ITag> mAllTags = new HashSet<ITag>();
        
        #endregion
        #region II
        private int mID;

        private string mIDInventory;
               
        /// <summary>
        /// Holds the inventory ID as it was last loaded or saved; null means it has not been
        /// captured yet. Save compares IDInventory with this value to decide whether to UPDATE
        /// TaggedProducts, and restores IDInventory from it when a duplicate is rejected.
        /// </summary>
        private string mTempIDInventory = null;
        private bool? mIsFound;
        private byte? mIDRichStatus;
        private LifeCycle mIDLifeCycle;
        private bool? mIsDisabled;
        private StatusOfInventory mStatus;

        public int ID
        {
            get
            {
                return this.mID;
            }
            set
            {
                this.mID = value;
                base.RaisePropertyChanged("ID");
            }
        }


        /// <summary>
        /// The getter has a side effect. On the first read it copies the stored ID into
        /// TempIDInventory, and while the ID is null it resets TempIDInventory to "". For example,
        /// an object loaded with "A100" gets Temp "A100"; if the user types "A101", Temp stays
        /// "A100" and save sees a change.
        /// </summary>
        [DataMember(Order = 1, Name = "Invent ID", IsRequired = true)]
        [IsImportant]
        [MSSSQLType("nvarchar(max)")]
        [IsPrimaryKey(true)]
        public string IDInventory
        {
            get
            {
                // This branch runs only while nothing has been captured. Once Temp holds any
                // value, including "", later edits no longer overwrite it.
                if (this.mTempIDInventory == null)
                {
                    this.TempIDInventory = this.mIDInventory;
                }
                // Because Temp becomes "" here, an object first read with a null ID and later
                // given "X" compares "X" with "" on save and issues the UPDATE.
                if (mIDInventory == null)
                {
                    this.TempIDInventory = "";
                }

                return mIDInventory;
            }
            set
            {
                mIDInventory = value; base.RaisePropertyChanged("IDInventory");
            }
        }

        public string TempIDInventory
        {
            get
            {
                return this.mTempIDInventory;
            }
            set
            {
                this.mTempIDInventory = value;
                base.RaisePropertyChanged("TempIDInventory");
            }
        }

         public string IDInventoryOrSerial { get; set; }
        public int IDZoneFoundIn { get; set; }

        /// <summary>
        /// Setting true while no rich status exists picks the ID of the status named "Found (by
        /// device)", or 0 when none has that name. The 0 makes the IDRichStatus setter set IsFound
        /// back to null, so in that case the final value is null and not true.
        /// </summary>
        public bool? IsFound {
            get
            {
                return mIsFound;
            }
            set
            {
                mIsFound = value;
                if (mIsFound == true)
                {
                    if (IDRichStatus == null)
                    {
                        IDRichStatus = GM.gm.__INVENTORY_STATUSES.FirstOrDefault(o => o.StatusName == "Found (by device)")?.ID ?? 0;
                    }
                }
            }

        }
        public byte? IDRichStatus
        {
            get
            {
                return mIDRichStatus;
            }
            set
            {
                mIDRichStatus = value;
                // Only an explicit 0 clears IsFound; null does not match the comparison.
                if ((int?)mIDRichStatus == 0)
                {
                    IsFound = null;
                }
                base.RaisePropertyChanged("IDRichStatus");
                // InventoryStatus and InventoryStatusName are computed from IDRichStatus, so
                // bindings to InventoryStatus are told to refresh as well.
                base.RaisePropertyChanged("InventoryStatus");
            }
        }

        public LifeCycle IDLifeCycle
        {
            get
            {
                return mIDLifeCycle;
            }
            set
            {
                mIDLifeCycle = value;
            }
        }

        /// <summary>
        /// Maps four LifeCycle values to the company's configured phrases; any other value shows "
        /// --- ".
        /// </summary>
        [IgnoreRenderAttribute(true)]
        public string LifeCycleText
        {
            get
            {
                switch (this.IDLifeCycle)
                {
                    case LifeCycle.Using:
                        return GM.gm.__COMPANYINFO.SimpleMapPhrases.LifeCycleUsing;
                    case LifeCycle.New:
                        return GM.gm.__COMPANYINFO.SimpleMapPhrases.LifeCycleNew;
                    case LifeCycle.WriteOff:
                        return GM.gm.__COMPANYINFO.SimpleMapPhrases.LifeCycleWroteOff;
                    case LifeCycle.MissingRecentLists:
                        return GM.gm.__COMPANYINFO.SimpleMapPhrases.LifeCycleMissing;
                    default:
                        return " --- ";
                }
            }
        }

        /// <summary>
        /// Resolved by a fresh lookup on each read. The result is null when IDRichStatus is null or
        /// matches no entry, and InventoryStatusName then gives "".
        /// </summary>
        [IgnoreRenderAttribute(true)]
        public InventoryStatus InventoryStatus
        {
            get
            {
                return GM.gm.__INVENTORY_STATUSES.FirstOrDefault(x => x.ID == this.IDRichStatus);
            }
        }

        [DataMember(Order = 12, Name = "Inv Status", IsRequired = true)]
        public string InventoryStatusName
        {
            get
            {
                return this.InventoryStatus?.ToString() ?? "";
            }
        }

        public bool? IsDisabled
        {
            get
            {
                return mIsDisabled;
            }
            set
            {
                mIsDisabled = value;
                base.RaisePropertyChanged("IsDisabled");
            }
        }
        /// <summary>
        /// Looks up an application resource whose key is the Status enum name. The result is null
        /// when no resource has that key or when the resource is not a string.
        /// </summary>
        [IgnoreRenderAttribute(true)]
        public string StatusText
        {
            get
            {
                return (Application.Current.TryFindResource(this.Status.ToString())) as string;
            }
        }

        /// <summary>
        /// False both when TagsBox is null and when it is empty.
        /// </summary>
        public bool HasTags
        {
            get
            {
                return (this.TagsBox?.Count ?? 0) > 0;
            }
        }
        public StatusOfInventory Status
        {
            get
            {

                return mStatus;
            }
            set
            {
                mStatus = value;
                base.RaisePropertyChanged("Status");
            }
        }

        public bool mIsOpeningOneObject = false;
        [DontCopy(true)]
        public bool IsOpeningOneObject
        {
            get
            {
                return mIsOpeningOneObject;
            }
            set
            {
                mIsOpeningOneObject = value;
                RaisePropertyChanged("IsOpeningOneObject");
            }
        }

        public bool IsJustNowFound { get; set; }

        #endregion

        #region individual
        [IgnoreRenderAttribute(true)]

        public ObjectCreationSource ObjectCreationSource { get; set; }

        /// <summary>
        /// A value of 0 marks an object that has no TaggedProducts row yet; OnSaveIndividualObject
        /// inserts a row and stores the new identity here.
        /// </summary>
        [DataMember(Order = 2, Name = "Serial ID", IsRequired = true)]
        public long IDSerial
        {
            get
            {
                return mIDSerial;
            }
            set
            {
                mIDSerial = value;
                base.RaisePropertyChanged("IDSerial");
            }
        }

        /// <summary>
        /// ObjectFamily, ObjectFamilyName, CommonPhotoCount and PhotosAsString are all resolved
        /// from this ID.
        /// </summary>
        [DisplayAs("C_ID_FAMILY", true, null)]
        public int IDFamily
        {
            get
            {
                return mIDFamily; ;
            }
            set
            {
                mIDFamily = value;
                base.RaisePropertyChanged("IDFamily");
            }
        }
        public string ManualText
        {
            get
            {
                return mManualText;
            }
            set
            {
                mManualText = value; base.RaisePropertyChanged("ManualText");
            }
        }
        public DateTime? SavedStatusDateTime
        {
            get
            {
                return mSavedStatusDateTime;
            }
            set
            {
                mSavedStatusDateTime = value;
                base.RaisePropertyChanged("SavedStatusDateTime");
            }
        }
        public DateTime? CurrentStatusDateTime
        {
            get
            {

                return mCurrentStatusDateTime;
            }
            set
            {
                mCurrentStatusDateTime = value; base.RaisePropertyChanged("CurrentStatusDateTime");
            }
        }
        public DateTime? LastDate
        {
            get
            {
                return mLastDate;
            }
            set
            {
                mLastDate = value;
                base.RaisePropertyChanged("LastDate");
            }
        }

        [IgnoreRenderAttribute(true)]
        public ObservableCollection<HistoryRecord> History { get { return GetHistoryRecord(); } }
        /// <summary>
        /// Runs a database query on every call, and History calls it on every read. It loads all
        /// TagsLog rows for this serial, including rows flagged IsDeleted, and joins zone,
        /// responsible and phrase names. TagHex becomes text with CONVERT style 2 (hex digits) for
        /// nature 87, style 0 (raw characters) for 88, 89 and 91, and NULL for any other nature.
        /// </summary>
        public ObservableCollection<HistoryRecord> GetHistoryRecord()
        {
            ObservableCollection<HistoryRecord> allHistory = new ObservableCollection<HistoryRecord>();

            var allHsitory = Actions.PopulateSELECT($@"SELECT [IDRow]
                                ,[IDSerial]
                                ,[DateRegistered]
                                ,CASE 
	                            	WHEN IDNature = 87 THEN CONVERT([varchar](MAX), TagHex, 2)
	                            	WHEN IDNature = 88 THEN CONVERT([varchar](MAX), TagHex, 0)
	                            	WHEN IDNature = 89 THEN CONVERT([varchar](MAX), TagHex, 0)
	                            	WHEN IDNature = 91 THEN CONVERT([varchar](MAX), TagHex, 0)
	                             END as Tag
                                ,[logs].[IDZone]
	                            ,[Z].[ZoneName]
	                            ,[logs].[IDResponsible]
	                            ,[R].[FullName]
                                ,[IDAction]
                                ,[IDNature]
                                ,[logs].[IDComment]
                                ,[P].[StandardText]
                                ,[logs].[IsDeleted]
                                ,[IDUser]
                                ,[CommentsIds]
                            FROM [{GM._DB_}].[dbo].[TagsLog] logs
                            left join [{GM._DB_}].[dbo].[Responsibles] R on R.ID = logs.IDResponsible 
                            left join [{GM._DB_}].[dbo].[Zones] Z on logs.IDZone = Z.ID
                            left join [{GM._DB_}].[dbo].[Phrases] P on logs.IDComment = P.ID
                            where IDSerial = {IDSerial}");

            // Field<long> and Field<DateTime> throw if IDRow or DateRegistered is NULL, so those
            // columns must always be filled. Rows are returned in ascending IDRow order.
            allHistory = allHsitory.AsEnumerable().Select(m => new HistoryRecord()
            {
                ID = m.Field<long>("IDRow"),
                IDSerial = m.Field<long>("IDSerial"),
                IDZone = m.Field<int?>("IDZone"),
                ZoneName = m.Field<string>("ZoneName"),
                IDResponsible = m.Field<int?>("IDResponsible"),
                ResponsibleName = m.Field<string>("FullName"),
                Comment = m.Field<string>("StandardText"),
                DateRegistered = m.Field<DateTime>("DateRegistered"),
                IsDeleted = m.Field<bool?>("IsDeleted"),
                CommentsIds = m.Field<string>("CommentsIds"),
                Tag = m.Field<string>("Tag")

            })?.OrderBy(o => o.ID)?.ToObservableCollection() ?? new ObservableCollection<HistoryRecord>();

            return allHistory;
        }


        /// <summary>
        /// Each command is created once in the constructor and bound to one of the On... handlers.
        /// </summary>
        [IgnoreRenderAttribute(true)]
        public ICommand AddPseudoTag { get; }

        [IgnoreRenderAttribute(true)]
        public ICommand ReadFromAntennas { get; }

        [IgnoreRenderAttribute(true)]
        public ICommand AddManualTagByHand { get; }

        [IgnoreRenderAttribute(true)]
        public ICommand DeactivateSingleTag { get; }

        [IgnoreRenderAttribute(true)]
        public ICommand SaveIndividualObjectCommand { get; }

        [IgnoreRenderAttribute(true)]
        public ICommand DeleteIndividualObjectCommand { get; }

        [IgnoreRenderAttribute(true)]
        public ICommand GenerateUniqueInventoryIDCommand { get; }

        [IgnoreRenderAttribute(true)]
        public ICommand UseLastZoneResponsibleCommand { get; }

        /// <summary>
        /// Skips a tag whose tagid equals an existing one ignoring case; for example "E200AB" is
        /// not added when "e200ab" is already there. Because the two null fallbacks differ, a tag
        /// with a null tagid never matches and is always added. Added tags are marked JustTaken so
        /// the next save logs them.
        /// </summary>
        public void AddToTagBox(ITag tag)
        {
            lock (_itemsLockBox)
            {
                if (!(TagsBox.Select(o => o.tagid?.ToUpper() ?? "#$%#$").Contains(tag.tagid?.ToUpper() ?? "df3qr!!!||")))
                {
                    tag.JustTaken = true;
                    TagsBox.Add(tag);
                }
            }
        }
        /// <summary>
        /// Takes the same lock that was registered for TempTagsFound, so WPF reads and this removal
        /// do not overlap.
        /// </summary>
        public void RemoveFromTemp(ITag tag)
        {
            lock (_itemsLock)
            {
                TempTagsFound.Remove(tag);
            }
        }
        /// <summary>
        /// After the user confirms, this soft-deletes AddTag rows in TagsLog by matching the action
        /// and the tag bytes only, without IDSerial, so the tag is flagged under every object. EPC
        /// ids are converted as hex text (style 2) and others as characters (style 0), which
        /// matches how save wrote them. The dialog is shown while _itemsLockBox is held, so
        /// AddToTagBox callers on other threads wait until it is answered.
        /// </summary>
        public void RemoveFromTagsBox(ITag tag)
        {
            lock (_itemsLockBox)
            {
                if (MessageBox.Show(Application.Current.TryFindResource("C_SURE_DELETE?") as string, "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    bool status = Actions.PopulateNonQuery($"UPDATE [{GM._DB_}].[dbo].[TagsLog]  SET IsDeleted = 1 WHERE IDAction={(int)LogAction.AddTag} AND TagHex=CONVERT(varbinary(max), '{EscapeSql(tag.tagid)}', {(tag is EPCTag ? "2" : "0")})");

                    // The tag leaves TagsBox only when the UPDATE reports success; otherwise it
                    // stays and an error message is shown.
                    if (status)
                    {
                        this.TagsBox.Remove(tag);
                        MessageBox.Show(Application.Current.TryFindResource("C_DELETED") as string);
                    }
                    else
                    {
                        MessageBox.Show(Application.Current.TryFindResource("C_CANNOT_DELETE") as string);
                    }
                }
            }
        }

        #region methods
        /// <summary>
        /// Lock objects for the two synchronized collections. Anyone changing TempTagsFound or
        /// TagsBox must lock the matching object so WPF's synchronized reads stay consistent.
        /// </summary>
        private object _itemsLock = new object();
        private object _itemsLockBox = new object();


        /// <summary>
        /// Save uses DelegateCommand and the other commands use ActionCommand.
        /// </summary>
        public IndividualObject()
        {
            this.AddPseudoTag = new ActionCommand(this.OnAddPseudoTag);
            this.AddManualTagByHand = new ActionCommand(this.OnAddManualTagByHand);
            this.ReadFromAntennas = new ActionCommand(this.OnReadFromAntennas);
            this.DeactivateSingleTag = new ActionCommand(this.OnDeactivateSingleTag);
            this.SaveIndividualObjectCommand = new DelegateCommand(this.OnSaveIndividualObject);
            this.DeleteIndividualObjectCommand = new ActionCommand(this.OnDeleteIndividualObject);
            this.GenerateUniqueInventoryIDCommand = new ActionCommand(this.OnGenerateUniqueInventoryID);
            this.UseLastZoneResponsibleCommand = new ActionCommand(this.OnUseLastZoneResponsible);

            // Each lock is created before its collection is registered, because
            // EnableCollectionSynchronization keeps the exact lock instance that writers must
            // later use.
            _itemsLock = new object();
            TempTagsFound = new ObservableCollection<ITag>();
            // Allows bindings to follow changes made to the collection from non-UI threads, as
            // long as those changes are made under _itemsLock.
            BindingOperations.EnableCollectionSynchronization(this.TempTagsFound, _itemsLock);

            _itemsLockBox = new object();
            TagsBox = new ObservableCollection<ITag>();
            BindingOperations.EnableCollectionSynchronization(this.TagsBox, _itemsLockBox);

        }

        [IgnoreRenderAttribute(true)]
        public CLASS_IMAGE_EDITABLE ImageClass
        {
            get
            {
                return this.mImageClass;
            }
            set
            {
                this.mImageClass = value;
                RaisePropertyChanged("ImageClass");
            }
        }
        public CLASS_IMAGE_EDITABLE ActiveImageClass
        {
            get
            {
                return this.mActiveImageClass;
            }
            set
            {
                this.mActiveImageClass = value;
                RaisePropertyChanged("ActiveImageClass");
            }
        }

        [DontCopy(true)]
        [IgnoreRenderAttribute(true)]

        public ObservableCollection<CLASS_IMAGE_EDITABLE> AllImageClasses
        {
            get
            {
                return this.mAllImageClasses;
            }
            set
            {
                this.mAllImageClasses = value; base.RaisePropertyChanged("AllImageClasses");
            }
        }

        /// <summary>
        /// Also notifies PhotosAsString, whose text depends on the count.
        /// </summary>
        public int PhotoCount
        {
            get
            {
                return mPhotoCount;
            }
            set
            {
                mPhotoCount = value;
                base.RaisePropertyChanged("PhotoCount");
                base.RaisePropertyChanged("PhotosAsString");
            }
        }


        public int TotalImageSize { get; set; }


        [DataMember(Order = 8, Name = "Photo", IsRequired = true)]
        public string PhotosAsString
        {
            get
            {
                // Shows a family-image glyph when the family has an image, a camera glyph when
                // there are more photos than the shared family one, and then the count. For
                // example, HasImage true with PhotoCount 1 gives the glyph, a space and "1" with
                // no camera, because 1 - 1 = 0. With no image and no photos the result is a single
                // space.
                return $"{(this.ObjectFamily?.HasImage == true ? "䷀" : null)} {(PhotoCount - this.CommonPhotoCount > 0 ? "📷 " : null)}{(PhotoCount > 0 ? PhotoCount : null)}";
            }
        }

        /// <summary>
        /// The family's image counts as one shared photo, so PhotosAsString subtracts it before
        /// deciding whether to show the camera glyph.
        /// </summary>
        public int CommonPhotoCount
        {
            get
            {
                return this.ObjectFamily?.HasImage == true ? 1 : 0;
            }
        }
        public int? IDComment
        {
            get
            {
                return mIDComment;
            }
            set
            {
                mIDComment = value;
                base.RaisePropertyChanged("IDComment");
            }
        }
        /// <summary>
        /// Recomputed on every read from CommentsPhrases and joined with ", "; the field only keeps
        /// the last result.
        /// </summary>
        public string CommmentTexts
        {
            get
            {
                this.mCommentsTexts = string.Join(", ", CommentsPhrases.Select(p => p.StandardText).ToArray());
                return this.mCommentsTexts;
            }
        }

        public string CommentsIds
        {
            get
            {
                return this.mCommentsIds;
            }
            set
            {
                // CommentsPhrases is derived from these IDs, so its bindings are refreshed too.
                this.mCommentsIds = value; base.RaisePropertyChanged("CommentsIds"); base.RaisePropertyChanged("CommentsPhrases");
            }
        }

        [IgnoreRenderAttribute(true)]
        public ObservableCollection<RFPhrase> CommentsPhrases
        {
            get
            {
                // Recomputed from the global phrase list on every read, in that list's order and
                // not the order of the IDs. A collection assigned through the setter is replaced
                // on the next read.
                this.mCommentsPhrases = GM.gm.__PHRASES?.Where(p => CommentIdsArray.Contains(p.ID)).ToObservableCollection();
                return this.mCommentsPhrases;
            }
            set
            {
                this.mCommentsPhrases = value;
                base.RaisePropertyChanged("CommentsPhrases");
            }
        }

        [IgnoreRenderAttribute(true)]
        public int[] CommentIdsArray
        {
            get
            {
                // Parses the comma list leniently. For example, "3, 5,,x,3,0" drops the blank
                // entry, turns "x" into 0 through the failed TryParse, removes duplicates and
                // keeps only positive values, which gives [3,5]. A null CommentsIds gives an empty
                // array.
                var IDsList = CommentsIds?.Split(',').Where(x => !string.IsNullOrWhiteSpace(x)).Select(x =>
                {
                    int t;
                    _ = int.TryParse(x.Trim(), out t);
                    return t;
                })?.Distinct()?.Where(x => x > 0)?.ToArray();
                if (IDsList == null)
                {
                    IDsList = new int[0];
                }
                return IDsList;
            }
        }

        [IgnoreRenderAttribute(true)]
        public ObservableCollection<RFPhrase> CommentsPhrasesToAdd
        {
            get
            {
                return this.mCommentsPhrasesToAdd;
            }
            set
            {
                this.mCommentsPhrasesToAdd = value; base.RaisePropertyChanged("CommentsPhrasesToAdd");
            }
        }

        [DataMember(Order = 9, Name = "Comments", IsRequired = true)]
        public string Comment
        {
            get
            {
                return this.mComment;
            }
            set
            {
                this.mComment = value;
                base.RaisePropertyChanged("Comment");
            }
        }


        [DataMember(Order = 13, Name = "Price", IsRequired = true)]
        [MSSSQLType("money")]
        [ShowTotal()]
        public decimal Price
        {
            get
            {
                return this.mPrice;
            }
            set
            {
                this.mPrice = value;
                base.RaisePropertyChanged("Price");
            }
        }

        [MSSSQLType("nvarchar(max)")]
        public string Remarks
        {
            get
            {
                return this.mRemarks;
            }
            set
            {
                this.mRemarks = value; base.RaisePropertyChanged("Remarks");
            }
        }

        [MSSSQLType("nvarchar(max)")]
        public string SerialIMEI
        {
            get
            {
                return this.mSerialIMEI;
            }
            set
            {
                this.mSerialIMEI = value;
                base.RaisePropertyChanged("SerialIMEI");
            }
        }

        public int TotalQty
        {
            get
            {
                return mTotalQty;
            }
            set
            {
                mTotalQty = value;
                base.RaisePropertyChanged("TotalQty");
            }
        }

        /// <summary>
        /// Looked up on each read; null when no family has IDFamily.
        /// </summary>
        [IgnoreRenderAttribute(true)]

        public ObjectFamily ObjectFamily
        {
            get
            {
                return GM.gm.__OBJECT_FAMILIES.FirstOrDefault(o => o.ID == this.IDFamily);
            }
        }

        /// <summary>
        /// Also notifies ZoneName, which is computed from this ID.
        /// </summary>
        [IsImportant]
        public int? IDZone
        {
            get
            {
                return this.mIDZone;
            }
            set
            {
                this.mIDZone = value;
                base.RaisePropertyChanged("IDZone");
                base.RaisePropertyChanged("ZoneName");
            }
        }

        /// <summary>
        /// Computed by looking up IDResponsible; the IDResponsible setter raises the notification
        /// for this property.
        /// </summary>
        [DataMember(Order = 10, Name = "Responsible", IsRequired = true)]
        [IsImportant]
        public Responsible Responsible
        {
            get
            {
                return GM.gm.__RESPONSIBLES.FirstOrDefault(o => o.ID == IDResponsible);
            }
        }

        public int? IDResponsible
        {
            get
            {
                return this.mIDResponsible;
            }
            set
            {
                this.mIDResponsible = value;
                base.RaisePropertyChanged("IDResponsible");
                base.RaisePropertyChanged("Responsible");
            }
        }

        public int? IDDevice
        {
            get
            {
                return this.mIDDevice;
            }
            set
            {
                this.mIDDevice = value;
                base.RaisePropertyChanged("IDDevice");

            }
        }

        [DataMember(Order = 3, Name = "Object", IsRequired = true)]
        [DisplayAs("C_GUYQ", true,"")]
        [IsImportant]

        public string ObjectFamilyName
        {
            get
            {
                // Each read recomputes the name from IDFamily and overwrites the field, so a value
                // assigned through the setter is not returned. A fixed placeholder is returned
                // when the family is not found.
                return this.mObjectFamilyName = GM.gm?.__OBJECT_FAMILIES?.FirstOrDefault(o => o.ID == IDFamily)?.ObjectFamilyName ?? "o b j e c t  f a m i l y";
            }
            set
            {
                mObjectFamilyName = value;
            }
        }
        public string ObjectFamilyNameMaui { get; set; }
        [DataMember(Order = 4, Name = "FirstZone", IsRequired = true)]
        public string FirstZoneName
        {
            get
            {
                // A null IDZone is replaced by -2 before comparing, so it matches only a zone
                // whose ID is -2.
                return GM.gm?.__ZONES?.FirstOrDefault(o => o.ID == (IDZone ?? -2))?.FirstZoneName ?? "";
            }
        }

        [DataMember(Order = 5, Name = "FullZone", IsRequired = true)]
        public string FullZoneName
        {
            get
            {
                return GM.gm?.__ZONES?.FirstOrDefault(o => o.ID == (IDZone ?? -2))?.FullZoneName ?? "";
            }
        }

        [DataMember(Order = 6, Name = "Zone", IsRequired = true)]
        [IsImportant]

        public string ZoneName
        {
            get
            {
                // When the zone cannot be found, a fixed placeholder text is returned in place of
                // an empty string.
                return GM.gm?.__ZONES?.FirstOrDefault(o => o.ID == (IDZone ?? -2))?.ZoneName ?? " ա ն հ ա յ տ   գ ո տ ի ";
            }
        }

        [DataMember(Order = 7, Name = "Zone found in", IsRequired = true)]
        public string ZoneNameIsRealFoundIn
        {
            get
            {
                // Empty when no found-in zone is recorded (0 or less) or when it equals the
                // registered zone. For example, IDZone 4 with IDZoneFoundIn 4 gives "", while
                // IDZoneFoundIn 7 gives the name of zone 7.
                if (IDZoneFoundIn <= 0 || IDZoneFoundIn == IDZone) //տվյալները նույնը կլինեն դատարկ թողնելու համար
                {
                    return "";
                }
                return GM.gm?.__ZONES?.FirstOrDefault(o => o.ID == IDZoneFoundIn)?.ZoneName ?? "";
            }
        }

        public string IDExtZone { get; set; }
        public string IDExtResp { get; set; }
        [MSSSQLType("int")]
        public string IDObjectFamily { get; set; }
        public int IDCampaign { get; set; }

        [DontCopy(true)]
        [IgnoreRenderAttribute(true)]

        public UniqueList<ITag> Tags
        {
            get
            {
                return this.mTags;
            }
            set
            {
                this.mTags = value; base.RaisePropertyChanged("Tags");
            }
        }

        [DontCopy(true)]
        [IgnoreRenderAttribute(true)]
        public UniqueList<ITag> TagsFound
        {
            get
            {
                return this.mTagsFound;
            }
            set
            {
                this.mTagsFound = value;
                base.RaisePropertyChanged("TagsFound");
            }
        }

        [DontCopy(true)]
        [IgnoreRenderAttribute(true)]
        public ObservableCollection<ITag> ObsTempTagsFound
        {
            get
            {
                return this.mObsTempTagsFound;
            }
            set
            {
                this.mObsTempTagsFound = value;
                base.RaisePropertyChanged("ObsTempTagsFound");
            }
        }

        [DontCopy(true)]
        [IgnoreRenderAttribute(true)]

        public ObservableCollection<ITag> TempTagsFound
        {
            get
            {
                return this.mTempTagsFound;
            }
            set
            {
                this.mTempTagsFound = value; base.RaisePropertyChanged("TempTagsFound");
            }
        }

        [DontCopy(true)]
        [IgnoreRenderAttribute(true)]

        public UniqueList<ITag> BarCodesFound
        {
            get
            {
                return this.mBarCodesFound;
            }
            set
            {
                this.mBarCodesFound = value;
                base.RaisePropertyChanged("BarCodesFound");
            }
        }


        [DontCopy(true)]
        [IgnoreRenderAttribute(true)]

        public UniqueList<ITag> ItemWiseBarcodes
        {
            get
            {
                return this.mItemWiseBarcodes;
            }
            set
            {
                this.mItemWiseBarcodes = value;
                base.RaisePropertyChanged("ItemWiseBarcodes");
            }
        }

        [DontCopy(true)]
        [IgnoreRenderAttribute(true)]

        public UniqueList<ITag> UniqueBarcodes
        {
            get
            {
                return this.mUniqueBarcodes;
            }
            set
            {
                this.mUniqueBarcodes = value;
                base.RaisePropertyChanged("UniqueBarcodes");
            }
        }

        [DontCopy(true)]
        [IgnoreRenderAttribute(true)]

        public UniqueList<ITag> Manuals { get; set; }

        /// <summary>
        /// Each read builds a new set as the union of TagsFound and BarCodesFound, using ITag's
        /// equality. A set assigned through the setter is replaced on the next read.
        /// </summary>
        [DontCopy(true)]
        [IgnoreRenderAttribute(true)]

        public HashSet<ITag> AllTags
        {
            get
            {

                var ep = new HashSet<ITag>(this.TagsFound);
                mAllTags = new HashSet<ITag>(ep.Union(new HashSet<ITag>(this.BarCodesFound)));
                return mAllTags;
            }
            set
            {
                this.mAllTags = value;
                base.RaisePropertyChanged("AllTags");
            }
        }
        public bool JustTaken { get; set; }

        /// <summary>
        /// Each tag appears as its TagType description, a space and its tagid, and tags are
        /// separated by " | ". An empty TagsBox gives "".
        /// </summary>
        [DataMember(Order = 11, Name = "Tags", IsRequired = true)]
        public string TagsCommaSeparated
        {
            get
            {
                return string.Join(" | ", this.TagsBox.Select(o => EnumHelper.GetDescription(o.TagType) + " " + o.tagid));
            }
        }

        /// <summary>
        /// Only tags that are neither Epc nor NonTaggable are returned, for example barcode and
        /// manual tags.
        /// </summary>
        [IgnoreRenderAttribute(true)]
        [DontCopy(true)]

        public ITag[] PrintableTags
        {
            get
            {
                return TagsBox.Where(x => x.TagType != TagType.Epc && x.TagType != TagType.NonTaggable).ToArray();
            }
        }

        [IgnoreRenderAttribute(true)]
        [DontCopy(true)]
        [XmlIgnore]
        public ObservableCollection<ITag> TagsBox
        {
            get
            {
                return this.mTagsBox;
            }
            set
            {
                this.mTagsBox = value;
                base.RaisePropertyChanged("TagsBox");
            }
        }


        /// <summary>
        /// These three counts are recomputed from TagsBox on every read and each checks one
        /// TagType.
        /// </summary>
        public int Tag_EPC_Count
        {
            get
            {
                return TagsBox.Count(Tag => Tag.TagType == TagType.Epc);
            }
        }
        public int Tag_BarCode_Count
        {
            get
            {
                return TagsBox.Count(Tag => Tag.TagType == TagType.BarcodeUnique);
            }
        }
        public int Tag_Manual_Count
        {
            get
            {
                return TagsBox.Count(Tag => Tag.TagType == TagType.Manual);
            }
        }


        /// <summary>
        /// An explicit interface member with its own auto-property storage, separate from the
        /// public Tags list above.
        /// </summary>
        [IgnoreRenderAttribute(true)]
        [DontCopy(true)]
        List<CSLTagEPC> ISingularObject.Tags { get; set; }

        #endregion

        #region events
        /// <summary>
        /// Raised only through OnFoo.
        /// </summary>
        public event EventHandler Foo;
        #endregion

        public void OnAddPseudoTag(object io)
        {
        }
        public void OnAddManualTagByHand(object io)
        {
        }
        /// <summary>
        /// Only calls AddError with a fixed message and "base"; any exception it throws is
        /// swallowed.
        /// </summary>
        public void OnReadFromAntennas(object io)
        {
            try
            {
                this.AddError("Սնտենաներ", "base");
            }
            catch
            {

            }

        }
        /// <summary>
        /// Writes a DeactivateTag row for the global current object's serial, not necessarily for
        /// this instance. The tagid is converted to bytes with the default CONVERT style. io must
        /// be an ITag, because otherwise the cast gives null and reading tagid throws. The toast
        /// reports whether the insert succeeded.
        /// </summary>
        public void OnDeactivateSingleTag(object io)
        {
            var query = $@"INSERT INTO [{GM._DB_}].[dbo].[TagsLog]
                       ([DateRegistered]
                       ,[IDSerial]
                       ,[TagHex]
                       ,[BankInfo]
                       ,[Rssi]
                       ,[IDZone]
                       ,[IDAction]
                       ,[ActionData]
                       ,[IDDevice]
                       ,[AntennaName]
                       ,[IDNature])
                 VALUES (CURRENT_TIMESTAMP
                       ,{GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDSerial}
                       ,CONVERT(varbinary(max), '{((io as ITag).tagid)}')
                       ,null
                       ,NULL
                       ,NULL
                       ,{(int)LogAction.DeactivateTag}
                       ,null
                       ,NULL
                       ,NULL
                       ,NULL)";
            GM.gm.OnToast(Actions.PopulateNonQuery(query) ? new RFAlert { MessageResource = "C_DEACTIVATED", Color = ColorEnum.Ok } : new RFAlert { MessageResource = "C_NOT_SAVED", Color = ColorEnum.Error });
        }

        string mManualText;
        System.DateTime? mSavedStatusDateTime;
        DateTime? mCurrentStatusDateTime;

        DateTime? mLastDate;
        private ObservableCollection<CLASS_IMAGE_EDITABLE> mAllImageClasses;
        private int mPhotoCount;
        private int? mIDComment;
        private string mCommentsTexts;
        private string mCommentsIds;
        private ObservableCollection<RFPhrase> mCommentsPhrases;
        private string mComment;
        private decimal mPrice;
        private string mRemarks;
        private string mSerialIMEI;
        private int mTotalQty;

       

        private int? mIDZone;
        private int? mIDResponsible;
        private int? mIDDevice;

        private string mObjectFamilyName;
        private long mIDSerial;
        private int mIDFamily;


        /// <summary>
        /// Contains no await, so it runs synchronously. After confirmation it soft-deletes the
        /// TaggedProducts row of the global current object, writes a CRUD log row to the _LOGS
        /// database with this instance's serial, then removes the object from the cached list and
        /// clears the current object. The success of the log insert is not checked.
        /// </summary>
        public async void OnDeleteIndividualObject(object iox)
        {
            if (MessageBox.Show(Application.Current.TryFindResource("C_SURE_DELETE?") as string, "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {

                // IsDeleted is set to 1 and the row is kept; nothing else below runs unless this
                // UPDATE reports success.
                if (Actions.PopulateNonQuery($@"UPDATE  [{GM._DB_}].[dbo].[TaggedProducts] SET [IsDeleted]=1 WHERE ID= {GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDSerial}"))
                {

                    //ԼՈԳԱՎՈՐՈՒՄ
                    Actions.PopulateNonQuery($@"INSERT INTO [{GM._DB_}_LOGS].[dbo].[ax_CrudLogs]          
                            (   [IDEntity]
                               ,[DocNature]
                               ,[EntityNature]
                               ,[OperationNature]
                               ,[IDUser]
                               ,[LogDate]
                               ,[MetaData]
                               ,[ClassType])
                            VALUES
                               ({IDSerial}
                               ,NULL
                               ,{(int)TetrDocTypes.TAGGED_PRODUCTS}
                               ,{(int)OperationNature.Remove}
                               ,{GM.gm.__CURRENT_USER.ID}
                               ,CURRENT_TIMESTAMP
                               ,N'[IsDeleted] {"\""}{false}{"\""} -> {"\""}{true}{"\""}'
                               ,{(int)ClassType.IndividualObject}
                               );");

                    // The "deleted" message and the clearing of the current object happen only
                    // when the serial is also found in __OBJECTS_INDIVIDUAL.
                    var available = GM.gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(o => o.IDSerial == GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDSerial);

                    if (available != null)
                    {
                        GM.gm.__OBJECTS_INDIVIDUAL.Remove(available);

                        MessageBox.Show(Application.Current.TryFindResource("C_DELETED") as string);

                        GM.gm.__CURRENT_INDIVIDUAL_OBJECT = null;
                    }
                }
                else
                {
                    MessageBox.Show(Application.Current.TryFindResource("C_CANNOT_DELETE") as string);
                }

            }
        }
        /// <summary>
        /// Օբյեկտը պահպանելու գործողությունը Individual ռեժիմում
        /// </summary>
        /// <param name="iox"></param>
        public async void OnSaveIndividualObject(object iox)
        {
            // Steps, in order: blank IDs become "", the differences against the saved snapshot are
            // computed, a duplicate inventory ID stops the save, a new row is inserted when the
            // serial is 0, newly taken tags are logged, attributes are updated and logged, and
            // images are saved. The method reads and writes both this instance and
            // GM.gm.__CURRENT_INDIVIDUAL_OBJECT, so results are consistent only when they are the
            // same object.
            try
            {



                // A whitespace-only ID is stored as "" so the duplicate check below skips it. The
                // difference map computed next feeds both SaveLog and the transaction block after
                // the try.
                if (string.IsNullOrWhiteSpace(GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory))
                {
                    this.IDInventory = "";
                }
                ///Փոփոխությունների դեթալիզացիան
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT_Differences = ClassComparer.GetDifferenceOfClassInstances(GM.gm.__CURRENT_INDIVIDUAL_OBJECT_originalInstance, GM.gm.__CURRENT_INDIVIDUAL_OBJECT);

                if (!string.IsNullOrWhiteSpace(GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory))
                {
                    // Compares trimmed, lower-cased IDs and skips the object itself by serial. For
                    // example, "ab12 " on another object counts as a duplicate of "AB12".
                    var sd = GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.IDInventory != null && (o.IDInventory ?? "#$%$").Trim().ToLower() == (GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory ?? "##$").Trim().ToLower() && o.IDSerial != GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDSerial);

                    if (sd?.Count() >= 1)
                    {
                        GM.gm.OnToast(new RFAlert { Message = Application.Current.TryFindResource("C_SAME_ID_INVENTORY_IS_AVAILABLE") as string, Color = ColorEnum.Error });

                        // The rejected ID is rolled back to the last known value. An empty known
                        // value turns both fields into null, and the save then stops before
                        // anything is written.
                        if (this.TempIDInventory.Length == 0)
                        {
                            this.IDInventory = this.TempIDInventory = null;
                        }
                        else
                        {
                            this.IDInventory = this.TempIDInventory;
                        }


                        return;
                    }
                }

                // id begins as the current serial and is replaced by the new identity when a row
                // is inserted, so tag log rows use the right serial.
                var id = IDSerial;
                var me = this;
                var changeHappened = false;

                if(me.IDSerial == 0)
                {
                    // Inserts the family, the inventory ID and a timestamp in one transaction and
                    // returns SCOPE_IDENTITY as bigint. A null inventory ID interpolates as
                    // nothing and is stored as an empty string.
                    var insertQ = $@"
                   BEGIN TRAN TAGGEDPROD
                        INSERT INTO [{GM._DB_}].[dbo].[TaggedProducts]
                        ([IDObjectFamily]
                        ,[IDInventory]
                        ,[DateRegistered]
                        ) 
                        VALUES 
                        ({me.IDFamily}, N'{EscapeSql(me.IDInventory)}'
                        ,CURRENT_TIMESTAMP
                        );
 
                      SELECT CAST(SCOPE_IDENTITY() AS bigint);
                  COMMIT TRAN TAGGEDPROD
                ";

                    id = 0;
                    // TryParse leaves id at 0 when the scalar is null or not numeric, and that 0
                    // is then written back as the serial.
                    long.TryParse(Actions.PopulateSCALAR(insertQ)?.ToString() ?? "", out id);

                    //այսինքն առաջին անգամ ենք գրանցում, դիմագծում իրեր
                    GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDSerial = id;
                    changeHappened = true;
                }

                //Դրան տեղափոխվելուն պես արդեն կա ID-ն դե
                if (me.TagsBox.Count > 0)
                {
                    // Builds one multi-row VALUES list from only the JustTaken tags. Each row ends
                    // with a comma that is removed before the insert. Barcode and EPC rows store
                    // the negated rssi; manual rows store 0. The device falls back to 44 and the
                    // antenna name to "RF" or "M". IDNature receives the numeric TagType.
                    var tagsLogValues = @"";
                    foreach (var tg in GM.gm.__CURRENT_INDIVIDUAL_OBJECT.TagsBox.Where(o => o.JustTaken))
                    {

                        var barcodeTag = (tg as BarcodeTag);

                        if (barcodeTag != null)
                        {
                            tagsLogValues += $@"(CURRENT_TIMESTAMP
                       ,{id}
                       ,CONVERT(varbinary(max), '{EscapeSql(barcodeTag.tagid)}')
                       ,null
                       ,{-1 * barcodeTag.rssi}
                       ,{me.IDZone?.ToString() ?? "NULL"}
                       ,{(int)LogAction.AddTag}
                       ,null
                       ,{(GM.gm?.__CURRENT_DEVICE?.ID ?? 44)}
                       ,N'{EscapeSql(barcodeTag.capturepoint_id ?? "RF")}'
                       ,{(int)barcodeTag.TagType}
                       ,'{EscapeSql(me.CommentsIds)}' ),";
                        }

                        //manual
                        var manualTag = (tg as ManualTag);

                        if (manualTag != null)
                        {
                            tagsLogValues += $@"(CURRENT_TIMESTAMP
                       ,{id}
                       ,CONVERT(varbinary(max), '{EscapeSql(manualTag.tagid)}')
                       ,null
                       ,0
                       ,{me.IDZone?.ToString() ?? "NULL"}
                       ,{(int)LogAction.AddTag}
                       ,null
                       ,{(GM.gm?.__CURRENT_DEVICE?.ID ?? 44)}
                       ,N'{EscapeSql(manualTag.capturepoint_id ?? "M")}',
                       {(int)manualTag.TagType}
                       ,'{EscapeSql(me.CommentsIds)}'),";
                        }



                        var epcTag = (tg as EPCTag);

                        if (epcTag != null)
                        {
                            // Joining '0x' with the hex digits and converting with style 1 turns a
                            // tagid such as "E200" into the bytes E2 00, which matches the style 2
                            // conversion used when reading and deleting EPC tags.
                            tagsLogValues += $@"(CURRENT_TIMESTAMP
                       ,{id}
                       ,CONVERT(varbinary(max), '0x'+'{EscapeSql(epcTag.tagid)}', 1)
                       ,null
                       ,{-1 * epcTag.rssi}
                       ,{me.IDZone?.ToString() ?? "NULL"}
                       ,{(int)LogAction.AddTag}
                       ,null
                       ,{(GM.gm?.__CURRENT_DEVICE?.ID ?? 44)}
                       ,N'{EscapeSql(epcTag.capturepoint_id ?? "RF")}'
                       ,{(int)epcTag.TagType}
                       ,'{EscapeSql(me.CommentsIds)}'),";
                        }
                    }

                    // When no tag is JustTaken, no insert is sent. changeHappened is still set
                    // below whenever TagsBox has any tags.
                    if ((tagsLogValues?.Length ?? 0) > 0)
                    {
                        tagsLogValues = tagsLogValues.Substring(0, tagsLogValues.Length - 1);



                        var query = $@"INSERT INTO [{GM._DB_}].[dbo].[TagsLog]
                       ([DateRegistered]
                       ,[IDSerial]
                       ,[TagHex]
                       ,[BankInfo]
                       ,[Rssi]
                       ,[IDZone]
                       ,[IDAction]
                       ,[ActionData]
                       ,[IDDevice]
                       ,[AntennaName]
                       ,[IDNature]
                       ,[CommentsIds]
                   )
                 VALUES
                       {tagsLogValues}";

                        // Clearing JustTaken only after a successful insert means a failed batch
                        // is retried on the next save, and a successful one is not written twice.
                        if (Actions.PopulateNonQuery(query))
                        {
                            foreach (var taken in GM.gm.__CURRENT_INDIVIDUAL_OBJECT.TagsBox.Where(o => o.JustTaken))
                            {
                                taken.JustTaken = false;
                            }
                            GM.gm.OnToast(new RFAlert { MessageResource = "C_SAVED", Color = ColorEnum.Ok });
                        }
                        else
                        {
                            GM.gm.OnToast(new RFAlert { MessageResource = "C_NOT_SAVED", Color = ColorEnum.Error });
                        }
                    }

                    changeHappened = true;
                }
                //end tags save

                if (me.IDSerial > 0 &&
                 (me.Comment != null || me.CommentsIds != null || me.IDInventory != null || (me.IDZone ?? -1) > -1 || (me.IDResponsible ?? -1) > -1 || (me.IDDevice ?? -1) > -1))
                {
                    // TaggedProducts is updated only when the inventory ID differs from the last
                    // known value. Afterwards Temp takes the new value, so the next save skips the
                    // UPDATE until the ID changes again.
                    if (me.IDInventory != me.TempIDInventory)
                    {
                        var query = $@"UPDATE  [{GM._DB_}].[dbo].[TaggedProducts]
                                      SET [IDObjectFamily]={me.IDFamily}
                                         ,[IDInventory]=N'{(me.IDInventory != null ? EscapeSql(me.IDInventory) : "NULL")}'
                                      WHERE ID= {me.IDSerial}";

                        id = 0;
                        long.TryParse(Actions.PopulateSCALAR(query)?.ToString() ?? "", out id);
                        me.TempIDInventory = me.IDInventory;
                    }

                    // Rewrites CommentsIds in normalized form; for example "3, 5,,3" becomes
                    // "3,5". This also raises the CommentsIds and CommentsPhrases notifications.
                    me.CommentsIds = String.Join(",", me.CommentIdsArray.Select(x => x));

                    // Writes one attribute-change row. Zone, device, responsible and comment IDs
                    // below 0 become SQL NULL, and the device ID is stored in the IDDeviceType
                    // column.
                    var query4 = $@"INSERT INTO [{GM._DB_}].[dbo].[TagsLog]
                       ([DateRegistered]
                       ,[IDSerial]
                       ,[IDZone]
                       ,[IDAction]
                       ,[IDDeviceType]
                       ,[IDResponsible]
                       ,[IDComment]
                       ,[CommentsIds]
                    )
                    VALUES 
                       (CURRENT_TIMESTAMP
                       ,{me.IDSerial}
                       ,{((me.IDZone ?? -1) > -1 ? me.IDZone.ToString() : "NULL")}
                       ,{(int)LogAction.ChangeproductAttributes}
                       ,{((me.IDDevice ?? -1) > -1 ? me.IDDevice.ToString() : "NULL")}
                       ,{((me.IDResponsible ?? -1) > -1 ? me.IDResponsible.ToString() : "NULL")}
                       ,{((me.IDComment ?? -1) > -1 ? me.IDComment.ToString() : "NULL")}
                       ,'{(!string.IsNullOrWhiteSpace(me.CommentsIds) ? me.CommentsIds.ToString() : "NULL")}'
                       )";

                    if (Actions.PopulateNonQuery(query4))
                    {
                        // After a successful insert, the differences are sent to SaveLog. The
                        // snapshot is then replaced with a deep copy so the next comparison starts
                        // from the saved state. The transaction block below still uses the
                        // differences computed before this point.
                        await TetrServerActions.SaveLog(GM.gm.__CURRENT_INDIVIDUAL_OBJECT.GetType(), (int)me.IDSerial, GM.gm.__CURRENT_USER.ID, OperationNature.Change,TetrDocTypes.TAGGED_PRODUCTS,GM._DB_,GM.gm.__CURRENT_INDIVIDUAL_OBJECT_Differences);
                        GM.gm.OnToast(new RFAlert { MessageResource = "C_SAVED", Color = ColorEnum.Ok });
                        GM.gm.__CURRENT_INDIVIDUAL_OBJECT_originalInstance = ClassComparer.DeepCopyReflection(GM.gm.__CURRENT_INDIVIDUAL_OBJECT);
                        changeHappened = true;
                    }
                    else
                    {
                        GM.gm.OnToast(new RFAlert { MessageResource = "C_NOT_SAVED", Color = ColorEnum.Error });
                    }
                }

                // Images are saved only when AllImageClasses has items. Convert.ToInt32 throws
                // OverflowException for a serial above int.MaxValue, and the catch below reports
                // it.
                if ((me.AllImageClasses?.Count ?? 0) > 0)
                {
                    Methods.SAVE_OBJECT_IMAGES(me.AllImageClasses, Convert.ToInt32(me.IDSerial));

                    GM.gm.__CURRENT_INDIVIDUAL_OBJECT.PhotoCount = GM.gm.__CURRENT_INDIVIDUAL_OBJECT.AllImageClasses.Count;
                }

                // This message is shown only when no insert, tag log or attribute update happened.
                if (!changeHappened)
                {
                    GM.gm.OnToast(new RFAlert { Message = "Ոչինչ չի փոխվել", Color = ColorEnum.Ok });
                }
            }
            catch (Exception ex)
            {
                // The method returns here, so the transaction record and the settings for the last
                // zone and responsible are not written after a failure.
                GM.gm.OnToast(new RFAlert { Message = "OBJ088: Save error, try again. " + ex.Message, Color = ColorEnum.Error });
                return;
            }

            // Remembers the letter prefix for OnGenerateUniqueInventoryID. The regex splits at
            // every point where a letter is followed by a digit: "INV00042" gives "INV" and
            // "00042" and the prefix is stored, while "A1B2" gives three parts and "AB-12" gives
            // one, so neither changes the setting.
            if (!string.IsNullOrWhiteSpace(IDInventory))
            {
                var n = System.Text.RegularExpressions.Regex.Split(IDInventory, @"(?<=\p{L})(?=\p{N})");

                if (n.Count() == 2 && int.TryParse(n[1], out int v))
                {
                    Properties.Settings.Default.NextIDInventory = n[0];
                }

            }

            // ============== transactions ==================

            var t = new Transaction();
            // Convert.ToInt32 throws OverflowException for a serial above int.MaxValue, and this
            // part is outside the try.
            t.IDSerial = Convert.ToInt32(this.IDSerial);

            bool responsibleChanged = false, zoneChanged = false;

            // Each difference entry holds the old value as Item1 and the new value as Item2, and a
            // null becomes 0. For example, a move from zone 3 to zone 8 gives sender 3 and
            // receiver 8.
            if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT_Differences.ContainsKey("IDZone"))
            {
                zoneChanged = true;
                t.IDZoneSender = (int)(GM.gm.__CURRENT_INDIVIDUAL_OBJECT_Differences["IDZone"].Item1 ?? 0);
                t.IDZoneReceiver = (int)(GM.gm.__CURRENT_INDIVIDUAL_OBJECT_Differences["IDZone"].Item2 ?? 0);
            }

            if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT_Differences.ContainsKey("IDResponsible"))
            {
                responsibleChanged = true;
                t.IDResponsibleSender = (int)(GM.gm.__CURRENT_INDIVIDUAL_OBJECT_Differences["IDResponsible"].Item1 ?? 0);
                t.IDResponsibleReceiver = (int)(GM.gm.__CURRENT_INDIVIDUAL_OBJECT_Differences["IDResponsible"].Item2 ?? 0);
            }

            // When the responsible did not change, both sides get the current responsible, so a
            // zone-only move records the same person as sender and receiver.
            if (!GM.gm.__CURRENT_INDIVIDUAL_OBJECT_Differences.ContainsKey("IDResponsible")) //Attention!
            {
                t.IDResponsibleSender = GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDResponsible;
                t.IDResponsibleReceiver = GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDResponsible;
            }

            // A row is written only when the zone or the responsible changed. The bool fields are
            // sent as the quoted text True or False, and the dates go through SqlDate.
            if (responsibleChanged || zoneChanged)
            {
                t.Date = DateTime.Now;

                var qs = $@"BEGIN TRAN TRANS
                        INSERT INTO [{GM._DB_}].[dbo].[Transactions] (
                                                                     [IDSerial]
                                                                    ,[IDZoneSender]
                                                                    ,[IDZoneReceiver]
                                                                    ,[IDResponsibleSender]
                                                                    ,[IDResponsibleReceiver]
                                                                    ,[Date]
                                                                    ,[PrintCount]
                                                                    ,[ReceiverAccepted]
                                                                    ,[ReceiverAcceptionDate]
                                                                    ,[SuperiorAccepted]
                                                                    ,[SuperiorAcceptedDate])
                                                                    VALUES  (
                                                                    {this.IDSerial},
                                                                    {t.IDZoneSender?.ToString() ?? "NULL"}, 
                                                                    {t.IDZoneReceiver?.ToString() ?? "NULL"},
                                                                    {t.IDResponsibleSender?.ToString() ?? "NULL"}, 
                                                                    {t.IDResponsibleReceiver?.ToString() ?? "NULL"},
                                                                    {SqlDate(t.Date)},
                                                                    {t.PrintCount?.ToString() ?? "NULL"},
                                                                    '{t.ReceiverAccepted}',
                                                                    {SqlDate(t.ReceiverAcceptionDate)},
                                                                    '{t.SuperiorAccepted}',
                                                                    {SqlDate(t.SuperiorAcceptedDate)}
                                                                    )
                        SELECT CAST(SCOPE_IDENTITY() AS INT);
                       COMMIT TRAN TRANS";

                // When the scalar is null the fallback text gives the ID -22; the transaction is
                // then added to the global list either way.
                t.ID = Convert.ToInt32(Actions.PopulateSCALAR(qs)?.ToString() ?? "-22");

                GM.gm.__TRANSACTIONS.Add(t);

            }

            // Saved for OnUseLastZoneResponsible. A null becomes -1, and that command ignores any
            // value of 0 or less.
            Properties.Settings.Default.NextIDResponsible = GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDResponsible ?? -1;
            Properties.Settings.Default.NextIDZone = GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDZone ?? -1;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Works on the global current object, not necessarily this instance. Each pending phrase
        /// is inserted on its own and the results are ignored. The phrase cache is then reloaded by
        /// blocking on the fetch, falls back to an empty collection when the fetch returns null,
        /// and the pending list is cleared.
        /// </summary>
        public void SaveNewPhrases()
        {
            if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT.CommentsPhrasesToAdd.Count > 0)
            {
                foreach (var tempPhrase in GM.gm.__CURRENT_INDIVIDUAL_OBJECT.CommentsPhrasesToAdd)
                {
                    var insertPhraseQry = $@"BEGIN TRAN PHRASE
                            INSERT INTO [{GM._DB_}].[dbo].[Phrases] 
                                       ([StandardText])
                                VALUES (N'{EscapeSql(tempPhrase.StandardText)}');
                            COMMIT TRAN PHRASE;";

                    _ = Actions.PopulateNonQuery(insertPhraseQry);
                }

                //update phrases in GM
                GM.gm.__PHRASES = Fetcher.GetPhrases().Result ?? new ObservableCollection<RFPhrase>();
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.CommentsPhrasesToAdd = new ObservableCollection<RFPhrase>();
            }
        }

        #endregion

        public string IDInventoryHEX { get; set; }


        /// <summary>
        /// The prefix comes from settings or, when that is blank, from the company default. MAX
        /// compares IDInventory as text, so with uneven widths "INV9" is chosen over "INV10". When
        /// the scalar result is null the current ID is left unchanged.
        /// </summary>
        private void OnGenerateUniqueInventoryID(object obj)
        {
            var inventPrefix = Properties.Settings.Default.NextIDInventory;
            if (string.IsNullOrWhiteSpace(inventPrefix))
            {
                inventPrefix = GM.gm.__COMPANYINFO.DefaultInventoryNumberSuffix;
            }

            var inventLastValText = Actions.PopulateSCALAR($"SELECT MAX(IDInventory) FROM [{GM._DB_}].[dbo].[TaggedProducts] WHERE IDInventory Like N'{EscapeSql(inventPrefix)}%'");

            if (inventLastValText != null)
            {
                var newInventVal = GenerateNewInventoryIDBasedOnOldValue(inventLastValText.ToString());
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory = newInventVal;
            }
        }

        /// <summary>
        /// For example, "INV00042" splits into "INV" and "00042", and v becomes 43. The configured
        /// prefix is used ahead of the split prefix, and the number is padded to the old digit
        /// count, which gives "INV00043". "X99" gives "X100", because the D format pads but never
        /// truncates.
        /// </summary>
        static string GenerateNewInventoryIDBasedOnOldValue(string rs)
        {
            string[] n = System.Text.RegularExpressions.Regex.Split(rs, @"(?<=\p{L})(?=\p{N})");

            var newResult = "";
            var inventPrefix = Properties.Settings.Default.NextIDInventory;
            if (string.IsNullOrWhiteSpace(inventPrefix))
            {
                inventPrefix = GM.gm.__COMPANYINFO.DefaultInventoryNumberSuffix;
            }
            // A value that does not split into exactly two parts, or whose number overflows int,
            // goes to the else branch.
            if (n.Count() == 2 && int.TryParse(n[1], out int v))
            {
                v = v + 1;


                newResult = newResult + (inventPrefix ?? n[0]); // newResult = 1202*
                newResult += $"{v.ToString("D" + n[1].Length)}"; //newResult = 1202*+20986
            }
            else
            {
                // Tries prefix + "00001", then "00002", "00003" and so on until the value is not
                // used. Only the in-memory object list is checked, not the database.
                newResult = inventPrefix + "00001";
                var tempCount = 2;
                while (GM.gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(o => o.IDInventory == newResult) != null)
                {
                    newResult = inventPrefix + $"{tempCount.ToString("D" + 5)}";
                    tempCount++;
                }


            }

            return newResult;
        }



        /// <summary>
        /// Reuses the zone and responsible saved at the end of the last save; values of 0 or less
        /// are skipped and leave the current value.
        /// </summary>
        private void OnUseLastZoneResponsible(object obj)
        {
            if (Properties.Settings.Default.NextIDResponsible > 0)
            {
                IDResponsible = Properties.Settings.Default.NextIDResponsible;
            }

            if (Properties.Settings.Default.NextIDZone > 0)
            {
                IDZone = Properties.Settings.Default.NextIDZone;
            }
        }

        public void OnFoo()
        {
            this.Foo?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the Status notification without changing the value, so bindings to Status and
        /// StatusText re-read it.
        /// </summary>
        public void RaiseStatus()
        {
            this.RaisePropertyChanged("Status");
        }

        /// <summary>
        /// Lists all tag IDs, then the inventory ID, serial, family, zone and responsible. The
        /// comment is added only when it is non-empty.
        /// </summary>
        public override string ToString()
        {
            return $"{string.Join(" ", this.TagsBox.Select(o => o.tagid))} [ID: {IDInventory}] [Serial: {IDSerial}] {ObjectFamilyName} ⚑{ZoneName} " +
                $"👤{Responsible} {(!string.IsNullOrEmpty(this.Comment) ? $"▲▲▲ Comment:{this.Comment}" : "")}";
        }

        /// <summary>
        /// Uses the same case-insensitive duplicate rule as AddToTagBox, under _itemsLock. In
        /// search mode any new tag marks the object found and empties the list, so the next tag is
        /// checked again. Outside search mode IsFound becomes false. Setting IsFound to true can
        /// also assign the default rich status.
        /// </summary>
        public void AddTempTag(ITag tempTag)
        {
            lock (_itemsLock)
            {
                if (!(TempTagsFound.Select(o => o.tagid?.ToUpper() ?? "dsf$$@@@").Contains(tempTag.tagid?.ToUpper() ?? "$@@@YYY")))
                {
                    this.TempTagsFound.Add(tempTag);

                    if (GM.gm.__SEARCH_MODE)
                    {
                        this.IsFound = true;

                        this.TempTagsFound.Clear();
                    }
                    else
                    {
                        this.IsFound = false;
                    }
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so the value fits inside a quoted SQL literal; for example O'Brien
        /// becomes O''Brien. A null stays null and interpolates as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Formats with the invariant culture as a quoted 'yyyy-MM-ddTHH:mm:ss.fff' literal, and a
        /// missing value becomes the unquoted keyword NULL.
        /// </summary>
        private static string SqlDate(DateTime? value)
        {
            return value.HasValue ? "'" + value.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture) + "'" : "NULL";
        }
    }
}
