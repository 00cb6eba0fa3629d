/*
 * Navigation bar control that turns clicks on its tagged buttons into eight bubbling routed
 * events: back, save, history, clean, read antenna, generate, delete and print. BTN_Click reads
 * the clicked button's Tag and calls the matching protected Raise method, which fires the event
 * from this control so any ancestor can handle it. Each action has a Visibility dependency
 * property that hosts can set or bind; back and save start Visible and the other six start
 * Collapsed. Further dependency properties hold a message string, a color name and three ICommand
 * values, all stored by the dependency property system rather than in fields.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RF_CORE_MANAGEMENT.UI
{
    public partial class RFNav : UserControl
    {
        public RFNav()
        {
            // Builds the visual tree from the XAML half of this partial class; elements named in
            // the markup are null until this call returns.
            InitializeComponent();
        }

        // Routed event BACK_Click
        public static readonly RoutedEvent __BACKClickEvent =
            EventManager.RegisterRoutedEvent("BackClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFNav));

        /// <summary>
        /// Wraps the routed event so code and XAML can subscribe with += or an attribute;
        /// AddHandler stores handlers on this element, not in a delegate field. Because the event
        /// bubbles, an ancestor can also handle __BACKClickEvent without holding a reference to
        /// this control.
        /// </summary>
        public event RoutedEventHandler BizBACK_Clicked
        {
            add { AddHandler(__BACKClickEvent, value); }
            remove { RemoveHandler(__BACKClickEvent, value); }
        }

        // Routed event SAVE_Click
        public static readonly RoutedEvent __SAVEClickEvent =
            EventManager.RegisterRoutedEvent("SaveClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFNav));

        /// <summary>
        /// Same wrapper pattern as back; the registered name is SaveClick, which differs from this
        /// CLR event name.
        /// </summary>
        public event RoutedEventHandler BizSAVE_Clicked
        {
            add { AddHandler(__SAVEClickEvent, value); }
            remove { RemoveHandler(__SAVEClickEvent, value); }
        }

        // HISTORY

        public static readonly RoutedEvent __HISTORYClickEvent =
            EventManager.RegisterRoutedEvent("HistoryClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFNav));

        /// <summary>
        /// Bubbling event for the HISTORY-tagged button, raised in this class by
        /// RaiseHISTORYClickEvent.
        /// </summary>
        public event RoutedEventHandler BizHISTORY_Clicked
        {
            add { AddHandler(__HISTORYClickEvent, value); }
            remove { RemoveHandler(__HISTORYClickEvent, value); }
        }

        // CLEAN

        public static readonly RoutedEvent __CLEANClickEvent =
            EventManager.RegisterRoutedEvent("CleanClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFNav));

        /// <summary>
        /// Bubbling event for the CLEAN-tagged button, raised in this class by
        /// RaiseCLEANClickEvent.
        /// </summary>
        public event RoutedEventHandler BizCLEAN_Clicked
        {
            add { AddHandler(__CLEANClickEvent, value); }
            remove { RemoveHandler(__CLEANClickEvent, value); }
        }

        // READ ANTENA

        public static readonly RoutedEvent __READANTENAClickEvent =
            EventManager.RegisterRoutedEvent("ReadAntenaClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFNav));

        /// <summary>
        /// Bubbling event for the READANTENA-tagged button, raised in this class by
        /// RaiseREADANTENAClickEvent.
        /// </summary>
        public event RoutedEventHandler BizREADANTENA_Clicked
        {
            add { AddHandler(__READANTENAClickEvent, value); }
            remove { RemoveHandler(__READANTENAClickEvent, value); }
        }

        // GENERATE

        public static readonly RoutedEvent __GENERATEClickEvent =
            EventManager.RegisterRoutedEvent("GenerateClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFNav));

        /// <summary>
        /// Bubbling event for the GENERATE-tagged button, raised in this class by
        /// RaiseGENERATEClickEvent.
        /// </summary>
        public event RoutedEventHandler BizGENERATE_Clicked
        {
            add { AddHandler(__GENERATEClickEvent, value); }
            remove { RemoveHandler(__GENERATEClickEvent, value); }
        }

        // DELETE

        public static readonly RoutedEvent __DELETEClickEvent =
            EventManager.RegisterRoutedEvent("DeleteClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFNav));

        /// <summary>
        /// Bubbling event for the DELETE-tagged button, raised in this class by
        /// RaiseDELETEClickEvent.
        /// </summary>
        public event RoutedEventHandler BizDELETE_Clicked
        {
            add { AddHandler(__DELETEClickEvent, value); }
            remove { RemoveHandler(__DELETEClickEvent, value); }
        }

        // PRINT

        public static readonly RoutedEvent __PRINTClickEvent =
            EventManager.RegisterRoutedEvent("PrintClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFNav));

        /// <summary>
        /// Bubbling event for the PRINT-tagged button, raised in this class by
        /// RaisePRINTClickEvent.
        /// </summary>
        public event RoutedEventHandler BizPRINT_Clicked
        {
            add { AddHandler(__PRINTClickEvent, value); }
            remove { RemoveHandler(__PRINTClickEvent, value); }
        }

        // GENERATE

        protected virtual void RaiseGENERATEClickEvent()
        {
            // The args carry only the routed event identifier; RaiseEvent sets Source to this
            // control, so handlers see RFNav as the source rather than the inner Button.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RFNav.__GENERATEClickEvent);
            RaiseEvent(newEventArgs);
        }

        // READANTENA

        protected virtual void RaiseREADANTENAClickEvent()
        {
            // Protected virtual, like every Raise method here, so a subclass can override it to
            // add work before raising or to stop the event entirely.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RFNav.__READANTENAClickEvent);
            RaiseEvent(newEventArgs);
        }

        // CLEAN

        protected virtual void RaiseCLEANClickEvent()
        {
            // Builds fresh args on every call; handlers that set Handled only stop bubbling for
            // that one click.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RFNav.__CLEANClickEvent);
            RaiseEvent(newEventArgs);
        }

        // HISTORY

        protected virtual void RaiseHISTORYClickEvent()
        {
            // Same pattern as the other Raise methods; BTN_Click checks HISTORY last of the eight
            // tags.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RFNav.__HISTORYClickEvent);
            RaiseEvent(newEventArgs);
        }

        // BACK
        protected virtual void RaiseBACKClickEvent()
        {
            // Raises the back event; BTN_Click checks the BACK tag first.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RFNav.__BACKClickEvent);
            RaiseEvent(newEventArgs);
        }

        // SAVE
        protected virtual void RaiseSAVEClickEvent()
        {
            // Raises the save event; this is separate from SaveCommand, which nothing here
            // executes.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RFNav.__SAVEClickEvent);
            RaiseEvent(newEventArgs);
        }

        // DELETE
        protected virtual void RaiseDELETEClickEvent()
        {
            // Raises the delete event; this is separate from DeleteCommand, which nothing here
            // executes.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RFNav.__DELETEClickEvent);
            RaiseEvent(newEventArgs);
        }

        // PRINT

        protected virtual void RaisePRINTClickEvent()
        {
            // Raises the print event for a button tagged PRINT.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(RFNav.__PRINTClickEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// The registered name matches the CLR property name. The wrapper must only call GetValue
        /// and SetValue, because XAML and bindings set the value directly and skip the wrapper. The
        /// default is Visible, so this reads Visible until a host sets it.
        /// </summary>
        public static readonly DependencyProperty Biz_BACKVisibilityProperty = DependencyProperty.Register("Biz_BACK_IsVisible", typeof(Visibility),
            typeof(RFNav), new UIPropertyMetadata((Visibility.Visible)));

        public Visibility Biz_BACK_IsVisible
        {
            get { return (Visibility)GetValue(Biz_BACKVisibilityProperty); }
            set { SetValue(Biz_BACKVisibilityProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SaveVisibility.  This enables animation, styling, binding, etc...  

        public static readonly DependencyProperty Biz_SAVEVisibilityProperty = DependencyProperty.Register("Biz_SAVE_IsVisible", typeof(Visibility),
            typeof(RFNav), new UIPropertyMetadata((Visibility.Visible)));

        /// <summary>
        /// Defaults to Visible, the same as back; all six other action visibilities default to
        /// Collapsed.
        /// </summary>
        public Visibility Biz_SAVE_IsVisible
        {
            get { return (Visibility)GetValue(Biz_SAVEVisibilityProperty); }
            set { SetValue(Biz_SAVEVisibilityProperty, value); }
        }

        // HISTORY
        
        // Using a DependencyProperty as the backing store for HistoryVisibility.  This enables animation, styling, binding, etc...  

        public static readonly DependencyProperty Biz_HISTORYVisibilityProperty = DependencyProperty.Register("Biz_HISTORY_IsVisible", typeof(Visibility),
            typeof(RFNav), new UIPropertyMetadata((Visibility.Collapsed)));

        /// <summary>
        /// Defaults to Collapsed, so a host must set Visible explicitly for this action.
        /// </summary>
        public Visibility Biz_HISTORY_IsVisible
        {
            get { return (Visibility)GetValue(Biz_HISTORYVisibilityProperty); }
            set { SetValue(Biz_HISTORYVisibilityProperty, value); }
        }

        // CLEAN


        // Using a DependencyProperty as the backing store for CleanVisibility.  This enables animation, styling, binding, etc...  

        public static readonly DependencyProperty Biz_CLEANVisibilityProperty = DependencyProperty.Register("Biz_CLEAN_IsVisible", typeof(Visibility),
            typeof(RFNav), new UIPropertyMetadata((Visibility.Collapsed)));

        /// <summary>
        /// Collapsed by default; Visibility.Hidden would keep the button's layout space, while
        /// Collapsed does not.
        /// </summary>
        public Visibility Biz_CLEAN_IsVisible
        {
            get { return (Visibility)GetValue(Biz_CLEANVisibilityProperty); }
            set { SetValue(Biz_CLEANVisibilityProperty, value); }
        }

        // READANTENA


        // Using a DependencyProperty as the backing store for ReadAntenaVisibility.  This enables animation, styling, binding, etc...  

        public static readonly DependencyProperty Biz_READANTENAVisibilityProperty = DependencyProperty.Register("Biz_READANTENA_IsVisible", typeof(Visibility),
            typeof(RFNav), new UIPropertyMetadata((Visibility.Collapsed)));

        /// <summary>
        /// Collapsed by default; the property name is spelled READANTENA to match the tag string
        /// and event name.
        /// </summary>
        public Visibility Biz_READANTENA_IsVisible
        {
            get { return (Visibility)GetValue(Biz_READANTENAVisibilityProperty); }
            set { SetValue(Biz_READANTENAVisibilityProperty, value); }
        }

        // GENERATE

        // Using a DependencyProperty as the backing store for GenerateVisibility.  This enables animation, styling, binding, etc...  

        public static readonly DependencyProperty Biz_GENERATEVisibilityProperty = DependencyProperty.Register("Biz_GENERATE_IsVisible", typeof(Visibility),
            typeof(RFNav), new UIPropertyMetadata((Visibility.Collapsed)));

        /// <summary>
        /// Collapsed by default, like clean, read antenna, delete and print.
        /// </summary>
        public Visibility Biz_GENERATE_IsVisible
        {
            get { return (Visibility)GetValue(Biz_GENERATEVisibilityProperty); }
            set { SetValue(Biz_GENERATEVisibilityProperty, value); }
        }

        // DELETE

        // Using a DependencyProperty as the backing store for DeleteVisibility.  This enables animation, styling, binding, etc...  

        public static readonly DependencyProperty Biz_DELETEVisibilityProperty = DependencyProperty.Register("Biz_DELETE_IsVisible", typeof(Visibility),
            typeof(RFNav), new UIPropertyMetadata((Visibility.Collapsed)));

        /// <summary>
        /// Collapsed by default; a host can set it and DeleteCommand independently of each other.
        /// </summary>
        public Visibility Biz_DELETE_IsVisible
        {
            get { return (Visibility)GetValue(Biz_DELETEVisibilityProperty); }
            set { SetValue(Biz_DELETEVisibilityProperty, value); }
        }

        // PRINT


        // Using a DependencyProperty as the backing store for PrintVisibility.  This enables animation, styling, binding, etc...  

        public static readonly DependencyProperty Biz_PRINTVisibilityProperty = DependencyProperty.Register("Biz_PRINT_IsVisible", typeof(Visibility),
            typeof(RFNav), new UIPropertyMetadata((Visibility.Collapsed)));

        /// <summary>
        /// Collapsed by default, the last of the eight per-action visibilities.
        /// </summary>
        public Visibility Biz_PRINT_IsVisible
        {
            get { return (Visibility)GetValue(Biz_PRINTVisibilityProperty); }
            set { SetValue(Biz_PRINTVisibilityProperty, value); }
        }

        // GENERAL

        public static readonly DependencyProperty BizMessageProperty = DependencyProperty.Register("BizMessage", typeof(string), typeof(RFNav), new UIPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// The metadata passes only a null change callback, so the default is null and no code in
        /// this class reacts when the message changes.
        /// </summary>
        public string BizMessage
        {
            get { return (string)GetValue(BizMessageProperty); }
            set { SetValue(BizMessageProperty, value); }
        }

        /// <summary>
        /// Stored as a plain string with the default "LightGray", not as a Brush; turning it into a
        /// color happens wherever the value is consumed.
        /// </summary>
        public static readonly DependencyProperty BizColorProperty = DependencyProperty.Register("BizColor", typeof(string), typeof(RFNav), new UIPropertyMetadata("LightGray"));

        public string BizColor
        {
            get { return (string)GetValue(BizColorProperty); }
            set { SetValue(BizColorProperty, value); }
        }

        // EVT

        private void BTN_Click(object sender, RoutedEventArgs e)
        {
            // Senders that are not Buttons are ignored. Tag.ToString() runs on each check, so
            // every button using this handler needs a non-null Tag, or a NullReferenceException is
            // thrown.
            if (sender is Button)
            {
                // Tags are compared with ordinal, case-sensitive ==, so a Tag of "Save" or any tag
                // outside these eight raises nothing. The checks are separate ifs, but the strings
                // all differ, so at most one matches per click. For example, Tag "PRINT" fails the
                // first six tests and then raises the print event.
                if (((Button)sender).Tag.ToString() == "BACK")
                {
                    RaiseBACKClickEvent();
                }
                if (((Button)sender).Tag.ToString() == "SAVE")
                {
                    RaiseSAVEClickEvent();
                }
                if (((Button)sender).Tag.ToString() == "CLEAN")
                {
                    RaiseCLEANClickEvent();
                }
                if (((Button)sender).Tag.ToString() == "READANTENA")
                {
                    RaiseREADANTENAClickEvent();
                }
                if (((Button)sender).Tag.ToString() == "GENERATE")
                {
                    RaiseGENERATEClickEvent();
                }
                if (((Button)sender).Tag.ToString() == "DELETE")
                {
                    RaiseDELETEClickEvent();
                }
                if (((Button)sender).Tag.ToString() == "PRINT")
                {
                    RaisePRINTClickEvent();
                }
                if (((Button)sender).Tag.ToString() == "HISTORY")
                {
                    RaiseHISTORYClickEvent();
                }
            }
        }

        /// <summary>
        /// No metadata is given, so the value defaults to null; nothing in this class calls
        /// Execute, so the value only matters to whatever binds to it.
        /// </summary>
        public ICommand SaveCommand
        {
            get { return (ICommand)GetValue(SaveCommandProperty); }
            set { SetValue(SaveCommandProperty, value); }
        }

        /// <summary>
        /// It is declared after its wrapper, which is fine: the wrapper is a property, and static
        /// fields are initialized before any instance can call it.
        /// </summary>
        public static readonly DependencyProperty SaveCommandProperty = DependencyProperty.Register("SaveCommand", typeof(ICommand), typeof(RFNav));

        /// <summary>
        /// Defaults to null like the other command properties; it is set or bound independently of
        /// BizDELETE_Clicked and Biz_DELETE_IsVisible.
        /// </summary>
        public ICommand DeleteCommand
        {
            get { return (ICommand)GetValue(DeleteCommandProperty); }
            set { SetValue(DeleteCommandProperty, value); }
        }

        public static readonly DependencyProperty DeleteCommandProperty = DependencyProperty.Register("DeleteCommand", typeof(ICommand), typeof(RFNav));

        /// <summary>
        /// Defaults to null; the generate action has both this command slot and the
        /// BizGENERATE_Clicked routed event.
        /// </summary>
        public ICommand GenerateCommand
        {
            get { return (ICommand)GetValue(GenerateCommandProperty); }
            set { SetValue(GenerateCommandProperty, value); }
        }

        public static readonly DependencyProperty GenerateCommandProperty = DependencyProperty.Register("GenerateCommand", typeof(ICommand), typeof(RFNav));
    }
}
