/*
 * Keeps one UDP connection to the PVP server and turns incoming datagrams into queued
 * ByteMessages. connectServer opens the socket and starts a background thread. That thread appends
 * every datagram to a byte buffer, cuts complete length-prefixed frames out of it and queues them
 * in responseList under RES_LOCK. Callers drain that queue with getResponse. Any receive failure
 * closes the socket and nulls _udp, so IsConnected turns false and the next SendMessage
 * reconnects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class BpUdpClient
{
	private UdpClient _udp;

	private IPEndPoint _ipEndpoint;

	public long lastSendTime;
	public int diffSendRecieve;
	public double serverTime;

	public List<ByteMessage> responseList;

	private object RES_LOCK = new object();

	/// <summary>
	/// Length prefix size; the received prefix value counts these 4 bytes plus the body.
	/// </summary>
	private int PACK_HEAD_LENTH = 4;

	private Thread _receiveThread;

	private static BpUdpClient instance;

	private BpUdpClient()
	{
	}

	public static BpUdpClient GetInstance()
	{
		if (instance == null)
		{
			instance = new BpUdpClient();
		}
		return instance;
	}

	public bool IsConnected()
	{
		if (_udp != null)
		{
			return true;
		}
		return false;
	}

	public bool IsThreadAlive()
	{
		// Throws if connectServer has not run or Close ran since, as _receiveThread is then null.
		return _receiveThread.IsAlive;
	}

	public void connectServer()
	{
		_ipEndpoint = new IPEndPoint(IPAddress.Parse(GameManager.SERVER_PVP_IP), GameManager.SERVER_PVP_UDP_PORT);
		_udp = new UdpClient();
		_udp.Connect(_ipEndpoint);
		// UDP Connect only sets the default remote endpoint, so this flag does not mean the server
		// answered.
		MainMenuCtrl.OnConnectSuccess = true;
		responseList = new List<ByteMessage>();
		_receiveThread = new Thread(ReceiveSocket);
		_receiveThread.IsBackground = true;
		_receiveThread.Start();
	}

	private void ReceiveSocket()
	{
		// Holds the leftover bytes of an incomplete frame until a later datagram completes it.
		List<byte> list = new List<byte>();
		while (true)
		{
			try
			{
				byte[] received = _udp.Receive(ref _ipEndpoint);
				int length = received.Length;
				if (length <= 0)
				{
					_udp.Close();
					_udp = null;
					break;
				}
				byte[] chunk = new byte[length];
				Array.Copy(received, 0, chunk, 0, length);
				list.AddRange(chunk.ToList());
				SplitPackage(list);
			}
			catch (Exception)
			{
				if (_udp != null)
				{
					_udp.Close();
					_udp = null;
				}
				break;
			}
		}
	}



	private void SplitPackage(List<byte> cacheByte)
	{
		byte[] cached = cacheByte.ToArray();
		int consumed = 0;
		// Steps i by the length read at i. Example: 10 buffered bytes starting with length 8 give
		// one 4-byte body (2-byte actId plus 2), consumed becomes 8, and the last 2 bytes stay for
		// the next datagram.
		for (int i = 0; i < cached.Length; i = i + PACK_HEAD_LENTH + BitConverter.ToInt32(cached, i) - PACK_HEAD_LENTH)
		{
			byte[] head = new byte[PACK_HEAD_LENTH];
			if (i + PACK_HEAD_LENTH > cached.Length)
			{
				break;
			}
			Array.Copy(cached, i, head, 0, PACK_HEAD_LENTH);
			int packLength = BitConverter.ToInt32(head, 0);
			// A length under 6 cannot hold the prefix and an actId, so the whole buffer is
			// dropped.
			if (packLength < PACK_HEAD_LENTH + 2)
			{
				cacheByte.Clear();
				return;
			}
			if (cached.Length - i >= packLength)
			{
				int bodyLength = packLength - PACK_HEAD_LENTH;
				byte[] body = new byte[bodyLength];
				Array.Copy(cached, i + PACK_HEAD_LENTH, body, 0, bodyLength);
				ByteMessage byteMessage = new ByteMessage(body);
				byteMessage.actId = byteMessage.readShort();
				lock (RES_LOCK)
				{
					responseList.Add(byteMessage);
				}
				consumed += packLength;
				continue;
			}
			break;
		}
		if (consumed > 0)
		{
			cacheByte.RemoveRange(0, consumed);
		}
	}

	public void SendMessage(ByteMessage bm)
	{
		// With no socket, this call only reconnects and the message itself is not sent.
		if (_udp == null)
		{
			connectServer();
			return;
		}
		try
		{
			byte[] bytes = SocketUtil.int2bytes(bm.getLength());
			byte[] data = bm.getData();
			byte[] packet = new byte[bytes.Length + data.Length];
			Array.Copy(bytes, 0, packet, 0, bytes.Length);
			Array.Copy(data, 0, packet, bytes.Length, data.Length);
			int packetLength = bytes.Length + bm.getLength();
			IAsyncResult asyncResult = _udp.BeginSend(packet, packetLength, sendCallback, _udp);
			// On timeout the socket is dropped so the next call reconnects; exceptions are caught
			// here and not passed to the caller.
			if (!asyncResult.AsyncWaitHandle.WaitOne(5000, true))
			{
				_udp.Close();
				_udp = null;
			}
		}
		catch (Exception)
		{
		}
	}

	public void removeResponseList()
	{
		lock (RES_LOCK)
		{
			// Throws when the queue is empty; getResponse checks the count first.
			responseList.RemoveAt(0);
		}
	}

	public ByteMessage getResponse()
	{
		ByteMessage result = null;
		lock (RES_LOCK)
		{
			if (responseList != null && responseList.Count > 0)
			{
				result = responseList[0];
				responseList.RemoveAt(0);
			}
		}
		return result;
	}

	private void sendCallback(IAsyncResult asyncSend)
	{
	}

	public void Close()
	{
		if (_udp != null)
		{
			_udp.Close();
		}
		if (_receiveThread != null)
		{
			try
			{
				_receiveThread.Abort();
			}
			catch (ThreadAbortException)
			{
				Thread.ResetAbort();
			}
			catch (PlatformNotSupportedException)
			{
				// no Thread.Abort on this runtime: the receive thread ends with its closed socket
			}
		}
		_receiveThread = null;
		_udp = null;
	}
}
