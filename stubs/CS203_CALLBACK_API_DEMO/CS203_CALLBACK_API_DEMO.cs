// Stand-in for the CSL CS203 demo application (namespace CS203_CALLBACK_API_DEMO): the forms
// and the ProgClass entry the program names. No CSL reader is reachable, so Prog's connection
// is refused.
using System.Net.Sockets;

namespace CS203_CALLBACK_API_DEMO
{
    public class PowerForm
    {
    }

    public class ProfileForm
    {
    }

    public class appSettings
    {
    }

    public class UpdateProgressForm
    {
    }

    public static class ProgClass
    {
        /// <summary>
        /// Connects to the reader at ip and runs the demo against it. No reader answers here,
        /// so the connection is refused.
        /// </summary>
        public static void Prog(string ip, string serialNumber, string mac, string broadcastIP, bool tcpNotify)
        {
            throw new SocketException((int)SocketError.ConnectionRefused);
        }
    }
}
