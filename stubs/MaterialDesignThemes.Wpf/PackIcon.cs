// Stand-in for MaterialDesignThemes.Wpf.PackIcon and PackIconKind (MaterialDesignThemes package).
// PackIconKind holds only the icon names the program uses; the numbers are this stand-in's own, so
// an icon number stored by the original library's numbering (ObjectFamily.Icon) shows no glyph here.
// PackIcon draws a plain text symbol for its Kind in its Foreground brush.
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]
[assembly: XmlnsPrefix("http://materialdesigninxaml.net/winfx/xaml/themes", "materialDesign")]

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        None,
        Abc,
        Account,
        ArrowLeft,
        Barcode,
        Bug,
        Camera,
        CameraOff,
        CameraOffOutline,
        CameraOutline,
        CheckboxMarkedCircle,
        ChevronDown,
        Close,
        ContentSave,
        Delete,
        Hand,
        Label,
        Lightbulb,
        MinusBoxMultiple,
        PlusBoxMultiple,
        QrcodeScan,
        QuestionMarkCircle,
        Star,
        TagOutline,
        Update,
        Webcam,
        WebcamOff,
        WindowMaximize,
        WindowMinimize,
        Magnify,
        Pencil,
        Plus,
    }

    public class PackIcon : Control
    {
        private static readonly Dictionary<PackIconKind, string> Glyphs = new Dictionary<PackIconKind, string>
        {
            { PackIconKind.Abc, "abc" },
            { PackIconKind.Account, "\U0001F464" },
            { PackIconKind.ArrowLeft, "\u2190" },
            { PackIconKind.Barcode, "\u2225\u2225" },
            { PackIconKind.Bug, "\U0001F41E" },
            { PackIconKind.Camera, "\U0001F4F7" },
            { PackIconKind.CameraOff, "\u2298" },
            { PackIconKind.CameraOffOutline, "\u2298" },
            { PackIconKind.CameraOutline, "\U0001F4F7" },
            { PackIconKind.CheckboxMarkedCircle, "\u2714" },
            { PackIconKind.ChevronDown, "\u25BE" },
            { PackIconKind.Close, "\u2715" },
            { PackIconKind.ContentSave, "\U0001F4BE" },
            { PackIconKind.Delete, "\U0001F5D1" },
            { PackIconKind.Hand, "\u270B" },
            { PackIconKind.Label, "\U0001F3F7" },
            { PackIconKind.Lightbulb, "\U0001F4A1" },
            { PackIconKind.MinusBoxMultiple, "\u229F" },
            { PackIconKind.PlusBoxMultiple, "\u229E" },
            { PackIconKind.QrcodeScan, "\u25A6" },
            { PackIconKind.QuestionMarkCircle, "?" },
            { PackIconKind.Star, "\u2605" },
            { PackIconKind.TagOutline, "\U0001F3F7" },
            { PackIconKind.Update, "\u27F3" },
            { PackIconKind.Webcam, "\U0001F4F9" },
            { PackIconKind.WebcamOff, "\u2298" },
            { PackIconKind.WindowMaximize, "\u25A1" },
            { PackIconKind.WindowMinimize, "\u2581" },
            { PackIconKind.Magnify, "\U0001F50D" },
            { PackIconKind.Pencil, "\u270E" },
            { PackIconKind.Plus, "+" },
        };

        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            nameof(Kind), typeof(PackIconKind), typeof(PackIcon),
            new FrameworkPropertyMetadata(PackIconKind.None, FrameworkPropertyMetadataOptions.AffectsRender));

        static PackIcon()
        {
            // Foreground is inherited from the parent (a button's text colour) and redraws the glyph.
            ForegroundProperty.OverrideMetadata(typeof(PackIcon),
                new FrameworkPropertyMetadata(SystemColors.ControlTextBrush,
                    FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender));
        }

        public PackIcon()
        {
            Width = 16;
            Height = 16;
        }

        public PackIconKind Kind
        {
            get => (PackIconKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }

        protected override void OnRender(DrawingContext dc)
        {
            // A transparent background keeps the whole icon area clickable.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            if (!Glyphs.TryGetValue(Kind, out string glyph))
                return;
            double size = System.Math.Min(RenderSize.Width, RenderSize.Height);
            if (size <= 0)
                return;
            // The symbol is set in Segoe UI Symbol at 0.8 of the smaller side and centred on both
            // axes. For the default 16 by 16 that is 12.8 units. The library's PackIcon instead
            // stretches a vector path to fill the control.
            var text = new FormattedText(glyph, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface(new FontFamily("Segoe UI Symbol"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                size * 0.8, Foreground ?? SystemColors.ControlTextBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            dc.DrawText(text, new Point((RenderSize.Width - text.Width) / 2, (RenderSize.Height - text.Height) / 2));
        }
    }
}
