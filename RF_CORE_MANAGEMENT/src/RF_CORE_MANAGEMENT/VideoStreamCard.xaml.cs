using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using TetrFramework;
using static RFCommon.GM;

namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Interaction logic for VideoStreamCard.xaml: a small window, opened when the camera starts,
    /// that shows the live webcam frame (gm._currentFrame), mirrored when gm.IsMirrorMode is set.
    /// </summary>
    public partial class VideoStreamCard : Window
    {
        private readonly DispatcherTimer frameTimer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(40) };

        public VideoStreamCard()
        {
            InitializeComponent();
            frameTimer.Tick += FrameTimer_Tick;
            Loaded += (s, e) => frameTimer.Start();
            Closed += (s, e) => frameTimer.Stop();
        }

        private void FrameTimer_Tick(object sender, EventArgs e)
        {
            var frame = gm._currentFrame;
            if (frame == null) return;
            Bitmap copy;
            // The frame is copied under the same lock the cards take when they grab a photo.
            lock (frame)
            {
                copy = frame.Clone() as Bitmap;
            }
            if (copy == null) return;
            using (copy)
            {
                VIDEO.Source = CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(copy);
            }
            VIDEO.RenderTransform = new ScaleTransform(gm.IsMirrorMode ? -1 : 1, 1);
        }
    }
}
