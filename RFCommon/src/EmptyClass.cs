using System;
using System.Windows.Input;
using System.Windows;
using TetrFramework;

namespace RFCommon
{
    /// <summary>
    /// Plain data holder with no change notification.
    /// </summary>
    public class KeyValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public int IDhere { get; set; }
        public int IDPArent { get; set; }
        public string TagID { get; set; }
        public decimal Price { get; set; }
    }
    
    public class ColumnSet //Child Class of FlexistableSet
    {
        public int index { get; set; }
        public int Position { get; set; }
    }

    /// <summary>
    /// Network settings of a device. Only Mask raises change, and the other properties update
    /// bindings only on re-read.
    /// </summary>
    public class IP4Set : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// A public field, so writing it directly bypasses the Mask notification.
        /// </summary>
        public string mMask;
        /// <summary>
        /// Հասցե
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// Ցանցի դիմակ
        /// </summary>
        public string Mask
        {
            get { return mMask; }
            set { mMask = value; RaisePropertyChanged("Mask"); }
        }

        /// <summary>
        /// Ցանցային դարպաս
        /// </summary>
        public string GateWay { get; set; }

        /// <summary>
        /// Պորտ
        /// </summary>
        public UInt16 Port { get; set; }

        /// <summary>
        /// DHCP կարգավարման միջոցը
        /// </summary>
        public byte DHCPMode { get; set; }

        /// <summary>
        /// DNS
        /// </summary>
        public string DNS { get; set; }

        /// <summary>
        /// Երկրորդային DNS
        /// </summary>
        public string DNS2 { get; set; }

        /// <summary>
        /// Երբևէ միացված կապույցի IP հասցեն, որի դեպքում ստորագրված կապույցը համարվում է վստահելի
        /// </summary>
        public string TrustedIP { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// An empty name tells WPF that all properties changed. CallerMemberName fills the name
        /// when the method is called from a property without an argument.
        /// </summary>
        public void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
            }
        }
    }

}
