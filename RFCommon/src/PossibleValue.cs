/*
 * Holds one possible value of an attribute: its name, its translations, its icon, its metadata and
 * the ID of the attribute it belongs to. Several setters raise PropertyChanged so that bound views
 * refresh. The attributes on the class and on its properties are metadata for code elsewhere.
 * ToString gives the display text: the translation for the current GM.Lang, or HeaderString if
 * there is none. AttributeName and UserName are looked up on each read from the shared GM.gm
 * collections, so they show whatever those collections hold at that moment.
 */
using RFCommon;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using TetrFramework;

namespace RFCommon
{
    [DisplayClassAs("C_POSSIBLE_VALUE", "axW_PossibleValues", "", "__POSSIBLE_VALUES")]
    public class PossibleValue : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing cache for AttributeName. Each read overwrites it while IDAttribute is non-zero,
        /// so a value given through the setter only lasts while IDAttribute is 0.
        /// </summary>
        private string mAttributeName;

        private int mIDAttribute;

        private byte[] mPossibleValueIcon;

        private int mID;

        public override string ToString()
        {
            // Translations are matched on the language code wrapped in brackets, so GM.Lang
            // "EN" finds the entry whose LangCodeXX is "[EN]". If no entry matches or its
            // Translated is null, HeaderString is shown instead.
            return (from o in PossibleValueXML
                    where o.LangCodeXX == "[" + GM.Lang + "]"
                    select o)?.FirstOrDefault()?.Translated ?? HeaderString;
        }

        [IsPrimaryKey(true)]
        [NameInSqlTable("idRow")]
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

        [DisplayAs("C_POSSIBLE_VALUE_NAME", true, "")]
        [IsRequiredToFill(true)]
        [IsUnique(true)]
        [NameInSqlTable("PossibleValue")]
        public string HeaderString { get; set; }

        [DisplayAs("C_POSSIBLE_VALUE_NAME_TRANSLATIONS", true, "")]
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

        [IsRequiredToFill(true)]
        [ComboAs("ID", "AttributeName", "__ATTRIBUTES")]
        [DisplayAs("C_BELONGS_TO_ATTRIBUTE", false, "ICON_ATTRIBUTE")]
        [GetsParentPrimaryKeyAsValueAlways(true)]
        public int IDAttribute
        {
            get
            {
                return mIDAttribute;
            }
            set
            {
                mIDAttribute = value;
                RaisePropertyChanged("IDAttribute");
            }
        }

        [IgnoreRender(true)]
        public string AttributeName
        {
            get
            {
                // An IDAttribute of 0 skips the lookup and returns whatever was cached or set
                // last. If no attribute has this ID, FirstOrDefault gives null, and null then
                // replaces the cache.
                if (IDAttribute != 0)
                {
                    mAttributeName = (from m in GM.gm.__ATTRIBUTES
                                      where m.ID == IDAttribute
                                      select m)?.FirstOrDefault()?.AttributeName;
                }
                return mAttributeName;
            }
            set
            {
                mAttributeName = value;
                RaisePropertyChanged("AttributeName");
            }
        }

        [IconAndImage(false, true, false)]
        [DisplayAs("C_LOGO", true, "")]
        [IgnoreRender(true)]
        [ColumnWidth(0)]
        public byte[] PossibleValueIcon
        {
            get
            {
                return mPossibleValueIcon;
            }
            set
            {
                mPossibleValueIcon = value;
                RaisePropertyChanged("PossibleValueIcon");
            }
        }

        [IconAndImage(false, true, false)]
        [DisplayAs("C_ICON", true, "")]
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

        [ShowButNotSave(true)]
        [DisplayAs("C_FOUND_X_TIMES", true, "")]
        public int FoundTimes { get; set; }

        [IgnoreRender(true)]
        public bool IsSelected { get; set; }

        private bool mIsGlobalTag = false;

        [DisplayAs("C_IS_GLOBAL_FILTER_TAG", true, "")]
        public bool IsGlobalTag
        {
            get
            {
                return mIsGlobalTag;
            }
            set
            {
                mIsGlobalTag = value;
                RaisePropertyChanged("IsGlobalTag");
            }
        }
        [IgnoreRender(true)]
        [SaveUserModifications(true)] 
        public short? IDUser { get; set; }

        [IgnoreRender(true)]
        public string UserName
        {
            get
            {
                // There is no backing field, so every read searches StaffCollection again. If no
                // staff member matches IDUser, the text "-.-" is returned instead of null.
                return (from o in GM.gm.StaffCollection
                        where o.ID == IDUser
                        select o)?.FirstOrDefault()?.UserName ?? "-.-";
            }
        }

        private List<XMLLangString> mPossibleValueXML = "".Tetr_XMLToListFromString();

        private List<XMLLangString> mMetaDataXML = "".Tetr_XMLToListFromString();

        /// <summary>
        /// Each instance builds its own editor settings object. These give a 128-pixel icon, show
        /// the colour part, and turn off automatic colour change and the ordinal number.
        /// </summary>
        private CLASS_IMAGE_EDITABLE mPossibleValueIconClass = new CLASS_IMAGE_EDITABLE
        {
            Title = "C_ICON",
            SizeInPixels = 128,
            ShowOrdinalNo = false,
            ShowColorPart = true,
            AutoChangeColor = false
        };

        [DisplayAs("C_METADATA", true, "")]
        [XMLLangListType(false, true, true, true)]
        public List<XMLLangString> MetaDataXML
        {
            get { return mMetaDataXML; }
            set
            {
                mMetaDataXML = value;
                RaisePropertyChanged("MetaDataXML");
            }
        }

        /// <summary>
        /// Because of CallerMemberName the name could be left out, but every setter in this class
        /// passes it explicitly.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local before the null check. If the last subscriber is
            // removed between the check and the call, the call still uses the copy and does not
            // throw a NullReferenceException.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null) { propertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
