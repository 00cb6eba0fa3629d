/*
 * A card for editing the attribute held in gm.__CURRENT_ATTRIBUTE, with handlers that also save,
 * delete or clear the log of the campaign held in gm.__CURRENT_CAMPAIGN. Its state is shared only
 * through gm: the constructor and Save_Click read the current attribute, the campaign handlers
 * read the current campaign, and successful inserts add the new item to gm's cached lists. Each
 * save reports its outcome in StatusZone, and mouse handlers clear that text once the user moves
 * on. GoBack_Click clears the current attribute and asks gm to take this control out of the
 * drawer.
 */
using RFCommon;
using TetrFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static RFCommon.GM;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Interaction logic for CardAttribute.xaml
    /// </summary>
    public partial class CardAttribute : UserControl
    {
        /// <summary>
        /// Registered under the name "Attribute_ID" with a null default, so OnFirstPropertyChanged
        /// runs whenever a value is set.
        /// </summary>
        public static readonly DependencyProperty IDAttributeProperty =
           DependencyProperty.Register("Attribute_ID", typeof(int?), typeof(CardAttribute), new FrameworkPropertyMetadata((int?)null, new PropertyChangedCallback(OnFirstPropertyChanged)));

        public int? Attribute_ID
        {
            get { return (int?)GetValue(IDAttributeProperty); }
            set { SetValue(IDAttributeProperty, value); }
        }

        /// <summary>
        /// Defaults to Visible when nothing sets it.
        /// </summary>
        public static readonly DependencyProperty DeleteIsVisibleProperty =
          DependencyProperty.Register("DeleteIsVisible", typeof(Visibility), typeof(CardAttribute), new FrameworkPropertyMetadata(Visibility.Visible));

        public Visibility DeleteIsVisible
        {
            get { return (Visibility)GetValue(DeleteIsVisibleProperty); }
            set { SetValue(DeleteIsVisibleProperty, value); }
        }

        public CardAttribute()
        {
            // The translations grid edits this list, so a new attribute gets one empty entry per app language.
            if (gm.__CURRENT_ATTRIBUTE != null && gm.__CURRENT_ATTRIBUTE.AttributeNameXML == null) gm.__CURRENT_ATTRIBUTE.AttributeNameXML = "".Tetr_XMLToListFromStringApp();
            InitializeComponent();

           

        }

        /// <summary>
        /// The point (0,0) marks "not yet recorded"; the first MouseMove replaces it with the
        /// pointer position.
        /// </summary>
        Point initalPlace = new Point() { X = 0, Y = 0 };



         
            

        static void OnFirstPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // A cleared value is boxed null, and unboxing null to int would throw, so the handler
            // returns before the cast.
            if (e.NewValue == null)
                return;

            var id = (int)e.NewValue;
        }

        private void CardAttribute_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void __CURRENT_CAMPAIGN_IDChanged(object sender, EventArgs e)
        {

        }

        private void SaveCampaign_Click(object sender, RoutedEventArgs e)
        {

            // An ID of 0 means the campaign has no database row yet, so it is inserted; any other
            // ID updates that row.
            if (gm.__CURRENT_CAMPAIGN.ID == 0)
            {
                // The DateTime.Now fallbacks never reach the query, because a null date is written
                // as NULL below.
                var sd = gm.__CURRENT_CAMPAIGN.StartDate != null ? gm.__CURRENT_CAMPAIGN.StartDate.GetValueOrDefault() : DateTime.Now;
                var ed = gm.__CURRENT_CAMPAIGN.EndDate != null ? gm.__CURRENT_CAMPAIGN.EndDate.GetValueOrDefault() : DateTime.Now;

                // Runs the insert and the SCOPE_IDENTITY select in one transaction, so the batch's
                // scalar result is the new row's ID. Apostrophes in the name are doubled, and
                // dates are sent as "yyyy-MM-dd HH:mm" text converted with style 120.
                string query = @"BEGIN TRAN CAMP
                        INSERT INTO [" + DBSettings.DB + @"].[dbo].[Campaigns] (IDParent, CampaignName, StartDate, EndDate, Created) 
                             VALUES  (" + (gm.__CURRENT_CAMPAIGN.IDParent != null ? gm.__CURRENT_CAMPAIGN.IDParent.ToString() : "NULL")
                             + @", N'" + gm.__CURRENT_CAMPAIGN.CampaignName?.Replace("'", "''") + @"', 
                            " + (gm.__CURRENT_CAMPAIGN.StartDate != null ? (" CONVERT(datetime,'" + sd.ToString("yyyy-MM-dd HH:mm") + @"',120)") : "NULL") +
                            @", " + (gm.__CURRENT_CAMPAIGN.EndDate != null ? (" CONVERT(datetime, '" + ed.ToString("yyyy-MM-dd HH:mm") + @"', 120)") : "NULL") +
                            @", CURRENT_TIMESTAMP);
                        SELECT CAST(SCOPE_IDENTITY() AS int);     
                    COMMIT TRAN CAMP";


                var newId = Actions.PopulateSCALAR(query)?.ToString();
                // A null or empty scalar means no ID came back; the red status is shown and
                // nothing is added to gm.__CAMPAIGNS.
                if (string.IsNullOrEmpty(newId))
                {
                    StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                    StatusZone.Text = "Չի պահպանվել";
                    return;
                }

                // Storing the ID makes the next click on this campaign take the update branch
                // instead of inserting again.
                gm.__CURRENT_CAMPAIGN.ID = Convert.ToInt32(newId);

                StatusZone.Foreground = new SolidColorBrush(Colors.LimeGreen);
                StatusZone.Text = "Պահպանվեց";

                // Adds an XML round-tripped copy rather than the current object itself.
                gm.__CAMPAIGNS.Add(gm.__CURRENT_CAMPAIGN.XmlSerializeToString().XmlDeserializeFromString<Campaign>());

            }
            else
            {
                // Unlike the insert, dates here are formatted as "yyyy-MM-dd" only, so a start of
                // 2023-05-01 14:30 is saved as midnight that day.
                string query = @"UPDATE [{0}].[dbo].[Campaigns]  
                          SET CampaignName=N'{1}'
                              ,StartDate={2} 
                              ,EndDate={3} 
                         WHERE ID={4}";



                // PopulateNonQuery's boolean result alone chooses the green or red status.
                if (Actions.PopulateNonQuery(string
                    .Format(query, DBSettings.DB
                , gm.__CURRENT_CAMPAIGN.CampaignName?.Replace("'", "''")
                , gm.__CURRENT_CAMPAIGN.StartDate != null ? "CONVERT(datetime,'" + (gm.__CURRENT_CAMPAIGN.StartDate ?? DateTime.Now).ToString("yyyy-MM-dd") + @"',120)" : "NULL"
                , gm.__CURRENT_CAMPAIGN.EndDate != null ? "CONVERT(datetime,'" + (gm.__CURRENT_CAMPAIGN.EndDate ?? DateTime.Now).ToString("yyyy-MM-dd") + @"',120)" : "NULL"
                , gm.__CURRENT_CAMPAIGN.ID)))
                {
                    StatusZone.Foreground = new SolidColorBrush(Colors.LimeGreen);
                    StatusZone.Text = "Պահպանվեց";
                }
                else
                {
                    StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                    StatusZone.Text = "Չի պահպանվել";
                }

            }

        }

        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            Point currentPoint = e.GetPosition(System.Windows.Application.Current.MainWindow);

            // The first move only records a reference point and clears nothing.
            if (initalPlace.X == 0 && initalPlace.Y == 0)
            {
                initalPlace = currentPoint;
                return;
            }

            // Uses Manhattan distance in window coordinates: moving 100 right and 60 down gives
            // 160 > 150 and clears the status. The reference point is not reset, so every later
            // move that stays past 150 clears it again.
            if (Math.Abs(currentPoint.X - initalPlace.X) + Math.Abs(currentPoint.Y - initalPlace.Y) > 150)
            {
                StatusZone.Text = null;
            }

        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            StatusZone.Text = null;
        }

        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            StatusZone.Text = null;
        }





        private void NAV_BizDELETE_Clicked(object sender, RoutedEventArgs e)
        {
            // Deletes only the campaign row with the current ID.
            var q = string.Format(@"DELETE [{0}].[dbo].[Campaigns] WHERE ID={1}", _DB_, gm.__CURRENT_CAMPAIGN.ID);

            if (Actions.PopulateNonQuery(q))
            {
                // The cached list is updated only after the database delete succeeds.
                var c = gm.__CAMPAIGNS.FirstOrDefault(o => o.ID == gm.__CURRENT_CAMPAIGN.ID);

                if (c != null)
                    gm.__CAMPAIGNS.Remove(c);

                gm.__CURRENT_POSITION = null;


                MessageBox.Show("Deleted");
            }
            else
            {
                MessageBox.Show("Somethjing gone wrong. Didn't deleted.");
            }

        }

        private void NAV_BizCLEAN_Clicked(object sender, RoutedEventArgs e)
        {
            // Removes every StatusLog row tied to the current campaign ID; the campaign row itself
            // stays.
            var q = string.Format(@"DELETE FROM [{0}].[dbo].[StatusLog] WHERE IDCampaign={1}", _DB_, gm.__CURRENT_CAMPAIGN.ID);

            if (Actions.PopulateNonQuery(q))
            {
                MessageBox.Show("This campaign action log was cleared.");

            }
            else
            {
                MessageBox.Show("Couldn't clear this campaign action log.");
            }


        }



        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            // Cleared before removal so the next CardAttribute constructor does not pick up this
            // attribute.
            gm.__CURRENT_ATTRIBUTE = null;
            gm.OnRemoveAControlFromDrawer(this);
        }

        /// <summary>
        /// Writes gm.__CURRENT_ATTRIBUTE to axW_Attributes (the table Fetcher.GetAttributes reads):
        /// its name, the name translations and its nature as the attribute type.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            var attr = gm.__CURRENT_ATTRIBUTE;
            if (attr == null) return;
            // Rejects a whitespace-only name before any database call, with a red status and an
            // error toast.
            if (string.IsNullOrWhiteSpace(attr.AttributeName))
            {
                StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                StatusZone.Text = TryFindResource("C_NOT_SAVED") as string;
                gm.OnToast(new RFAlert() { MessageResource = "C_NAME_CANNOT_BE_EMPTY", Color = ColorEnum.Error });
                return;
            }

            // An ID of 0 marks an attribute that has not been stored yet.
            bool isNew = attr.ID == 0;
            // Both statements end in a SELECT, so ExecuteScalar returns the row ID either way:
            // SCOPE_IDENTITY after an insert, the echoed @ID after an update.
            string query = isNew
                ? $@"INSERT INTO [{_DB_}].[dbo].[axW_Attributes] (AttributeName, AttributeNameXML, AttributeType)
                        VALUES (@AttributeName, @AttributeNameXML, @AttributeType);
                     SELECT CAST(SCOPE_IDENTITY() AS int);"
                : $@"UPDATE [{_DB_}].[dbo].[axW_Attributes]
                        SET AttributeName=@AttributeName, AttributeNameXML=@AttributeNameXML, AttributeType=@AttributeType
                     WHERE id=@ID;
                     SELECT @ID;";
            // Stays null if opening the connection or running the command throws, which routes to
            // the failure branch below.
            object result = null;
            try
            {
                using (SqlConnection conn = Actions.MakeConnection())
                using (var cmd = new SqlCommand(query, conn))
                {
                    cmd.Parameters.Add("@AttributeName", SqlDbType.NVarChar).Value = attr.AttributeName;
                    // The list of language entries is turned back into a single string for the
                    // column.
                    cmd.Parameters.Add("@AttributeNameXML", SqlDbType.NVarChar).Value = attr.AttributeNameXML.Tetr_LangXMLlistToStringApp();
                    // The nature is stored as a TinyInt, so its numeric value must fit in 0–255.
                    cmd.Parameters.Add("@AttributeType", SqlDbType.TinyInt).Value = (byte)attr.AttributeNature;
                    // Added for both statements; the insert never references it.
                    cmd.Parameters.Add("@ID", SqlDbType.Int).Value = attr.ID;
                    result = cmd.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                // The exception is only written to the console; the user sees the failure through
                // the null result.
                Console.WriteLine("SQLER_ATTR:" + ex.Message);
            }

            // DBNull covers a batch that runs but whose select yields NULL.
            if (result == null || result == DBNull.Value)
            {
                StatusZone.Foreground = new SolidColorBrush(Colors.Red);
                StatusZone.Text = TryFindResource("C_NOT_SAVED") as string;
                gm.OnToast(new RFAlert() { MessageResource = "C_NOT_SAVED", Color = ColorEnum.Error });
                return;
            }

            // For an update this writes back the same ID; for an insert it records the new one.
            attr.ID = Convert.ToInt32(result);
            // Only new attributes are appended to the cache; an update leaves the existing
            // gm.__ATTRIBUTES entry untouched, and a null list is skipped.
            if (isNew)
                gm.__ATTRIBUTES?.Add(new DATA_ATTRIBUTE_CLASS() { ID = attr.ID, AttributeName = attr.AttributeName, AttributeNameXML = attr.AttributeNameXML, AttributeType = (byte)attr.AttributeNature });
            StatusZone.Foreground = new SolidColorBrush(Colors.LimeGreen);
            StatusZone.Text = TryFindResource("C_SAVED") as string;
            gm.OnToast(new RFAlert() { MessageResource = "C_SAVED", Color = ColorEnum.Success });
        }
    }
}
