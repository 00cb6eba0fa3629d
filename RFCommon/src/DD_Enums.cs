/*
 * Gathers the shared enumerations for database kind, stored class kinds, object life cycle and
 * creation source, inventory import modes and results, tag kinds, forklift situations, attribute
 * kinds and reader API commands. Several carry Description attributes holding a short label, a
 * symbol or a C_-prefixed key. Several also set explicit, non-contiguous or repeated values, so
 * the numbers, not the declaration order, are what get stored and compared.
 */
using System.ComponentModel;

namespace RFCommon
{

    #region general

    public enum DBType
    {
        MSSQL = 0, 
        MySQL = 1
    }

    #endregion

    #region sql
    /// <summary>
    /// Numbering starts at 1, so default(ClassType), which is 0, matches no named member.
    /// </summary>
    public enum ClassType
    {
        IndividualObject = 1, 
        ObjectFamily = 2, 
        Zone = 3, 
        Responsible = 4,
        Campaign = 5, 
        Positions = 6, 
        RFPhrase = 7,
        InventoryStatus = 8
    }

    public enum LifeCycle
    {
        NotDefined = 0, Using = 1, New = 2, WriteOff = 3, MissingRecentLists = 4,
    }

    public enum SituationNature
    {

        [Description("C_NOT_DEFINED")]
        NotDefined = 0,

        [Description("C_ForkHasPaletteWithoutTag")]
        ForkHasPaletteWithoutTag = 1,

        [Description("C_ForkHasBroughtPalettWithoutTagToCell")]
        ForkHasBroughtPalettWithoutTagToCell = 2,

        [Description("C_ForkHasPaletteWithTagNotNearToCell")]
        ForkHasPaletteWithTagNotNearToCell = 3,

        [Description("C_ForkHasBroughtPaletteWithTagNearToCell")]
        ForkHasBroughtPaletteWithTagNearToCell = 4,

        [Description("C_ForkDoesntHavePaletteAndIsFarFromCell")]
        ForkDoesntHavePaletteAndIsFarFromCell = 5,

        [Description("C_ForkDoesntHavePaletteAndIsNearCell")]
        ForkDoesntHavePaletteAndIsNearCell = 6,

        /// <summary>
        /// The Description text here and on the next member does not match the member name, so
        /// anything that looks up members by description must use these strings.
        /// </summary>
        [Description("C_ForkDoesntHavePaletteButNearSomePalettesAvailable")]
        ForkDoesntHavePaletteButNearIsAvailable = 7,
         

        [Description("C_ForkDoesntHavePaletteButNearSomePalettesAvailableAndIsNearCell")]
        ForkIsNearToPaletteAndCell = 8
    }


    /// <summary>
    /// AttachNewTag and AddTag share the value 104, so they compare equal, and converting 104 back
    /// to a name yields just one of them.
    /// </summary>
    public enum LogAction
    {
        AttachNewTag = 104,
        AddTag = 104,
        ChangeproductAttributes = 108,
        DeactivateTag = 120
    }

    public enum AttributeNature
    {
        [Description("C_ENUM_NOT_DEFINED")]
        NotDefined = 0,

        [Description("C_ENUM_DROP_DOWN")]
        DropDown = 1,

        [Description("C_ENUM_BOOLEAN")]
        Boolean = 2,

        [Description("C_ENUM_MULTI_CHOICE")]
        MultiChoice = 3,

        [Description("C_ENUM_TEXT")]
        Text = 4,

        [Description("C_ENUM_NUMERIC")]
        Numeric = 5,

        [Description("C_ENUM_DIMENSION")]
        Dimension = 6,

        [Description("C_ENUM_DATE")]
        Date = 7,

        [Description("C_ENUM_ALARM")]
        Alarm = 8,
    }


    /// <summary>
    /// XL and FromExcel are aliases for Excel (0), and Scanned is an alias for Manual (1); only
    /// InventoryScanNew adds a new value, 3.
    /// </summary>
    public enum ObjectCreationSource
    {
        Excel = 0, Manual = 1, SqlIntegration = 2,
        XL = Excel, FromExcel = Excel, Scanned = Manual, InventoryScanNew = 3
    }


    /// <summary>
    /// Values are explicit and not in declaration order; Other is 77, which falls between
    /// Executable_Or_Driver and Instructions.
    /// </summary>
    public enum BizFileTypes
    {
        Documentation = 50, Image = 55, Executable_Or_Driver = 70, Instructions = 80, Other = 77
    }
    #endregion

    #region Import/Export/Inventory

    /// <summary>
    /// Values are powers of two, but the enum has no Flags attribute, so a bitwise combination such
    /// as 64 | 128 = 192 has no member name.
    /// </summary>
    public enum RegistraObjectCrudOperationType
    {
        NotDefined = 0, AddOnlyMissing = 64, OverwriteAll = 128,
        AddToExisting = 256
    }

    public enum StatusOfInventory
    {
        NotDefined = 0, FoundInPlace = 1, FoundNotInPlace = 2, FoundButTheHostIsUnknown = 3, Missing = 4
    }

    /// <summary>
    /// Values run from 87 to 94 with 92 unused, while NoTag stays 0; each Description holds the
    /// short symbol for that kind.
    /// </summary>
    public enum TagType
    {
        NoTag = 0,

        [Description("🖎")]
        Manual = 91,

        [Description("⦀U")]
        BarcodeUnique = 88,

        [Description("⦀E")]
        BarcodeEan = 89,

        [Description("⦀Q")]
        BarcodeQR = 90,

        [Description("🏷")]
        Epc = 87,

        [Description("👁")]
        NonTaggable = 93,

        [Description("NFC")]
        NFC = 94
    }
    
    #endregion

    public enum UpdateNature { NewFeature = 0, BugFix = 1, CodeRefactoring = 2 }

    /// <summary>
    /// Every member is numbered explicitly and consecutively from 0 to 71, so a command's stored
    /// number does not depend on its position in the list.
    /// </summary>
    public enum APICommand
    {
        addUser = 0,
        delUser = 1,
        setUserPassword = 2,
        listUsers = 3,
        login = 4,
        logout = 5,
        forceLogout = 6,

        setAutoLogoutTime = 7,
        setReaderID = 8,
        getReaderID = 9,
        setAccessMode = 10,
        getAccessMode = 11,
        setOperProfile = 12,
        getOperProfile = 13,

        getEventMode = 14,
        getRAMMemory = 15,
        getFlashMemory = 16,
        getReaderStatus = 17,
        healthCheck = 18,
        getFailover = 19,
        setFailover = 20,
        restartSystem = 21,
        isOnline = 22,
        getTemperature = 23,
        getThresholdTemperature = 24,
        setThresholdTemperature = 25,
        getScheduledRestart = 26,
        setScheduledRestart = 27,
        fastRestart = 28,

        setNetworkConfig = 29,
        getNetworkConfig = 30,
        setDateTime = 31,
        setTimeZone = 32,
        getDateTime = 33,
        getNTP = 34,
        setNTP = 35,

        getReaderVersion = 36,
        setCapturePointName = 37, getCapturePointName = 38,

        writeTag = 39,
        getCaptureTagsRaw = 40, // Get all current EPC tags in the field

        setServerID = 41,
        delServerID = 42,
        listServer = 43,

        modIO = 44,
        enableIO = 45,
        listIO = 46,
        runIO_output = 47,
        runIO_input = 48,
        directIOOutput = 49, // Direct to set GPO level
        directIOOutput8bits = 50, // Direct to set 8bits GPO level
        directIOInput = 51, // Direct to get GPI value

        setGPIAlert = 52,
        getGPIAlert = 53,
        configSerialPort1 = 54,

        startInventory = 55,

        addTriggeringLogic = 56,
        modTriggeringLogic = 57,
        delTriggeringLogic = 58,
        listTriggeringLogic = 59,
        addResultantAction = 60,
        modResultantAction = 61,
        delResultantAction = 62,
        listResultantAction = 63,
        addEvent = 64,
        modEvent = 65,
        enableEvent = 66,
        delEvent = 67,
        listEvent = 68,
        tagGroupFilename = 69,
        delTagGroup = 70,
        listTagGroup = 71
    }
}
