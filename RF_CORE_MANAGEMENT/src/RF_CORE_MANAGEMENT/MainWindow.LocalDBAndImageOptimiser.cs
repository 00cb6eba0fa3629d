/*
 * Gathers main-window handlers for creating, starting, syncing and cleaning a local SQL database,
 * bulk selection and duplicate tag checks, and a batch image optimiser. Sync and optimisation each
 * run on a BackgroundWorker. The click handler copies everything the worker needs (connection
 * strings, OPT_ flags, start time) into fields first, and the completion handler reports back on
 * the UI thread. The optimiser takes one image row at a time. It reads the source blob, resizes it
 * to a fixed height, optionally reduces it to a paletted PNG, and writes the result and its size
 * into the target column. Both optimisation and the size report require GM.gm.__ACTIVE_IMAGE_TYPE
 * to be set by the combo box.
 */
using Microsoft.CSharp;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RF_CORE_MANAGEMENT;
using nQuantAsClass;
using RF_CORE_MANAGEMENT.UI;
using RFCommon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mime;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using TetrFramework;
using Color = System.Windows.Media.Color;
using Image = System.Drawing.Image;
using Pen = System.Drawing.Pen;
using System.Windows.Media.Animation;
using Application = System.Windows.Application;
using DataTable = System.Data.DataTable;
using FontFamily = System.Windows.Media.FontFamily;
using RectangleF = System.Drawing.RectangleF;
using TabControl = System.Windows.Controls.TabControl;
using System.Net.WebSockets;

namespace RF_CORE_MANAGEMENT
{
    public partial class MainWindow : Window
    {
        private void DB_CREATE_EMPTY_DATABASE_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string databasefilepath = GM.gm.LocalDBHost;
                // The descriptor is stored on the shared GM.gm instance, so it outlives this
                // handler. The database name comes from GM._DB_ and the server path from the text
                // box.
                GM.gm.__CREATE_NEW_SQL_CONNECTION = new CLASS_SQL_CONNECTION()
                {
                    Database = GM._DB_,
                    ServerPath = SET_LOCALDB_SERVER.Text,
                    ServerPq = null,
                    ServerUser = "localDBuser"
                };
                // The trimmed database name, login and password go to CreateNewDB. A false return
                // and a thrown exception both end in a red toast; only the exception adds a
                // message.
                bool dbcheck = new CheckDB().CreateNewDB(GM.gm.__CREATE_NEW_SQL_CONNECTION.Database.Trim(), GM.gm.__CREATE_NEW_SQL_CONNECTION, newLOGIN.Text, newPQ1.Password);
                if (dbcheck)
                {
                    GM.gm.OnToast(new RFAlert { Message = "Created ok", Color = ColorEnum.Green });
                }
                else
                {
                    GM.gm.OnToast(new RFAlert { Message = "Not created", Color = ColorEnum.Red });
                }
            }
            catch (Exception ex)
            {
                GM.gm.OnToast(new RFAlert { Message = "Not created: " + ex.Message, Color = ColorEnum.Red });
            }

        }

        private void DB_START_LOCALDB_Click(object sender, RoutedEventArgs e)
        {
            SqlLocalDBClass.StartLocalDBServer();
        }

        private void DB_SYNC_Click(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one subscription per handler however often the
            // button is pressed, because removing an absent handler does nothing.
            MSDatabaseSyncClass.MessageCallBackEvent -= MSDatabaseSyncClass_MessageCallBackEvent;
            MSDatabaseSyncClass.CountCallBackEvent -= MSDatabaseSyncClass_CountCallBackEvent;
            MSDatabaseSyncClass.MessageCallBackEvent += MSDatabaseSyncClass_MessageCallBackEvent;
            MSDatabaseSyncClass.CountCallBackEvent += MSDatabaseSyncClass_CountCallBackEvent;
            // Both strings are copied into fields because SyncWorker_DoWork runs off the UI
            // thread, where SET_LOCALDB_SERVER.Text cannot be read.
            remoteDBstring = GM.DBSettings.ConnString;
            localDBstring = SET_LOCALDB_SERVER.Text;
            startedSyncMain = DateTime.Now;
            BackgroundWorker bg = new BackgroundWorker();
            bg.DoWork += SyncWorker_DoWork;
            // The bar is indeterminate because sync reports no percentage; count messages go to a
            // text line instead.
            SyncProgressBar.IsIndeterminate = true;
            bg.RunWorkerCompleted += SyncWorker_RunWorkerCompleted;
            bg.RunWorkerAsync();
        }

        private void MSDatabaseSyncClass_CountCallBackEvent(object sender, string e)
        {
            // Each count message replaces the previous line rather than appending to it.
            GM.gm.SyncProgressLine = e + "\r\n";
        }
        private void SyncWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SyncProgressBar.IsIndeterminate = false;
            // Elapsed minutes are shown with one decimal: a 90-second sync shows "1.5".
            GM.gm.OnToast(new RFAlert { Message = "Finished within  ... " + string.Format("{0:0.0}", (DateTime.Now - startedSyncMain).TotalMinutes) + " minutes", Color = ColorEnum.Blue });
        }

        private void SyncWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            MSDatabaseSyncClass.StartSync(localDBstring, remoteDBstring, GM.gm.CommandTimeout, GM._DB_);
        }

        private void MSDatabaseSyncClass_MessageCallBackEvent(object sender, string e)
        {
            // The log is appended to, so it keeps growing across syncs. Any message containing
            // "ERR" in any letter case, such as "Error: timeout", toasts red; all others toast
            // green.
            GM.gm.SyncProgress += "\r\n" + e;
            GM.gm.OnToast(new RFAlert { Message = e, Color = e.ToUpper().Contains("ERR") ? ColorEnum.Red : ColorEnum.Green });

        }



        private void Button_Click_25(object sender, RoutedEventArgs e)
        {
            // Pushes a fixed green alert onto the __SimResults queue.
            GM.gm.__SimResults.Enqueue(new RFAlert { Message = "new row", Color = ColorEnum.Green });
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void DB_SYNC_MSI_INSTALL_Click(object sender, RoutedEventArgs e)
        {
            SqlLocalDBClass.InstallSyncFramework();
        }

        private void DB_SYNC_CLeanup_Click(object sender, RoutedEventArgs e)
        {
            // Only the message event is subscribed here. Cleanup runs synchronously on the UI
            // thread, so the window waits until it returns.
            MSDatabaseSyncClass.MessageCallBackEvent -= MSDatabaseSyncClass_MessageCallBackEvent;
            MSDatabaseSyncClass.MessageCallBackEvent += MSDatabaseSyncClass_MessageCallBackEvent;

            remoteDBstring = GM.DBSettings.ConnString;
            localDBstring = SET_LOCALDB_SERVER.Text;

            MSDatabaseSyncClass.DataSynchronizer.CleanUp(localDBstring, remoteDBstring, GM._DB_);
        }

        private void CKBRemote_Checked(object sender, TouchEventArgs e)
        {

        }

        private void CKBRemote_Checked(object sender, MouseButtonEventArgs e)
        {

        }

        private void CKBRemote_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void DG_OBJECTS_TAGGED_LABELING_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Only IndividualObject items from the grid's selection are kept; other item types are
            // dropped, and each change builds a new collection.
            TetrFramework.TetrUltraGrid g = (TetrUltraGrid)sender;
            var selectedItems = g.SelectedItems;
            GM.gm.BulkSelectedItems = selectedItems.OfType<RFCommon.IndividualObject>().ToObservableCollection();
        }

        private void BulOperationsClick(object sender, RoutedEventArgs e)
        {
            // Dispatch depends on the clicked button's Name. A blank name opens the inventory bulk
            // card, the name "ObjectFamilies" opens the family list card, and any other name does
            // nothing.
            string btnT = ((System.Windows.Controls.Button)sender).Name;
            if (string.IsNullOrWhiteSpace(btnT))
            {
                GM.gm.OnPlaceAControlIntoDrawer(new CardBulkOperationOnInventoryProcess());
                return;
            }

            if (btnT == nameof(ObjectFamilies))
            {
                // The selection is copied into a list at click time, so later grid changes don't
                // alter what the card receives.
                GM.gm.BulkSelectedObjectFamilies = DG_OBJECTS.SelectedItems.OfType<ObjectFamily>().ToList();
                GM.gm.OnPlaceAControlIntoDrawer(new CardBulkOperationsObjectFamilyList());

            }
        }

        private void CheckDuplicateTags_Click(object sender, RoutedEventArgs e)
        {
            // Flattens every tag id of every object. Grouping is case-sensitive and only the keys
            // are lowercased, so "ABC" on two objects is reported, while "abc" and "ABC" fall in
            // separate groups and are not.
            List<string> found = GM.gm.__OBJECTS_INDIVIDUAL.SelectMany(o => o.TagsBox).Select(o => o.tagid).ToList();

            var dup_names = found
            .GroupBy(x => x)
            .Where(g => g.Count() > 1)
            .Select(x => x.Key.ToLower()).ToList();

            // This text is overwritten just below. With no duplicates the join yields an empty
            // string, and the final check restores the message.
            if (!dup_names.Any()) TXT_STATUS_CHECK_DUPLICATE_EPCS.Text = "No duplicates found";
            //these duplicates exist
            List<IndividualObject> items = GM.gm.__OBJECTS_INDIVIDUAL.Where(o => o.TagsBox.Any(x => dup_names.Contains(x.tagid.ToLower()))).ToList();
            // An object carrying several duplicated tags still appears once; lines are sorted by
            // the object's ToString text.
            List<string> str_items = items.Select(o => o.ToString()).OrderBy(o => o).ToList();
            TXT_STATUS_CHECK_DUPLICATE_EPCS.Text = string.Join("\r\n", str_items);
            //find duplicated inv namers
            var duplicateInv = GM.gm.__OBJECTS_INDIVIDUAL.Where(x => !string.IsNullOrWhiteSpace(x.IDInventory)).GroupBy(x => x.IDInventory).Where(g => g.Count() > 1).Select(y => y.Key).ToList();
            // Inventory numbers are grouped by exact value, and blank ones are excluded
            // beforehand.
            if (duplicateInv.Count > 0)
            {
                // Appends a header line followed by the duplicated IDInventory values, one per
                // line.
                TXT_STATUS_CHECK_DUPLICATE_EPCS.Text += "\r\nԴուբլիկատ գույքահամարներ են հայտնաբերվել" + string.Join("\r\n", duplicateInv) + " ";
            }

            if (string.IsNullOrWhiteSpace(TXT_STATUS_CHECK_DUPLICATE_EPCS.Text)) TXT_STATUS_CHECK_DUPLICATE_EPCS.Text += "No duplicates found";
        }

        private void CBX_ASSIGN_CAMPAING_mySELECT_NULL_ButtonClick(object sender, RoutedEventArgs e)
        {
            // Sets ProcessIDCampaign to 0 when the combo box's null-select button is pressed.
            GM.gm.ProcessIDCampaign = 0;
        }

        private void BTN_OPTIMIZE_IMAGES_Click(object sender, RoutedEventArgs e)
        {
            // Without an active image type the worker would have no table or columns to query, so
            // the dropdown is opened for the user instead.
            if (GM.gm.__ACTIVE_IMAGE_TYPE == null)
            {
                GM.gm.OnToast(new RFAlert { Message = "Select the image type first", Color = ColorEnum.Orange });
                OPT_IMAGE_TYPES.Biz_IsDropDownOpen = true;
                return;
            }
            GM.gm.OptImageCount = 0;
            BackgroundWorker bwOptimize = new BackgroundWorker();
            bwOptimize.DoWork += BwOPTIMIZE_DoWork;
            bwOptimize.RunWorkerCompleted += BwOPTIMIZE_RunWorkerCompleted;
            bwOptimize.ProgressChanged += BwOPTIMIZE_ProgressChanged;
            bwOptimize.WorkerReportsProgress = true;
            // A null checkbox state counts as unchecked. Pixel mode is on and total-size mode is
            // off, so the worker only takes the fixed-height resize branch.
            OPT_ConvertTo8Bit = OPT_ENABLE_PNG_8.IsChecked.GetValueOrDefault();
            OPT_OptimizeToPixels = true;
            OPT_OptimizeToTotalSize = false;

            OPT_PROGRESS.Visibility = Visibility.Visible;
            BTN_OPTIMIZE_IMAGES.Content = " started ...";
            bwOptimize.RunWorkerAsync();
        }

        private void BwOPTIMIZE_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // This is raised on the UI thread because the worker was started from it.
            // OptImageCount counts only rows that got past conversion, so it can lag the
            // percentage.
            OPT_PROGRESS.Value = e.ProgressPercentage;
            OPT_PROGRESS_COUNTER.Text = GM.gm.OptImageCount.ToString() + " images processed |  " + e.ProgressPercentage.ToString() + "%";
        }

        private void BwOPTIMIZE_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            OPT_PROGRESS.Visibility = Visibility.Hidden;
            BTN_OPTIMIZE_IMAGES.Content += "START THE PROCESS AGAIN";
            GM.gm.OptImageCount = 0;
            // ISNULL turns an empty table's NULL sums into 0, so Convert.ToInt64 does not fail.
            using (DataTable dt = RFCommon.Actions.PopulateSELECT("SELECT ISNULL(SUM(DATALENGTH(" + GM.gm.__ACTIVE_IMAGE_TYPE.ImageFieldTarget + ")),0) as TotalSize, ISNULL(AVG(DATALENGTH(" + GM.gm.__ACTIVE_IMAGE_TYPE.ImageFieldTarget + ")),0) as AverageSize, Count(IDRow) as TTL FROM " + GM.gm.__ACTIVE_IMAGE_TYPE.Table + ";"))
            {
                // Integer division truncates: 5,767,168 bytes shows as 5 MB, and an average of
                // 150,000 bytes shows as 146 KB.
                OPT_RESULTS.Text = $"Optimization results: Total size: {Convert.ToInt64(dt.Rows[0]["TotalSize"].ToString()) / 1024 / 1024} MB, Average size: {(Convert.ToInt64(dt.Rows[0]["AverageSize"].ToString()) / 1024).ToString()} KB, Total {dt.Rows[0]["TTL"].ToString()} images found.";
            }
        }

        private void BwOPTIMIZE_DoWork(object sender, DoWorkEventArgs e)
        {
            CLASS_IMAGE_TYPE imgtype = GM.gm.__ACTIVE_IMAGE_TYPE;
            // BETWEEN is inclusive, so both the starting and ending IDObject numbers are
            // processed.
            string whereCond = string.Format(" WHERE ImageBin IS NOT NULL AND (IDObject BETWEEN {0} AND {1})", GM.gm.__OPTIMIZING_STARTING_IMAGE_NO, GM.gm.__OPTIMIZING_ENDING_IMAGE_NO);
            // The blob column is selected as NULL so this list holds only IDs, and each image is
            // loaded separately to keep one blob in memory at a time. Column 1 is the ImageID
            // value. The later update reads row["IDRow"], so that lookup resolves only when
            // ImageID is named IDRow; otherwise the row fails into the catch.
            string SELECT = string.Format(
                "SELECT NULL AS " + imgtype.ImageFieldSource + ", " + imgtype.ImageID + " " +
                    "FROM " + imgtype.Table + " " + whereCond + ";"
                );
            int ctr = 0;
            using (DataTable dt = RFCommon.Actions.PopulateSELECT(SELECT))
            {
                int total = dt.Rows.Count;
                // One open connection serves every UPDATE. Reads go through PopulateSELECT
                // instead.
                using (SqlConnection cn = new SqlConnection(GM.DBSettings.ConnString))
                {
                    cn.Open();
                    foreach (DataRow row in dt.Rows)
                    {
                        ctr++;
                        try
                        {
                            DataTable img = RFCommon.Actions.PopulateSELECT(string.Format("SELECT {0} FROM {1} WHERE IDRow = {2};", imgtype.ImageFieldSource, imgtype.Table, row[1]));
                            if (img == null) continue;

                            // With zero or several rows returned, the array stays empty.
                            // Image.FromStream then throws on it, and the row ends in the catch.
                            byte[] originalImage = new byte[0];
                            //читаем оригинальные изображения и присваиваем к originalImage
                            if (img.Rows.Count == 1)
                            {
                                if (img.Rows[0][0] != DBNull.Value)
                                {
                                    originalImage = img.Rows[0][0] as byte[];
                                }
                                else continue;
                            }
                            GM.gm.CurrentOriginalImage = originalImage;
                            byte[] finalImage = new byte[0];

                            int sizekb;
                            int progressPercent;

                            if (OPT_OptimizeToPixels || OPT_OptimizeToTotalSize)
                            {//optimize to pixel value...

                                using (MemoryStream ms = new MemoryStream(originalImage))
                                using (Bitmap img2 = (Bitmap)Image.FromStream(ms))
                                {
                                    // The width-to-height ratio keeps the aspect ratio when only
                                    // the height is chosen.
                                    double proportion = (double)img2.Width / img2.Height;
                                    if (OPT_OptimizeToPixels)
                                    {
                                        var newpixel = GM.gm.__ACTIVE_IMAGE_TYPE.maxSizePixel;
                                        // Height becomes maxSizePixel and width follows the ratio.
                                        // For 1600×1200 with maxSizePixel 400, the ratio is 1.333
                                        // and the result is 533×400. Images shorter than 400 are
                                        // enlarged the same way.
                                        using (Bitmap resized = new Bitmap(img2, new System.Drawing.Size(Convert.ToInt32(Math.Round(proportion * newpixel, 0)), newpixel)))
                                            originalImage = CONVERTER_BITMAP_BYTE.Image_To_ByteArray(resized);
                                        GM.gm.CurrentSmallerImage = originalImage;
                                    }

                                    if (OPT_OptimizeToTotalSize)
                                    {
                                        // The loop starts at full height and shrinks it by 20% per
                                        // pass (1000, 800, 640, …) until the byte length is at
                                        // most OPT_Max_KB. Length+1 forces at least one pass.
                                        var newpixel = img2.Height;
                                        var blength = originalImage.Length + 1;
                                        while (blength > OPT_Max_KB)
                                        {
                                            using (Bitmap resized = new Bitmap(img2, new System.Drawing.Size(Convert.ToInt32(Math.Round(proportion * newpixel, 0)), newpixel)))
                                                originalImage = CONVERTER_BITMAP_BYTE.Image_To_ByteArray(resized);
                                            blength = originalImage.Length;
                                            newpixel = Convert.ToInt32(Math.Round(newpixel * 0.8, 0));
                                        }
                                    }

                                }
                            }
                            // SizeKB is truncated and taken before any 8-bit step, so it reflects
                            // the resized image, not the final bytes.
                            sizekb = Convert.ToInt32(originalImage.Length / 1024);

                            if (OPT_ConvertTo8Bit)
                            {
                                System.Drawing.Image image;
                                // The stream stays open while the bitmap is quantised because GDI+
                                // needs a bitmap's source stream for its lifetime.
                                using (MemoryStream stream = new MemoryStream(originalImage))
                                {
                                    image = TetrTryNQuantify(new System.Drawing.Bitmap(stream));

                                    ImageConverter converter = new ImageConverter();
                                    finalImage = (byte[])converter.ConvertTo(image, typeof(byte[]));
                                }
                                GM.gm.CurrentFinalImage = finalImage;
                            }
                            else
                            {
                                finalImage = originalImage;
                            }
                            GM.gm.OptImageCount++;
                            // Rounding to two decimals happens before scaling: row 1 of 3 gives
                            // 0.33 and reports 33.
                            progressPercent = Convert.ToInt32(Math.Round((double)ctr / (double)total, 2) * 100);
                            ((BackgroundWorker)sender).ReportProgress(progressPercent);

                            using (SqlCommand cm = new SqlCommand("UPDATE " + imgtype.Table + " SET " + imgtype.ImageFieldTarget + "=@optimized, SizeKB = @SizeKB WHERE " + imgtype.ImageID + "=@IDRow", cn))
                            {
                                // The blob is sent as VarBinary sized to its exact length. The
                                // size and ID also go as parameters.
                                cm.Parameters.Add("@optimized", SqlDbType.VarBinary, finalImage.Length).Value = finalImage;
                                cm.Parameters.AddWithValue("@SizeKB", sizekb);
                                cm.Parameters.AddWithValue("@IDRow", row["IDRow"]);
                                cm.ExecuteNonQuery();
                            }

                        }
                        catch (Exception ex)
                        {
                            // A failing row raises an orange toast and the loop moves on to the
                            // next ID.
                            GM.gm.OnToast(new RFAlert
                            {
                                Message = ex.Message,
                                Color = ColorEnum.Orange
                            });
                        }
                    }
                }
            }

        }
        /// <summary>
        /// When the setting is off, the input is returned unchanged and stays the caller's. When it
        /// is on, the input is disposed in every case, and the result is a new paletted PNG bitmap
        /// or null if quantising throws.
        /// </summary>
        public static System.Drawing.Bitmap TetrTryNQuantify(System.Drawing.Bitmap bitmap)
        {
            if (GM.gm.__DEFSETTINGS.EnableImage8bitOoptimization)
            {
                WuQuantizer _quantizer = new WuQuantizer();
                // Converting first means the quantiser always receives 32bpp ARGB input.
                if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                {
                    ConvertTo32bppAndDisposeOriginal(ref bitmap);
                }

                try
                {
                    // Get a new paletted version with alpha
                    using (var img = _quantizer.QuantizeImage(bitmap))
                    {
                        // The stream is left open because the returned Bitmap reads from it for
                        // its whole lifetime.
                        var ms = new MemoryStream();
                        img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        // Reloading from PNG gives a bitmap that does not depend on the
                        // quantiser's output, which the using block disposes.
                        System.Drawing.Bitmap output = new System.Drawing.Bitmap(ms);
                        return output;
                    }
                }
                catch
                {
                    //Error quantizing ?
                    return null;
                }
                finally
                {
                    // After conversion, bitmap refers to the 32bpp copy, so that copy is what gets
                    // disposed here; the original was already disposed during conversion.
                    bitmap.Dispose();
                }
            }
            else return bitmap;
        }
        /// <summary>
        /// Draws the image at its own size onto a new ARGB bitmap, disposes the old one, and swaps
        /// the reference through ref so the caller holds the copy.
        /// </summary>
        private static void ConvertTo32bppAndDisposeOriginal(ref System.Drawing.Bitmap img)
        {
            var bmp = new System.Drawing.Bitmap(img.Width, img.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            using (var gr = System.Drawing.Graphics.FromImage(bmp))
                gr.DrawImage(img, new System.Drawing.Rectangle(0, 0, img.Width, img.Height));

            img.Dispose();
            img = bmp;
        }

        private void BTN_CALCULATE_IMAGE_SIZES_Click(object sender, RoutedEventArgs e)
        {
            if (GM.gm.__ACTIVE_IMAGE_TYPE == null)
            {
                GM.gm.OnToast(new RFAlert { Message = "Select the image type first", Color = ColorEnum.Orange });
                OPT_IMAGE_TYPES.Biz_IsDropDownOpen = true;
                return;
            }
            // Uses the same totals query as the optimiser's completion handler, with the same
            // truncating MB and KB maths.
            using (DataTable dt = RFCommon.Actions.PopulateSELECT("SELECT ISNULL(SUM(DATALENGTH(" + GM.gm.__ACTIVE_IMAGE_TYPE.ImageFieldTarget + ")),0) as TotalSize, ISNULL(AVG(DATALENGTH(" + GM.gm.__ACTIVE_IMAGE_TYPE.ImageFieldTarget + ")),0) as AverageSize, Count(IDRow) as TTL FROM " + GM.gm.__ACTIVE_IMAGE_TYPE.Table + ";"))
            {
                OPT_IMAGE_SIZE.Text = $"Total size: {Convert.ToInt64(dt.Rows[0]["TotalSize"].ToString()) / 1024 / 1024} MB, Average size: {(Convert.ToInt64(dt.Rows[0]["AverageSize"].ToString()) / 1024).ToString()} KB, Total {dt.Rows[0]["TTL"].ToString()} images found.";
            }
        }

        private void OPT_IMAGE_TYPES_Biz_ComboSelectionChanged(object sender, RoutedEventArgs e)
        {
            // A null selection falls back to 1. ToString then Convert accepts numeric or string
            // values. If no type has that ID, the active type becomes null and the guards above
            // stop both buttons.
            GM.gm.__ACTIVE_IMAGE_TYPE = GM.gm.__IMAGE_TYPES.FirstOrDefault(o => o.ID == Convert.ToInt32(((object)((TetrLabeledComboBox)sender).BizSelectedValue ?? 1).ToString()));
        }

        private void ReportLabelingToExcel_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
