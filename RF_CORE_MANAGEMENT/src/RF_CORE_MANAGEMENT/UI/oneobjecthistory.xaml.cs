/*
 * Code-behind for a WPF history view with one action: its back button removes the view from the
 * shared drawer.
 */
using System.Windows;
using System.Windows.Controls;
using static RFCommon.GM;

namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Логика взаимодействия для OneObjectHistory.xaml
    /// </summary>
    public partial class OneObjectHistory : UserControl
    {
        public OneObjectHistory()
        {
            InitializeComponent();
        }

        void GoBackOneObjectHistory_Click(object sender, RoutedEventArgs e)
        {
            gm.OnRemoveAControlFromDrawer(this);
        }
    }
}
