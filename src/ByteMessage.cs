/*
 * A growable byte buffer used both to build outgoing messages and to read incoming ones. Every
 * write appends and returns the new length. Every read takes bytes at offset, advances it and
 * calls reset(false), which rewinds offset to 0 and clears hasData once the end is reached. Both
 * receive paths call readShort first to take the 2-byte actId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class ByteMessage
{
	private List<byte> data;

	private int offset;

	/// <summary>
	/// Turns false only when a read reaches the end; neither reset(true) nor clear sets it back.
	/// </summary>
	public bool hasData = true;

	public short actId { get; set; }

	public ByteMessage()
	{
		data = new List<byte>();
		offset = 0;
	}

	public ByteMessage(byte[] arr)
	{
		data = arr.ToList();
		offset = 0;
	}

	/// <summary>
	/// Writes actId as the first two bytes, so getLength includes them.
	/// </summary>
	public ByteMessage(short actId)
	{
		data = new List<byte>();
		offset = 0;
		writeShort(actId);
		this.actId = actId;
	}

	public void PrintByte()
	{
	}

	public int getLength()
	{
		return data.Count;
	}

	public int writeByte(byte b)
	{
		data.Add(b);
		return data.Count;
	}

	public int writeByte(int b)
	{
		data.Add((byte)b);
		return data.Count;
	}

	public int writeBool(bool b)
	{
		// GetBytes(bool) yields a single byte, 1 for true and 0 for false.
		byte[] bytes = BitConverter.GetBytes(b);
		data.Add(bytes[0]);
		return data.Count;
	}

	public int writeShort(short num)
	{
		byte[] bytes = SocketUtil.short2bytes(num);
		data.Add(bytes[0]);
		data.Add(bytes[1]);
		return data.Count;
	}

	public int writeArrLength(int length)
	{
		return writeShort((short)length);
	}

	public int writeInt(int num)
	{
		byte[] bytes = SocketUtil.int2bytes(num);
		data.Add(bytes[0]);
		data.Add(bytes[1]);
		data.Add(bytes[2]);
		data.Add(bytes[3]);
		return data.Count;
	}

	public int writeLong(long num)
	{
		// BitConverter uses machine byte order, as readLong does.
		byte[] bytes = BitConverter.GetBytes(num);
		data.Add(bytes[0]);
		data.Add(bytes[1]);
		data.Add(bytes[2]);
		data.Add(bytes[3]);
		data.Add(bytes[4]);
		data.Add(bytes[5]);
		data.Add(bytes[6]);
		data.Add(bytes[7]);
		return data.Count;
	}

	public int writeFloat(float num)
	{
		byte[] bytes = BitConverter.GetBytes(num);
		data.Add(bytes[0]);
		data.Add(bytes[1]);
		data.Add(bytes[2]);
		data.Add(bytes[3]);
		return data.Count;
	}

	public int writeString(string s)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(s);
		// The prefix is the UTF-8 byte count, not the character count: "héllo" writes 6, then 6
		// bytes. The cast keeps 16 bits, so counts above 32767 come out negative; writeBigString
		// uses a 4-byte prefix.
		writeShort((short)bytes.Length);
		int i = 0;
		int length = bytes.Length;
		for (; i < length; i++)
		{
			data.Add(bytes[i]);
		}
		return data.Count;
	}

	public int writeBigString(string s)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(s);
		writeInt(bytes.Length);
		int i = 0;
		int length = bytes.Length;
		for (; i < length; i++)
		{
			data.Add(bytes[i]);
		}
		return data.Count;
	}

	public int writeData(byte[] byteData)
	{
		data.AddRange(byteData);
		return data.Count;
	}

	public byte readByte()
	{
		byte result = data[offset++];
		reset(false);
		return result;
	}

	public bool readBool()
	{
		byte[] value = new byte[1]
		{
			data[offset++]
		};
		reset(false);
		return BitConverter.ToBoolean(value, 0);
	}

	public short readShort()
	{
		byte[] bytes = new byte[2];
		for (int i = 0; i < 2; i++)
		{
			bytes[i] = data[offset++];
		}
		// Example: after readShort on a 2-byte message, offset is back at 0 and hasData is false,
		// so a further read starts again at byte 0.
		reset(false);
		return BitConverter.ToInt16(bytes, 0);
	}

	public short readArrLength()
	{
		return readShort();
	}

	public long readLong()
	{
		byte[] bytes = new byte[8];
		for (int i = 0; i < 8; i++)
		{
			bytes[i] = data[offset++];
		}
		reset(false);
		return BitConverter.ToInt64(bytes, 0);
	}

	public int readInt()
	{
		byte[] bytes = new byte[4];
		for (int i = 0; i < 4; i++)
		{
			bytes[i] = data[offset++];
		}
		reset(false);
		return BitConverter.ToInt32(bytes, 0);
	}

	public float readFloat()
	{
		byte[] bytes = new byte[4];
		for (int i = 0; i < 4; i++)
		{
			bytes[i] = data[offset++];
		}
		reset(false);
		return BitConverter.ToSingle(bytes, 0);
	}

	public string readString()
	{
		// Reads the 2-byte length prefix written by writeString, then that many UTF-8 bytes.
		short length = readShort();
		byte[] bytes = new byte[length];
		for (int i = 0; i < length; i++)
		{
			bytes[i] = data[offset++];
		}
		reset(false);
		return Encoding.UTF8.GetString(bytes);
	}

	public byte[] getData()
	{
		// Returns a copy, so later writes do not change an array already handed out.
		return data.ToArray();
	}

	public void reset(bool isForce)
	{
		if (isForce)
		{
			offset = 0;
		}
		else if (offset >= data.Count)
		{
			offset = 0;
			hasData = false;
		}
	}

	public void clear()
	{
		data.Clear();
		offset = 0;
	}
}
