/*
 * A WPF user control that shows a labeled grid, configured through dependency properties that
 * callers set or bind: item source, image path, label text, width, font size and visibility,
 * header height and visibility, and visibility of the add button and icon columns. Two click
 * handlers turn button clicks inside the control into bubbling routed events that hosts subscribe
 * to. The edit handler also puts a large text editor into the main window. That editor is bound
 * two-way to the TextBox carried in the clicked button's Tag, so its edits flow back into that
 * box.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Interaction logic for RFLangDataGrid.xaml
    /// </summary>
    public partial class RFLangDataGrid : UserControl
    {
        /// <summary>
        /// The registered name "Biz_ItemsSource" differs from the field name. No metadata is given,
        /// so the value is null until a caller sets it.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("Biz_ItemsSource", typeof(IEnumerable), typeof(RFLangDataGrid));

        /// <summary>
        /// This relative path is the default until a caller sets Biz_Image_Source.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Biz_Image_Source", typeof(string), typeof(RFLangDataGrid), new UIPropertyMetadata("Resources/ZalviLin_Languages.png"));

        /// <summary>
        /// The add button starts collapsed, so a host must set Visibility.Visible to show it.
        /// </summary>
        public static readonly DependencyProperty Biz_AddButtonVisibilityProperty = DependencyProperty.Register("Biz_AddButtonVisibility", typeof(Visibility), typeof(RFLangDataGrid), new UIPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Both icon columns also default to Collapsed and stay hidden unless the host opts in.
        /// </summary>
        public static readonly DependencyProperty BizIconColumnVisibilityProperty = DependencyProperty.Register("BizIconColumnVisibility", typeof(Visibility), typeof(RFLangDataGrid), new UIPropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty BizIconInfoColumnVisibilityProperty = DependencyProperty.Register("BizIconInfoColumnVisibility", typeof(Visibility), typeof(RFLangDataGrid), new UIPropertyMetadata(Visibility.Collapsed));

        public IEnumerable Biz_ItemsSource
        {
            // When nothing has been set, this returns null rather than an empty sequence.
            get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public string Biz_Image_Source
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
        public System.Windows.Visibility Biz_AddButtonVisibility
        {
            get { return (System.Windows.Visibility)GetValue(Biz_AddButtonVisibilityProperty); }
            set { SetValue(Biz_AddButtonVisibilityProperty, value); }
        }
        public Visibility BizIconColumnVisibility
        {
            get { return (Visibility)GetValue(BizIconColumnVisibilityProperty); }
            set { SetValue(BizIconColumnVisibilityProperty, value); }
        }

        public Visibility BizIconInfoColumnVisibility
        {
            get { return (Visibility)GetValue(BizIconInfoColumnVisibilityProperty); }
            set { SetValue(BizIconInfoColumnVisibilityProperty, value); }
        }

        public static readonly DependencyProperty LabelContentProperty = DependencyProperty.Register("Biz_LabelContent", typeof(string), typeof(RFLangDataGrid), new UIPropertyMetadata("labeltext"));

        /// <summary>
        /// Label width is stored as an int with a default of 70, while header height and font size
        /// are doubles.
        /// </summary>
        public static readonly DependencyProperty LabelWidthProperty = DependencyProperty.Register("Biz_LabelWidth", typeof(int), typeof(RFLangDataGrid), new UIPropertyMetadata(70));

        /// <summary>
        /// The literal must be 22.0 and not 22, because metadata defaults must match the registered
        /// type exactly or Register throws.
        /// </summary>
        public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.Register("Biz_HeaderHeight", typeof(double), typeof(RFLangDataGrid), new UIPropertyMetadata(22.0));

        /// <summary>
        /// The registered name matches the CLR property Biz_GridHeaderVisibility; the XAML
        /// binding resolves by that name, so renaming either breaks the header binding.
        /// </summary>
        public static readonly DependencyProperty GridHeaderVisibilityProperty = DependencyProperty.Register("Biz_GridHeaderVisibility", typeof(DataGridHeadersVisibility), typeof(RFLangDataGrid), new UIPropertyMetadata(DataGridHeadersVisibility.Column));

        /// <summary>
        /// The default 12.0 is written as a double for the same reason as the header height.
        /// </summary>
        public static readonly DependencyProperty Biz_LabelFontSizeProperty = DependencyProperty.Register("Biz_LabelFontSize", typeof(double), typeof(RFLangDataGrid), new UIPropertyMetadata(12.0));

        /// <summary>
        /// Unlike the columns and the add button, the label is visible by default.
        /// </summary>
        public static readonly DependencyProperty Biz_LabelVisibilityProperty = DependencyProperty.Register("Biz_LabelVisibility", typeof(Visibility), typeof(RFLangDataGrid), new UIPropertyMetadata(Visibility.Visible));


        public string Biz_LabelContent
        {
            get { return (string)GetValue(LabelContentProperty); }
            set { SetValue(LabelContentProperty, value); }
        }
        public int Biz_LabelWidth
        {
            get { return (int)GetValue(LabelWidthProperty); }
            set { SetValue(LabelWidthProperty, value); }
        }

        public double Biz_HeaderHeight
        {
            get { return (double)GetValue(HeaderHeightProperty); }
            set { SetValue(HeaderHeightProperty, value); }
        }

        public DataGridHeadersVisibility Biz_GridHeaderVisibility
        {
            get { return (DataGridHeadersVisibility)GetValue(GridHeaderVisibilityProperty); }
            set { SetValue(GridHeaderVisibilityProperty, value); }
        }

        public double Biz_LabelFontSize
        {
            get { return (double)GetValue(Biz_LabelFontSizeProperty); }
            set { SetValue(Biz_LabelFontSizeProperty, value); }
        }

        public Visibility Biz_LabelVisibility
        {
            get { return (Visibility)GetValue(Biz_LabelVisibilityProperty); }
            set { SetValue(Biz_LabelVisibilityProperty, value); }
        }

        /// <summary>
        /// InitializeComponent must run first, since it creates the named elements and wires the
        /// click handlers.
        /// </summary>
        public RFLangDataGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The click is re-raised from the control itself, so subscribers see the control as the
        /// event source rather than the inner button.
        /// </summary>
        private void ADDHTMLPAGE_BUTTON_Click(object sender, RoutedEventArgs e)
        {
            RaiseClickEvent();
        }

        /// <summary>
        /// Routing through AddHandler lets ancestors or XAML attach handlers, and they receive the
        /// event as it bubbles up.
        /// </summary>
        public event RoutedEventHandler Biz_GetButtonClick
        {
            add { AddHandler(__Biz_GetClickEvent, value); }
            remove { RemoveHandler(__Biz_GetClickEvent, value); }
        }

        /// <summary>
        /// The method is protected virtual so a derived control can change how or when the click
        /// event is raised.
        /// </summary>
        protected virtual void RaiseClickEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RFLangDataGrid.__Biz_GetClickEvent);
            RaiseEvent(newEventArgs);
        }

        private void EDIT_BIG_TEXT_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag is expected to hold the TextBox being edited; the new editor uses
            // it as its binding source.
            TextBox element = (((Button)sender).Tag) as TextBox;
            // Because mw is dynamic, BIG_TEXT_AREA_DRAWER and BIG_TEXT_AREA are looked up at run
            // time on whatever window is the main window. If they are missing, a
            // RuntimeBinderException is thrown when the line runs.
            dynamic mw = Application.Current.MainWindow;
            TextBox newTextBox = new TextBox();
            newTextBox.VerticalAlignment = VerticalAlignment.Stretch;
            newTextBox.Width = 700;
            newTextBox.TextWrapping = TextWrapping.Wrap;
            newTextBox.AcceptsReturn = true;
            newTextBox.MinLines = 30;
            newTextBox.Padding = new Thickness(10);
            newTextBox.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            newTextBox.BorderThickness = new Thickness(0);
            newTextBox.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Honeydew);
            // The binding is TwoWay on TextBox.Text, which updates its source on LostFocus by
            // default. Typed text therefore reaches the original box when the large editor loses
            // focus.
            newTextBox.SetBinding(TextBox.TextProperty, new Binding { Source = element, Path = new PropertyPath("Text"), Mode = BindingMode.TwoWay, BindsDirectlyToSource = true });
            mw.BIG_TEXT_AREA_DRAWER.Children.Add(newTextBox);
            mw.BIG_TEXT_AREA.Visibility = Visibility.Visible;
            // The edit event is raised only after the editor is added and the area is visible, so
            // handlers see the opened state.
            RaiseEditEvent();
        }

        public event RoutedEventHandler BizEditBiggerTextClick
        {
            add { AddHandler(__Biz_GetEditEvent, value); }
            remove { RemoveHandler(__Biz_GetEditEvent, value); }
        }

        protected virtual void RaiseEditEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RFLangDataGrid.__Biz_GetEditEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Both routed events bubble, so any ancestor can handle them, and each registered name
        /// must be unique for this owner type.
        /// </summary>
        public static readonly RoutedEvent __Biz_GetClickEvent = EventManager.RegisterRoutedEvent("__Biz_GetClickEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFLangDataGrid));

        /// <summary>
        /// BizEditBiggerTextClick exposes this event, which is raised after the large editor has
        /// been opened.
        /// </summary>
        public static readonly RoutedEvent __Biz_GetEditEvent = EventManager.RegisterRoutedEvent("__Biz_GetEditEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFLangDataGrid));
    }
}
