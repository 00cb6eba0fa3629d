/*
 * Holds GM's shared window state and the small GMIntegrations model that sits beside it. Almost
 * every property writes its backing field through Set, so any binding hears about it. Some lists
 * are built on first read from the database with ??=, some are filled by other code, and a few are
 * derived and rebuilt on each read. For the derived ones, the setter of the source list also
 * announces the derived name, since an in-place Add or Remove on the source announces nothing for
 * them. The reader section pairs a lock-guarded tag set with fixed-size queues that are fed from
 * the reader side.
 */
using MaterialDesignThemes.Wpf;
using RFCommon.ApiConnectors;
using RFCommon.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using TetrFramework;

namespace RFCommon
{
    /// <summary>
    /// The instance data of GM. Every property announces its change, because the windows bind to
    /// them. Master lists that no start-up code loads are read lazily through their Fetcher
    /// loader (as Attributes.__ATTRIBUTES does); setting one to null makes the next read reload it.
    /// </summary>
    public partial class GM
    {
        /// <summary>
        /// Stores the value and then raises the change under the caller's property name. It never
        /// compares the new value with the old one, so assigning the same value still notifies
        /// every binding. Setters that need to refresh other names call RaisePropertyChanged again
        /// after Set.
        /// </summary>
        void Set<T>(ref T field, T value, [CallerMemberName] string name = null) { field = value; RaisePropertyChanged(name); }

        #region Connection and session

        /// <summary>
        /// Read from the settings only once, when GM is constructed. Unlike LocalDBHost, setting
        /// UseRemote does not write the value back to the settings, so the choice is not saved for
        /// the next start.
        /// </summary>
        bool mUseRemote = Settings.Default.UseRemoteDB;
        /// <summary>True while DBSettings points at the remote server (see RefreshDBSettings).</summary>
        public bool UseRemote { get => mUseRemote; set => Set(ref mUseRemote, value); }
        /// <summary>
        /// Has no backing field: every read goes straight to the settings, and every write saves
        /// the settings file before notifying, so the host persists across runs.
        /// </summary>
        public string LocalDBHost { get => Settings.Default.LocalDBHost; set { Settings.Default.LocalDBHost = value; Settings.Default.Save(); RaisePropertyChanged(); } }
        /// <summary>
        /// Starts at 30 and is stored as given, with no range check.
        /// </summary>
        int mCommandTimeout = 30;
        public int CommandTimeout { get => mCommandTimeout; set => Set(ref mCommandTimeout, value); }
        /// <summary>
        /// Null until some code assigns a connection object; nothing in this class creates one.
        /// </summary>
        CLASS_SQL_CONNECTION m__CREATE_NEW_SQL_CONNECTION;
        public CLASS_SQL_CONNECTION __CREATE_NEW_SQL_CONNECTION { get => m__CREATE_NEW_SQL_CONNECTION; set => Set(ref m__CREATE_NEW_SQL_CONNECTION, value); }
        /// <summary>
        /// Filled lazily by the getter below, which caches the result without raising a change. If
        /// Actions.GetAvailableBackups returns null, the field stays null and the next read queries
        /// the server again. Assigning null has the same effect, so the next read reloads the list.
        /// </summary>
        DataTable m__BACKUP_LIST;
        /// <summary>Backups on the server (Actions.GetAvailableBackups): read on first use (the backup list of the settings), again by Refresh__BACKUP_LIST.</summary>
        public DataTable __BACKUP_LIST { get => m__BACKUP_LIST ??= Actions.GetAvailableBackups(); set => Set(ref m__BACKUP_LIST, value); }
        /// <summary>
        /// Starts as an empty collection rather than null, so a binding can enumerate it before any
        /// size data is loaded.
        /// </summary>
        ObservableCollection<DBSize> mSizes = new ObservableCollection<DBSize>();
        public ObservableCollection<DBSize> Sizes { get => mSizes; set => Set(ref mSizes, value); }

        /// <summary>
        /// The four status strings start as null and the two flags start as false. Until the status
        /// setters run, the UI therefore shows no text and a not-ok state.
        /// </summary>
        string mCONN_LAN_STATUS_TEXT, mCONN_LAN_STATUS_COLOR, mCONN_STATUS_TEXT, mCONN_STATUS_COLOR;
        bool mCONN_LAN_IS_OK, mCONN_IS_OK;
        /// <summary>Network status line (Set_CONN_LAN_STATUS): text, colour name, ok.</summary>
        public string CONN_LAN_STATUS_TEXT { get => mCONN_LAN_STATUS_TEXT; set => Set(ref mCONN_LAN_STATUS_TEXT, value); }
        public string CONN_LAN_STATUS_COLOR { get => mCONN_LAN_STATUS_COLOR; set => Set(ref mCONN_LAN_STATUS_COLOR, value); }
        public bool CONN_LAN_IS_OK { get => mCONN_LAN_IS_OK; set => Set(ref mCONN_LAN_IS_OK, value); }
        /// <summary>Server status line (Set_CONN_STATUS): text, colour name, ok.</summary>
        public string CONN_STATUS_TEXT { get => mCONN_STATUS_TEXT; set => Set(ref mCONN_STATUS_TEXT, value); }
        public string CONN_STATUS_COLOR { get => mCONN_STATUS_COLOR; set => Set(ref mCONN_STATUS_COLOR, value); }
        public bool CONN_IS_OK { get => mCONN_IS_OK; set => Set(ref mCONN_IS_OK, value); }

        /// <summary>
        /// Both values start at 0 or null and are written by other code. Memory is held as a long,
        /// while CPU usage is a preformatted string.
        /// </summary>
        long m__MEMORY_USED;
        string m__CPU_USED;
        public long __MEMORY_USED { get => m__MEMORY_USED; set => Set(ref m__MEMORY_USED, value); }
        public string __CPU_USED { get => m__CPU_USED; set => Set(ref m__CPU_USED, value); }

        /// <summary>
        /// Null until someone logs in and assigns a user. Readers that check IsAdmin or UserRights
        /// must handle null before that happens.
        /// </summary>
        User m__CURRENT_USER;
        /// <summary>The logged-in user: a User, because the readers need IsAdmin and UserRights (zone rights, CanEdit).</summary>
        public User __CURRENT_USER { get => m__CURRENT_USER; set => Set(ref m__CURRENT_USER, value); }
        /// <summary>
        /// A separate flag that starts false. It is not derived from __CURRENT_USER, so the two can
        /// disagree unless both are set.
        /// </summary>
        bool mIsSuperAdmin;
        public bool IsSuperAdmin { get => mIsSuperAdmin; set => Set(ref mIsSuperAdmin, value); }
        /// <summary>
        /// The user whose card is open, which is distinct from the logged-in user. It is null while
        /// no card is open.
        /// </summary>
        User m__CURRENT_OPENED_USER;
        public User __CURRENT_OPENED_USER { get => m__CURRENT_OPENED_USER; set => Set(ref m__CURRENT_OPENED_USER, value); }
        /// <summary>
        /// Loaded by Fetcher.GetUsers on first read. Assigning null makes the next read fetch the
        /// users again.
        /// </summary>
        ObservableCollection<User> m__USERS;
        public ObservableCollection<User> __USERS { get => m__USERS ??= Fetcher.GetUsers(); set => Set(ref m__USERS, value); }
        ObservableCollection<TetrStaff> mStaffCollection;
        /// <summary>
        /// The staff lookup cache. The StaffCollection setter clears it before announcing, so the
        /// next read of _d_STAFF rebuilds it from the new collection. Adding to or removing from
        /// the existing collection does not clear it, so the lookup keeps the old members until the
        /// whole collection is replaced. When building the cache, IDs are grouped after a cast to
        /// short, and on duplicates the first staff member in collection order wins. A null
        /// collection yields an empty dictionary, and that empty dictionary is then cached.
        /// </summary>
        Dictionary<short, TetrStaff> m_d_STAFF;
        public ObservableCollection<TetrStaff> StaffCollection { get => mStaffCollection; set { m_d_STAFF = null; Set(ref mStaffCollection, value); } }
        /// <summary>StaffCollection by ID (the log reader's user lookup), rebuilt when StaffCollection is replaced.</summary>
        public Dictionary<short, TetrStaff> _d_STAFF => m_d_STAFF ??= (StaffCollection ?? new ObservableCollection<TetrStaff>()).GroupBy(s => (short)s.ID).ToDictionary(g => g.Key, g => g.First());
        RFMessageInfo mRFMessageInfo;
        public RFMessageInfo RFMessageInfo { get => mRFMessageInfo; set => Set(ref mRFMessageInfo, value); }
        /// <summary>
        /// Created with GM and never null unless replaced, so bindings to its properties work from
        /// start-up.
        /// </summary>
        GMIntegrations m__GMIntegrations = new GMIntegrations();
        public GMIntegrations __GMIntegrations { get => m__GMIntegrations; set => Set(ref m__GMIntegrations, value); }

        #endregion

        #region Company, settings and lookups

        /// <summary>
        /// Filled by the getter below on first read. Assigning null, or a value that is later
        /// replaced with null, makes the next read query the Constants table again.
        /// </summary>
        DATA_COMPANY_INFO m__COMPANYINFO;
        /// <summary>Company info: read from [Constants] 'COMPANY_INFO' (where MainWindow saves it) on first use, else the defaults.</summary>
        public DATA_COMPANY_INFO __COMPANYINFO
        {
            get
            {
                // The query runs only while the cached object is null, so repeated reads cost
                // nothing after the first.
                if (m__COMPANYINFO == null)
                {
                    // The scalar is used only if it is a string. A null result, a missing row or a
                    // non-string value all fall back to a fresh DATA_COMPANY_INFO with its
                    // defaults. The database name comes from _DB_ at the moment of the first read.
                    m__COMPANYINFO = (Actions.PopulateSCALAR($"SELECT ConstantValueXML FROM [{_DB_}].[dbo].[Constants] WHERE ConstantName='COMPANY_INFO'") as string)?.XmlDeserializeFromString<DATA_COMPANY_INFO>() ?? new DATA_COMPANY_INFO();
                    // The company-name grid adds no rows, so a company without a name gets one empty entry per app language.
                    m__COMPANYINFO.CompanyName ??= "".Tetr_XMLToListFromStringApp();
                }
                // Every read after the first returns the same cached instance, so edits made
                // through bindings change the cached object directly until it is saved.
                return m__COMPANYINFO;
            }
            // Setting a new company info replaces the cache without touching the database;
            // persisting it is left to the caller.
            set => Set(ref m__COMPANYINFO, value);
        }
        /// <summary>
        /// Created with GM, so it is never null unless assigned null.
        /// </summary>
        DEFSETTING_CLASS m__DEFSETTINGS = new DEFSETTING_CLASS();
        public DEFSETTING_CLASS __DEFSETTINGS { get => m__DEFSETTINGS; set => Set(ref m__DEFSETTINGS, value); }
        /// <summary>
        /// Starts empty and is filled by other code; nothing here loads currencies.
        /// </summary>
        ObservableCollection<DATA_CURRENCY_CLASS> m__CURRENCIES = new ObservableCollection<DATA_CURRENCY_CLASS>();
        public ObservableCollection<DATA_CURRENCY_CLASS> __CURRENCIES { get => m__CURRENCIES; set => Set(ref m__CURRENCIES, value); }
        /// <summary>
        /// Created on first read with no arguments. The setter also announces __ATTRIBUTES because
        /// that name is a pass-through to the new object's list. Setting null makes the next read
        /// create a fresh Attributes.
        /// </summary>
        Attributes m__Attributes;
        public Attributes __Attributes { get => m__Attributes ??= new Attributes(); set { Set(ref m__Attributes, value); RaisePropertyChanged(nameof(__ATTRIBUTES)); } }
        /// <summary>The attribute list of __Attributes.</summary>
        public ObservableCollection<DATA_ATTRIBUTE_CLASS> __ATTRIBUTES => __Attributes?.__ATTRIBUTES;
        /// <summary>
        /// The getter waits synchronously on Fetcher.GetUnits through Result, so the calling thread
        /// blocks until the task finishes. A failure surfaces as an AggregateException at the point
        /// of the read.
        /// </summary>
        ObservableCollection<DATA_UNIT_Class> m__UNITS;
        public ObservableCollection<DATA_UNIT_Class> __UNITS { get => m__UNITS ??= Fetcher.GetUnits().Result; set => Set(ref m__UNITS, value); }
        /// <summary>
        /// The installed font families are enumerated once, on first read. Fonts installed
        /// afterwards appear only after the property is set to null and read again.
        /// </summary>
        ObservableCollection<FONT_CLASS> m__SYSTEM_FONTS;
        public ObservableCollection<FONT_CLASS> __SYSTEM_FONTS { get => m__SYSTEM_FONTS ??= new ObservableCollection<FONT_CLASS>(new System.Drawing.Text.InstalledFontCollection().Families.Select(f => new FONT_CLASS { FontName = f.Name })); set => Set(ref m__SYSTEM_FONTS, value); }
        /// <summary>
        /// Built once, on first read. Enum.GetValues returns one entry per enum name, so names that
        /// share a value would repeat; Distinct keeps one entry per value.
        /// </summary>
        List<PackIconKind> mpackIconKinds;
        /// <summary>The icons a category can take.</summary>
        public List<PackIconKind> packIconKinds => mpackIconKinds ??= Enum.GetValues(typeof(PackIconKind)).Cast<PackIconKind>().Distinct().ToList();
        /// <summary>
        /// Starts empty and is filled by other code.
        /// </summary>
        ObservableCollection<WorkingDevice> mWorkingDevicesList = new ObservableCollection<WorkingDevice>();
        public ObservableCollection<WorkingDevice> WorkingDevicesList { get => mWorkingDevicesList; set => Set(ref mWorkingDevicesList, value); }

        List<CLASS_IMAGE_TYPE> m__IMAGE_TYPES;
        /// <summary>
        /// The image kinds of [_DB_ + "_IM"].[dbo].[Images]: the small picture (ImageThumb) and the
        /// full picture (ImageBin), with the size limits they are optimised to.
        /// </summary>
        public List<CLASS_IMAGE_TYPE> __IMAGE_TYPES
        {
            // The two entries are built on first read with the current _DB_ baked into Table. For
            // example, with _DB_ "Inv" both entries target "[Inv_IM].[dbo].[Images]". Both read
            // ImageBin: type 1 writes a copy of at most 200 px and 50 KB into ImageThumb, and type
            // 2 writes the result of at most 1280 px and 500 KB back over ImageBin. Only type 2 is
            // marked IsRecoverable. If _DB_ changes later, the list keeps the old table name until
            // it is set to null.
            get => m__IMAGE_TYPES ??= new List<CLASS_IMAGE_TYPE>
            {
                new CLASS_IMAGE_TYPE { ID = 1, ImageTypeName = "THUMB", maxSizePixel = 200, maxSizeKB = 50, ImageID = "IDRow", ImageFieldSource = "ImageBin", ImageFieldTarget = "ImageThumb", Table = $"[{_DB_}_IM].[dbo].[Images]" },
                new CLASS_IMAGE_TYPE { ID = 2, ImageTypeName = "OBJECT IMAGES", maxSizePixel = 1280, maxSizeKB = 500, IsRecoverable = true, ImageID = "IDRow", ImageFieldSource = "ImageBin", ImageFieldTarget = "ImageBin", Table = $"[{_DB_}_IM].[dbo].[Images]" },
            };
            // Assigning null makes the next read rebuild the two defaults from the current _DB_.
            set => Set(ref m__IMAGE_TYPES, value);
        }
        /// <summary>
        /// Null until a type is chosen; it does not default to either entry of __IMAGE_TYPES.
        /// </summary>
        CLASS_IMAGE_TYPE m__ACTIVE_IMAGE_TYPE;
        public CLASS_IMAGE_TYPE __ACTIVE_IMAGE_TYPE { get => m__ACTIVE_IMAGE_TYPE; set => Set(ref m__ACTIVE_IMAGE_TYPE, value); }

        #endregion

        #region Master lists

        /// <summary>
        /// The main zone list starts empty, while the temp and filtered lists start null until a
        /// filter fills them. __ZONES_4_TREE and __ZONES_OPERATIVE are rebuilt as new collections
        /// on every read. Both drop zones with ID ≤ 0, and the tree keeps only zones whose IDParent
        /// is null. For example, zones with (ID, IDParent) of (0, null), (3, null) and (5, 3) give
        /// a tree of [3] and an operative list of [3, 5].
        /// </summary>
        ObservableCollection<Zone> m__ZONES = new ObservableCollection<Zone>(), m__ZONESTempForFillter, m__ZONESFilltered;
        /// <summary>
        /// Replacing the list also announces both derived lists, since their contents depend on it.
        /// Adding to or removing from the current list announces neither, so those views refresh
        /// only when something rereads them.
        /// </summary>
        public ObservableCollection<Zone> __ZONES { get => m__ZONES; set { Set(ref m__ZONES, value); RaisePropertyChanged(nameof(__ZONES_4_TREE)); RaisePropertyChanged(nameof(__ZONES_OPERATIVE)); } }
        public ObservableCollection<Zone> __ZONESTempForFillter { get => m__ZONESTempForFillter; set => Set(ref m__ZONESTempForFillter, value); }
        public ObservableCollection<Zone> __ZONESFilltered { get => m__ZONESFilltered; set => Set(ref m__ZONESFilltered, value); }
        /// <summary>Root zones of the zone tree.</summary>
        public ObservableCollection<Zone> __ZONES_4_TREE => new ObservableCollection<Zone>(__ZONES?.Where(z => z.IDParent == null && z.ID > 0) ?? Enumerable.Empty<Zone>());
        /// <summary>The real zones (no placeholders) shown as tiles on the operative tab.</summary>
        public ObservableCollection<Zone> __ZONES_OPERATIVE => new ObservableCollection<Zone>(__ZONES?.Where(z => z.ID > 0) ?? Enumerable.Empty<Zone>());

        /// <summary>
        /// Responsibles load through Fetcher on first read, and the temp and filter lists stay null
        /// until set. __RESPONSIBLES_OPERATIVE rebuilds a new collection on each read and keeps
        /// only entries with ID &gt; 0.
        /// </summary>
        ObservableCollection<Responsible> m__RESPONSIBLES, m__RESPONSIBLESTemp, m__RESPONSIBLESFilter;
        public ObservableCollection<Responsible> __RESPONSIBLES { get => m__RESPONSIBLES ??= Fetcher.GetResponsibles(); set { Set(ref m__RESPONSIBLES, value); RaisePropertyChanged(nameof(__RESPONSIBLES_OPERATIVE)); } }
        public ObservableCollection<Responsible> __RESPONSIBLESTemp { get => m__RESPONSIBLESTemp; set => Set(ref m__RESPONSIBLESTemp, value); }
        public ObservableCollection<Responsible> __RESPONSIBLESFilter { get => m__RESPONSIBLESFilter; set => Set(ref m__RESPONSIBLESFilter, value); }
        /// <summary>The real responsibles (no placeholders) shown as tiles on the operative tab.</summary>
        public ObservableCollection<Responsible> __RESPONSIBLES_OPERATIVE => new ObservableCollection<Responsible>(__RESPONSIBLES?.Where(r => r.ID > 0) ?? Enumerable.Empty<Responsible>());

        /// <summary>
        /// Positions load through Fetcher on first read. __POSITIONS_UPPER is rebuilt on each read
        /// from the entries with no parent and ID &gt; 0, and the setter announces it when the list
        /// is replaced.
        /// </summary>
        ObservableCollection<Positions> m__POSITIONS, m__POSITIONSTemp, m__POSITIONSFilter;
        public ObservableCollection<Positions> __POSITIONS { get => m__POSITIONS ??= Fetcher.GetPositions(); set { Set(ref m__POSITIONS, value); RaisePropertyChanged(nameof(__POSITIONS_UPPER)); } }
        public ObservableCollection<Positions> __POSITIONSTemp { get => m__POSITIONSTemp; set => Set(ref m__POSITIONSTemp, value); }
        public ObservableCollection<Positions> __POSITIONSFilter { get => m__POSITIONSFilter; set => Set(ref m__POSITIONSFilter, value); }
        /// <summary>Top-level positions (the roots of the position tree).</summary>
        public ObservableCollection<Positions> __POSITIONS_UPPER => new ObservableCollection<Positions>(__POSITIONS?.Where(p => p.IDParent == null && p.ID > 0) ?? Enumerable.Empty<Positions>());
        /// <summary>
        /// Both ID lists start empty rather than null, so code can add to them without a null
        /// check.
        /// </summary>
        ObservableCollection<int> mAll_Position_Children_ID = new ObservableCollection<int>(), mAll_Zone_Children_ID = new ObservableCollection<int>();
        public ObservableCollection<int> All_Position_Children_ID { get => mAll_Position_Children_ID; set => Set(ref mAll_Position_Children_ID, value); }
        /// <summary>The chosen zone (ProcessIDZone) and, in deep search, its descendants.</summary>
        public ObservableCollection<int> All_Zone_Children_ID { get => mAll_Zone_Children_ID; set => Set(ref mAll_Zone_Children_ID, value); }

        /// <summary>
        /// Families and categories share the ObjectFamily type but are separate collections. Three
        /// of them start empty, while __CATEGORIESFilltered starts null until a filter assigns it.
        /// </summary>
        ObservableCollection<ObjectFamily> m__OBJECT_FAMILIES = new ObservableCollection<ObjectFamily>(), m__CATEGORIES = new ObservableCollection<ObjectFamily>(), m__CATEGORIESTemp = new ObservableCollection<ObjectFamily>(), m__CATEGORIESFilltered;
        public ObservableCollection<ObjectFamily> __OBJECT_FAMILIES { get => m__OBJECT_FAMILIES; set => Set(ref m__OBJECT_FAMILIES, value); }
        public ObservableCollection<ObjectFamily> __CATEGORIES { get => m__CATEGORIES; set => Set(ref m__CATEGORIES, value); }
        public ObservableCollection<ObjectFamily> __CATEGORIESTemp { get => m__CATEGORIESTemp; set => Set(ref m__CATEGORIESTemp, value); }
        public ObservableCollection<ObjectFamily> __CATEGORIESFilltered { get => m__CATEGORIESFilltered; set => Set(ref m__CATEGORIESFilltered, value); }

        /// <summary>
        /// Loaded by Fetcher on first read. Assigning null makes the next read fetch the campaigns
        /// again.
        /// </summary>
        ObservableCollection<Campaign> m__CAMPAIGNS;
        public ObservableCollection<Campaign> __CAMPAIGNS { get => m__CAMPAIGNS ??= Fetcher.GetCampaigns(); set => Set(ref m__CAMPAIGNS, value); }
        /// <summary>
        /// __PHRASES loads by waiting synchronously on Fetcher.GetPhrases. The TempPhrases setter
        /// wraps any non-null value in a new collection, so the instance read back is never the one
        /// passed in. Later changes to the passed list do not show in TempPhrases.
        /// </summary>
        ObservableCollection<RFPhrase> m__PHRASES, mTempPhrases;
        public ObservableCollection<RFPhrase> __PHRASES { get => m__PHRASES ??= Fetcher.GetPhrases().Result; set => Set(ref m__PHRASES, value); }
        /// <summary>The filtered phrase list of the comment box. Setting copies the list, so filtering it leaves __PHRASES whole.</summary>
        public ObservableCollection<RFPhrase> TempPhrases { get => mTempPhrases; set => Set(ref mTempPhrases, value == null ? null : new ObservableCollection<RFPhrase>(value)); }
        /// <summary>
        /// Statuses and transactions both wait synchronously on their Fetcher tasks through Result.
        /// Mobile equipment loads through a plain call.
        /// </summary>
        ObservableCollection<InventoryStatus> m__INVENTORY_STATUSES;
        public ObservableCollection<InventoryStatus> __INVENTORY_STATUSES { get => m__INVENTORY_STATUSES ??= Fetcher.GetStatuses().Result; set => Set(ref m__INVENTORY_STATUSES, value); }
        ObservableCollection<MobileEquipment> m__MOBILE_EQUIPMENT;
        public ObservableCollection<MobileEquipment> __MOBILE_EQUIPMENT { get => m__MOBILE_EQUIPMENT ??= Fetcher.GetMobileEquipment(); set => Set(ref m__MOBILE_EQUIPMENT, value); }
        ObservableCollection<Transaction> m__TRANSACTIONS;
        public ObservableCollection<Transaction> __TRANSACTIONS { get => m__TRANSACTIONS ??= Fetcher.GetTransactions().Result; set => Set(ref m__TRANSACTIONS, value); }
        /// <summary>
        /// Has no loader: it stays null until some code assigns the log list.
        /// </summary>
        ObservableCollection<XLog> m__X_LOGS;
        public ObservableCollection<XLog> __X_LOGS { get => m__X_LOGS; set => Set(ref m__X_LOGS, value); }
        /// <summary>
        /// Starts empty and is filled by other code.
        /// </summary>
        ObservableCollection<RFReader> m__DEVICES = new ObservableCollection<RFReader>();
        public ObservableCollection<RFReader> __DEVICES { get => m__DEVICES; set => Set(ref m__DEVICES, value); }

        #endregion

        #region Objects

        /// <summary>
        /// All three object lists start empty. The setter of the main list also announces
        /// __OBJECTS_INDIVIDUAL_FOUND_JUST_NOW, which is rebuilt on every read from the objects
        /// whose IsJustNowFound is true. Flipping that flag on one object does not announce the
        /// derived list.
        /// </summary>
        ObservableCollection<IndividualObject> m__OBJECTS_INDIVIDUAL = new ObservableCollection<IndividualObject>(), m__OBJECTS_INDIVIDUAL_DELETED = new ObservableCollection<IndividualObject>(), m__OBJECTS_INDIVIDUAL_NOT_IN_PLACE = new ObservableCollection<IndividualObject>();
        public ObservableCollection<IndividualObject> __OBJECTS_INDIVIDUAL { get => m__OBJECTS_INDIVIDUAL; set { Set(ref m__OBJECTS_INDIVIDUAL, value); RaisePropertyChanged(nameof(__OBJECTS_INDIVIDUAL_FOUND_JUST_NOW)); } }
        public ObservableCollection<IndividualObject> __OBJECTS_INDIVIDUAL_DELETED { get => m__OBJECTS_INDIVIDUAL_DELETED; set => Set(ref m__OBJECTS_INDIVIDUAL_DELETED, value); }
        public ObservableCollection<IndividualObject> __OBJECTS_INDIVIDUAL_NOT_IN_PLACE { get => m__OBJECTS_INDIVIDUAL_NOT_IN_PLACE; set => Set(ref m__OBJECTS_INDIVIDUAL_NOT_IN_PLACE, value); }
        /// <summary>Objects marked found by the last scan.</summary>
        public ObservableCollection<IndividualObject> __OBJECTS_INDIVIDUAL_FOUND_JUST_NOW => new ObservableCollection<IndividualObject>(__OBJECTS_INDIVIDUAL?.Where(o => o.IsJustNowFound) ?? Enumerable.Empty<IndividualObject>());
        /// <summary>
        /// Starts empty and uses the default string comparer, which is ordinal and case-sensitive.
        /// Two inventory numbers that differ only in letter case are therefore distinct keys.
        /// </summary>
        Dictionary<string, IndividualObject> m__OBJECTS_INDIVIDUAL_DIC = new Dictionary<string, IndividualObject>();
        /// <summary>The objects by inventory number (filled by Fetcher.GetIndividualObjectsEnRiched).</summary>
        public Dictionary<string, IndividualObject> __OBJECTS_INDIVIDUAL_DIC { get => m__OBJECTS_INDIVIDUAL_DIC; set => Set(ref m__OBJECTS_INDIVIDUAL_DIC, value); }

        /// <summary>
        /// The object being edited, its opening copy, and the object being searched for are
        /// separate references. They are all null until a card sets them.
        /// </summary>
        IndividualObject m__CURRENT_INDIVIDUAL_OBJECT, m__CURRENT_INDIVIDUAL_OBJECT_originalInstance, m__CURRENT_INDIVIDUAL_OBJECT_TO_SEARCH;
        public IndividualObject __CURRENT_INDIVIDUAL_OBJECT { get => m__CURRENT_INDIVIDUAL_OBJECT; set => Set(ref m__CURRENT_INDIVIDUAL_OBJECT, value); }
        /// <summary>Copy of the object as opened, the base of the saved differences.</summary>
        public IndividualObject __CURRENT_INDIVIDUAL_OBJECT_originalInstance { get => m__CURRENT_INDIVIDUAL_OBJECT_originalInstance; set => Set(ref m__CURRENT_INDIVIDUAL_OBJECT_originalInstance, value); }
        /// <summary>
        /// A plain auto-property, so replacing the map raises no change. Each entry pairs a
        /// property name with two values.
        /// </summary>
        public Dictionary<string, (object, object)> __CURRENT_INDIVIDUAL_OBJECT_Differences { get; set; }
        public IndividualObject __CURRENT_INDIVIDUAL_OBJECT_TO_SEARCH { get => m__CURRENT_INDIVIDUAL_OBJECT_TO_SEARCH; set => Set(ref m__CURRENT_INDIVIDUAL_OBJECT_TO_SEARCH, value); }
        /// <summary>
        /// The family chosen for a new object, which is null until the add card sets it.
        /// </summary>
        ObjectFamily m__CURRENT_INDIVIDUAL_OBJECT_TO_ADD;
        public ObjectFamily __CURRENT_INDIVIDUAL_OBJECT_TO_ADD { get => m__CURRENT_INDIVIDUAL_OBJECT_TO_ADD; set => Set(ref m__CURRENT_INDIVIDUAL_OBJECT_TO_ADD, value); }

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        ObservableCollection<IndividualObject> mBulkSelectedItems = new ObservableCollection<IndividualObject>();
        /// <summary>The rows selected in the object grid; the bulk cards work on them.</summary>
        public ObservableCollection<IndividualObject> BulkSelectedItems { get => mBulkSelectedItems; set => Set(ref mBulkSelectedItems, value); }
        /// <summary>
        /// These three names return the very same instance as BulkSelectedItems, so a change made
        /// through any of them shows in all. Replacing BulkSelectedItems announces only its own
        /// name, not these aliases.
        /// </summary>
        public ObservableCollection<IndividualObject> BulkSelectedItemsForZone => BulkSelectedItems;
        public ObservableCollection<IndividualObject> BulkSelectedItemsForResponsible => BulkSelectedItems;
        public ObservableCollection<IndividualObject> BulkSelectedFromInvProcessItems => BulkSelectedItems;
        /// <summary>The families selected in the object-families table when its bulk card opens; the card works on them.</summary>
        public IEnumerable<ObjectFamily> BulkSelectedObjectFamilies { get; set; } = new List<ObjectFamily>();
        /// <summary>
        /// The zone, responsible and status choices are null while nothing is chosen. The category
        /// is a plain int that starts at 0.
        /// </summary>
        int? mBulkSelectedZoneId, mBulkSelectedResponsibleId;
        byte? mBulkSelectedStatus;
        int mBulkSelectedCategoryId;
        public int? BulkSelectedZoneId { get => mBulkSelectedZoneId; set => Set(ref mBulkSelectedZoneId, value); }
        public int? BulkSelectedResponsibleId { get => mBulkSelectedResponsibleId; set => Set(ref mBulkSelectedResponsibleId, value); }
        public byte? BulkSelectedStatus { get => mBulkSelectedStatus; set => Set(ref mBulkSelectedStatus, value); }
        public int BulkSelectedCategoryId { get => mBulkSelectedCategoryId; set => Set(ref mBulkSelectedCategoryId, value); }

        #endregion

        #region Current items of the cards

        /// <summary>
        /// Each card's current item starts as null. The exception is the Excel mapping, which is
        /// created with GM so the import card always has an object to bind to.
        /// </summary>
        Campaign m__CURRENT_CAMPAIGN;
        CategoryAttribute m__CURRENT_ATTRIBUTE;
        Positions m__CURRENT_POSITION;
        ObjectFamily m__CURRENT_CATEGORY, m__CURRENT_OBJECT_FAMILY;
        RFPhrase m__CURRENT_PHRASE;
        InventoryStatus m__CURRENT_STATUS;
        Zone m__CURRENT_ZONE, m__CURRENT_ZONE_TAGGED;
        Responsible m__CURRENT_RESPONSIBLE;
        MobileEquipment m__CURRENT_MOBILE_EQUIPMENT, m__CURRENT_MOBILE_EQUIPMENT_TAGGED;
        RFReader m__CURRENT_DEVICE;
        ProductImportExcelMapping m__CURRENT_EXCEL_MAPPING = new ProductImportExcelMapping();
        /// <summary>
        /// Each setter only stores and announces; none loads, validates or copies the item, so the
        /// card edits the same instance held in the lists.
        /// </summary>
        public Campaign __CURRENT_CAMPAIGN { get => m__CURRENT_CAMPAIGN; set => Set(ref m__CURRENT_CAMPAIGN, value); }
        public CategoryAttribute __CURRENT_ATTRIBUTE { get => m__CURRENT_ATTRIBUTE; set => Set(ref m__CURRENT_ATTRIBUTE, value); }
        public Positions __CURRENT_POSITION { get => m__CURRENT_POSITION; set => Set(ref m__CURRENT_POSITION, value); }
        public ObjectFamily __CURRENT_CATEGORY { get => m__CURRENT_CATEGORY; set => Set(ref m__CURRENT_CATEGORY, value); }
        public ObjectFamily __CURRENT_OBJECT_FAMILY { get => m__CURRENT_OBJECT_FAMILY; set => Set(ref m__CURRENT_OBJECT_FAMILY, value); }
        public RFPhrase __CURRENT_PHRASE { get => m__CURRENT_PHRASE; set => Set(ref m__CURRENT_PHRASE, value); }
        public InventoryStatus __CURRENT_STATUS { get => m__CURRENT_STATUS; set => Set(ref m__CURRENT_STATUS, value); }
        public Zone __CURRENT_ZONE { get => m__CURRENT_ZONE; set => Set(ref m__CURRENT_ZONE, value); }
        public Zone __CURRENT_ZONE_TAGGED { get => m__CURRENT_ZONE_TAGGED; set => Set(ref m__CURRENT_ZONE_TAGGED, value); }
        public Responsible __CURRENT_RESPONSIBLE { get => m__CURRENT_RESPONSIBLE; set => Set(ref m__CURRENT_RESPONSIBLE, value); }
        public MobileEquipment __CURRENT_MOBILE_EQUIPMENT { get => m__CURRENT_MOBILE_EQUIPMENT; set => Set(ref m__CURRENT_MOBILE_EQUIPMENT, value); }
        public MobileEquipment __CURRENT_MOBILE_EQUIPMENT_TAGGED { get => m__CURRENT_MOBILE_EQUIPMENT_TAGGED; set => Set(ref m__CURRENT_MOBILE_EQUIPMENT_TAGGED, value); }
        public RFReader __CURRENT_DEVICE { get => m__CURRENT_DEVICE; set => Set(ref m__CURRENT_DEVICE, value); }
        public ProductImportExcelMapping __CURRENT_EXCEL_MAPPING { get => m__CURRENT_EXCEL_MAPPING; set => Set(ref m__CURRENT_EXCEL_MAPPING, value); }
        /// <summary>The bulk property update of objects from a 2/3-column sheet (bound by the window).</summary>
        public RegistraObjectProperties __RegistraObjectProperties { get; } = new RegistraObjectProperties();

        #endregion

        #region Process (inventory campaign, filters, search)

        /// <summary>
        /// The campaign, zone and responsible chosen for a process all start at 0 until set.
        /// </summary>
        int mProcessIDCampaign, mProcessIDZone, mProcessIDResponsible;
        public int ProcessIDCampaign { get => mProcessIDCampaign; set => Set(ref mProcessIDCampaign, value); }
        public int ProcessIDZone { get => mProcessIDZone; set => Set(ref mProcessIDZone, value); }
        public int ProcessIDResponsible { get => mProcessIDResponsible; set => Set(ref mProcessIDResponsible, value); }
        bool m__SEARCH_MODE;
        /// <summary>While set, a scanned tag marks the object found.</summary>
        public bool __SEARCH_MODE { get => m__SEARCH_MODE; set => Set(ref m__SEARCH_MODE, value); }
        /// <summary>
        /// The search strings and the two hash sets start null. Each hash set uses the default
        /// case-sensitive string comparer.
        /// </summary>
        string msearch_in_objects, msearch_in_objects_one_epc, mone_search_in_objects;
        HashSet<string> msearch_in_objects_dictionary, mone_search_in_objects_dictionary;
        bool mone_search_in_objects_popup_is_open;
        public string search_in_objects { get => msearch_in_objects; set => Set(ref msearch_in_objects, value); }
        public HashSet<string> search_in_objects_dictionary { get => msearch_in_objects_dictionary; set => Set(ref msearch_in_objects_dictionary, value); }
        public string search_in_objects_one_epc { get => msearch_in_objects_one_epc; set => Set(ref msearch_in_objects_one_epc, value); }
        public string one_search_in_objects { get => mone_search_in_objects; set => Set(ref mone_search_in_objects, value); }
        public HashSet<string> one_search_in_objects_dictionary { get => mone_search_in_objects_dictionary; set => Set(ref mone_search_in_objects_dictionary, value); }
        public bool one_search_in_objects_popup_is_open { get => mone_search_in_objects_popup_is_open; set => Set(ref mone_search_in_objects_popup_is_open, value); }

        #endregion

        #region Object, zone and equipment cards (scan state)

        /// <summary>
        /// __SCANNED_JUST_NOW_B starts as an empty string, so scanned keys can be appended without
        /// a null check. The tick colour starts as "Green".
        /// </summary>
        string m__SCANNED_JUST_NOW_B = "", mBTickColor = "Green", mSTATUS_INDIVIDUAL_TEXT, mSTATUS_INDIVIDUAL_FOREGROUND;
        /// <summary>Keys typed by a keyboard-wedge scanner since the last pause.</summary>
        public string __SCANNED_JUST_NOW_B { get => m__SCANNED_JUST_NOW_B; set => Set(ref m__SCANNED_JUST_NOW_B, value); }
        /// <summary>Colour of the scan tick, flipped on every scan-timer tick.</summary>
        public string BTickColor { get => mBTickColor; set => Set(ref mBTickColor, value); }
        public string STATUS_INDIVIDUAL_TEXT { get => mSTATUS_INDIVIDUAL_TEXT; set => Set(ref mSTATUS_INDIVIDUAL_TEXT, value); }
        public string STATUS_INDIVIDUAL_FOREGROUND { get => mSTATUS_INDIVIDUAL_FOREGROUND; set => Set(ref mSTATUS_INDIVIDUAL_FOREGROUND, value); }
        /// <summary>
        /// The three counters start at 0 and are stored as given.
        /// </summary>
        int mTBControler, mOBControler, mOBCControler;
        public int TBControler { get => mTBControler; set => Set(ref mTBControler, value); }
        public int OBControler { get => mOBControler; set => Set(ref mOBControler, value); }
        public int OBCControler { get => mOBCControler; set => Set(ref mOBCControler, value); }

        #endregion

        #region Camera

        /// <summary>
        /// The camera starts inactive and unmirrored, with no quality list and a 0 × 0 resolution
        /// until a quality sets the size.
        /// </summary>
        bool m__CAMERA_IS_ACTIVE, mIsMirrorMode;
        string mSelectedQuality;
        ObservableCollection<string> mQualitySettings;
        int mCameraResolutionWidth, mCameraResolutionHeight;
        public bool __CAMERA_IS_ACTIVE { get => m__CAMERA_IS_ACTIVE; set => Set(ref m__CAMERA_IS_ACTIVE, value); }
        public bool IsMirrorMode { get => mIsMirrorMode; set => Set(ref mIsMirrorMode, value); }
        public ObservableCollection<string> QualitySettings { get => mQualitySettings; set => Set(ref mQualitySettings, value); }
        /// <summary>Chosen camera quality ("720p"); null while none is chosen.</summary>
        public string SelectedQuality { get => mSelectedQuality; set => Set(ref mSelectedQuality, value); }
        /// <summary>Frame size for SelectedQuality (ChangeResolutionBasedOnQuality).</summary>
        public int CameraResolutionWidth { get => mCameraResolutionWidth; set => Set(ref mCameraResolutionWidth, value); }
        /// <summary>
        /// _currentFrame below is a plain public field, not a property, so replacing the frame
        /// raises no change notification. It is null until the first frame arrives.
        /// </summary>
        public int CameraResolutionHeight { get => mCameraResolutionHeight; set => Set(ref mCameraResolutionHeight, value); }
        /// <summary>Latest webcam frame, replaced by the capture thread (set before __CAMERA_IS_ACTIVE); also the lock of a frame copy.</summary>
        public System.Drawing.Bitmap _currentFrame;

        #endregion

        #region Readers (CSL, CS203X) and simulation

        CSL mcurrentCSL;
        public CSL currentCSL { get => mcurrentCSL; set => Set(ref mcurrentCSL, value); }
        /// <summary>
        /// The request's IP is copied from the settings when GM is constructed; later changes to
        /// that setting do not reach it.
        /// </summary>
        CSLRequest mcurrentCSLRequest = new CSLRequest { IP = Settings.Default.CSL461CurrentAddress };
        public CSLRequest currentCSLRequest { get => mcurrentCSLRequest; set => Set(ref mcurrentCSLRequest, value); }
        /// <summary>
        /// The CSL text, the LLRP address and the simulation argument all start null.
        /// </summary>
        string mCSLtext, mCS203X_LLRPaddress, m__sim_Argument;
        public string CSLtext { get => mCSLtext; set => Set(ref mCSLtext, value); }
        public string CS203X_LLRPaddress { get => mCS203X_LLRPaddress; set => Set(ref mCS203X_LLRPaddress, value); }
        public string __sim_Argument { get => m__sim_Argument; set => Set(ref m__sim_Argument, value); }
        /// <summary>
        /// TimesEachRead starts at 1, and the turnover count starts at 100. LLRPcounter and the
        /// simulation progress start at 0.
        /// </summary>
        int mTimesEachRead = 1, m__SimProgress, mLLRPcounter, mLLRPListResetTimes = 100;
        public int TimesEachRead { get => mTimesEachRead; set => Set(ref mTimesEachRead, value); }
        public int __SimProgress { get => m__SimProgress; set => Set(ref m__SimProgress, value); }
        public int LLRPcounter { get => mLLRPcounter; set => Set(ref mLLRPcounter, value); }
        /// <summary>Every so many reads the fast-read buffer turns over (must not be 0).</summary>
        public int LLRPListResetTimes { get => mLLRPListResetTimes; set => Set(ref mLLRPListResetTimes, value); }
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        ObservableCollection<ITag> m__SimBuffer = new ObservableCollection<ITag>();
        public ObservableCollection<ITag> __SimBuffer { get => m__SimBuffer; set => Set(ref m__SimBuffer, value); }
        /// <summary>
        /// Private, so only GM code can take it. FastEPCObservableList holds it while copying
        /// FastReadEPCsBuffer. Code that adds to or clears the buffer needs the same lock for a
        /// copy to see a whole set. The buffer property itself is a plain auto-property with no
        /// notification.
        /// </summary>
        readonly object fastReadLock = new object();
        /// <summary>Distinct tags read since the last turnover (reader thread).</summary>
        public HashSet<ITag> FastReadEPCsBuffer { get; set; } = new HashSet<ITag>();
        /// <summary>A copy of FastReadEPCsBuffer for the screen.</summary>
        public ObservableCollection<ITag> FastEPCObservableList { get { lock (fastReadLock) return new ObservableCollection<ITag>(FastReadEPCsBuffer); } }
        /// <summary>Every single read, and every turnover's set of reads, newest kept.</summary>
        public FixedSizedQueue<string> SimQueue { get; } = new FixedSizedQueue<string>(1000);
        /// <summary>
        /// The queues are sized 1000 for single reads, 100 for turnover sets and 100 for alerts.
        /// All three are created with GM and are get-only, so the instances are never replaced.
        /// </summary>
        public FixedSizedQueue<HashSet<ITag>> SimQueueAggregated { get; } = new FixedSizedQueue<HashSet<ITag>>(100);
        public FixedSizedQueue<RFAlert> __SimResults { get; } = new FixedSizedQueue<RFAlert>(100);

        #endregion

        #region Import, images, sync, reports

        /// <summary>
        /// The import table, its view and the Excel table are all null until an import assigns
        /// them.
        /// </summary>
        DataTable mimp_t, mExcelImportedDataTable;
        DataView mimp_view;
        public DataTable imp_t { get => mimp_t; set => Set(ref mimp_t, value); }
        public DataView imp_view { get => mimp_view; set => Set(ref mimp_view, value); }
        public DataTable ExcelImportedDataTable { get => mExcelImportedDataTable; set => Set(ref mExcelImportedDataTable, value); }

        /// <summary>
        /// The range starts at 0 to int.MaxValue, so by default it covers every non-negative
        /// IDObject. For example, setting the start to 500 and the end to 900 limits the optimiser
        /// to objects 500 through 900.
        /// </summary>
        int m__OPTIMIZING_STARTING_IMAGE_NO, m__OPTIMIZING_ENDING_IMAGE_NO = int.MaxValue, mOptImageCount;
        /// <summary>IDObject range the image optimiser works on.</summary>
        public int __OPTIMIZING_STARTING_IMAGE_NO { get => m__OPTIMIZING_STARTING_IMAGE_NO; set => Set(ref m__OPTIMIZING_STARTING_IMAGE_NO, value); }
        public int __OPTIMIZING_ENDING_IMAGE_NO { get => m__OPTIMIZING_ENDING_IMAGE_NO; set => Set(ref m__OPTIMIZING_ENDING_IMAGE_NO, value); }
        public int OptImageCount { get => mOptImageCount; set => Set(ref mOptImageCount, value); }
        /// <summary>
        /// The three image buffers start null and are stored by reference as given.
        /// </summary>
        byte[] mCurrentOriginalImage, mCurrentSmallerImage, mCurrentFinalImage;
        public byte[] CurrentOriginalImage { get => mCurrentOriginalImage; set => Set(ref mCurrentOriginalImage, value); }
        public byte[] CurrentSmallerImage { get => mCurrentSmallerImage; set => Set(ref mCurrentSmallerImage, value); }
        public byte[] CurrentFinalImage { get => mCurrentFinalImage; set => Set(ref mCurrentFinalImage, value); }

        /// <summary>
        /// Both progress strings start null.
        /// </summary>
        string mSyncProgress, mSyncProgressLine;
        public string SyncProgress { get => mSyncProgress; set => Set(ref mSyncProgress, value); }
        public string SyncProgressLine { get => mSyncProgressLine; set => Set(ref mSyncProgressLine, value); }

        /// <summary>
        /// Created with GM so the report window can bind to it at once.
        /// </summary>
        LabelingReportProgress mLabelingReportProgress = new LabelingReportProgress();
        public LabelingReportProgress LabelingReportProgress { get => mLabelingReportProgress; set => Set(ref mLabelingReportProgress, value); }
        /// <summary>
        /// The three tag totals start at 0 and are stored as given.
        /// </summary>
        int m__TOTAL_EPC_TAGS, m__TOTAL_BARCODE_TAGS, m__TOTAL_MANUAL_TAGS;
        public int __TOTAL_EPC_TAGS { get => m__TOTAL_EPC_TAGS; set => Set(ref m__TOTAL_EPC_TAGS, value); }
        public int __TOTAL_BARCODE_TAGS { get => m__TOTAL_BARCODE_TAGS; set => Set(ref m__TOTAL_BARCODE_TAGS, value); }
        public int __TOTAL_MANUAL_TAGS { get => m__TOTAL_MANUAL_TAGS; set => Set(ref m__TOTAL_MANUAL_TAGS, value); }

        #endregion
    }

    /// <summary>The integrations the window creates at start (GM.gm.__GMIntegrations) and their message log.</summary>
    public class GMIntegrations : BaseViewModel
    {
        /// <summary>
        /// Both integrations start null until they are created.
        /// </summary>
        ArmSoftIntegration mArmSoftIntegration;
        ArmSoftIntegrationApi mArmSoftIntegrationApi;
        // Announced: the window binds to them before InitializeModel creates them.
        public ArmSoftIntegration ArmSoftIntegration { get => mArmSoftIntegration; set { mArmSoftIntegration = value; RaisePropertyChanged(); } }
        public ArmSoftIntegrationApi ArmSoftIntegrationApi { get => mArmSoftIntegrationApi; set { mArmSoftIntegrationApi = value; RaisePropertyChanged(); } }
        /// <summary>
        /// A plain auto-property, so assigning it raises no change; a binding sees it only if it
        /// was set before the binding read it.
        /// </summary>
        public ExcelSimpleIntegration ExcelSimpleIntegration { get; set; }
        /// <summary>
        /// Null until the first message is written. Each assignment replaces the whole text and
        /// announces it.
        /// </summary>
        string m__Integration_messages;
        public string __Integration_messages { get => m__Integration_messages; set { m__Integration_messages = value; RaisePropertyChanged(); } }
    }
}
