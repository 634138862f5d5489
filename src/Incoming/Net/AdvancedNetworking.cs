/*
 * Keeps one TCP connection to a server and exchanges newline-terminated UTF-8 lines over it.
 * Connect starts connecting without waiting. Send and the reader started by BeginRecieve both
 * await that same connect task, so they can be called straight after Connect. The reader queues
 * lines under a lock, and the hidden MonoBehaviour made on the first Connect drains that queue in
 * Update and raises OnReceived. Disconnect clears the shared client field, which stops the old
 * reader from queuing lines and hides its closing error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Incoming.Net
{
    /// <summary>
    /// TCP client of the account server. A message is one UTF-8 line ending in '\n'. Replies are
    /// queued by the receiving task and raised through OnReceived in Update, on the game's frames.
    /// </summary>
    public class AdvancedNetworking : MonoBehaviour
    {
        public static event Action<string> OnReceived;

        /// <summary>
        /// Created once and kept across scene loads, so Update keeps draining after a scene change.
        /// </summary>
        private static AdvancedNetworking instance;
        private static TcpClient client;
        private static Task connecting;
        private static Queue<string> received = new Queue<string>();

        public static void Connect(string _host, int _port)
        {
            // Closes and forgets the earlier client and drops its queued lines.
            Disconnect();
            if (instance == null)
            {
                GameObject temp = new GameObject("AdvancedNetworking");
                DontDestroyOnLoad(temp);
                instance = temp.AddComponent<AdvancedNetworking>();
            }
            client = new TcpClient();
            connecting = client.ConnectAsync(_host, _port);
        }

        public static void BeginRecieve()
        {
            if (client != null)
            {
                _ = Receive(client, connecting);
            }
        }

        public static bool IsConnected()
        {
            // False while the connect task is still pending, and after Disconnect.
            return client != null && client.Connected;
        }

        public static void Send(string _message)
        {
            // Copied into a local so the write stays bound to this client even if Connect replaces
            // the field first.
            TcpClient target = client;
            if (target == null)
            {
                Debug.LogWarning("AdvancedNetworking: not connected, dropped " + _message);
                return;
            }
            // A message that holds its own '\n' reaches the server as several lines. A failed
            // write is only logged, and the message is lost.
            _ = Write(target, connecting, Encoding.UTF8.GetBytes(_message + "\n"));
        }

        // Tasks rather than async void, resumed off the caller's context: nothing waits on the game's thread for them.
        private static async Task Write(TcpClient _client, Task _connecting, byte[] _bytes)
        {
            try
            {
                await _connecting.ConfigureAwait(false);
                await _client.GetStream().WriteAsync(_bytes, 0, _bytes.Length).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Debug.LogWarning("AdvancedNetworking: " + e.Message);
            }
        }

        public static void Disconnect()
        {
            TcpClient closing = client;
            // Cleared before Close, so a reader of this client fails the _client == client check:
            // it queues no more lines and does not log the error the close causes.
            client = null;
            if (closing != null)
            {
                closing.Close();
            }
            lock (received)
            {
                received.Clear();
            }
        }

        private static async Task Receive(TcpClient _client, Task _connecting)
        {
            try
            {
                await _connecting.ConfigureAwait(false);
                StreamReader reader = new StreamReader(_client.GetStream(), Encoding.UTF8);
                string line;
                // ReadLineAsync gives null at end of stream, which ends the loop when the server
                // closes.
                while ((line = await reader.ReadLineAsync().ConfigureAwait(false)) != null)
                {
                    lock (received)
                    {
                        // Checked under the same lock that Disconnect clears the queue with, so no
                        // line of a replaced client is still queued once Disconnect returns.
                        if (_client == client)
                        {
                            received.Enqueue(line);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (_client == client)
                {
                    Debug.LogWarning("AdvancedNetworking: " + e.Message);
                }
            }
        }

        void Update()
        {
            while (true)
            {
                string message;
                lock (received)
                {
                    if (received.Count == 0)
                    {
                        return;
                    }
                    message = received.Dequeue();
                }
                // Handlers run outside the lock, so they never hold up the reader. A handler that
                // calls Disconnect empties the queue, and the loop then returns.
                if (OnReceived != null)
                {
                    OnReceived(message);
                }
            }
        }
    }
}
