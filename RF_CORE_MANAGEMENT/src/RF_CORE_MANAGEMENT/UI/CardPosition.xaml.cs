/*
 * Provides a WPF card for editing the single position held in gm.__CURRENT_POSITION, working
 * mostly through the shared gm state. On load it snapshots the position and removes the position's
 * collected child IDs from gm.__POSITIONSFilter. Saving checks that the name is not empty and not
 * already taken, ignoring case. It then diffs the position against the snapshot and runs an INSERT
 * when ID is 0 or an UPDATE otherwise. After a successful write it logs the differences, refreshes
 * the shared lists and trees, and re-snapshots. Deleting is refused while another position names
 * this one as IDParent.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using RFCommon;
using static RFCommon.GM;
using TetrFramework;
using Application = System.Windows.Application;
using Colors = System.Windows.Media.Colors;
using UserControl = System.Windows.Controls.UserControl;

// ReSharper disable once CheckNamespace
namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Interaction logic for CardPosition.xaml
    /// </summary>
    public partial class CardPosition : UserControl, IComponentConnector
    {
        /// <summary>
        /// Deep copy of the position taken on load and again after each successful save;
        /// SavePosition_Click diffs the live position against it.
        /// </summary>
        private Object originalInstance;
        /// <summary>
        /// Maps a property name to its snapshot and edited values; filled just before the insert or
        /// update and passed to SaveLog.
        /// </summary>
        public System.Collections.Generic.Dictionary<String, (object OriginalValue, object EditValue)> mObjectDifferences;

        public System.Collections.Generic.Dictionary<String, (object OriginalValue, object EditValue)> ObjectDifferences
        {
            get => mObjectDifferences;
            set => mObjectDifferences = value;
        }

        #region Properties

        /// <summary>
        /// Nullable int with a default of null; a change runs OnFirstPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty IDPositionProperty = DependencyProperty.Register(nameof(Position_ID), typeof(int?), typeof(CardPosition), new FrameworkPropertyMetadata(null, OnFirstPropertyChanged));

        public int? Position_ID
        {
            get => (int?)GetValue(IDPositionProperty);
            set => SetValue(IDPositionProperty, value);
        }

        static void OnFirstPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // A null new value is skipped before the cast to int.
            if (e.NewValue != null)
            {
                var PositionID = (int)e.NewValue;
                
            }
        }

        /// <summary>
        /// Defaults to Visible, so the delete control shows unless a binding sets otherwise.
        /// </summary>
        public static readonly DependencyProperty DeleteIsVisibleProperty = DependencyProperty.Register(nameof(DeleteIsVisible), typeof(Visibility), typeof(CardPosition), new FrameworkPropertyMetadata(Visibility.Visible));

        public Visibility DeleteIsVisible
        {
            get => (Visibility)GetValue(DeleteIsVisibleProperty);
            set => SetValue(DeleteIsVisibleProperty, value);
        }

        #endregion
        /// <summary>
        /// The point (0,0) marks that no reference point has been recorded yet.
        /// </summary>
        private Point initalPlace = new Point(0, 0);
        /// <summary>
        /// Loaded is hooked before InitializeComponent. The filter list is rebuilt from
        /// __POSITIONSTemp, or set to null when __POSITIONSTemp is null.
        /// </summary>
        public CardPosition()
        {
            Loaded += OnLoad;
            gm.__POSITIONSFilter = gm.__POSITIONSTemp?.ToObservableCollection();
            InitializeComponent();
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // A new collection is assigned so that IDs from an earlier card do not remain before
            // Filter_All_Children fills it.
            gm.All_Position_Children_ID = new ObservableCollection<int>();
            // The snapshot is taken before any edits, so the first save reports every change made
            // since the card opened.
            originalInstance = ClassComparer.DeepCopyReflection(gm.__CURRENT_POSITION);
            gm.Filter_All_Children(gm.__CURRENT_POSITION, gm.All_Position_Children_ID);
            foreach (var i in gm.All_Position_Children_ID)
            {
                // When no filter entry has the ID, FirstOrDefault yields null and no entry is
                // removed.
                gm.__POSITIONSFilter.Remove(gm.__POSITIONSFilter.FirstOrDefault(p => p.ID == i));
            }
           

        }

        private void UserControl_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The first move stores a reference point. Later moves clear the status once the
            // summed X and Y distance passes 150. For example, from (100,100) to (200,160) gives
            // 100+60=160, which clears it. The reference point is never reset, so it stays on the
            // first move.
            Point point = e.GetPosition(Application.Current.MainWindow);
            if ((initalPlace.X == 0) && (initalPlace.Y == 0))
            {
                initalPlace = point;
            }
            else
            {
                if ((Math.Abs(point.X - initalPlace.X) + Math.Abs(point.Y - initalPlace.Y)) > 150)
                {
                    StatusZone.Text = null;
                }
            }
        }


        /// <summary>
        /// Leaving the card clears any saved or not-saved message.
        /// </summary>
        private void UserControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            StatusZone.Text = null;
        }

        private void UserControl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            StatusZone.Text = null;
        }

        private void NAV_BizDELETE_Clicked(object sender, RoutedEventArgs e)
        {
            // The delete is blocked while any position in __POSITIONS has this ID as its parent.
            if (gm.__POSITIONS.FirstOrDefault(o => o.IDParent == gm.__CURRENT_POSITION.ID) != null)
            {
                gm.OnToast(new RFAlert { MessageResource = "C_THIS_POSITION_HAS_CHILDREN", Color = ColorEnum.Error });
                return;
            }
            // On a successful delete the position is dropped from __POSITIONS, the current
            // position is cleared, the card is removed from the drawer, and the parent list and
            // trees are refreshed.
            if (Actions.PopulateNonQuery($"DELETE [{GM._DB_}].[dbo].[Positions] WHERE ID={gm.__CURRENT_POSITION.ID}"))
            {
                var item = gm.__POSITIONS.FirstOrDefault(o => o.ID == gm.__CURRENT_POSITION.ID);
                if (item != null) gm.__POSITIONS.Remove(item);
                gm.__CURRENT_POSITION = null;
                gm.OnRemoveAControlFromDrawer(this);

                MessageBox.Show("Deleted");
                gm.RaisePropertyChanged("__POSITIONS_UPPER");
                gm.OnRefreshRefreshTrees();
            }
            else
                MessageBox.Show("Somethjing gone wrong. Didn't deleted.");
        }

        private void NAV_BizCLEAN_Clicked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Leaves without saving: the current position is cleared and the card is removed from the
        /// drawer.
        /// </summary>
        private void GoBackPosition_Click(object sender, RoutedEventArgs e)
        {
            gm.__CURRENT_POSITION = null;
            gm.OnRemoveAControlFromDrawer(this);
        }

        private async void SavePosition_Click(object sender, RoutedEventArgs e)
        {

            // An empty or null name stops the save before anything is diffed or written.
            if (String.IsNullOrEmpty(gm.__CURRENT_POSITION.PositionName))
            {
                StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                StatusZone.Text = TryFindResource("C_NOT_SAVED") as string;
                StatusZone.Visibility = Visibility.Visible;
                gm.OnToast(new RFAlert { MessageResource = "C_NAME_CANNOT_BE_EMPTY", Color = ColorEnum.Vital });
                return;
            }

            // The diff is taken once before the branch, so both the insert log and the update log
            // carry it.
            ObjectDifferences = ClassComparer.GetDifferenceOfClassInstances(originalInstance, gm.__CURRENT_POSITION);

            // An ID of 0 marks a position that has no database row yet.
            if (gm.__CURRENT_POSITION.ID == 0)
            {
                // The duplicate check is case-insensitive, so "Manager" blocks "manager".
                if (gm.__POSITIONS.FirstOrDefault(o => o.PositionName.ToLower() == gm.__CURRENT_POSITION.PositionName?.ToLower()) == null)
                {
                    // Single quotes in the name are doubled, and a null IDParent is written as
                    // NULL. The transaction returns the new identity as an int scalar.
                    string query = $@"BEGIN TRAN POS
                        INSERT INTO [{GM.DBSettings.DB}].[dbo].[Positions] (PositionName,IDParent) 
                            VALUES  (N'{gm.__CURRENT_POSITION.PositionName.Replace("'", "''")}',{gm.__CURRENT_POSITION.IDParent?.ToString() ?? "NULL"}); 
                        SELECT CAST(SCOPE_IDENTITY() AS INT);   
                     COMMIT TRAN POS";

                    // A null scalar becomes "-1", which is treated as a failed insert.
                    var newId = Convert.ToInt32(Actions.PopulateSCALAR(query)?.ToString() ?? "-1");
                    if (newId == -1)
                    {
                        StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                        StatusZone.Text = TryFindResource("C_NOT_SAVED") as string;
                        gm.OnToast(new RFAlert { MessageResource = "C_NOT_SAVED", Color = ColorEnum.Error });
                        return;
                    }
                    gm.__CURRENT_POSITION.ID = newId;
                    StatusZone.Foreground = new SolidColorBrush(Colors.LimeGreen);
                    StatusZone.Text = TryFindResource("C_SAVED") as string;

                    // __POSITIONS receives a separate object made by an XML round trip, while the
                    // filter list receives the live current object.
                    gm.__POSITIONS.Add((gm.__CURRENT_POSITION.XmlSerializeToString()).XmlDeserializeFromString<Positions>());
                    gm.__POSITIONSFilter.Add(gm.__CURRENT_POSITION);
                    await TetrServerActions.SaveLog(gm.__CURRENT_POSITION.GetType(), gm.__CURRENT_POSITION.ID
                        , gm.__CURRENT_USER.ID, OperationNature.New, TetrDocTypes.DC_Positions, GM._DB_, ObjectDifferences);
                    gm.OnToast(new RFAlert { MessageResource = "C_SAVED", Color = ColorEnum.Saved });

                    gm.RaisePropertyChanged("__POSITIONS_UPPER");
                    // The filter is replaced by __POSITIONS_UPPER, and then change notification is
                    // raised for it.
                    gm.__POSITIONSFilter = gm.__POSITIONS_UPPER;
                    gm.RaisePropertyChanged("__POSITIONSFilter");
                    gm.OnRefreshRefreshTrees();
                    // The snapshot is refreshed so that the next save diffs only against the saved
                    // state.
                    originalInstance = ClassComparer.DeepCopyReflection(gm.__CURRENT_POSITION);
                }
                else
                {
                    StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                    StatusZone.Text = TryFindResource("C_NOT_SAVED") as string;
                    gm.OnToast(new RFAlert { MessageResource = "C_PASHTONY_ARDEN_KA", Color = ColorEnum.Error });
                }
            }
            else
            {

                // The record itself is excluded, so saving without renaming passes the check.
                if (gm.__POSITIONS.FirstOrDefault(o => o.PositionName.ToLower() == gm.__CURRENT_POSITION.PositionName?.ToLower() && !(o.ID == gm.__CURRENT_POSITION.ID)) == null)
                {
                    // The placeholders are: {0} database, {1} escaped name, {2} parent ID or NULL,
                    // and {3} position ID.
                    string sqlCommand = @"UPDATE [{0}].[dbo].[Positions]  
                          SET PositionName=N'{1}',IDParent={2}
                              WHERE ID={3}";

                    sqlCommand = string.Format(sqlCommand, GM.DBSettings.DB
                        , gm.__CURRENT_POSITION.PositionName.Replace("'", "''"), gm.__CURRENT_POSITION.IDParent?.ToString() ?? "NULL", gm.__CURRENT_POSITION.ID);

                    // The log is written only after the update reports success, as in the insert
                    // path.
                    if (Actions.PopulateNonQuery(sqlCommand))
                    {
                        await TetrServerActions.SaveLog(gm.__CURRENT_POSITION.GetType(), gm.__CURRENT_POSITION.ID
                            , gm.__CURRENT_USER.ID, OperationNature.Revision, TetrDocTypes.DC_Positions, GM._DB_, ObjectDifferences);
                        StatusZone.Foreground = new SolidColorBrush(Colors.LimeGreen);
                        StatusZone.Text = TryFindResource("C_SAVED") as string;

                        gm.OnToast(new RFAlert { MessageResource = "C_SAVED", Color = ColorEnum.Saved });
                        StatusZone.Visibility = Visibility.Visible;
                        gm.RaisePropertyChanged("__POSITIONS_UPPER");
                        gm.RaisePropertyChanged("__POSITIONSFilter");
                        gm.OnRefreshRefreshTrees();
                        originalInstance = ClassComparer.DeepCopyReflection(gm.__CURRENT_POSITION);
                    }
                    else
                    {
                        StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                        StatusZone.Text = TryFindResource("C_NOT_SAVED") as string;
                        gm.OnToast(new RFAlert { MessageResource = "C_NOT_SAVED", Color = ColorEnum.Error });
                        StatusZone.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // Another position already uses this name, ignoring case.
                    StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                    StatusZone.Text = TryFindResource("C_NOT_SAVED") as string;
                    StatusZone.Visibility = Visibility.Visible;
                    gm.OnToast(new RFAlert { MessageResource = "C_PASHTONY_ARDEN_KA", Color = ColorEnum.Error });
                }

            }
        }
    }
}
