/*
 * View models for a packet of expected situations. A SimPacket holds SimPacketItems, each with an
 * expected SituationMatrix and a count of how often it has happened. Progress is derived from
 * Happened and MinMatches, and Passed from ItemCompletedTime and the current clock. Situation
 * pairs a SituationNature with a matrix, and SituationMatrix compares by its three OK flags alone.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using TetrFramework;

namespace RFCommon
{
    public class SimPacket:BaseViewModel
    {
        public string PacketName { get; set; }
        private ObservableCollection<SimPacketItem> mSimPacketItems;
        public ObservableCollection<SimPacketItem> SimPacketItems
        {
            get
            {
                return mSimPacketItems;
            }
            set
            {
                mSimPacketItems = value;
                // Only replacing the whole collection raises SimPacketItems here; additions and
                // removals inside it are announced by the ObservableCollection itself.
                RaisePropertyChanged("SimPacketItems");
            }

        }

        /// <summary>
        /// Unlike the item properties, the packet's CompletedTime and Completed raise no change
        /// notifications.
        /// </summary>
        public DateTime CompletedTime { get; set; }
        public bool Completed { get; set; }
    }
    public class SimPacketItem: BaseViewModel
    {
        public int ID { get; set; }
        private SituationMatrix mExpectedMatrix;
        public SituationMatrix ExpectedMatrix { get
            {
                return mExpectedMatrix;
            }
            set
            {
                mExpectedMatrix = value;
                RaisePropertyChanged("ExpectedMatrix");
            }
        }
        private bool mNeedToPass;
        public bool NeedToPass {
            get
            {
                return mNeedToPass;
            }
            set
            {
                mNeedToPass = value;
                RaisePropertyChanged("NeedToPass");
            }
        
        }
        private DateTime mCompletedTime;
        public DateTime ItemCompletedTime
        {
            get
            {
                return mCompletedTime;
            }
            set
            {
                mCompletedTime = value;
                RaisePropertyChanged("ItemCompletedTime");
            }
        }
        private bool mCompleted;
        public bool Completed
        {
            get
            {
                return mCompleted;
            }
            set
            {
                mCompleted = value;
                RaisePropertyChanged("Completed");
            }
        }
        private bool mFound;
        public bool Found
        {
            get
            {
                return mFound;
            }
            set
            {
                mFound = value;
                RaisePropertyChanged("Found");
            }
        }
        /// <summary>
        /// Defaults to 1 so that Progress can divide by it. It must stay positive, because 0 makes
        /// the ratio infinite or NaN, and Convert.ToInt32 then throws an OverflowException.
        /// </summary>
        public int MinMatches { get; set; } = 1;
        public double MinSustainSeconds { get; set; }
        public int Progress
        {
            get
            {
                // Percentage of MinMatches reached, capped at 100 and rounded by Convert.ToInt32
                // to the nearest even value on ties. Happened 2 of 3 gives 66.67, so 67; 1 of 40
                // gives 2.5, so 2; 5 of 3 gives 166.67, capped to 100.
                return Math.Min(100, Convert.ToInt32(((double)Happened / (double)MinMatches) * 100));
            }
        }
        public string Name { get; set; }
        private int mHappened;
        public int Happened
        {
            get
            {
                return mHappened;
            }
            set
            {
                mHappened = value;
                RaisePropertyChanged("Happened");
                // Progress is derived from Happened, so both are announced together.
                RaisePropertyChanged("Progress");
            }

        }
        public int Passed
        {
            get
            {
                // Whole seconds elapsed since completion, so 75 seconds after
                // completion reads 75.
                return (int)(DateTime.Now - ItemCompletedTime).TotalSeconds;
            }
        }
    }

    public class Situation
    {
        public SituationNature SituationNature { get; set; }
        public SituationMatrix SituationMatrix { get; set; } = null;

    }
    public class SituationMatrix
    {
        /// <summary>
        /// All three flags start false, so a new matrix equals any other matrix with no flag set.
        /// </summary>
        public bool ForkTagOK { get; set; } = false;
        public bool PaletteOK { get; set; } = false;
        public bool CellOK { get; set; } = false;

        public MobileEquipment Fork { get; set; } = null;
        public IndividualObject Pallete { get; set; } = null;
        public Zone Cell { get; set; } = null;
        public DateTime Time { get; set; }
        public string TagID { get; set; }

        /// <summary>
        /// Equality ignores Fork, Pallete, Cell, Time and TagID. Two matrices with CellOK and
        /// PaletteOK true and ForkTagOK false are equal whatever objects or times they hold. A null
        /// argument, or one that is not a SituationMatrix, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj as SituationMatrix)==null)
            {
                return false;

            }
            var other=obj as SituationMatrix;
            if (other == null)
            {
                return false;

            }
            return other.CellOK == CellOK && other.PaletteOK == PaletteOK && other.ForkTagOK == ForkTagOK;
        }


    }

}
