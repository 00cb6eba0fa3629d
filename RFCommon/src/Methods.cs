/*
 * Provides image helpers that shrink pictures and store new object images, plus a routine that
 * brings three databases up to their required versions. The image paths decode the input bytes,
 * re-encode them as PNG and hand them to CONVERTER_BITMAP_BYTE together with an image type record
 * found by name in GM.gm.__IMAGE_TYPES. WRITE_DEFAULT_VALUES reads the Versions table once, and
 * for each version key below its GM minimum it runs the matching CheckDB structure check and
 * rewrites the key. When working remotely it repeats both steps against the local host and then
 * switches back. GM's connection settings are shared state that this routine changes and restores.
 */
using MaterialDesignThemes.Wpf;
using Microsoft.CSharp;
using Microsoft.Win32;
using OfficeOpenXml;
using RFCommon;
using RFCommon.Properties;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Contexts;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Ink;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using TetrFramework;
using Application = System.Windows.Application;
using CheckBox = System.Windows.Controls.CheckBox;
using Clipboard = System.Windows.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using DataFormats = System.Windows.DataFormats;
using DragDrop = System.Windows.DragDrop;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using Shape = System.Windows.Shapes.Shape;
using TextBox = System.Windows.Controls.TextBox;

namespace RFCommon
{
    public class Methods
    {
        public static byte[] GetSmallerImage(byte[] origImageBytes)
        {
            // Null input returns null before any image type lookup happens.
            if (origImageBytes == null) return null;
            // First throws InvalidOperationException when no image type name contains "THUMB".
            CLASS_IMAGE_TYPE _thumb_type_ = GM.gm.__IMAGE_TYPES.First(p => p.ImageTypeName.Contains("THUMB"));

            int maxSizePixel = _thumb_type_.maxSizePixel;
            System.Windows.Media.ImageSource origimagesource = CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(origImageBytes);
            int imagewidth = Convert.ToInt32(Math.Round((origimagesource.Width / origimagesource.Height) * maxSizePixel, 0));

            // The decoded source is re-encoded as PNG first, so SaveImageAfterOptimizing always
            // receives PNG bytes whatever the input format was, together with the thumbnail type
            // record.
            return CONVERTER_BITMAP_BYTE.SaveImageAfterOptimizing(
                CONVERTER_BITMAP_BYTE.ImageSourceToBytes(new PngBitmapEncoder(), origimagesource),
                true,
                _thumb_type_
                );
        }
        /// <summary>
        /// Scales the image to exactly width by height with high-quality bicubic drawing and
        /// returns JPEG bytes. The aspect ratio is not kept, so a 400x200 source drawn at 100x100
        /// comes out squeezed horizontally. Null imageBytes makes the MemoryStream constructor
        /// throw, and a width or height of zero or less makes the Bitmap constructor throw.
        /// </summary>
        public static byte[] GetSmallerImage2(byte[] imageBytes, int width, int height)
        {
            // The source stream stays open across the whole block because GDI+ needs the stream
            // behind an Image made by FromStream for as long as that Image is used.
            using (var stream = new MemoryStream(imageBytes))
            using (var image = System.Drawing.Image.FromStream(stream))
            {
                var bitmap = new Bitmap(width, height);
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.CompositingQuality = CompositingQuality.HighQuality;
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = SmoothingMode.HighQuality;
                    graphics.DrawImage(image, 0, 0, width, height);
                }

                using (var memoryStream = new MemoryStream())
                {
                    bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    return memoryStream.ToArray();
                }
            }
        }
        /// <summary>
        /// Inserts each image in IMAGES whose ID is -1 and whose ZoomDownloadSelectQuery is null,
        /// linking its row to SerialID through IDObject. After each insert the image's ID becomes
        /// the new IDRow, so calling this again on the same collection skips images already stored.
        /// A null collection returns at once; otherwise a connection is opened even when no image
        /// qualifies.
        /// </summary>
        public static void SAVE_OBJECT_IMAGES(ObservableCollection<CLASS_IMAGE_EDITABLE> IMAGES, int SerialID)
        {
            if (IMAGES == null) return;
            // As in GetSmallerImage, this throws before any connection is opened if no image type
            // name contains "THUMB".
            CLASS_IMAGE_TYPE _thumb_type_ = GM.gm.__IMAGE_TYPES.First(p => p.ImageTypeName.Contains("THUMB"));

            int maxSizePixel = _thumb_type_.maxSizePixel;
            var IMAGESToSave = IMAGES != null ? IMAGES.Where(oo => oo.ID == -1).ToObservableCollection() : null;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = GM.DBSettings.ConnString;
                conn.Open();
                if (IMAGESToSave != null && IMAGESToSave.Count() > 0)
                {
                    foreach (var img in IMAGESToSave.Where(X => X.ZoomDownloadSelectQuery == null))
                    {
                        //save images
                        if (GM.DB_MIN_VERSION > 51)
                        {
                            // This body runs only when GM.DB_MIN_VERSION is above 51; otherwise
                            // qualifying images stay unsaved with ID still -1. Two encodings come
                            // from one decoded source: a thumbnail using the "THUMB" type, and a
                            // full image using the "OBJECT IMAGES" type and that type's
                            // maxSizePixel.
                            System.Windows.Media.ImageSource origimagesource = CONVERTER_BITMAP_BYTE.ByteArray_to_BitmapSource(img.ImageBin);
                            int imagewidth = Convert.ToInt32(Math.Round((origimagesource.Width / origimagesource.Height) * maxSizePixel, 0));
                            //BINARY IMAGES
                            byte[] bytesThumb = CONVERTER_BITMAP_BYTE.SaveImageAfterOptimizing(
                                CONVERTER_BITMAP_BYTE.ImageSourceToBytes(new PngBitmapEncoder(), origimagesource),
                                true,
                                _thumb_type_);

                            byte[] bytes = CONVERTER_BITMAP_BYTE.SaveImageAfterOptimizing(
                                CONVERTER_BITMAP_BYTE.ImageSourceToBytes(new PngBitmapEncoder(), origimagesource),
                                true,
                                GM.gm.__IMAGE_TYPES.First(p => p.ImageTypeName.Contains("OBJECT IMAGES")),
                                true,
                                false,
                                GM.gm.__IMAGE_TYPES.First(p => p.ImageTypeName.Contains("OBJECT IMAGES")).maxSizePixel);
                            // The insert and the read-back of the inserted row's IDRow run inside one
                            // transaction. ExecuteScalar returns that IDRow.
                            SqlCommand cmdThumb = new SqlCommand(
                                $@"BEGIN TRAN IMGS3
                                INSERT INTO [{GM._DB_}_IM].[dbo].[Images] (IDObject, ImageBin, ImageThumb, Date, IsGeneral, SizeKB, IDRowOriginal) VALUES (@IDObject3, @ImageBin3, @ImageThumb3, CURRENT_TIMESTAMP, 0, @SizeKB3, @IDRowOriginal);
                                SELECT CAST(SCOPE_IDENTITY() AS int);
                               COMMIT TRAN IMGS3", conn);
                            cmdThumb.Parameters.Add("@IDObject3", SqlDbType.Int).Value = SerialID;
                            // Each VarBinary parameter is sized to its array length so the whole
                            // encoded image is sent.
                            cmdThumb.Parameters.Add("@ImageBin3", SqlDbType.VarBinary, bytes.Length).Value = bytes;
                            cmdThumb.Parameters.Add("@ImageThumb3", SqlDbType.VarBinary, bytesThumb.Length).Value = bytesThumb;
                            // SizeKB is the full image length in whole kilobytes by integer
                            // division; for example, 250,000 bytes gives 244.
                            cmdThumb.Parameters.AddWithValue("@SizeKB3", (bytes?.Length / 1024) ?? 0);
                            cmdThumb.Parameters.AddWithValue("@IDRowOriginal", img.ID);
                            // ExecuteScalar returns the new IDRow as an object, which is turned
                            // into text and parsed. Overwriting img.ID is what marks the image as
                            // stored for later calls.
                            img.ID = Convert.ToInt32(cmdThumb.ExecuteScalar().ToString());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Checks the main, image and logs databases in that order against GM.DB_MIN_VERSION,
        /// GM.DB_IM_MIN_VERSION and GM.DB_LOGS_MIN_VERSION. All three version keys live in the
        /// Versions table of GM._DB_. A missing key, or a table that returns no rows, counts as
        /// version 0, so a fresh database runs all three structure checks. An exception not handled
        /// inside, such as a non-numeric VersionValue failing Convert.ToInt32, ends the whole
        /// routine with an ERR4005 message box.
        /// </summary>
        public void WRITE_DEFAULT_VALUES()
        {
            try
            {
                string ver = "0";
                // The table is read once up front; the image and logs checks use this same
                // snapshot, not a fresh read taken after the main upgrade.
                System.Data.DataTable dt = Actions.PopulateSELECT($"SELECT * FROM [{GM._DB_}].[dbo].[Versions]");
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (dt.Select("VersionName='DB_VERSION'").Length > 0) ver = dt.Select("VersionName ='DB_VERSION'")[0]["VersionValue"].ToString();
                }
                // Example: with a stored DB_VERSION of 50 and a minimum of 52, the structure check
                // runs and 52 is written. A stored value equal to the minimum skips the block.
                if (Convert.ToInt32(ver) < GM.DB_MIN_VERSION)
                {
                    CheckDB db = new CheckDB();
                    db.CheckTheStructureOfDataBaseRF();
                    //UPDATE DEDAULT DB VERSION
                    string T2 = string.Format(
                        @"BEGIN TRAN T2;
                        DELETE [{0}].[dbo].[Versions] WHERE VersionName='DB_VERSION';
                        INSERT [{1}].[dbo].[Versions] (VersionName, VersionValue) VALUES ('DB_VERSION','{2}');
                      COMMIT TRAN T2;
                    ",
                    GM._DB_,
                    GM._DB_,
                    GM.DB_MIN_VERSION);
                    // The delete and insert run inside one transaction, so the old row is removed
                    // and the new one added together. Both database placeholders in the text
                    // receive GM._DB_.
                    var ResultT2 = Actions.PopulateNonQueryWithException(T2);
                    // The result is tested as a SqlException. When it is one, its message is shown
                    // and the method returns, which skips creating the SEQ_DOC_NO sequence and
                    // also skips the image and logs checks.
                    var err = ResultT2 as SqlException;
                    if (err != null)//if error, show
                    {
                        System.Windows.MessageBox.Show(err.Message);
                        return;
                    }
                    //CREATE A SEQUENCE NO FOR ALL OBJECTS 
                    Actions.PopulateNonQuery($@"USE {GM._DB_};
                IF NOT EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[SEQ_DOC_NO]') AND type = 'SO') CREATE SEQUENCE[dbo].[SEQ_DOC_NO] AS [int] START WITH 1  INCREMENT BY 1  MINVALUE 1 CACHE 3  ");

                    // When the connection string is not LocalDB and the remote server is in use,
                    // the structure check and version write are repeated against
                    // Settings.Default.LocalDBHost and the remote settings are put back. The
                    // SEQ_DOC_NO sequence is not created on this local pass.
                    if (!GM.DBSettings.ConnString.ToLower().Contains("(localdb)"))
                        if (GM.gm.UseRemote == true)
                            try
                            {
                                // Server and UseRemote are both changed before RefreshDBSettings
                                // is called, and the structure check and version write run only
                                // after that refresh.
                                GM.DBSettings.Server = Settings.Default.LocalDBHost;
                                GM.gm.UseRemote = false;
                                GM.gm.RefreshDBSettings();
                                CheckDB db2 = new CheckDB();
                                db2.CheckTheStructureOfDataBaseRF();
                                Actions.PopulateNonQuery(T2);
                                GM.gm.UseRemote = true;
                                GM.gm.RefreshDBSettings();
                                GM.DBSettings.Server = Settings.Default.Server;
                            }
                            catch (Exception r)
                            {
                                // If the local pass fails, the remote settings are restored so
                                // later work does not stay on the local host. A failure while
                                // restoring is shown as ERR4003, and the routine carries on with
                                // the image check.
                                try
                                {
                                    GM.gm.UseRemote = true;
                                    GM.gm.RefreshDBSettings();
                                    GM.DBSettings.Server = Settings.Default.Server;
                                }
                                catch (Exception t)
                                {
                                    System.Windows.MessageBox.Show("ERR4003: " + t.Message);
                                }
                            }
                }

                //IMAGE DATABASE
                string ver_im = "0";
                // The image database key is read from the same snapshot taken at the start; a
                // missing key means version 0.
                if (dt != null && dt.Rows.Count > 0)
                    if (dt.Select("VersionName='DB_IM_VERSION'").Length > 0)
                        ver_im = dt.Select("VersionName ='DB_IM_VERSION'")[0]["VersionValue"].ToString();
                if (Convert.ToInt32(ver_im) < GM.DB_IM_MIN_VERSION)
                {
                    CheckDB db = new CheckDB();
                    db.CheckTheStructureOfDataBaseIMAGE();
                    //UPDATE DEDAULT DB VERSION
                    string T2 = string.Format(
                        @"BEGIN TRAN T2;
                        DELETE [{0}].[dbo].[Versions] WHERE VersionName='DB_IM_VERSION';
                        INSERT [{1}].[dbo].[Versions] (VersionName, VersionValue) VALUES ('DB_IM_VERSION','{2}');
                      COMMIT TRAN T2;
                    ",
                    GM._DB_,
                    GM._DB_,
                    GM.DB_IM_MIN_VERSION);
                    // Same handling as in the main block, but a SqlException here returns before
                    // the logs check, and no sequence is created in this block.
                    var ResultT2 = Actions.PopulateNonQueryWithException(T2);
                    var err = ResultT2 as SqlException;
                    if (err != null)//if error, show
                    {
                        System.Windows.MessageBox.Show(err.Message);
                        return;
                    }

                    if (!GM.DBSettings.ConnString.ToLower().Contains("(localdb)"))
                        if (GM.gm.UseRemote == true)
                            try
                            {
                                GM.DBSettings.Server = Settings.Default.LocalDBHost;
                                GM.gm.UseRemote = false;
                                GM.gm.RefreshDBSettings();
                                CheckDB db2 = new CheckDB();
                                db2.CheckTheStructureOfDataBaseIMAGE();
                                Actions.PopulateNonQuery(T2);
                                GM.gm.UseRemote = true;
                                GM.gm.RefreshDBSettings();
                                GM.DBSettings.Server = Settings.Default.Server;
                            }
                            catch (Exception)
                            {
                                // Unlike the main block, this restore is not wrapped in its own
                                // try, so a failure while restoring reaches the outer catch, shows
                                // ERR4005 and skips the logs check.
                                GM.gm.UseRemote = true;
                                GM.gm.RefreshDBSettings();
                                GM.DBSettings.Server = Settings.Default.Server;
                            }
                }

                //LOGS DATABASE
                string ver_logs = "0";
                // The logs database key comes from the same snapshot and likewise defaults to
                // version 0 when absent.
                if (dt != null && dt.Rows.Count > 0)
                    if (dt.Select("VersionName='DB_LOGS_VERSION'").Length > 0)
                        ver_logs = dt.Select("VersionName ='DB_LOGS_VERSION'")[0]["VersionValue"].ToString();
                if (Convert.ToInt32(ver_logs) < GM.DB_LOGS_MIN_VERSION)
                {
                    CheckDB db = new CheckDB();
                    db.CheckTheStructureOfDataBaseLOGS();
                    //UPDATE DEDAULT DB VERSION
                    string T2 = string.Format(
                        @"BEGIN TRAN T2;
                        DELETE [{0}].[dbo].[Versions] WHERE VersionName='DB_LOGS_VERSION';
                        INSERT [{1}].[dbo].[Versions] (VersionName, VersionValue) VALUES ('DB_LOGS_VERSION','{2}');
                      COMMIT TRAN T2;
                    ",
                    GM._DB_,
                    GM._DB_,
                    GM.DB_LOGS_MIN_VERSION);
                    // A SqlException from the logs version write shows its message and ends the
                    // routine, since this is the last block.
                    var ResultT2 = Actions.PopulateNonQueryWithException(T2);
                    var err = ResultT2 as SqlException;
                    if (err != null)//if error, show
                    {
                        System.Windows.MessageBox.Show(err.Message);
                        return;
                    }

                    if (!GM.DBSettings.ConnString.ToLower().Contains("(localdb)"))
                        if (GM.gm.UseRemote == true)
                            try
                            {
                                GM.DBSettings.Server = Settings.Default.LocalDBHost;
                                GM.gm.UseRemote = false;
                                GM.gm.RefreshDBSettings();
                                CheckDB db2 = new CheckDB();
                                db2.CheckTheStructureOfDataBaseLOGS();
                                Actions.PopulateNonQuery(T2);
                                GM.gm.UseRemote = true;
                                GM.gm.RefreshDBSettings();
                                GM.DBSettings.Server = Settings.Default.Server;
                            }
                            catch (Exception)
                            {
                                // The restore after a failed local logs pass again has no inner
                                // try; an error here goes to the outer catch.
                                GM.gm.UseRemote = true;
                                GM.gm.RefreshDBSettings();
                                GM.DBSettings.Server = Settings.Default.Server;
                            }
                }
            }
            catch (Exception ex)
            {
                // Catches anything thrown by any of the three blocks that was not handled inside
                // them and reports it as ERR4005; later blocks are skipped.
                System.Windows.MessageBox.Show("ERR4005: " + ex.Message);
            }
        }
    }
}
