/*
 * Debug-only helpers that work on files in the application's isolated storage. Because of the
 * Conditional("DEBUG") attributes, calls to ListIsolatedFiles and UploadToDebugServer are removed
 * from builds without DEBUG. An upload opens a TCP connection through GetSocket, sends the file
 * name and then the file contents in chunks through SendBytes, and closes both ends. GetSocket and
 * SendBytes each block the calling thread on a ManualResetEvent for up to five seconds.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Threading;

/// <summary>
/// Debug helpers for files in isolated storage.
/// </summary>
static class DebugUploader
{
    static public string GetEmptyString()
    {
        return string.Empty;
    }

    /// <summary>
    /// Enumerates the files in isolated storage.
    /// </summary>
    /// For removal by Debug.log(..) conditional attribute, this class is static and called in a static context, therefore it has to be marked this way
    [Conditional("DEBUG")]
    public static void ListIsolatedFiles()
    {
        foreach (String s in IsolatedStorageFile.GetUserStoreForApplication().GetFileNames())
        {

        }
    }

    /// <summary>
    /// Sends a single log file to a port on the host machine.
    /// </summary>
    /// For removal by Debug.log(..) conditional attribute, this class is static and called in a static context, therefore it has to be marked this way
    [Conditional("DEBUG")]
    public static void UploadToDebugServer(string logfile)
    {
        // A connection that does not complete within the timeout yields null, and the upload
        // quietly does nothing.
        Socket socket = GetSocket(StringResolver.LookupString(-1662088447), 2593);
        if (socket == null)
            return;
        IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
        IsolatedStorageFileStream fileStream = store.OpenFile(logfile, FileMode.Open);
        Byte[] buffer;
        List<Byte> bufferList = new List<byte>();
        // The file name is sent as UTF-8 followed by a single zero byte, which separates it from
        // the file contents that follow.
        bufferList.AddRange(Encoding.UTF8.GetBytes(logfile));
        bufferList.Add(0);
        buffer = bufferList.ToArray();
        SendBytes(socket, buffer, buffer.Length);
        buffer = new byte[1024];
        while (fileStream.Position < fileStream.Length)
        {
            // Reads at most 1024 bytes, or fewer for the last chunk. For a 2500-byte file the
            // chunks are 1024, 1024 and 452 bytes.
            int length = fileStream.Read(buffer, 0, (int)Math.Min(fileStream.Length - fileStream.Position, 1024));
            SendBytes(socket, buffer, length);
        }
        socket.Close();
        fileStream.Close();
    }

    private static Socket GetSocket(string host, int port)
    {
        Socket socket;
        DnsEndPoint endPoint;
        SocketAsyncEventArgs connectArgs;
        ManualResetEvent connected = new ManualResetEvent(false);

        endPoint = new DnsEndPoint(host, port);
        socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        connectArgs = new SocketAsyncEventArgs();
        connectArgs.RemoteEndPoint = endPoint;
        // The Completed handler only signals the event; the wait below turns the asynchronous
        // connect into a call that blocks for up to 5000 ms.
        connectArgs.Completed += (object sender, SocketAsyncEventArgs e) =>
            {
                connected.Set();
            };
        connected.Reset();
        socket.ConnectAsync(connectArgs);
        if (connected.WaitOne(5000))
        {
            return socket;
        }
        else
        {
            // On timeout the socket is disposed here, so callers never receive an unconnected
            // socket.
            socket.Dispose();
            return null;
        }
    }

    private static void SendBytes(Socket sock, byte[] bytes, int length)
    {
        ManualResetEvent sent;
        sent = new ManualResetEvent(false);
        // A null socket makes the call a no-op. A send that does not complete within 5000 ms
        // throws with a looked-up message.
        if (sock != null)
        {
            SocketAsyncEventArgs sendArgs = new SocketAsyncEventArgs();
            sendArgs.RemoteEndPoint = sock.RemoteEndPoint;
            sendArgs.UserToken = null;
            sendArgs.Completed += (object sender, SocketAsyncEventArgs e) =>
            {
                sent.Set();
            };
            sendArgs.SetBuffer(bytes, 0, length);
            sent.Reset();
            sock.SendAsync(sendArgs);
            if (!sent.WaitOne(5000))
                throw new Exception(StringResolver.LookupString(-1662088210));
        }
    }

}
