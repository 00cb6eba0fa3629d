// Stand-in for MaterialDesignThemes.Wpf.Chip (MaterialDesignThemes package): a clickable chip that
// holds content (an icon) and raises Click. Here it is a plain Button with the theme's button look.
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public class Chip : Button
    {
    }
}
