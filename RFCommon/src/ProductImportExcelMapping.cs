/*
 * Models for mapping spreadsheet columns onto product fields during import.
 * ProductImportExcelMapping names a mapping, holds a header row number and a footer row count, and
 * owns an observable list of QuaberexMapingRow entries. Each row describes one own field, with its
 * SQL type, translation, type, flags and default value, and points to the MappedField chosen for
 * it. Observable collections and PropertyChanged let bound grids follow edits.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RFCommon
{
    public class ProductImportExcelMapping : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty collection, so rows can be added without a null check. Replacing the
        /// whole collection raises no notice.
        /// </summary>
        public ObservableCollection<QuaberexMapingRow> MappingTable { get; set; } = new ObservableCollection<QuaberexMapingRow>();

        private string mName;
        public string Name
        {
            get { return mName; }
            set { mName = value; RaisePropertyChanged(nameof(Name)); }
        }

        /// <summary>
        /// Defaults to 1 rather than 0.
        /// </summary>
        private int mHeaderRowNo = 1;
        public int HeaderRowNo
        {
            get { return mHeaderRowNo; }
            set { mHeaderRowNo = value; RaisePropertyChanged(nameof(HeaderRowNo)); }
        }


        /// <summary>
        /// Defaults to 0.
        /// </summary>
        private int mFooterRowsQty;
        public int FooterRowsQty
        {
            get { return mFooterRowsQty; }
            set { mFooterRowsQty = value; RaisePropertyChanged(nameof(FooterRowsQty)); }
        }


        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// One candidate target field that a mapping row can point to, with a primary-key flag. Both
    /// properties notify on change.
    /// </summary>
    public class MappedField : INotifyPropertyChanged
    {
        private bool mIsPrimaryKey;                                         // Գործածվում է միայն ապրանքային պրայմըրի նկատմամբ
        public bool IsPrimaryKey
        {
            get { return mIsPrimaryKey; }
            set { mIsPrimaryKey = value; RaisePropertyChanged(nameof(IsPrimaryKey)); }
        }


        //---------------------------------------------                     // տվյալների թարգիմանչի մեջ կապվող դաշտի կամ էքսելային որևէ սյունակի հետ կապելու գործառույթ
        private string mMappedFieldName;
        public string MappedFieldName
        {
            get { return mMappedFieldName; }
            set { mMappedFieldName = value; RaisePropertyChanged(nameof(MappedFieldName)); }
        }



        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }


    /// <summary>
    /// Only DefaultValue, MappedField and MappedFieldList raise PropertyChanged. The plain
    /// auto-properties such as ID, the flags and OwnField do not, so changing them after binding
    /// does not refresh the view.
    /// </summary>
    public class QuaberexMapingRow : INotifyPropertyChanged
    {
        public int ID { get; set; }

        public bool IsPrimaryKey { get; set; }

        public bool IsCompulsory { get; set; }

        public bool IsVisible { get; set; }


        public bool IsImportant { get; set; }

        public string OwnField { get; set; }

        public string OwnFieldMSSQLType { get; set; }


        public string OwnFieldTranslation { get; set; }


        public string OwnFieldType { get; set; }                               // Իր դաշտի տեսակը string, xml. ip ... Սրա հիմքով հնարավոր կդառնա նկատի ունենալ տվյալների ձևավորման նախընտրելի գործառույթները




        //---------------------------------------------                     // տվյալների թարգիմանչի մեջ կապվող դաշտի կամ էքսելային որևէ սյունակի հետ կապելու գործառույթ
        private string mDefaultValue;
        public string DefaultValue
        {
            get { return mDefaultValue; }
            set { mDefaultValue = value; RaisePropertyChanged(nameof(DefaultValue)); }
        }

        /// <summary>
        /// The chosen target is held by reference and is not checked against MappedFieldList.
        /// </summary>
        private MappedField mMappedField;
        public MappedField MappedField
        {
            get { return mMappedField; }
            set { mMappedField = value; RaisePropertyChanged(nameof(MappedField)); }
        }


        private ObservableCollection<MappedField> mMappedFieldList;
        /// <summary>
        /// Excluded from XML serialization, so a deserialized row has a null MappedFieldList until
        /// it is set again, while MappedField itself is kept.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ObservableCollection<MappedField> MappedFieldList
        {
            get { return mMappedFieldList; }
            set { mMappedFieldList = value; RaisePropertyChanged(nameof(MappedFieldList)); }
        }





        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
