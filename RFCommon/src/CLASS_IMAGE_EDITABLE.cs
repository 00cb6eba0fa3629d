/*
 * Bindable model of one stored image row for WPF views. It holds the image bytes, display sizes,
 * designer flags and text fields, and each setter raises PropertyChanged so bound controls
 * refresh. Setting ImageBin also notifies ImageBinSource and OldSizeInBytes, whose getters
 * recompute from the bytes rather than from their own fields. RemoveImageCommand deletes the row
 * from the Images table by ID. On success it drops the matching entry from the current individual
 * object's image list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using TetrFramework;

namespace RFCommon
{
    public class CLASS_IMAGE_EDITABLE : INotifyPropertyChanged
    {
        /// <summary>
        /// Wires RemoveImageCommand to OnRemoveImage, so the command is always present from
        /// construction on.
        /// </summary>
        public CLASS_IMAGE_EDITABLE()
        {
            RemoveImageCommand = new ActionCommand(OnRemoveImage);
        }
        public ICommand RemoveImageCommand { get; }
        public void OnRemoveImage(object p)
        {
            // An ID of zero or below means the image has no stored row, so nothing is deleted and
            // no message is shown.
            if (ID <= 0)
                return;
            // PopulateNonQuery reports the outcome as a bool: true leads to the removal message
            // and list update, false only to the error message.
            if (Actions.PopulateNonQuery($"DELETE [{GM._DB_}].[dbo].[Images] WHERE IDRow={ID}"))
            {
                MessageBox.Show(Application.Current.TryFindResource("C_REMOVED") as string);
                // Looks the image up by ID in the current individual object's list rather than
                // removing this instance. The entry with the same ID is removed even if it is a
                // different object, and when none matches the list is left unchanged.
                CLASS_IMAGE_EDITABLE img = GM.gm.__CURRENT_INDIVIDUAL_OBJECT.AllImageClasses.FirstOrDefault(o => o.ID == ID);
                if (img != null)
                    GM.gm.__CURRENT_INDIVIDUAL_OBJECT.AllImageClasses.Remove(img);
            }
            else
                MessageBox.Show(Application.Current.TryFindResource("C_GONE_WRONG") as string);
        }


        /// <summary>
        /// Defaults give a 150 by 70 outer box.
        /// </summary>
        public int ExWidth { get; set; } = 150;                 // Պատկերի արտաքին լայնություն նույնականության պահպանմամբ
        public int ExHeight { get; set; } = 70;                // Պատկերի արտաքին բարձրություն նույնականության պահպանմամբ


        private int mID;
        /// <summary>
        /// Row identifier of the stored image; it is checked by OnRemoveImage and used in its
        /// DELETE and list lookup.
        /// </summary>
        public int ID       // unic ID row of image form Drawn image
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

        public int SKU { get; set; }

        private byte? mOrdinalNo; //ցույց տալու համար դիզայներին
        public byte? OrdinalNo //ցույց տալու համար դիզայներին
        {
            get { return mOrdinalNo; }
            set { mOrdinalNo = value; RaisePropertyChanged(nameof(OrdinalNo)); }
        }

        private DateTime? mTime;
        public DateTime? Date
        {
            get
            {
                return mTime;
            }
            set
            {
                mTime = value;
                RaisePropertyChanged(nameof(Date));
            }
        }




        private bool m_isSelected;
        public bool IsSelected   // Պատկերի սլեքով նշանք   
        {
            get
            {
                return m_isSelected;
            }
            set
            {
                m_isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }


        private bool m_AutoChangeColor;
        public bool AutoChangeColor   // Պատկերի տարբեր գույներով փոխելու գործառույթ։ Խթանում է գրաֆիկայի դիզայնի գործառույթի համար
        {
            get
            {
                return m_AutoChangeColor;
            }
            set
            {
                m_AutoChangeColor = value;
                RaisePropertyChanged(nameof(AutoChangeColor));
            }
        }


        private bool m_AutoCrop;
        public bool AutoCrop   // Պատկերի լուսանցքներից թուլացման ավտոմատ կտրուկ
        {
            get
            {
                return m_AutoCrop;
            }
            set
            {
                m_AutoCrop = value;
                RaisePropertyChanged(nameof(AutoCrop));
            }
        }


        private bool m_ShowColorPart;
        public bool ShowColorPart   // Պատկերի կտորները տարբեր գույներով գունավորելու գործառույթ որպես դիզայներական օգնության գործառույթ
        {
            get
            {
                return m_ShowColorPart;
            }
            set
            {
                m_ShowColorPart = value;
                RaisePropertyChanged(nameof(ShowColorPart));
            }
        }


        private bool m_ShowOrdinalNo;
        public bool ShowOrdinalNo
        {
            get
            {
                return m_ShowOrdinalNo;
            }
            set
            {
                m_ShowOrdinalNo = value;
                RaisePropertyChanged(nameof(ShowOrdinalNo));
            }
        }

        public bool UsePng8IndexCompression { get; set; } // Ինդեքսային սեղմում զգալի չափի փոքրացման համար


        private int mNewSizeInBytes;
        public int NewSizeInBytes
        {
            get
            {
                // The getter ignores what was stored and overwrites it with the current byte
                // length, or 0 when ImageBin is null. A value set here is lost on the next read:
                // with a 2048-byte ImageBin, setting 500 and then reading returns 2048.
                mNewSizeInBytes = ImageBin?.Length ?? 0;
                return mNewSizeInBytes;
            }
            set
            {
                mNewSizeInBytes = value;
                RaisePropertyChanged(nameof(NewSizeInBytes));
            }
        }

        private int mOldSizeInBytes;
        public int OldSizeInBytes
        {
            get
            {
                // Computed the same way as NewSizeInBytes, so both properties always read the same
                // length.
                mOldSizeInBytes = ImageBin?.Length ?? 0;
                return mOldSizeInBytes;
            }
            set
            {
                mOldSizeInBytes = value;
                RaisePropertyChanged(nameof(OldSizeInBytes));
            }
        }



        private string mTitle;
        public string Title
        {
            get
            {
                return mTitle;
            }
            set
            {
                mTitle = value;
                RaisePropertyChanged(nameof(Title));
            }
        }


        private string mMonoColor;
        public string MonoColor
        {
            get
            {
                return mMonoColor;
            }
            set
            {
                mMonoColor = value;
                RaisePropertyChanged(nameof(MonoColor));
            }
        }







        private byte[] mImageBin;
        public byte[] ImageBin
        {
            get
            {
                return mImageBin;
            }
            set
            {
                // ImageBinSource and OldSizeInBytes are derived from these bytes in their getters,
                // so they are notified here as well. NewSizeInBytes is not notified.
                mImageBin = value;
                RaisePropertyChanged(nameof(ImageBin));
                RaisePropertyChanged(nameof(ImageBinSource));
                RaisePropertyChanged(nameof(OldSizeInBytes));
            }
        }
        /// <summary>
        /// Defaults to 150, matching ExWidth.
        /// </summary>
        private int mSizeInPixels = 150;
        public int SizeInPixels
        {
            get
            {
                return mSizeInPixels;
            }
            set
            {
                mSizeInPixels = value;
                RaisePropertyChanged(nameof(SizeInPixels));
            }
        }


        private ImageSource mImageBinSource;
        /// <summary>
        /// Left out of XML serialization; the bytes in ImageBin carry the image.
        /// </summary>
        [XmlIgnore()]
        public ImageSource ImageBinSource
        {
            get
            {
                // Decodes mImageBin on every read through CONVERTER_BITMAP_BYTE. Each binding
                // refresh repeats the decode, and a value assigned through the setter is replaced
                // on the next get.
                mImageBinSource = CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(mImageBin);
                return mImageBinSource;
            }
            set
            {
                mImageBinSource = value;
                RaisePropertyChanged(nameof(ImageBinSource));
            }
        }


        private string mRemark;
        public string Remark
        {
            get
            {
                return mRemark;
            }
            set
            {
                mRemark = value;
                RaisePropertyChanged(nameof(Remark));
            }
        }


        /// <summary>
        /// Allow readOnly property for images
        /// </summary>
        public bool IsReadOnly { get; set; } = false;


        /// <summary>
        /// Define wich SubQuery to Use for selecting images
        /// </summary>
        public string ZoomDownloadSelectQuery { get; set; }


        /// <summary>
        /// False when there is no current user, otherwise that user's edit right. It is evaluated
        /// on each read and raises no change notice.
        /// </summary>
        public bool UserCanEdit => GM.gm.__CURRENT_USER?.UserRights.CanEdit ?? false;


        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Invokes the event only when a handler is attached. When no name is passed,
            // CallerMemberName supplies the calling member's name.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
