/*
 * Represents one transfer of an object between zones and responsible parties, with acceptance
 * flags and print tracking. Sender and receiver display names are looked up on every read from the
 * global lists in GM.gm, and fall back to "---". PrintTransactionCommand is wired in the
 * constructor. It prints a transfer document for this transaction alone, then raises the stored
 * print count and date in the Transactions table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using TetrFramework;

namespace RFCommon
{
    public class Transaction : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for PrintCount; it stays null until a value is set.
        /// </summary>
        private int? mPrintCount = null;

        public Transaction()
        {
            PrintTransactionCommand = new ActionCommand(OnPrintTransaction);
        }
        [IgnoreRender(true)]
        public ICommand PrintTransactionCommand
        {
            get;
        }
        /// <summary>
        /// Runs only when a sender responsible is set; otherwise a message box is shown, and
        /// nothing is printed or written.
        /// </summary>
        private void OnPrintTransaction(object obj)
        {
            if (IDResponsibleSender != null)
            {
                // Uses lifted nullable arithmetic: a count of 2 becomes 3, but a null PrintCount
                // stays null here, while the database side turns a null column into 1 through
                // ISNULL.
                PrintCount = PrintCount + 1;
                PrintDate = DateTime.Now;
                // The document lists the single individual object whose IDSerial matches this
                // transaction; if none matches, the list holds one null entry.
                PrintDocuments.printTransfer(new Document_InventoryTransfer()
                {
                    IndividualObjects = new List<IndividualObject>() { GM.gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(io => io.IDSerial == this.IDSerial)},
                    IDSenderResponsible = IDResponsibleSender,
                    IDReceiverResponsible = IDResponsibleReceiver,
                    IDZoneSender =IDZoneSender,
                    IDZoneReceiver = IDZoneReceiver,
                    Transactions = new List<Transaction>() { this },
                    Date =Date
                });
                // The count and date are computed in SQL with ISNULL(...,0)+1 and GETDATE(), so
                // the stored values come from the database, not from the in-memory PrintCount and
                // PrintDate set above.
                var q = $@"UPDATE [{GM._DB_}].[dbo].[Transactions] 
                            SET [PrintCount] = ISNULL([PrintCount], 0) + 1,
                                [PrintDate] = GETDATE()
                                WHERE ID ={this.ID}";
                // The outcome of the update does not affect the local values already changed
                // above.
                Actions.PopulateNonQuery(q);
            } else
            {
                System.Windows.MessageBox.Show("Can't make akt for this");
            }
        }

        public int ID
        {
            get;set;
        }
        public long IDSerial
        {
            get; set;
        }
        /// <summary>
        /// Computed on every read, with no change notification. A null IDZoneSender, or an id
        /// missing from __ZONES, yields "---". The other three name properties work the same way
        /// against their own lists.
        /// </summary>
        public string ZoneSenderName
        {
            get
            {
                return GM.gm.__ZONES.FirstOrDefault(z => z.ID == IDZoneSender)?.ZoneName ?? "---";
            }
        }
        public string ZoneReceiverName
        {
            get
            {
                return GM.gm.__ZONES.FirstOrDefault(z => z.ID == IDZoneReceiver)?.ZoneName ?? "---";
            }
        }
        public string ResponsibleSenderName
        {
            get
            {
                return GM.gm.__RESPONSIBLES.FirstOrDefault(z => z.ID == IDResponsibleSender)?.Name ?? "---";
            }
        }
        public string ResponsibleReceiverName
        {
            get
            {
                return GM.gm.__RESPONSIBLES.FirstOrDefault(z => z.ID == IDResponsibleReceiver)?.Name ?? "---";
            }
        }
        public DateTime Date
        {
            get; set;
        }
        /// <summary>
        /// Of the data properties, only PrintCount raises PropertyChanged, so after printing a
        /// bound view sees the new count but not the new PrintDate.
        /// </summary>
        public int? PrintCount
        {
            get { return mPrintCount; }
            set
            {
                mPrintCount =value;
                RaisePropertyChanged();
            }
        }
        public DateTime? PrintDate
        {
            get; set;
        }
        public int? IDZoneSender
        {
            get; set;
        }
        public int? IDZoneReceiver
        {
            get; set;
        }
        public int? IDResponsibleSender
        {
            get; set;
        }
        public int? IDResponsibleReceiver
        {
            get; set;
        }
        public bool? ReceiverAccepted
        {
            get; set;
        }
        public DateTime? ReceiverAcceptionDate
        {
            get; set;
        }
        public bool? SuperiorAccepted
        {
            get; set;
        }
        public DateTime? SuperiorAcceptedDate
        {
            get; set;
        }

        #region PROPERTY CHANGE
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
        #endregion
    }
}
