/*
 * Describes one currency with change-notifying properties. Attributes on the properties mark the
 * primary key, required and unique fields, display captions, decimal places and SQL column names.
 * Two read-only string properties compare this currency with the main currency found in the global
 * list GM.gm.__CURRENCIES. The icon is held in a CLASS_IMAGE_EDITABLE wrapper, and the localized
 * name in a language string list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using TetrFramework;

namespace RFCommon
{
    /// <summary>
    /// Represents currency
    /// </summary>
    [DisplayClassAs(STR: "C_CURRENCY", PROPERTY: nameof(GM.axCurrencies), ICOCHARNAME: "ICON_CURRENCY", MYARRAYNAME: nameof(GM.__CURRENCIES))]
    public class DATA_CURRENCY_CLASS : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing values are private auto-properties rather than fields; each public property
        /// wraps one and raises a change under its own name.
        /// </summary>
        private byte m_ID { get; set; }
        private string m_CurrencyCode { get; set; }
        private decimal m_Rate { get; set; }
        private decimal m_RateToLocal { get; set; }



        private bool m_IsMain { get; set; }



        private bool m_IsLocal { get; set; }
        private string m_CurrencySymbol { get; set; }
        private byte[] m_CurrencyIcon { get; set; }
        private int? m_Xactions { get; set; }

        [IsPrimaryKey(true)]
        [DisplayAs(STR: "C_ID", TITLEONCARD: true)]
        public byte ID { get { return m_ID; } set { m_ID = value; RaisePropertyChanged("ID"); } }

        [IsRequiredToFill(true)]
        [IsUnique(true)]
        [DisplayAs(STR: "C_CURRENCY_CODE", TITLEONCARD: true)]
        [OrdinalNo(-1)]
        public string CurrencyCode
        { get { return m_CurrencyCode; } set { m_CurrencyCode = value; RaisePropertyChanged("CurrencyCode"); } }

        /// <summary>
        /// Computed on every read, with no notification. Example: main AMD, this USD returns "AMD";
        /// this currency is itself the main one returns "..MAIN.."; no main currency and code USD
        /// returns "undefined / USD", because the fallback text is concatenated only when no main
        /// code is found.
        /// </summary>
        [IgnoreRender(true)]
        [NameInSqlTable(null)]
        public string CurrencyConversion { get { return (GM.gm?.__CURRENCIES.FirstOrDefault(o => o.IsMain)?.CurrencyCode ?? "undefined") != this.CurrencyCode ? (GM.gm?.__CURRENCIES.FirstOrDefault(o => o.IsMain)?.CurrencyCode ?? "undefined / " + this.CurrencyCode) : ".."+"MAIN"+".."; } }

        private string mCurrencyToCurrency;
        [IgnoreRender(true)]
        [NameInSqlTable(null)]
        public string CurrencyToCurrency 
        { 
            get 
            {
                // Recomputed on every read, overwriting the field, so a value given to the setter
                // is never returned. Gives null when there is no global list, otherwise the main
                // currency's code. If there is no main currency, it gives "no main/" plus the code
                // of the listed currency whose ID matches this one, or just "no main/" if none
                // matches.
                mCurrencyToCurrency = GM.gm?.__CURRENCIES == null ? null : GM.gm.__CURRENCIES.FirstOrDefault(o => o.IsMain)?.CurrencyCode ?? "no main/"+GM.gm.__CURRENCIES.FirstOrDefault(o=>o.ID==this.ID)?.CurrencyCode;
                return mCurrencyToCurrency; 
            }

            set { mCurrencyToCurrency = value; }
        }

        /// <summary>
        /// Shown with four decimals and mapped to the SQL column CurrencyRateToLocal; marked
        /// ShowButNotSave.
        /// </summary>
        [ShowButNotSave(true)]
        [NameInSqlTable("CurrencyRateToLocal")]
        [Numbering(POINTS: 4)]
        public decimal RateToLocal
        { get { return m_RateToLocal; } set { m_RateToLocal = value; RaisePropertyChanged("RateToLocal"); } }

        [DisplayAs(STR: "C_RATE", TITLEONCARD: true)]
        [NameInSqlTable("CurrencyRate")]
        [Numbering(POINTS: 4)]
        public decimal Rate
        { get { return m_Rate; } set { m_Rate = value; RaisePropertyChanged("Rate"); } }

        [DisplayAs(STR: "C_IS_MAIN_CURRENCY", TITLEONCARD: true)]
        public bool IsMain { get { return m_IsMain; } set { m_IsMain = value; RaisePropertyChanged("IsMain"); } }

        [DisplayAs(STR: "C_IS_LOCAL_CURRENCY", TITLEONCARD: true)]
        public bool IsLocal { get { return m_IsLocal; } set { m_IsLocal = value; RaisePropertyChanged("IsLocal"); } }


        [DisplayAs(STR: "C_CURRENCY_SYMBOL", TITLEONCARD: true)]
        
        public string CurrencySymbol { get { return m_CurrencySymbol; } set { m_CurrencySymbol = value; RaisePropertyChanged("CurrencySymbol"); } }

        /// <summary>
        /// Default 100-pixel icon wrapper, so CurrencyIconClass is never unset on a new instance.
        /// It is excluded from XML serialization.
        /// </summary>
        CLASS_IMAGE_EDITABLE mCurrencyIconClass = new CLASS_IMAGE_EDITABLE() { Title = "C_ICON", SizeInPixels = 100, ShowOrdinalNo = false, AutoChangeColor = false };
        [XmlIgnore]
        [DisplayAs(STR: "C_CURRENCY_ICON", TITLEONCARD: true)]
        [IconAndImage(ICON: true, IMAGE: true, USEXELIKEFUNCTION: false)]
        public CLASS_IMAGE_EDITABLE CurrencyIconClass
        {
            get
            {
                return mCurrencyIconClass;
            }
            set
            {
                mCurrencyIconClass = value;
                RaisePropertyChanged("CurrencyIconClass");
            }
        }

        [IgnoreRender(true)]
        [NameInSqlTable(null)]
        public int? Xactions { get { return m_Xactions; } set { m_Xactions = value; RaisePropertyChanged("Xactions"); } }

        private string mCurrencyDigitalCode;
        [DisplayAs(STR: "C_CURRENCY_DIGITAL_CODE", TITLEONCARD: true)]
        
        public string CurrencyDigitalCode { get { return mCurrencyDigitalCode; } 
            set { mCurrencyDigitalCode = value; RaisePropertyChanged("CurrencyDigitalCode"); } }




        List<XMLLangString> mCurrencyNameXML = "".Tetr_XMLToListFromString();
        [DisplayAs(STR: "C_CURRENCY_NAME", TITLEONCARD: true)]
        
        public List<XMLLangString> CurrencyNameXML { 
            get { return mCurrencyNameXML; } 
            set {
                mCurrencyNameXML = value;
                RaisePropertyChanged("CurrencyNameXML");
            }
        }

        /// <summary>
        /// Every caller in this class passes the property name explicitly, so CallerMemberName is
        /// not relied on.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
