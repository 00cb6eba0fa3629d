/*
 * Talks to the ArmSoft web API to log in and download the fixed-asset list, and holds the
 * view-model state for its settings screen. Connection settings live as JSON in the Constants
 * table under ASIntegration: the constructor loads them and ConnectionSettings.SaveSettingsCommand
 * writes them back. GetArmSoftIntegrationLoginToken reads those settings through the global
 * integrations object, fills the static Envelope and returns a bearer token.
 * GetArmSoftIntegrationInventoryListAsString reuses Envelope's address with that token, so login
 * must run first. The nested classes mirror the request and response JSON.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;
using TetrFramework;

namespace RFCommon.ApiConnectors
{
    public partial class ArmSoftIntegrationApi : BaseViewModel
    {
        public ConnectionSettings Settings { get; }
        /// <summary>
        /// Exposed through AuthRequestEnvelope.ApiAuthUrl; the login request itself appends the
        /// same path as a literal.
        /// </summary>
        public static string Auth_RelativeUrl = "/api/Login/WithSecret";
        public static string GetFANum_RelativeUrl = "/api/DS/FANum";

        /// <summary>
        /// Shared by both static calls: each login sets it and the inventory request reads its base
        /// address from it. It is null until the first login.
        /// </summary>
        private static AuthRequestEnvelope Envelope;

        /// <summary>
        /// The whole object is serialized to JSON for storage, so a renamed property will not pick
        /// up its previously saved value.
        /// </summary>
        public class ConnectionSettings
        {
            public string Address { get; set; }
            public string UserName { get; set; }
            public string Secret { get; set; }
            public int ID { get; set; }

            public ICommand SaveSettingsCommand { get; }

            public ConnectionSettings()
            {
                SaveSettingsCommand = new ActionCommand(OnSaveSettings);
            }

            private void OnSaveSettings(object obj)
            {
                string settings = string.Empty;
                var jsonSettings = Newtonsoft.Json.JsonConvert.SerializeObject(this);
                if (jsonSettings != null)
                {
                    // Single quotes are doubled because the JSON goes inside a quoted SQL string
                    // literal below; for example, O'Hara is written as O''Hara.
                    settings = jsonSettings.Replace("'", "''");
                }

                // Deleting and then inserting in one transaction replaces any existing
                // ASIntegration row with this save's JSON. The constructor reads that value back.
                if (Actions.PopulateNonQuery(
                    $" BEGIN TRAN ASINTEGRATION\r\n" +
                    $"                        DELETE FROM [{GM._DB_}].[dbo].[Constants] Where ConstantName='ASIntegration';\r\n" +
                    $"                        INSERT INTO [{GM._DB_}].[dbo].[Constants] (ConstantName, ConstantValue) VALUES ('ASIntegration','{settings}');\r\n" +
                    "                        COMMIT TRAN ASINTEGRATION;"))
                {
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_SAVED", Color = ColorEnum.Lime });
                }
                else
                {
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_NOT_SAVED", Color = ColorEnum.Red });
                }
            }
        }

        public ICommand GetInventoryListCommand { get; }
        public ICommand InstallASRootCertificateCommand { get; }

        /// <summary>
        /// Supplied at construction and installed only when InstallASRootCertificateCommand runs.
        /// </summary>
        private byte[] asRootCertificateInBytes;

        public ObservableCollection<ArmSoftIntegrationApi.InventoryListResponse.InventoryListRowResponse> 
            InventoryList
        {
            get => mInventoryList;
            set
            {
                mInventoryList = value; 
                // Assigning a new collection raises the InventoryList change notice; adding to or
                // removing from the collection notifies through ObservableCollection itself.
                RaisePropertyChanged("InventoryList");
            }
        }

        private ObservableCollection<ArmSoftIntegrationApi.InventoryListResponse.InventoryListRowResponse> mInventoryList = new ObservableCollection<ArmSoftIntegrationApi.InventoryListResponse.InventoryListRowResponse>();

        public ArmSoftIntegrationApi(byte[] certificate)
        {
            GetInventoryListCommand = new ActionCommand(OnGetInventoryList);
            InstallASRootCertificateCommand = new ActionCommand(OnInstallASRootCertificate);
            // Only the first column of the first row is used. No row or a null value falls through
            // to fresh default settings below.
            var arr = Actions.PopulateSELECT(
                $"SELECT ConstantValue FROM [{GM._DB_}].[dbo].[Constants] Where ConstantName='ASIntegration'")?.AsEnumerable().ToArray();
            if (arr != null && arr.Any())
            {
                var sr = arr[0][0]?.ToString();
                if (sr != null)
                {
                    try
                    {
                        // A malformed stored value is swallowed and leaves Settings null rather
                        // than default. GetArmSoftIntegrationLoginToken then reports the endpoint
                        // as undefined when it reads this instance.
                        Settings = JsonConvert.DeserializeObject<ConnectionSettings>(sr);
                    }
                    catch
                    {
                        // ignored
                    }

                    asRootCertificateInBytes = certificate;
                    return;
                }
            }

            Settings = new ConnectionSettings();
            asRootCertificateInBytes = certificate;
        }

        private void OnInstallASRootCertificate(object obj)
        {
            InstallArmSoftCertificate(asRootCertificateInBytes);
        }

        /// <summary>
        /// Copies the bytes through a memory stream, loads them as an X509 certificate and adds it
        /// to the current user's trusted root store. A null array makes the MemoryStream
        /// constructor throw.
        /// </summary>
        public void InstallArmSoftCertificate(byte[] certificate)
        {
            using (Stream stream = new MemoryStream(certificate))
            {
                byte[] certificateBytes = new byte[stream.Length];

                for (int i = 0; i < stream.Length; i++)
                {
                    certificateBytes[i] = (byte)stream.ReadByte();
                }

                X509Certificate2 certificateToInstall = new X509Certificate2();
                certificateToInstall.Import(certificateBytes);

                X509Store rootStore = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
                rootStore.Open(OpenFlags.ReadWrite);

                rootStore.Add(certificateToInstall);
                rootStore.Close();
            }
        }

        /// <summary>
        /// Returns the token from the login response. It returns null when settings are missing,
        /// the send fails, the status is not successful or the body is empty, and each of these
        /// except an empty body is shown to the user.
        /// </summary>
        public static async Task<string> GetArmSoftIntegrationLoginToken()
        {
            var setting = GM.gm?.__GMIntegrations?.ArmSoftIntegrationApi?.Settings;
            if (setting == null)
            {
                GM.gm.OnToast(new RFAlert() { Message = "ArmSoft integration endpoint is not defined. Cannot fetch the fixed assets list", Color = ColorEnum.Red});
                return null;
            }

            // Rebuilt on every login, so the inventory call uses the address from the settings
            // read here most recently.
            Envelope = new AuthRequestEnvelope
            {
                EndPoint = new EndPoint()
                {
                    Address = setting.Address, 
                    RequestVerb = RequestVerb.POST
                },
                apiClientId = setting.ID.ToString(),
                ApiClientSecret = setting.Secret,
                AuthRequest = new AuthRequestEnvelope.AuthRequestClass
                {
                    userName = setting.UserName
                }
            };

            string loginResp = String.Empty;
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // Replaces the process-wide ServicePointManager validation callback before
                    // sending.
                    ArmSoftIntegrationApi.AcceptOnlyValidCertificates();

                    using (var request = new HttpRequestMessage(HttpMethod.Post, Envelope.EndPoint.Address + "/api/Login/WithSecret"))
                    {
                        request.Version = new Version(1, 0);
                        // The secret goes in x-api-key after the literal prefix "ApiClientSecret
                        // ", the same two headers AuthRequestEnvelope.GetHeaders builds.
                        request.Headers.Add("x-api-key", $"ApiClientSecret {Envelope.ApiClientSecret}");
                        request.Headers.Add("apiClientId", Envelope.apiClientId);

                        // The body carries only userName, inserted into the JSON text as it is.
                        var json = $@"{{ ""userName"" : ""{Envelope.AuthRequest.userName}""}}";
                        using (var jsonContent = new StringContent(json, encoding: null, "application/json"))
                        {
                            request.Content = jsonContent;
                            HttpResponseMessage response = null;
                            try
                            {
                                // Exceptions from the send are shown as a toast and leave response
                                // null. The outer HttpRequestException handler is reached only
                                // from the other calls, such as reading the body.
                                response = await httpClient.SendAsync(request);
                            }
                            catch (Exception e)
                            {
                                GM.gm.OnToast(new RFAlert() { Message = @"HTTPERR2.7: " + e.Message, Color = ColorEnum.Red });
                            }

                            if (response != null && response.IsSuccessStatusCode)
                            {
                                loginResp = await response.Content.ReadAsStringAsync();
                            }
                            else if (response != null)
                            {
                                 GM.gm.OnToast(new RFAlert() { Message = @"HTTPERR2.0: Cannot get successful response. Need to register your IP with API service provider (Please contact ArmSoft LLC)", Color = ColorEnum.Red});
                            }
                        }

                    }


                }
            }
            catch (HttpRequestException httpRequestException)
            {
                MessageBox.Show(@"HTTPERR2.1: " + httpRequestException.Message + "\r\n" +
                                httpRequestException.StackTrace);
            }


            if (!string.IsNullOrEmpty(loginResp))
            {
                // A body without a token field yields null; a body that is not JSON makes
                // DeserializeObject throw out of this method.
                return JsonConvert.DeserializeObject<AuthResponse>(loginResp).token;
            }

            return null;
        }


        /// <summary>
        /// Needs a prior GetArmSoftIntegrationLoginToken call, because the address comes from the
        /// static Envelope. Returns the raw JSON text, or null when the status is not successful or
        /// the body is empty.
        /// </summary>
        public static async Task<string> GetArmSoftIntegrationInventoryListAsString(string token)
        {
            string inventoryJson = String.Empty;

            try
            {
                using (var httpClient = new HttpClient())
                {
                    ArmSoftIntegrationApi.AcceptOnlyValidCertificates();

                    using (var request = new HttpRequestMessage(HttpMethod.Post, Envelope.EndPoint.Address + GetFANum_RelativeUrl))
                    {
                        request.Version = new Version(1, 0);
                        // Authenticates with the token from login and asks for Armenian-language
                        // results.
                        request.Headers.Add("Authorization", $"Bearer {token}");
                        request.Headers.Add("Accept-Language", "hy-AM,hy;q=0.5");

                        var requestAsString = JsonConvert.SerializeObject(new ArmSoftApiParameters() { parameters = new Parameters() { Extension = true }, encodeResultUnicode = true, firstFetchSize = 999999, fetchSize = 999999 });
                        // This literal is the body that is sent: Extension true,
                        // encodeResultUnicode true, and firstFetchSize and fetchSize both 999999.
                        var json =
                            @"{
    ""parameters"":
    {   
            ""Extension"": true
    },   
     ""encodeResultUnicode"":true,
     ""firstFetchSize"" : 999999,
     ""fetchSize"" : 999999
}";
                        using (var jsonContent = new StringContent(json, encoding: null, "application/json"))
                        {
                            request.Content = jsonContent;
                            // Unlike login, exceptions from the send are not caught here; only
                            // HttpRequestException is handled, by the outer catch.
                            var response = await httpClient.SendAsync(request);
                            if (response.IsSuccessStatusCode)
                            {
                                inventoryJson = await response.Content.ReadAsStringAsync();
                                Console.WriteLine(inventoryJson);
                            }
                            else
                            {
                                Console.WriteLine("not successful request");
                            }
                        }

                    }


                }
            }
            catch (HttpRequestException httpRequestException)
            {
                MessageBox.Show(@"HTTPERR3: " + httpRequestException.Message + "\r\n" +
                                httpRequestException.StackTrace);
            }

            if (!string.IsNullOrEmpty(inventoryJson))
            {
                return inventoryJson;
            }

            return null;
        }

        /// <summary>
        /// Sets the process-wide callback to accept a server certificate only when no SSL policy
        /// errors are reported, so an untrusted chain or a name mismatch is rejected.
        /// </summary>
        public static void AcceptOnlyValidCertificates()
        {
            ServicePointManager.ServerCertificateValidationCallback = delegate(
                Object obj, X509Certificate certificate, X509Chain chain,
                SslPolicyErrors errors)
            {
                return errors == SslPolicyErrors.None;
            };
        }

        /// <summary>
        /// Typed form of the inventory request body, with the same fields as the literal JSON
        /// above.
        /// </summary>
        public class ArmSoftApiParameters
        {
            public Parameters parameters { get; set; }
            public bool encodeResultUnicode { get; set; }
            public int firstFetchSize { get; set; }
            public int fetchSize { get; set; }
        }

        public class Parameters
        {
            public bool Extension { get; set; }

            public Parameters()
            {
            }
        }

        public class EndPoint
        {
            public string Address { get; set; }
            public RequestVerb RequestVerb { get; set; } = RequestVerb.POST;
        }

        /// <summary>
        /// The two-argument constructor fills the same fields that apiClientId and ApiClientSecret
        /// expose.
        /// </summary>
        public class AuthRequestEnvelope
        {
            public AuthRequestEnvelope()
            {
            }

            public AuthRequestEnvelope(string clientId, string secret)
            {
                this.clientId = clientId;
                clientSecret = secret;
            }

            public EndPoint EndPoint { get; set; }
            public string ApiAuthUrl { get { return ArmSoftIntegrationApi.Auth_RelativeUrl; } }
            public List<ApiHeader> Headers { get; set; }
            private string clientId;
            private string clientSecret;
            public string apiClientId { get => clientId; set => clientId = value; }
            public string ApiClientSecret { get => clientSecret; set => clientSecret = value; }
            public AuthRequestClass AuthRequest { get; set; }

            public List<ApiHeader> GetHeaders()
            {
                return new List<ApiHeader>
                {
                    new ApiHeader() { Key = "x-api-key", Value = $"ApiClientSecret {ApiClientSecret}" },
                    new ApiHeader() { Key = "apiClientId", Value = apiClientId }
                };
            }

            public class AuthRequestClass
            {
                public string userName { get; set; }
            }
        }

        /// <summary>
        /// Login response; only token is read.
        /// </summary>
        public class AuthResponse
        {
            public int suid { get; set; }
            public string username { get; set; }
            public string name { get; set; }
            public bool isAdmin { get; set; }
            public string dbName { get; set; }
            public string server { get; set; }
            public string sessionGuid { get; set; }
            public string token { get; set; }
            public string refreshToken { get; set; }
        }

        public class InventoryListRequest
        {
            public InventoryListRequest()
            {
            }

            public class InventoryRequest
            {
                public Parameters parameters { get; set; }
                public bool encodeResultUnicode { get; set; }
                public int firstFetchSize { get; set; }
                public int fetchSize { get; set; }
            }

            public class Parameters
            {
                public bool Extension { get; set; }

                public Parameters()
                {
                }
            }
        }

        /// <summary>
        /// Only rows is read during mapping; fetchID and totalrows are carried but unused there.
        /// </summary>
        public class InventoryListResponse
        {
            public InventoryListResponse()
            {
            }

            public string fetchID { get; set; }
            public int totalrows { get; set; }
            public InventoryListRowResponse[] rows { get; set; }

            public class InventoryListRowResponse
            {
                public string FACard { get; set; }
                public string FANum { get; set; }
                public string Name { get; set; }
                public string EName { get; set; }
                public bool Arhiv { get; set; }
                public string FAType { get; set; }
                public string FAUniGrp { get; set; }
                public string SerialNumber { get; set; }
                public string TechPass { get; set; }
                public string FAOwnTyp { get; set; }
                /// <summary>
                /// Nullable so a missing year deserializes as null, which mapping turns into 0.
                /// </summary>
                public int? RelYear { get; set; }
                public string Comment { get; set; }
                public string BRANDMARK { get; set; }
                public DateTime? InputDate { get; set; }
                public string FAssMark { get; set; }
                public string FALabel { get; set; }
                public string FAState { get; set; }
                public string Locate { get; set; }
                public string LocName { get; set; }
                public string MatResp { get; set; }
                public string MatRespName { get; set; }
                public string fISN { get; set; }
                public string ImageName { get; set; }
            }
        }
    }
}
