/*
 * Drives a networked tag reader through an HTTP query API and stores tagged objects and readers in
 * SQL Server, all from the main window's button handlers. Each device handler builds a query
 * string and calls CSL_SendRequest. That method sends a blocking GET to
 * GM.gm.currentCSLRequest.IP, deserializes the reply into GM.gm.currentCSL and adds newly seen
 * tags to GM.gm.__SimBuffer. Handlers then read GM.gm.currentCSL rather than the return value.
 * Most device commands carry the session_id that a successful login stores on
 * GM.gm.__CURRENT_DEVICE, so login has to run before them. The database handlers build T-SQL text,
 * escape strings with SqlText and run it through Actions.
 */
using RFCommon;
using RFCommon.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TetrFramework;
using DataTable = System.Data.DataTable;
using Window = System.Windows.Window;
using RF_CORE_MANAGEMENT.UI;
using System.Windows.Media;
using Colors = System.Windows.Media.Colors;

namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sends forceLogout with fixed credentials in the query string. It ignores the text boxes,
        /// unlike the login handler.
        /// </summary>
        private void Button_Logout_Click(object sender, RoutedEventArgs e)
        {
            CSL_SendRequest("command=forceLogout&username=root&password=YOUR_PASSWORD");
        }
        private void Button_ForceLogout_Click(object sender, RoutedEventArgs e)
        {
            CSL_SendRequest("command=forceLogout&username=root&password=YOUR_PASSWORD");
        }
        /// <summary>
        /// Asynchronous variant that awaits the GET instead of blocking. It returns null for any
        /// status code of 400 or above, and in that case leaves GM.gm.currentCSL unchanged.
        /// </summary>
        public static async Task<CSL> CSL_SendRequestAsync(string qparams)
        {
            var client = new HttpClient();
            var request = new HttpRequestMessage()
            {
                RequestUri = new Uri("http://" + GM.gm.currentCSLRequest.IP + "/API?" + qparams),
                Method = HttpMethod.Get
            };

            using (var response = await client.SendAsync(request))
            {
                if ((int)response.StatusCode < 400)
                {

                    using (var content = response.Content)
                    {
                        var result = await content.ReadAsStringAsync();

                        GM.gm.CSLtext += response.StatusCode.ToString() + " " + result;

                        // The body is deserialized twice. One copy keeps the reply's tags, while
                        // the copy stored in GM.gm.currentCSL gets its TagList emptied and then
                        // refilled without duplicates.
                        var realTimeData = result.XmlDeserializeFromString<CSL>();
                        GM.gm.currentCSL = result.XmlDeserializeFromString<CSL>();
                        GM.gm.currentCSL.TagList = new CSLTagEPC[0];
                        // Keeps the first tag for each tag_id. For example, a reply listing A, B,
                        // A leaves TagList holding A and B in that order.
                        foreach (var t in realTimeData.TagList)
                        {
                            if (!GM.gm.currentCSL.TagList.Where(o => o.tag_id == t.tag_id).Any())
                            {
                                GM.gm.currentCSL.TagList = GM.gm.currentCSL.TagList.Concat(new[] { t }).ToArray();
                            }
                        }
                        if (Debugger.IsAttached) Debugger.Break();
                        return GM.gm.currentCSL;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Blocking call used by every handler in this class. Callers mostly ignore the return
        /// value and read GM.gm.currentCSL, which holds the latest successfully parsed reply.
        /// </summary>
        public static CSL CSL_SendRequest(string qparams)
        {
            using (var client = new HttpClient())
            {
                try
                {
                    var request = new HttpRequestMessage()
                    {
                        RequestUri = new Uri("http://" + GM.gm.currentCSLRequest.IP + "/API?" + qparams),
                        Method = HttpMethod.Get
                    };
                    // .Result blocks the calling thread, which is the UI thread when this runs
                    // from a click handler, until the reply arrives.
                    var response = client.SendAsync(request).Result;

                    var result = response.Content.ReadAsStringAsync().Result;

                    GM.gm.CSLtext += response.StatusCode.ToString() + " " + result + "\\r\\n\\";
                    // The reply replaces GM.gm.currentCSL before any tag check. If the request
                    // throws, no assignment happens and the previous reply stays in place.
                    GM.gm.currentCSL = result.XmlDeserializeFromString<CSL>();
                    // Only replies that carry tags return here. A parsed reply without tags falls
                    // through to the EXP006 result at the end, even though GM.gm.currentCSL
                    // already holds that reply.
                    if (GM.gm.currentCSL.TagList != null && GM.gm.currentCSL.TagList.Count() > 0)
                    {
                        foreach (var t in GM.gm.currentCSL.TagList)
                        {
                            if (GM.gm.__SimBuffer.Where(o => o.tagid == t.tagid).Count() == 0)
                            {
                                // New buffer entries are flagged JustTaken and stamped with the
                                // local time of this response.
                                GM.gm.__SimBuffer.Add(new EPCTag() { tagid = t.tag_id, capturepoint_id = t.capturepoint_id, JustTaken = true, Time = DateTime.Now });
                            }
                        }
                        return GM.gm.currentCSL;
                    }
                }
                catch (HttpRequestException ex)
                {
                    GM.gm.RFMessageInfo = new RFMessageInfo() { Phrase = "EXP001: Request " + ex.Message };
                    return new CSL() { Error = new CSLError() { msg = "EXP001 " + ex.Message, code = -70 } };
                }
                catch (SocketException ex)
                {
                    GM.gm.RFMessageInfo = new RFMessageInfo() { Phrase = "EXP007: Socket " + ex.Message };
                    return new CSL() { Error = new CSLError() { msg = "EXP001 " + ex.Message, code = -71 } };
                }
                catch (WebException ex)
                {
                    GM.gm.RFMessageInfo = new RFMessageInfo() { Phrase = "EXP008: Web " + ex.Message };
                    return new CSL() { Error = new CSLError() { msg = "EXP001 " + ex.Message, code = -72 } };
                }
                catch (Exception ex)
                {
                    GM.gm.RFMessageInfo = new RFMessageInfo() { Phrase = "EXP002: General " + ex.Message };
                    // .Result wraps failures in AggregateException, so this handler reports the
                    // inner exception's message when there is one.
                    return new CSL() { Error = new CSLError() { msg = "EXP002 " + (ex.InnerException?.Message ?? ex.Message), code = -77 } };
                }
            }
            // Reached after a successful parse whose TagList is null or empty.
            return new CSL() { Error = new CSLError() { msg = "EXP006 ", code = -6 } };
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal. For example,
        /// O'Neil becomes O''Neil. Null input returns null, which string interpolation writes as
        /// empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Logs in with the credentials typed into the window and, on success, makes a new RFReader
        /// the current device.
        /// </summary>
        public void Button_Login_Click(object sender, RoutedEventArgs e)
        {
            AckText.Text = " searching ..";
            var username = CSL_USER.Text;
            var password = CSL_PQ.Password;
            // forceLogout is sent before login with the same credentials. Only the second reply is
            // left in GM.gm.currentCSL, unless the login request itself throws.
            CSL_SendRequest("command=forceLogout&username=" + username + "&password=" + password);
            CSL_SendRequest("command=login&username=" + username + "&password=" + password);

            if (GM.gm.currentCSL?.Ack?.Contains("OK: ") == true)
            {
                LoginStatusCS481.Background = new SolidColorBrush(Colors.LimeGreen);
                // The session id is the Ack text minus its prefix. For example, "OK:
                // session_id=abc12" yields "abc12".
                GM.gm.__CURRENT_DEVICE = new RFReader { IP = GM.gm.currentCSLRequest.IP, IsOnline = true, session_id = GM.gm.currentCSL.Ack.Replace("OK: session_id=", ""), Name = "CSL461 4port" };
            }
        }
        private void Button_ListUsers_Click(object sender, RoutedEventArgs e)
        {
            // If no device is logged in, the null-conditional yields null, which concatenates as
            // empty, so the request goes out with an empty session_id.
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=listUsers");
        }
        private void Button_GetReaderID_Click(object sender, RoutedEventArgs e)
        {
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getReaderID");
        }
        private void Button_GetAccessMode_Click(object sender, RoutedEventArgs e)
        {
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getAccessMode");
        }
        /// <summary>
        /// Same login sequence as Button_Login_Click, except that it also stores the login reply as
        /// FactoryObject and does not touch the status colour. It then issues three queries, so
        /// GM.gm.currentCSL ends up holding the getAccessMode reply.
        /// </summary>
        private void Button_GetAllInfo_Click(object sender, RoutedEventArgs e)
        {
            var username = CSL_USER.Text;
            var password = CSL_PQ.Password;
            CSL_SendRequest("command=forceLogout&username=" + username + "&password=" + password);
            CSL_SendRequest("command=login&username=" + username + "&password=" + password);
            if (GM.gm.currentCSL?.Ack?.Contains("OK: ") == true)
            {
                GM.gm.__CURRENT_DEVICE = new RFReader { IP = GM.gm.currentCSLRequest.IP, IsOnline = true, session_id = GM.gm.currentCSL.Ack.Replace("OK: session_id=", ""), Name = "CSL461 4port", FactoryObject = GM.gm.currentCSL };
            }
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=listUsers");
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getReaderID");
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getAccessMode");
        }
        private void Button_GetOperProfile_Click(object sender, RoutedEventArgs e)
        {
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getOperProfile");
        }
        private void Button_GetEventMode_Click(object sender, RoutedEventArgs e)
        {
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getEventMode");
        }
        private void Button_GetRAMMemory_Click(object sender, RoutedEventArgs e)
        {
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getRAMMemory");
        }
        private void Button_getFlashMemory_Click(object sender, RoutedEventArgs e)
        {
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getFlashMemory");
        }
        /// <summary>
        /// Authenticates with username and password instead of a session id.
        /// </summary>
        private void Button_getReaderStatus_Click(object sender, RoutedEventArgs e)
        {
            var username = CSL_USER.Text;
            var password = CSL_PQ.Password;
            CSL_SendRequest("command=getReaderStatus&username=" + username + "&password=" + password);
        }
        private void Button_healthCheck_Click(object sender, RoutedEventArgs e)
        {
            var username = CSL_USER.Text;
            var password = CSL_PQ.Password;
            CSL_SendRequest("command=healthCheck&username=" + username + "&password=" + password);
        }
        private void Button_isOnline_Click(object sender, RoutedEventArgs e)
        {
            CSL_SendRequest("command=isOnline");
        }
        private void Button_restart_Click(object sender, RoutedEventArgs e)
        {
            CSL_SendRequest("command=restartSystem");
        }
        private void Button_getTemperatureCurrent_Click(object sender, RoutedEventArgs e)
        {
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getTemperature&mode=current");
        }
        private void Button_getTemperatureAlert_Click(object sender, RoutedEventArgs e)
        {
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getTemperature&mode=alert");
        }
        private void Button_setThresholdTemperature_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sent when the threshold box is empty. Otherwise its text is appended to
            // the query unchanged.
            if (!string.IsNullOrEmpty(TXT_ThresholdTemperature.Text))
                CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=setThresholdTemperature&threshold=" + TXT_ThresholdTemperature.Text);
        }
        private void Button_getCaptureTagsRaw_Click(object sender, RoutedEventArgs e)
        {
          
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getCaptureTagsRaw&mode=getEPC");
        }
        /// <summary>
        /// Logs in, then polls for captured tags GM.gm.TimesEachRead times. Each poll adds 5 to
        /// GM.gm.__SimProgress, so four reads add 20. A count of zero or less sends no polls. New
        /// tags reach GM.gm.__SimBuffer through CSL_SendRequest.
        /// </summary>
        public void Button_getCaptureTagsByPollingTrigger_Click(object sender, RoutedEventArgs e)
        {
            Button_Login_Click(null, null);
            for (int i = 0; i < GM.gm.TimesEachRead; i++)
            {
                CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getCaptureTagsRaw&mode=getEPC");
                GM.gm.__SimProgress += 5;
            }
        }
        /// <summary>
        /// Same polling loop as the polling-trigger handler, but without advancing __SimProgress.
        /// </summary>
        private void Button_getTagsNew_Click(object sender, RoutedEventArgs e)
        {
            Button_Login_Click(null, null);
            for (int i = 0; i < GM.gm.TimesEachRead; i++)
            {
                CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getCaptureTagsRaw&mode=getEPC");
            }
        }
        private void Button_getTagBanks_Click(object sender, RoutedEventArgs e)
        {
            Button_Login_Click(null, null);

            // qparams starts with '&' because it is appended directly after the session_id value.
            var qparams = "";
            qparams = "&command=startInventory&mode=readBackgroundTag";
            qparams += "&modulation=Profile0";
            qparams += "&transmit_power=30.00";
            qparams += "&population_est=64";
            qparams += "&session=2";
            qparams += "&antenna_port=1";
            qparams += "&capture_mode=Time Window";
            qparams += "&time_window=5000";
            qparams += "&filterOp1=NONE";
            qparams += "&filter1=NONE";
            qparams += "&filter2=NONE";
            qparams += "&filterOp2=NONE";
            qparams += "&beforeAlwaysShown=true";
            qparams += "&afterAlwaysShown=true";
            qparams += "&write_mode=Write Once";
            qparams += "&tag_model=GenericTID32";
            qparams += "&timeOut=10";
            qparams += "&nonIATATagFiltering=false";
            qparams += "&withoutDateFieldFiltering=false";
            qparams += "&userDefinedTagListFilter=false";
            qparams += "&tagGroup=test2";
            // Starts a background inventory with the fixed parameters above and then, one second
            // later, fetches the captured EPCs. Thread.Sleep blocks the calling thread for that
            // second.
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + qparams);
            Thread.Sleep(1000);
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getCaptureTagsRaw&mode=getEPC");
        }
        /// <summary>
        /// Each value is written to both Settings.Default and GM.DBSettings before Save persists
        /// the settings. An indeterminate checkbox counts as false.
        /// </summary>
        private void Button_Save_DB_Settings(object sender, RoutedEventArgs e)
        {
            Settings.Default.Server = GM.DBSettings.Server = SET_SERVER.Text;
            Settings.Default.User = GM.DBSettings.User = SET_SA.Text;
            Settings.Default.Pq = GM.DBSettings.Pq = SET_PQ.Password.ToString();
            Settings.Default.DB = GM.DBSettings.DB = SET_DB.Text;
            Settings.Default.UseWindowsIntegratedSecurity = GM.DBSettings.UseWindowsIntegratedSecurity = CKB_USE_INTEGRATED_SECURITY.IsChecked.GetValueOrDefault();
            Settings.Default.Save();
            GM.gm?.OnToast(new RFAlert() { MessageResource = "C_SAVED", Color = ColorEnum.Success });
        }
        /// <summary>
        /// Persists only the server name and leaves the other database settings as they were.
        /// </summary>
        private void Button_Save_DB2_Settings(object sender, RoutedEventArgs e)
        {
            Settings.Default.Server = GM.DBSettings.Server = SET_SERVER.Text;
            Settings.Default.Save();
            GM.gm?.OnToast(new RFAlert() { MessageResource = "C_SAVED", Color = ColorEnum.Success });
        }
        private void NewZone_Click(object sender, RoutedEventArgs e)
        {
            // The fresh Zone is assigned before the card is created and placed in the drawer.
            GM.gm.__CURRENT_ZONE = new Zone();
            GM.gm.OnPlaceAControlIntoDrawer(new CardZone());
        }
       
        /// <summary>
        /// Saves the current object in two stages. First it inserts a product row and its tag and
        /// barcode log rows when the object is new. Then it updates the product and writes one
        /// attribute-change log row when it has a serial and any inventory, zone or responsible
        /// value.
        /// </summary>
        private void SaveObject_Click(object sender, RoutedEventArgs e)
        {
            var i = GM.gm.__CURRENT_INDIVIDUAL_OBJECT;
            // IDSerial 0 marks an object not yet stored. An object with no tags and no barcodes
            // skips the inserts entirely.
            if (i.IDSerial == 0 && ((i.Tags.Count + i.UniqueBarcodes.Count + i.ItemWiseBarcodes.Count) > 0))
            {
                // The insert and SCOPE_IDENTITY run in one batch inside a transaction, so the
                // scalar result is the new row's identity cast to bigint.
                var q = $@"BEGIN TRAN TAGGEDP
                       INSERT INTO [{GM._DB_}].[dbo].[TaggedProducts]
                        ([IDObjectFamily]
                        ,[IDInventory]
                        ,[DateRegistered]
                        ) 
                        VALUES 
                        ({i.IDFamily}, N'{SqlText(i.IDInventory)}'
                        ,CURRENT_TIMESTAMP
                        );
                      SELECT CAST(SCOPE_IDENTITY() AS bigint);
                  COMMIT TRAN TAGGEDP
 ";
                long sid = 0;
                // If the scalar is null or not numeric, TryParse leaves sid at 0 and that 0 is
                // stored as IDSerial.
                long.TryParse(Actions.PopulateSCALAR(q)?.ToString() ?? "", out sid);
                GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDSerial = sid;
                var qTag = "";
                foreach (ITag t in GM.gm.__CURRENT_INDIVIDUAL_OBJECT.Tags)
                {
                        // Builds one VALUES row per RFID tag, each ending in a comma. CONVERT with
                        // style 1 and a '0x' prefix turns the hex tag id into bytes. Rssi is
                        // stored with its sign flipped, so -55 becomes 55. The device id falls
                        // back to 44 and the antenna name falls back to a default when
                        // capturepoint_id is null.
                        qTag += string.Format(@"(CURRENT_TIMESTAMP
                       ,{0}
                       ,CONVERT(varbinary(max), '0x'+'{1}', 1)
                       ,null
                       ,{2}
                       ,{3}
                       ,{4}
                       ,null
                       ,{5}
                       ,N'{6}'
                       ,87
                       ,{7} ),", sid, // {0}
                                            SqlText(t.tagid), // {1}
                                            (-1 * t.rssi), //{2}
                                            (i.IDZone.HasValue ? i.IDZone.ToString() : "NULL"), //{3},
                                            (int)LogAction.AddTag, //{4},
                                            (GM.gm?.__CURRENT_DEVICE?.ID ?? 44), //{5}
                                            SqlText(t.capturepoint_id ?? "InputAntenna44"), //{6},
                                            GM.gm.__CURRENT_USER.ID); //{7}
                }
                foreach (var t in GM.gm.__CURRENT_INDIVIDUAL_OBJECT.UniqueBarcodes.Select(b => b.tagid).ToArray())
                {
                        // Barcode rows use CONVERT without a style, so TagHex receives the bytes
                        // of the barcode text itself rather than decoded hex. Rssi is fixed at 1,
                        // the IDAction and IDNature columns get 105 and 88, and the device id
                        // falls back to 45.
                        qTag += string.Format(@"(CURRENT_TIMESTAMP
                       ,{0}
                       ,CONVERT(varbinary(max), '{1}')
                       ,null
                       ,{2}
                       ,{3}
                       ,{4}
                       ,null
                       ,{5}
                       ,N'{6}'
                       ,88
                       ,{7}),", sid, // {0}
                                            SqlText(t), // {1}
                                            1, //{2}
                                            (i.IDZone.HasValue ? i.IDZone.ToString() : "NULL"), //{3},
                                            (105), //{4},
                                            (GM.gm?.__CURRENT_DEVICE?.ID ?? 45), //{5}
                                            "Բարկոդ", //{6},
                                            GM.gm.__CURRENT_USER.ID); //{7}
                }
                foreach (var t in GM.gm.__CURRENT_INDIVIDUAL_OBJECT.ItemWiseBarcodes.Select(b => b.tagid).ToArray())
                {
                        // Item-wise barcodes are logged like unique barcodes, but with 106 for
                        // IDAction and 89 for IDNature.
                        qTag += string.Format(@"(CURRENT_TIMESTAMP
                       ,{0}
                       ,CONVERT(varbinary(max), '{1}')
                       ,null
                       ,{2}
                       ,{3}
                       ,{4}
                       ,null
                       ,{5}
                       ,N'{6}'
                       ,89
                       ,{7}),", sid, // {0}
                                            SqlText(t), // {1}
                                            1, //{2}
                                            (i.IDZone.HasValue ? i.IDZone.ToString() : "NULL"), //{3},
                                            (106), //{4},
                                            (GM.gm?.__CURRENT_DEVICE?.ID ?? 45), //{5}
                                            "Բարկոդ", //{6},
                                            GM.gm.__CURRENT_USER.ID); //{7}
                }


                if (qTag.Length > 0)
                {
                    // Drops the trailing comma left by the last row. For example, "(a),(b),"
                    // becomes "(a),(b)", giving one multi-row INSERT.
                    qTag = qTag.Substring(0,qTag.Length-1);
                    var qq = $@"INSERT INTO [{GM._DB_}].[dbo].[TagsLog]
                       ([DateRegistered]
                       ,[IDSerial]
                       ,[TagHex]
                       ,[BankInfo]
                       ,[Rssi]
                       ,[IDZone]
                       ,[IDAction]
                       ,[ActionData]
                       ,[IDDevice]
                       ,[AntennaName]
                       ,[IDNature]
                       ,[IDUser]
)
                 VALUES
                       {qTag}";
                if (!Actions.PopulateNonQuery(qq))
                { if (Debugger.IsAttached) Debugger.Break(); }
                    
                }

            }
            // The single '|' evaluates all three operands. A serial assigned in the first stage
            // also satisfies IDSerial > 0, so a new object goes through both stages in one click.
            if (i.IDSerial > 0 && (GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory != null | CBX_ASSIGN_ZONES.SelectedValue != null | CBX_ASSIGN_RESP.SelectedValue != null))
            {
                // Updates the family and inventory only. A null IDInventory is written as SQL
                // NULL, and any other value as an escaped N'' literal.
                var qu = string.Format(@"UPDATE  [{0}].[dbo].[TaggedProducts]
                    SET [IDObjectFamily]={1}
                    ,[IDInventory]={2}
                    WHERE ID= {3}",GM._DB_, GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDFamily,GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory!=null? "N'" + SqlText(GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory) + "'":"NULL", GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDSerial);
                long saved = 0;
                long.TryParse(Actions.PopulateSCALAR(qu)?.ToString() ?? "", out saved);

                // Zone and responsible come from the combo boxes' selected values, with NULL when
                // nothing is selected. IDDeviceType is always NULL for this row.
                var qLog = string.Format(@"INSERT INTO [{0}].[dbo].[TagsLog]
                       ([DateRegistered]
                       ,[IDSerial]
                       ,[IDZone]
                       ,[IDAction]
                       ,[IDDeviceType]
                       ,[IDResponsible]
                       ,[IDUser]
                    )
                    VALUES 
                       (CURRENT_TIMESTAMP
                       ,{1}
                       ,{2}
                       ,{3}
                       ,{4}
                       ,{5}
                       ,{6}
                       )", GM._DB_, GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDSerial, CBX_ASSIGN_ZONES.SelectedValue!=null? CBX_ASSIGN_ZONES.SelectedValue.ToString() : "NULL", (int)LogAction.ChangeproductAttributes, "NULL", CBX_ASSIGN_RESP.SelectedValue != null?CBX_ASSIGN_RESP.SelectedValue.ToString() : "NULL", GM.gm.__CURRENT_USER.ID);
                Actions.PopulateNonQuery(qLog);
            }
        }
        private void GoBackObject_Click(object sender, RoutedEventArgs e)
        {
            GM.gm.__CURRENT_INDIVIDUAL_OBJECT = null;
        }
        private void GoBackDevice_Click(object sender, RoutedEventArgs e)
        {
            // Requires GM.gm.__CURRENT_DEVICE to be set, because it is dereferenced without a null
            // check.
            GM.gm.__CURRENT_DEVICE.IsVisible = false;
        }
        private void SaveDevice_Click(object sender, RoutedEventArgs e)
        {
        }
        private void Save_This_Device_Click(object sender, RoutedEventArgs e)
        {
            // Inserts the reader using the model from the last reply and the IP typed in, with an
            // empty serial and fixed values of 4 for AntennaQty and 481 for IDWorkingDevice. It
            // then selects the highest ID. Success is judged by PopulateNonQuery's boolean result.
            var q = $@"BEGIN TRAN READERS
                   INSERT INTO [{GM._DB_}].[dbo].[Readers] 
                           ([DeviceName]
                          ,[DeviceIP]
                          ,[DeviceSerialNo]
                          ,[AntennaQty], IDWorkingDevice) VALUES (N'{SqlText(GM.gm.currentCSL?.Model)}', '{SqlText(CS481_IP.Text)}',N'',4,481);
                   SELECT TOP 1 ID FROM [{GM._DB_}].[dbo].[Readers] ORDER BY ID DESC;
                 COMMIT TRAN READERS";
            // The address is saved to settings before the database insert runs, so it persists
            // whether or not the insert succeeds.
            Settings.Default.CSL461CurrentAddress = CS481_IP.Text;
            Settings.Default.Save();
            if (Actions.PopulateNonQuery(q))
            {
                 MessageBox.Show(this.TryFindResource("C_SAVED") as string);
            }
            else
            {
                MessageBox.Show(this.TryFindResource("C_NOT_SAVED") as string);
            }
        }

        private void Button_GetNetworkConfig_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id + "&command=getNetworkConfig");
                // A missing NetworkConfig, whether from an error reply or an earlier reply without
                // one, shows the status as red.
                if (GM.gm.currentCSL?.NetworkConfig == null)
                {
                    LoginStatusCS481.Background = new SolidColorBrush(Colors.Red);
                    AckText.Text += " no connection..";
                }
                else
                {
                    // Copies the MAC and the IP settings from the reply onto the current device
                    // and makes it visible. This needs GM.gm.__CURRENT_DEVICE to be non-null, and
                    // any exception here is shown in a message box.
                    GM.gm.__CURRENT_DEVICE.MACAddress = GM.gm.currentCSL.NetworkConfig.MAC;
                    GM.gm.__CURRENT_DEVICE.iP4Set = new IP4Set
                    {
                        IP = GM.gm.currentCSL.NetworkConfig.ip,
                        GateWay = GM.gm.currentCSL.NetworkConfig.gateway,
                        DHCPMode = GM.gm.currentCSL.NetworkConfig.dhcpmode,
                        Mask = GM.gm.currentCSL.NetworkConfig.mask,
                        Port = GM.gm.currentCSL.NetworkConfig.port
                    };
                    
                    GM.gm.__CURRENT_DEVICE.IsVisible = true;
                }
            }
            catch (Exception ec)
            {
                MessageBox.Show(ec.Message);
            }
        }

        private void Button_SetNetworkConfig_Click(object sender, RoutedEventArgs e)
        {
            // Clearing Error before sending means an Error seen afterwards came from this
            // request's reply. This line needs GM.gm.currentCSL to be non-null.
            GM.gm.currentCSL.Error = null;
           
            // The ip, mask and gateway fields are sent only when dhcpmode is exactly "1". The port
            // defaults to 80 when its box is empty, and dns_server is added only when given.
            CSL_SendRequest("session_id=" + GM.gm.__CURRENT_DEVICE?.session_id
                + "&command=setNetworkConfig"
                + "&dhcpmode=" + T_dhcpmode.Text
                + ((T_dhcpmode.Text == "1")
                      ? "&ip=" + T_ip.Text
                      + "&mask=" + T_mask.Text
                      + "&gateway=" + T_gateway.Text
                     : "")
                + ((!string.IsNullOrEmpty(T_port.Text))
                      ? "&port=" + T_port.Text
                     : "&port=80")
                + ((!string.IsNullOrEmpty(T_dns_server.Text))
                      ? "&dns_server=" + T_dns_server.Text
                     : "")


                );
            // With no error, or with code 0, success requires Ack to equal "OK:" exactly.
            // Otherwise the error code and message are shown.
            if (GM.gm.currentCSL.Error == null || GM.gm.currentCSL.Error?.code == 0)
                MessageBox.Show(GM.gm.currentCSL.Ack == "OK:" ? "Parameters set OK!" : "Something gone wrong. please try again");
            else
                MessageBox.Show(GM.gm.currentCSL.Error.code.ToString() + " | " + GM.gm.currentCSL.Error.msg);
        }

        private void CreateNewObjectFamily_Click(object sender, RoutedEventArgs e)
        {
            // As with zones, the new ObjectFamily is assigned before its card is placed in the
            // drawer.
            GM.gm.__CURRENT_OBJECT_FAMILY = new ObjectFamily();
            GM.gm.OnPlaceAControlIntoDrawer(new CardObjectFamily());
        }

        private void GoBackObjectIndividual_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
