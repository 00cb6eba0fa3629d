/*
 * Holds static reader state shared by every MainWindow: one high-level reader interface, power and
 * profile forms, application settings, and connection identity strings, plus a type pairing a name
 * with an image.
 */
using Microsoft.Win32;
using RFCommon;
using System.Windows;
using System.Windows.Media;

namespace RF_CORE_MANAGEMENT
{
    /// <summary>
    /// MainWindow class
    /// </summary>
    public partial class MainWindow : Window
{
    #region [ Scan_Reader_1 Definitions ]
   
    public static int hours = 0;
	    public static CS203_CALLBACK_API_DEMO.PowerForm Power = new CS203_CALLBACK_API_DEMO.PowerForm();
        public static CS203_CALLBACK_API_DEMO.ProfileForm Profile = new CS203_CALLBACK_API_DEMO.ProfileForm();

	    /// <summary>
	    /// A relative file name, so it resolves against the process's current working directory.
	    /// </summary>
	    public static string applicationSettings = "application.config";
	    public static CS203_CALLBACK_API_DEMO.appSettings appSetting = new CS203_CALLBACK_API_DEMO.appSettings();
	    public static string IP = string.Empty;
	    public static string SerialNumber = string.Empty;
	    public static string MAC = string.Empty;
	    public static string BCIP = string.Empty;
	    public static bool TCPNotify = false;
	    /// <summary>
	    /// Takes a network assign result and returns nothing.
	    /// </summary>
	    private delegate void ConnectResultDeleg(CSLibrary.Net.AssignResult e);
	    
	    // this is an static reference to ReaderXP
        public static CSLibrary.HighLevelInterface ReaderXP = new CSLibrary.HighLevelInterface();

    #endregion
    #region [ NEW IMAGES ]

    /// <summary>
    /// Both properties are plain auto-properties and stay null until assigned.
    /// </summary>
    public class ImageWithName
    {
        public string Name { get; set; }
        public System.Windows.Media.ImageSource ImageSource { get; set; }
    }

    #endregion

}
    }
