using System;

namespace TetrFramework
{
    // Property and class markers read back through reflection (rendering, SQL mapping, copying, logs).
    // Constructor parameter names are the ones callers use as named arguments.

    /// <summary>Resource key of a class title, its SQL table, icon key, GM collection name and class number.</summary>
    public class DisplayClassAsAttribute : Attribute
    {
        public DisplayClassAsAttribute(string STR, string PROPERTY, string ICOCHARNAME = null, string MYARRAYNAME = null, int ORDERSTARTSFROM = 0)
        {
            Translation = STR; SqlTable = PROPERTY; IconKey = ICOCHARNAME; CollectionName = MYARRAYNAME; OrderStartsFrom = ORDERSTARTSFROM;
        }
        public string Translation { get; set; }
        public string SqlTable { get; set; }
        public string IconKey { get; set; }
        public string CollectionName { get; set; }
        public int OrderStartsFrom { get; set; }
    }

    /// <summary>Resource key of a member's caption, whether it is a title on the card, and its icon key.</summary>
    public class DisplayAsAttribute : Attribute
    {
        public DisplayAsAttribute(string STR, bool TITLEONCARD, string ICO = null)
        {
            Translation = STR; TitleOnCard = TITLEONCARD; Icon = ICO;
        }
        public string Translation { get; set; }
        public bool TitleOnCard { get; set; }
        public string Icon { get; set; }
    }

    public class IgnoreRenderAttribute : Attribute
    {
        public IgnoreRenderAttribute(bool ignoreThis) { IgnoreThis = ignoreThis; }
        public bool IgnoreThis { get; set; }
    }

    /// <summary>Column name in the SQL table; null means the member is not a column.</summary>
    public class NameInSqlTableAttribute : Attribute
    {
        public NameInSqlTableAttribute(string columnInSql) { ColumnInSql = columnInSql; }
        public string ColumnInSql { get; set; }
    }

    public class MSSSQLTypeAttribute : Attribute
    {
        public MSSSQLTypeAttribute(string msssqlType) { MSSSQLType = msssqlType; }
        public string MSSSQLType { get; set; }
    }

    /// <summary>Not copied by ClassComparer.DeepCopyReflection nor compared by GetDifferenceOfClassInstances.</summary>
    public class DontCopyAttribute : Attribute
    {
        public DontCopyAttribute(bool dontCopy) { DontCopy = dontCopy; }
        public bool DontCopy { get; set; }
    }

    public class IsPrimaryKeyAttribute : Attribute
    {
        public IsPrimaryKeyAttribute(bool isPrimaryKey) { IsPrimaryKey = isPrimaryKey; }
        public bool IsPrimaryKey { get; set; }
    }

    public class IsRequiredToFillAttribute : Attribute
    {
        public IsRequiredToFillAttribute(bool isRequiredToFill) { IsRequiredToFill = isRequiredToFill; }
        public bool IsRequiredToFill { get; set; }
    }

    public class IsUniqueAttribute : Attribute
    {
        public IsUniqueAttribute(bool isUnique) { IsUnique = isUnique; }
        public bool IsUnique { get; set; }
    }

    public class ShowButNotSaveAttribute : Attribute
    {
        public ShowButNotSaveAttribute(bool showButNotSave) { ShowButNotSave = showButNotSave; }
        public bool ShowButNotSave { get; set; }
    }

    public class FailedValidationAttribute : Attribute
    {
        public FailedValidationAttribute(bool failedValidation) { FailedValidation = failedValidation; }
        public bool FailedValidation { get; set; }
    }

    public class IsDateAttribute : Attribute
    {
        public IsDateAttribute(bool isDate) { IsDate = isDate; }
        public bool IsDate { get; set; }
    }

    public class IsImportantAttribute : Attribute { }

    public class IsCompulsoryAttribute : Attribute { }

    public class ShowTotalAttribute : Attribute { }

    public class ColumnWidthAttribute : Attribute
    {
        public ColumnWidthAttribute(int width) { Width = width; }
        public int Width { get; set; }
    }

    public class OrdinalNoAttribute : Attribute
    {
        public OrdinalNoAttribute(int ordinalNo) { OrdinalNo = ordinalNo; }
        public int OrdinalNo { get; set; }
    }

    /// <summary>Number of decimal places shown.</summary>
    public class NumberingAttribute : Attribute
    {
        public NumberingAttribute(int POINTS) { Points = POINTS; }
        public int Points { get; set; }
    }

    public class ColumnColorAttribute : Attribute
    {
        public ColumnColorAttribute(string colorName) { ColorName = colorName; }
        public string ColorName { get; set; }
    }

    /// <summary>The member is picked from a GM collection: value member, display member, collection name.</summary>
    public class ComboAsAttribute : Attribute
    {
        public ComboAsAttribute(string valueMember, string displayMember, string sourceName, bool isFixedList = false)
        {
            ValueMember = valueMember; DisplayMember = displayMember; SourceName = sourceName; IsFixedList = isFixedList;
        }
        public string ValueMember { get; set; }
        public string DisplayMember { get; set; }
        public string SourceName { get; set; }
        public bool IsFixedList { get; set; }
    }

    public class IconAndImageAttribute : Attribute
    {
        public IconAndImageAttribute(bool ICON, bool IMAGE, bool USEXELIKEFUNCTION = false, int WIDTH = 0, int HEIGHT = 0)
        {
            Icon = ICON; Image = IMAGE; UseXeLikeFunction = USEXELIKEFUNCTION; Width = WIDTH; Height = HEIGHT;
        }
        public bool Icon { get; set; }
        public bool Image { get; set; }
        public bool UseXeLikeFunction { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    /// <summary>The member is a multilingual List&lt;XMLLangString&gt;.</summary>
    public class XMLLangListTypeAttribute : Attribute
    {
        public XMLLangListTypeAttribute(bool flag1, bool flag2, bool flag3 = false, bool flag4 = false)
        {
            Flags = new[] { flag1, flag2, flag3, flag4 };
        }
        public bool[] Flags { get; set; }
    }

    /// <summary>Files of the given document nature are attached to the entity keyed by KeyProperty.</summary>
    public class FileAttachedAttribute : Attribute
    {
        public FileAttachedAttribute(DocumentNature documentNature, string keyProperty)
        {
            DocumentNature = documentNature; KeyProperty = keyProperty;
        }
        public DocumentNature DocumentNature { get; set; }
        public string KeyProperty { get; set; }
    }
}
