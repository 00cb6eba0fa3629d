/*
 * A console TCP echo pair. TcpListenerForCSL waits for clients on a fixed local address and port,
 * serves them one at a time, and sends each received chunk back upper-cased. TcpClientForCSL
 * connects to that same endpoint, sends the text 0 and prints what comes back. Both methods block
 * the calling thread and report only through the console. The listener must already be running
 * elsewhere before the client is called, because Connect fails when nothing is listening.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;


namespace RFCommon
{
    public class TCPListenerForCSL
    {
        public static void TcpListenerForCSL()
        {
            TcpListener server = null;

            try
            {
                Int32 port = 9091;
                IPAddress localAddr = IPAddress.Parse("203.0.113.10");

                server = new TcpListener(localAddr, port);
                server.Start();

                // One 256-byte buffer is reused for every client, so a message longer than that,
                // or one split by the network, is handled as several chunks, each echoed on its
                // own.
                Byte[] bytes = new Byte[256];
                String data = null;

                while (true)
                {
                    Console.Write("Waiting for a connection... ");

                    // Clients are accepted one at a time, so a second client waits until the first
                    // closes; the using block closes each client before the next accept.
                    using (TcpClient client = server.AcceptTcpClient())
                    {
                        Console.WriteLine("Connected!");

                        data = null;

                        NetworkStream stream = client.GetStream();

                        int i;

                        try
                        {
                            // Read returns 0 when the client closes its side, which ends the loop
                            // for that client. ASCII decoding turns bytes above 127 into question
                            // marks, so such bytes come back changed, while sending abc returns
                            // ABC.
                            while ((i = stream.Read(bytes, 0, bytes.Length)) != 0)
                            {
                                data = System.Text.Encoding.ASCII.GetString(bytes, 0, i);
                                Console.WriteLine(String.Format("Received: {0}", data));

                                data = data.ToUpper();

                                byte[] msg = System.Text.Encoding.ASCII.GetBytes(data);

                                stream.Write(msg, 0, msg.Length);
                                Console.WriteLine(String.Format("Sent: {0}", data));
                            }
                        }
                        catch (System.IO.IOException e)
                        {
                            // A connection broken mid-read is logged here, and the server goes
                            // back to accepting the next client.
                            Console.WriteLine("IOException: {0}", e);
                        }
                    }
                }
            }
            catch (SocketException e)
            {
                // The accept loop has no normal exit. A SocketException, for example when Start
                // cannot bind the address, is logged here, and the finally block stops the
                // listener whichever way the method leaves the try.
                Console.WriteLine("SocketException: {0}", e);
            }
            finally
            {
                server.Stop();
            }

            Console.WriteLine("\nHit enter to continue...");
            Console.Read();
        }


        public static void TcpClientForCSL()
        {
            try
            {
                String server = "203.0.113.10";
                Int32 ServerPort = 9091;

                TcpClient client = new TcpClient();

                Console.WriteLine("Connecting.....");
                client.Connect(server, ServerPort);

                Console.WriteLine("Connected");
                Console.Write("Enter the string to be transmitted : ");

                String str = "0";
                NetworkStream stm = client.GetStream();


                ASCIIEncoding asen = new ASCIIEncoding();
                byte[] ba = asen.GetBytes(str);
                Console.WriteLine("Transmitting.....");

                stm.Write(ba, 0, ba.Length);

                byte[] bb = new byte[100];
                // A single Read takes up to 100 bytes, so a longer or split reply is printed only
                // in part. Each byte is printed as the character with that code, and against the
                // listener above, 0 comes back as 0.
                int k = stm.Read(bb, 0, 100);

                for (int i = 0; i < k; i++)
                    Console.Write(Convert.ToChar(bb[i]));

                client.Close();
            }
            catch (Exception e)
            {
                // Any failure, including a refused connection, prints only the stack trace, not
                // the exception message.
                Console.WriteLine("Error..... " + e.StackTrace);
            }
        }
    }
}
