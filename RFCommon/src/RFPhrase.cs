/*
 * View model for one phrase in the phrases list. It carries the standard text, characteristic,
 * levels, comment, colors, an image model, a serial ID and an extra note ID, and exposes
 * EditCommand. EditCommand first stores this instance as GM's current phrase and then asks GM to
 * place the CardPhrases control into the drawer. Properties marked IgnoreRenderAttribute(true) are
 * flagged for the renderer. The class carries a DisplayClassAs attribute with the C_COMMENT key.
 */
using System.Windows.Input;
using System.Runtime.Serialization;
using TetrFramework;

namespace RFCommon
{
    [DisplayClassAs("C_COMMENT", @"Phrases", "", "", 7)]
    public class RFPhrase : BaseViewModel
    {
        public RFPhrase()
        {
            EditCommand = new ActionCommand(OnEdit);
        }

        [IgnoreRenderAttribute(true)]
        public bool IsSelected { get; set; }

        /// <summary>
        /// The backing member is itself an auto-property. ID hides the inherited ID with new, so
        /// code that reads ID through a BaseViewModel reference does not see this value.
        /// </summary>
        private int mID { get; set; }
        public new int ID
        {
            get
            {
                return mID;
            }
            set
            {
                mID = value;
                RaisePropertyChanged(nameof(ID));
            }
        }

        public override string ToString()
        {
            // Returns StandardText, which is null until it is set.
            return StandardText;
        }
        private string mStandardText;
        public string StandardText
        {
            get
            {
                return mStandardText;
            }
            set
            {
                mStandardText = value;
                RaisePropertyChanged(nameof(StandardText));
            }
        }


        /// <summary>
        /// Each phrase gets its own image model, 200 wide and 200 pixels in size, with crop,
        /// ordinal number and color parts turned off. These settings override that class's
        /// 150-pixel defaults.
        /// </summary>
        private CLASS_IMAGE_EDITABLE mImageClass = new CLASS_IMAGE_EDITABLE()
        {
            ExWidth = 200,
            SizeInPixels = 200,
            AutoCrop = false,
            ShowOrdinalNo = false,
            ShowColorPart = false,
        };
        [IgnoreRenderAttribute(true)]
        public CLASS_IMAGE_EDITABLE ImageClass
        {
            get
            {
                return mImageClass;
            }
            set
            {
                mImageClass = value;
                RaisePropertyChanged(nameof(ImageClass));
            }
        }



        /// <summary>
        /// Starts true, so a new phrase reads as loading until something sets this to false.
        /// </summary>
        private bool imageLoadingProcess = true;
        public bool ImageLoadingProcess
        {
            get
            {
                return imageLoadingProcess;
            }
            set
            {
                imageLoadingProcess = value;
                RaisePropertyChanged(nameof(ImageLoadingProcess));
            }
        }

        private string mCharacteristic;
        public string Characteristic
        {
            get
            {
                return mCharacteristic;
            }
            set
            {
                mCharacteristic = value;
                RaisePropertyChanged(nameof(Characteristic));
            }
        }

        private int mIDcharacteristic;
        public int SELECTEDcharacteristic
        {
            get
            {
                return mIDcharacteristic;
            }
            set
            {
                mIDcharacteristic = value;
                RaisePropertyChanged(nameof(SELECTEDcharacteristic));
            }
        }

        public int LVL { get; set; }


        private int? mImportanceLVL;
        public int? ImportanceLVL
        {
            get { return mImportanceLVL; }
            // Raises a change for all properties rather than just this one, so every binding on
            // the phrase refreshes when the importance changes.
            set { mImportanceLVL = value; RaiseAllPropertiesChanged(); }
        }


        public string Comment { get; set; } //մեկնաբանություններ


        /// <summary>
        /// Colors are kept as names, white on black by default.
        /// </summary>
        private string mBackgroundColor = "white";
        [IgnoreRenderAttribute(true)]
        public string BackgroundColor
        {
            get
            {
                return mBackgroundColor;
            }
            set
            {
                mBackgroundColor = value;
                RaisePropertyChanged(nameof(BackgroundColor));
            }
        }
        private string mForegroundColor = "black";
        [IgnoreRenderAttribute(true)]
        public string ForegroundColor
        {
            get
            {
                return mForegroundColor;
            }
            set
            {
                mForegroundColor = value;
                RaisePropertyChanged(nameof(ForegroundColor));
            }
        }


        public void OnEdit(object sender)
        {
            // The current phrase is set before CardPhrases is placed into the drawer.
            GM.gm.__CURRENT_PHRASE = this;
            GM.gm.OnPlaceAControlIntoDrawerAbstract("CardPhrases");
        }
        public ICommand EditCommand { get; }

        private long mIDSerial;
        /// <summary>
        /// Marked for data-contract serialization as "Serial ID", order 2, required.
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
                RaisePropertyChanged(nameof(IDSerial));
            }
        }

        private byte[] mImageBinPh;
        public byte[] ImageBinPh
        {
            get
            {
                return mImageBinPh;
            }
            set
            {
                mImageBinPh = value;
                // Besides ImageBinPh, raises notices under the names ImageBin, ImageBinSource and
                // OldSizeInBytes on this phrase. ImageClass is not touched and raises its own
                // notices.
                RaisePropertyChanged(nameof(ImageBinPh));
                RaisePropertyChanged("ImageBin");
                RaisePropertyChanged("ImageBinSource");
                RaisePropertyChanged("OldSizeInBytes");
            }
        }

        private int? mAdditionalNoteID;
        [IgnoreRenderAttribute(true)]
        public int? AdditionalNoteID
        {
            get
            {
                return mAdditionalNoteID;
            }
            set
            {
                mAdditionalNoteID = value;
                RaisePropertyChanged("AdditionalNoteID");
            }
        }
    }
}
