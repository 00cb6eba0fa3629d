/*
 * Connects the main window's buttons to drawer cards, a webcam capture session, tag search
 * filtering and a reader connection. The camera path runs in this order: InitializeCamera loads
 * the source list and wires the parameter handlers, mLaunchButton_Click builds a sink, source node
 * and session and starts mCaptureTimer, and each tick calls readFrame, which shows the frame and
 * stores it as gm._currentFrame for mTakePhotoButton_Click and the cards. The same launch handler
 * also stops the session when the button reads Stop. gm.__CAMERA_IS_ACTIVE and the status bar icon
 * track the session state. The search handlers turn the text box lines into gm search fields and
 * pick one of three filter predicates for the objects grid.
 */
using CaptureManagerToCSharpProxy;
using CaptureManagerToCSharpProxy.Interfaces;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using RFCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using TetrFramework;
using static RFCommon.GM;
using Brushes = System.Windows.Media.Brushes;
using MessageBox = System.Windows.MessageBox;
using ComboBox = System.Windows.Controls.ComboBox;

namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region CREATE NEW ITEM BUTTONS
        /// <summary>
        /// Each create handler in this region does two steps in the same order: it puts a new,
        /// empty object into the matching gm current slot, then hands a newly built card to
        /// gm.OnPlaceAControlIntoDrawer. The slot is therefore filled before the card is
        /// constructed.
        /// </summary>
        private void CBX_ASSIGN_CAMPAING_myADDButtonClick(object sender, RoutedEventArgs e)
        {
            gm.__CURRENT_CAMPAIGN = new Campaign();
            gm.OnPlaceAControlIntoDrawer(new UI.CardCampaign());
        }

        private void CreateNewAttribute_Click(object sender, RoutedEventArgs e)
        {
            gm.__CURRENT_ATTRIBUTE = new CategoryAttribute();
            gm.OnPlaceAControlIntoDrawer(new UI.CardAttribute());
        }
        private void CreateNewPosition_Click(object sender, RoutedEventArgs e)
        {
            gm.__CURRENT_POSITION = new Positions();
            gm.OnPlaceAControlIntoDrawer(new UI.CardPosition());
        }
        private void CreateNewPhrases_Click(object sender, RoutedEventArgs e)
        {
            gm.__CURRENT_PHRASE = new RFPhrase();
            gm.OnPlaceAControlIntoDrawer(new UI.CardPhrases());
        }

        private void CreateNewStatus_Click(object sender, RoutedEventArgs e)
        {
            gm.__CURRENT_STATUS = new InventoryStatus();
            gm.OnPlaceAControlIntoDrawer(new UI.CardStatus());
        }

        private void CBX_ASSIGN_RESP_myADDButtonClick(object sender, RoutedEventArgs e)
        {
            gm.__CURRENT_RESPONSIBLE = new Responsible();
            gm.OnPlaceAControlIntoDrawer(new UI.CardResponsible());
        }

        private void CBX_ASSIGN_ZONES_myADDButtonClick(object sender, RoutedEventArgs e)
        {
            gm.__CURRENT_ZONE = new Zone();
            gm.OnPlaceAControlIntoDrawer(new UI.CardZone());
        }
        #endregion

        #region CAMERA

        // Capture loop of the launched session (readFrame on each tick); stopped with the session.
        private DispatcherTimer mCaptureTimer;

        private void Button_Click_1(object sender, RoutedEventArgs e)
        { 

     

        }
        /// <summary>
        /// Prepares the camera but does not start it. Quality settings come from saved settings,
        /// then a capture manager is built and the device list is loaded as XML. Any failed step
        /// returns quietly and leaves the later steps undone.
        /// </summary>
        private void InitializeCamera()
        {

            gm.IsMirrorMode = RFCommon.Properties.Settings.Default.IsInMirrorMode;
            gm.QualitySettings = new ObservableCollection<string> { "720p", "480p", "360p", "144p" };


            // An empty saved quality leaves gm.SelectedQuality at whatever value it already holds.
            if (!String.IsNullOrEmpty(RFCommon.Properties.Settings.Default.SelectedQuality))
            {
                gm.SelectedQuality = RFCommon.Properties.Settings.Default.SelectedQuality;
            }


            gm.CloseCamera += GM_CloseCamera;
            gm.RunCamera += GM_RunCamera;

            // The constructor that takes the DLL name is tried first, and the parameterless one is
            // the fallback. If both throw, mCaptureManager stays null and the null check below
            // ends initialisation.
            try
            {
                mCaptureManager = new CaptureManager("CaptureManager.dll");
            }
            catch (Exception)
            {
                try
                {
                    mCaptureManager = new CaptureManager();
                }
                catch (Exception)
                {
                }
            }

            if (mCaptureManager == null)
            {
                return;
            }

            XmlDataProvider lXmlDataProvider = (XmlDataProvider)Resources["XmlLogProvider"];
            if (lXmlDataProvider == null)
            {
                return;
            }
            XmlDocument lXmlDocument = new XmlDocument();

            String lString = "";
            mCaptureManager.getCollectionOfSources(ref lString);
            // An empty source description means no XML is loaded, and the parameter handlers below
            // are not attached either.
            if (String.IsNullOrEmpty(lString))
            {
                return;
            }

            lXmlDocument.LoadXml(lString);
            lXmlDataProvider.Document = lXmlDocument;


            // The handlers are registered on the tab for the routed events, so sliders and check
            // boxes generated inside it are caught as their events bubble up. The handlers use
            // e.OriginalSource to find the control.
            mWebCamParametrsTab.AddHandler(Slider.ValueChangedEvent, new RoutedEventHandler(mParametrSlider_ValueChanged));
            mWebCamParametrsTab.AddHandler(CheckBox.CheckedEvent, new RoutedEventHandler(mParametrSlider_Checked));
            mWebCamParametrsTab.AddHandler(CheckBox.UncheckedEvent, new RoutedEventHandler(mParametrSlider_Checked));

        }
        private void TurnOnCameraButton_Click(object sender, RoutedEventArgs e)
        {
            InitializeCamera();
        }
        /// <summary>
        /// Runs only while no session is active. A media type must be selected in the status combo
        /// first; without one, the code shows a warning toast and opens the drop-down.
        /// </summary>
        private void GM_RunCamera(object sender, EventArgs e)
        {
            if (!gm.__CAMERA_IS_ACTIVE)
            {

                if (mMediaTypesComboBox_Status.SelectedValue == null)
                {
                    gm.OnToast(new RFAlert() { MessageResource = "C_SELECTED_RESOLUTION", Color = ColorEnum.Warning });
                    mMediaTypesComboBox_Status.IsDropDownOpen = true;
                    return;
                }


                // A card's camera button starts the session as the Launch button does.
                mLaunchButton_Click(mLaunchButton, null);

                VideoStreamCard card = new VideoStreamCard();
                card.Owner = this;
                // The stream card is shown as an owned window of the main window. The quality is
                // then applied through gm.
                card.Show();
                gm.ChangeResolutionBasedOnQuality(gm.SelectedQuality);

                StatusBar_Camera_Icon.Kind = PackIconKind.CameraOutline;
                StatusBar_Camera_Icon.Foreground = new SolidColorBrush(Colors.LimeGreen);

            }

        }
        /// <summary>
        /// The Stop branch of mLaunchButton_Click clears __CAMERA_IS_ACTIVE before calling
        /// gm.RaiseCloseCamera. If that call reaches this handler, the icon stays as that branch
        /// already set it.
        /// </summary>
        private void GM_CloseCamera(object sender, EventArgs e)
        {
            if (gm.__CAMERA_IS_ACTIVE)
            {

                StatusBar_Camera_Icon.Kind = PackIconKind.CameraOffOutline;
                StatusBar_Camera_Icon.Foreground = new SolidColorBrush(Colors.Red);
            }
        }
        /// <summary>
        /// Toggles the capture session. When the button reads Stop, it tears the session down.
        /// Otherwise it reads the device link, media type index and frame size from the selected
        /// XML items and builds the sink, source node and session. Any missing node or unparsable
        /// number ends the method early, before the session exists.
        /// </summary>
        private void mLaunchButton_Click(object sender, RoutedEventArgs e)
        {
            if (mLaunchButton.Content == "Stop")
            {
                // The timer is stopped before the session is closed, so no tick calls readFrame on
                // a closing session.
                mCaptureTimer.Stop();
                if (mISession != null)
                {
                    mISession.closeSession();
                }
                mLaunchButton.Content = "Launch";
                mTakePhotoButton.IsEnabled = false;
                StatusBar_Camera_Icon.Kind = PackIconKind.CameraOffOutline;
                StatusBar_Camera_Icon.Foreground = new SolidColorBrush(Colors.Red);
                gm.__CAMERA_IS_ACTIVE = false;
                //Camera Stop
                gm.RaiseCloseCamera();

                return;
            }
            XmlNode lXmlNode = mSourcesComboBox.SelectedItem as XmlNode;
            if (lXmlNode == null)
            {
                return;
            }

            // The device's symbolic link is the attribute value used below to create both the
            // source node and the webcam control.
            XmlNode lSubXmlNode = lXmlNode.SelectSingleNode("Source.Attributes/Attribute[@Name='MF_DEVSOURCE_ATTRIBUTE_SOURCE_TYPE_VIDCAP_SYMBOLIC_LINK']/SingleValue/@Value");
            if (lSubXmlNode == null)
            {
                return;
            }


            String lSymbolicLink = lSubXmlNode.Value;
            // Stream 0 is always used. Only the media type index varies with the selection.
            UInt32 lSteamIndex = 0;

            lXmlNode = mMediaTypesComboBox.SelectedItem as XmlNode;
            if (lXmlNode == null)
            {
                return;
            }

            lSubXmlNode = lXmlNode.SelectSingleNode("@Index");
            if (lSubXmlNode == null)
            {
                return;
            }

            UInt32 lMediaTypeIndex = 0;
            if (!UInt32.TryParse(lSubXmlNode.Value, out lMediaTypeIndex))
            {
                return;
            }

            // MF_MT_FRAME_SIZE stores width as the first value part and height as the second.
            lSubXmlNode = lXmlNode.SelectSingleNode("MediaTypeItem[@Name='MF_MT_FRAME_SIZE']/Value.ValueParts/ValuePart[1]/@Value");
            if (lSubXmlNode == null)
            {
                return;
            }

            UInt32 lVideoWidth = 0;
            if (!UInt32.TryParse(lSubXmlNode.Value, out lVideoWidth))
            {
                return;
            }

            mVideoWidth = lVideoWidth;

            lSubXmlNode = lXmlNode.SelectSingleNode("MediaTypeItem[@Name='MF_MT_FRAME_SIZE']/Value.ValueParts/ValuePart[2]/@Value");
            if (lSubXmlNode == null)
            {
                return;
            }
            UInt32 lVideoHeight = 0;
            if (!UInt32.TryParse(lSubXmlNode.Value, out lVideoHeight))
            {
                return;
            }
            mVideoHeight = lVideoHeight;

            int lStride;
            // The buffer size is computed from the RGB32 stride whatever subtype is chosen later.
            // Math.Abs covers a negative stride. For example, a stride of 2560 at height 480 gives
            // 1,228,800 bytes.
            mCaptureManager.getStrideForBitmapInfoHeader(MFVideoFormat_RGB32, lVideoWidth, out lStride);
            lsampleByteSize = (UInt32)Math.Abs(lStride) * lVideoHeight;
            mData = new byte[lsampleByteSize];

            ISinkControl lSinkControl = mCaptureManager.createSinkControl();

            String lStringSinks = "";

            mCaptureManager.getCollectionOfSinks(ref lStringSinks);

            XmlDocument lXmlDocumentSinks = new XmlDocument();
            lXmlDocumentSinks.LoadXml(lStringSinks);
            // The sink factory is chosen by its fixed GUID. Its third value part supplies the
            // container format that setContainerFormat turns into mReadMode.
            XmlNode lXmlNodeRound = lXmlDocumentSinks.SelectSingleNode("SinkFactories/SinkFactory[@GUID='{759D24FF-C5D6-4B65-8DDF-8A2B2BECDE39}']");
            if (lXmlNodeRound == null)
            {
                return;
            }
            XmlNode lXmlNodeContainerFormat = lXmlNodeRound.SelectSingleNode("Value.ValueParts/ValuePart[3]");
            if (lXmlNodeContainerFormat == null)
            {
                return;
            }

            // This must run before createSinkFactory below, which reads mReadMode.
            setContainerFormat(lXmlNodeContainerFormat);


            lSinkControl.createSinkFactory(mReadMode, out mSinkFactory);
            lSubXmlNode = lXmlNode.SelectSingleNode("MediaTypeItem[@Name='MF_MT_SUBTYPE']/SingleValue/@Value");
            if (lSubXmlNode == null)
            {
                return;
            }

            // The subtype picks the output format. MJPG sets mIsMJPG and leaves mChannels
            // unchanged. RGB24 sets 3 channels, and any other subtype falls back to RGB32 with 4
            // channels. FromArray uses these counts.
            if (lSubXmlNode.Value == "MFVideoFormat_MJPG")
            {
                mSinkFactory.createOutputNode(MFMediaType_Video, MFVideoFormat_MJPG, lsampleByteSize, out mISampleGrabberCall);
                mIsMJPG = true;
            }
            else if (lSubXmlNode.Value == "MFVideoFormat_RGB24")
            {
                mSinkFactory.createOutputNode(MFMediaType_Video, MFVideoFormat_RGB24, lsampleByteSize, out mISampleGrabberCall);
                mChannels = 3;
            }
            else
            {
                mSinkFactory.createOutputNode(MFMediaType_Video, MFVideoFormat_RGB32, lsampleByteSize, out mISampleGrabberCall);
                mChannels = 4;
            }

            if (mISampleGrabberCall != null)
            {
                byte[] lData = new byte[lsampleByteSize];
                var lMediaFoundationTopologyNode = mISampleGrabberCall.getTopologyNode();
                if (lMediaFoundationTopologyNode == null)
                {
                    return;
                }



                Object lSourceNode;
                ISourceControl lSourceControl = mCaptureManager.createSourceControl();
                if (lSourceControl == null)
                {
                    return;
                }
                // The source node is bound to the sample grabber's topology node, so frames from
                // the device flow into mISampleGrabberCall.
                lSourceControl.createSourceNode(lSymbolicLink, lSteamIndex, lMediaTypeIndex, lMediaFoundationTopologyNode, out lSourceNode);



                List<object> lNodes = new List<object>();
                lNodes.Add(lSourceNode);

                ISessionControl lSessionControl = mCaptureManager.createSessionControl();
                if (lSessionControl == null)
                {
                    return;
                }

                // The session holds this single source node.
                mISession = lSessionControl.createSession(lNodes.ToArray());
                if (mISession == null)
                {
                    return;
                }


                if (!mISession.startSession(0, Guid.Empty))
                {
                    return;
                }

                // This DispatcherTimer constructor starts the timer right away, and it raises
                // readFrame on the UI dispatcher every 40 ms, about 25 reads a second.
                mCaptureTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(40), DispatcherPriority.Background, (s, a) => readFrame(), Dispatcher);

                mLaunchButton.Content = "Stop";



                // The webcam parameter XML is loaded into its data provider. The sliders and check
                // boxes handled by mParametrSlider_ValueChanged and mParametrSlider_Checked carry
                // nodes of this document in their Tag.
                mWebCamControl = lSourceControl.createWebCamControl(lSymbolicLink);
                if (mWebCamControl != null)
                {
                    String lCamParametrs;
                    mWebCamControl.getCamParametrs(out lCamParametrs);

                    XmlDataProvider lXmlWebCamParametrs = (XmlDataProvider)Resources["XmlWebCamParametrsProvider"];
                    if (lXmlWebCamParametrs == null)
                    {
                        return;
                    }

                    XmlDocument lXmlWebCamDocument = new XmlDocument();
                    lXmlWebCamDocument.LoadXml(lCamParametrs);
                    lXmlWebCamParametrs.Document = lXmlWebCamDocument;
                }

                StatusBar_Camera_Icon.Kind = PackIconKind.CameraOutline;
                StatusBar_Camera_Icon.Foreground = new SolidColorBrush(Colors.LimeGreen);
                // The active flag and the photo button are switched on last, after the session has
                // started.
                gm.__CAMERA_IS_ACTIVE = true;
                mTakePhotoButton.IsEnabled = true;
                //Camera Start
            }
        }



        /// <summary>
        /// Draws an uncompressed frame. The size comes from mVideoWidth and mVideoHeight, and the
        /// channel count from mChannels, all set at launch.
        /// </summary>
        private void updateDisplayImage(Window aWindow, byte[] aData, UInt32 aLength)
        {
            mDisplayImage.Source = FromArray(aData, mVideoWidth, mVideoHeight, mChannels);
        }


        /// <summary>
        /// Wraps raw pixel bytes in a WriteableBitmap. Channel counts 1, 3 and 4 map to Gray8,
        /// Bgr24 and Bgr32; any other count keeps PixelFormats.Default. The row stride is ch * w,
        /// so for 640 by 480 at 3 channels each row is 1920 bytes, and data must hold at least
        /// 921,600 bytes.
        /// </summary>
        private static BitmapSource FromArray(byte[] data, UInt32 w, UInt32 h, int ch)
        {
            PixelFormat format = PixelFormats.Default;

            if (ch == 1) format = PixelFormats.Gray8;
            if (ch == 3) format = PixelFormats.Bgr24;
            if (ch == 4) format = PixelFormats.Bgr32;

            WriteableBitmap wbSource = new WriteableBitmap((int)w, (int)h, 96, 96, format, null);



            wbSource.WritePixels(new System.Windows.Int32Rect(0, 0, (int)w, (int)h), data, ch * (int)w, 0);

            return wbSource;
        }





        /// <summary>
        /// Forwards a slider change to the camera as the integer value of the parameter named by
        /// the Index attribute of the slider's Tag node, sent with flag 2.
        /// </summary>
        private void mParametrSlider_ValueChanged(object sender, RoutedEventArgs e)
        {
            Slider lSlider = e.OriginalSource as Slider;
            if (lSlider == null)
            {
                return;
            }

            // A change on a slider without focus is ignored, so only a slider that currently has
            // focus sends its value.
            if (!lSlider.IsFocused)
            {
                return;
            }


            XmlNode lXmlNode = lSlider.Tag as XmlNode;
            if (lXmlNode == null)
            {
                return;
            }
            XmlAttribute lXmlAttribute = lXmlNode.Attributes["Index"];
            if (lXmlAttribute == null)
            {
                return;
            }
            // UInt32.Parse throws on a non-numeric Index.
            UInt32 lIndex = UInt32.Parse(lXmlAttribute.Value);
            int lValue = (int)lSlider.Value;


            mWebCamControl.setCamParametr(lIndex, lValue, 2);
        }

        /// <summary>
        /// Changes only the flag of a camera parameter: 2 when checked, 1 when unchecked. The
        /// current value is read first and written back unchanged with the new flag. Here the Tag
        /// is the XmlAttribute itself, and its value is the index.
        /// </summary>
        private void mParametrSlider_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox lCheckBox = e.OriginalSource as CheckBox;
            if (lCheckBox == null)
            {
                return;
            }

            if (!lCheckBox.IsFocused)
            {
                return;
            }


            XmlAttribute lXmlAttribute = lCheckBox.Tag as XmlAttribute;
            if (lXmlAttribute == null)
            {
                return;
            }

            UInt32 lIndex = UInt32.Parse(lXmlAttribute.Value);

            int lFlags = lCheckBox.IsChecked.Value ? 2 : 1; ;

            int lMin;
            int lMax;
            int lTick_Frequency;
            int lDefault;
            int lCurrent;
            int lFlagsC;

            mWebCamControl.getCamParametr(lIndex, out lCurrent, out lMin, out lMax, out lTick_Frequency, out lDefault, out lFlagsC);
            mWebCamControl.setCamParametr(lIndex, lCurrent, lFlags);
        }

        /// <summary>
        /// Slides the parameter panel in or out by moving its Canvas bottom between 0 and -150,
        /// keyed on the button's current text. Any other text does nothing.
        /// </summary>
        private void mShowBtn_Click(object sender, RoutedEventArgs e)
        {
            if (mShowBtn.Content.ToString() == "Show")
            {
                Canvas.SetBottom(mWebCamParametrsPanel, 0);
                mShowBtn.Content = "Hide";
            }
            else if (mShowBtn.Content.ToString() == "Hide")
            {
                Canvas.SetBottom(mWebCamParametrsPanel, -150);
                mShowBtn.Content = "Show";
            }
        }
        /// <summary>
        /// Sets mReadMode from the node's GUID attribute, but only when the node also has a Value
        /// attribute. A GUID that fails to parse leaves mReadMode unchanged.
        /// </summary>
        private void setContainerFormat(System.Xml.XmlNode aXmlNode)
        {
            if (aXmlNode == null)
            {
                return;
            }
            System.Xml.XmlNode lXmlValue = aXmlNode.SelectSingleNode("@Value");
            if (lXmlValue == null)
            {
                return;
            }
            lXmlValue = aXmlNode.SelectSingleNode("@GUID");
            if (lXmlValue == null)
            {
                return;
            }
            Guid lGuid;
            if (Guid.TryParse(lXmlValue.Value, out lGuid))
            {
                mReadMode = lGuid;
            }
        }

        /// <summary>
        /// If a session is running when the window closes, the timer stops and the session is
        /// closed. The gm flag and close event are not touched here.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (mLaunchButton.Content == "Stop")
            {
                mCaptureTimer.Stop();
                if (mISession != null)
                {
                    mISession.closeSession();
                }
                mLaunchButton.Content = "Launch";
            }
        }


        // One read of the sample grabber, shared by Take photo and the capture loop: a frame read is
        // shown in mDisplayImage and becomes gm._currentFrame.
        private void readFrame()
        {
            // A new buffer is made on each read. lLength starts at the buffer size and readData
            // sets it to the byte count actually read. A zero length skips the display update and
            // keeps the previous gm._currentFrame.
            byte[] lData = new byte[lsampleByteSize];
            UInt32 lLength = (UInt32)mData.Length;
            try
            {
                mISampleGrabberCall.readData(lData, out lLength);
            }
            catch (Exception e) { }
            finally
            {

                if (lLength > 0)
                {
                    if (mIsMJPG)
                    {
                        // An MJPG sample is a compressed JPEG, so only the first lLength bytes are
                        // decoded. The first decoded frame is shown.
                        MemoryStream lStream = new MemoryStream(lData, 0, (int)lLength, false);
                        BitmapDecoder decoder = new JpegBitmapDecoder(
                        lStream,
                        BitmapCreateOptions.PreservePixelFormat,
                        BitmapCacheOption.Default);
                        BitmapSource source = decoder.Frames[0];
                        mDisplayImage.Source = source;
                    }
                    else
                    {
                        updateDisplayImage(this, lData, lLength);
                    }

                    // Before the first frame the image has no source, and there is nothing to keep.
                    if (mDisplayImage.Source is BitmapSource lFrame)
                    {
                        // A decoded JPEG frame is not a WriteableBitmap, so it is copied into one
                        // before conversion. An uncompressed frame from FromArray is used as it
                        // is.
                        Bitmap saveBmp = BitmapFromWriteableBitmap(lFrame as WriteableBitmap ?? new WriteableBitmap(lFrame));
                        // The cards clone the frame under its lock, so it is replaced under that lock.
                        lock (gm._currentFrame ?? saveBmp)
                        {
                            gm._currentFrame = saveBmp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing until a session has produced a sample grabber. It then forces a fresh read
        /// and takes gm._currentFrame as the photo. A read that returns no data leaves the previous
        /// frame in place.
        /// </summary>
        public void mTakePhotoButton_Click(object sender, RoutedEventArgs e)
        {
            if (mISampleGrabberCall == null)
            {
                return;
            }
            readFrame();
            Bitmap saveBmp = gm._currentFrame;

            try
            {
                if (gm.__CURRENT_INDIVIDUAL_OBJECT != null)
                {
                    // The photo is added to the current individual object's image list, with its
                    // SKU set to that object's ID.
                    gm.__CURRENT_INDIVIDUAL_OBJECT.AllImageClasses.Add(new CLASS_IMAGE_EDITABLE()
                    {
                        ImageBin = TetrFramework.CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(saveBmp)),
                        ID = -1,
                        SKU = gm.__CURRENT_INDIVIDUAL_OBJECT.ID,
                        ShowOrdinalNo = true,
                        ExHeight = 80,
                        ExWidth = 150,
                        Date = DateTime.Now,
                        SizeInPixels = 200
                    });
                }

            }
            catch
            {
                MessageBox.Show("Please activate the web camera.");
            }
            // The same frame separately becomes the image of the current object family. Each
            // target has its own try block, so a failure on one does not stop the other.
            try
            {
                if (gm.__CURRENT_OBJECT_FAMILY != null)
                {
                    gm.__CURRENT_OBJECT_FAMILY.ImageClass = new CLASS_IMAGE_EDITABLE()
                    {
                        ImageBin = TetrFramework.CONVERTER_BITMAP_BYTE.BitmapSource_to_ByteArray(CONVERTER_BITMAP_BYTE.Bitmap_to_BitmapSource(saveBmp)),
                    };
                }
            }
            catch
            {
                MessageBox.Show("Please activate the web camera.");
            }
            System.Media.SystemSounds.Beep.Play();
        }

        /// <summary>
        /// Converts a WPF bitmap to a System.Drawing.Bitmap by encoding it as BMP into a memory
        /// stream and constructing the Bitmap from that stream.
        /// </summary>
        private Bitmap BitmapFromWriteableBitmap(WriteableBitmap writeBmp)
        {
            Bitmap bmp;
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create((BitmapSource)writeBmp));
                enc.Save(outStream);
                bmp = new System.Drawing.Bitmap(outStream);
            }
            return bmp;
        }


        #endregion
        /// <summary>
        /// Opens the row's IndividualObject in the drawer. The object being left has its
        /// IDInventory set back from TempIDInventory before the new object is marked as opening and
        /// made current. Rows holding other item types are ignored.
        /// </summary>
        public void EDIT_INDIVIDUAL_OBJECT_Click(object sender, RoutedEventArgs e)
        {
            DataGridRow row = (sender as Button).FindParent<DataGridRow>();
            if (row == null)
                return;
            if (gm.__CURRENT_INDIVIDUAL_OBJECT != null)
            { gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory = gm.__CURRENT_INDIVIDUAL_OBJECT.TempIDInventory; }
            if (row.Item is IndividualObject)
            {
                IndividualObject individualObject = (IndividualObject)row.Item;
                individualObject.IsOpeningOneObject = true;
                gm.__CURRENT_INDIVIDUAL_OBJECT = individualObject;
                gm.OnPlaceAControlIntoDrawer(new OneObjectUI());

            }
        }
        /// <summary>
        /// The double-click path opens the object the same way but does not restore IDInventory or
        /// set IsOpeningOneObject.
        /// </summary>
        private void EDIT_INDIVIDUAL_OBJECT_DC(object sender, MouseButtonEventArgs e)
        {
            object obj = (sender as DataGridRow).Item;
            if (obj is IndividualObject)
            {
                gm.__CURRENT_INDIVIDUAL_OBJECT = obj as IndividualObject;
                gm.OnPlaceAControlIntoDrawer(new OneObjectUI());
            }
        }
        private void DG_OBJECTS_TAGGED_LABELING_BizCREATE_Clicked(object sender, RoutedEventArgs e)
        {
            gm.__CURRENT_INDIVIDUAL_OBJECT_TO_ADD = new ObjectFamily();
        }
         
        #region COMBO BOXES OF VIDEO
        /// <summary>
        /// Selects the first source each time the data context changes.
        /// </summary>
        private void mSourcesComboBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            mSourcesComboBox.SelectedIndex = 0;
        }

        private void mStreamsComboBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            mStreamsComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// The index comes from the streams combo's item count minus one, so an empty streams list
        /// gives -1 and no media type is selected.
        /// </summary>
        private void mMediaTypesComboBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            mMediaTypesComboBox.SelectedIndex = mStreamsComboBox.Items.Count - 1;
        }

        /// <summary>
        /// Goes through the launch toggle, so picking a status media type starts a session when
        /// none runs and stops the one that is running.
        /// </summary>
        private void mMediaTypesComboBox_Status_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender as TetrComboBox).Foreground = new SolidColorBrush(Colors.LimeGreen);
            mLaunchButton_Click(mLaunchButton, null);
        }

        #endregion
 
        private void Button_Click_17(object sender, RoutedEventArgs e)
        {
             
        }
         
        #region SEARCH BY EPC

        /// <summary>
        /// Clears both search fields and the grid's filter flag, then removes the view filter so
        /// every row shows again.
        /// </summary>
        private void Button_Clean_Search_Click(object sender, RoutedEventArgs e)
        {
            DG_OBJECTS_TAGGED_LABELING.isFiltered = false;

            gm.search_in_objects_dictionary = null;
            gm.search_in_objects = null;

            CollectionViewSource.GetDefaultView(DG_OBJECTS_TAGGED_LABELING.ItemsSource).Filter = null;

            gm.search_in_objects_dictionary = null;
            gm.search_in_objects = null;

            CollectionViewSource.GetDefaultView(DG_OBJECTS_TAGGED_LABELING.ItemsSource).Filter = null;
        }

        #endregion
         

        #region SYSTEM TEXTBOX
        private void TimerTextbox_TimerTextChanged(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var action = MessageBox.Show((sender as TetrFramework.TimerTextbox).Text + "SDAsfd");
            });

        }



        /// <summary>
        /// Rebuilds the grid filter from the text box, one search term per CRLF-separated line,
        /// with empty lines dropped. The work runs through the application dispatcher.
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                TextBox senderText = sender as TextBox;
                List<string> sentenses = new List<string>();
                string[] delimiter_search_words = new string[] { "\r\n" };
                var viewS = CollectionViewSource.GetDefaultView(DG_OBJECTS_TAGGED_LABELING.ItemsSource);
                sentenses = senderText.Text.Split(delimiter_search_words, StringSplitOptions.RemoveEmptyEntries).ToList();
                // The first line is the text filter of GetFilterPredicate and of the operative lists below.
                gm.search_in_objects = sentenses.FirstOrDefault() ?? "";
                if (sentenses.Count == 0)
                {
                    DG_OBJECTS_TAGGED_LABELING.isFiltered = false;
                }
                else if (sentenses != null)
                {
                    foreach (string currEPC in sentenses)
                    {
                        // After RemoveEmptyEntries every line is non-empty, so any line at all
                        // sets isFiltered.
                        if (currEPC.Length > 0)
                        {
                            DG_OBJECTS_TAGGED_LABELING.isFiltered = true;
                        }

                    }



                    // When several zones hold a matching tag id, the last one in iteration order
                    // sets gm.ProcessIDZone.
                    foreach (var zone in gm.__ZONES)
                    {
                        foreach (var epc in zone.TagsBox)
                        {
                            if (sentenses.Contains(epc.tagid))
                            {
                                gm.ProcessIDZone = zone.ID;
                            }
                        }
                    }

                    // Only lines longer than 19 characters, upper-cased and de-duplicated, count
                    // as tag terms. For example, a 24-character hex line with no spaces selects
                    // GetFilterPredicateInEPCArray, and the method returns before renumbering rows
                    // and filtering the operative lists.
                    gm.search_in_objects_dictionary = sentenses.Where(o => o.Length > 19).Select(o => o.ToUpper()).ToHashSet();
                    // If any long term contains a space, comma, dot, hyphen, bracket or slash, the
                    // input is treated as text, and the code falls through to GetFilterPredicate.
                    IEnumerable<string> termsWithSeparators = gm.search_in_objects_dictionary.Where((str) => Regex.IsMatch(str, @"[ ,․.\-()\\/]"));
                    if (gm.search_in_objects_dictionary.Count > 0)
                    {
                        if (termsWithSeparators.FirstOrDefault() == null)
                        {
                            viewS.Filter = w => GetFilterPredicateInEPCArray(w);
                            return;
                        }
                    }


                }

                // Rows passing the text filter are renumbered 1, 2, 3 in view order through
                // SimpleIndex.
                currentSimpleIndex = 0;
                viewS.Filter = w => GetFilterPredicate(w);

                foreach (var objj in viewS)
                {
                    (objj as BaseViewModel).SimpleIndex = ++currentSimpleIndex;
                }

                // On the operative tab, zones and responsibles are hidden by a case-insensitive
                // substring match on the first line. An empty search shows them all. The item
                // controls are refreshed so the IsInvisible changes take effect.
                if (GRAND_TAB.SelectedItem == GRAND_TAB_OPERATIVE)
                {
                    foreach (var item in gm.__ZONES_OPERATIVE)
                    {
                        if (!item.FullZoneName.ToLower().Contains(gm.search_in_objects.ToLower())) item.IsInvisible = true;
                        else item.IsInvisible = false;
                    }

                    IC_ZONE_WISE.Items.Refresh();
                    IC_ZONE_WISE_ICONS.Items.Refresh();

                    foreach (var item in gm.__RESPONSIBLES)
                    {
                        if (!item.Name.ToLower().Contains(gm.search_in_objects.ToLower())) item.IsInvisible = true;
                        else item.IsInvisible = false;
                    }

                    IC_RESP_WISE.Items.Refresh();
                    IC_RESP_WISE_ICONS.Items.Refresh();
                }
            });
        }

        /// <summary>
        /// Applies the tag-array filter with whatever set gm.search_in_objects_dictionary holds
        /// now.
        /// </summary>
        private void SearchAsArray_Click(object sender, RoutedEventArgs e)
        {
            var viewS = CollectionViewSource.GetDefaultView(DG_OBJECTS_TAGGED_LABELING.ItemsSource);
            viewS.Filter = w => GetFilterPredicateInEPCArray(w);
        }

        /// <summary>
        /// Filters the grid to the tag string bound to the clicked list item, upper-cased to match
        /// the form used by the array search.
        /// </summary>
        private void OneEPC_SEARCH_Click(object sender, RoutedEventArgs e)
        {
            string clickedEPC = (sender as Button).FindParent<ListViewItem>().DataContext as string;
            gm.search_in_objects_one_epc = clickedEPC.ToUpper();

            var viewS = CollectionViewSource.GetDefaultView(DG_OBJECTS_TAGGED_LABELING.ItemsSource);
            viewS.Filter = w => GetFilterPredicateOneEPC(w);
        }
        #endregion
        #region CONNECTION CS203X-MAIN WINDOW
        private void Button_Click_24(object sender, RoutedEventArgs e)
        {


        }

        private void Start_CS203X_Click(object sender, RoutedEventArgs e)
        {
            // The report handler hands the reads on to the cards' "tags from the reader" only for this reader.
            gm.__sim_Argument = "CS203X";
            // Initialisation runs on a background worker so the UI thread stays free.
            var worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += Worker_DoWork;
            worker.WorkerSupportsCancellation = true;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();




        }

        /// <summary>
        /// This event fires once Worker_DoWork ends, whether it returned or threw, and the error
        /// toast is shown at that point.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            gm.OnToast(new RFAlert { Message = "Connection problem", Color = ColorEnum.Error });
        }

        private void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            CSL_API_CS203X_LLRP.Initialize(gm.CS203X_LLRPaddress);
        }
        #endregion

        /// <summary>
        /// Starts the check of local SQL installations through SqlLocalDBClass.
        /// </summary>
        private void DB_LOCAL_INSTALL_Click(object sender, RoutedEventArgs e)
        {
            string wwwe= gm.LocalDBHost;
            SqlLocalDBClass.CheckSqlInstallations();
        }
         
    }
}
