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
        Socket a = GetSocket(StringResolver.LookupString(-1662088447), 2593);
        if (a == null)
            return;
        IsolatedStorageFile pIso = IsolatedStorageFile.GetUserStoreForApplication();
        String[] fileNames = pIso.GetFileNames();
        IsolatedStorageFileStream mStream = pIso.OpenFile(logfile, FileMode.Open);
        Byte[] buffer;
        List<Byte> bufferList = new List<byte>();
        bufferList.AddRange(Encoding.UTF8.GetBytes(logfile));
        bufferList.Add(0);
        buffer = bufferList.ToArray();
        SendBytes(a, buffer, buffer.Length);
        buffer = new byte[1024];
        while (mStream.Position < mStream.Length)
        {
            int length = mStream.Read(buffer, 0, (int)Math.Min(mStream.Length - mStream.Position, 1024));
            SendBytes(a, buffer, length);
        }
        a.Close();
        mStream.Close();
    }

    private static Socket GetSocket(string host, int port)
    {
        Socket S;
        DnsEndPoint P;
        SocketAsyncEventArgs Event;
        ManualResetEvent mr = new ManualResetEvent(false);

        P = new DnsEndPoint(host, port);
        S = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        Event = new SocketAsyncEventArgs();
        Event.RemoteEndPoint = P;
        Event.Completed += (object sender, SocketAsyncEventArgs e) =>
            {
                mr.Set();
            };
        mr.Reset();
        S.ConnectAsync(Event);
        if (mr.WaitOne(5000))
        {
            return S;
        }
        else
        {
            S.Dispose();
            return null;
        }
    }

    private static void SendBytes(Socket sock, byte[] b, int length)
    {
        ManualResetEvent mr;
        EventHandler<SocketAsyncEventArgs> ev = null;
        mr = new ManualResetEvent(false);
        if (sock != null)
        {
            SocketAsyncEventArgs Tx = new SocketAsyncEventArgs();
            Tx.RemoteEndPoint = sock.RemoteEndPoint;
            Tx.UserToken = null;
            Tx.Completed += ev ?? (ev = (object sender, SocketAsyncEventArgs e) =>
            {
                mr.Set();
            });
            Tx.SetBuffer(b, 0, length);
            mr.Reset();
            sock.SendAsync(Tx);
            if (!mr.WaitOne(5000))
                throw new Exception(StringResolver.LookupString(-1662088210));
        }
    }

}
