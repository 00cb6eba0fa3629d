/*
 * A card for editing the user held in the shared RFCommon.GM.gm.__CURRENT_OPENED_USER. Every
 * handler here reads or clears that shared user. Save writes the user's name, username, rights XML
 * and admin flag to the Responsibles table. The add-all and remove-all buttons change the user's
 * zone IDs together with the flags on the filtered zones, then redraw the zone list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using TetrFramework;

namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Logique d'interaction pour CardUser.xaml
    /// </summary>
    public partial class CardUser : UserControl
    {
        public CardUser()
        {
            InitializeComponent();
            // Each card subscribes to the shared manager's reload event, so the manager can ask it
            // to redraw its zone list.
            RFCommon.GM.gm.ItemsControlAccessibleZonesReloadevent += ItemsControlAccessibleZonesReload;
        }

        private void ItemsControlAccessibleZonesReload(object sender, EventArgs e)
        {
            ItemsControlAccessibleZones.Items.Refresh();
        }

        private void Get_From_New_WebCamera_Click(object sender, RoutedEventArgs e)
        {
        }
        private void BizImageEx_BizDeleteClicked(object sender, RoutedEventArgs e)
        {
           
        }

        private void GoBackUser_Click(object sender, RoutedEventArgs e)
        {
            // The card is taken from the drawer before the current user is cleared, because the
            // other handlers read that user.
            RFCommon.GM.gm.OnRemoveAControlFromDrawer(this);
            RFCommon.GM.gm.__CURRENT_OPENED_USER = null;
        }

        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside an N'...' SQL literal, e.g.
            // O'Neil becomes O''Neil; null stays null and interpolates as empty text.
            return value?.Replace("'", "''");
        }

        private void SaveUser_Click(object sender, RoutedEventArgs e)
        {
            RFCommon.User CurrUser = RFCommon.GM.gm.__CURRENT_OPENED_USER;

            // Only a user with a non-zero ID is updated; for ID 0 nothing is written and no toast
            // is shown.
            if (CurrUser.ID!=0)
            {

                // IsAdmin is written as 1 only when it equals true; false or null gives 0.
                if (RFCommon.Actions.PopulateNonQuery($@"UPDATE [{RFCommon.GM._DB_}].[dbo].[Responsibles]
                        SET 
                            [FullName] = N'{SqlText(CurrUser.Name)}', 
                            [Username] = N'{SqlText(CurrUser.UserName)}', 
                            [RightsXML] = N'{SqlText(CurrUser.UserRights.XmlSerializeToString())}',
                            [IsAdmin] = {(CurrUser.IsAdmin == true ? 1 : 0)}
                        WHERE ID={CurrUser.ID};"))
                {
                    RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert { MessageResource = "C_Successfully_Saved", Color = TetrFramework.ColorEnum.Info });
                }
                else
                {
                    RFCommon.GM.gm.OnToast(new TetrFramework.RFAlert { MessageResource = "C_CANNOT_SAVE", Color = TetrFramework.ColorEnum.Error });
                }
            }
        }

        private void NAV_BizDELETE_Clicked(object sender, RoutedEventArgs e)
        {

        }
        private void RemoveAllZonesFromUserRights(object sender, RoutedEventArgs e)
        {

            // This clears every zone ID, including zones outside the filtered list, but it resets
            // the flags only on the filtered zones.
            RFCommon.GM.gm.__CURRENT_OPENED_USER.UserRights.AccessibleZoneIDs = new List<int>();
            foreach (RFCommon.Zone zone in RFCommon.GM.gm.__ZONESFilltered)
            {
                zone.IsAccessedForCurrentOpenedUser = false;
            }
            // Redraws the list so the changed flags show.
            ItemsControlAccessibleZones.Items.Refresh();
        }
        private void AddAllZonesInUserRights(object sender, RoutedEventArgs e)
        {

            // Only the zones in the filtered list are granted; any ID previously held for a zone
            // outside that list is kept.
            RFCommon.GM.gm.__CURRENT_OPENED_USER.UserRights.AccessibleZoneIDs = (RFCommon.GM.gm.__CURRENT_OPENED_USER.UserRights.AccessibleZoneIDs ?? new List<int>()).Union(RFCommon.GM.gm.__ZONESFilltered.Select(z => z.ID)).ToList();
            foreach (RFCommon.Zone zone in RFCommon.GM.gm.__ZONESFilltered)
            {
                zone.IsAccessedForCurrentOpenedUser = true;
            }
            ItemsControlAccessibleZones.Items.Refresh();
        }
    }
}
