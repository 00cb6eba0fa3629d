using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data.SqlClient;
using TetrFramework;



namespace RFCommon
{
    /// <summary>
    /// Describes an image type: size limits, and the query strings used to find and save images of
    /// that type.
    /// </summary>
    public class CLASS_IMAGE_TYPE : BaseViewModel, IImageType
    {
        /// <summary>Պատկերի տեսակի նույնականացուցիչ</summary>
        public int ID { get; set; }


        /// <summary>Պատկերի տեսակի անվան նույնականացուցիչ քորդի մեջ</summary>
        public string ImageTypeName { get; set; }


        /// <summary>Պատկերի ռեստորացվելու լինելու հանգամանքի դրոշակը</summary>
        public bool IsRecoverable { get; set; }

        #region Size Parameters
        /// <summary>Պատկերի իր բինարի արժեքի օգտագործած տարածքի առավելագույն թույլատրելի արժեքը հատկապես դիզայներական աշխատանքների դեպքում</summary>
        public int maxSizeKB { get; set; }

        /// <summary>
        /// Only this size limit raises change. The other properties of the type are set without
        /// notification.
        /// </summary>
        private int _maxSizePixel;
        /// <summary>Պատկերի առավելագույն թույլատրելի կողմի չափը հատկապես դիզայներական աշխատանքների դեպքում</summary>
        public int maxSizePixel
        {
            get
            {
                return _maxSizePixel;
            }
            set
            {
                _maxSizePixel = value;
                RaisePropertyChanged(nameof(maxSizePixel));
            }
        }

        #endregion
        #region
        /// <summary>Պատկերի նույնականացուցիչ հարցումի տողը</summary>
        public string ImageID { get; set; }

        /// <summary>Պատկերի սելեկտացիայի թիրախ դաշտի տեղակայումը իր տեսակի անվան նույնականացուցիչը պարունակելու դեպքում</summary>
        public string ImageFieldTarget { get; set; }

        /// <summary>Պատկերի թիրախ դաշտի տեղակայումը սելեկտացիայի շտապողական (on fly, disconnected) աղյուսակի զանգվածի դեպքում</summary>
        public string ImageFieldSource { get; set; }

        /// <summary>Պատկերի տիեզերքում նույն դաշտի տեղակայումը գտնվելու աղյուսակի տեղակայուն անունը պարբերաբար դեպքում</summary>
        public string Table { get; set; }

        /// <summary>Պատկերի թիրախ դաշտի արժեքի կալանավորումը սելեկտացիայի դեպքում տվյալների աղբյուրի արժեքի ուղղորդիչը լիարժեք հարցման տողի տեսքով</summary>
        public string SelectQuery { get; set; }

        /// <summary>Պատկերի թիրախ դաշտի պահպանման դեպքում տվյալների կորստի աղբյուրի արժեքի հղումը պարունակող տողը լիարժեք հարցման տողի տեսքով</summary>
        public string UpdateQuery { get; set; }
        #endregion
    }
}
