/*
 * Represents one selectable value belonging to an attribute, linked by IDAttribute to an entry of
 * GM.gm.__ATTRIBUTES. Its display label comes from ToString, which prefers the current-language
 * translation over HeaderString. AttributeName and UserName are resolved from global collections
 * on each read. DATA_ATTRIBUTE_CLASS keeps these items in its Children collection.
 */
using System.Collections.Generic;
using System.Linq;
using TetrFramework;

namespace RFCommon
{
    [DisplayClassAsAttribute("C_POSSIBLE_VALUE", "axW_PossibleValues", "", "__POSSIBLE_VALUES",32)]
    public class TetrPossibleValue : BaseViewModel
    {
        private string mAttributeName;
        private int mIDAttribute;
        private byte[] mPossibleValueIcon;
        private int mID;


        private List<XMLLangString> mPossibleValueXML = "".Tetr_XMLToListFromString();
        /// <summary>
        /// Icon editor defaults match those of the attribute icon in DATA_ATTRIBUTE_CLASS, except
        /// that AutoChangeColor is off here.
        /// </summary>
        private CLASS_IMAGE_EDITABLE mPossibleValueIconClass = new CLASS_IMAGE_EDITABLE()
        {
            Title = "C_ICON"
            ,
            SizeInPixels = 128
            ,
            ShowOrdinalNo = false
            ,
            ShowColorPart = true
            ,
            AutoChangeColor = false
        };

        
        


        
        /// <summary>
        /// With GM.Lang "fr" and entries for "[en]" and "[fr]", the "[fr]" text is returned. A
        /// matching entry whose Translated is null also falls back to HeaderString.
        /// </summary>
        public override string ToString()
        {
            // Picks the translation whose LangCodeXX equals the current language (GM.Lang) in
            // square brackets, otherwise HeaderString, as attributes do. PossibleValueXML must not be
            // null here.
            return PossibleValueXML.FirstOrDefault(o => o.LangCodeXX == "[" + GM.Lang + "]")?.Translated ?? HeaderString;
        }


        [IsPrimaryKeyAttribute(true)]
        [NameInSqlTableAttribute("idRow")]
        public int ID
        {
            get { return mID; }
            set { mID = value; RaisePropertyChanged("ID"); }
        }

        [DisplayAsAttribute("C_POSSIBLE_VALUE_NAME", true, "")]
        [IsRequiredToFillAttribute(true)]
        [IsUniqueAttribute(true)]
        [NameInSqlTableAttribute("PossibleValue")]
        public string HeaderString { get; set; }
        [DisplayAsAttribute("C_POSSIBLE_VALUE_NAME_TRANSLATIONS", true, "")]
        [XMLLangListType(false, true, true, true)]
        public List<XMLLangString> PossibleValueXML
        {
            get
            {
                return mPossibleValueXML;
            }
            set
            {
                mPossibleValueXML = value;
                RaisePropertyChanged("PossibleValueXML");
            }
        }

        /// <summary>
        /// Inside this class the value 0 means no linked attribute, and AttributeName then skips
        /// its lookup and returns the stored name.
        /// </summary>
        [IsRequiredToFillAttribute(true)] [ComboAsAttribute("ID", "AttributeName", "__ATTRIBUTES")]
        [DisplayAsAttribute("C_BELONGS_TO_ATTRIBUTE", false, "ICON_ATTRIBUTE")]
        [GetsParentPrimaryKeyAsValueAlways(true)]     
        public int IDAttribute
        {
            get { return mIDAttribute; }
            set { mIDAttribute = value; RaisePropertyChanged("IDAttribute"); }
        }

        [IgnoreRenderAttribute(true)]
        public string AttributeName
        {
            get {
                // Each read with a nonzero IDAttribute overwrites the field with the looked-up
                // name without raising PropertyChanged. A name assigned through the setter
                // therefore lasts only while IDAttribute is 0, and if no attribute has that ID the
                // field becomes null.
                if (IDAttribute != 0)
                {
                    mAttributeName = GM.gm.__ATTRIBUTES.FirstOrDefault(m => m.ID == IDAttribute)?.AttributeName;
                }
                return mAttributeName;
                
            }
            set { mAttributeName = value; RaisePropertyChanged("AttributeName"); }
        }

        [IconAndImageAttribute(false, true)]
        [DisplayAsAttribute("C_LOGO", true, "")]
        [IgnoreRenderAttribute(true)]
        [ColumnWidthAttribute(0)]
        public byte[] PossibleValueIcon
        {
            get { return mPossibleValueIcon; }
            set { mPossibleValueIcon = value; RaisePropertyChanged("PossibleValueIcon"); }
        }

        
        [IconAndImageAttribute(false, true)]
        [DisplayAsAttribute("C_ICON", true, "")]
        public CLASS_IMAGE_EDITABLE PossibleValueIconClass
        {
            get
            {
                return mPossibleValueIconClass;
            }
            set
            {
                mPossibleValueIconClass = value;
                RaisePropertyChanged("PossibleValueIconClass");
            }
        }

        
        [ShowButNotSaveAttribute(true)]
        [DisplayAsAttribute("C_FOUND_X_TIMES", true, "")]
        public int FoundTimes { get; set; }

        /// <summary>
        /// An auto-property, so changing it raises no PropertyChanged for bindings.
        /// </summary>
        [IgnoreRenderAttribute(true)]
        public bool IsSelected { get; set; }
        
        [DisplayAsAttribute("C_IS_GLOBAL_FILTER_TAG", true, "")] public bool IsGlobalTag
        {
            get { return mIsGlobalTag; }
            set { mIsGlobalTag = value; RaisePropertyChanged("IsGlobalTag"); }
        }

        [IgnoreRenderAttribute(true)]
        [SaveUserModifications(true)]
        public short? IDUser { get; set; }

        [IgnoreRenderAttribute(true)]
        public string UserName
        {
            get
            {
                // Casts IDUser to int? to compare it with staff IDs; when no staff member matches,
                // the placeholder "-.-" is returned instead of null.
                return GM.gm.StaffCollection.FirstOrDefault(o =>
                   o.ID == (int?)IDUser)?.UserName ?? "-.-";
            }
        }

        private bool mIsGlobalTag;

        /// <summary>
        /// Differs from PossibleValueXML only in the third XMLLangListType argument; TetrFramework
        /// decides what those flags do.
        /// </summary>
        [DisplayAsAttribute("C_METADATA", true, "")]
        [XMLLangListType(false,true,false,true)]
        public List<XMLLangString> MetaDataXML
        {
            get { return mMetaDataXML; }
            set { mMetaDataXML = value; RaisePropertyChanged("MetaDataXML"); }
        }
        private List<XMLLangString> mMetaDataXML = "".Tetr_XMLToListFromString();
    }
}
