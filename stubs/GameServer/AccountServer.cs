// Stands in for the online account server that the Login scene talks to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Answers "Register=account;md5" and "Login=account;md5", one UTF-8 line each way, and keeps the
/// accounts as "account:md5" lines in a file.
/// </summary>
public sealed class AccountServer
{
    private readonly TcpListener listener;
    private readonly string file;

    public int port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public AccountServer(string _file, int _port)
    {
        file = _file;
        listener = new TcpListener(IPAddress.Loopback, _port);
    }

    public static void Main(string[] _args)
    {
        AccountServer server = new AccountServer(_args.Length > 0 ? _args[0] : "accounts.txt", 4116);
        server.Start();
        Console.WriteLine("GameServer: 127.0.0.1:" + server.port + ", accounts in " + Path.GetFullPath(server.file));
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        listener.Start();
        _ = Accept();
    }

    public void Stop()
    {
        listener.Stop();
    }

    private async Task Accept()
    {
        try
        {
            while (true)
            {
                _ = Serve(await listener.AcceptTcpClientAsync().ConfigureAwait(false));
            }
        }
        catch (Exception)
        {
            // the listener was stopped
        }
    }

    private async Task Serve(TcpClient _client)
    {
        using (_client)
        {
            try
            {
                StreamReader reader = new StreamReader(_client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = await reader.ReadLineAsync().ConfigureAwait(false)) != null)
                {
                    byte[] reply = Encoding.UTF8.GetBytes(Answer(line) + "\n");
                    await _client.GetStream().WriteAsync(reply, 0, reply.Length).ConfigureAwait(false);
                }
            }
            catch (IOException)
            {
                // the client went away
            }
        }
    }

    private string Answer(string _request)
    {
        string[] parts = _request.Split('=', ';');
        if (parts.Length != 3)
        {
            return "BadRequest";
        }
        lock (listener)
        {
            Dictionary<string, string> accounts = new Dictionary<string, string>();
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] each = line.Split(':');
                    accounts[each[0]] = each[1];
                }
            }
            switch (parts[0])
            {
                case "Register":
                    if (accounts.ContainsKey(parts[1]))
                    {
                        return "AccountExists";
                    }
                    File.AppendAllText(file, parts[1] + ":" + parts[2] + "\n");
                    return "OK";
                case "Login":
                    string md5;
                    if (accounts.TryGetValue(parts[1], out md5) && md5 == parts[2])
                    {
                        return "OK";
                    }
                    return "PasswordCheckFailed";
            }
        }
        return "UnknownRequest";
    }
}
