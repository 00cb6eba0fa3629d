/*
 * Models an RFID reader and a newly found network device. RFReader holds a reader's identity,
 * network settings, device information, antennas and library reader data, and tracks whether it is
 * online; a non-empty session_id marks it online. NewDeviceInfo binds a device's MAC address to an
 * individual object by inventory ID. Attaching writes the MAC into TaggedProducts.SerialIMEI and
 * into the in-memory object. Changing clears the form, and removing sets SerialIMEI to NULL after
 * the user confirms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TetrFramework;

namespace RFCommon
{
    public class RFReader : System.ComponentModel.INotifyPropertyChanged
    {

        private bool mIsOnline;

        private CSLReader mCSLReaderData;
        private bool mvisibility;
        public bool IsVisible
        {
            get { return mvisibility; }
            set { mvisibility = value; RaisePropertyChanged("IsVisible"); }
        }

        public int ID { get; set; }

        /// <summary>
        /// Անվանում
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// IP հասցե
        /// </summary>
        public string IP { get; set; }

        private IP4Set miP4Set;
        /// <summary>
        /// IP հասցե
        /// </summary>
        public IP4Set iP4Set { get { return miP4Set; } set { miP4Set = value; RaisePropertyChanged("iP4Set"); } }

        /// <summary>
        /// Գործարանային սերիական համարը
        /// </summary>
        public string SerialNo { get; set; }



        private string mMACAddress;
        public string MACAddress
        {
            get { return mMACAddress; }
            set { mMACAddress = value; RaisePropertyChanged("MACAddress"); }
        }


        private string msession_id;
        /// <summary>
        /// A non-empty session sets IsOnline to true, but a null or empty one leaves IsOnline
        /// unchanged. IsOnline is notified here in addition to its own setter's notice.
        /// </summary>
        public string session_id { get { return msession_id; } set { msession_id = value; if (!string.IsNullOrEmpty(session_id)) { IsOnline = true; }; RaisePropertyChanged("session_id"); RaisePropertyChanged("IsOnline"); } }

        public CSLibrary.Net.DeviceInfomation DeviceInformation { get; set; }

        public bool IsOnline
        {
            get { return mIsOnline; }
            set { mIsOnline = value; RaisePropertyChanged("IsOnline"); }
        }

        public int? IDWorkingDevice { get; set; }

        /// <summary>
        /// A null IDWorkingDevice is replaced by -1, so it matches only a device whose ID is -1.
        /// The result is null when nothing matches, and it is recomputed on every read.
        /// </summary>
        public WorkingDevice workingDevice => GM.gm.WorkingDevicesList.FirstOrDefault(o => o.ID == IDWorkingDevice.GetValueOrDefault(-1));

        public List<AGAntenna> Antennas { get; set; }



        private object mFactoryObject;
        public object FactoryObject
        {
            get { return mFactoryObject; }
            set { mFactoryObject = value; RaisePropertyChanged("FactoryObject"); }
        }

        public CSLReader CSLReaderData
        {
            get { return mCSLReaderData; }
            set { mCSLReaderData = value; RaisePropertyChanged("CSLReaderData"); }
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
            }
        }
    }




    public class NewDeviceInfo : BaseViewModel
    {
        public NewDeviceInfo()
        {
            // All three commands are created here and exposed as get-only properties.
            AttachToIndividualObjectCommand = new DelegateCommand(OnAttachToIndividualObject);
            AttachToChangeIndividualObjectCommand = new DelegateCommand(OnAttachToChangeIndividualObject);
            AttachToRemoveIndividualObjectCommand = new DelegateCommand(OnAttachToRemoveIndividualObject);
        }
        [IgnoreRenderAttribute(true)]
        public ICommand AttachToIndividualObjectCommand { get; }
        [IgnoreRenderAttribute(true)]
        public ICommand AttachToChangeIndividualObjectCommand { get; }
        [IgnoreRenderAttribute(true)]
        public ICommand AttachToRemoveIndividualObjectCommand { get; }

        public async void OnAttachToIndividualObject(object iox)
        {
            // A blank or whitespace-only inventory ID is rejected with a red toast before any
            // lookup.
            if (string.IsNullOrWhiteSpace(InventoryID))
            {
                GM.gm.OnToast(new RFAlert() { MessageResource = "C_PLEASE_FILL_ADD_FIELED", Color = ColorEnum.Red });
            }
            else
            {
                // Compares the trimmed inventory ID with each object's IDInventory as stored.
                var individualObject = GM.gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(o => o.IDInventory == InventoryID.Trim());
                if (individualObject != null)
                {
                    // An object with any SerialIMEI, even an empty string, counts as already in
                    // use and is left unchanged.
                    if (individualObject.SerialIMEI != null)
                    {
                        GM.gm.OnToast(new RFAlert() { MessageResource = "C_PROPERTY_NUMBER_IS_USE", Color = ColorEnum.Red });
                    }
                    else
                    {
                        // The in-memory object takes the trimmed MAC before the UPDATE runs.
                        individualObject.SerialIMEI = MACAddress.Trim();
                        // Single quotes are doubled so the values sit inside N'...' literals; for
                        // example ab'c becomes ab''c.
                        if (Actions.PopulateNonQuery($@"UPDATE [{GM._DB_}].[dbo].[TaggedProducts]
                                            SET 
                                             [SerialIMEI] = N'{MACAddress.Trim().Replace("'", "''")}'
                                       WHERE IDInventory = N'{InventoryID.Trim().Replace("'", "''")}'"))
                        {
                            GM.gm.OnToast(new RFAlert() { MessageResource = "C_MACADDRESS_IS_SAVED", Color = ColorEnum.Green });
                            // IsAttached turns true only after the update reports success.
                            IsAttached = true;
                        }
                    }
                }
                else
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_PROPERTY_NUMBER_MESSENGE", Color = ColorEnum.Blue });
            }
        }

        public void OnAttachToChangeIndividualObject(object iox)
        {
            // Resets the form so a new inventory ID can be entered. The database is not touched.
            InventoryID = null;
            IsAttached = false;
        }

        public void OnAttachToRemoveIndividualObject(object iox)
        {
            // Proceeds only when an object with this inventory ID exists. The warning dialog must
            // then be confirmed with OK before the UPDATE runs.
            var individualObject = GM.gm.__OBJECTS_INDIVIDUAL.FirstOrDefault(o => o.IDInventory == InventoryID.Trim());
            if (individualObject != null)
            {
                if (System.Windows.MessageBox.Show("Իսկապե՞ս ուզում եք հեռացնել այս գույքահամարը:", "Հաստատեք հեռացումը", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                    if (Actions.PopulateNonQuery($@"UPDATE [{GM._DB_}].[dbo].[TaggedProducts]
                          SET 
                           [SerialIMEI] = NULL
                      WHERE IDInventory = N'{InventoryID.Trim().Replace("'", "''")}'"))
                    {
                        // The form and the in-memory SerialIMEI are cleared only after the
                        // database update succeeds.
                        IsAttached = false;
                        InventoryID = null;
                        individualObject.SerialIMEI = null;
                    }
            }
        }

        /// <summary>
        /// Backing members are private auto-properties; each public wrapper raises its change
        /// notice.
        /// </summary>
        private string mIPAddress { get; set; }
        public string IPAddress
        {
            get { return mIPAddress; }
            set { mIPAddress = value; RaisePropertyChanged(nameof(IPAddress)); }
        }

        private string mMACAddress { get; set; }
        public string MACAddress
        {
            get { return mMACAddress; }
            set { mMACAddress = value; RaisePropertyChanged(nameof(MACAddress)); }
        }

        private string mName { get; set; }
        public string Name
        {
            get { return mName; }
            set { mName = value; RaisePropertyChanged(nameof(Name)); }
        }

        private string mInventoryID { get; set; }
        public string InventoryID
        {
            get { return mInventoryID; }
            set { mInventoryID = value; RaisePropertyChanged(nameof(InventoryID)); }
        }

        private bool mIsAttached { get; set; }
        public bool IsAttached
        {
            get { return mIsAttached; }
            set { mIsAttached = value; RaisePropertyChanged(nameof(IsAttached)); }
        }
    }
}
