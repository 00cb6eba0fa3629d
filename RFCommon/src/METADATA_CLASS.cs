/*
 * Bindable metadata for an item shown beside its parent: own and parent IDs and names, an image
 * and an icon with their visibilities, a width, and untyped sender and parent objects. Properties
 * with backing fields raise PropertyChanged through RaisePropertyChanged. Auto-properties such as
 * MODE, SQLTable, NAMEOwn and Elemz change without notifying bindings. LangRowHeight is static and
 * derived from the global language list.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using TetrFramework;
using System.Windows;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using MaterialDesignThemes.Wpf;
using Path = System.IO.Path;

namespace RFCommon
{
    public class METADATA_CLASS : INotifyPropertyChanged
    {

        private string m_IDOwn;

        public string IDOwn
        {
            get { return m_IDOwn; }
            set { m_IDOwn = value; RaisePropertyChanged("IDOwn"); }
        }

        /// <summary>
        /// Untyped slots for objects handed in by the caller; this class only stores them.
        /// </summary>
        public object SenderObjectA { get; set; }
        public object SenderObjectB { get; set; }

        public string MODE { get; set; }

        public object ParentOBJECT { get; set; }

        public string SQLTable { get; set; }
        private string m_IDParent;

        public string IDParent
        {
            get { return m_IDParent; }
            set { m_IDParent = value; RaisePropertyChanged("IDParent"); }
        }

        private Visibility m_MetaVisibility;

        public Visibility MetaVisibility
        {
            get { return m_MetaVisibility; }
            set { m_MetaVisibility = value; RaisePropertyChanged("MetaVisibility"); }
        }

        /// <summary>
        /// An auto-property, so unlike NAMEParent it raises no PropertyChanged when assigned.
        /// </summary>
        public string NAMEOwn { get; set; }
        private string m_NAMEParent;

        public string NAMEParent
        {
            get { return m_NAMEParent; }
            set { m_NAMEParent = value; RaisePropertyChanged("NAMEParent"); }
        }

        private ImageSource m_Image;

        public ImageSource Image
        {
            get
            {
                return m_Image;
            }
            set { m_Image = value; RaisePropertyChanged("Image"); }
        }


        private Visibility m_ImageVisibility;

        public Visibility ImageVisibility
        {
            get { return m_ImageVisibility; }
            set { m_ImageVisibility = value; RaisePropertyChanged("ImageVisibility"); }
        }

        public static double LangRowHeight
        {
            get
            {
                // Allots 26 units per application language, so three languages give 78. The value
                // is static, read from GM.AppLanguagesCollection on each call, and raises no
                // notification when that collection changes.
                return GM.AppLanguagesCollection.Count * 26;
            }
        }

        private ImageSource m_Icon;

        public ImageSource Icon
        {
            get
            {
                return m_Icon;
            }
            set { m_Icon = value; RaisePropertyChanged("Icon"); }
        }

        private Visibility m_IconVisibility;

        public Visibility IconVisibility
        {
            get { return m_IconVisibility; }
            set { m_IconVisibility = value; RaisePropertyChanged("IconVisibility"); }
        }

        private Visibility m_RIGHTVisibility;

        public Visibility RIGHTVisibility
        {
            get { return m_RIGHTVisibility; }
            set { m_RIGHTVisibility = value; RaisePropertyChanged("RIGHTVisibility"); }
        }



        double m_small_Width;

        public double Small_Width
        {
            get { return m_small_Width; }
            set { m_small_Width = value; RaisePropertyChanged("Small_Width"); }
        }

        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns a collection.
        /// </summary>
        public ObservableCollection<UIElement> Elemz { get; set; }

        // This method is called by the Set accessor of each property.
        // The CallerMemberName attribute that is applied to the optional propertyName
        // parameter causes the property name of the caller to be substituted as an argument.
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copies the delegate to a local first, so a handler removed between the null check
            // and the call cannot turn the invocation into a call on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
