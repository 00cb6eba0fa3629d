/*
 * Holds view-model state for editing attributes: a bindable list of UI elements, metadata and
 * active-item slots, an attribute list loaded on first read, and a fixed list of attribute input
 * types. COMBO_POSSIBLE_VALUES_COLLECTION_CLASS keeps the choices and current selection for one
 * drop-down of possible values. It raises change notifications for its two selection properties.
 */
using RFCommon;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using TetrFramework;

namespace RFCommon
{
    public class Attributes : BaseViewModel
    {
        private ObservableCollection<UIElement> mAttributeELEMZ = new ObservableCollection<UIElement>();

        public ObservableCollection<UIElement> AttributeELEMZ
        {
            get { return mAttributeELEMZ; }
            set { mAttributeELEMZ = value; RaisePropertyChanged("AttributeELEMZ"); }
        }

        public METADATA_CLASS __METAPARENT = null;
        public METADATA_CLASS __METADATA = null;
        public object __ACTIVE_ITEM = null;
        private ObservableCollection<DATA_ATTRIBUTE_CLASS> m_ATTRIBUTES = null;
        public ObservableCollection<DATA_ATTRIBUTE_CLASS> __ATTRIBUTES
        {
            get
            {

                // Loads only on first read: Result blocks the caller until GetAttributes finishes,
                // and the collection is then cached. Assigning null through the setter makes the
                // next read fetch again.
                if (m_ATTRIBUTES == null)
                    m_ATTRIBUTES = Fetcher.GetAttributes().Result;
                return m_ATTRIBUTES;
            }
            set { m_ATTRIBUTES = value; RaisePropertyChanged("__ATTRIBUTES"); }
        }

        private ObservableCollection<DATA_ATTRIBUTE_TYPE_CLASS> m_ATTRIBUTE_TYPES = null;
        public ObservableCollection<DATA_ATTRIBUTE_TYPE_CLASS> __ATTRIBUTETYPES
        {
            get
            {
                // Built once and cached. IDs run 1 to 7 plus 44. HasPossibleValue is Visible only
                // for the two fixed-value types (1 and 3), HasSuffix is Visible for IDs 4, 5, 6, 7
                // and 44, and the Yes/No type (2) shows neither.
                if (m_ATTRIBUTE_TYPES == null)
                {
                    m_ATTRIBUTE_TYPES = new ObservableCollection<DATA_ATTRIBUTE_TYPE_CLASS>() {
                    new DATA_ATTRIBUTE_TYPE_CLASS(){ ID=1, AttributeTypeName="Drop Down (fixed values)",HasPossibleValue=Visibility.Visible, HasSuffix=Visibility.Collapsed, ShortName="DropDown"}
                    ,new DATA_ATTRIBUTE_TYPE_CLASS(){ ID=2, AttributeTypeName="Yes / No (boolean)", HasPossibleValue=Visibility.Collapsed, HasSuffix=Visibility.Collapsed, ShortName="0/1"}
                    ,new DATA_ATTRIBUTE_TYPE_CLASS(){ ID=3, AttributeTypeName="MultiChoice (fixed values)", ShortName="MultiChoice",  HasPossibleValue=Visibility.Visible, HasSuffix=Visibility.Collapsed}
                    ,new DATA_ATTRIBUTE_TYPE_CLASS(){ ID=4, AttributeTypeName="Just text (flex values)", ShortName="Text", HasPossibleValue=Visibility.Collapsed, HasSuffix=Visibility.Visible}
                    ,new DATA_ATTRIBUTE_TYPE_CLASS(){ ID=5, AttributeTypeName="Numeric (flex values)", ShortName="Number", HasPossibleValue=Visibility.Collapsed, HasSuffix=Visibility.Visible}
                    ,new DATA_ATTRIBUTE_TYPE_CLASS(){ ID=6, AttributeTypeName="Numeric-Dimensions (L x W x H) ", ShortName="Dim", HasPossibleValue=Visibility.Collapsed, HasSuffix=Visibility.Visible}
                    ,new DATA_ATTRIBUTE_TYPE_CLASS(){ ID=7, AttributeTypeName="Date/Time", ShortName="Date", HasPossibleValue=Visibility.Collapsed, HasSuffix=Visibility.Visible}
                    ,new DATA_ATTRIBUTE_TYPE_CLASS(){ ID=44, AttributeTypeName="Multilingual text (flex values)",ShortName="Text multilingual", HasPossibleValue=Visibility.Collapsed, HasSuffix=Visibility.Visible}
                    };
                }
                return m_ATTRIBUTE_TYPES;
            }
            set { m_ATTRIBUTE_TYPES = value; RaisePropertyChanged("__ATTRIBUTETYPES"); }
        }


        /// <summary>
        /// Copies GM._DB_ once, when the type is initialized; later changes to GM._DB_ are not seen
        /// here.
        /// </summary>
        static string _DB_ = GM._DB_;
    }
    public class COMBO_POSSIBLE_VALUES_COLLECTION_CLASS : System.ComponentModel.INotifyPropertyChanged
    {
        private object m_TheSELECTEDVALUE = null;
        private TetrPossibleValue m_TheSELECTEDITEM = null;
        /// <summary>
        /// Both selection setters raise PropertyChanged on every assignment, even when the new
        /// value equals the old one.
        /// </summary>
        public object TheSELECTEDVALUE
        {
            get { return m_TheSELECTEDVALUE; }
            set { m_TheSELECTEDVALUE = value; RaisePropertyChanged("TheSELECTEDVALUE"); }
        }
        public TetrPossibleValue TheSELECTEDITEM
        {
            get { return m_TheSELECTEDITEM; }
            set { m_TheSELECTEDITEM = value; RaisePropertyChanged("TheSELECTEDITEM"); }
        }

        public override string ToString()
        {
            // Gives the selected item's HeaderString, or an empty string when nothing is selected.
            return (m_TheSELECTEDITEM == null ? "" : m_TheSELECTEDITEM.HeaderString);
        }
        /// <summary>
        /// Auto-property without notification: replacing the whole collection raises no
        /// PropertyChanged, so bound controls are not told of the new collection.
        /// </summary>
        public ObservableCollection<TetrPossibleValue> COMBO_ITEMSOURCE
        {
            get;
            set;
        }



        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the caller's name when none is passed, though the setters here
        /// pass their names explicitly. Nothing is raised when no handler is attached.
        /// </summary>
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }


}
