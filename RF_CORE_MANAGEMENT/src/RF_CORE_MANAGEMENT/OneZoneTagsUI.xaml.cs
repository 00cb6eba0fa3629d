/*
 * Code behind a WPF panel for tagging the zone held in GM.gm.__CURRENT_ZONE_TAGGED. Keystrokes
 * from a keyboard scanner are appended to GM.gm.__SCANNED_JUST_NOW_B by Grid_KeyDown. A 200 ms
 * timer, restarted on every key, hands the gathered text to GM.ProcessTagInput once typing pauses.
 * Tags reach the zone's temporary list from the scanner, manual entry, the simulation buffer or a
 * generated test EPC, and row buttons move them into the zone's TagsBox or remove them. Saving
 * writes the box tags still marked JustTaken to TagsLog, and a small TextBlock subclass exposes
 * badge colours and text as dependency properties.
 */
using Microsoft.Win32;
using RFCommon;
using RFCommon.Properties;
using System;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Timers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using TetrFramework;
using ToastNotifications.Messages;
using System.Windows;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;
using System.Net.Http;
using System.Runtime.Serialization.Json;


namespace RF_CORE_MANAGEMENT
{
    public partial class OneZoneTagsUI : System.Windows.Controls.UserControl
    {

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread. AutoReset
        /// stays at its default of true, so it keeps firing every interval until something stops
        /// it.
        /// </summary>
        System.Timers.Timer bTimer = new System.Timers.Timer();

        string ___captured = "";

        /// <summary>
        /// Gates Grid_KeyDown; the constructor sets it to true.
        /// </summary>
        bool ___listen_Keyboard = true;

        public OneZoneTagsUI()
        {
            InitializeComponent();

            // Because Grid_KeyDown stops and restarts the timer on every key, this is the silence
            // that ends a scan: keys 30 ms apart keep resetting it, and it fires 200 ms after the
            // last one.
            bTimer.Interval = 200;
            bTimer.Elapsed += bTimer_Elapsed;

            DataContextChanged += OneZoneTagsUI_DataContextChanged;

            ___listen_Keyboard = true;

        }

        private void OneZoneTagsUI_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus is only attempted while the panel is shown, so a hidden panel does not take
            // keyboard focus from the visible one.
            if (Visibility == Visibility.Visible)
            {
                HelperText.Focus();
            }

        }

        private void OneObjectUI_Foo(object sender, EventArgs e)
        {

        }


        public void StartLocalTimer()
        {
        }

        /// <summary>
        /// Detaches the KeyDown handler as well as stopping the timer, so stray keys cannot restart
        /// collection.
        /// </summary>
        public void StopLocalTimer()
        {
            bTimer.Stop(); 
            KeyDown -= Grid_KeyDown;
        }


        /// <summary>
        /// Flips the tick indicator on each firing; any value other than "Green" becomes "Green".
        /// It then passes the zone, the collected text, the source label "b" and the timer itself
        /// to GM.ProcessTagInput.
        /// </summary>
        void bTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (GM.gm.BTickColor == "Green")
            {
                GM.gm.BTickColor = "Red";
            }
            else
            {
                GM.gm.BTickColor = "Green";
            }

            GM.ProcessTagInput(GM.gm.__CURRENT_ZONE_TAGGED, GM.gm.__SCANNED_JUST_NOW_B, "b", bTimer);
        }

        /// <summary>
        /// The clicked button's Tag picks the action; only "ANT" does anything here.
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            string tagValue = (sender as System.Windows.Controls.Button).Tag.ToString();
            if (tagValue == "ANT")
            {
                // Dynamic binding resolves these main-window methods at run time, so a missing or
                // renamed method surfaces as a RuntimeBinderException on click rather than at
                // build.
                dynamic parentWindow = System.Windows.Application.Current.MainWindow;
                parentWindow.Button_Login_Click(null, null);
                parentWindow.Button_getCaptureTagsByPollingTrigger_Click(null, null);
                // Once login and polling have run, every tag in the simulation buffer is copied
                // into the zone's temporary list; a null or empty buffer adds nothing.
                if (GM.gm.__SimBuffer != null && GM.gm.__SimBuffer.Any())
                {
                    foreach (var item in GM.gm.__SimBuffer)
                    {
                        GM.gm.__CURRENT_ZONE_TAGGED.AddTempTag(item);
                    }
                }
            }
            else if (tagValue == "PSEUDO")
            {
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


        private void DG_BARCODES_FOUND_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void DG_BARCODES_FOUND_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Moves the tag in the clicked row into the zone's TagsBox, first stamping it with the
        /// zone ID as serialID.
        /// </summary>
        private void TakeThisTagToTagBox(object sender, RoutedEventArgs e)
        {
            DataGridRow _itemRow = TetrVisualHelper.FindParent<DataGridRow>(sender as Button);
            if (_itemRow == null) return;
            object item = _itemRow?.Item;

            // erstmal die serialId auf dem aktuell ausgewÃ¤ten Objekt

            (item as ITag).serialID = Convert.ToInt32(GM.gm.__CURRENT_ZONE_TAGGED.ID);

            string tagid = (item as ITag).tagid;

            // A tag with an empty or null tagid skips the duplicate check and is always added.
            if (!string.IsNullOrEmpty(tagid))
            {
                // Duplicates are looked for only in the TagsBox of each object in
                // __OBJECTS_INDIVIDUAL; a hit shows a message and leaves the tag in the temporary
                // list.
                var tagTaken = GM.gm.__OBJECTS_INDIVIDUAL.SelectMany(o => o.TagsBox).Select(o => o.tagid).Contains(tagid);
                if (tagTaken)
                {
                    MessageBox.Show(TryFindResource("C_TAG_IS_ALREADY_AVAILABLE") as string);
                    return;
                }
            }


            if (_itemRow != null)
            {
                GM.gm.__CURRENT_ZONE_TAGGED.AddToTagBox(item as ITag);
                (item as ITag).IsDisabled = true;
            }

        }


        private void GoBackOneZoneTagsUI_Click(object sender, RoutedEventArgs e)
        {
            // The zone is cleared before the panel is removed from the drawer, so key and timer
            // handlers that check for a null zone stop acting on it.
            GM.gm.__CURRENT_ZONE_TAGGED = null;
            GM.gm.OnRemoveAControlFromDrawer(this);

        }
        private void SaveOneZoneTagsUI_Click(object sender, RoutedEventArgs e)
        {
            // Passes the whole TagsBox; SaveTagsToTagsLog filters it down to the tags still marked
            // JustTaken.
            SaveTagsToTagsLog(GM.gm.__CURRENT_ZONE_TAGGED.TagsBox, GM.gm.__CURRENT_ZONE_TAGGED.ID, 253);
        }

        /// <summary>
        /// Writes the tags taken into a box in this session (JustTaken) to TagsLog under the given
        /// action: 253 for a zone, 254 for a mobile equipment. The rows are the ones Fetcher.GetZones
        /// and the RemoveFromTagsBox methods read back: IDSerial is the zone or equipment ID, TagHex
        /// is an EPC's hex (CONVERT style 2) or the text of any other tag (style 0), IDNature is the
        /// tag type. A written tag is no longer JustTaken, so a second save does not repeat it.
        /// </summary>
        internal static void SaveTagsToTagsLog(System.Collections.Generic.IEnumerable<ITag> tags, int idSerial, int idAction)
        {
            try
            {
                using (var conn = Actions.MakeConnection())
                {
                    // ToList snapshots the pending tags before any JustTaken flag is cleared
                    // inside the loop. Each tag gets its own INSERT on the shared connection.
                    foreach (var tag in tags.Where(o => o.JustTaken).ToList())
                    {
                        using (var cmd = new System.Data.SqlClient.SqlCommand($@"INSERT INTO [{GM._DB_}].[dbo].[TagsLog]
                                ([DateRegistered], [IDSerial], [TagHex], [Rssi], [IDAction], [IDDevice], [AntennaName], [IDNature])
                                VALUES (CURRENT_TIMESTAMP, @IDSerial, CONVERT(varbinary(max), @Tag, {(tag is EPCTag ? 2 : 0)}), @Rssi, @IDAction, @IDDevice, @AntennaName, @IDNature)", conn))
                        {
                            cmd.Parameters.Add("@IDSerial", SqlDbType.BigInt).Value = idSerial;
                            cmd.Parameters.Add("@Tag", SqlDbType.VarChar, -1).Value = tag.tagid ?? "";
                            // The stored RSSI is negated, so a reading of -77 is written as 77.
                            cmd.Parameters.Add("@Rssi", SqlDbType.Int).Value = -1 * tag.rssi;
                            cmd.Parameters.Add("@IDAction", SqlDbType.TinyInt).Value = idAction;
                            // Falls back to device 44 when there is no global model or no current
                            // device.
                            cmd.Parameters.Add("@IDDevice", SqlDbType.Int).Value = GM.gm?.__CURRENT_DEVICE?.ID ?? 44;
                            cmd.Parameters.Add("@AntennaName", SqlDbType.NVarChar, -1).Value = (object)tag.capturepoint_id ?? DBNull.Value;
                            cmd.Parameters.Add("@IDNature", SqlDbType.TinyInt).Value = (byte)tag.TagType;
                            cmd.ExecuteNonQuery();
                            // Cleared per row after its insert succeeds. If a later insert fails,
                            // the earlier tags stay saved and only the remaining ones are retried
                            // on the next save.
                            tag.JustTaken = false;
                        }
                    }
                }
                GM.gm.OnToast(new RFAlert { MessageResource = "C_SAVED", Color = ColorEnum.Ok });
            }
            catch (Exception ex)
            {
                Console.WriteLine("SQLER_TAGS:" + ex.Message);
                GM.gm.OnToast(new RFAlert { MessageResource = "C_NOT_SAVED", Color = ColorEnum.Error });
            }
        }

        private void Grid_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Keys are ignored while no zone is selected or listening is off.
            if (GM.gm.__CURRENT_ZONE_TAGGED == null) return;

            if (!___listen_Keyboard) return;

            bTimer.Stop();

            if (GM.KeyToChar(e.Key) != '\u0416')
            {
                GM.gm.__SCANNED_JUST_NOW_B += GM.KeyToChar(e.Key).ToString();
            }

            // Start the Timer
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
            var ZTO = "6600" + System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20);

            // "6600" followed by the first 20 hex digits of a new GUID with its dashes removed
            // gives a 24-digit EPC.
            string TESTZONE_EPC_1 = $"6600{System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20)}";
            Zone TESTZONE = GM.gm.__CURRENT_ZONE_TAGGED;
            TESTZONE.AddTempTag(new EPCTag() { tagid = TESTZONE_EPC_1, rssi = -77 });
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }




        private void TXT_BARCODE_GotFocus(object sender, RoutedEventArgs e)
        {
            // While the barcode box has focus, the grid handler is detached so typed text is not
            // also collected as a scan.
            PreviewKeyDown -= Grid_KeyDown;
            KeyDown -= Grid_KeyDown;

            bTimer.Stop();

        }


        private void TXT_BARCODE_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only PreviewKeyDown is reattached here; KeyDown stays detached.
            PreviewKeyDown += Grid_KeyDown;
            bTimer.Start();

        }

        private void TXT_BARCODE_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

            // Enter turns the box text into a ManualTag whose capture point is the localized
            // C_MANUAL label.
            if (e.Key == Key.Enter)
            {
                ManualTag F = new ManualTag();
                F.tagid = (sender as System.Windows.Controls.TextBox).Text;
                F.capturepoint_id = TryFindResource("C_MANUAL") as string;
                ManualTag man = F;
                try
                {
                    // Errors from AddTempTag, such as no selected zone, are swallowed. The box is
                    // cleared either way, so the entry is lost on failure.
                    GM.gm.__CURRENT_ZONE_TAGGED.AddTempTag(man);
                }
                catch (Exception)
                {
                }
                (sender as System.Windows.Controls.TextBox).Text = null;

            }



        }

        private void SIMPLE_BAR_OR_EPC_BOX_LostFocus(object sender, RoutedEventArgs e)
        {
            PreviewKeyDown -= Grid_KeyDown;
            bTimer.Stop();

        }

        private void SIMPLE_BAR_OR_EPC_BOX_GotFocus(object sender, RoutedEventArgs e)
        {
            // Removing first keeps at most one subscription from this path when focus returns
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
            if (String.IsNullOrWhiteSpace((sender as TextBox).Text))
            {
                return;
            }
            // TryParse sets parsedValue to 0 on failure, so text like "abc" stores 0, not 100.
            // Blank text is skipped, and the setting is saved on every change.
            int parsedValue = 100;
            Int32.TryParse((sender as TextBox).Text, out parsedValue);
            Settings.Default.MinRssi = parsedValue;
            Settings.Default.Save();
        }


        private void RemoveThisTempTag(object sender, RoutedEventArgs e)
        {
            // Both row buttons find their DataGridRow and act on its bound item as an ITag.
            var _itemRow = TetrVisualHelper.FindParent<DataGridRow>(sender as Button).Item;
            var From = _itemRow as ITag;
            GM.gm.__CURRENT_ZONE_TAGGED.RemoveFromTemp(From);

        }

        private void RemoveThisTagFromAssignedTagsBox(object sender, RoutedEventArgs e)
        {
            var _itemRow = TetrVisualHelper.FindParent<DataGridRow>(sender as Button).Item;
            var From = _itemRow as ITag;
            GM.gm.__CURRENT_ZONE_TAGGED.RemoveFromTagsBox(From);

        }


        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Empties the whole temporary list of the current zone in one step.
            GM.gm.__CURRENT_ZONE_TAGGED.TempTagsFound.Clear();
        }


        private void Grid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Any mouse movement over the grid clears the status text and greys it.
            GM.gm.STATUS_INDIVIDUAL_TEXT = null;
            GM.gm.STATUS_INDIVIDUAL_FOREGROUND = "Gray";
        }

        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the clicked image's binary source in a zoom window at size 600.
            var zoomwindow = new TetrWindowZoomImage(((sender as AutoGrid.StackPanel).DataContext as CLASS_IMAGE_EDITABLE).ImageBinSource, 600);
            zoomwindow.Show();
        }

        private void DeleteOneZoneTagsUI_Click(object sender, RoutedEventArgs e)
        {
        }
    }



    public partial class RFBadgeSimple : System.Windows.Controls.TextBlock
    {
        #region insert here
        public RFBadgeSimple()
        {
            InitializeComponent();
        }



        /// <summary>
        /// Defaults to a green foreground. The default brush lives in the metadata, so every badge
        /// that leaves it unset uses the same instance.
        /// </summary>
        public static readonly DependencyProperty BizForeGroundProperty =
        DependencyProperty.Register("BizForeGround", typeof(SolidColorBrush), typeof(RFBadgeSimple), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(0, 255, 0))));

        public SolidColorBrush BizForeGround
        {
            get { return (SolidColorBrush)GetValue(BizForeGroundProperty); }
            set { SetValue(BizForeGroundProperty, value); }
        }

        /// <summary>
        /// The badge text defaults to "0".
        /// </summary>
        public static readonly DependencyProperty BizTextProperty =
        DependencyProperty.Register("BizText", typeof(string), typeof(RFBadgeSimple), new UIPropertyMetadata("0"));

        public string BizText
        {
            get { return (string)GetValue(BizTextProperty); }
            set { SetValue(BizTextProperty, value); }
        }




        /// <summary>
        /// The background defaults to white.
        /// </summary>
        public static readonly DependencyProperty BizBackgroundProperty =
        DependencyProperty.Register("BizBackground", typeof(SolidColorBrush), typeof(RFBadgeSimple), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(255, 255, 255))));

        public SolidColorBrush BizBackground
        {
            get { return (SolidColorBrush)GetValue(BizBackgroundProperty); }
            set { SetValue(BizBackgroundProperty, value); }
        }


        #endregion
    }
}
