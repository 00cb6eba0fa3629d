/*
 * A bindable template definition: name, type, size in pixels with a centimetre figure derived from
 * it, background colour text, logo bytes, a background image, an XmlDocument and an XML string,
 * and the collections of graphic and row elements placed on it. Setters raise PropertyChanged with
 * the property name so WPF bindings refresh. XmlSerializer skips ID and the ImageSource and writes
 * ImageBuffer under the LB_BackgroundImage element name, so the image is saved and restored as
 * encoded bytes. Some getters supply defaults for unset values: 1 for IDLabelType, LABEL for
 * LabelTypeName, and a placeholder background image.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using TetrFramework;
using System.Windows;


namespace RFCommon
{
    public class DATA_TEMPLATE_CLASS : INotifyPropertyChanged
    {
        private byte mIDLabelType;
        private int mID;
        private string mLB_Name;
        private int mLB_SizeX;
        private int mLB_SizeY;
        private string mLB_BackgroundColorHEX;
        private byte[] mLB_Logo;
        private ImageSource mLB_BackgroundImage;
        private XmlDocument mLB_XML;
        private string mLabelTypeName;
        private bool mIsDefault;
        private bool mHasAttributes;
        private bool mAttributesAreInEditingMode;
        private bool mIsChecked;
        /// <summary>
        /// GraphicElements and RowElements start as null, so a collection must be assigned before
        /// items are added.
        /// </summary>
        private ObservableCollection<DATA_GRAPHIC_ELEMENT> mGraphicElements;
        private int? mIDType;
        private ObservableCollection<QuaberexPrintRowElement> mRowElements;
        /// <summary>
        /// DataLength is a plain public field: it raises no notification, and WPF bindings cannot
        /// read it because they bind to properties only.
        /// </summary>
        public int DataLength;
        private bool mHasProductRows;
        private double m_cm_X;
        private double m_cm_Y;
        private bool mDrawHorizontalLine;


        public bool IsChecked
        {
            get
            {
                return mIsChecked;
            }
            set
            {
                mIsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        public bool IsDefault
        {
            get
            {
                return mIsDefault;
            }
            set
            {
                mIsDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }

        public bool AttributesAreInEditingMode
        {
            get
            {
                return mAttributesAreInEditingMode;
            }
            set
            {
                mAttributesAreInEditingMode = value;
                RaisePropertyChanged("AttributesAreInEditingMode");
            }
        }

        public bool HasAttributes
        {
            get
            {
                return mHasAttributes;
            }
            set
            {
                mHasAttributes = value;
                RaisePropertyChanged("HasAttributes");
            }
        }
        public bool HasProductRows
        {
            get
            {
                return mHasProductRows;
            }
            set
            {


                mHasProductRows = value;
                RaisePropertyChanged("HasProductRows");
            }
        }
        public byte IDLabelType
        {
            get
            {
                // Zero counts as unset and is stored back as 1 without notification, so a label
                // type of 0 cannot be read back.
                if (mIDLabelType == 0)
                {
                    mIDLabelType = (byte)1;
                }

                return mIDLabelType;
            }
            set
            {
                mIDLabelType = value;
                RaisePropertyChanged("IDLabelType");
            }
        }
        public string LabelTypeName
        {
            get
            {
                // Null reads as LABEL and is written back without notification.
                if (mLabelTypeName == null)
                {
                    mLabelTypeName = "LABEL";
                }
                return mLabelTypeName;
            }
            set
            {
                mLabelTypeName = value;
                RaisePropertyChanged("LabelTypeName");
            }
        }

        /// <summary>
        /// XmlIgnore keeps ID out of the saved XML, so a deserialised template has ID 0 until the
        /// caller assigns one.
        /// </summary>
        [XmlIgnore]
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
        public string XMLString
        {
            get;
            set;
        }

        public ObservableCollection<QuaberexPrintRowElement> RowElements
        {
            get
            {
                return mRowElements;
            }
            set
            {
                mRowElements = value;
                RaisePropertyChanged("RowElements");
            }
        }

        public XmlDocument LB_XML
        {
            get
            {
                return mLB_XML;
            }
            set
            {
                mLB_XML = value;



                RaisePropertyChanged("LB_XML");
            }
        }

        public string LB_Name
        {
            get
            {
                return mLB_Name;
            }
            set
            {
                mLB_Name = value;
                RaisePropertyChanged("LB_Name");
            }
        }

        public int LB_SizeX
        {
            get
            {
                return mLB_SizeX;
            }
            set
            {
                mLB_SizeX = value;

                // cm_X is derived by dividing by 80.2 and rounding to one decimal: 802 gives 10.0,
                // and 400 gives 4.9875, rounded to 5.0. The zero branch gives the same 0 the
                // division would. The change to cm_X is announced here because its own setter
                // raises nothing.
                if (LB_SizeX != 0)
                {
                    cm_X = Math.Round(LB_SizeX / 80.2, 1); 
                }
                else
                { 
                    cm_X = 0;
                }
                RaisePropertyChanged("LB_SizeX");
                RaisePropertyChanged("cm_X");
            }
        }

        public int LB_SizeY
        {
            get
            {
                return mLB_SizeY;
            }
            set
            {
                mLB_SizeY = value;

                // Same conversion for the height: 160 gives 1.995..., which rounds to 2.0.
                if (LB_SizeY != 0)
                {
                    cm_Y = Math.Round(LB_SizeY / 80.2, 1);
                }
                else
                {
                    cm_Y = 0;
                }
                RaisePropertyChanged("LB_SizeY");
                RaisePropertyChanged("cm_Y");
            }
        }

        public double cm_X
        {
            get
            {
                return m_cm_X;
            }
            set
            {
                // Assigning cm_X directly stores it without notification and leaves LB_SizeX
                // unchanged, so the two disagree until LB_SizeX is set again.
                m_cm_X = value;


            }
        }

        public double cm_Y
        {
            get
            {
                return m_cm_Y;
            }
            set
            {
                m_cm_Y = value;

            }
        }

        public bool pixelIsActive { get; set; }

        public string LB_BackgroundColorHEX
        {
            get
            {
                return mLB_BackgroundColorHEX;
            }
            set
            {
                mLB_BackgroundColorHEX = value;
                RaisePropertyChanged("LB_BackgroundColorHEX");
            }
        }
        public byte[] LB_Logo
        {
            get
            {
                return mLB_Logo;
            }
            set
            {
                mLB_Logo = value;
                RaisePropertyChanged("LB_Logo");
            }
        }
        [XmlIgnore]
        public ImageSource LB_BackgroundImage
        {
            get
            {
                // With no image set, the getter loads a placeholder from the application's pack
                // resources and keeps it, so after a successful load this property does not read
                // null. Assigning null therefore lasts only until the next read.
                if (mLB_BackgroundImage == null)
                {
                    ImageSourceConverter converter = new ImageSourceConverter();
                    mLB_BackgroundImage = converter.ConvertFromString("pack://application:,,,/QUABEREX;component/Resources/BizIconNoPhoto.png") as ImageSource;
                }

                return mLB_BackgroundImage;
            }
            set
            {
                mLB_BackgroundImage = value;
                RaisePropertyChanged("LB_BackgroundImage");
            }
        }

        [XmlElement("LB_BackgroundImage")]
        public byte[] ImageBuffer
        {
            get
            {
                byte[] imageBuffer = null;

                // Because the getter above substitutes the placeholder, an unset image is saved as
                // the placeholder's bytes rather than as an empty element.
                if (LB_BackgroundImage != null)
                {
                    BitmapSource bs = LB_BackgroundImage as BitmapSource;
                    // The conversion runs synchronously on the WPF Application's dispatcher
                    // thread, because image objects that are not frozen can only be read on the
                    // thread that created them. This requires Application.Current to exist. The
                    // closure writes its result into the local buffer returned below.
                    Application.Current.Dispatcher.Invoke(new Action(()=>
                    {
                        imageBuffer = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(bs);
                        
                    } )   );

                }

                return imageBuffer;
            }

            set
            {
                try
                {
                    if (value == null)
                    {
                        // A null buffer clears the image, and the getter then replaces it with the
                        // placeholder on the next read.
                        LB_BackgroundImage = null; 
                    }
                    else
                    {
                        using (var memoryStream = new MemoryStream(value))
                        {
                            // OnLoad makes the decoder read the whole image before the
                            // MemoryStream is disposed at the end of the using block. Only the
                            // first frame is kept, so any further frames of a multi-frame image
                            // are dropped.
                            BitmapDecoder bdec = BitmapDecoder.Create(memoryStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                            LB_BackgroundImage = bdec.Frames[0]; 
                        }

                        
                    }

                }
                catch
                {
                    // Any failure, such as an empty array, bytes in no supported image format, or
                    // an exception from a PropertyChanged handler, is swallowed and leaves the
                    // image cleared.
                    LB_BackgroundImage = null;
                }
            }
        }





        public bool DrawHorizontalLine
        {
            get
            {
                return mDrawHorizontalLine;
            }
            set
            {
                mDrawHorizontalLine = value;
                RaisePropertyChanged("DrawHorizontalLine");

                
            }
        }


        public ObservableCollection<DATA_GRAPHIC_ELEMENT> GraphicElements

        {
            get
            {
                return mGraphicElements;
            }
            set
            {
                mGraphicElements = value;
                RaisePropertyChanged("GraphicElements");
            }
        }
        public int? IDType { get => mIDType; set { mIDType = value; RaisePropertyChanged("IDType"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = null)
        {
            // Same local-copy pattern as in the element classes, so a handler removed concurrently
            // cannot cause a call on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
