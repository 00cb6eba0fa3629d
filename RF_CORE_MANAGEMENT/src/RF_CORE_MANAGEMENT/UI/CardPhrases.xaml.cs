/*
 * An editing card for one phrase record, working on the object in GM.gm.__CURRENT_PHRASE, which
 * must already be set when the card is constructed. The Phrases table is changed in three ways: an
 * insert or update on save, a row delete, or clearing only the thumbnail image. After a delete,
 * back action or image delete, the card closes through GM.gm.OnRemoveAControlFromDrawer. On
 * Loaded, and after each successful save, a deep copy of the phrase is kept as originalInstance;
 * each save compares it with the edited phrase and hands the differences to
 * TetrServerActions.SaveLog. Saving stops on an empty StandardText or a StandardText already used
 * by another phrase (case-insensitive). The status line is cleared when the mouse travels far,
 * leaves the card or is pressed.
 */
using MaterialDesignThemes.Wpf;

using RFCommon;

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using TetrFramework;

namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Interaction logic for CardPhrases.xaml
    /// </summary>
    public partial class CardPhrases : UserControl
    {
        /// <summary>
        /// Snapshot of the phrase at the last known saved state, taken on Loaded and after each
        /// successful insert or update; it is the baseline for the next difference check.
        /// </summary>
        private object originalInstance;
        /// <summary>
        /// Set on every save attempt that passes the empty-text check, before any database write,
        /// so it can hold differences for a save that later fails.
        /// </summary>
        public Dictionary<string, (object A_x, object B_x)> mObjectDifferences;
        public Dictionary<string, (object A_x, object B_x)> ObjectDifferences
        {
            get
            {
                return mObjectDifferences;
            }
            set
            {
                mObjectDifferences = value;
            }
        }
        #region SOME REFERENCE PROPERTY

        /// <summary>
        /// Starts as null and is set to the new database ID after a successful insert.
        /// </summary>
        public int? Phrases_ID
        {
            get { return (int?)GetValue(IDPhrasesProperty); }
            set { SetValue(IDPhrasesProperty, value); }
        }

        public static readonly DependencyProperty IDPhrasesProperty =
            DependencyProperty.Register("Phrases_ID", typeof(int?), typeof(CardPhrases), new FrameworkPropertyMetadata(null, OnFirstPropertyChanged));

        private static void OnFirstPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }
            int? newName = (int?)e.NewValue;
        }
        /// <summary>
        /// Defaults to Visible, so the delete action shows unless a binding or caller sets it
        /// otherwise.
        /// </summary>
        public Visibility DeleteIsVisible
        {
            get { return (Visibility)GetValue(DeleteIsVisibleProperty); }
            set { SetValue(DeleteIsVisibleProperty, value); }
        }

        public static readonly DependencyProperty DeleteIsVisibleProperty =
            DependencyProperty.Register("DeleteIsVisible", typeof(Visibility), typeof(CardPhrases), new FrameworkPropertyMetadata(Visibility.Visible));
        #endregion

        /// <summary>
        /// Doubles each single quote so the text can sit inside an N'...' literal, e.g. O'Brien
        /// becomes O''Brien; a null input returns null, which interpolation writes as empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// (0,0) means no start point has been recorded yet; the first mouse move stores one, and
        /// it is never reset afterwards.
        /// </summary>
        Point initalPlace = new Point() { X = 0, Y = 0 };
        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            Point currentPosition = e.GetPosition(Application.Current.MainWindow);
            if (initalPlace.X == 0 && initalPlace.Y == 0)
            {
                initalPlace = currentPosition;
                return;
            }

            // Uses the sum of horizontal and vertical travel from the start point, e.g. (100,100)
            // to (200,160) gives 100+60=160, which is over 150 and clears the status text.
            if (Math.Abs(currentPosition.X - initalPlace.X) + Math.Abs(currentPosition.Y - initalPlace.Y) > 150)
            {
                StatusZone.Text = null;
            }
        }

        /// <summary>
        /// Leaving the card clears the status message at once, whatever the distance moved.
        /// </summary>
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            StatusZone.Text = null;
        }

        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            StatusZone.Text = null;
        }

        /// <summary>
        /// Deletes the database row first; the local list, the current phrase and the card are
        /// touched only if the delete reports success.
        /// </summary>
        private void NAV_BizDELETE_Clicked(object sender, RoutedEventArgs e)
        {
            if (Actions.PopulateNonQuery($"DELETE [{GM._DB_}].[dbo].[Phrases] WHERE ID={GM.gm.__CURRENT_PHRASE.ID}"))
            {
                // Matches by ID, so the list entry is removed even if it is a different instance
                // from the current phrase; only the first match is removed.
                RFPhrase toDel = GM.gm.__PHRASES.FirstOrDefault(o => o.ID == GM.gm.__CURRENT_PHRASE.ID);
                if (toDel != null)
                {
                    GM.gm.__PHRASES.Remove(toDel);
                }
                GM.gm.__CURRENT_PHRASE = null;
                GM.gm.OnRemoveAControlFromDrawer(this);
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

        /// <summary>
        /// Leaves without saving: unsaved edits are dropped from GM.gm.__CURRENT_PHRASE and the
        /// database is not touched.
        /// </summary>
        private void GoBackPhrase_Click(object sender, RoutedEventArgs e)
        {
            GM.gm.__CURRENT_PHRASE = null;
            GM.gm.OnRemoveAControlFromDrawer(this);
        }

        private async void SavePhrase_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written or logged when the text is empty; both the status line and a
            // toast report it.
            if(string.IsNullOrEmpty(GM.gm.__CURRENT_PHRASE.StandardText))
            {
                StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                StatusZone.Text = (this.TryFindResource("C_NOT_SAVED") as string);
                StatusZone.Visibility = Visibility.Visible;
                GM.gm.OnToast(new RFAlert() {MessageResource="C_NAME_CANNOT_BE_EMPTY",Color=ColorEnum.Red});
                return;
            }
            // The shrunk image is computed once and used by both insert and update; a null or
            // zero-length result is written as SQL NULL.
            byte[] smaller_image = Methods.GetSmallerImage(GM.gm.__CURRENT_PHRASE.ImageClass.ImageBin);

            // Compares against the snapshot from Loaded or from the last successful save, so the
            // log gets only changes made since then.
            ObjectDifferences = ClassComparer.GetDifferenceOfClassInstances<object>(originalInstance, GM.gm.__CURRENT_PHRASE);
            // ID 0 marks a phrase that has no database row yet, so it is inserted instead of
            // updated.
            if (GM.gm.__CURRENT_PHRASE.ID == 0)
            {//NEW INSERT
                RFPhrase exists = RFCommon.GM.gm.__PHRASES.FirstOrDefault(o => o.StandardText.ToLower() == GM.gm.__CURRENT_PHRASE.StandardText.ToLower());
                if (exists == null)
                {
                    // Runs as one batch that inserts the row and returns the new identity as an
                    // int scalar; nullable numeric and text fields are written as the NULL literal
                    // when empty.
                    string SQLInsert = $@"BEGIN TRAN PRS
                        INSERT INTO [{GM._DB_}].[dbo].[Phrases] 
                                (StandardText
                                ,BackgroundColor
                                ,Foregroundcolor
                                ,AdditionalNoteID
                                ,ImportanceLVL
                                ,Comment
                                ,Characteristic
                                ,ImageThumb) 
                            VALUES  
                                (N'{SqlText(GM.gm.__CURRENT_PHRASE.StandardText)}'
                                ,N'{SqlText(GM.gm.__CURRENT_PHRASE.BackgroundColor)}'
                                ,N'{SqlText(GM.gm.__CURRENT_PHRASE.ForegroundColor)}'
                                ,{GM.gm.__CURRENT_PHRASE.AdditionalNoteID?.ToString() ?? "NULL"}
                                ,{GM.gm.__CURRENT_PHRASE.ImportanceLVL?.ToString() ?? "NULL"}
                                ,{(GM.gm.__CURRENT_PHRASE.Comment == null ? "NULL" : "N'" + SqlText(GM.gm.__CURRENT_PHRASE.Comment.ToString()) + "'")}
                                ,{(GM.gm.__CURRENT_PHRASE.Characteristic == null ? "NULL" : "N'" + SqlText(GM.gm.__CURRENT_PHRASE.Characteristic.ToString()) + "'")}
                                ,{(smaller_image?.Length > 0 ? smaller_image.ToVarbinary() : "NULL")}
                                );
                        SELECT CAST(SCOPE_IDENTITY() AS INT);   
                     COMMIT TRAN PRS";
                    // A null scalar becomes "-1", which marks failure; the ID is then reset to 0
                    // so the next save tries an insert again instead of an update.
                    GM.gm.__CURRENT_PHRASE.ID = Convert.ToInt32(Actions.PopulateSCALAR(SQLInsert) ?.ToString() ?? "-1");
                    if (GM.gm.__CURRENT_PHRASE.ID == -1)
                    {
                        GM.gm.__CURRENT_PHRASE.ID = 0;
                        StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                        StatusZone.Text = this.TryFindResource("C_NOT_SAVED") as string;
                        return;
                    }
                    Phrases_ID = GM.gm.__CURRENT_PHRASE.ID;
                    
                    // The log is written only after the row exists, so it carries the real new ID.
                    await TetrServerActions.SaveLog(GM.gm.__CURRENT_PHRASE.GetType(), GM.gm.__CURRENT_PHRASE.ID, GM.gm.__CURRENT_USER.ID, OperationNature.INSERT, TetrDocTypes.StaticPhrases, GM._DB_, ObjectDifferences);
                    StatusZone.Foreground = new SolidColorBrush(Colors.LimeGreen);
                    StatusZone.Text = this.TryFindResource("C_SAVED") as string;
                    GM.gm.__PHRASES.Add(GM.gm.__CURRENT_PHRASE);
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_SAVED", Color = ColorEnum.LimeGreen });
                    // Refreshing the snapshot means the next save logs only edits made after this
                    // one.
                    originalInstance = ClassComparer.DeepCopyReflection(GM.gm.__CURRENT_PHRASE);
                }
                else
                {
                    StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                    StatusZone.Text = this.TryFindResource("C_NOT_SAVED") as string;
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_NSHUMY_ARDEN_KA", Color = ColorEnum.OrangeRed });
                }
            }
            else
            {
                // Excludes the phrase's own ID, so changing only the letter case of its own text,
                // e.g. "hello" to "Hello", is allowed.
                RFPhrase exists = GM.gm.__PHRASES.FirstOrDefault(o => o.StandardText.ToLower() == GM.gm.__CURRENT_PHRASE.StandardText.ToLower() && !(o.ID == GM.gm.__CURRENT_PHRASE.ID));
                if (exists == null)
                {
                    // Placeholders {0} to {9} are filled by string.Format below in this order:
                    // database, the four texts and numbers, comment, characteristic, image, then
                    // ID.
                    string SQLUpdate = @"UPDATE [{0}].[dbo].[Phrases]  
                          SET StandardText=N'{1}'
                             ,BackgroundColor = N'{2}'
	                         ,ForegroundColor = N'{3}'
                             ,AdditionalNoteID = {4}
                             ,ImportanceLVL = {5}
                             ,Comment = N'{6}'
                             ,Characteristic = N'{7}'
                             ,ImageThumb = {8}
                             WHERE ID={9}";
                    if (Actions.PopulateNonQuery(string.Format(SQLUpdate, GM.DBSettings.DB
                        , SqlText(GM.gm.__CURRENT_PHRASE.StandardText)
                        , SqlText(GM.gm.__CURRENT_PHRASE.BackgroundColor)
                        , SqlText(GM.gm.__CURRENT_PHRASE.ForegroundColor)
                        , GM.gm.__CURRENT_PHRASE?.AdditionalNoteID?.ToString() ?? "NULL"
                        , GM.gm.__CURRENT_PHRASE?.ImportanceLVL?.ToString() ?? "NULL"
                        , SqlText(GM.gm.__CURRENT_PHRASE.Comment?.ToString())
                        , SqlText(GM.gm.__CURRENT_PHRASE.Characteristic?.ToString())
                        , (smaller_image?.Length > 0 ? smaller_image.ToVarbinary() : "NULL") 
                        , GM.gm.__CURRENT_PHRASE.ID)))
                    {
                        // On a failed update this is skipped and the snapshot is kept, so the next
                        // attempt still logs every change since the last good save.
                        await TetrServerActions.SaveLog(GM.gm.__CURRENT_PHRASE.GetType(), GM.gm.__CURRENT_PHRASE.ID, GM.gm.__CURRENT_USER.ID, OperationNature.UPDATE, TetrDocTypes.StaticPhrases, GM._DB_, ObjectDifferences);
                        StatusZone.Foreground = new SolidColorBrush(Colors.LimeGreen);
                        StatusZone.Text = this.TryFindResource("C_SAVED") as string;
                        GM.gm.OnToast(new RFAlert() { MessageResource = "C_SAVED", Color = ColorEnum.LimeGreen });
                        StatusZone.Visibility = Visibility.Visible;
                        originalInstance = ClassComparer.DeepCopyReflection(GM.gm.__CURRENT_PHRASE);
                    }
                    else
                    {
                        StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                        StatusZone.Text = this.TryFindResource("C_NOT_SAVED") as string;
                        GM.gm.OnToast(new RFAlert() { MessageResource = "C_NOT_SAVED", Color = ColorEnum.OrangeRed });
                        StatusZone.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                    StatusZone.Text = this.TryFindResource("C_NOT_SAVED") as string;
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_NSHUMY_ARDEN_KA", Color = ColorEnum.OrangeRed });
                    StatusZone.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// initializes card
        /// </summary>
        public CardPhrases()
        {
            InitializeComponent();
            // Dereferences GM.gm.__CURRENT_PHRASE, so constructing the card without a current
            // phrase throws; the flag is reset for the new card.
            GM.gm.__CURRENT_PHRASE.ImageLoadingProcess = false;
            this.Loaded += CardPhrase_Loaded;
        }

        private void CardPhrase_Loaded(object sender, RoutedEventArgs e)
        {
            // Taken on Loaded, after construction, so it reflects the phrase as it stands when the
            // card is shown.
            originalInstance = ClassComparer.DeepCopyReflection(GM.gm.__CURRENT_PHRASE);
        }

        /// <summary>
        /// Clears only the thumbnail column of the phrase row; the other columns keep their values.
        /// </summary>
        private void BizImageEx_BizDeleteClicked(object sender, RoutedEventArgs e)
        {
            if (GM.gm.__CURRENT_PHRASE != null)
            {
                if (Actions.PopulateNonQuery(string.Format(@"UPDATE  [{0}].[dbo].[Phrases]
                   SET 
                   [ImageThumb] = NULL
                   WHERE ID={1}", GM._DB_
                  , GM.gm.__CURRENT_PHRASE.ID)))
                {
                    // The image is reset on the phrase before the reference is cleared, because
                    // after that the phrase can no longer be reached through
                    // GM.gm.__CURRENT_PHRASE.
                    GM.gm.__CURRENT_PHRASE.ImageClass = new CLASS_IMAGE_EDITABLE() { ExWidth = 200, SizeInPixels = 200, AutoCrop = false, ShowOrdinalNo=false, ShowColorPart = false };
                    GM.gm.OnRemoveAControlFromDrawer(this);
                    GM.gm.__CURRENT_PHRASE = null;
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_DELETE", Color = ColorEnum.LimeGreen });
                }
                else
                {
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_NOT_DELETED", Color = ColorEnum.OrangeRed });
                }
            }
        }
    }
}
