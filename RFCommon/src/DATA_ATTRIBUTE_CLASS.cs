/*
 * Holds one product attribute for binding and editing: its name with per-language translations, a
 * type byte, a unit, an icon, flag settings and its collection of possible values. Setters with
 * backing fields raise PropertyChanged through BaseViewModel, but auto-properties such as
 * AttributeType, SKU and IDAttributeUnit do not. Several read-only getters resolve text again on
 * every read from global GM state. GM.Lang and GM.gm.__Attributes.__ATTRIBUTETYPES must therefore
 * be ready before AttributeNameTranslated, AttributeTypeNAME, AttributeTypeShortName or ToString
 * run. ToString builds the list label from the ID, the name and the type's short name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using TetrFramework;

namespace RFCommon
{
    [DisplayClassAsAttribute("C_ATTRIBUTE", "axW_Attributes", "", "Attributes.__ATTRIBUTES", 31)]
    public class DATA_ATTRIBUTE_CLASS : BaseViewModel
    {
        private int mID;
        private byte[] mAttributeIcon;
        private bool mIsImportant;
        private bool mIsGlobalFilter;
        private bool mIsSticker;
        private bool mShowAttributeIconAndValue;
        private bool? mIsFilter;
        private bool? mHasSuffix;
        private bool mIsChecked;
        private double mHeight;
        private double mWidth;
        private string mAttributeName;

        /// <summary>
        /// Private auto-property that serves as the backing store for OrdinalNo; it raises nothing
        /// itself, so only the OrdinalNo setter notifies bindings.
        /// </summary>
        private int mOrdinalNo { get; set; }

        /// <summary>
        /// Pads the ID to at least three digits and appends the type's short name. For example, ID
        /// 7, name "Color" and short name "DD" give "[007] Color (DD)", while ID 1234 stays
        /// "[1234]". If no type row matches, the short-name lookup returns null, which leaves empty
        /// parentheses.
        /// </summary>
        public override string ToString()
        {
            string s =
                "[" + string.Format("{0:000}", this.ID) + "] " + this.AttributeName + " (" + this.AttributeTypeShortName + ")";
            return s;
        }

        [IgnoreRenderAttribute(true)]
        public int? SKU { get; set; }

        [IgnoreRenderAttribute(true)]
        public byte idx { get; set; }

        [IsPrimaryKeyAttribute(true)]
        public int ID
        {
            get { return mID; }
            set
            {
                mID = value;
                RaisePropertyChanged("ID");
            }
        }

        [IgnoreRenderAttribute(true)]
        public bool IsChecked
        {
            get { return mIsChecked; }
            set
            {
                mIsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        [DisplayAsAttribute("C_ATTRIBUTE_NAME",true, "ICON_ATTRIBUTE")]
        [IsRequiredToFillAttribute(true)]
        public string AttributeName
        {
            get { return mAttributeName; }
            set { mAttributeName = value; RaisePropertyChanged("AttributeName"); }
        }

        [IgnoreRenderAttribute(true)]
        public string AttributeNameTranslated
        {
            get
            {
                // Translation entries are keyed by the language code in square brackets, so with
                // GM.Lang "de" only an entry whose LangCodeXX is "[de]" matches. A null list, no
                // match or a null Translated all leave o null.
                var o = AttributeNameXML?.FirstOrDefault(x => x.LangCodeXX == "[" + GM.Lang + "]")?.Translated;
                // Falls back to the untranslated name, which may itself be null.
                if (o == null) o = AttributeName;
                return o;
            }
        }

        [ComboAsAttribute("ID", "AttributeTypeName", "AttributeTypes", true)] 
        [DisplayAsAttribute("C_ATTRIBUTE_TYPE", true, "")]
        [IsRequiredToFillAttribute(true)]
        public byte AttributeType { get; set; }

        [IgnoreRenderAttribute(true)]
        public DATA_UNIT_Class AttributeUnit
        {
            get { return mAttributeUnit; }
            set
            {
                mAttributeUnit = value;
                RaisePropertyChanged("AttributeUnit");
            }
        }
        /// <summary>
        /// Starts as an empty DATA_UNIT_Class instance, so AttributeUnit is non-null until
        /// something assigns it. It is separate from IDAttributeUnit, and setting one does not
        /// change the other.
        /// </summary>
        private DATA_UNIT_Class mAttributeUnit = new DATA_UNIT_Class();

        [IgnoreRenderAttribute(true)]
        public double Height
        {
            get
            { return mHeight; }
            set { mHeight = value; RaisePropertyChanged("Height"); }
        }

        [IgnoreRenderAttribute(true)]
        public double Width
        {
            get { return mWidth; }
            set { mWidth = value; RaisePropertyChanged("Width"); }
        }

        [DisplayAsAttribute("C_IS_FILTER", true, "ICON_i")]
        public bool? IsFilter
        {
            get { return mIsFilter; }
            set { mIsFilter = value; RaisePropertyChanged("IsFilter"); }
        }

        [DisplayAsAttribute("C_IS_IMPORTANT", true, "ICON_i")]
        public bool IsImportant
        {
            get { return mIsImportant; }
            set { mIsImportant = value; RaisePropertyChanged("IsImportant"); }
        }

        [DisplayAsAttribute("C_SHOW_ATTRIBUTE_ICON_AND_VALUE", true, "ICON_i")]
        public bool ShowAttributeIconAndValue
        {
            get { return mShowAttributeIconAndValue; }
            set { mShowAttributeIconAndValue = value; RaisePropertyChanged("ShowAttributeIconAndValue"); }
        }

        [DisplayAsAttribute("C_IS_GLOBAL_FILTER", true, "ICON_i")]
        public bool IsGlobalFilter
        {
            get { return mIsGlobalFilter; }
            set { mIsGlobalFilter = value; RaisePropertyChanged("IsGlobalFilter"); }
        }
        [DisplayAsAttribute("C_IS_STICKER", true, "ICON_i")]
        public bool IsSticker
        {
            get { return mIsSticker; }
            set { mIsSticker = value; RaisePropertyChanged("IsSticker"); }
        }

        [DisplayAsAttribute("C_ORDINAL_NO", true, "ICON_i")]
        public int OrdinalNo
        {
            get
            {
                return mOrdinalNo;
            }
            set
            {
                mOrdinalNo = value;
                RaisePropertyChanged("OrdinalNo");
            }
        }

        [IgnoreRenderAttribute(true)]
        public Visibility PossibleValueVisibility
        {
            get
            {
                // Shows the possible-values area only for DropDown and MultiChoice types; every
                // other type returns Hidden, which keeps the element's layout space instead of
                // collapsing it. The value is computed on each read from AttributeType, whose
                // auto-property setter raises no change notification.
                if (AttributeType == (byte)AttributeNature.DropDown || AttributeType == (byte)AttributeNature.MultiChoice)
                    return Visibility.Visible;
                else return Visibility.Hidden;
            }
        }

        [IgnoreRenderAttribute(true)]

        public string AttributeTypeNAME
        {
            get
            {
                // Looks up the type row by ID. With no match the getter returns null instead of
                // failing on the property access, and with a match it repeats the same lookup to
                // read the name.
                var l = GM.gm.__Attributes.__ATTRIBUTETYPES.FirstOrDefault(t => t.ID == AttributeType);
                if (l == null)
                    return null;
                else
                    return GM.gm.__Attributes.__ATTRIBUTETYPES.FirstOrDefault(t => t.ID == AttributeType).AttributeTypeName;
            }
        }

        [IgnoreRenderAttribute(true)]

        public string AttributeTypeShortName
        {
            get
            {
                // Uses the same lookup as AttributeTypeNAME, but the null-conditional returns null
                // when no type row has this ID. GM.gm and its collections must already exist.
                return GM.gm.__Attributes.__ATTRIBUTETYPES.FirstOrDefault(t => t.ID == AttributeType)?.ShortName;
            }
        }

        [DisplayAsAttribute("C_TRANSLATIONS", true, "")]
        public List<XMLLangString> AttributeNameXML
        {
            get
            {
                return mAttributeNameXML;
            }
            set
            {
                mAttributeNameXML = value;
                RaisePropertyChanged("AttributeNameXML");
            }
        }
        private List<XMLLangString> mAttributeNameXML = "".Tetr_XMLToListFromString();


        [IconAndImageAttribute(true, true)]
        [DisplayAsAttribute("C_LOGO", true, "")]
        public CLASS_IMAGE_EDITABLE AttributeIconClass
        {
            get
            {
                return mAttributeIconClass;
            }
            set
            {
                mAttributeIconClass = value;
                RaisePropertyChanged("AttributeIconClass");
            }
        }
        /// <summary>
        /// Default icon editor: 128-pixel size, ordinal number hidden, color part shown and
        /// AutoChangeColor on. TetrPossibleValue uses the same settings except that AutoChangeColor
        /// is off.
        /// </summary>
        private CLASS_IMAGE_EDITABLE mAttributeIconClass = new CLASS_IMAGE_EDITABLE()
        {
            Title = "C_ICON"
            ,
            SizeInPixels = 128
            ,
            ShowOrdinalNo = false
            ,
            ShowColorPart = true
            ,
            AutoChangeColor = true
        };

        [IconAndImageAttribute(true, true)]
        [DisplayAsAttribute("C_LOGO", true, "")][IgnoreRenderAttribute(true)]
        [ColumnWidthAttribute(0)]
        public byte[] AttributeIcon
        {
            get { return mAttributeIcon; }
            set { mAttributeIcon = value; RaisePropertyChanged("AttributeIcon"); }
        }

        /// <summary>
        /// Stores a unit ID picked from the __UNITS combo, which shows UnitName. It is independent
        /// of the AttributeUnit object above.
        /// </summary>
        [ComboAsAttribute("ID", "UnitName", "__UNITS")]
        [DisplayAsAttribute("C_UNIT", true, "")]
        public byte? IDAttributeUnit { get; set; }

        [DisplayAsAttribute("C_HAS_SUFFIX", true, "")]
        [IgnoreRenderAttribute(true)]
        public bool? HasSuffix
        { get { return mHasSuffix; } set { mHasSuffix = value; RaisePropertyChanged("HasSuffix"); } }

        /// <summary>
        /// Shares the "C_HAS_SUFFIX" display key with HasSuffix and has no backing field, so
        /// assigning it raises no notification.
        /// </summary>
        [DisplayAsAttribute("C_HAS_SUFFIX", true, "")]
        [IgnoreRenderAttribute(true)]
        public List<XMLLangString> AttributeSuffixXML { get; set; }
        

        [IgnoreRenderAttribute(true)]
        public int? Att_NumericValue { get; set; }

        [IgnoreRenderAttribute(true)]
        public string Att_StringValue { get; set; }

        [IgnoreRenderAttribute(true)]
        public string Att_xVALUE { get; set; }

        /// <summary>
        /// Marked as shown but not saved; nothing in this class sets it, so its value comes from
        /// whoever fills the object.
        /// </summary>
        [ShowButNotSaveAttribute(true)]
        public short PVCount { get; set; }
        /// <summary>
        /// Holds the TetrPossibleValue items of this attribute; replacing the whole collection
        /// raises PropertyChanged for Children.
        /// </summary>
        [IgnoreRenderAttribute(true)]
        public ObservableCollection<TetrPossibleValue> Children
        {
            get { return mChildren; }
            set { mChildren = value; RaisePropertyChanged("Children"); }
        }
        /// <summary>
        /// Starts with an empty collection, so bindings and callers that add items find a non-null
        /// list before any assignment.
        /// </summary>
        private ObservableCollection<TetrPossibleValue> mChildren = new ObservableCollection<TetrPossibleValue>();
    }
}
