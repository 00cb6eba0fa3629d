using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RFCommon;
using static RFCommon.GM;

namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Interaction logic for CardFindObject.xaml: finds objects among gm.__OBJECTS_INDIVIDUAL by
    /// inventory number, name or tag and opens the chosen one in its card.
    /// </summary>
    public partial class CardFindObject : UserControl
    {
        public CardFindObject()
        {
            InitializeComponent();
            Loaded += (s, e) => SEARCH_TEXT.Focus();
        }

        private static bool Has(string value, string text)
        {
            return value != null && value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private void SEARCH_TEXT_TextChanged(object sender, TextChangedEventArgs e)
        {
            string text = SEARCH_TEXT.Text?.Trim();
            if (string.IsNullOrEmpty(text) || gm.__OBJECTS_INDIVIDUAL == null)
            {
                FOUND_OBJECTS.ItemsSource = null;
                return;
            }
            FOUND_OBJECTS.ItemsSource = gm.__OBJECTS_INDIVIDUAL
                .Where(o => Has(o.IDInventory, text) || Has(o.ObjectFamilyName, text) || (o.TagsBox?.Any(t => Has(t.tagid, text)) ?? false))
                .ToList();
        }

        private void OpenFoundObject_Click(object sender, RoutedEventArgs e)
        {
            if (!((sender as FrameworkElement)?.DataContext is IndividualObject found)) return;
            // As when a row is opened from the main list: the object left open gets its inventory
            // number back before the found one takes its place.
            if (gm.__CURRENT_INDIVIDUAL_OBJECT != null)
            {
                gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory = gm.__CURRENT_INDIVIDUAL_OBJECT.TempIDInventory;
            }
            found.IsOpeningOneObject = true;
            gm.OnRemoveAControlFromDrawer(this);
            gm.__CURRENT_INDIVIDUAL_OBJECT = found;
            gm.OnPlaceAControlIntoDrawer(new OneObjectUI());
        }

        private void GoBackFindObject_Click(object sender, RoutedEventArgs e)
        {
            gm.OnRemoveAControlFromDrawer(this);
        }
    }
}
