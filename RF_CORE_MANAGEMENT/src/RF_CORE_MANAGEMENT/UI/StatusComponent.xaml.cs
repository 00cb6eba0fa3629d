/*
 * A WPF control that shows the inventory statuses from gm.__INVENTORY_STATUSES in a combo box and
 * records a chosen status for the data grid row that contains it. Setting IDStatus looks up the
 * matching status and makes it the DataContext. When the drop-down closes after the combo has
 * loaded, the selection is checked against the row's IndividualObject and then inserted into
 * StatusLog. A toast reports each outcome.
 */
using static RFCommon.GM;
using RFCommon;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using TetrFramework;

namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Interaction logic for StatusComponent.xaml
    /// </summary>
    public partial class StatusComponent : UserControl
    {
        public static readonly DependencyProperty IDStatusProperty =
    DependencyProperty.Register(nameof(IDStatus), typeof(Byte), typeof(StatusComponent), new UIPropertyMetadata((Byte)0));



        public Byte IDStatus
        {

            get { return (Byte)GetValue(IDStatusProperty); }
            set
            {
                SetValue(IDStatusProperty, value);
                // FirstOrDefault gives a null DataContext when no status has this ID. Only
                // assignments made through this wrapper reach this line; values set on the
                // dependency property itself do not.
                DataContext = gm.__INVENTORY_STATUSES.FirstOrDefault(o => o.ID == value);
            
            }

        }

        public StatusComponent()
        {

            InitializeComponent();
            cmb.ItemsSource = gm.__INVENTORY_STATUSES;
            cmb.Loaded += Cmb_Loaded;
        }

        /// <summary>
        /// Stays false until the combo's Loaded event fires, so a drop-down closing before that
        /// saves nothing.
        /// </summary>
        private bool isLoaded=false;

        private void Cmb_Loaded(object sender, RoutedEventArgs e)
        {
            isLoaded = true;
        }

        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmb_DropDownClosed(object sender, EventArgs e)
        {
            if (!isLoaded)
                return;


            Byte? selectedStatusId =
                (((ComboBox)sender).SelectedItem as InventoryStatus)?.ID;

            // Null when the drop-down closes with no selection, or when the item is not an
            // InventoryStatus.
            if (selectedStatusId == null)
                return;


            // The control acts only when it sits inside a DataGridRow whose item is an
            // IndividualObject.
            var dgr = ((ComboBox)sender).FindParent<DataGridRow>();

            if (dgr != null)
            {
                var ion = dgr.Item as IndividualObject;

               
                if (ion != null)
                {

                    // These two statuses need at least one tag. Without one, the selection is
                    // cleared, IDRichStatus is reset to 0 and no log row is written.
                    if ((selectedStatusId == (Byte)InventoryStatus.IDStatusEnum.ACCOUNTING || selectedStatusId == (Byte)InventoryStatus.IDStatusEnum.CORRECT) && ion.TagsBox.Count == 0)
                    {
                        gm.OnToast(new RFAlert()
                        {
                            Message = "Cannot have this status, when there is no tag attached to this item. [" + ion.IDInventory + "]",
                            Color = ColorEnum.Warning
                        });
                        ((ComboBox)sender).SelectedItem = null;

                        ion.IDRichStatus = 0;
                        return;
                    }

                    // The row stores the item's current Status as IDStatus and the newly selected
                    // ID as StatusInCampaign. IsFound is written as 1 only when true, otherwise as
                    // NULL. The returned bool picks the success or warning toast.
                    if (Actions.PopulateNonQuery(
                        $@"INSERT INTO [{GM._DB_}].[dbo].[StatusLog] ([IDSerial] , [SavedStatusDateTime] , [IDZoneFoundIn] , [IDCampaign] , [IDStatus], [IsFound], [IDUser], [StatusInCampaign])
                                    VALUES
                                    ({ion.IDSerial}, CURRENT_TIMESTAMP, {ion.IDZoneFoundIn} , {gm.ProcessIDCampaign} , {(Byte)ion.Status}, {(ion.IsFound != null && ion.IsFound.Value ? "1" : "NULL")}, {gm.__CURRENT_USER.ID}, {(selectedStatusId != null ? selectedStatusId.ToString() : "NULL")});"))
                        gm.OnToast(new RFAlert()
                        {
                            MessageResource = "C_SAVED",
                            Color = ColorEnum.Success
                        });
                    else
                        gm.OnToast(new RFAlert()
                        {
                            MessageResource = "C_NOT_SAVED",
                            Color = ColorEnum.Warning
                        });



                }
            }
        }


    }
}
