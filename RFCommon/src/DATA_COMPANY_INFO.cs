/*
 * Holds the company-wide settings and identity data that are saved as XML, along with the column
 * layout and wording used by the simple Excel import. XmlSerializer cannot store the two logo
 * ImageSource properties, so it skips them. Their content is carried instead by byte[] properties
 * that encode an image on read and decode one on write. A second route stores raw logo bytes
 * inside CLASS_IMAGE_EDITABLE wrappers through the ...BytesForXml properties. Change notification
 * fires only from setters that call RaisePropertyChanged; plain auto-properties change silently.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Serialization;
using TetrFramework;
using static RFCommon.GM;

namespace RFCommon
{
    /// <summary>
    /// Bindings are told about changes only for the properties with explicit setters (names, logo
    /// wrappers, MinutesToConsiderTheLastRecordSame, GetProductStockFromExternalSource,
    /// UseStrictLogin); editing any auto-property does not update the UI.
    /// </summary>
    public class DATA_COMPANY_INFO : System.ComponentModel.INotifyPropertyChanged
    {



        public string WhiteLabel { get; set; } = "TETR";
        public int Version_DefaultValues_Expenses { get; set; }
        public int Version_DefaultValues_Units { get; set; }
        public int Version_AspNetCoreIdentity { get; set; }
        public int Version_Of_SQL_Functions { get; set; }
        public decimal GlobalDiscount { get; set; }
        public string DefaultStages { get; set; }

        public bool ShowReturnOff { get; set; }
        /// <summary>
        /// Nullable, so a stored value can be true, false or absent; a new instance starts at true.
        /// </summary>
        public bool? ShowPriceOfNewlyImportedProducts { get; set; } = true;
        public bool WaitToTakePicture { get; set; } = true;
        public bool ScanNetwork { get; set; } = true;
        public bool IsInDeepSearchMode { get; set; } = true;
        /// <summary>
        /// Backed by mMinutesToConsiderTheLastRecordSame, declared at the end of the class, and
        /// raises a change when set.
        /// </summary>
        public decimal MinutesToConsiderTheLastRecordSame { get { return mMinutesToConsiderTheLastRecordSame; } set { mMinutesToConsiderTheLastRecordSame = value; RaisePropertyChanged("MinutesToConsiderTheLastRecordSame"); } }
        public bool IsUsingProcesses { get; set; }
        public int MaxRecommendedTags { get; set; } = 1;
        public bool WarnIfMaxTagsReached { get; set; } = true;
        public string DefaultInventoryNumberSuffix { get; set; }

        /// <summary>
        /// Starts as an empty observable collection, so callers can add mappings without creating
        /// it first.
        /// </summary>
        public ObservableCollection<ProductImportExcelMapping> ProductImportExcelMappings { get; set; } = new ObservableCollection<ProductImportExcelMapping>();



        /// <summary>
        /// Has no initializer, so CompanyName stays null until a list is assigned; replacing the
        /// list raises a change, but adding to or editing the list does not.
        /// </summary>
        List<XMLLangString> mCompanyName;
        
        public List<XMLLangString> CompanyName
        {
            get { return mCompanyName; }
            set
            {
                mCompanyName = value; RaisePropertyChanged(nameof(CompanyName));
            }
        }

        /// <summary>
        /// Serialized under the element name CompanyLogo; these bytes are the stored form of
        /// CompanyLogoSource.
        /// </summary>
        [XmlElement("CompanyLogo")]

        
        public byte[] CompanyLogoBytes
        {
            // Returns null when there is no logo. Otherwise the image is converted on the current
            // thread's dispatcher; Invoke is synchronous, so imageBuffer is filled before it is
            // returned.
            get
            {
                byte[] imageBuffer = null;
                if (CompanyLogoSource != null)
                {
                    BitmapSource bs = CompanyLogoSource as BitmapSource;
                    Dispatcher.CurrentDispatcher.Invoke(() =>
                    {

                        imageBuffer = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(bs);

                    });
                }
                return imageBuffer;
            }

            // Null bytes clear the logo. Otherwise the first frame of the decoded image becomes
            // the logo. Bytes that cannot be decoded also leave the logo null instead of throwing,
            // so a bad image does not stop the rest of the settings from loading.
            set
            {
                try
                {
                    if (value == null)
                    {
                        CompanyLogoSource = null;
                    }
                    else
                        using (var ms = new MemoryStream(value))
                        {
                            // BitmapCacheOption.OnLoad reads all pixels while the stream is still
                            // open, which is why the frame stays usable after the using block
                            // disposes the MemoryStream.
                            BitmapDecoder bd = BitmapDecoder.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                            CompanyLogoSource = bd.Frames[0];
                        }
                }
                catch
                {
                    CompanyLogoSource = null;
                }

            }
        }

        /// <summary>
        /// Same encode/decode round trip as CompanyLogoBytes, for CompanyLogoSource2 under the
        /// element CompanyLogo2.
        /// </summary>
        [XmlElement("CompanyLogo2")]


        public byte[] CompanyLogo2Bytes
        {
            get
            {
                byte[] imageBuffer = null;
                if (CompanyLogoSource2 != null)
                {
                    BitmapSource bs = CompanyLogoSource2 as BitmapSource;
                    Dispatcher.CurrentDispatcher.Invoke(() =>
                    {

                        imageBuffer = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(bs);

                    });
                }
                return imageBuffer;
            }

            set
            {
                try
                {
                    if (value == null)
                    {
                        CompanyLogoSource2 = null;
                    }
                    else
                        using (var ms = new MemoryStream(value))
                        {
                            BitmapDecoder bd = BitmapDecoder.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                            CompanyLogoSource2 = bd.Frames[0];
                        }
                }
                catch
                {
                    CompanyLogoSource2 = null;
                }

            }
        }



        /// <summary>
        /// Reading returns the raw bytes held by CompanyLogoClass. Writing non-null bytes replaces
        /// the whole wrapper with a new one that carries the same settings as the field default
        /// plus these bytes. Writing null leaves the current wrapper untouched.
        /// </summary>
        public byte[] CompanyLogoBytesForXml
        {
            get
            {

                return this.CompanyLogoClass.ImageBin;
            }

            set
            {
                try
                {
                    if (value != null)
                    {
                        CompanyLogoClass = new CLASS_IMAGE_EDITABLE() { Title = "C_LOGO", SizeInPixels = 200, ShowOrdinalNo = false, AutoChangeColor = false, ExWidth = 130, ExHeight = 80, UsePng8IndexCompression = true, ImageBin = value };

                    }
                }
                catch
                {
                    CompanyLogoSource2 = null;
                }

            }
        }

        /// <summary>
        /// Counterpart of CompanyLogoBytesForXml for CompanyLogo2Class, with the title
        /// C_LOGO_INVERSED; null input likewise keeps the existing wrapper.
        /// </summary>
        public byte[] CompanyLogo2BytesForXml
        {
            get { return CompanyLogo2Class.ImageBin; }

            set
            {
                try
                {
                    if (value != null)
                    {
                        CompanyLogo2Class = new CLASS_IMAGE_EDITABLE() { Title = "C_LOGO_INVERSED", SizeInPixels = 200, ShowOrdinalNo = false, AutoChangeColor = false, ExWidth = 130, ExHeight = 80, UsePng8IndexCompression = true, ImageBin = value };
                    }
                }
                catch
                {
                    CompanyLogoSource2 = null;
                }

            }
        }

        /// <summary>
        /// Default wrappers exist from construction, so the ...BytesForXml getters have an object
        /// to read before any bytes are loaded. The setters repeat these settings, so a replaced
        /// wrapper keeps the same size and compression options.
        /// </summary>
        CLASS_IMAGE_EDITABLE mCompanyLogoClass = new CLASS_IMAGE_EDITABLE() { Title = "C_LOGO", SizeInPixels = 200, ShowOrdinalNo = false, AutoChangeColor = false, ExWidth = 130, ExHeight = 80, UsePng8IndexCompression = true };
        CLASS_IMAGE_EDITABLE mCompanyLogo2Class = new CLASS_IMAGE_EDITABLE() { Title = "C_LOGO_INVERSED", SizeInPixels = 200, ShowOrdinalNo = false, AutoChangeColor = false, ExWidth = 130, ExHeight = 80, UsePng8IndexCompression = true };

        /// <summary>
        /// Not written to XML directly; CompanyLogoBytes persists it. As an auto-property it raises
        /// no change notification.
        /// </summary>
        [XmlIgnore]
        
        public ImageSource CompanyLogoSource { get; set; }
        [XmlIgnore]
        
        public ImageSource CompanyLogoSource2 { get; set; }
        /// <summary>
        /// Excluded from XML; its image bytes travel through CompanyLogoBytesForXml instead.
        /// </summary>
        [XmlIgnore]

        public CLASS_IMAGE_EDITABLE CompanyLogoClass
        {
            get { return mCompanyLogoClass; }
            set
            {
                mCompanyLogoClass = value;
                RaisePropertyChanged("CompanyLogoClass");
            }
        }

        [XmlIgnore]
        public CLASS_IMAGE_EDITABLE CompanyLogo2Class
        {
            get { return mCompanyLogo2Class; }
            set
            {
                mCompanyLogo2Class = value;
                RaisePropertyChanged("CompanyLogo2Class");
            }
        }


        /// <summary>
        /// Like CompanyName, this starts null and notifies only when the whole list is replaced.
        /// </summary>
        List<XMLLangString> mCompanyAddress;
        public List<XMLLangString> CompanyAddress
        {
            get { return mCompanyAddress; }
            set { mCompanyAddress = value; RaisePropertyChanged(nameof(CompanyAddress)); }
        }

        List<XMLLangString> mLogoLanguageList;
        
        public List<XMLLangString> LogoLanguageList
        {
            get { return mLogoLanguageList; }
            set { mLogoLanguageList = value; RaisePropertyChanged(nameof(LogoLanguageList)); }
        }

        public string CompanyPhone1 { get; set; }
        public string CompanyPhone2 { get; set; }
        public string CompanyEmail { get; set; }
        public string CompanyWebSite { get; set; }
        public string CountryCode { get; set; }
        List<XMLLangString> mCompanyDirector;
        public List<XMLLangString> CompanyDirector
        {
            get { return mCompanyDirector; }
            set { mCompanyDirector = value; RaisePropertyChanged(nameof(CompanyDirector)); }
        }

        List<XMLLangString> mCompanyContactPerson;
        public List<XMLLangString> CompanyContactPerson
        {
            get { return mCompanyContactPerson; }
            set { mCompanyContactPerson = value; RaisePropertyChanged(nameof(CompanyContactPerson)); }
        }

        public string CompanyTaxCode { get; set; }
        public decimal? CompanyVATRate { get; set; }
        public decimal? MinimumLotteryPrice { get; set; }
        public bool? CompanyNeedConfirmationForProductTransfer { get; set; }
        public bool? CompanyNeedConfirmationForProductIn { get; set; }
        public bool? CompanyNeedConfirmationForProductOut { get; set; }
        bool mGetProductStockFromExternalSource;
        public bool GetProductStockFromExternalSource { get { return mGetProductStockFromExternalSource; } set { mGetProductStockFromExternalSource = value; RaisePropertyChanged("GetProductStockFromExternalSource"); } }

        bool mUseStrictLogin;

        public bool UseStrictLogin { get { return mUseStrictLogin; } set { mUseStrictLogin = value; RaisePropertyChanged("UseStrictLogin"); } }
        public string CompanyXXInvoiceModel { get; set; }

        public bool? CompanyXXCheckCashBalances { get; set; }
        public bool? CompanyXXCheckStockBalances { get; set; }
        public byte? CompanyXXLabelCurrency { get; set; }
        public short? IDProcurementStaff { get; set; }
        public short? IDProcurementWarehouse { get; set; }
        public bool SendReorderEmailIsActive { get; set; }
        public List<int> ImportCPos { get; set; }
        /// <summary>
        /// CallerMemberName supplies the calling member's name when no argument is given; every
        /// caller in this class passes the name explicitly.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Created with default column numbers, so settings loaded from XML without this element
        /// still get the standard import layout.
        /// </summary>
        public SimpleMapColumns SimpleMapColumns { get; set; } = new();


        public SimpleMapPhrases SimpleMapPhrases { get; set; } = new();

        decimal mMinutesToConsiderTheLastRecordSame;
    }

    /// <summary>
    /// Phrases for each life-cycle value; LifeCycleStatus.LifeCycleText returns them as display
    /// text. The first three have fixed defaults.
    /// </summary>
    public class SimpleMapPhrases
    {

        public string LifeCycleNew { get; set; } = "Շահագ.չհանձնված";
        public string LifeCycleUsing { get; set; } = "Շահագործվող";
        public string LifeCycleWroteOff { get; set; } = "Դուրս գրված";
        /// <summary>
        /// Read from the running WPF application's resources when the object is constructed, so a
        /// live Application.Current is required. The value is null if the key is missing or the
        /// resource is not a string.
        /// </summary>
        public string LifeCycleMissing { get; set; } = Application.Current.TryFindResource("C_MISSING_FROM_LAST_LIST") as string;
    }

    /// <summary>
    /// Sheet columns of the simple Excel import, 1-based as in the column controls; 0 switches a
    /// column off. The defaults follow the fixed import layout (inventory id, category id,
    /// category, product id, product, zone id, zone, responsible id, responsible, tag, price).
    /// </summary>
    public class SimpleMapColumns
    {
        /// <summary>
        /// Number of header rows above the data, 1 by default.
        /// </summary>
        public int HeaderRowCount { get; set; } = 1;
        public int IDInventory { get; set; } = 1;
        public int IDCategory { get; set; } = 2;
        public int Category { get; set; } = 3;
        public int IDObject { get; set; } = 4;
        public int Object { get; set; } = 5;
        public int IDZone { get; set; } = 6;
        public int Zone { get; set; } = 7;
        public int IDResponsible { get; set; } = 8;
        public int Responsible { get; set; } = 9;
        public int Tag { get; set; } = 10;
        public int Price { get; set; } = 11;
        /// <summary>
        /// These three have no initializer and so default to 0, which per the class summary means
        /// the column is switched off.
        /// </summary>
        public int Comment { get; set; }
        public int LifeCycle { get; set; }
        public int SerialIMEI { get; set; }
    }
}
