/*
 * Four WPF controls that turn keys, context-menu clicks and property changes into bubbling routed
 * events for their containers to handle. TetrComboBox and TetrUltraGrid each build a context menu
 * in their constructor whose items raise the same events as their shortcut keys. TetrUltraGrid
 * also raises an event when its two-way Biz_Date changes, and a plain event on a row double-click.
 * TimerTextbox restarts a DispatcherTimer on every text change and reports once the typing pauses.
 * TetrLabeledComboBox owns no template: its constructor binds an inner ComboBox and caption to its
 * own dependency properties, and re-raises the combo's selection changes as its own event.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace TetrFramework
{
    /// <summary>ComboBox with "add new" (Insert key / context menu) and "select nothing" (Delete key / context menu)
    /// events, and the text of its popup search box.</summary>
    public class TetrComboBox : ComboBox
    {
        /// <summary>
        /// Registered with an empty-string default, so reading it before anything sets it yields ""
        /// rather than null.
        /// </summary>
        public static readonly DependencyProperty Biz_PopupSearchProperty =
            DependencyProperty.Register(nameof(Biz_PopupSearch), typeof(string), typeof(TetrComboBox), new PropertyMetadata(string.Empty));

        public string Biz_PopupSearch
        {
            get => (string)GetValue(Biz_PopupSearchProperty);
            set => SetValue(Biz_PopupSearchProperty, value);
        }

        /// <summary>
        /// Both events bubble with this combo as Source, so a handler on any ancestor element
        /// receives them.
        /// </summary>
        public static readonly RoutedEvent myADDButtonClickEvent =
            EventManager.RegisterRoutedEvent(nameof(myADDButtonClick), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TetrComboBox));
        public static readonly RoutedEvent mySELECT_NULL_ButtonClickEvent =
            EventManager.RegisterRoutedEvent(nameof(mySELECT_NULL_ButtonClick), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TetrComboBox));

        /// <summary>
        /// The add/remove accessors route subscriptions through AddHandler, so a handler attached
        /// in XAML or in code lands on the routed event.
        /// </summary>
        public event RoutedEventHandler myADDButtonClick
        {
            add => AddHandler(myADDButtonClickEvent, value);
            remove => RemoveHandler(myADDButtonClickEvent, value);
        }

        public event RoutedEventHandler mySELECT_NULL_ButtonClick
        {
            add => AddHandler(mySELECT_NULL_ButtonClickEvent, value);
            remove => RemoveHandler(mySELECT_NULL_ButtonClickEvent, value);
        }

        /// <summary>
        /// A ContextMenu set on this element in XAML is applied after this constructor runs and
        /// replaces these two items.
        /// </summary>
        public TetrComboBox()
        {
            var add = new MenuItem { Header = "+", InputGestureText = "Ins" };
            add.Click += (s, e) => RaiseAdd();
            var clear = new MenuItem { Header = "×", InputGestureText = "Del" };
            clear.Click += (s, e) => SelectNull();
            ContextMenu = new ContextMenu { Items = { add, clear } };
        }

        /// <summary>
        /// Insert raises the add event in any mode. Delete clears the selection only when the combo
        /// is not editable, so in an editable combo the key still deletes text in the edit box.
        /// Setting Handled and returning keeps the base ComboBox from also processing the key;
        /// every other key goes to the base class.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Insert) { RaiseAdd(); e.Handled = true; return; }
            if (e.Key == Key.Delete && !IsEditable) { SelectNull(); e.Handled = true; return; }
            base.OnKeyDown(e);
        }

        private void RaiseAdd() => RaiseEvent(new RoutedEventArgs(myADDButtonClickEvent, this));

        /// <summary>
        /// The selection is cleared before the event is raised, so handlers of
        /// mySELECT_NULL_ButtonClick already see SelectedItem as null.
        /// </summary>
        private void SelectNull()
        {
            SelectedItem = null;
            RaiseEvent(new RoutedEventArgs(mySELECT_NULL_ButtonClickEvent, this));
        }
    }

    /// <summary>DataGrid raising reload (F5), create (Insert), form fill (row double-click) and date-changed events.</summary>
    public class TetrUltraGrid : DataGrid
    {
        /// <summary>
        /// All three grid events bubble with the grid as Source, so the owning view can listen for
        /// them on a container.
        /// </summary>
        public static readonly RoutedEvent BizRELOAD_ClickedEvent =
            EventManager.RegisterRoutedEvent(nameof(BizRELOAD_Clicked), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TetrUltraGrid));
        public static readonly RoutedEvent BizCREATE_ClickedEvent =
            EventManager.RegisterRoutedEvent(nameof(BizCREATE_Clicked), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TetrUltraGrid));
        public static readonly RoutedEvent Biz_DateChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(Biz_DateChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TetrUltraGrid));

        public event RoutedEventHandler BizRELOAD_Clicked { add => AddHandler(BizRELOAD_ClickedEvent, value); remove => RemoveHandler(BizRELOAD_ClickedEvent, value); }
        public event RoutedEventHandler BizCREATE_Clicked { add => AddHandler(BizCREATE_ClickedEvent, value); remove => RemoveHandler(BizCREATE_ClickedEvent, value); }
        public event RoutedEventHandler Biz_DateChanged { add => AddHandler(Biz_DateChangedEvent, value); remove => RemoveHandler(Biz_DateChangedEvent, value); }

        /// <summary>Raised when a row is double-clicked: open the selected item's card.</summary>
        public event EventHandler Biz_FORM_FILL;

        /// <summary>Date the rows are shown for; a change raises Biz_DateChanged.</summary>
        public static readonly DependencyProperty Biz_DateProperty =
            DependencyProperty.Register(nameof(Biz_Date), typeof(DateTime?), typeof(TetrUltraGrid),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((TetrUltraGrid)d).RaiseEvent(new RoutedEventArgs(Biz_DateChangedEvent, d))));

        /// <summary>
        /// WPF runs the change callback only when the new value differs from the old one, so
        /// setting the same date twice raises Biz_DateChanged once. Setting null after a date also
        /// raises it.
        /// </summary>
        public DateTime? Biz_Date
        {
            get => (DateTime?)GetValue(Biz_DateProperty);
            set => SetValue(Biz_DateProperty, value);
        }

        /// <summary>Set by the owner while a filter is applied to the rows.</summary>
        public bool isFiltered { get; set; }

        /// <summary>
        /// These two menu items raise the same events as the F5 and Insert keys handled in
        /// OnKeyDown.
        /// </summary>
        public TetrUltraGrid()
        {
            var reload = new MenuItem { Header = "⟳", InputGestureText = "F5" };
            reload.Click += (s, e) => RaiseEvent(new RoutedEventArgs(BizRELOAD_ClickedEvent, this));
            var create = new MenuItem { Header = "+", InputGestureText = "Ins" };
            create.Click += (s, e) => RaiseEvent(new RoutedEventArgs(BizCREATE_ClickedEvent, this));
            ContextMenu = new ContextMenu { Items = { reload, create } };
        }

        /// <summary>
        /// F5 and Insert are marked handled and never reach the base DataGrid; all other keys keep
        /// the grid's normal behaviour.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.F5) { RaiseEvent(new RoutedEventArgs(BizRELOAD_ClickedEvent, this)); e.Handled = true; return; }
            if (e.Key == Key.Insert) { RaiseEvent(new RoutedEventArgs(BizCREATE_ClickedEvent, this)); e.Handled = true; return; }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// The base class runs first. Biz_FORM_FILL fires only when an item is selected and
        /// FindParent&lt;DataGridRow&gt; returns an element for the clicked source. Handlers
        /// receive EventArgs.Empty and must read SelectedItem themselves.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (SelectedItem != null && (e.OriginalSource as DependencyObject)?.FindParent<DataGridRow>() != null)
                Biz_FORM_FILL?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>TextBox raising TimerTextChanged once typing has paused for Delay milliseconds.</summary>
    public class TimerTextbox : TextBox
    {
        /// <summary>
        /// One timer per textbox. It serves as the pause detector and runs only between a text
        /// change and the next tick.
        /// </summary>
        private readonly DispatcherTimer timer;

        public event EventHandler TimerTextChanged;

        /// <summary>
        /// The value is in milliseconds: setting 300 gives a 300 ms interval. The getter casts
        /// TotalMilliseconds to int, dropping any fraction.
        /// </summary>
        public int Delay { get => (int)timer.Interval.TotalMilliseconds; set => timer.Interval = TimeSpan.FromMilliseconds(value); }

        /// <summary>
        /// The default pause is 500 ms. Because the tick handler stops the timer before raising
        /// TimerTextChanged, one pause gives exactly one event.
        /// </summary>
        public TimerTextbox()
        {
            timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
            timer.Tick += (s, e) => { timer.Stop(); TimerTextChanged?.Invoke(this, EventArgs.Empty); };
        }

        /// <summary>
        /// Stop followed by Start restarts the countdown. If "a", "b" and "c" are typed 100 ms
        /// apart, the event fires once, 500 ms after "c". Text set from code starts the countdown
        /// the same way.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            timer.Stop();
            timer.Start();
        }
    }

    /// <summary>A caption and a ComboBox side by side.</summary>
    public class TetrLabeledComboBox : UserControl
    {
        public static readonly DependencyProperty Biz_LabelProperty =
            DependencyProperty.Register(nameof(Biz_Label), typeof(string), typeof(TetrLabeledComboBox));
        public static readonly DependencyProperty BizItemsSourceProperty =
            DependencyProperty.Register(nameof(BizItemsSource), typeof(IEnumerable), typeof(TetrLabeledComboBox));
        public static readonly DependencyProperty BizDisplayMemberPathProperty =
            DependencyProperty.Register(nameof(BizDisplayMemberPath), typeof(string), typeof(TetrLabeledComboBox));
        public static readonly DependencyProperty BizSelectedValuePathProperty =
            DependencyProperty.Register(nameof(BizSelectedValuePath), typeof(string), typeof(TetrLabeledComboBox));
        /// <summary>
        /// BizSelectedValue binds two-way by default, so an outer binding receives the value the
        /// user picks in the inner combo.
        /// </summary>
        public static readonly DependencyProperty BizSelectedValueProperty =
            DependencyProperty.Register(nameof(BizSelectedValue), typeof(object), typeof(TetrLabeledComboBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Two-way by default as well, so the owner can open the drop-down from code and also learn
        /// when the user closes it.
        /// </summary>
        public static readonly DependencyProperty Biz_IsDropDownOpenProperty =
            DependencyProperty.Register(nameof(Biz_IsDropDownOpen), typeof(bool), typeof(TetrLabeledComboBox),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly RoutedEvent Biz_ComboSelectionChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(Biz_ComboSelectionChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TetrLabeledComboBox));

        public event RoutedEventHandler Biz_ComboSelectionChanged
        {
            add => AddHandler(Biz_ComboSelectionChangedEvent, value);
            remove => RemoveHandler(Biz_ComboSelectionChangedEvent, value);
        }

        public string Biz_Label { get => (string)GetValue(Biz_LabelProperty); set => SetValue(Biz_LabelProperty, value); }
        public IEnumerable BizItemsSource { get => (IEnumerable)GetValue(BizItemsSourceProperty); set => SetValue(BizItemsSourceProperty, value); }
        public string BizDisplayMemberPath { get => (string)GetValue(BizDisplayMemberPathProperty); set => SetValue(BizDisplayMemberPathProperty, value); }
        public string BizSelectedValuePath { get => (string)GetValue(BizSelectedValuePathProperty); set => SetValue(BizSelectedValuePathProperty, value); }
        public object BizSelectedValue { get => GetValue(BizSelectedValueProperty); set => SetValue(BizSelectedValueProperty, value); }
        public bool Biz_IsDropDownOpen { get => (bool)GetValue(Biz_IsDropDownOpenProperty); set => SetValue(Biz_IsDropDownOpenProperty, value); }

        /// <summary>
        /// The bindings use Source = this, so they read this control's own properties and do not
        /// depend on DataContext. The label is docked left, and the combo, as the last DockPanel
        /// child, fills the remaining width.
        /// </summary>
        public TetrLabeledComboBox()
        {
            var label = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 6, 0) };
            label.SetBinding(TextBlock.TextProperty, new Binding(nameof(Biz_Label)) { Source = this });
            var combo = new ComboBox();
            combo.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(BizItemsSource)) { Source = this });
            combo.SetBinding(ItemsControl.DisplayMemberPathProperty, new Binding(nameof(BizDisplayMemberPath)) { Source = this });
            combo.SetBinding(Selector.SelectedValuePathProperty, new Binding(nameof(BizSelectedValuePath)) { Source = this });
            // Values flow in both directions: outer binding to BizSelectedValue to the inner
            // combo's SelectedValue, and back when the user selects.
            combo.SetBinding(Selector.SelectedValueProperty, new Binding(nameof(BizSelectedValue)) { Source = this, Mode = BindingMode.TwoWay });
            combo.SetBinding(ComboBox.IsDropDownOpenProperty, new Binding(nameof(Biz_IsDropDownOpen)) { Source = this, Mode = BindingMode.TwoWay });
            // The inner combo's selection change is re-raised as a bubbling event whose Source is
            // this labeled control, not the inner ComboBox.
            combo.SelectionChanged += (s, e) => RaiseEvent(new RoutedEventArgs(Biz_ComboSelectionChangedEvent, this));
            DockPanel.SetDock(label, Dock.Left);
            Content = new DockPanel { Children = { label, combo } };
        }
    }
}
