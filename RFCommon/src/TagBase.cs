/*
 * Abstract base for scanned tags. It stores the tag ID, type, signal strength, phase angle,
 * capture point, time and state flags, and derives a display icon and a color name from TagType.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Windows;
using TetrFramework;

namespace RFCommon
{
    public abstract class TagBase : BaseViewModel, ITag
    {
        public TagType TagType { get; set; }


        public string tagid { get; set; }


        public int serialID { get; set; }
        public sbyte rssi { get; set; }
        public ushort phaseAngle { get; set; }
        public string capturepoint_id { get; set; }
        public bool JustTaken { get; set; }                // Սկանավորվել է վերջինը
        public bool IsDisabled { get; set; }                // Պիտակի գործառույթի միացվածություն



        /// <summary>
        /// Get-only, and no constructor in this class assigns it, so it reads 0.
        /// </summary>
        public long IDRow { get; }
        public bool NotBusy { get; set; }
        public string Remark { get; set; }


        public PackIcon Icon
        {
            get
            {
                // Builds a new PackIcon on every read. Both barcode types share one icon, and any
                // unlisted type falls back to Abc. The setter discards assigned values.
                switch (TagType)
                {
                    case TagType.Manual: return new PackIcon() { Kind = PackIconKind.Hand };
                    case TagType.Epc: return new PackIcon() { Kind = PackIconKind.Label };
                    case TagType.BarcodeEan: return new PackIcon() { Kind = PackIconKind.Barcode };
                    case TagType.BarcodeUnique: return new PackIcon() { Kind = PackIconKind.Barcode };
                    case TagType.BarcodeQR: return new PackIcon() { Kind = PackIconKind.QrcodeScan };
                    case TagType.NonTaggable: return new PackIcon() { Kind = PackIconKind.QuestionMarkCircle };
                    default: return new PackIcon() { Kind = PackIconKind.Abc };
                }
            }
            set { }
        }
        public string Color
        {
            get
            {
                // Returns a color name. Epc and BarcodeQR both give Black, and any unlisted type
                // gives Red.
                switch (TagType)
                {
                    case TagType.Manual: return "Green";
                    case TagType.Epc: return "Black";
                    case TagType.BarcodeEan: return "DarkViolet";
                    case TagType.BarcodeUnique: return "Blue";
                    case TagType.BarcodeQR: return "Black";
                    case TagType.NonTaggable: return "BlueViolet";
                    default: return "Red";
                }
            }
        }
        public DateTime? Time { get; set; }
    }
}
