/*
 * Handlers behind the main window: a bulk image import, removal of the company logo, RFID reader
 * discovery, connection and power settings, and restoring deleted objects. The import reads an XML
 * file, flattens each object that has a FANUM child into a key/value map, finds the matching
 * object by that value, and inserts the image and its thumbnail into the images database on a
 * background task. Most handlers share the global `gm` state: its object dictionaries and
 * collections, its integration message log, toasts and company info. The USB reader handlers all
 * use the same `uhf` instance, which the connect button opens over USB.
 */
using Microsoft.Win32;
using RFCommon;
using RFCommon.Classes;
using static RFCommon.GM;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TetrFramework;
using MessageBox = System.Windows.MessageBox;

namespace RF_CORE_MANAGEMENT
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// All images are retrieved from a single FanObject XML file
		/// the image file and the serial no are extracted to an array
		/// of image names and serials
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		async Task RetrieveImagesFromFilesInBulk(string filename)
		{
			// The whole file is read into memory and then parsed into one dictionary per object.
			string xmlData = File.ReadAllText(filename);
			List<Dictionary<string, string>> fanumObjects = ParseFANumObjects(xmlData);

			// Every parsed object and its keys are written to the console before any import
			// starts.
			foreach (var fanumObject in fanumObjects)
			{
				Console.WriteLine("FANum Object:");
				foreach (var kvp in fanumObject)
				{
					Console.WriteLine($"  Key: {kvp.Key}, Value: {kvp.Value}");
				}
				Console.WriteLine();
			}

			// `First` throws if no image type name contains "THUMB". This runs before the try
			// block, so that error goes to the caller instead of becoming a toast.
			var imtForThumb = gm.__IMAGE_TYPES.First(p => p.ImageTypeName.Contains("THUMB"));

			// The loop runs on a thread-pool thread and reports progress by appending lines to the
			// shared integration message string.
			await Task.Run(() =>
			{
				try
				{
					if (fanumObjects != null)
					{
						// `i` is raised only after an insert attempt, so it numbers the images
						// that were read. Skipped objects reuse its current value in their
						// messages.
						int i = 0;
						int missingFiles = 0;
						foreach (var fanumObject in fanumObjects)
						{
							// Objects missing either key are skipped without a message. The key
							// names match the dotted paths built by ParseFANumObjects.
							if (fanumObject.TryGetValue("FANUM", out string fanNum) &&
								fanumObject.TryGetValue("SYS_ATTACHMENT.PATHNAME", out string imageFileName))
							{
								//search for the serial id in sinall dictionary
								if (gm.__OBJECTS_INDIVIDUAL_DIC.TryGetValue(fanNum, out IndividualObject iob))
								{
									// An object that already has photos is logged and left alone,
									// so rerunning the import does not add a second image.
									if (iob.PhotoCount > 0)
									{
										gm.__GMIntegrations.__Integration_messages += $"{i} already have image {imageFileName} {fanNum}\r\n";
										continue;
									}
									var imgBytes = (byte[])null;
									// The attachment name is joined to `imagesImportPath` with a
									// backslash.
									string imageFilePath = $"{imagesImportPath}\\{imageFileName}";
									// Any read failure counts as a missing file and leaves
									// `imgBytes` null, so that object is not inserted.
									try
									{
										imgBytes = File.ReadAllBytes(imageFilePath);
									}
									catch
									{
										missingFiles++;
										gm.__GMIntegrations.__Integration_messages += $"{missingFiles} not found {imageFileName} {fanNum}\r\n";
									}
									

									if (imgBytes != null)
									{
										// The thumbnail is bounded by the thumbnail type's
										// `maxSizePixel` in both width and height.
										var imgThumbB = Methods.GetSmallerImage2(imgBytes, imtForThumb.maxSizePixel, imtForThumb.maxSizePixel);

										// The IF NOT EXISTS guard inserts only when the object has
										// no image row with a thumbnail. Both byte arrays are
										// inlined into the SQL text. SizeKB uses integer division,
										// so 1500 bytes is stored as 1.
										var insertQuery = $@"
                                                    IF NOT EXISTS   
                                                      (  
                                                         SELECT *  
                                                         FROM [{_DB_}_IM].[dbo].[Images]   
                                                         WHERE ImageThumb IS NOT NULL AND IDObject={iob.IDSerial} 
                                                      )  
                                                        BEGIN  
                                                                INSERT [{_DB_}_IM].[dbo].[Images] 
                                                                                           ([IDObject]
                                                                                           ,[SizeKB]
                                                                                           ,[ImageThumb]
                                                                                           ,[ImageBin]
                                                                                           ,[Date]
                                                                                           ,[IsGeneral]
                                                                                           ,[IDRowOriginal])
                                                                                     VALUES
                                                                                           ({iob.IDSerial}
                                                                                           ,{imgBytes.Length / 1024}
                                                                                           ,{imgThumbB.ToVarbinary()}
                                                                                           ,{imgBytes.ToVarbinary()}
                                                                                           ,CURRENT_TIMESTAMP
                                                                                           ,0
                                                                                           ,-1)
                                                        END ";

										// A null result is treated as success. A statement skipped
										// by the guard also runs without error, so it is logged as
										// a saved image too.
										if (TetrServerActions.TSQL_NONQUERY_WITH_EXCEPTION(insertQuery) is null)
											gm.__GMIntegrations.__Integration_messages += $"image {i} {imageFileName} {fanNum}\r\n";
										else
											gm.__GMIntegrations.__Integration_messages += $"not saved {i} {imageFileName} {fanNum}\r\n";

										i++;
									}
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					// Any exception ends the whole remaining loop and is shown as a red toast.
					gm.OnToast(new RFAlert { Message=e.Message,Color= TetrFramework.ColorEnum.Red});
				}
			});
		}

		/// <summary>
		/// Every element that has a FANUM child is one object; its leaf elements become the keys,
		/// nested names joined by '.' (so SYS_ATTACHMENT/PATHNAME gives "SYS_ATTACHMENT.PATHNAME").
		/// </summary>
		List<Dictionary<string, string>> ParseFANumObjects(string xml)
		{
			var result = new List<Dictionary<string, string>>();
			// An element qualifies only when FANUM is its direct child. If it contains another
			// qualifying element, the leaves of that element are also collected under the outer
			// object.
			foreach (var obj in System.Xml.Linq.XDocument.Parse(xml).Descendants().Where(x => x.Element("FANUM") != null))
			{
				var fields = new Dictionary<string, string>();
				foreach (var leaf in obj.Descendants().Where(x => !x.HasElements))
				{
					// The path is taken from the object element down to the leaf. For example, a
					// FANUM element directly under the object gives the key "FANUM".
					string key = string.Join(".", leaf.AncestorsAndSelf().TakeWhile(x => x != obj).Reverse().Select(x => x.Name.LocalName));
					// When a path repeats, the first leaf wins. If an object has two
					// SYS_ATTACHMENT elements, only the first PATHNAME is kept, so only that image
					// is imported.
					if (!fields.ContainsKey(key))
						fields[key] = leaf.Value;
				}
				result.Add(fields);
			}
			return result;
		}

		private void StartImagesImport_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Scrolling to the end keeps the newest integration message visible as text is appended.
		/// </summary>
		private void Integration_Messages_Changed(object sender, TextChangedEventArgs e)
		{
			((TextBox)sender).ScrollToEnd();
		}

		private void BizImageEx_DeleteClicked(object sender, RoutedEventArgs e)
		{
			// A logo is considered present when its class is not null.
			if (gm.__COMPANYINFO.CompanyLogoClass != null)
			{
				// The logo is replaced by a placeholder with ID -1, the company info is saved, and
				// then the control is rebound to the new object.
				gm.__COMPANYINFO.CompanyLogoClass = new CLASS_IMAGE_EDITABLE { ID = -1, ExWidth = 130, SizeInPixels = 80, AutoCrop = false, ShowOrdinalNo = false, ShowColorPart = false };
				SAVE_COMPANY_INFO();
				CompanyLogo.thisIMAGECLASS = gm.__COMPANYINFO.CompanyLogoClass;
                gm.OnToast(new RFAlert { MessageResource = "C_DELETE", Color = TetrFramework.ColorEnum.Green });
            }
			else
            {
                gm.OnToast(new RFAlert { MessageResource = "C_NOT_DELETED", Color = TetrFramework.ColorEnum.Green });
            }
		}

		//only for Logs of business level
		private void X_LOGS_DG_Biz_DateChanged(object sender, RoutedEventArgs e)
		{
		}

		private void CheckR6_Click(object sender, RoutedEventArgs e)
		{
			ChainWayR6 r6 = new ChainWayR6();
			// The list's item source is replaced, and the toast reports the item count.
			R6FoundDevices.ItemsSource = r6.ListNearbyBluetoothDevices();
			if (R6FoundDevices.Items.Count == 0)
				gm.OnToast(new RFAlert { Message = "no devices found", Color = TetrFramework.ColorEnum.Orange });
			else
				gm.OnToast(new RFAlert { Message = $"{R6FoundDevices.Items.Count} devices found", Color = TetrFramework.ColorEnum.Green });
		}

		//rfid import search reader
		private void R6FoundDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// The selected value is expected to be a "name|address" string, and the part after
				// the bar is used. A non-string selection or a value without a bar throws, and the
				// catch below shows the message.
				string[] choosenDevice = (sender as ListBox).SelectedValue is string str?
					str.Split('|') :null;

				// A new reader object is created for each selection, separate from the one used to
				// list devices.
				ChainWayR6 chainWayR6 = new ChainWayR6();
				chainWayR6.ConnectToRFIDReader(choosenDevice[1]);
			}
			catch(Exception ex)
			{
				MessageBox.Show($"errBT: {ex.Message}");
			}
		}

		private async void CheckR6LE_Click(object sender, RoutedEventArgs e)
		{
			ChainWay_R6_LE_UWP r6LEe = new ChainWay_R6_LE_UWP();
			// BLE discovery is awaited, so the list and toast update back on the UI context once
			// scanning ends.
			R6FoundDevices.ItemsSource = await r6LEe.DiscoverBLEDevicesAsync();
			if (R6FoundDevices.Items.Count == 0)
				gm.OnToast(new RFAlert { Message = "no devices found", Color = TetrFramework.ColorEnum.Orange });
			else
				gm.OnToast(new RFAlert { Message = $"{R6FoundDevices.Items.Count} devices found", Color = TetrFramework.ColorEnum.Green });
		}

		private void Button_localdbstring_Click(object sender, RoutedEventArgs e)
		{
			// The text box and `gm.LocalDBHost` are set to the same LocalDB instance name.
			SET_LOCALDB_SERVER.Text = "(LocalDb)\\MSSQLLocalDB";
			gm.LocalDBHost = SET_LOCALDB_SERVER.Text;
		}

		private void BIG_TEXT_AREA_Back_Click(object sender, RoutedEventArgs e)
		{
			// The editors are bound to their cells, so the text stays there when they are dropped.
			BIG_TEXT_AREA_DRAWER.Children.Clear();
			// Hiding the overlay completes the return to the previous view.
			BIG_TEXT_AREA.Visibility = Visibility.Collapsed;
		}

		private void btnConnectR6_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// This opens the shared `uhf` reader that the power handlers below use.
				if (uhf.OpenUsb())
				{
					MessageBox.Show("ok");
				}
				else
				{
					MessageBox.Show("chok.");
				}

			}
			catch (Exception)
			{
				MessageBox.Show("cc");
			}
		}

		private void btnPowerGet_Click(object sender, RoutedEventArgs e)
        {
			// GetPower fills `power` through the ref parameter when it succeeds.
			byte power = 0x00;

			// Retrieve the power setting from the RFID reader
			bool success = uhf.GetPower(ref power);

			if (success)
			{
				// Ensure the power value is within the expected range
				if (power > 0 && power <= 30)
				{
					MessageBox.Show($"value is {power}");
					return;
				}
				MessageBox.Show("Power value is out of range.");
			}
			else
			{
				MessageBox.Show("Failed to retrieve power from the RFID reader.");
			}
		}

		private void cmbPower_ANT1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (cmbPower_ANT1.SelectedIndex >= 0)
			{
				// Combo positions are one-based when sent, so the first entry gives 1. The
				// checkbox supplies 1 or 0 as the first argument.
				byte antpower = (byte)(cmbPower_ANT1.SelectedIndex + 1);
				byte power = (byte)((
					cbPower.IsChecked == true) ? 1 : 0);
				if (uhf.SetPower(power, antpower))
				{
					MessageBox.Show($"value is {antpower}");
				}
			}
		}

		private async void DELETED_INDIVIDUAL_OBJECTS_BizRELOAD_Clicked(object sender, RoutedEventArgs e)
		{
			// Refreshes the deleted-objects data from the database.
			await Fetcher.GetDeletedIndividualObjectsEnRiched();
		}

		private void RESTORE_INDIVIDUAL_OBJECT_Click(object sender, RoutedEventArgs e)
		{
			// The row that holds the clicked button is found; a null row means the button is not
			// inside a grid row.
			DataGridRow element = TetrVisualHelper.FindParent<DataGridRow>((Button)sender);
			if (element == null)
			{
				return;
			}

			if (element.Item is IndividualObject)
			{
				IndividualObject indObject = (IndividualObject)element.Item;

				// The audit entry and the collection move happen only after the update succeeds.
				if (Actions.PopulateNonQuery($@"UPDATE [{_DB_}].[dbo].[TaggedProducts]
                            SET [IsDeleted] = 0
                        WHERE ID = {indObject.IDSerial}"))
				{
					gm.OnToast(new RFAlert { MessageResource = "C_OBJ_SUCCESSFULLY_RESTORED", Color = ColorEnum.Green });

					// The log records IsDeleted changing from True to False for this object. Its
					// result is not checked.
					Actions.PopulateNonQuery($@"INSERT INTO [{_DB_}_LOGS].[dbo].[ax_CrudLogs]          
                            (   [IDEntity]
                               ,[DocNature]
                               ,[EntityNature]
                               ,[OperationNature]
                               ,[IDUser]
                               ,[LogDate]
                               ,[MetaData]
                               ,[ClassType])
                            VALUES
                               ({indObject.IDSerial}
                               ,NULL
                               ,{(byte)TetrDocTypes.TAGGED_PRODUCTS}
                               ,{(byte)OperationNature.Update}
                               ,{gm.__CURRENT_USER.ID}
                               ,CURRENT_TIMESTAMP
                               ,N'[IsDeleted] ""True"" -> ""False""'
                               ,{(int)ClassType.IndividualObject}
                               );");

					// Moving the object between the shared collections makes it appear in the live
					// list at once, without a reload.
					gm.__OBJECTS_INDIVIDUAL_DELETED.Remove(indObject);
					gm.__OBJECTS_INDIVIDUAL.Add(indObject);
				}
			}
		}
	}
}
