// Stand-in for Xceed.Wpf.Toolkit.ColorPicker (Extended WPF Toolkit): a button showing the selected
// colour that opens a palette of the named WPF colours; a click on a swatch selects it. SelectedColor
// is null until a colour is chosen.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Only a palette of the named colours is offered here; the toolkit's ColorPicker also has a
    /// ColorMode that switches to a ColorCanvas for any colour, plus standard and recent colour
    /// lists, none of which this stub has.
    /// </summary>
    public class ColorPicker : UserControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            nameof(SelectedColor), typeof(Color?), typeof(ColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        private readonly Rectangle _swatch = new Rectangle { Width = 40, Height = 14, Stroke = Brushes.Gray, Fill = Brushes.Transparent };

        public ColorPicker()
        {
            var toggle = new ToggleButton { Content = _swatch, Padding = new Thickness(4, 2, 4, 2) };
            var palette = new UniformGrid { Columns = 12, Background = Brushes.White };
            var popup = new Popup
            {
                PlacementTarget = toggle,
                Placement = PlacementMode.Bottom,
                StaysOpen = false,
                Child = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = palette },
            };
            popup.SetBinding(Popup.IsOpenProperty, new Binding(nameof(ToggleButton.IsChecked)) { Source = toggle, Mode = BindingMode.TwoWay });

            foreach (PropertyInfo property in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static).OrderBy(p => p.Name))
            {
                var color = (Color)property.GetValue(null);
                var button = new Button
                {
                    Width = 18,
                    Height = 18,
                    Margin = new Thickness(1),
                    ToolTip = property.Name,
                    Background = new SolidColorBrush(color),
                };
                button.Click += (s, e) => { SelectedColor = color; toggle.IsChecked = false; };
                palette.Children.Add(button);
            }

            var grid = new Grid();
            grid.Children.Add(toggle);
            grid.Children.Add(popup);
            Content = grid;
        }

        public Color? SelectedColor
        {
            get => (Color?)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPicker)d;
            var color = (Color?)e.NewValue;
            picker._swatch.Fill = color.HasValue ? new SolidColorBrush(color.Value) : Brushes.Transparent;
        }
    }
}
