/*
 * Low-byte-first conversions between short or int values and byte arrays, used for the length
 * prefix of outgoing socket frames.
 */
using System.Net.Sockets;
using ICSharpCode.SharpZipLib.GZip;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// 字节工具类，包括转换
/// </summary>
public class SocketUtil
{

    /// <summary>
    /// 把字Short型转为字节数组
    /// </summary>
    public static byte[] short2bytes(short num)
    {
        byte[] b = new byte[2];
        // Example: 0x1234 gives {0x34, 0x12}.
        b[1] = (byte)((num >> 8) & 0xff);
        b[0] = (byte)(num & 0xff);
        return b;
    }

    /// <summary>
    /// 字节数组转换成 short
    /// </summary>
    public static short bytes2short(byte[] b)
    {
        // Inverse of short2bytes; {0xFF, 0xFF} gives -1 through the short cast.
        short num = (short)(((b[1]) << 8) | (b[0] & 0xff));
        return num;
    }

    public static byte[] int2bytes(int num)
    {
        var arr = new byte[4];
        // Example: 0x01020304 gives {04, 03, 02, 01}; the shifts are arithmetic, so negative
        // values keep their sign bits.
        arr[0] = (byte)(num);
        arr[1] = (byte)(num >> 8);
        arr[2] = (byte)(num >> 16);
        arr[3] = (byte)(num >> 24);
        return arr;
    }

}
