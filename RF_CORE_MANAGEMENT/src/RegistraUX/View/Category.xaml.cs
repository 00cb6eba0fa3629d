/*
 * Category list bound to the shared gm state. It opens a CategoryCard in the drawer, either for a
 * new empty ObjectFamily or for the row whose edit button was clicked.
 */
using RFCommon;
using System.Windows;
using System.Windows.Controls;
using static RFCommon.GM;


namespace RegistraUX.View
{
    public partial class Category : UserControl
    {
        public Category()
        {
            InitializeComponent();
            this.DataContext = gm;
        }
        public void CreateNewCategory_Click(object sender, RoutedEventArgs e)
        {
            gm.__CURRENT_CATEGORY = new ObjectFamily();
            gm.OnPlaceAControlIntoDrawer(new CategoryCard());
        }
        public void GLOBAL_EDIT(object sender,RoutedEventArgs e)
        {
            var row = FindParent<DataGridRow>((Button)sender);
            // Set before the card is placed, in the same order as CreateNewCategory_Click. A row
            // item that is not an ObjectFamily leaves this null.
            gm.__CURRENT_CATEGORY = row.Item as ObjectFamily;
            gm.OnPlaceAControlIntoDrawer(new CategoryCard());
        }
    }
}
