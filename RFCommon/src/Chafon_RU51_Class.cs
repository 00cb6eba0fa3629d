using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ReaderB;
using System.Linq.Expressions;
using System.Text.Json.Serialization;
using System.Runtime.Remoting.Contexts;
using TetrFramework;

namespace RFCommon
{
    /// <summary>
    /// Drives a networked reader through StaticClassReaderB. Call results are kept in i_OpenNetPort
    /// and i_Buzzer, which stay null until the matching command first runs.
    /// </summary>
    public class Chafon_RU51_Class : INotifyPropertyChanged
    {
        private int? m_i_OpenNetPort;
        private int? m_i_Buzzer;
        public int ComPortHandle;

        public ICommand ConnectToRU51Command { get; }
        
        public ICommand BuzzerAndLEDControlCommand { get; }

        public Chafon_RU51_Class()
        {

            ConnectToRU51Command = new ActionCommand(OnConnectToRU51Command);
            BuzzerAndLEDControlCommand = new ActionCommand(OnBuzzerAndLEDControlCommand);
        }

        public void OnConnectToRU51Command(object obj)
        {
            // ComAddr and ComPortHandle are passed by reference, so the call can write back into
            // these fields.
            i_OpenNetPort = StaticClassReaderB.OpenNetPort(Port, IP, ref ComAddr, ref ComPortHandle);


        }

        public void OnBuzzerAndLEDControlCommand(object obj)
        {
             // Uses the ComAddr and port handle that OpenNetPort filled in.
             i_Buzzer = StaticClassReaderB.BuzzerAndLEDControl(ref ComAddr, 5, 5, 20, ComPortHandle);
        }

        public int? i_OpenNetPort
        {
            get { return m_i_OpenNetPort; }
            set { m_i_OpenNetPort = value; RaisePropertyChanged("i_OpenNetPort"); }
        }
        public int? i_Buzzer
        {
            get { return m_i_Buzzer; }
            set { m_i_Buzzer = value; RaisePropertyChanged("i_Buzzer"); }
        }

        public short ComPort { get; set; }

        public short Port { get; set; } = 6000;

        public string IP { get; set; } = "192.168.1.121";

        public string Mask { get; set; } = "255.255.255.0";

        public string GateWay { get; set; } = "192.168.1.1";

        public byte ComBaud { get; set; }

        /// <summary>
        /// Starts at 0xFF. The reader calls take it by reference and may change it.
        /// </summary>
        public byte ComAddr = 0xFF;


        public event PropertyChangedEventHandler PropertyChanged;

        // This method is called by the Set accessor of each property.
        // The CallerMemberName attribute that is applied to the optional propertyName
        // parameter causes the property name of the caller to be substituted as an argument.
        public void RaisePropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
    }
}
