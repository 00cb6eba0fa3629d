// Stand-in for AutoGrid.StackPanel (SpicyTaco.AutoGrid package): a panel that stacks its children
// by Orientation; here the WPF StackPanel under the package's type name.
namespace AutoGrid
{
    public class StackPanel : System.Windows.Controls.StackPanel
    {
    }
}
