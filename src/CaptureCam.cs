/*
 * Shows the child share panel and, through Capture, writes a white screen-sized PNG into
 * GlobalConstant.SCREENSHOT_FOLDER. Awake makes the component the static instance and finds a
 * ShareView when none was assigned; OnDestroy clears the instance only if it still points here.
 * Capture clears isCaptureDone and starts a coroutine that waits for the frame's end. The
 * coroutine builds the file through BlankPng, WriteChunk, WriteBigEndian and Crc32, writes it and
 * sets the flag, which callers poll.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

/// <summary>
/// On the share window ("2D/Share_Win"): opens its share panel and captures the screen for ShareBP;
/// nothing is rendered here, so the capture is a blank screen-sized PNG.
/// </summary>
public class CaptureCam : MonoBehaviour
{
    private const string SCREENSHOT_FILE = "ScreenShot.png";

    private static CaptureCam _instance;

    public ShareView sharePanel;

    public bool isCaptureDone;

    public static CaptureCam getInstance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
        if (sharePanel == null)
        {
            // Passing true also searches inactive children, so a panel that starts hidden is still
            // found; with no ShareView below, sharePanel stays null.
            ShareView[] panels = GetComponentsInChildren<ShareView>(true);
            sharePanel = panels.Length > 0 ? panels[0] : null;
        }
    }

    void OnDestroy()
    {
        // A newer instance may already have replaced _instance in its own Awake; this check keeps
        // that reference when an older one is destroyed.
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void OpenRaceSharePanel(RaceType type, string title, string jest, string tagStr, int avid, int coreid, int cityId, int titleType, object[] valueArr)
    {
        gameObject.SetActive(true);
        sharePanel.gameObject.SetActive(true);
        sharePanel.InitPanel(type, title, jest, tagStr, avid, coreid, cityId, titleType, valueArr);
    }

    /// <summary>
    /// isCaptureDone turns true once the file is written, at the end of the frame.
    /// </summary>
    public void Capture()
    {
        isCaptureDone = false;
        StartCoroutine(IECapture());
    }

    IEnumerator IECapture()
    {
        yield return new WaitForEndOfFrame();
        if (!Directory.Exists(GlobalConstant.SCREENSHOT_FOLDER))
        {
            Directory.CreateDirectory(GlobalConstant.SCREENSHOT_FOLDER);
        }
        // The path is joined by plain concatenation, so SCREENSHOT_FOLDER has to end with a
        // separator; a file left by an earlier capture is overwritten.
        File.WriteAllBytes(GlobalConstant.SCREENSHOT_FOLDER + SCREENSHOT_FILE, BlankPng(Screen.width, Screen.height));
        isCaptureDone = true;
    }

    /// <summary>
    /// An 8-bit RGB PNG of the given size with every pixel white.
    /// </summary>
    private static byte[] BlankPng(int width, int height)
    {
        MemoryStream png = new MemoryStream();
        png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

        // Bytes 10 to 12 stay zero, meaning deflate compression, standard filtering and no
        // interlacing.
        byte[] header = new byte[13];
        WriteBigEndian(header, 0, width);
        WriteBigEndian(header, 4, height);
        header[8] = 8;  // bit depth
        header[9] = 2;  // colour type: RGB
        WriteChunk(png, "IHDR", header);

        MemoryStream pixels = new MemoryStream();
        // leaveOpen keeps pixels readable after the block; disposing the zlib stream flushes the
        // last deflate data and its checksum, which is why pixels.ToArray comes after the block
        // ends.
        using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
        {
            // Each scanline is a filter byte of 0 followed by three bytes per pixel; for example,
            // width 4 gives a 13-byte row of one 0 and then twelve 0xFF.
            byte[] row = new byte[1 + width * 3];
            for (int i = 1; i < row.Length; i++)
            {
                row[i] = 0xFF;
            }
            for (int y = 0; y < height; y++)
            {
                zlib.Write(row, 0, row.Length);
            }
        }
        WriteChunk(png, "IDAT", pixels.ToArray());
        WriteChunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    private static void WriteChunk(Stream stream, string type, byte[] data)
    {
        byte[] length = new byte[4];
        WriteBigEndian(length, 0, data.Length);
        stream.Write(length, 0, 4);
        byte[] typeAndData = new byte[4 + data.Length];
        Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
        Array.Copy(data, 0, typeAndData, 4, data.Length);
        stream.Write(typeAndData, 0, typeAndData.Length);
        byte[] crc = new byte[4];
        WriteBigEndian(crc, 0, (int)Crc32(typeAndData));
        stream.Write(crc, 0, 4);
    }

    private static void WriteBigEndian(byte[] buffer, int offset, int value)
    {
        buffer[offset] = (byte)(value >> 24);
        buffer[offset + 1] = (byte)(value >> 16);
        buffer[offset + 2] = (byte)(value >> 8);
        buffer[offset + 3] = (byte)value;
    }

    private static uint Crc32(byte[] data)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in data)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
            {
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
        }
        return ~crc;
    }
}
