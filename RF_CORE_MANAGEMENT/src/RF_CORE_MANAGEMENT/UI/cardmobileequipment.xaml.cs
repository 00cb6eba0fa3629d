/*
 * Backs a WPF card that writes the shared current mobile equipment item to the database and closes
 * the card. Saving inserts a row when the item's ID is 0 and updates by ID otherwise, showing the
 * outcome in SaveZone. Closing clears the shared item, then removes the card from the drawer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RFCommon;
using TetrFramework;
using static RFCommon.GM;

namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Логика взаимодействия для CardMobileEquipment.xaml
    /// </summary>
    public partial class CardMobileEquipment : UserControl
    {
        public CardMobileEquipment()
        {
            InitializeComponent();
        }

        void SaveMOBILEEQUIPMENT_Click(object sender, RoutedEventArgs e)
        {
            // An ID of 0 marks an item not yet stored; the insert runs in a transaction and reads
            // back the new row's identity.
            if (gm.__CURRENT_MOBILE_EQUIPMENT.ID == 0)
            {
                // Single quotes in the name are doubled, so a name like Jack's cart becomes
                // N'Jack''s cart' in the SQL literal.
                string query = String.Format(

                    @"BEGIN TRAN MOB
                        INSERT INTO [{0}].[dbo].[MobileEquipment] (Name) VALUES  (N'{1}');
                        SELECT CAST(SCOPE_IDENTITY() AS INT);
                       COMMIT TRAN MOB", DBSettings.DB, gm.__CURRENT_MOBILE_EQUIPMENT.Name?.Replace("'", "''"), GM._DB_);

                // If the query returns no value, nothing is saved and the ID stays 0.
                gm.__CURRENT_MOBILE_EQUIPMENT.ID = Convert.ToInt32(Actions.PopulateSCALAR(query)?.ToString() ?? "-1");
                // -1 is the fallback for a null result; the ID goes back to 0 so the next click
                // tries the insert again.
                if (gm.__CURRENT_MOBILE_EQUIPMENT.ID == -1)
                {
                    gm.__CURRENT_MOBILE_EQUIPMENT.ID = 0;
                    SaveZone.Foreground = new SolidColorBrush(Colors.Red);
                    SaveZone.Text = TryFindResource("C_NOT_SAVED") as string;
                    return;
                }


                SaveZone.Foreground = new SolidColorBrush(Colors.LimeGreen);
                SaveZone.Text = TryFindResource("C_SAVED") as string;

                // The list gets the result of an XML round trip of the item, not the current
                // object itself.
                gm.__MOBILE_EQUIPMENT.Add(gm.__CURRENT_MOBILE_EQUIPMENT.XmlSerializeToString().XmlDeserializeFromString<MobileEquipment>());
            }
            else
            {
                Actions.PopulateNonQuery(String.Format(@"UPDATE [{0}].[dbo].[MobileEquipment] SET Name = N'{1}' WHERE ID={2}",
                    DBSettings.DB,
                    gm.__CURRENT_MOBILE_EQUIPMENT.Name?.Replace("'", "''"), gm.__CURRENT_MOBILE_EQUIPMENT.ID));

                SaveZone.Foreground = new SolidColorBrush(Colors.LimeGreen);
                SaveZone.Text = TryFindResource("C_SAVED") as string;
            }
        }

        void GoBackMOBILEEQUIPMENT_Click(object sender, RoutedEventArgs e)
        {
            gm.__CURRENT_MOBILE_EQUIPMENT = null;
            gm.OnRemoveAControlFromDrawer(this);
        }
    }
}
