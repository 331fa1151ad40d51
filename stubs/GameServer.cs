// Stand-in for the game's server, which is not rebuilt here: it listens on 127.0.0.1, sends the JSON it is
// given as frames (4-byte little-endian length + UTF-8 JSON, the framing InitSocket reads) and keeps the
// frames the client sends it. It has no game logic of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServer
{
    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    private readonly List<string> received = new List<string>();
    private TcpClient client;

    public GameServer()
    {
        listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
    }

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    private void Accept()
    {
        try
        {
            while (true)
            {
                TcpClient accepted = listener.AcceptTcpClient();
                client = accepted;
                new Thread(() => Read(accepted)) { IsBackground = true }.Start();
            }
        }
        catch (Exception)
        {
            // Stop closed the listener.
        }
    }

    private void Read(TcpClient from)
    {
        try
        {
            BinaryReader reader = new BinaryReader(from.GetStream());
            while (true)
            {
                string frame = Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
                lock (received) received.Add(frame);
            }
        }
        catch (Exception)
        {
            // The connection was closed.
        }
    }

    // Sends the messages in one write.
    public void Send(params string[] messages)
    {
        Write(Frames(messages));
    }

    public static byte[] Frames(params string[] messages)
    {
        MemoryStream frames = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(frames);
        foreach (string message in messages)
        {
            byte[] body = Encoding.UTF8.GetBytes(message);
            writer.Write(body.Length);
            writer.Write(body);
        }
        return frames.ToArray();
    }

    // Writes the bytes once a client has connected (it waits up to 5 s for one).
    public void Write(byte[] bytes)
    {
        for (int i = 0; client == null && i < 500; i++) Thread.Sleep(10);
        client.GetStream().Write(bytes);
    }

    // The frames received since the last call.
    public List<string> Received()
    {
        lock (received)
        {
            List<string> frames = new List<string>(received);
            received.Clear();
            return frames;
        }
    }

    public void Stop()
    {
        listener.Stop();
        client?.Close();
    }
}
