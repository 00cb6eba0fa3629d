/*
 * Application-wide settings object whose properties are meant for data binding: most setters store
 * into a backing field and raise PropertyChanged with the property's name. The print template IDs,
 * GoogleDaysAhead, GoogleDaysBefore, GetFromGoogleCalendarOnlyWithStars and the image flags are
 * plain properties that notify no one. The four currency properties do not keep what is set: each
 * read looks the currency up again in GM.gm.__CURRENCIES and overwrites its field, so that list
 * must be loaded before first use. Nullable types let a setting stay unset, which is distinct from
 * false or zero.
 */
using TetrFramework;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace RFCommon
{
    /// <summary>
    /// Holds no logic beyond notification; defaults come from the field initializers or from each
    /// type's own zero, false or null.
    /// </summary>
    public class DEFSETTING_CLASS : INotifyPropertyChanged
    {
        #region Main Properties

        /// <summary>
        /// Each field here backs one property below, and the setter that writes it also raises the
        /// change under that property's name.
        /// </summary>
        private short? m_IDSalon;
        private short? m_IDWarehouse;
        private byte? m_IDSalesType;
        private short? m_IDSeller;
        private int? m_IDParty;

        private bool? m_ShowVAT;
        private bool? m_ShowDiscount;
        private bool? m_ShowInnerQty;
        private bool? m_ShowPayments;
        private bool? m_RetailMODE;
        private byte? m_IDCashBank;
        private int? m_Period_Sell_Days;
        private int? m_Period_Buy_Days;
        private byte? m_QtyDecimalPlaces;
        private byte? m_PriceDecimalPlaces;
        private float? m_FontSizeOfApp;
        private bool? m_LoadStockInfoEveryTime;
        /// <summary>
        /// Unlike the nullable flags around it, this one has no unset state and starts as false.
        /// </summary>
        private bool m_ShowAvailableQty;
        private string mServerPath;
        private string mServerUser;
        private string mServerPq;
        private string mDatabase;
        private string mUIFont;
        /// <summary>
        /// Overwritten by each read of LocalCurrencyID and MainCurrencyID, so a value set here
        /// lasts only until the next get.
        /// </summary>
        private byte mLocalCurrencyID;
        private byte mMainCurrencyID;
        private double m_double;

        /// <summary>
        /// Stores any double with no range check and raises PropertyChanged named "_double".
        /// </summary>
        public double _double
        {
            get { return m_double; }
            set
            {
                m_double = value;
                RaisePropertyChanged("_double");
            }
        }


        #endregion
        #region Print

        /// <summary>
        /// Template IDs are plain auto-properties: they start at 0, and changing them raises no
        /// PropertyChanged.
        /// </summary>
        public int DEF_INVOICE_TEMPLATE { get; set; }
        public int DEF_DELIVERY_TEMPLATE { get; set; }
        public int DEF_LABEL_TEMPLATE { get; set; }
        public int DEF_STOCK_TEMPLATE { get; set; }
        public int DEF_STOCK_TRANSFER_TEMPLATE { get; set; }
        public int DEF_PAYMENT_TEMPLATE { get; set; }
        public int DEF_PROFORMA_TEMPLATE { get; set; }
        public int DEF_PRICELIST_TEMPLATE { get; set; }
        public int DEF_WARRANTYCARD_TEMPLATE { get; set; }
        public int DEF_SERVICE_RECEIPT_TEMPLATE { get; set; }


        #endregion

        #region Server
        /// <summary>
        /// String stored as given, with no check of its content; the change is announced as UIFont.
        /// </summary>
        public string UIFont
        {
            get { return mUIFont; }
            set
            {
                mUIFont = value;
                RaisePropertyChanged("UIFont");
            }
        }

        /// <summary>
        /// Connection settings below are stored verbatim, without trimming or validation, and each
        /// setter notifies under its own property name.
        /// </summary>
        public string ServerPath
        {
            get { return mServerPath; }
            set
            {
                mServerPath = value;
                RaisePropertyChanged("ServerPath");
            }
        }


        public string ServerUser
        {
            get { return mServerUser; }
            set
            {
                mServerUser = value;
                RaisePropertyChanged("ServerUser");
            }
        }

        public string ServerPq
        {
            get { return mServerPq; }
            set
            {
                mServerPq = value;
                RaisePropertyChanged("ServerPq");
            }
        }

        public string Database
        {
            get { return mDatabase; }
            set
            {
                mDatabase = value;
                RaisePropertyChanged("Database");
            }
        }



        #endregion

        #region Font
        /// <summary>
        /// Defaults that a fresh object reports until a setter replaces them; FontWeight is kept as
        /// the text "600", not as a number.
        /// </summary>
        private string mTextHintingMode = "Fixed";
        private string mTextRenderingMode = "ClearType";
        private string mFormattingMode = "Ideal";
        private string mFontWeight = "600";

        /// <summary>
        /// Null leaves the size unset; no bound is enforced, so zero or negative sizes are stored
        /// too.
        /// </summary>
        public float? FontSizeOfApp
        {
            get { return m_FontSizeOfApp; }
            set
            {
                m_FontSizeOfApp = value;
                RaisePropertyChanged("FontSizeOfApp");
            }
        }


        public string TextHintingMode
        {
            get { return mTextHintingMode; }
            set
            {
                mTextHintingMode = value;
                RaisePropertyChanged("TextHintingMode");
            }
        }


        public string TextRenderingMode
        {
            get { return mTextRenderingMode; }
            set
            {
                mTextRenderingMode = value;
                RaisePropertyChanged("TextRenderingMode");
            }
        }


        /// <summary>
        /// Backed by mFormattingMode, whose name differs from the property; the notification uses
        /// the property name TextFormattingMode.
        /// </summary>
        public string TextFormattingMode
        {
            get { return mFormattingMode; }
            set
            {
                mFormattingMode = value;
                RaisePropertyChanged("TextFormattingMode");
            }
        }

        public string FontWeight
        {
            get { return mFontWeight; }
            set
            {
                mFontWeight = value;
                RaisePropertyChanged("FontWeight");
            }
        }


        #endregion


        #region Money

        /// <summary>
        /// Each ID keeps its own width (short, byte or int) and is nullable, so having no selection
        /// stays distinct from ID 0.
        /// </summary>
        public short? IDSalon
        {
            get { return m_IDSalon; }
            set
            {
                m_IDSalon = value;
                RaisePropertyChanged("IDSalon");
            }
        }

        public byte? IDCashBank
        {
            get { return m_IDCashBank; }
            set
            {
                m_IDCashBank = value;
                RaisePropertyChanged("IDCashBank");
            }
        }

        public short? IDWarehouse
        {
            get { return m_IDWarehouse; }
            set
            {
                m_IDWarehouse = value;
                RaisePropertyChanged("IDWarehouse");
            }
        }

        public byte? IDSalesType
        {
            get { return m_IDSalesType; }
            set
            {
                m_IDSalesType = value;
                RaisePropertyChanged("IDSalesType");
            }
        }

        public short? IDSeller
        {
            get { return m_IDSeller; }
            set
            {
                m_IDSeller = value;
                RaisePropertyChanged("IDSeller");
            }
        }

        public int? IDParty
        {
            get { return m_IDParty; }
            set
            {
                m_IDParty = value;
                RaisePropertyChanged("IDParty");
            }
        }

        public bool? ShowVAT
        {
            get { return m_ShowVAT; }
            set
            {
                m_ShowVAT = value;
                RaisePropertyChanged("ShowVAT");
            }
        }

        public bool? ShowDiscount
        {
            get { return m_ShowDiscount; }
            set
            {
                m_ShowDiscount = value;
                RaisePropertyChanged("ShowDiscount");
            }
        }

        public bool? ShowInnerQty
        {
            get { return m_ShowInnerQty; }
            set
            {
                m_ShowInnerQty = value;
                RaisePropertyChanged("ShowInnerQty");
            }
        }

        public bool? LoadStockInfoEveryTime
        {
            get { return m_LoadStockInfoEveryTime; }
            set
            {
                m_LoadStockInfoEveryTime = value;
                RaisePropertyChanged("LoadStockInfoEveryTime");
            }
        }

        public bool? ShowPayments
        {
            get { return m_ShowPayments; }
            set
            {
                m_ShowPayments = value;
                RaisePropertyChanged("ShowPayments");
            }
        }



        public bool ShowAvailableQty
        {
            get { return m_ShowAvailableQty; }
            set
            {
                m_ShowAvailableQty = value;
                RaisePropertyChanged("ShowAvailableQty");
            }
        }


        /// <summary>
        /// Day counts are stored as given; null, zero and negative values all pass through
        /// unchanged.
        /// </summary>
        public int? Period_Sell_Days
        {
            get { return m_Period_Sell_Days; }
            set
            {
                m_Period_Sell_Days = value;
                RaisePropertyChanged("Period_Sell_Days");
            }
        }

        public int? Period_Buy_Days
        {
            get { return m_Period_Buy_Days; }
            set
            {
                m_Period_Buy_Days = value;
                RaisePropertyChanged("Period_Buy_Days");
            }
        }

        /// <summary>
        /// Stored as a byte, so 0 to 255 places, or null when unset.
        /// </summary>
        public byte? QtyDecimalPlaces
        {
            get { return m_QtyDecimalPlaces; }
            set
            {
                m_QtyDecimalPlaces = value;
                RaisePropertyChanged("QtyDecimalPlaces");
            }
        }

        public byte? PriceDecimalPlaces
        {
            get { return m_PriceDecimalPlaces; }
            set
            {
                m_PriceDecimalPlaces = value;
                RaisePropertyChanged("PriceDecimalPlaces");
            }
        }

        public bool? RetailMODE
        {
            get { return m_RetailMODE; }
            set
            {
                m_RetailMODE = value;
                RaisePropertyChanged("RetailMODE");
            }
        }

        /// <summary>
        /// Reads the ID of the first currency flagged IsLocal. With none flagged, the ?. yields
        /// null and ?? turns it into 0; with a local currency whose ID is 3, it returns 3. The
        /// setter stores and notifies, but the next get replaces that value with the looked-up one.
        /// </summary>
        public byte LocalCurrencyID
        {
            get
            {
                mLocalCurrencyID = GM.gm.__CURRENCIES.FirstOrDefault(o => o.IsLocal)?.ID ?? 0;
                return mLocalCurrencyID;
            }
            set
            {
                mLocalCurrencyID = value;
                RaisePropertyChanged("LocalCurrencyID");
            }
        }
        public byte MainCurrencyID
        {
            get
            {
                // Same lookup as LocalCurrencyID but on IsMain: the first flagged currency wins
                // when several are flagged, and 0 means none was found.
                mMainCurrencyID = GM.gm.__CURRENCIES.FirstOrDefault(o => o.IsMain)?.ID ?? 0;

                return mMainCurrencyID;
            }
            set
            {
                mMainCurrencyID = value;
                RaisePropertyChanged("MainCurrencyID");
            }

        }

        DATA_CURRENCY_CLASS mMainCurrency;
        public DATA_CURRENCY_CLASS MainCurrency
        {
            get
            {
                // Returns the currency object itself, or null when no currency has IsMain set, so
                // callers must check before use.
                mMainCurrency = GM.gm.__CURRENCIES.FirstOrDefault(o => o.IsMain);

                return mMainCurrency;
            }
            set
            {
                mMainCurrency = value;
                RaisePropertyChanged("MainCurrency");
            }

        }

        DATA_CURRENCY_CLASS mLocalCurrency;
        public DATA_CURRENCY_CLASS LocalCurrency
        {
            get
            {

                // Like MainCurrency but for IsLocal; a value set through the setter is overwritten
                // here on the next read.
                mLocalCurrency = GM.gm.__CURRENCIES.FirstOrDefault(o => o.IsLocal);

                return mLocalCurrency;
            }
            set
            {
                mLocalCurrency = value;
                RaisePropertyChanged("LocalCurrency");
            }
        }


        #endregion


        #region Google related


        /// <summary>
        /// Of the Google settings, only GetFromGoogleCalendar and MinimizeAllTasks raise
        /// PropertyChanged when set.
        /// </summary>
        bool mGetFromGoogleCalendar;
        public bool GetFromGoogleCalendar
        {
            get { return mGetFromGoogleCalendar; }
            set
            {
                mGetFromGoogleCalendar = value;
                RaisePropertyChanged("GetFromGoogleCalendar");
            }
        }

        bool mMinimizeAllTasks;
        public bool MinimizeAllTasks
        {
            get { return mMinimizeAllTasks; }
            set
            {
                mMinimizeAllTasks = value;
                RaisePropertyChanged("MinimizeAllTasks");
            }
        }




        public bool GetFromGoogleCalendarOnlyWithStars { get; set; }

        int mGoogleDaysAhead;
        public int GoogleDaysAhead
        {
            get
            {
                // Zero means unset and reads as 30: setting 0 returns 30, setting 14 returns 14,
                // and a negative value comes back as stored. The setter raises no notification.
                if (mGoogleDaysAhead == 0)
                    return 30;
                else
                    return mGoogleDaysAhead;
            }
            set { mGoogleDaysAhead = value; }
        }

        /// <summary>
        /// No default substitution here: it starts at 0 and reads back exactly what was set.
        /// </summary>
        public int GoogleDaysBefore { get; set; }

        #endregion



        #region Image setting

        /// <summary>
        /// Image flags are plain auto-properties that start false and raise no change notification.
        /// </summary>
        public bool EnableImage8bitOoptimization { get; set; }

        public bool EnableImageResizing { get; set; }

        public bool EnableOptimization { get; set; }

        /// <summary>
        /// Auto-property kept with the image flags; it starts false and raises no notification.
        /// </summary>
        public bool StartFromRates { get; set; }
        #endregion



        #region IMplement NOTIFY

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler first means a subscriber removed between the null check and the
            // call cannot cause a null invocation.
            var propertyChanged = PropertyChanged;
            // With no subscribers the call returns at once, so setters work before any binding is
            // attached.
            if (propertyChanged == null)
                return;
            // CallerMemberName fills propertyName only when a caller omits it; every setter here
            // passes its name explicitly.
            propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
