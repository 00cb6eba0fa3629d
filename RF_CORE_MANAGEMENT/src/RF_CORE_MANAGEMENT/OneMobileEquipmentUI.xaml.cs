/*
 * A WPF user control for editing the tags of the mobile equipment held in
 * GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED. Grid_KeyDown collects keystrokes into
 * GM.gm.__SCANNED_JUST_NOW_B and restarts a 200 ms timer on each key, so the timer fires once
 * typing pauses. It then toggles a tick colour and passes the buffer to GM.ProcessTagInput. Focus
 * handlers on the two text boxes attach or detach the key handler and start or stop the timer, so
 * text typed into the manual entry box does not reach the buffer. Row buttons move found tags into
 * the tag box or remove tags, and Save writes the tag box to the tags log.
 */
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MaterialDesignThemes.Wpf;
using RFCommon;
using RFCommon.Properties;
using TetrFramework;

namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Логика взаимодействия для OneMobileEquipmentUI.xaml
    /// </summary>
    public partial class OneMobileEquipmentUI : UserControl
    {

        /// <summary>
        /// AutoReset keeps its default of true, so Elapsed repeats every 200 ms until something
        /// stops the timer. Elapsed is raised on a thread-pool thread, not the UI thread. The timer
        /// itself is passed to GM.ProcessTagInput.
        /// </summary>
        System.Timers.Timer bTimer = new System.Timers.Timer();
        string ___captured = "";
        /// <summary>
        /// When false, Grid_KeyDown ignores every key.
        /// </summary>
        bool ___listen_Keyboard = true;
        public OneMobileEquipmentUI()
        {
            InitializeComponent();

            bTimer.Interval = 200.0;
            bTimer.Elapsed += bTimer_Elapsed;
            DataContextChanged += OneMobileEquipmentUI_DataContextChanged;
            ___listen_Keyboard = true;

        }
        private void OneMobileEquipmentUI_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus goes to HelperText only while the control is visible, so keys reach this
            // control after it is shown with new data.
            if (Visibility == Visibility.Visible)
            {  
                HelperText.Focus(); 
            }
        }
        private void OneObjectUI_Foo(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Removing the handler before adding it keeps repeated calls from subscribing Grid_KeyDown
        /// twice. The timer is not started here; the first captured key starts it.
        /// </summary>
        public void StartLocalTimer()
        {
            KeyDown -= Grid_KeyDown;
            KeyDown += Grid_KeyDown;
        }

        public void StopLocalTimer()
        {
            bTimer.Stop();
            KeyDown -= Grid_KeyDown;
        }
        void bTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        { 
            // Flipping between Green and Red on every tick gives a visible heartbeat while input
            // is processed.
            if (GM.gm.BTickColor == "Green")
                GM.gm.BTickColor = "Red";
            else
                GM.gm.BTickColor = "Green";

            GM.ProcessTagInput(GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED, GM.gm.__SCANNED_JUST_NOW_B, "b",bTimer);
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {

            // Only the button tagged ANT acts. The main window is reached through dynamic, so the
            // two methods are bound at run time and a missing method throws there.
            if ((sender as Button).Tag.ToString() == "ANT")
            {
                dynamic mw = System.Windows.Application.Current.MainWindow;
                mw.Button_Login_Click(null, null);
                mw.Button_getCaptureTagsByPollingTrigger_Click(null, null);

                // Any simulated tags left in __SimBuffer are copied into the equipment's temporary
                // list.
                if (GM.gm.__SimBuffer?.Any() == true)
                    foreach (RFCommon.ITag le in GM.gm.__SimBuffer)
                        GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED.AddTempTag(le);
            }
        }

        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
        }

        private void DataGridCell_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void Button_Click_5(object sender, RoutedEventArgs e)
        {

        }

        private void DG_BARCODES_FOUND_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        private void DG_BARCODES_FOUND_MouseLeave(object sender, MouseEventArgs e)
        {

        }

        private void Button_Click_7(object sender, RoutedEventArgs e)
        {

        }

        private void TakeThisTagToTagBox(object sender, RoutedEventArgs e)
        {
            // The clicked button sits inside a DataGrid row, and the row's Item is the tag.
            var row = TetrVisualHelper.FindParent<DataGridRow>(sender as Button);
            if (row == null)
                return;
            // The tag is stamped with the equipment ID, converted to int, before the duplicate
            // check.
            var item = row?.Item;
            (item as ITag).serialID = Convert.ToInt32(GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED.ID);
            string tagid = (item as ITag).tagid;
            // A tag with an empty id skips the check. Otherwise the id is looked up in every
            // TagsBox of __OBJECTS_INDIVIDUAL, and a match shows a message without adding the tag.
            if (!string.IsNullOrEmpty(tagid))
                if (GM.gm.__OBJECTS_INDIVIDUAL.SelectMany(o => o.TagsBox).Select(o => o.tagid).Contains(tagid))
                {
                    MessageBox.Show(TryFindResource("C_TAG_IS_ALREADY_AVAILABLE") as string);
                    return;
                }
            if (row != null)
            {
                // After the tag is added it is flagged IsDisabled.
                GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED.AddToTagBox(item as ITag);
                (item as ITag).IsDisabled = true;
            }
        }

        private void GoBackOneMobileEquipmentUI_Click(object sender, RoutedEventArgs e)
        {
            GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED = null;
        }

        private void SaveOneMobileEquipmentUI_Click(object sender, RoutedEventArgs e)
        {
            OneZoneTagsUI.SaveTagsToTagsLog(GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED.TagsBox, GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED.ID, 254);
        }
        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED == null)
                return;

            if (___listen_Keyboard == false)
                return;

            bTimer.Stop();

            // Keys that KeyToChar maps to 'Ж' are not appended. Each key restarts the timer, so
            // keys at 0, 30 and 60 ms give one tick at about 260 ms.
            if (GM.KeyToChar(e.Key) != 'Ж')
                GM.gm.__SCANNED_JUST_NOW_B += GM.KeyToChar(e.Key);

            bTimer.Start();
        }

        private void TXT_BARCODE_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void SIMPLE_BAR_OR_EPC_BOX_TextChanged_1(object sender, TextChangedEventArgs e)
        {

        }

        private void PSEUDO_Click(object sender, RoutedEventArgs e)
        {
            // A GUID without dashes has 32 hex characters. Taking 20 of them after the "6600"
            // prefix gives a 24-character id.
            var id = "6600" + Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20);
              id = "6600" + Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20);
            RFCommon.MobileEquipment ox = GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED;

            // The generated tag always gets rssi -77.
            ox.AddTempTag(new RFCommon.EPCTag() { tagid = id, rssi = -77 });
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void TXT_BARCODE_GotFocus(object sender, RoutedEventArgs e)
        {
            // While the manual box has focus, both subscriptions are dropped and the timer is
            // stopped, so keys go only to the box.
            PreviewKeyDown -= Grid_KeyDown;
            KeyDown -= Grid_KeyDown;
            bTimer.Stop();
        }

        private void TXT_BARCODE_LostFocus(object sender, RoutedEventArgs e)
        {
            // On leaving the box, the handler is re-attached through PreviewKeyDown, not KeyDown.
            PreviewKeyDown += Grid_KeyDown;
            bTimer.Start();
        }

        private void TXT_BARCODE_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)//user pressed Enter - now add manual tag
            {
                // Enter turns the box text into a ManualTag. Any exception from AddTempTag is
                // swallowed, and the box is cleared either way.
                RFCommon.ManualTag tag = new RFCommon.ManualTag() { tagid = (sender as TextBox).Text, capturepoint_id = TryFindResource("C_MANUAL") as string };
                try
                {
                    RFCommon.GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED.AddTempTag(tag);
                }
                catch
                {
                }
                (sender as TextBox).Text = null;
            }
        }

        private void SIMPLE_BAR_OR_EPC_BOX_LostFocus(object sender, RoutedEventArgs e)
        {
            PreviewKeyDown -= Grid_KeyDown;
            bTimer.Stop();
        }

        private void SIMPLE_BAR_OR_EPC_BOX_GotFocus(object sender, RoutedEventArgs e)
        {
            // Remove-then-add keeps a single PreviewKeyDown subscription even if focus arrives
            // repeatedly.
            PreviewKeyDown -= Grid_KeyDown;
            PreviewKeyDown += Grid_KeyDown;
            bTimer.Start();
        }

        private void AutoGrid_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace((sender as TextBox).Text))
                return;
            // A failed TryParse writes 0 into a, so "abc" saves MinRssi 0, while "-70" saves -70.
            // Blank text returns earlier and saves nothing.
            int a = 100;
            int.TryParse((sender as TextBox).Text, out a);
            RFCommon.Properties.Settings.Default.MinRssi = a;
            RFCommon.Properties.Settings.Default.Save();
        }

        private void RemoveThisTempTag(object sender, RoutedEventArgs e)
        {
            var row = TetrVisualHelper.FindParent<DataGridRow>(sender as Button);

            // The row's item is handed to RemoveFromTemp. RemoveThisTagFromAssignedTagsBox below
            // does the same with RemoveFromTagsBox.
            var item = row.Item as ITag;
            GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED.RemoveFromTemp(item);
        }

        private void RemoveThisTagFromAssignedTagsBox(object sender, RoutedEventArgs e)
        {
            var row = TetrVisualHelper.FindParent<DataGridRow>(sender as Button);

            var item = row.Item as ITag;
            GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED.RemoveFromTagsBox(item);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // This empties the whole temporary list of found tags in one step.
            GM.gm.__CURRENT_MOBILE_EQUIPMENT_TAGGED.TempTagsFound.Clear();
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            // Any mouse movement over the grid clears the status text and greys its colour.
            RFCommon.GM.gm.STATUS_INDIVIDUAL_TEXT = null;
            RFCommon.GM.gm.STATUS_INDIVIDUAL_FOREGROUND = "Gray";
        }

        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked panel's DataContext supplies the image shown in a zoom window, with 600
            // passed as the size argument.
            var item = ((AutoGrid.StackPanel)sender).DataContext as RFCommon.CLASS_IMAGE_EDITABLE;
            RFCommon.TetrWindowZoomImage zoomWindow = new RFCommon.TetrWindowZoomImage(item.ImageBinSource, 600d);
            zoomWindow.Show();
        }
    }
}
