/*
 * Holds the counts of a tagging progress report and their money total as properties a view can
 * bind to. Each property keeps its value in a private field, and its setter stores the value and
 * then calls the inherited RaisePropertyChanged with the property's name. No property depends on
 * another, so the values can be assigned in any order.
 */
using TetrFramework;
using static RFCommon.GM;

namespace RFCommon
{
     /// <summary>
     /// Tagging progress figures. Nothing is computed here: callers assign every value, and each
     /// setter notifies bindings.
     /// </summary>
     public class LabelingReportProgress : BaseViewModel
    {
        /// <summary>
        /// Every figure starts at zero, so a bound view shows 0 until a caller assigns a value.
        /// </summary>
        private int mFullyTaggedPercent = 0;

        /// <summary>
        /// Not clamped to 0–100. It holds whatever the caller assigns.
        /// </summary>
        public int FullyTaggedPercent
        {
            get
            {
                return mFullyTaggedPercent;
            }
            set
            {
                mFullyTaggedPercent = value;
                // The name is a string literal and must match the property name exactly, or
                // bindings miss the change.
                RaisePropertyChanged("FullyTaggedPercent");
            }
        }

        private int mConsideredTagged = 0;

        public int ConsideredTagged
        {
            get
            {
                return mConsideredTagged;
            }
            set
            {
                mConsideredTagged = value;
                // No equality check comes first, so assigning the same value again still raises a
                // notification.
                RaisePropertyChanged("ConsideredTagged");
            }
        }

        private int mConsideredTaggedPlusManual = 0;

        public int ConsideredTaggedPlusManual
        {
            get
            {
                return mConsideredTaggedPlusManual;
            }
            set
            {
                mConsideredTaggedPlusManual = value;
                // Setting this neither changes nor notifies ConsideredTagged, so any link between
                // the two is up to the caller.
                RaisePropertyChanged("ConsideredTaggedPlusManual");
            }
        }

        private int mIncomplete = 0;

        public int Incomplete
        {
            get
            {
                return mIncomplete;
            }
            set
            {
                mIncomplete = value;
                RaisePropertyChanged("Incomplete");
            }
        }

        private int mHavePrices = 0;

        public int HavePrices
        {
            get
            {
                return mHavePrices;
            }
            set
            {
                mHavePrices = value;
                RaisePropertyChanged("HavePrices");
            }
        }

        /// <summary>
        /// Decimal, matching the decimal Price values it is summed from.
        /// </summary>
        private decimal mTotalAmount = 0;

        public decimal TotalAmount
        {
            get
            {
                return mTotalAmount;
            }
            set
            {
                mTotalAmount = value;
                RaisePropertyChanged("TotalAmount");
            }
        }
    }
}
