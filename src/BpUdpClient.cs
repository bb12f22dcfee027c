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
		return _receiveThread.IsAlive;
	}

	public void connectServer()
	{
		_ipEndpoint = new IPEndPoint(IPAddress.Parse(GameManager.SERVER_PVP_IP), GameManager.SERVER_PVP_UDP_PORT);
		_udp = new UdpClient();
		_udp.Connect(_ipEndpoint);
		MainMenuCtrl.OnConnectSuccess = true;
		responseList = new List<ByteMessage>();
		_receiveThread = new Thread(ReceiveSocket);
		_receiveThread.IsBackground = true;
		_receiveThread.Start();
	}

	private void ReceiveSocket()
	{
		List<byte> list = new List<byte>();
		while (true)
		{
			try
			{
				byte[] array = _udp.Receive(ref _ipEndpoint);
				int num = array.Length;
				if (num <= 0)
				{
					_udp.Close();
					_udp = null;
					break;
				}
				byte[] array2 = new byte[num];
				Array.Copy(array, 0, array2, 0, num);
				list.AddRange(array2.ToList());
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
		byte[] array = cacheByte.ToArray();
		int num = 0;
		for (int i = 0; i < array.Length; i = i + PACK_HEAD_LENTH + BitConverter.ToInt32(array, i) - PACK_HEAD_LENTH)
		{
			byte[] array2 = new byte[PACK_HEAD_LENTH];
			if (i + PACK_HEAD_LENTH > array.Length)
			{
				break;
			}
			Array.Copy(array, i, array2, 0, PACK_HEAD_LENTH);
			int num2 = BitConverter.ToInt32(array2, 0);
			if (num2 < PACK_HEAD_LENTH + 2)
			{
				cacheByte.Clear();
				return;
			}
			if (array.Length - i >= num2)
			{
				int num3 = num2 - PACK_HEAD_LENTH;
				byte[] array3 = new byte[num3];
				int num4 = i + PACK_HEAD_LENTH;
				Array.Copy(array, num4, array3, 0, num3);
				ByteMessage byteMessage = new ByteMessage(array3);
				short num5 = byteMessage.actId = byteMessage.readShort();
				int num6 = num2;
				lock (RES_LOCK)
				{
					responseList.Add(byteMessage);
				}
				num += num6;
				continue;
			}
			break;
		}
		if (num > 0)
		{
			cacheByte.RemoveRange(0, num);
		}
	}

	public void SendMessage(ByteMessage bm)
	{
		if (_udp == null)
		{
			connectServer();
			return;
		}
		try
		{
			byte[] bytes = SocketUtil.int2bytes(bm.getLength());
			byte[] data = bm.getData();
			byte[] array = new byte[bytes.Length + data.Length];
			Array.Copy(bytes, 0, array, 0, bytes.Length);
			Array.Copy(data, 0, array, bytes.Length, data.Length);
			int bytes2 = bytes.Length + bm.getLength();
			IAsyncResult asyncResult = _udp.BeginSend(array, bytes2, sendCallback, _udp);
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
