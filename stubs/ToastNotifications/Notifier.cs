// Stand-in for ToastNotifications.Notifier and ToastNotifications.Core.NotifierConfiguration
// (ToastNotifications package). The notifier shows each message as a coloured box in one borderless,
// topmost window placed by the configured position provider; the lifetime supervisor closes each box
// after its time and the oldest box when there are more than the maximum.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;

namespace ToastNotifications.Core
{
    public class NotifierConfiguration
    {
        public WindowPositionProvider PositionProvider { get; set; }
        public TimeAndCountBasedLifetimeSupervisor LifetimeSupervisor { get; set; }
        public Dispatcher Dispatcher { get; set; }
    }
}

namespace ToastNotifications
{
    public class Notifier
    {
        private readonly NotifierConfiguration _configuration = new NotifierConfiguration();
        private readonly List<Border> _shown = new List<Border>();
        private Window _window;
        private StackPanel _panel;

        public Notifier(Action<NotifierConfiguration> configureAction)
        {
            configureAction?.Invoke(_configuration);
            if (_configuration.Dispatcher == null)
                _configuration.Dispatcher = Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
        }

        /// <summary>Shows one message box; callable from any thread.</summary>
        internal void Show(string message, Color background)
        {
            Dispatcher dispatcher = _configuration.Dispatcher;
            if (!dispatcher.CheckAccess())
            {
                dispatcher.BeginInvoke(new Action(() => Show(message, background)));
                return;
            }

            EnsureWindow();
            var box = new Border
            {
                Background = new SolidColorBrush(background),
                CornerRadius = new CornerRadius(4),
                Padding = new Thickness(12, 8, 12, 8),
                Margin = new Thickness(0, 4, 0, 0),
                MinWidth = 250,
                MaxWidth = 400,
                Child = new TextBlock { Text = message ?? "", Foreground = Brushes.White, TextWrapping = TextWrapping.Wrap },
            };
            box.MouseLeftButtonDown += (s, e) => Close(box);
            _panel.Children.Add(box);
            _shown.Add(box);

            TimeAndCountBasedLifetimeSupervisor supervisor = _configuration.LifetimeSupervisor;
            if (supervisor != null)
            {
                while (_shown.Count > supervisor.MaximumCount)
                    Close(_shown[0]);
                var timer = new DispatcherTimer(DispatcherPriority.Normal, dispatcher) { Interval = supervisor.NotificationLifetime };
                timer.Tick += (s, e) => { timer.Stop(); Close(box); };
                timer.Start();
            }

            if (!_window.IsVisible)
                _window.Show();
            Place();
        }

        private void EnsureWindow()
        {
            if (_window != null)
                return;
            _panel = new StackPanel();
            _window = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                Topmost = true,
                ShowInTaskbar = false,
                ShowActivated = false,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                Content = _panel,
            };
            // Owned by the parent window, so it closes with it and does not keep the program running.
            Window parent = _configuration.PositionProvider?.ParentWindow;
            if (parent != null && parent.IsLoaded)
                _window.Owner = parent;
            _window.SizeChanged += (s, e) => Place();
            _window.Closed += (s, e) => { _window = null; _shown.Clear(); };
        }

        private void Place()
        {
            if (_window == null || _configuration.PositionProvider == null)
                return;
            Point p = _configuration.PositionProvider.GetPosition(_window.ActualWidth, _window.ActualHeight);
            _window.Left = p.X;
            _window.Top = p.Y;
        }

        private void Close(Border box)
        {
            if (!_shown.Remove(box))
                return;
            _panel.Children.Remove(box);
            if (_shown.Count == 0)
                _window.Hide();
        }
    }
}
