/*
 * A WPF card for editing one asset, the object held in GM.gm.__CURRENT_INDIVIDUAL_OBJECT, which
 * almost every handler here reads and writes directly. Keystrokes from a keyboard-style scanner
 * are gathered by Grid_KeyDown into the shared buffer GM.gm.__SCANNED_JUST_NOW_B and handed to
 * GM.ProcessTagInput by a 200 ms timer once typing pauses; the ___listen_Keyboard flag and several
 * focus and mouse handlers switch that capture off while the user types or points elsewhere. Found
 * tags can be moved into the asset's tag box, barcodes typed in by hand, photos taken from the
 * camera frame or loaded from files, stored images deleted, and comment phrases attached by ID to
 * a comma-separated list. Leaving the card clears the current asset and asks GM to remove this
 * control from the drawer.
 */
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using RF_CORE_MANAGEMENT.UI;
using RFCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using TetrFramework;
using Bitmap = System.Drawing.Bitmap;
using Timer = System.Timers.Timer;

namespace RF_CORE_MANAGEMENT {
    public partial class OneObjectUI : UserControl {
        private static MainWindow mw;

        /// <summary>
        /// Holds an empty string and is read by none of the methods shown here.
        /// </summary>
        private string ___captured = "";
        /// <summary>
        /// Gates Grid_KeyDown: while false, keys are not added to the scan buffer and the timer is
        /// not restarted. StopLocalTimer, the manual barcode box and the combo box focus handlers
        /// set it false; StartLocalTimer and the barcode box losing focus set it back to true.
        /// </summary>
        private bool ___listen_Keyboard = true;

        /// <summary>
        /// TempPhrases is pointed at the full phrase list before InitializeComponent, so the
        /// comment combo box, which filters that list as the user types, starts out showing every
        /// phrase.
        /// </summary>
        public OneObjectUI() {
            GM.gm.TempPhrases = GM.gm.__PHRASES;

            InitializeComponent();
            Loaded += OneObjectUI_Loaded;
            // The card subscribes to GM's camera events so the button reflects camera state
            // changes made elsewhere, not only the state read once below.
            GM.gm.CloseCamera += Gm_CloseCamera;
            GM.gm.RunCamera += Gm_RunCamera;

            // The button shows a green webcam icon with the take-photo text when the camera is
            // already running, and a red webcam-off icon with the turn-on text otherwise; the same
            // two looks are set later by Gm_RunCamera and Gm_CloseCamera.
            if (GM.gm.__CAMERA_IS_ACTIVE) {
                Camera_Button_Text.Text = TryFindResource("C_TAKE_PHOTO") as string;
                Camera_Button_Icon.Kind = PackIconKind.Webcam;
                Camera_Button_Icon.Foreground = new SolidColorBrush(Colors.LimeGreen);
            } else {
                Camera_Button_Text.Text = TryFindResource("C_TURN_ON") as string;
                Camera_Button_Icon.Kind = PackIconKind.WebcamOff;
                Camera_Button_Icon.Foreground = new SolidColorBrush(Colors.Red);
            }

            // The PSEUDO button, which invents random tags, is shown only when the database name
            // contains "test" in any letter case.
            if(GM._DB_.ToLower().Contains("test")) {
                PSEUDO.Visibility = Visibility.Visible;
            }

            // 200 ms is the quiet period after the last key before the scan buffer is processed,
            // because Grid_KeyDown stops and restarts the timer on every key.
            bTimer.Interval = 200;
            bTimer.Elapsed += bTimer_Elapsed;

            DataContextChanged += OneObjectUI_DataContextChanged;
            ___listen_Keyboard = true;
        }


        /// <summary>
        /// The green take-photo look is applied only once a quality has been selected on GM;
        /// without one the button keeps its current look.
        /// </summary>
        private void Gm_RunCamera(object sender, EventArgs e) {
            if (GM.gm.SelectedQuality != null) {
                Camera_Button_Text.Text = TryFindResource("C_TAKE_PHOTO") as string;
                Camera_Button_Icon.Kind = PackIconKind.Webcam;
                Camera_Button_Icon.Foreground = new SolidColorBrush(Colors.LimeGreen);
            }
        }

        private void Gm_CloseCamera(object sender, EventArgs e) {
            Camera_Button_Text.Text = TryFindResource("C_TURN_ON") as string;
            Camera_Button_Icon.Kind = PackIconKind.WebcamOff;
            Camera_Button_Icon.Foreground = new SolidColorBrush(Colors.Red);
        }

        /// <summary>
        /// Runs each time the card is loaded. With an asset open it hides the print button when the
        /// asset has no tags, makes sure its images are loaded, and keeps a deep copy of it in
        /// __CURRENT_INDIVIDUAL_OBJECT_originalInstance, then focuses the search box and resets the
        /// search state on GM.
        /// </summary>
        private void OneObjectUI_Loaded(object sender, RoutedEventArgs e) {
            if(GM.gm.__CURRENT_INDIVIDUAL_OBJECT != null) {
                if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT.TagsCommaSeparated == "") {
                    PrintButtonUI.Visibility = Visibility.Hidden;
                }

                // Images are fetched only while AllImageClasses is still null, and on a
                // thread-pool task so the UI is not held up; IsOpeningOneObject is cleared only
                // after the fetch, or at once when the images are already present.
                if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT.AllImageClasses == null) {
                    Task.Run(async () => {
                        try {
                            // The current asset is checked again inside the task because the user
                            // may have closed the card, which nulls it, before the task starts.
                            if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT != null) {
                                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.AllImageClasses =
                                    await (Fetcher.GetAllImagesOfIndividualObject(GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDSerial, "0", GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory + " " + GM.gm.__CURRENT_INDIVIDUAL_OBJECT.ObjectFamilyName));

                                lock (GM.gm.__CURRENT_INDIVIDUAL_OBJECT) {
                                    GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IsOpeningOneObject = false;
                                }
                            }
                        } catch (Exception ex) {
                            // Any failure of the fetch, including a thrown network or database
                            // error, is shown as a red toast and leaves AllImageClasses null.
                            GM.gm.OnToast(new RFAlert() { Message = ex.Message, Color = ColorEnum.Red });
                        }
                    });
                } else
                    GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IsOpeningOneObject = false;
                // The copy is taken right away on the UI thread and does not wait for the
                // background image fetch started above.
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT_originalInstance = GM.gm.__CURRENT_INDIVIDUAL_OBJECT.DeepCopyReflection();
            }


            SRCH_TEXTBOX.Focus();
            SRCH_TEXTBOX.SelectAll();
            GM.gm.one_search_in_objects = null;
            GM.gm.one_search_in_objects_dictionary = null;
            GM.gm.one_search_in_objects_popup_is_open = false;
        }

        /// <summary>
        /// Wrapper over the RF_Serial_ID dependency property; a new value goes through
        /// OnFirstPropertyChanged.
        /// </summary>
        public int RF_Serial_ID {
            get {
                return (int)GetValue(RF_Serial_ID_Property);
            }

            set {
                SetValue(RF_Serial_ID_Property, value);
            }
        }

        /// <summary>
        /// Registered with a default of 0, so the callback runs only when a binding or caller sets
        /// a different value.
        /// </summary>
        public static readonly DependencyProperty RF_Serial_ID_Property = DependencyProperty.Register(
                             "RF_Serial_ID", typeof(int), typeof(OneObjectUI), new FrameworkPropertyMetadata(
                                  0, OnFirstPropertyChanged));

        /// <summary>
        /// When a new serial ID arrives, the card takes focus and the asset's ActiveImageClass is
        /// replaced with a fresh 200-pixel editable image without auto-crop or ordinal numbers. The
        /// asset is read from the control's DataContext, cast to GM.
        /// </summary>
        private static void OnFirstPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            OneObjectUI o = sender as OneObjectUI;
            if (e.NewValue is null) {
                if (!(o is null)) {
                    o.StopLocalTimer();
                    return;
                }
            } else {
                o.Focus();

                if ((o.DataContext as GM).__CURRENT_INDIVIDUAL_OBJECT != null) {
                    (o.DataContext as GM).__CURRENT_INDIVIDUAL_OBJECT.ActiveImageClass = new CLASS_IMAGE_EDITABLE { ExWidth = 200, SizeInPixels = 200, AutoCrop = false, ShowOrdinalNo = false };
                }
            }
        }

        private void OneObjectUI_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            var vis = Visibility;
        }

        #region Implementing the TIMER for individual Object

        /// <summary>
        /// Together with StopLocalTimer these switch scanner capture on and off. StartLocalTimer
        /// only sets the flag; the timer itself is started again by the next key that reaches
        /// Grid_KeyDown or UserControl_PreviewKeyDown.
        /// </summary>
        public void StartLocalTimerNew() {
        }

        public void StartLocalTimer() {
            ___listen_Keyboard = true;
        }

        /// <summary>
        /// Stops any pending buffer processing and makes Grid_KeyDown ignore keys until
        /// StartLocalTimer or the barcode box losing focus re-enables it.
        /// </summary>
        public void StopLocalTimer() {
            bTimer.Stop();
            ___listen_Keyboard = false;
        }

        #endregion

        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, not on the UI thread, so
        /// bTimer_Elapsed runs off the dispatcher.
        /// </summary>
        Timer bTimer = new Timer();
        /// <summary>
        /// Fires 200 ms after the last captured key. BTickColor alternates between "Green" and
        /// "Red" on every tick, so any other value also becomes "Green"; then the collected buffer,
        /// the key "b" and the timer itself are passed to GM.ProcessTagInput.
        /// </summary>
        private void bTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
            if (GM.gm.BTickColor == "Green") {
                GM.gm.BTickColor = "Red";
            } else {
                GM.gm.BTickColor = "Green";
            }
            GM.ProcessTagInput(GM.gm.__CURRENT_INDIVIDUAL_OBJECT, GM.gm.__SCANNED_JUST_NOW_B, "b", bTimer);
        }

        /// <summary>
        /// Calls the main window's login and polling-capture handlers through dynamic, so the
        /// method names are bound only at run time and a missing one throws a runtime binder
        /// exception. Every tag then found in GM.gm.__SimBuffer is added to the asset's temporary
        /// tags; a null or empty buffer adds nothing.
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e) {

            dynamic mW = Application.Current.MainWindow;
            mW.Button_Login_Click(null, null);

            mW.Button_getCaptureTagsByPollingTrigger_Click(null, null);

            var _capturedTags = GM.gm.__SimBuffer;
            if (_capturedTags?.Any() == true) {
                foreach (var x in GM.gm.__SimBuffer) {
                    GM.gm.__CURRENT_INDIVIDUAL_OBJECT.AddTempTag(x);
                }
            }
        }

        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e) {

        }

        private void DataGridCell_MouseDoubleClick(object sender, MouseButtonEventArgs e) {

        }

        private void Button_Click_5(object sender, RoutedEventArgs e) {


        }

        private void DG_BARCODES_FOUND_MouseEnter(object sender, MouseEventArgs e) {
        }

        private void DG_BARCODES_FOUND_MouseLeave(object sender, MouseEventArgs e) {
        }


        private void Button_Click_7(object sender, RoutedEventArgs e) {


        }
        /// <summary>
        /// Moves one found tag into the asset's tag box. At or above the company's recommended tag
        /// count the user must confirm with Yes; the tag is taken from the DataContext of the
        /// ListBoxItem or DataGridRow holding the clicked button, and the click is ignored when
        /// neither is found.
        /// </summary>
        private void AddTempTagToTagBox(object sender) {
            if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT.TagsBox.Count >= GM.gm.__COMPANYINFO.MaxRecommendedTags) {
                if (MessageBox.Show(Application.Current.TryFindResource("C_MAX_COUNT_REACHED") as string, "", MessageBoxButton.YesNo) == MessageBoxResult.No) {
                    return;
                }
            }
            FrameworkElement lbitem = (FrameworkElement)TetrVisualHelper.FindParent<ListBoxItem>(sender as Button) ?? TetrVisualHelper.FindParent<DataGridRow>(sender as Button);
            if (lbitem is null) {
                return;
            }

            // Before the checks the tag is stamped with the asset's serial ID, converted from
            // IDSerial to an int.
            dynamic dataContext = lbitem?.DataContext;

            (dataContext as ITag).serialID = Convert.ToInt32(GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDSerial);

            // A tag ID already present in the tag box of any asset in __OBJECTS_INDIVIDUAL, this
            // one included, is refused with a yellow toast; an empty or null ID skips this check.
            string tid = (dataContext as ITag).tagid;
            if (!string.IsNullOrEmpty(tid)) {
                var b = GM.gm.__OBJECTS_INDIVIDUAL.SelectMany(o => o.TagsBox).Select(o=>o.tagid).Contains(tid);
                if (b) {
                    GM.gm.OnToast(new RFAlert { MessageResource = "C_TAG_IS_ALREADY_AVAILABLE", Color = ColorEnum.Yellow });
                    return;
                }
            }


            // After being added the source item is disabled, so it cannot be moved a second time.
            if (!(lbitem is null)) {
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.AddToTagBox(dataContext as ITag);
                (dataContext as ITag).IsDisabled = true;
            }
        }

        /// <summary>
        /// Both this handler and OneEPC_SEARCH_Click route to the same AddTempTagToTagBox logic.
        /// </summary>
        private void TakeThisTagToTagBox(object sender, RoutedEventArgs e) {
            AddTempTagToTagBox(sender);
        }

        /// <summary>
        /// Leaving without saving puts TempIDInventory back into IDInventory, turning an empty
        /// value into null, then clears the current asset and removes this card from the drawer.
        /// </summary>
        private void GoBackOneObject_Click(object sender, RoutedEventArgs e) {
            if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT.TempIDInventory.Length == 0) {
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory = null;
            } else {
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory = GM.gm.__CURRENT_INDIVIDUAL_OBJECT.TempIDInventory;
            }

            GM.gm.__CURRENT_INDIVIDUAL_OBJECT = null;

            GM.gm.OnRemoveAControlFromDrawer(this);
        }

        /// <summary>
        /// Saving is delegated to the asset's own command; with no asset open nothing happens.
        /// </summary>
        private void SaveOneObject_Click(object sender, RoutedEventArgs e) {
            GM.gm.__CURRENT_INDIVIDUAL_OBJECT?.SaveIndividualObjectCommand.Execute(null);
        }

        /// <summary>
        /// Collects scanner input one key at a time. The timer is stopped before the character is
        /// appended and started after, so it elapses only once 200 ms pass with no new key; a key
        /// that GM.KeyToChar maps to 1046 is not appended.
        /// </summary>
        private void Grid_KeyDown(object sender, KeyEventArgs e) {
            if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT == null) {
                return;
            }

            if (___listen_Keyboard == false) {
                return;
            }

            // Example: the keys of an eight-character code typed within 200 ms of each other build
            // one eight-character string, and processing starts 200 ms after the last of them.
            bTimer.Stop();
            if (GM.KeyToChar(e.Key) != 1046) {
                GM.gm.__SCANNED_JUST_NOW_B += GM.KeyToChar(e.Key);
            }
            bTimer.Start();
        }

        private void TXT_BARCODE_TextChanged(object sender, TextChangedEventArgs e) {

        }

        private void SIMPLE_BAR_OR_EPC_BOX_TextChanged_1(object sender, TextChangedEventArgs e) {

        }
        /// <summary>
        /// Test-only tag source: a fixed "6600" prefix plus the first 20 hex digits of a new GUID
        /// with its hyphens removed, giving a 24-character ID, added as a temporary EPC tag with
        /// RSSI -77.
        /// </summary>
        private void PSEUDO_Click(object sender, RoutedEventArgs e) {
            string bar = "6600" + Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20);
            var io = GM.gm.__CURRENT_INDIVIDUAL_OBJECT;
            io.AddTempTag(new EPCTag { tagid = bar, rssi = -77 });
        }

        /// <summary>
        /// Swaps the button for the comment combo box, which then stays visible.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e) {
            tagComboBox.Visibility = Visibility.Visible;
            buton.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// While the manual barcode box has focus, typed characters must not also land in the
        /// scanner buffer, so capture is switched off until it loses focus.
        /// </summary>
        private void TXT_BARCODE_GotFocus(object sender, RoutedEventArgs e) {
            ___listen_Keyboard = false;
        }
        /// <summary>
        /// Filters the phrase list on each key release: TempPhrases is refilled with every phrase
        /// whose text contains the typed text, ignoring case, and the drop-down opens only when
        /// something matches.
        /// </summary>
        private void TagTextBox_PreviewKeyUp(object sender, KeyEventArgs e) {
            var newOptions = tagComboBox.Text;
            if (newOptions != null) {
                GM.gm.TempPhrases.Clear();
                foreach (var item in GM.gm.__PHRASES.Where(x => x.StandardText.ToLower().Contains(newOptions.ToLower()))) {
                    GM.gm.TempPhrases.Add(item);
                }
                tagComboBox.IsDropDownOpen = GM.gm.TempPhrases.Count > 0;
            }

            // With the drop-down open, the text is cleared and written back and the caret moved
            // past the last character, so further typing continues at the end of what was entered.
            if (tagComboBox.IsDropDownOpen) {
                tagComboBox.Text = "";

                System.Windows.Controls.TextBox textBox =
                    (System.Windows.Controls.TextBox)tagComboBox.Template.FindName("PART_EditableTextBox",
                     tagComboBox);

                tagComboBox.Text = newOptions;
                textBox.CaretIndex = newOptions.Length;
            } else {
                tagComboBox.IsDropDownOpen = false;
            }

            // Enter adds the typed text as a comment, whether or not it matched an existing
            // phrase, and closes the drop-down.
            if (e.Key == Key.Return) {
                AddNewCommentToExistingList(newOptions);
                tagComboBox.IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// Attaches a comment phrase to the asset by appending its ID to CommentsIds as ",ID", so
        /// "3,7" plus phrase 12 becomes "3,7,12". Text is compared with stored phrases ignoring
        /// case; an empty or null text only resets TempPhrases.
        /// </summary>
        private void AddNewCommentToExistingList(string newOptions) {
            if (!string.IsNullOrEmpty(newOptions)) {
                var phrase = GM.gm.__PHRASES.FirstOrDefault(p => p.StandardText.ToLower() == newOptions.ToLower());
                RFPhrase newPhrase = new RFPhrase() { StandardText = newOptions };
                // A text not yet among the phrases is queued in CommentsPhrasesToAdd and saved
                // through the asset, then its ID is read back from __PHRASES by exact text; the
                // same text queued twice only shows a message box.
                if (phrase == null) {
                    if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT.CommentsPhrasesToAdd.Where(p => p.StandardText.ToLower() == newOptions.ToLower()).Any()) {
                        MessageBox.Show("You try to add again");
                    } else {
                        GM.gm.__CURRENT_INDIVIDUAL_OBJECT.CommentsPhrasesToAdd.Add(newPhrase);
                        GM.gm.__CURRENT_INDIVIDUAL_OBJECT.SaveNewPhrases();
                        newPhrase = GM.gm.__PHRASES.FirstOrDefault(x => x.StandardText == newPhrase.StandardText);
                        GM.gm.__CURRENT_INDIVIDUAL_OBJECT.CommentsIds += string.Format(",{0}", newPhrase.ID);
                    }

                } else if (phrase != null) {

                    // For a known phrase, it is refused with a message box when already in
                    // CommentsPhrases, and with a toast when its ID is already in CommentIdsArray;
                    // otherwise its stored ID is appended.
                    if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT.CommentsPhrases.Where(p => p.StandardText.ToLower() == newOptions.ToLower()).Any()) {
                        MessageBox.Show("You try to add again");
                    } else {
                        var tmp = GM.gm.__PHRASES.FirstOrDefault(p => p.StandardText.ToLower() == newOptions.ToLower());
                        var new2Phrase = new RFPhrase() { ID = tmp.ID, StandardText = newOptions };
                        newPhrase = tmp;
                        if (!GM.gm.__CURRENT_INDIVIDUAL_OBJECT.CommentIdsArray.Contains(new2Phrase.ID)) {
                            GM.gm.__CURRENT_INDIVIDUAL_OBJECT.CommentsIds += string.Format(",{0}", newPhrase.ID);
                        } else {
                            GM.gm.OnToast(new RFAlert {
                                Message = "Այսպիսի նշում արդեն կա ցուցակում"
                            });
                        }

                    }
                }

                // The combo box is cleared only for non-empty input; the phrase list is reset
                // afterwards in every case.
                tagComboBox.Text = "";

            }
            GM.gm.TempPhrases = GM.gm.__PHRASES;
        }

        private void TXT_BARCODE_LostFocus(object sender, RoutedEventArgs e) {
            ___listen_Keyboard = true;
        }

        /// <summary>
        /// Enter in the manual barcode box adds the typed text as a manual tag marked as just
        /// taken, with the localized C_MANUAL text as its capture point; other keys and an empty
        /// box do nothing.
        /// </summary>
        private void TXT_BARCODE_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key != Key.Enter) {
                return;
            }

            if (((System.Windows.Controls.TextBox)sender).Text == "") {
                return;
            }

            var mTag = new ManualTag {
                tagid = ((System.Windows.Controls.TextBox)sender).Text,
                JustTaken = true,
                capturepoint_id = TryFindResource("C_MANUAL") as string
            };
            // The tag goes straight into TagsBox, without the tag-count prompt or the cross-asset
            // duplicate check used by AddTempTagToTagBox, and any exception thrown by Add is
            // ignored; the box is cleared in either case.
            try {
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.TagsBox.Add(mTag);
            } catch {
                ;
            }
            ((System.Windows.Controls.TextBox)sender).Text = null;


        }

        /// <summary>
        /// Button counterpart of the Enter key above, reading TXT_BARCODE directly, with the same
        /// manual-tag values and the same ignored exceptions.
        /// </summary>
        private void ADD_TXT_BARCODE(object sender, RoutedEventArgs e) {
            if (TXT_BARCODE.Text == "") {
                return;
            }
            var mTag = new ManualTag {
                tagid = TXT_BARCODE.Text,
                JustTaken = true,
                capturepoint_id = TryFindResource("C_MANUAL") as string
            };
            try {
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.TagsBox.Add(mTag);
            } catch {
                ;
            }
            TXT_BARCODE.Text = null;
        }
        private void SIMPLE_BAR_OR_EPC_BOX_LostFocus(object sender, RoutedEventArgs e) {
        }

        private void SIMPLE_BAR_OR_EPC_BOX_GotFocus(object sender, RoutedEventArgs e) {
        }

        private void AutoGrid_GotFocus(object sender, RoutedEventArgs e) {

        }

        /// <summary>
        /// Stores the entered number as the MinRssi setting and saves the settings at once. A blank
        /// box is skipped; int.TryParse sets the out value to 0 on failure, so text such as "abc"
        /// stores 0 and not the starting 100.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e) {
            if (string.IsNullOrWhiteSpace((sender as TextBox).Text)) {
                return;
            }

            int a = 100;
            int.TryParse((sender as TextBox).Text, out a);

            RFCommon.Properties.Settings.Default.MinRssi = a;
            RFCommon.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// The tag is the item of the DataGridRow holding the clicked button; the asset decides how
        /// it leaves its temporary list.
        /// </summary>
        private void RemoveThisTempTag(object sender, RoutedEventArgs e) {
            var io = GM.gm.__CURRENT_INDIVIDUAL_OBJECT;
            var tag = TetrVisualHelper.FindParent<DataGridRow>(sender as Button).Item as ITag;
            io.RemoveFromTemp(tag);
        }

        /// <summary>
        /// Same lookup as above, removing the tag from the assigned tag box instead of the
        /// temporary list.
        /// </summary>
        private void RemoveThisTagFromAssignedTagsBox(object sender, RoutedEventArgs e) {
            var io = GM.gm.__CURRENT_INDIVIDUAL_OBJECT;
            var tag = TetrVisualHelper.FindParent<DataGridRow>(sender as Button).Item as ITag;
            io.RemoveFromTagsBox(tag);
        }


        /// <summary>
        /// Empties every temporary tag found for this asset at once.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e) {
            GM.gm.__CURRENT_INDIVIDUAL_OBJECT.TempTagsFound.Clear();
        }

        /// <summary>
        /// Any mouse movement over the card clears the status text and sets its colour back to
        /// gray.
        /// </summary>
        private void Grid_MouseMove(object sender, MouseEventArgs e) {
            GM.gm.STATUS_INDIVIDUAL_TEXT = null;
            GM.gm.STATUS_INDIVIDUAL_FOREGROUND = "Gray";
        }

        /// <summary>
        /// Opens a separate zoom window for the clicked image's source at size 600.
        /// </summary>
        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e) {
            TetrWindowZoomImage tetrWindowZoomImage = new TetrWindowZoomImage((((AutoGrid.StackPanel)sender).DataContext as CLASS_IMAGE_EDITABLE).ImageBinSource, 600);
            tetrWindowZoomImage.Show();
        }

        #region CleanFlowDocument, Hide/Unhide related buttons

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e) {
            // A mouse press on the root grid itself (not one bubbling up from the card's controls)
            // clears the current asset, and every binding to it goes empty.
            if (e.OriginalSource != sender) return;
            GM.gm.__CURRENT_INDIVIDUAL_OBJECT = null;
        }


        /// <summary>
        /// Any key previewed by the card starts the timer, even while ___listen_Keyboard is false,
        /// so a buffer already filled can still be processed.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e) {
            bTimer.Start();
        }

        #endregion

        #region When tried to capture through mouse while inside

        /// <summary>
        /// Pointing at the found-tags grid turns scanner capture off so that key presses there are
        /// not taken as scans; leaving the grid turns it back on.
        /// </summary>
        private void DG_TAGS_FOUND_MouseEnter(object sender, MouseEventArgs e) {
            StopLocalTimer();
        }

        private void DG_TAGS_FOUND_MouseLeave(object sender, MouseEventArgs e) {
            StartLocalTimer();
        }

        #endregion

        #region When combo box is focused
        /// <summary>
        /// Typing in the comment combo box must not feed the scanner buffer, so capture is off
        /// while it has focus.
        /// </summary>
        private void ComboBox_GotFocus(object sender, RoutedEventArgs e) {
            StopLocalTimer();
            
        }

        private void ComboBox_LostFocus(object sender, RoutedEventArgs e) {
            StartLocalTimer();
        }
        #endregion

        #region Testing functionality

        /// <summary>
        /// Opens the history card in the drawer on top of this one; the current asset stays set.
        /// </summary>
        private void RFNav_BizHISTORY_Clicked(object sender, RoutedEventArgs e) {
            
            GM.gm.OnPlaceAControlIntoDrawer(new RF_CORE_MANAGEMENT.UI.OneObjectHistory());

        }

        

        #endregion


        #region Change filter settings actions

        /// <summary>
        /// Delegates photo taking to the main window's handler, bound at run time through dynamic.
        /// </summary>
        private void Get_From_WebCamera_Click(object sender, RoutedEventArgs e) {

            
            dynamic mW = Application.Current.MainWindow;
            mW.mTakePhotoButton_Click(null, null);

        }

        /// <summary>
        /// With the camera off this only asks GM to start it. With it on, the current frame is
        /// cloned under a lock on GM.gm._currentFrame, since the camera side uses the same bitmap,
        /// and added as a new unsaved image (ID -1) of the asset; a clone that throws
        /// InvalidOperationException adds nothing.
        /// </summary>
        private void Get_From_WebCamera_NEW_Click(object sender, RoutedEventArgs e) {
            if (GM.gm.__CAMERA_IS_ACTIVE) {
                // When the company requires a wait, the work runs on a thread-pool task: the image
                // is added and the button disabled on the dispatcher, then the progress bar is
                // filled and the button enabled again.
                if (GM.gm.__COMPANYINFO.WaitToTakePicture) {                    
                    ButtonProgressBar.Visibility = Visibility.Visible;
                    ButtonProgressBar.Value = 0;
                    ButtonProgressBar.Visibility = Visibility.Visible;
                    ButtonProgressBar.Value = 0;
                    Task.Run(() => {
                        Bitmap CImage;
                        lock (GM.gm._currentFrame) {
                            try {
                                CImage = GM.gm._currentFrame.Clone() as Bitmap;
                            } catch (InvalidOperationException) {
                                return;
                            }
                        }

                        if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT != null) {
                            if (GM.gm.__COMPANYINFO.WaitToTakePicture) {
                                Dispatcher.Invoke(() => {
                                    TAKE_FOTO_BTN.IsEnabled = false;

                                    GM.gm.__CURRENT_INDIVIDUAL_OBJECT.AllImageClasses.Add(new CLASS_IMAGE_EDITABLE {
                                        ImageBin = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(CImage)),

                                        ID = -1,
                                        SKU = GM.gm.__CURRENT_INDIVIDUAL_OBJECT.ID,
                                        ShowOrdinalNo = true,
                                        ExHeight = 80,
                                        ExWidth = 150,
                                        Date = DateTime.Now,
                                        SizeInPixels = 200,
                                    });
                                });

                            } else {
                                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.AllImageClasses.Add(new CLASS_IMAGE_EDITABLE {
                                    ImageBin = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(CImage)),

                                    ID = -1,
                                    SKU = GM.gm.__CURRENT_INDIVIDUAL_OBJECT.ID,
                                    ShowOrdinalNo = true,
                                    ExHeight = 80,
                                    ExWidth = 150,
                                    Date = DateTime.Now,
                                    SizeInPixels = 200,
                                });
                            }
                            if (GM.gm.__COMPANYINFO.WaitToTakePicture) {


                                // 2000 ms split into 20 ms steps gives 100 steps, each adding
                                // 100.0 / 100 = 1.0 to the bar, so it goes from 0 to 100 over
                                // about two seconds.
                                int durationMilliseconds = 2000; // Total duration in milliseconds
                                int stepMilliseconds = 20; // Milliseconds per step

                                int steps = durationMilliseconds / stepMilliseconds; // Calculate the number of steps

                                double increment = 100.0 / steps; // Calculate the increment for each step

                                for (int i = 0; i < steps; i++) {
                                    Thread.Sleep(stepMilliseconds); // Wait for 20 ms
                                    Dispatcher.Invoke(() => ButtonProgressBar.Value += increment); // Update the ProgressBar value
                                }

                                // After the loop, re-enable the button and hide the progress bar
                                Dispatcher.Invoke(() => {
                                    TAKE_FOTO_BTN.IsEnabled = true;
                                    ButtonProgressBar.Visibility = Visibility.Collapsed;
                                });
                            }
                        }
                    });
                }
                else {
                    // Without the wait the frame is cloned and the image added on the UI thread
                    // through the dispatcher, with no progress bar.
                    Dispatcher.Invoke(() =>
                {
                    Bitmap CImage;
                    lock (GM.gm._currentFrame) {
                        try {
                            CImage = GM.gm._currentFrame.Clone() as Bitmap;
                        } catch (InvalidOperationException) {
                            return;
                        }
                    }

                            if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT != null) {
                                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.AllImageClasses.Add(new CLASS_IMAGE_EDITABLE {
                                    ImageBin = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(CImage)),

                                    ID = -1,
                                    SKU = GM.gm.__CURRENT_INDIVIDUAL_OBJECT.ID,
                                    ShowOrdinalNo = true,
                                    ExHeight = 80,
                                    ExWidth = 150,
                                    Date = DateTime.Now,
                                    SizeInPixels = 200,
                                });
                            }
                });
                }
                
            } else {
                GM.gm.RaiseRunCamera();
            }
        }

        /// <summary>
        /// Loads an image file chosen by the user, converts it to a byte buffer and adds it as a
        /// new unsaved image (ID -1) of the current asset. When conversion throws, it is tried once
        /// more for any file whose name does not contain ".webp"; a failing webp file leaves the
        /// buffer null.
        /// </summary>
        private void Get_From_File_Click(object sender, RoutedEventArgs e) {
            var openFileDlg = new OpenFileDialog {
                Filter = "Image Files|*.jpg;*.png;*.jpeg; *.tif*; *.gif; *.webp;"
            };

            if (openFileDlg.ShowDialog() == false) {
                return;
            }
            var encoder = new PngBitmapEncoder();
            byte[] buffer = null;
            try {
                var test2 = CONVERTER_BITMAP_BYTE.ImageSource_FromFile(openFileDlg.FileName) as BitmapSource;

                buffer = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(test2);
            } catch {
                if (!openFileDlg.FileName.ToLower().Contains(".webp")) {
                    buffer = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(
                       CONVERTER_BITMAP_BYTE.ImageSource_FromFile(openFileDlg.FileName) as BitmapSource);
                }
            }

            var individualObject = GM.gm.__CURRENT_INDIVIDUAL_OBJECT;
            // If the asset's images were never loaded they are fetched here synchronously,
            // blocking on .Result, so the new image joins the full list.
            if(individualObject.AllImageClasses == null) {
                individualObject.AllImageClasses = Fetcher.GetAllImagesOfIndividualObject(GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDSerial, "0", GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory + " " + GM.gm.__CURRENT_INDIVIDUAL_OBJECT.ObjectFamilyName).Result;
            }

            var f = individualObject.AllImageClasses ?? new ObservableCollection<CLASS_IMAGE_EDITABLE>();

            f.Add(new CLASS_IMAGE_EDITABLE {
                ShowOrdinalNo = true,
                ExHeight = 80,
                ExWidth = 150,
                SKU = GM.gm.__CURRENT_INDIVIDUAL_OBJECT.ID,
                ImageBin = buffer,
                ID = -1,
                Date = DateTime.Now,
                SizeInPixels = 200,
            });  
        }

        #endregion

        #region Delete this image callback

        /// <summary>
        /// Deletes one image. A positive ID means it is stored: the row in the main database's
        /// Images table is found through IDRowOriginal of the matching row in the "_IM" database,
        /// so that statement runs before the "_IM" row itself is deleted. Images with ID -1 are
        /// only removed from the list.
        /// </summary>
        private void BizImageEx_BizDeleteClicked(object sender, RoutedEventArgs e) {
            var control = new Control();
            if (sender is RFImageEx s) {
                control = s;
            }
            CLASS_IMAGE_EDITABLE DC_CLASS_IMAGE = control.DataContext as CLASS_IMAGE_EDITABLE;

            if (DC_CLASS_IMAGE.ID > 0) {
                Actions.PopulateNonQuery(string.Format(@"DELETE FROM [{0}].[dbo].[Images] WHERE IDRow=(SELECT IDRowOriginal FROM [{2}_IM].[dbo].[Images] WHERE IDRow={1}); 
                              DELETE FROM [{2}_IM].[dbo].[Images] WHERE IDRow={3};",
                              GM._DB_, DC_CLASS_IMAGE.ID, GM._DB_, DC_CLASS_IMAGE.ID));
            }

            // The image is removed from the ItemsControl that displays it, whatever collection
            // that is, provided it is an ObservableCollection of images.
            var itemsControl = TetrVisualHelper.FindParent<ItemsControl>(control);
            (itemsControl.ItemsSource as ObservableCollection<CLASS_IMAGE_EDITABLE>)?.Remove(DC_CLASS_IMAGE);

            // Inside a tree view item, the item's asset loses one from PhotoCount, and so does the
            // asset with the same IDSerial in __OBJECTS_INDIVIDUAL when it is a different
            // instance, so neither copy is decremented twice.
            if (TetrVisualHelper.FindParent<TreeViewItem>(itemsControl) != null) {
                var treeViewObj = TetrVisualHelper.FindParent<TreeViewItem>(itemsControl).DataContext as IndividualObject;
                treeViewObj.PhotoCount--;
                var param = GM.gm.__OBJECTS_INDIVIDUAL.First(p => p.IDSerial == treeViewObj.IDSerial);
                if (param != treeViewObj) param.PhotoCount--;

            }
            
        }

        #endregion

        #region Search methods

        /// <summary>
        /// Clears the search by nulling the results and leaving an empty set of codes.
        /// </summary>
        private void Button_Clean_Search_Click(object sender, RoutedEventArgs e) {
            GM.gm.one_search_in_objects = null;
            GM.gm.one_search_in_objects_dictionary = new HashSet<string>();
        }

        /// <summary>
        /// Turns the multi-line search box into a set of codes: the text is split on CR-LF with
        /// blank lines dropped, lines failing CheckIfValidCode are dropped, and the rest are
        /// upper-cased into a HashSet, which also drops repeats. Example: "abcd1234", "abcd1234"
        /// and "xx" give the single code "ABCD1234".
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e) {
            Application.Current.Dispatcher.Invoke(new Action(() => {

                var tbx = (sender as TextBox);
                List<string> strings = new List<string>();
                strings = tbx.Text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)?.ToList();
                if (strings != null) {
                    GM.gm.one_search_in_objects_dictionary =
                     new HashSet<string>(strings.Where(o => CheckIfValidCode(o)).Select(o => o.ToUpper()));

                    List<TagAndObjectData> tagsAndObjectData = new List<TagAndObjectData>();

                    // Each code is matched with the first asset whose tag box holds exactly that
                    // tag ID; NotBusy is true when such an asset exists, and the asset's inventory
                    // ID and family name are copied when found.
                    foreach (var t in GM.gm.one_search_in_objects_dictionary) {
                        var findings = GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.TagsBox.Where(x => x.tagid == t).Count() > 0).FirstOrDefault();
                        tagsAndObjectData.Add(new TagAndObjectData() {
                            TagString = t,
                            NotBusy = findings != null,
                            InventoryID = findings?.IDInventory,
                            ObjectName = findings?.ObjectFamilyName,
                        });
                    }
                }

                return;
            }));
        }

        /// <summary>
        /// Accepts a code only when it is not blank and is exactly 8, 13, 24 or 28 characters long;
        /// "ABC" with length 3 is rejected.
        /// </summary>
        private bool CheckIfValidCode(string code) {
            if (string.IsNullOrWhiteSpace(code) || string.IsNullOrEmpty(code)) {
                return false;
            }

            int length = code.Length;

            if(length == 24 || length == 8 || length == 13 || length == 28) {
                return true;
            }

            return false;
        }

        #endregion


        private void OneEPC_SEARCH_Click(object sender, RoutedEventArgs e) {
            AddTempTagToTagBox(sender);
        }

        /// <summary>
        /// The card is removed only when the delete command has cleared the current asset; while
        /// the asset is still set the card stays open.
        /// </summary>
        private void RFNav_BizDELETE_Clicked(object sender, RoutedEventArgs e) {
            GM.gm.__CURRENT_INDIVIDUAL_OBJECT?.DeleteIndividualObjectCommand.Execute(null);
            if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT == null) GM.gm.OnRemoveAControlFromDrawer(this);
        }

        /// <summary>
        /// Starts a new, empty zone record and opens its card in the drawer over this one.
        /// </summary>
        private void CBX_ASSIGN_ZONE_myADDButtonClick(object sender, RoutedEventArgs e) {

            GM.gm.__CURRENT_ZONE = new Zone();

            GM.gm.OnPlaceAControlIntoDrawer(new RF_CORE_MANAGEMENT.UI.CardZone());

        }

        /// <summary>
        /// Starts a new, empty responsible-person record and opens its card in the drawer.
        /// </summary>
        private void CBX_ASSIGN_RESP_myADDButtonClick(object sender, RoutedEventArgs e) {

            GM.gm.__CURRENT_RESPONSIBLE = new Responsible();

            GM.gm.OnPlaceAControlIntoDrawer(new RF_CORE_MANAGEMENT.UI.CardResponsible());
        }

        private void OpenFindObjCard(object sender, RoutedEventArgs e) {

            GM.gm.OnPlaceAControlIntoDrawer(new RF_CORE_MANAGEMENT.UI.CardFindObject());
        }



        /// <summary>
        /// Prints the barcode for the current asset; the print button is hidden on load when the
        /// asset has no tags.
        /// </summary>
        private void PrintBarcode_Click(object sender, RoutedEventArgs e) {

           PrintDocuments.PrintBarCode(GM.gm.__CURRENT_INDIVIDUAL_OBJECT);
        }

        /// <summary>
        /// The button's Tag holds the phrase ID to drop. Except works as a set operation, so
        /// repeated IDs are also merged: "3,7,3,12" without 7 becomes "3,12".
        /// </summary>
        private void RemovePhrase(object sender, RoutedEventArgs e) {
            string value = (sender as System.Windows.Controls.Button).Tag.ToString();
            var items = GM.gm.__CURRENT_INDIVIDUAL_OBJECT.CommentIdsArray.Select(x => x);
            items = items.Except(new int[] { Convert.ToInt32(value) }).ToArray();
            GM.gm.__CURRENT_INDIVIDUAL_OBJECT.CommentsIds = String.Join(",", items);
        }

        /// <summary>
        /// Sets GM's three controller values to 3, 1 and 3, clears the current asset and closes
        /// this card.
        /// </summary>
        private void OpenRemark_Click(object sender, RoutedEventArgs e) {
            GM.gm.TBControler = 3;
            GM.gm.OBControler = 1;

            GM.gm.OBCControler = 3;
            GM.gm.__CURRENT_INDIVIDUAL_OBJECT = null;


            GM.gm.OnRemoveAControlFromDrawer(this);
        }

        /// <summary>
        /// Adds the phrase text stored in the clicked button's Tag through the same path as typing
        /// it; a missing or blank Tag is ignored.
        /// </summary>
        private void AddThisComment_Click(object sender, RoutedEventArgs e) {
            string strip = (sender as Button).Tag?.ToString();
            if (string.IsNullOrWhiteSpace(strip)) {
                return;
            }
            AddNewCommentToExistingList(strip);
        }
    }
}
