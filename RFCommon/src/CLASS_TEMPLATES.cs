/*
 * Bindable models for the items placed on a template. DATA_GRAPHIC_ELEMENT describes one element
 * (type, position, size, font, colour, alignment, image, rectangle) and holds a FONT_CLASS and a
 * DATA_RECTANGLE. Setters store the value and raise PropertyChanged with the property's name so
 * bound WPF controls refresh, and several setters also keep a second property in step. Members
 * marked XmlIgnore are not written by XmlSerializer: the combo item comes from ElementType and the
 * alignment lists from the enums. ElementType and the FONT_CLASS getters fill in a default on read
 * instead of returning null or zero.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Microsoft.Win32;
using System.Windows.Controls.Primitives;
using TetrFramework;
using System.Xml.Serialization;


namespace RFCommon
{
    public class DATA_GRAPHIC_ELEMENT : INotifyPropertyChanged
    {
        private string mELEMENTName;
        private string mSAMPLEData;
        private string mELEMENT_UID;
        private int mX;
        private int mY;
        private int mElementWidth;
        private int mElementHeight;
        private byte[] mElementImage;
        private ImageSource mElementImageSource;
        private Color mGraphicColor;
        private bool mIsVisible;
        private bool mIsExpanded;
        /// <summary>
        /// Font and ElementRectangle start with new instances, so bindings to their members work
        /// before anything is assigned; assigning null through their setters replaces them.
        /// </summary>
        private FONT_CLASS mFont = new FONT_CLASS();
        private bool mIsTypeEnabled;
        private bool? mIsImportant;
        private string mElementType;
        private Combo_ITEMS mElementTypeComboItem;
        private DATA_RECTANGLE mElementRectangle = new DATA_RECTANGLE();

        /// <summary>
        /// mElementAlignment holds the stored horizontal setting, and mElementAlignmentForDisplay
        /// holds its TextAlignment counterpart, which the ElementAlignment setter derives.
        /// </summary>
        private AlignmentX mElementAlignment;
        private TextAlignment mElementAlignmentForDisplay;
        private AlignmentY mElementVerticalAlignment;
        

        private float mScaleTransform { get; set; }
        public bool IsAttribute { get; set; }
        /// <summary>
        /// IsAttribute and ScaleTransform are plain auto-properties that raise no change
        /// notification, so a binding is not told when they change.
        /// </summary>
        public float ScaleTransform { get; set; }
        public bool? IsImportant
        {
            get
            {
                return mIsImportant;
            }
            set
            {
                // A null assignment is stored as true, so once the property has been set it never
                // reads back null. Before any set it still holds the default null.
                mIsImportant = value;
                if (!mIsImportant.HasValue)
                {
                    mIsImportant = true;
                }
                RaisePropertyChanged("IsImportant");
            }
        }
        public bool IsTypeEnabled
        {
            get
            {
                return mIsTypeEnabled;
            }
            set
            {
                mIsTypeEnabled = value;
                RaisePropertyChanged("IsTypeEnabled");
            }
        }
        public string ELEMENTName
        {
            get
            {
                return mELEMENTName;
            }
            set
            {
                mELEMENTName = value;
                RaisePropertyChanged("ELEMENTName");
            }
        }

        public string ElementType
        {
            get
            { 
                // Null is replaced by STRING and written back to the field without notification.
                // As a result ElementType never reads as null, and the checks in
                // ElementTypeComboItem always see a string.
                if (mElementType == null)
                {
                    mElementType = "STRING";
                }
                return mElementType; }
            set 
            { 
                mElementType = value;
                RaisePropertyChanged("ElementType");
                // The combo item is derived from ElementType and has no setter of its own, so its
                // change is announced here.
                RaisePropertyChanged("ElementTypeComboItem");
            }
        }
        private byte[] imageBuffer;

        private string mElementDataSource;
        public string ElementDataSource
        {
            get
            {
                return mElementDataSource;
            }
            set
            {
                mElementDataSource = value;
                RaisePropertyChanged("ElementDataSource");
            }
        }

        private int mCharacterSpacing;

        public int CharacterSpacing
        {
            get
            {
                return mCharacterSpacing;
            }
            set
            {
                mCharacterSpacing = value;
                RaisePropertyChanged("CharacterSpacing");
            }
        }

        [XmlIgnore]
        public Combo_ITEMS ElementTypeComboItem
        {
            get
            {
                // Each recognised type string builds a fresh Combo_ITEMS whose VALUETEXT equals
                // that string. Matching is exact and case-sensitive, so an unlisted value such as
                // lowercase string returns the item cached from the last recognised type, or null
                // if none was ever recognised.
                if (ElementType != null && ElementType == "STRING")
                {
                    mElementTypeComboItem = new Combo_ITEMS() { VALUETEXT = "STRING" };
                }

                if (ElementType != null && ElementType == "IMAGE")
                {
                    mElementTypeComboItem = new Combo_ITEMS() { VALUETEXT = "IMAGE" };
                }

                if (ElementType != null && ElementType == "RECTANGLE")
                {
                    mElementTypeComboItem = new Combo_ITEMS() { VALUETEXT = "RECTANGLE" };
                }

                if (ElementType != null && ElementType == "TABLE")
                {
                    mElementTypeComboItem = new Combo_ITEMS() { VALUETEXT = "TABLE" };
                }

                if (ElementType != null && ElementType == "BARCODE")
                {
                    mElementTypeComboItem = new Combo_ITEMS() { VALUETEXT = "BARCODE" };
                }

                if (ElementType != null && ElementType == "ATTRIBUTE")
                {
                    mElementTypeComboItem = new Combo_ITEMS() { VALUETEXT = "ATTRIBUTE" };
                }

                if (ElementType != null && ElementType == "NUMERIC 999000")
                {
                    mElementTypeComboItem = new Combo_ITEMS() { VALUETEXT = "NUMERIC 999000" };
                }

                if (ElementType != null && ElementType == "NUMERIC 999ooo")
                {
                    mElementTypeComboItem = new Combo_ITEMS() { VALUETEXT = "NUMERIC 999ooo" };
                }

                return mElementTypeComboItem;
            }

        }

        public DATA_RECTANGLE ElementRectangle
        {
            get
            {
                return mElementRectangle;
            }
            set
            {
                mElementRectangle = value;
                RaisePropertyChanged("ElementRectangle");
            }
        }
        public string ELEMENT_UID
        {
            get
            {
                return mELEMENT_UID;
            }
            set
            {
                mELEMENT_UID = value;
                RaisePropertyChanged("ELEMENT_UID");
            }
        }
        public string SAMPLEData
        {
            get
            {
                return mSAMPLEData;
            }
            set
            {
                mSAMPLEData = value;
                RaisePropertyChanged("SAMPLEData");
            }
        }

        public int X
        {
            get
            {
                return mX;
            }
            set
            {
                mX = value;
                RaisePropertyChanged("X");
            }
        }

        public int Y
        {
            get
            {
                return mY;
            }
            set
            {
                mY = value;
                RaisePropertyChanged("Y");
            }
        }

        /// <summary>
        /// Raw image bytes kept for serialisation. This auto-property raises nothing; it is filled
        /// from ElementImageSourceClass when that property is assigned, and assigning it does not
        /// change the editable image.
        /// </summary>
        public byte[] ElementImage
        {
            get;
            set;
        }

        [XmlIgnore]
        public ImageSource ElementImageSource
        {
            get
            {
                return mElementImageSource;
            }
            set
            {
                mElementImageSource = value;
                RaisePropertyChanged("ElementImageSource");
            }
        }
        CLASS_IMAGE_EDITABLE mElementImageSourceClass = new CLASS_IMAGE_EDITABLE() { ExHeight=150,  ExWidth=150 , SizeInPixels=256 , ShowColorPart=true };

        public CLASS_IMAGE_EDITABLE ElementImageSourceClass 
        {
            get
            {
                return mElementImageSourceClass;
            }
            set
            {
                mElementImageSourceClass = value;
                // Copies the assigned image's ImageBin so that the serialised ElementImage matches
                // the newly assigned editable image.
                ElementImage = mElementImageSourceClass.ImageBin;
                RaisePropertyChanged("ElementImageSourceClass");
            }
        }



        public AlignmentX ElementAlignment
        {
            get
            {
                return mElementAlignment;
            }
            set
            {
                mElementAlignment = value;
                // Maps the horizontal AlignmentX to the TextAlignment used for display: Left,
                // Right and Center map to their namesakes, and any other value stays Left. Setting
                // ElementAlignmentForDisplay directly does not change ElementAlignment, so the
                // mapping runs one way only.
                TextAlignment a =  TextAlignment.Left;
                a = TextAlignment.Left;
                if (mElementAlignment == AlignmentX.Left)
                {
                    a = TextAlignment.Left;
                }
                if (mElementAlignment == AlignmentX.Right)
                {
                    a = TextAlignment.Right;
                }
                if (mElementAlignment == AlignmentX.Center)
                {
                    a = TextAlignment.Center;
                }
                ElementAlignmentForDisplay = a;

                RaisePropertyChanged("ElementAlignment");
                RaisePropertyChanged("ElementAlignmentForDisplay");
            }
        }

        public TextAlignment ElementAlignmentForDisplay
        {
            get
            {
                return mElementAlignmentForDisplay;
            }
            set
            {
                mElementAlignmentForDisplay = value;
                RaisePropertyChanged("ElementAlignmentForDisplay");
            }
        }

        public AlignmentY ElementVerticalAlignment
        {
            get
            {
                return mElementVerticalAlignment;
            }
            set
            {
                mElementVerticalAlignment = value;
                RaisePropertyChanged("ElementVerticalAlignment");
            }
        }

        [XmlIgnore]
        public List<Combo_ITEMS> HorAlignListValues
        {
            get
            {
                // A new list is built on every read. idx += 1 changes only the lambda's copy of
                // the index, so IDs start at 1: Left, Center and Right become IDs 1, 2 and 3 in
                // the enum's value order.
                List<AlignmentX> mList = Enum.GetValues(typeof(AlignmentX)).Cast<AlignmentX>().ToList();

                return mList.Select((m, idx) => new Combo_ITEMS
                {
                    ID = idx += 1,
                    VALUETEXT = m.ToString()
                }).ToList();
            }
        }

        [XmlIgnore]
        public List<Combo_ITEMS> VerAlignListValues
        {
            get
            {
                // Same numbering for AlignmentY: Top, Center and Bottom become IDs 1, 2 and 3.
                List<AlignmentY> mList = Enum.GetValues(typeof(AlignmentY)).Cast<AlignmentY>().ToList();

                return mList.Select((m, idx) => new Combo_ITEMS
                {
                    ID = idx += 1,
                    VALUETEXT = m.ToString()
                }).ToList();
            }
        }
        [XmlIgnore]
        public List<AlignmentX> HorAlignList
        {
            get
            {
                // Returns the enum values themselves in value order, as a new list on each read,
                // for bindings that need the enum rather than a Combo_ITEMS.
                return Enum.GetValues(typeof(AlignmentX)).Cast<AlignmentX>().ToList();
            }
        }
        [XmlIgnore]
        public List<AlignmentY> VerAlignList
        {
            get
            {
                return Enum.GetValues(typeof(AlignmentY)).Cast<AlignmentY>().ToList();
            }
        }
        public int ElementWidth
        {
            get
            {
                return mElementWidth;
            }
            set
            {
                mElementWidth = value;
                RaisePropertyChanged("ElementWidth");
            }
        }

        public int ElementHeight
        {
            get
            {
                return mElementHeight;
            }
            set
            {
                mElementHeight = value;
                RaisePropertyChanged("ElementHeight");
            }
        }

        /// <summary>
        /// The attribute tells XmlSerializer to write this colour as the XmlColor type rather than
        /// as Color.
        /// </summary>
        [XmlElement(Type = typeof(XmlColor))]
        public Color GraphicColor
        {
            get
            {
                return mGraphicColor;
            }
            set
            {
                mGraphicColor = value;
                // Keeps GraphicColorString in step as the Color.ToString text, for example
                // #FFFF0000 for opaque red. The string has its own plain setter, and assigning it
                // changes neither GraphicColor nor raises a notification.
                GraphicColorString = mGraphicColor.ToString();
                RaisePropertyChanged("GraphicColor");
                RaisePropertyChanged("GraphicColorString");
            }
        }

        public string GraphicColorString
        {
            get;
            set;
        }

        public FONT_CLASS Font
        {
            get
            {
                return mFont;
            }
            set
            {
                mFont = value;
                RaisePropertyChanged("Font");
            }
        }

        [XmlIgnore]
        public ObservableCollection<FONT_CLASS> SYS_FONTS
        {
            get
            {
                // XmlIgnore keeps the font list out of the saved element; the getter reads
                // GM.gm.__SYSTEM_FONTS on each access.
                return GM.gm.__SYSTEM_FONTS;
            }
        }
         

        public bool IsVisible
        {
            get
            {
                return mIsVisible;
            }
            set
            {
                mIsVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public bool IsExpanded
        {
            get
            {
                return mIsExpanded;
            }
            set
            {
                mIsExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = null)
        {
            // Copying the delegate to a local first means that a handler removed on another thread
            // after the null check cannot cause a call on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class FONT_CLASS : INotifyPropertyChanged
    {
        private string mFontName;
        private double mFontSize;
        private char mFontStyle;

        public string FontName
        {
            get
            {
                // A null name reads as Arial and is stored back without notification, so the
                // default also applies after a caller assigns null.
                if (mFontName == null)
                {
                    mFontName = "Arial";
                }
                return mFontName;
            }
            set
            {
                mFontName = value;
                RaisePropertyChanged("FontName");
            }
        }

        public double FontSize
        {
            get
            {
                // Zero counts as unset, so a size of 0 cannot be read back: assigning 0 yields 10
                // on the next read.
                if (mFontSize == 0)
                {
                    mFontSize = 10;
                }

                return mFontSize;
            }
            set
            {
                mFontSize = value;
                RaisePropertyChanged("FontSize");
            }
        }

        public char FontStyle
        {
            get
            {
                // The null character counts as unset and reads as R, which is stored back without
                // notification.
                if (mFontStyle == '\0')
                {
                    mFontStyle = 'R';
                }
                return mFontStyle;
            }
            set
            {
                mFontStyle = value;
                RaisePropertyChanged("FontStyle");
            }
        }

        public override string ToString()
        {
            // Joins name, size and style with colons, formatting the size in invariant culture so
            // the decimal separator is always a dot. For example, Arial at 10.5 with the default
            // style gives Arial:10.5:R.
            return FontName + ":" + FontSize.ToString(CultureInfo.InvariantCulture) + ":" + FontStyle.ToString();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A rectangle as a System.Drawing.RectangleF, paired with WPF border and fill colours and a
    /// border thickness. The RaisePropertyChanged it calls comes from BaseViewModel, since it is
    /// not declared here.
    /// </summary>
    public class DATA_RECTANGLE : BaseViewModel
    {
        private System.Drawing.RectangleF mRRectangleF;
        private Color mRBorderColor;
        private double mRBorderThickness;
        private Color mRFillColor;
        public System.Drawing.RectangleF RRectangleF
        {
            get
            {
                return mRRectangleF;
            }
            set
            {
                mRRectangleF = value;
                RaisePropertyChanged("RRectangleF");
            }
        }

        public Color RBorderColor
        {
            get
            {
                return mRBorderColor;
            }
            set
            {
                mRBorderColor = value;
                RaisePropertyChanged("RBorderColor");
            }
        }

        public double RBorderThickness
        {
            get
            {
                return mRBorderThickness;
            }
            set
            {
                mRBorderThickness = value;
                RaisePropertyChanged("RBorderThickness");
            }
        }

        public Color RFillColor
        {
            get
            {
                return mRFillColor;
            }
            set
            {
                mRFillColor = value;
                RaisePropertyChanged("RFillColor");
            }
        }
    }

    public class QuaberexPrintRowElement
    {
        public string Name { get; set; }
        public bool IsOnNewLine { get; set; }
    }
    /// <summary>
    /// Pairs a zone name with its objects. The list starts empty, so callers can add to it without
    /// a null check.
    /// </summary>
    public class PrintAllZoneAttachReport
    {
        public string CurrentZoneName { get; set; }
        public List<IndividualObject> ObjectsByZone { get; set; }=new List<IndividualObject>();
    }
}
