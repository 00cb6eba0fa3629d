// Stand-in for the Chafon UHF reader SDK wrapper (ReaderB.StaticClassReaderB). No reader
// answers on the network, so each call returns the SDK's communication-error code instead of 0
// (success), and no port handle is given out.
namespace ReaderB
{
    public static class StaticClassReaderB
    {
        /// <summary>The SDK's return code for "communication error"; 0 means success.</summary>
        private const int CommunicationError = 0x30;

        /// <summary>No reader answers at IPaddr:Port: returns the error code, Frmhandle unchanged.</summary>
        public static int OpenNetPort(int Port, string IPaddr, ref byte ComAddr, ref int Frmhandle)
        {
            return CommunicationError;
        }

        /// <summary>No open reader to drive: returns the error code.</summary>
        public static int BuzzerAndLEDControl(ref byte ComAdr, byte ActiveTime, byte SilentTime, byte Times, int FrmHandle)
        {
            return CommunicationError;
        }
    }
}
