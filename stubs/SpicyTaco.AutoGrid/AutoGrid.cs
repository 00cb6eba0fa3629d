// Stand-in for AutoGrid.AutoGrid (SpicyTaco.AutoGrid package): a Grid that places its children in
// order, left to right and then row by row, so they need no Grid.Row/Grid.Column. Columns and Rows
// take grid lengths separated by commas ("Auto,*,100"); with no Columns there is one column, and rows
// are added (Auto height) as the children need them. ChildMargin, when set, is every child's margin.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AutoGrid
{
    public class AutoGrid : Grid
    {
        private static readonly GridLengthConverter LengthConverter = new GridLengthConverter();

        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(
            nameof(Columns), typeof(string), typeof(AutoGrid),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsMeasure, OnColumnsChanged));

        public static readonly DependencyProperty RowsProperty = DependencyProperty.Register(
            nameof(Rows), typeof(string), typeof(AutoGrid),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsMeasure, OnRowsChanged));

        public static readonly DependencyProperty ChildMarginProperty = DependencyProperty.Register(
            nameof(ChildMargin), typeof(Thickness?), typeof(AutoGrid),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public string Columns
        {
            get => (string)GetValue(ColumnsProperty);
            set => SetValue(ColumnsProperty, value);
        }

        public string Rows
        {
            get => (string)GetValue(RowsProperty);
            set => SetValue(RowsProperty, value);
        }

        [TypeConverter(typeof(ThicknessConverter))]
        public Thickness? ChildMargin
        {
            get => (Thickness?)GetValue(ChildMarginProperty);
            set => SetValue(ChildMarginProperty, value);
        }

        private static void OnColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (AutoGrid)d;
            grid.ColumnDefinitions.Clear();
            foreach (GridLength length in Parse((string)e.NewValue))
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = length });
        }

        private static void OnRowsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (AutoGrid)d;
            grid.RowDefinitions.Clear();
            foreach (GridLength length in Parse((string)e.NewValue))
                grid.RowDefinitions.Add(new RowDefinition { Height = length });
        }

        private static GridLength[] Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new GridLength[0];
            string[] parts = text.Split(',');
            var lengths = new GridLength[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                lengths[i] = (GridLength)LengthConverter.ConvertFromInvariantString(parts[i].Trim());
            return lengths;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            int columns = System.Math.Max(1, ColumnDefinitions.Count);
            int index = 0;
            foreach (UIElement child in InternalChildren)
            {
                if (child == null || child.Visibility == Visibility.Collapsed)
                    continue;
                // Placement always runs row by row and always overwrites Grid.Row and Grid.Column,
                // so with three columns the fifth visible child (index 4) goes to row 1, column 1.
                // The package's AutoGrid can also fill column by column through Orientation, and
                // leaves these indexes alone when IsAutoIndexing is false. Neither option exists
                // in this stub.
                int row = index / columns;
                SetColumn(child, index % columns);
                SetRow(child, row);
                while (string.IsNullOrWhiteSpace(Rows) && RowDefinitions.Count <= row)
                    RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                if (ChildMargin.HasValue && child is FrameworkElement element)
                    element.Margin = ChildMargin.Value;
                index++;
            }
            return base.MeasureOverride(constraint);
        }
    }
}
