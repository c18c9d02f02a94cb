/*
 * Keeps an accepted socket together with its remote IP address as text.
 */
using System.Net;
using System.Net.Sockets;

namespace Config
{
    public class ClientSession
    {
        public Socket ClientSocket { get; set; }
        public string IP;

        public ClientSession(Socket clientSocket)
        {
            ClientSocket = clientSocket;
            // Taken once here; GetIPStr reads the socket again on each call.
            IP = GetIPStr();
        }

        public string GetIPStr()
        {
            return ((IPEndPoint)ClientSocket.RemoteEndPoint).Address.ToString();
        }
    }
}
