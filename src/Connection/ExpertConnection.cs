using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using Braberex.Utilities;

namespace Braberex.Connection
{
    /// <summary>
    /// The link to Expert: the add-in listens on the loopback address, at the port that the setting
    /// EXPERT_PORT names (50100 by default), and Expert connects. Each message is one line: a
    /// TransferObject's JSON either way, or CloseExportFormMessage from Expert. The events fire on
    /// the connection's own threads.
    /// </summary>
    public class ExpertConnection
    {
        public const int DefaultPort = 50100;
        public const string CloseExportFormMessage = "CloseExportForm";

        public static ExpertConnection Instance { get; } = new ExpertConnection();

        public event EventHandler<ExpertConnectionEventArgs> OnDataIn;
        public event EventHandler<ExpertConnectionEventArgs> OnCloseExportForm;

        private readonly List<StreamWriter> peers = new List<StreamWriter>();
        /// <summary>
        /// Data sent while no Expert was connected; the next one to connect gets it.
        /// </summary>
        private readonly Queue<string> pending = new Queue<string>();
        private TcpListener listener;

        public static int Port => int.TryParse(Environment.GetEnvironmentVariable("EXPERT_PORT"), out var port) ? port : DefaultPort;

        public void Init()
        {
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            var accepting = listener;
            new Thread(() => Accept(accepting)) { IsBackground = true }.Start();
        }

        public void Shutdown()
        {
            listener?.Stop();
            listener = null;
            lock (peers)
            {
                foreach (var peer in peers)
                {
                    peer.BaseStream.Dispose();
                }
                peers.Clear();
                pending.Clear();
            }
        }

        /// <summary>
        /// Sends the JSON to every connected Expert. With none connected, it starts the installed
        /// Expert program and keeps the data until it connects.
        /// </summary>
        public void SendData(string json)
        {
            lock (peers)
            {
                if (peers.Count == 0)
                {
                    pending.Enqueue(json);
                    if (pending.Count == 1)
                    {
                        Process.Start(new ProcessStartInfo(ExpertUtility.ProgramPath) { UseShellExecute = false });
                    }
                    return;
                }
                foreach (var peer in peers)
                {
                    peer.WriteLine(json);
                }
            }
        }

        private void Accept(TcpListener accepting)
        {
            try
            {
                while (true)
                {
                    var client = accepting.AcceptTcpClient();
                    new Thread(() => Read(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                // The listener was stopped.
            }
        }

        private void Read(TcpClient client)
        {
            var stream = client.GetStream();
            var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
            lock (peers)
            {
                peers.Add(writer);
                while (pending.Count > 0)
                {
                    writer.WriteLine(pending.Dequeue());
                }
            }
            try
            {
                using var reader = new StreamReader(stream, Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line == CloseExportFormMessage)
                    {
                        OnCloseExportForm?.Invoke(this, new ExpertConnectionEventArgs(line));
                    }
                    else if (line.Length > 0)
                    {
                        OnDataIn?.Invoke(this, new ExpertConnectionEventArgs(line));
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                // The connection was closed.
            }
            finally
            {
                lock (peers)
                {
                    peers.Remove(writer);
                }
                client.Close();
            }
        }
    }
}
