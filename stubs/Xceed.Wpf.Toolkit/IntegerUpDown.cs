// Stand-in for Xceed.Wpf.Toolkit.IntegerUpDown (Extended WPF Toolkit): a number box with up and down
// buttons. Value is null when the box is empty; typed text is taken on Enter or when the box loses
// focus (text that is no whole number puts the old value back); Minimum and Maximum bound the value.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/toolkit", "xctk")]

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        /// <summary>
        /// Minimum and Maximum are plain int in this stub; in the toolkit they are int?, the same
        /// type as Value.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(int), typeof(IntegerUpDown), new PropertyMetadata(int.MinValue, OnLimitChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(int), typeof(IntegerUpDown), new PropertyMetadata(int.MaxValue, OnLimitChanged));

        private readonly TextBox _text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

        public IntegerUpDown()
        {
            var up = new RepeatButton { Content = "\u25B4", Padding = new Thickness(4, 0, 4, 0), Focusable = false };
            var down = new RepeatButton { Content = "\u25BE", Padding = new Thickness(4, 0, 4, 0), Focusable = false };
            up.Click += (s, e) => Step(1);
            down.Click += (s, e) => Step(-1);

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRowSpan(_text, 2);
            Grid.SetColumn(up, 1);
            Grid.SetColumn(down, 1);
            Grid.SetRow(down, 1);
            grid.Children.Add(_text);
            grid.Children.Add(up);
            grid.Children.Add(down);
            Content = grid;

            _text.LostKeyboardFocus += (s, e) => CommitText();
            _text.KeyDown += (s, e) => { if (e.Key == Key.Enter) CommitText(); };
        }

        public int? Value
        {
            get => (int?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int Minimum
        {
            get => (int)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public int Maximum
        {
            get => (int)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        /// <summary>
        /// Steps by a fixed 1; the toolkit's IntegerUpDown steps by its Increment property and also
        /// spins on the arrow keys and the mouse wheel, neither of which this stub handles.
        /// </summary>
        private void Step(int delta)
        {
            long next = (long)(Value ?? 0) + delta;
            Value = (int)System.Math.Max(Minimum, System.Math.Min(Maximum, next));
        }

        private void CommitText()
        {
            string text = _text.Text.Trim();
            if (text.Length == 0)
                Value = null;
            else if (int.TryParse(text, out int number))
                Value = number;
            _text.Text = Value?.ToString() ?? "";
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var box = (IntegerUpDown)d;
            var value = (int?)baseValue;
            if (value == null)
                return null;
            return System.Math.Max(box.Minimum, System.Math.Min(box.Maximum, value.Value));
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (IntegerUpDown)d;
            box._text.Text = ((int?)e.NewValue)?.ToString() ?? "";
        }

        private static void OnLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }
    }
}
