/*
 * A WPF user control that edits an image held by a CLASS_IMAGE_EDITABLE taken from its
 * DataContext. It can load the image from a file dialog or a dropped file, resize, crop, recolour,
 * rotate, make white transparent, clear, zoom or save it. Most actions write their result into
 * thisIMAGECLASS.ImageBin and then raise a bubbling routed event, so a parent control can react
 * after the bytes have changed. thisIMAGECLASS is shared state, refreshed on construction, on
 * DataContextChanged and on Loaded, and every button handler that edits the image depends on it
 * being set first. The dependency properties expose image bytes, sizes and display flags for
 * binding.
 */
using RFCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TetrFramework;

namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Interaction logic for RFImageEx.xaml
    /// </summary>
    public partial class RFImageEx : UserControl
    {
        /// <summary>
        /// Subscribing to DataContextChanged before reading DataContext means a context assigned
        /// later still reaches thisIMAGECLASS. The read here only picks up a context already
        /// present, and gives null when DataContext is not a CLASS_IMAGE_EDITABLE.
        /// </summary>
        public RFImageEx()
        {            
            InitializeComponent();
            DataContextChanged += RFImageEx_DataContextChanged;

            thisIMAGECLASS = this.DataContext as CLASS_IMAGE_EDITABLE;
           
        }
        /// <summary>
        /// The object being edited. The add, rotate, crop, transparent and change-colour paths
        /// write ImageBin through this field directly, so they need DataContext to be a
        /// CLASS_IMAGE_EDITABLE before any button is clicked.
        /// </summary>
        public CLASS_IMAGE_EDITABLE thisIMAGECLASS = null;

        /// <summary>
        /// This repaints the image and takes the new DataContext as thisIMAGECLASS, so edits go
        /// to the object now shown.
        /// </summary>
        private void RFImageEx_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            thisIMAGECLASS = DataContext as CLASS_IMAGE_EDITABLE;
            BackImage.InvalidateVisual();
        }

        public static readonly DependencyProperty BizImageSourceProperty =
            DependencyProperty.Register("BizImageSource", typeof(ImageSource), typeof(RFImageEx));

        /// <summary>
        /// The extra work in this setter runs only when code assigns the CLR property. A binding or
        /// a direct SetValue call updates the dependency property without going through these
        /// lines.
        /// </summary>
        public ImageSource BizImageSource
        {
            get => (ImageSource)GetValue(BizImageSourceProperty);
            set
            {
                SetValue(BizImageSourceProperty, value);

                // automatically update the other property values
                if (value != null)
                {
                    BizImageInBytes = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(value as BitmapSource);
                    // The image is converted a second time here just to get its length. -1 marks a
                    // conversion that returned null, so a caller can tell "no bytes" apart from a
                    // real size.
                    BizOptimizedSizeInBytes = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(value as BitmapSource)?.Length ?? -1;
                    if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                    // Forces BackImage to redraw so the new source shows at once rather than on
                    // the next layout pass.
                    BackImage.InvalidateVisual();
                }
            }
        }

        public static event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        
        public static readonly DependencyProperty BizImageInBytesProperty =
            DependencyProperty.Register("BizImageInBytes", typeof(byte[]), typeof(RFImageEx));

        public byte[] BizImageInBytes
        {
            get => (byte[])GetValue(BizImageInBytesProperty);
            set
            {
               
                SetValue(BizImageInBytesProperty, value);
            }
        }


        public static readonly DependencyProperty BizImageSaveQueryProperty =
           DependencyProperty.Register("BizImageSaveQuery", typeof(string), typeof(RFImageEx));

        public string BizImageSaveQuery
        {
            get => (string)GetValue(BizImageSaveQueryProperty);
            set
            {
                SetValue(BizImageSaveQueryProperty, value);
            }
        }

        public static readonly DependencyProperty BizImageInBytesAsSourceProperty =
            DependencyProperty.Register("BizImageInBytesAsSource", typeof(IList<byte>), typeof(RFImageEx));

        public IList<byte> BizImageInBytesAsSource
        {
            get => (IList<byte>)GetValue(BizImageInBytesAsSourceProperty);
            set => SetValue(BizImageInBytesAsSourceProperty, value);
        }

        public static readonly DependencyProperty BizOptimizedSizeInBytesProperty =
            DependencyProperty.Register("BizOptimizedSizeInBytes", typeof(int), typeof(RFImageEx));

        public int BizOptimizedSizeInBytes
        {
            get => (int)GetValue(BizOptimizedSizeInBytesProperty);
            set
            {
                SetValue(BizOptimizedSizeInBytesProperty, value);
            }
        }


        /// <summary>
        /// Set only by outside code. Together with BizOptimizedSizeInBytes it can show a size
        /// before and after optimisation.
        /// </summary>
        public static readonly DependencyProperty BizOptimizedSizeInBytesBeforeProperty =
            DependencyProperty.Register("BizOptimizedSizeInBytesBefore", typeof(int), typeof(RFImageEx));

        public int BizOptimizedSizeInBytesBefore
        {
            get => (int)GetValue(BizOptimizedSizeInBytesBeforeProperty);
            set
            {
                SetValue(BizOptimizedSizeInBytesBeforeProperty, value);
            }
        }


        public static readonly DependencyProperty BizOrdinalNoProperty =
            DependencyProperty.Register("BizOrdinalNo", typeof(int), typeof(RFImageEx));

        public int BizOrdinalNo
        {
            get => (int)GetValue(BizOrdinalNoProperty);
            set
            {
                SetValue(BizOrdinalNoProperty, value);
            }
        }

        public static readonly DependencyProperty BizDateTimeProperty =
          DependencyProperty.Register("BizDateTime", typeof(DateTime?), typeof(RFImageEx));

        public DateTime? BizDateTime
        {
            get => (DateTime?)GetValue(BizDateTimeProperty);
            set
            {
                SetValue(BizDateTimeProperty, value);
            }
        }


        /// <summary>
        /// Defaults to 100 when nothing is bound or set.
        /// </summary>
        public static readonly DependencyProperty BizOptimizedSizePixelsProperty =
            DependencyProperty.Register("BizOptimizedSizePixels", typeof(int), typeof(RFImageEx), new PropertyMetadata(100));

        public int BizOptimizedSizePixels
        {
            get => (int)GetValue(BizOptimizedSizePixelsProperty);
            set => SetValue(BizOptimizedSizePixelsProperty, value);
        }

        public static readonly DependencyProperty BizAutoChangeColorProperty =
            DependencyProperty.Register("BizAutoChangeColor", typeof(bool), typeof(RFImageEx));

        public bool BizAutoChangeColor
        {
            get => (bool)GetValue(BizAutoChangeColorProperty);
            set => SetValue(BizAutoChangeColorProperty, value);
        }
        /// <summary>
        /// Defaults to true, unlike BizAutoChangeColor, which defaults to false.
        /// </summary>
        public static readonly DependencyProperty BizAutoCropProperty =
            DependencyProperty.Register("BizAutoCrop", typeof(bool), typeof(RFImageEx), new PropertyMetadata(true));

        public bool BizAutoCrop
        {
            get => (bool)GetValue(BizAutoCropProperty);
            set => SetValue(BizAutoCropProperty, value);
        }

        /// <summary>
        /// Starts Collapsed. The BizTitle getter is what switches it to Visible.
        /// </summary>
        public static readonly DependencyProperty BizIconColorVisibilityProperty =
          DependencyProperty.Register("BizIconColorVisibility", typeof(Visibility), typeof(RFImageEx), new PropertyMetadata(Visibility.Collapsed));

        public Visibility BizIconColorVisibility
        {
            get => (Visibility)GetValue(BizIconColorVisibilityProperty);
            set => SetValue(BizIconColorVisibilityProperty, value);
        }


        public static readonly DependencyProperty BizOrdinalNoVisibilityProperty =
         DependencyProperty.Register("BizOrdinalNoVisibility", typeof(Visibility), typeof(RFImageEx), new PropertyMetadata(Visibility.Collapsed));

        public Visibility BizOrdinalNoVisibility
        {
            get => (Visibility)GetValue(BizOrdinalNoVisibilityProperty);
            set => SetValue(BizOrdinalNoVisibilityProperty, value);
        }
        public static readonly DependencyProperty BizTitleProperty =
         DependencyProperty.Register("BizTitle", typeof(string), typeof(RFImageEx));

        public string BizTitle
        {
            // Reading the title has a side effect: a title equal to "icon" in any letter case, for
            // example "Icon" or "ICON", sets BizIconColorVisibility to Visible. This getter never
            // sets it back to Collapsed, and bindings that read the dependency property directly
            // do not run this code.
            get { var result = (string)GetValue(BizTitleProperty);

                if (result?.ToUpper() == "ICON")
                    BizIconColorVisibility = Visibility.Visible;

                return result;
                    }
            set => SetValue(BizTitleProperty, value);
        }

        public static readonly DependencyProperty BizIDProperty =
        DependencyProperty.Register("BizID", typeof(int), typeof(RFImageEx));

        public int BizID
        {
            get { 
                
                return (int)GetValue(BizIDProperty);
            }
            set => SetValue(BizIDProperty, value);
        }

        public static readonly DependencyProperty BizRelatedIDProperty =
        DependencyProperty.Register("BizRelatedID", typeof(int), typeof(RFImageEx));

        public int BizRelatedID
        {
            get
            {

                return (int)GetValue(BizRelatedIDProperty);
            }
            set => SetValue(BizRelatedIDProperty, value);
        }


        public static readonly DependencyProperty BizIconColorProperty =
       DependencyProperty.Register("BizIconColor", typeof(string), typeof(RFImageEx));

        public string BizIconColor
        {
            get => (string)GetValue(BizIconColorProperty);
            set => SetValue(BizIconColorProperty, value);
        }

        /// <summary>
        /// Shared by both the add and the edit buttons. The button's Name decides which event is
        /// raised at the end.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            var btn = (Button)sender;

            // Lets the user pick one image file. The filter also offers webp, but the branch below
            // loads nothing for webp.
            var imageFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "Image Files|*.jpg;*.png; *.jpeg; *.gif; *.tif*; *.bmp; *.webp;"
            };
            

            if (imageFileDialog.ShowDialog() == false)
                return;

            // Starts as an empty array so a webp pick carries zero bytes forward instead of null.
            var imageBytes = new byte[0];
            // The test is on the file name text, so any name containing ".webp" is skipped, and
            // the case must match exactly.
            if (!imageFileDialog.SafeFileName.Contains(".webp"))
            {
                imageBytes = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(TetrImageProcessingExtensions.ImageSource_FromFile(imageFileDialog.FileName) as BitmapSource);
            }


            // Stores the byte length of the file as loaded, before any resizing or cropping
            // changes it. A null conversion result is recorded as 0.
            thisIMAGECLASS.OldSizeInBytes = imageBytes != null ? imageBytes.Length : 0; //no ha sido modificada todavia


            // With optimisation on, the image is rescaled so its height equals SizeInPixels while
            // the aspect ratio is kept. NewSizeInBytes records the result.
            if (GM.gm.__DEFSETTINGS.EnableOptimization)
            {
                var bimapsource = CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(imageBytes);
                // Width divided by height, in WPF units. For example, a 1600×1200 image gives
                // 1.333, and with SizeInPixels 300 the target becomes Round(300 × 1.333) = 400
                // wide by 300 high.
                var widthScale = (bimapsource.Width / bimapsource.Height);
                byte[] optimized = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(CONVERTER_BITMAP_BYTE.PhotoOptimizer.BIZ_CREATE_RESIZED_IMAGESOURCE(bimapsource, Convert.ToInt32(Math.Round(thisIMAGECLASS.SizeInPixels * widthScale)), thisIMAGECLASS.SizeInPixels) as BitmapSource);
                thisIMAGECLASS.ImageBin = optimized;
                thisIMAGECLASS.NewSizeInBytes = optimized!=null?optimized.Length:0;
            }
            else
            {
                thisIMAGECLASS.ImageBin = imageBytes;
            }

            // Cropping runs after the optimisation step, so it works on whatever ImageBin now
            // holds, resized or not. When the bytes cannot be turned into a Bitmap, ImageBin is
            // left unchanged.
            if (thisIMAGECLASS.AutoCrop)
            {
                var bitmapconverted = CONVERTER_BITMAP_BYTE.ByteArray_to_Bitmap(thisIMAGECLASS.ImageBin);
                if(bitmapconverted!= null)
                {
                    thisIMAGECLASS.ImageBin = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(TetrImageProcessingExtensions.AutoCrop(bitmapconverted) as System.Drawing.Bitmap));
                }
               
            }

            // With AutoChangeColor set, the image is recoloured and neither the add nor the edit
            // event is raised. Otherwise the button name picks the event: "AddButton" raises add,
            // "AddButton2" raises edit, and any other name raises nothing.
            if (thisIMAGECLASS.AutoChangeColor)
            {
                ChangeColor();
            }
            else
            {
                if (btn.Name == "AddButton")
                    RaiseAddClickEvent();
                if (btn.Name == "AddButton2")
                    RaiseEditClickEvent();
            }

            // Setting ID to -1 marks the image as newly loaded. Zoom and download then skip the
            // database lookup that needs ID > -1 and use the local image.
            thisIMAGECLASS.ID = -1;
        }       

        /// <summary>
        /// Clears both the bytes and the source on the bound object, then the displayed image, and
        /// only after that raises the clear event, so handlers see an empty image.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
                if (DataContext != null && DataContext is CLASS_IMAGE_EDITABLE)
                {
                    var imageclass = DataContext as CLASS_IMAGE_EDITABLE;
                    imageclass.ImageBin = null;
                    imageclass.ImageBinSource = null;
                }
                    
            BackImage.Source = null;


            RaiseClearClickEvent();
        }

        /// <summary>
        /// Makes an independent copy by encoding the source as BMP into a memory stream and
        /// decoding a new Bitmap from it.
        /// </summary>
        public static System.Drawing.Bitmap CreateBitmapDeepCopy(System.Drawing.Bitmap source)
        {
            System.Drawing.Bitmap bitmap;

            using (var stream = new System.IO.MemoryStream())
            {
                source.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                // Save leaves the stream position at the end. Rewinding to the start lets the
                // Bitmap constructor read the data that was just written.
                stream.Seek(0, System.IO.SeekOrigin.Begin);

                bitmap = new System.Drawing.Bitmap(stream);
            }

            return bitmap;
        }

        private void RotateButton_Click(object sender, RoutedEventArgs e)
        {            
            // Rotation starts from the displayed BackImage.Source, not from ImageBin. If the
            // displayed source cannot be converted, the click does nothing and no event is raised.
            var bitmapconverted = CONVERTER_BITMAP_BYTE.BitmapSource_To_Bitmap(BackImage.Source as BitmapSource);
            if (bitmapconverted == null) return;
            // Each click turns the image 90 degrees clockwise, so four clicks bring it back to its
            // first orientation.
            bitmapconverted.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
            // Writes the rotated bytes back to the bound object before the event, so handlers read
            // the rotated image.
            thisIMAGECLASS.ImageBin = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(bitmapconverted)); 
            RaiseRotateClickEvent();
        }

        //******************************EVENTS********************************
        public event RoutedEventHandler BizClearClicked
        {
            add { AddHandler(__ClearClickEvent, value); }
            remove { RemoveHandler(__ClearClickEvent, value); }
        }

        public event RoutedEventHandler BizDeleteClicked
        {
            add { AddHandler(__DeleteLClickEvent, value); }
            remove { RemoveHandler(__DeleteLClickEvent, value); }
        }


       

        public event RoutedEventHandler BizAddClicked
        {
            add { AddHandler(__AddLClickEvent, value); }
            remove { RemoveHandler(__AddLClickEvent, value); }
        }


        public event RoutedEventHandler BizEditClicked
        {
            add { AddHandler(__EditClickEvent, value); }
            remove { RemoveHandler(__EditClickEvent, value); }
        }

        public event RoutedEventHandler BizRotateClicked
        {
            add { AddHandler(__RotateClickEvent, value); }
            remove { RemoveHandler(__RotateClickEvent, value); }
        }

        public event RoutedEventHandler BizChangeColorClicked
        {
            add { AddHandler(__ChangeColorClickEvent, value); }
            remove { RemoveHandler(__ChangeColorClickEvent, value); }
        }


        /// <summary>
        /// All eight events use bubbling, so they travel from this control up through its
        /// ancestors, and one handler on a container can serve many image controls.
        /// </summary>
        public static readonly RoutedEvent __ClearClickEvent =
            EventManager.RegisterRoutedEvent("ClearClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFImageEx));

       

        public static readonly RoutedEvent __RotateClickEvent =
            EventManager.RegisterRoutedEvent("RotateClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFImageEx));


        public static readonly RoutedEvent __DeleteLClickEvent =
            EventManager.RegisterRoutedEvent("DeleteClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFImageEx));

        /// <summary>
        /// The crop and transparent events have no CLR event wrapper like the others. A listener
        /// must attach to these fields with AddHandler directly.
        /// </summary>
        public static readonly RoutedEvent __CropClickEvent =
            EventManager.RegisterRoutedEvent("CropClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFImageEx));

        public static readonly RoutedEvent __TransparentClickEvent =
            EventManager.RegisterRoutedEvent("TransparentClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFImageEx));

        public static readonly RoutedEvent __AddLClickEvent =
          EventManager.RegisterRoutedEvent("AddClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFImageEx));

        public static readonly RoutedEvent __EditClickEvent =
            EventManager.RegisterRoutedEvent("EditClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFImageEx));

        public static readonly RoutedEvent __ChangeColorClickEvent =
           EventManager.RegisterRoutedEvent("ChangeColorClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RFImageEx));


        protected virtual void RaiseClearClickEvent()
        {
            var newEventArgs = new RoutedEventArgs(RFImageEx.__ClearClickEvent);
            RaiseEvent(newEventArgs);
        }

        
        protected virtual void RaiseRotateClickEvent()
        {
            var newEventArgs = new RoutedEventArgs(RFImageEx.__RotateClickEvent);
            RaiseEvent(newEventArgs);
        }


        protected virtual void RaiseDeleteClickEvent()
        {
            var newEventArgs = new RoutedEventArgs(RFImageEx.__DeleteLClickEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Crops ImageBin first and then raises the event, so listeners see the cropped bytes. If
        /// the bytes do not convert to a Bitmap, the event is still raised with ImageBin unchanged.
        /// </summary>
        protected virtual void RaiseCropClickEvent()
        {
            var bitmapconverted = CONVERTER_BITMAP_BYTE.ByteArray_to_Bitmap(thisIMAGECLASS.ImageBin);
            if (bitmapconverted != null)
            {
                thisIMAGECLASS.ImageBin = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(TetrImageProcessingExtensions.AutoCrop(bitmapconverted) as System.Drawing.Bitmap));
            }
            var newEventArgs = new RoutedEventArgs(RFImageEx.__CropClickEvent);
            RaiseEvent(newEventArgs);
        }


        protected virtual void RaiseTransparentClickEvent()
        {
            var bitmapconverted = CONVERTER_BITMAP_BYTE.ByteArray_to_Bitmap(thisIMAGECLASS.ImageBin);
            if (bitmapconverted != null)
            {
                // GDI+ MakeTransparent turns only pixels that exactly match white (255,255,255)
                // transparent. Near-white pixels such as (250,250,250) keep their colour.
                bitmapconverted.MakeTransparent(System.Drawing.Color.White);
                thisIMAGECLASS.ImageBin = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(bitmapconverted));
            }
            var newEventArgs = new RoutedEventArgs(RFImageEx.__TransparentClickEvent);
            RaiseEvent(newEventArgs);
        }

        protected virtual void RaiseAddClickEvent()
        {
            var newEventArgs = new RoutedEventArgs(RFImageEx.__AddLClickEvent);
            RaiseEvent(newEventArgs);
        }


        protected virtual void RaiseEditClickEvent()
        {
            var newEventArgs = new RoutedEventArgs(RFImageEx.__EditClickEvent);
            RaiseEvent(newEventArgs);
        }


        /// <summary>
        /// Recolours the displayed image, not ImageBin, using the colour picked in colorPicker. It
        /// returns without changes when nothing is displayed.
        /// </summary>
        private void ChangeColor()
        {
           var sourceBitmap = BackImage.Source as BitmapSource;
            if (sourceBitmap == null) return;
            var copy = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(sourceBitmap);
            var bimapsource = CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(copy);
            var widthScale = (bimapsource.Width / bimapsource.Height);
            // Goes through the picker colour's string form, for example "#FF1E90FF", to get a
            // System.Windows.Media.Color that ColorConverter can parse.
            var finalColor = (Color)ColorConverter.ConvertFromString(colorPicker.SelectedColor.ToString());
            var PIXELTOWORK = 20;
            var images = TetrImageProcessingExtensions.Tetr_MAKE_CHANGES_TO_ICONS(CONVERTER_BITMAP_BYTE.BitmapSource_To_Bitmap(sourceBitmap), finalColor, PIXELTOWORK);
            // Assigning through the CLR setter also runs its conversion and redraw. The next two
            // lines then store the bytes again and set the size, using 0 rather than -1 when the
            // bytes are null.
            BizImageSource = images.TargetBitmapSource;
            BizImageInBytes = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(images.TargetBitmapSource);
            BizOptimizedSizeInBytes = BizImageInBytes?.Length ?? 0;
            // Copies the recoloured bytes into the bound object so the change stays after the
            // control is rebuilt. The line after it shows the result at once.
            thisIMAGECLASS.ImageBin = BizImageInBytes;
            BackImage.Source = images.TargetBitmapSource;

        }

        /// <summary>
        /// Recolours before raising the event, so listeners see the new bytes in ImageBin.
        /// </summary>
        protected virtual void RaiseChangeColorClickEvent()
        {
            ChangeColor();
            var newEventArgs = new RoutedEventArgs(RFImageEx.__ChangeColorClickEvent);
            RaiseEvent(newEventArgs);
        }

        

        /// <summary>
        /// Routes clicks by button Name to the matching event. Only "ChangeColorX" changes the
        /// image, through RaiseChangeColorClickEvent. The others, including "RotateButton", only
        /// raise their events, and a name that matches none raises nothing.
        /// </summary>
        private void BTN_BACK_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button).Name == "RotateButton")
            {
                RaiseRotateClickEvent();
            }
            if ((sender as Button).Name == "RemoveButton")
            {
                RaiseClearClickEvent();
            }
            if ((sender as Button).Name == "DeleteButton")
            {
                RaiseDeleteClickEvent();
            }
            if ((sender as Button).Name == "AddButton")
            {
                RaiseAddClickEvent();
            }
            if ((sender as Button).Name == "AddButton2")
            {
                RaiseEditClickEvent();
            }
            if ((sender as Button).Name == "ChangeColorX")
            {
                RaiseChangeColorClickEvent();
            }
            
        }

        private void SearchInternetButton_Click(object sender, RoutedEventArgs e)
        {
            var propertyNameRelated = this.Tag?.ToString();
            
        }


        /// <summary>
        /// Picks what to show in the zoom window. The first choice is the object's
        /// ZoomDownloadSelectQuery when it returns exactly one row: a non-empty byte cell is
        /// decoded, and a DBNull cell shows the current BackImage. Zero rows, several rows or an
        /// empty array fall through to the lookup by Tag.
        /// </summary>
        private void ZoomButton_Click(object sender, RoutedEventArgs e)
        {

            CLASS_IMAGE_EDITABLE classIMAGE_EDITABLE = this.DataContext as CLASS_IMAGE_EDITABLE;


            if (classIMAGE_EDITABLE?.ZoomDownloadSelectQuery != null)
            {
                var dtImage = Actions.PopulateSELECT(string.Format(classIMAGE_EDITABLE?.ZoomDownloadSelectQuery));
                if (dtImage != null && dtImage.Rows.Count == 1) //load the new image by file data id
                {
                    if (dtImage.Rows[0][0] != DBNull.Value)
                    {
                        var obj = dtImage.Rows[0][0] as byte[];
                        if (obj.Length != 0)
                        {
                            var zoomWindow = new TetrWindowZoomImage(CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(obj), 740);
                            zoomWindow.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                        var zoomWindow = new TetrWindowZoomImage(BackImage.Source, 740);
                        zoomWindow.ShowDialog();
                        return;
                    }
                }
            }

            // The Tag lookup needs a bound object with ID above -1, so an image just loaded
            // through the add button (ID -1) goes to the else branch and shows BackImage. When
            // this branch is taken but the lookup finds nothing usable, no window opens.
            if (classIMAGE_EDITABLE != null && this.Tag != null && classIMAGE_EDITABLE.ID > -1)
            {
                // Only a Tag that parses as an int is used, so only a number is formatted into the
                // query text.
                if (int.TryParse(this.Tag.ToString(), out int imageRowId))
                {
                    // The database name is GM._DB_ with "_IM" added, and the row is matched on
                    // IDRowOriginal, where the download path matches on IDRow.
                    var query = string.Format("SELECT ImageBin FROM [{0}_IM].[dbo].[Images] WHERE IDRowOriginal = {1};", GM._DB_, imageRowId);
                    if(GM.DB_MIN_VERSION > 51)
                    {
                        query = string.Format("SELECT ImageBin FROM [{0}_IM].[dbo].[Images] WHERE IDRowOriginal = {1};", GM._DB_, imageRowId);
                    }
                    var dtImage = Actions.PopulateSELECT(query);
                    if (dtImage != null && dtImage.Rows.Count == 1 && dtImage.Rows[0][0] != DBNull.Value) //load the new image by file data id
                    {
                        var obj = dtImage.Rows[0][0] as byte[];
                        if (obj.Length != 0)
                        {
                            var zoomWindow2 = new TetrWindowZoomImage(CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(obj), 740);
                            zoomWindow2.ShowDialog();
                            return;
                        }
                    }
                }

            }
            else
            {
                var zoomWindow = new TetrWindowZoomImage(BackImage.Source, 740);
                zoomWindow.ShowDialog();
            }
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseDeleteClickEvent();
        }

        private void CropButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseCropClickEvent();
        }

        /// <summary>
        /// Reloads thisIMAGECLASS when the control loads, in case the DataContext was inherited
        /// after the constructor ran.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is CLASS_IMAGE_EDITABLE)
            {
                thisIMAGECLASS = this.DataContext as CLASS_IMAGE_EDITABLE;

                if (thisIMAGECLASS != null && thisIMAGECLASS.ImageBin != null)
                {

                    var bitmapSource = (thisIMAGECLASS.ImageBinSource as BitmapSource);
                    var bitmapconverted = TetrImageProcessingExtensions.Tetr_BitmapSource_To_Bitmap(bitmapSource);
                }


            }
        }

        /// <summary>
        /// Writes the bytes unchanged. FileMode.Create replaces any existing file of the same name.
        /// Any exception, including a null array, is written to the console and returns false
        /// instead of being thrown.
        /// </summary>
        public bool ByteArrayToFile(string fileName, byte[] byteArray)
        {
            try
            {
                using (var fs = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    fs.Write(byteArray, 0, byteArray.Length);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception caught in process: {0}", ex);
                return false;
            }
        }

        /// <summary>
        /// Gathers the bytes to save from up to three sources, where a later step overwrites an
        /// earlier one. The last step either looks the image up by Tag or copies ImageBin, so a
        /// ZoomDownloadSelectQuery result is kept only if that lookup by Tag runs and finds no row.
        /// </summary>
        private void DownloadButton_Click(object sender, RoutedEventArgs e)
        {
            CLASS_IMAGE_EDITABLE classIMAGE_EDITABLE = this.DataContext as CLASS_IMAGE_EDITABLE;

            var image = new byte[0];

            // Attempt to load image from database
            if (classIMAGE_EDITABLE?.ZoomDownloadSelectQuery != null)
            {
                var dtImage = Actions.PopulateSELECT(string.Format(classIMAGE_EDITABLE.ZoomDownloadSelectQuery));
                if (dtImage != null && dtImage.Rows.Count == 1)
                {
                    if (dtImage.Rows[0][0] != DBNull.Value) image = dtImage.Rows[0][0] as byte[];
                    else image = thisIMAGECLASS.ImageBin;
                }
            }

            // As in zoom, a row lookup needs an ID above -1 and a Tag. Otherwise the bytes come
            // from ImageBin, replacing anything the select query returned.
            if (classIMAGE_EDITABLE != null && this.Tag != null && classIMAGE_EDITABLE.ID > -1)
            {

                if (int.TryParse(this.Tag.ToString(), out int imageRowId))
                {
                    var query = string.Format("SELECT ImageBin FROM [{0}].[dbo].[Images] WHERE IDRow = {1};", GM._DB_, imageRowId);
                    // Picks the database name by version. For example, when GM.DB_MIN_VERSION is
                    // 52 the query reads from GM._DB_ + "_IM", and when it is 51 or lower it reads
                    // from GM._DB_ itself.
                    if (GM.DB_MIN_VERSION > 51)
                    {
                        query = string.Format("SELECT ImageBin FROM [{0}_IM].[dbo].[Images] WHERE IDRow = {1};", GM._DB_, imageRowId);

                    }
                    var dtImage = Actions.PopulateSELECT(query);
                    if (dtImage != null && dtImage.Rows.Count == 1 && dtImage.Rows[0][0] != DBNull.Value) //load the new image by file data id
                    {
                        image = dtImage.Rows[0][0] as byte[];
                    }
                }
            }
            else
            {
                image = thisIMAGECLASS.ImageBin;
            }

            // Covers every path that ends with no bytes: a null cell cast, an empty ImageBin, or
            // no source at all. In that case no dialog is shown.
            if (image == null || image.Length == 0)
            {
                MessageBox.Show("No image data available to save.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Save the image
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = thisIMAGECLASS?.Remark ?? "image", // Default name based on the remark
                DefaultExt = "png",
                Filter = "PNG Image (*.png)|*.png|JPEG Image (*.jpeg)|*.jpeg|JPG Image (*.jpg)|*.jpg|TIF Image (*.tif)|*.tif|GIF Image (*.gif)|*.gif|WEBP Image (*.webp)|*.webp"
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                var filepath = saveFileDialog.FileName;

                 ByteArrayToFile(filepath, image);

            }

        }


        private void TransparentButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseTransparentClickEvent();
        }

        /// <summary>
        /// Uses only the first dropped file. With a CLASS_IMAGE_EDITABLE context the file goes into
        /// ImageBin, and a name containing ".webp" is ignored. Without one, the file is shown
        /// directly in BackImage.
        /// </summary>
        private void image1_Drop(object sender, DragEventArgs e)
        {
            var dropFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (dropFiles?.Count() > 0)
            {
                if (DataContext is CLASS_IMAGE_EDITABLE)
                {
                    if(!dropFiles[0].Contains(".webp"))
                        (DataContext as CLASS_IMAGE_EDITABLE).ImageBin = CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(CONVERTER_BITMAP_BYTE.ImageSource_FromFile(dropFiles[0]) as BitmapSource);
                }
                else
                    BackImage.Source = CONVERTER_BITMAP_BYTE.ImageSource_FromFile(dropFiles[0]);
            }
        }

        private void image1_DragEnter(object sender, DragEventArgs e)
        {
            //check if dragged data is a bitmap    
            if (e.Data.GetDataPresent(DataFormats.Bitmap))
            {
                //display copy sign in the icon    
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                //doesn't display any sign in the icon    
                e.Effects = DragDropEffects.None;
            }
        }
    }
}
