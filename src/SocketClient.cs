/*
 * Singleton TCP client for the PVP server. connectServer waits up to five seconds, then starts a
 * background thread that reads the socket, collects the bytes in a cache and cuts it into
 * length-prefixed ByteMessages. These are queued in responseList under RES_LOCK and taken one at a
 * time on the main thread through getResponse. SendMessage writes a four-byte length prefix plus
 * the data and blocks up to five seconds, and Close shuts the socket and stops the receive thread.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using System.Runtime.CompilerServices;

public class SocketClient
{
	private Socket _sc;
    /// <summary>
    /// Guards responseList, which the receive thread appends to and the main thread drains.
    /// </summary>
    private object RES_LOCK = new object();

    private Thread _receiveThread;
    public long lastSendTime = 0L;
    public int diffSendRecieve = 0;
    /// <summary>
    /// Set by SocketDispatcher from server time messages, as the received value divided by 1000.
    /// </summary>
    public double serverTime=0;

    private static SocketClient instance;

    public List<ByteMessage> responseList;
    // 包头长度
    private int PACK_HEAD_LENTH = 4;

    private SocketClient() { }

    /// <summary>
    /// Creates the instance on first call, with no locking.
    /// </summary>
    public static SocketClient GetInstance()
    {
        if (instance == null)
        {
            instance = new SocketClient();
        }

        return instance;
    }

    /// <summary>
    /// 判断是否连接
    /// </summary>
    /// <returns></returns>
    public bool IsConnected()
    {
        if (_sc != null && _sc.Connected  == true)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void connectServer()
    {
        _sc = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);       
        IPAddress ip = IPAddress.Parse(GameManager.SERVER_PVP_IP);

        IPEndPoint serverEnd = new IPEndPoint(ip, GameManager.SERVER_PVP_TCP_PORT);

        IAsyncResult conresult = _sc.BeginConnect(serverEnd, new AsyncCallback(connectCallback), _sc);
        // A true result means the attempt finished, not that it succeeded; on a refused connection
        // the receive thread sees Connected false and closes the socket.
        bool success = conresult.AsyncWaitHandle.WaitOne(5000, true);


        if (!success)
        {
            // NOTE, MUST CLOSE THE SOCKET
            Close();              
        }
        else
        {
            // A fresh queue per connection drops any messages left over from the previous one.
            responseList = new List<ByteMessage>();

            _receiveThread = new Thread(new ThreadStart(ReceiveSocket));
            // Background thread, so it does not keep the process alive on quit.
            _receiveThread.IsBackground = true;
            _receiveThread.Start();
        }
    }

    /// <summary>
    /// 客户端连接服务成功
    /// </summary>
    /// <param name="asyncConnect"></param>
    private void connectCallback(IAsyncResult asyncConnect)
    {
        // Runs on a thread-pool thread and only sets a flag for the main menu to read.
        if (_sc.Connected)
        {
            MainMenuCtrl.OnConnectSuccess = true;
        }
    }

    private void ReceiveSocket()
    {
        // Lives across reads, so a packet split over two Receive calls is joined before parsing.
        List<byte> cacheByte = new List<byte>();
        while (true)
        {
            if (!_sc.Connected)
            {
                _sc.Close();
                break;
            }
            try
            {
                byte[] buffer = new byte[65535];
                // Receive blocks until data arrives; 0 means the server closed the connection.
                int length = _sc.Receive(buffer);

                if (length <= 0)
                {
                    _sc.Close();
                    break;
                }

                byte[] rBytes = new byte[length];
                Array.Copy(buffer, 0, rBytes, 0, length);
                cacheByte.AddRange(rBytes.ToList());

                SplitPackage(cacheByte);
            }
            catch(Exception)
            {
                // Any error, including Close shutting the socket from another thread, ends the
                // loop.
                if (_sc != null)
                {
                    _sc.Close();
                }
                break;
            }

        }
    }

    /// <summary>
    /// 处理粘包
    /// </summary>
    /// <param name="cacheByte"></param>
    private void SplitPackage(List<byte> cacheByte)
    {
        // The head value counts the whole packet including its four header bytes; index and
        // tempLength always move together and mark the start of the next unread packet.
        byte[] array = cacheByte.ToArray();
        int tempLength = 0;
        int index = 0;

        while (true)
        {
            // 复制包头到headByte
            byte[] headByte = new byte[PACK_HEAD_LENTH];
            int valbefor = index + PACK_HEAD_LENTH;

            // 已读到包尾部
            if (valbefor > array.Length)
            {
                break;
            }

            Array.Copy(array, index, headByte, 0, PACK_HEAD_LENTH);

            // BitConverter uses the machine's byte order, which matches int2bytes' low-byte-first
            // layout on little-endian hardware.
            int bodyLength = BitConverter.ToInt32(headByte, 0);

            // 消息体是完整的
            if (array.Length - tempLength >= bodyLength)
            {
                // Example: a head value of 10 with 12 bytes left gives a 6-byte body, index and
                // tempLength move forward by 10, and the last 2 bytes wait for the next read.
                int valafter = bodyLength - PACK_HEAD_LENTH;
                byte[] body = new byte[valafter];

                Array.Copy(array, valbefor, body, 0, valafter);

                var msg = new ByteMessage(body);
                // The first two body bytes are the action id, stored so the dispatchers can route
                // by actId.
                short actionId = msg.readShort();
                msg.actId = actionId;

                lock (RES_LOCK)
                {
                    this.responseList.Add(msg);
                }

                index = valbefor + bodyLength - 4;
                tempLength += bodyLength;
            }
            else
            {
                break;
            }
        }

        // 已成功读取的则移出， 不成功的则等待剩余数据
        if (tempLength > 0)
        {
            // Only whole packets are removed; a partial tail stays at the front of the cache.
            cacheByte.RemoveRange(0, tempLength);
        }
    }


    /// <summary>
    /// If the socket is found disconnected it is closed and dropped, so later calls return at once
    /// until connectServer runs again.
    /// </summary>
    public void SendMessage(ByteMessage bm)
    {
        if (_sc == null)
        {
            return;
        }

        if (!_sc.Connected)
        {
            _sc.Close();
            _sc = null;
            return;
        }

        try{
            // Frame layout is four length bytes from int2bytes followed by the data; size covers
            // the prefix plus getLength bytes.
            byte[] len = SocketUtil.int2bytes(bm.getLength());
            byte[] bytes = bm.getData();
            byte[] baclen = new byte[len.Length + bytes.Length];
            Array.Copy(len, 0, baclen, 0, len.Length);
            Array.Copy(bytes, 0, baclen, len.Length, bytes.Length);
            int size = len.Length + bm.getLength();
            IAsyncResult asyncSend = _sc.BeginSend(baclen, 0, size, SocketFlags.None, new AsyncCallback(sendCallback), _sc);
            // Blocks up to 5000 ms; on timeout the socket is closed but _sc is kept.
            bool success = asyncSend.AsyncWaitHandle.WaitOne(5000, true);
            if (!success)
            {
                _sc.Close();
            }

            // Recorded even when the send timed out; any exception is caught and ignored, so
            // callers get no failure result.
            GameManager.getInstance().lastSocketTime = Time.time; 

        }catch(Exception)
        {
        }

    }

    public void removeResponseList()
    {
        lock (RES_LOCK)
        {
            this.responseList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Returns and removes the oldest queued message, or null when the queue is empty or no
    /// connection has created it yet.
    /// </summary>
    public ByteMessage getResponse()
    {
        ByteMessage msg = null;

        lock (RES_LOCK)
        {
            if (this.responseList != null && this.responseList.Count > 0)
            {
                msg = this.responseList[0];
                this.responseList.RemoveAt(0);
            }
        }

        return msg;
    }

    /// <summary>
    /// 客户端发送数据成功回调
    /// </summary>
    /// <param name="asyncSend"></param>
    private void sendCallback(IAsyncResult asyncSend)
    {
    }

    /// <summary>
    /// 关闭Socket连接
    /// </summary>
    public void Close()
    {
        // Shutdown and Close run only while connected; otherwise the socket reference is just
        // dropped below.
        if (_sc != null && _sc.Connected == true)
        {
            _sc.Shutdown(SocketShutdown.Both);
            _sc.Close();
        }

        if (_receiveThread != null)
        {
            try
            {
                // If Abort targets the calling thread itself, the resulting ThreadAbortException
                // is caught and reset so Close can finish.
                _receiveThread.Abort();
            }
            catch (System.Threading.ThreadAbortException)
            {
                System.Threading.Thread.ResetAbort();
            }
            catch (PlatformNotSupportedException)
            {
                // no Thread.Abort on this runtime: the receive thread ends with its closed socket
            }
        }
        // Cleared so IsConnected reports false and a later connectServer starts from scratch.
        _receiveThread = null;
        _sc = null;
    }

}
