/*
 * Edits, creates and deletes one status record held in RFCommon.GM.gm.__CURRENT_STATUS, writing it
 * to the Statuses table with SQL built by string formatting. When the control loads it takes a
 * deep copy of the status. Save compares that copy with the live object, passes the property
 * differences to TetrServerActions.SaveLog, and then takes a fresh copy so the next save is
 * measured from the saved state. Save and delete both turn away IDs of 10 or less, and after an
 * insert or delete the shared __INVENTORY_STATUSES list is reloaded through Fetcher.GetStatuses.
 * StatusZone shows the save result and is cleared when the pointer leaves, clicks or moves far.
 */
using RFCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TetrFramework;

namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Interaction logic for CardStatus.xaml
    /// </summary>
    public partial class CardStatus : UserControl
    {
        /// <summary>
        /// Maps each property name to its value before and after the edit, as produced by
        /// ClassComparer in Save_Click and then handed to the log entry.
        /// </summary>
        public Dictionary<string, (object propertyValueFrom, object propertyValueTo)> mObjectDifferences;
        public Dictionary<string, (object propertyValueFrom, object propertyValueTo)> ObjectDifferences
        {
            get { return mObjectDifferences; }
            set { mObjectDifferences = value; }
        }
        /// <summary>
        /// Deep copy of the current status, taken at load and after each successful save;
        /// Save_Click diffs against it, so the logged changes cover only edits since the last save.
        /// </summary>
        private object originalInstance;
        public static readonly DependencyProperty IDCardStatusProperty = DependencyProperty.Register("CardStatus_ID", typeof(int?), typeof(CardStatus), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnFirstPropertyChanged)));

        /// <summary>
        /// Hooks Loaded so the baseline copy is taken once the control is loaded rather than at
        /// construction.
        /// </summary>
        public CardStatus()
        {
            InitializeComponent();
            Loaded += OnLoad;
        }
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // __CURRENT_STATUS must be set before the control loads, because this copy is the
            // baseline for the differences computed in Save_Click.
            originalInstance = ClassComparer.DeepCopyReflection(RFCommon.GM.gm.__CURRENT_STATUS);
        }
        
        public int? Status_ID
        {
            get { return (int?)GetValue(IDCardStatusProperty); }
            set { SetValue(IDCardStatusProperty, value); }
        }

        /// <summary>
        /// Returns at once when the value is cleared to null; any other value is unboxed as int.
        /// </summary>
        private static void OnFirstPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
                return;
            int lll = (int)e.NewValue;
        }

        public Visibility DeleteIsVisible
        {
            get { return (Visibility)GetValue(DeleteIsVisibleProperty); }
            set { SetValue(DeleteIsVisibleProperty, value); }
        }
        /// <summary>
        /// Defaults to Visibility.Visible when no value is set.
        /// </summary>
        public static readonly DependencyProperty DeleteIsVisibleProperty = DependencyProperty.Register("DeleteIsVisible", typeof(Visibility), typeof(CardStatus), new FrameworkPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Pointer position relative to the main window where tracking began; (0,0) doubles as the
        /// not-yet-recorded marker, so a first reading exactly at the origin is recorded again on
        /// the next move.
        /// </summary>
        private System.Windows.Point initalPlace = new System.Windows.Point() { X = 0, Y = 0 };
        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point currentPlace = e.GetPosition(Application.Current.MainWindow);
            if (initalPlace.X == 0 && initalPlace.Y == 0)
            {
                initalPlace = currentPlace;
            }
            else
            {
                // Manhattan distance from the first recorded point. Starting at (100,100), a move
                // to (200,160) gives 100 + 60 = 160, which is above 150, so the text is cleared.
                // The start point is not reset afterwards, so every later move that far away
                // clears it again.
                if (Math.Abs(currentPlace.X - initalPlace.X) + Math.Abs(currentPlace.Y - initalPlace.Y) > 150)
                    this.StatusZone.Text = null;
            }
        }
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving or pressing on the control also clears the save message in StatusZone.
            this.StatusZone.Text = null;
        }
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.StatusZone.Text = null;
        }
        

        private void NAV_BizDELETE_Clicked(object sender, RoutedEventArgs e)
        {
            // Statuses with ID 10 or below are refused with an orange toast and never reach the
            // DELETE.
            if (RFCommon.GM.gm.__CURRENT_STATUS.ID <= 10)
            {
                RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_STATUSY_CHI_KARELI_POXEL", Color = TetrFramework.ColorEnum.Orange });
                return;
            }
            // The boolean result of PopulateNonQuery picks the branch; on false, no local state
            // changes.
            if (Actions.PopulateNonQuery(String.Format(@"DELETE [{0}].[dbo].[Statuses] WHERE ID={1}", GM._DB_, RFCommon.GM.gm.__CURRENT_STATUS.ID)))
            {
                // Removes the entry from the local list first, then drops the current status and
                // this control from the drawer, and finally replaces the list with a fresh fetch
                // that blocks on Result until it completes.
                var removable = RFCommon.GM.gm.__INVENTORY_STATUSES.FirstOrDefault(o => o.ID == RFCommon.GM.gm.__CURRENT_STATUS.ID);
                if (removable != null)
                {
                    RFCommon.GM.gm.__INVENTORY_STATUSES.Remove(removable);
                }

                RFCommon.GM.gm.__CURRENT_STATUS = null;
                RFCommon.GM.gm.OnRemoveAControlFromDrawer(this);
                RFCommon.GM.gm.__INVENTORY_STATUSES = Fetcher.GetStatuses().Result;

                MessageBox.Show("Deleted");
            }
            else
            {
                MessageBox.Show("Somethjing gone wrong. Didn't deleted.");
            }
        }

        private void NAV_BizCLEAN_Clicked(object sender, RoutedEventArgs e)
        {
        }

        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            // Leaves without saving: the current status reference is cleared and the control is
            // removed, so edits not yet saved are not written.
            RFCommon.GM.gm.__CURRENT_STATUS = null;
            RFCommon.GM.gm.OnRemoveAControlFromDrawer(this);
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside the N'...' literals of the Save
        /// queries, e.g. it's becomes it''s; null stays null, and string.Format renders it as
        /// empty.
        /// </summary>
        private static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        private async void Save_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order: ID 10 or below, empty name, then duplicate name. The first
            // failure shows the not-saved text in red, raises a toast and returns. A new status
            // has a null ID, and null <= 10 is false, so it passes this first check.
            if (RFCommon.GM.gm.__CURRENT_STATUS.ID <= 10)
            {
                this.StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                StatusZone.Text = TryFindResource("C_NOT_SAVED") as string;
                StatusZone.Visibility = Visibility.Visible;
                RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_STATUSY_CHI_KARELI_POXEL", Color = TetrFramework.ColorEnum.Orange });
                return;
            }
            if (string.IsNullOrEmpty(RFCommon.GM.gm.__CURRENT_STATUS.StatusName))
            {
                this.StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                StatusZone.Text = TryFindResource("C_NOT_SAVED") as string;
                StatusZone.Visibility = Visibility.Visible;
                RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_NAME_CANNOT_BE_EMPTY", Color = TetrFramework.ColorEnum.Orange });
                return;
            }
            // Case-insensitive name clash with any other status. The ID test excludes the record
            // itself, so renaming Lost to lost on the same record passes, while a new status named
            // LOST beside an existing Lost is rejected.
            if (RFCommon.GM.gm.__INVENTORY_STATUSES.FirstOrDefault(o => o.StatusName.ToLower() == RFCommon.GM.gm.__CURRENT_STATUS.StatusName.ToLower() && o.ID != RFCommon.GM.gm.__CURRENT_STATUS.ID) != null)
            {
                this.StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                StatusZone.Text = TryFindResource("C_NOT_SAVED") as string;
                StatusZone.Visibility = Visibility.Visible;
                RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_STATUS_ARDEN_KA", Color = TetrFramework.ColorEnum.Orange });
                return;
            }
            // Computed before either branch so the edit and insert paths log the same set of
            // changes.
            ObjectDifferences = TetrFramework.ClassComparer.GetDifferenceOfClassInstances<object>(originalInstance, RFCommon.GM.gm.__CURRENT_STATUS);
            // A non-null ID means the row exists and is updated; a null ID means an insert. Both
            // queries always write NeedComment and NeedResponsible as 1 and IsStandard as 0.
            // IsConsideredFound becomes 1 only when it is true, so false and null both give 0.
            if (RFCommon.GM.gm.__CURRENT_STATUS.ID != null)
            {
                // edit
                if (Actions.PopulateNonQuery(string.Format(@"UPDATE [{0}].[dbo].[Statuses]
                        SET [NeedComment] = {1}
                        ,NeedResponsible = {2}
                        ,StatusName = N'{3}'
                        ,StatusNameXML = N'{4}'
                        ,IsStandard = {5}
                        ,Color = N'{6}'
                        ,IsConsideredFound = {7}
                        WHERE ID = {8}"
                , GM._DB_
                , 1
                , 1
                , SqlText(RFCommon.GM.gm.__CURRENT_STATUS.StatusName)
                , SqlText(RFCommon.GM.gm.__CURRENT_STATUS.StatusNameXML.Tetr_LangXMLlistToStringApp())
                , 0
                , SqlText(RFCommon.GM.gm.__CURRENT_STATUS.Color)
                , RFCommon.GM.gm.__CURRENT_STATUS.IsConsideredFound == true ? 1 : 0
                , RFCommon.GM.gm.__CURRENT_STATUS.ID
                )))
                {
                    // Logged as an Edit with the current user ID and the differences; only after
                    // the log call finishes is the baseline copy refreshed.
                    await TetrFramework.TetrServerActions.SaveLog(RFCommon.GM.gm.__CURRENT_STATUS.GetType(), Convert.ToInt32(RFCommon.GM.gm.__CURRENT_STATUS.ID), RFCommon.GM.gm.__CURRENT_USER.ID, TetrFramework.OperationNature.Edit, TetrFramework.TetrDocTypes.Status, GM._DB_, ObjectDifferences);
                    this.StatusZone.Foreground = new SolidColorBrush(Colors.LimeGreen);
                    StatusZone.Text = TryFindResource("C_SAVED") as string;
                    RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_SAVED", Color = TetrFramework.ColorEnum.Green });
                    StatusZone.Visibility = Visibility.Visible;
                    originalInstance = ClassComparer.DeepCopyReflection(RFCommon.GM.gm.__CURRENT_STATUS);
                }
                else
                {
                    this.StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                    StatusZone.Text = TryFindResource("C_NOT_SAVED") as string;
                    RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_NOT_SAVED", Color = TetrFramework.ColorEnum.Red });
                    StatusZone.Visibility = Visibility.Visible;
                    // Breaks into an attached debugger on failure; without one, only the red
                    // message and the toast appear.
                    if (Debugger.IsAttached) Debugger.Break();
                }
            }
            else
            {
                // A status saved without a color gets a default color string, which is also kept
                // on the object itself.
                if (RFCommon.GM.gm.__CURRENT_STATUS.Color == null)
                    RFCommon.GM.gm.__CURRENT_STATUS.Color = "#D3D3D3";

                // The batch inserts the row and returns the new identity through SCOPE_IDENTITY in
                // the same call, so the ID read back belongs to this insert.
                string SQL_ = String.Format(@"INSERT INTO [{0}].[dbo].[Statuses]
                           (
                          [NeedComment]
                          ,[NeedResponsible]
                          ,[StatusName]
                          ,[StatusNameXML]
                          ,[IsStandard]
                          ,[Color]
                          ,[IsConsideredFound]
                        )
                        VALUES 
                           (
                           {1}
                           ,{2}
                           ,N'{3}'
                           ,N'{4}'
                           ,{5}
                           ,N'{6}'
                           ,{7}
                           );
                        SELECT CAST(SCOPE_IDENTITY() AS INT);"
                    , GM._DB_
                    , 1
                    , 1
                    , SqlText(RFCommon.GM.gm.__CURRENT_STATUS.StatusName)
                    , SqlText(RFCommon.GM.gm.__CURRENT_STATUS.StatusNameXML.Tetr_LangXMLlistToStringApp())
                    , 0
                    , SqlText(RFCommon.GM.gm.__CURRENT_STATUS.Color)
                    , RFCommon.GM.gm.__CURRENT_STATUS.IsConsideredFound == true ? 1 : 0
                    , GM._DB_);
                // A null scalar becomes "0", giving ID 0, which the check below treats as failure;
                // otherwise the returned text is converted with Convert.ToByte.
                RFCommon.GM.gm.__CURRENT_STATUS.ID = Convert.ToByte(Actions.PopulateSCALAR(SQL_)?.ToString() ?? "0");
                if (RFCommon.GM.gm.__CURRENT_STATUS.ID > 0)
                {
                    await TetrFramework.TetrServerActions.SaveLog(RFCommon.GM.gm.__CURRENT_STATUS.GetType(), Convert.ToInt32(RFCommon.GM.gm.__CURRENT_STATUS.ID), RFCommon.GM.gm.__CURRENT_USER.ID, TetrFramework.OperationNature.New, TetrFramework.TetrDocTypes.Status, GM._DB_, ObjectDifferences);
                    RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_SAVED", Color = TetrFramework.ColorEnum.Green });
                    // Reloads the shared list so it includes the new row; the baseline is then
                    // copied with the new ID already set.
                    RFCommon.GM.gm.__INVENTORY_STATUSES = Fetcher.GetStatuses().Result;
                    originalInstance = ClassComparer.DeepCopyReflection(RFCommon.GM.gm.__CURRENT_STATUS);
                }
                else
                {
                    RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_NOT_SAVED", Color = TetrFramework.ColorEnum.Red });
                    if (Debugger.IsAttached) Debugger.Break();
                }
            }
        }

        private void MENU_APP_LANGUAGES_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection that is not a CultureInfo gives null and is ignored; otherwise the
            // chosen culture becomes App.Language.
            CultureInfo cultureInfo = (sender as ComboBox).SelectedItem as CultureInfo;
            if (cultureInfo != null)
            {
                CultureInfo cultureInfo2 = cultureInfo as CultureInfo;
                if (cultureInfo2 != null)
                {
                    App.Language = cultureInfo2;
                    bool isArmenian = cultureInfo2.TwoLetterISOLanguageName.ToUpper() == "HY";
                }
            }
        }
        string selectedColor;
        private void colorComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
