using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RFCommon
{
    /// <summary>
    /// Interaction logic for TetrWindowZoomImage.xaml
    /// </summary>
    public partial class TetrWindowZoomImage : Window
    {
        private double currentScale = 1.0;
        private void ScailingPhoto(object sender, MouseWheelEventArgs e)
        {
            // Zoom only while either Ctrl key is held, so plain wheel scrolling still reaches the
            // parent.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // 1.25 and 0.8 are reciprocals, so one notch in then one notch out returns exactly
                // to the previous scale.
                double zoomFactor = e.Delta > 0 ? 1.25 : 0.8; // Zoom in or out based on scroll direction
                Point zoomCenter = e.GetPosition(ZOOMED);

                ApplyZoom(zoomCenter, zoomFactor);
            }
        }
        private void ApplyZoom(Point zoomCenter, double zoomFactor)
        {
            // Scale compounds per notch: from 1.0, three notches in give 1.953125.
            double newScale = currentScale * zoomFactor;

            // Limiting the maximum zoom to avoid memory overflow
            newScale = Math.Max(newScale, 0.01);
            // With the 0.01 floor, the scale stays within 0.01 to 25 whatever the wheel delta.
            newScale = Math.Min(newScale, 25.0); // Never zoom beyond 25x

            // Adjusting zoom center relative to current image dimensions
            double relativeX = zoomCenter.X / ZOOMED.ActualWidth;
            double relativeY = zoomCenter.Y / ZOOMED.ActualHeight;

            // Calculating new margins to maintain zoom focus
            double topMargin = zoomCenter.Y - relativeY * ZOOMED.ActualHeight * newScale;
            double leftMargin = zoomCenter.X - relativeX * ZOOMED.ActualWidth * newScale;

            // Calculating the bounds for margins based on new scale
            double maxHorizontalMargin = leftMargin + ZOOMED.ActualWidth * newScale;
            double maxVerticalMargin = topMargin + ZOOMED.ActualHeight * newScale;

            // Clamping to avoid going too far out of screen
            topMargin = Math.Max(topMargin, ZOOMED.ActualHeight * (1 - newScale));
            topMargin = Math.Min(topMargin, 0);
            leftMargin = Math.Max(leftMargin, ZOOMED.ActualWidth * (1 - newScale));
            leftMargin = Math.Min(leftMargin, 0);

            // Applying the new scale to the ZOOMED image
            currentScale = newScale;
            // Only LayoutTransform is set, and it ignores RenderTransformOrigin; the placement
            // comes from the margins instead.
            ZOOMED.RenderTransformOrigin = new Point(0, 0);
            ZOOMED.LayoutTransform = new ScaleTransform(currentScale, currentScale);

            // Adjusting the Margin properties to keep the zoom focus in view
            ZOOMED.Margin = new Thickness(
                leftMargin,
                topMargin,
                -maxHorizontalMargin + ZOOMED.ActualWidth,
                -maxVerticalMargin + ZOOMED.ActualHeight
            );
        }
        public TetrWindowZoomImage(ImageSource imagesource, double size)
        {
            InitializeComponent();
            Height = size;
            Width = size;
            ZOOMED.Source = imagesource;
        }

        private void BTN_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
