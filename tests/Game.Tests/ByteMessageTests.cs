/*
 * Round-trips one field of each kind through ByteMessage and checks the raw bytes at fixed offsets
 * on the way.
 */
using System;
using Xunit;

// The frame rule every server reply rests on: little-endian fields, strings as int16 length + UTF-8.
public class ByteMessageTests
{
    [Fact]
    public void WritesLittleEndianFieldsAndReadsThemBack()
    {
        ByteMessage bm = new ByteMessage((short)1000);
        bm.writeByte(2);
        bm.writeInt(0x01020304);
        bm.writeLong(-2L);
        bm.writeFloat(1.5f);
        bm.writeString("兔子");

        byte[] data = bm.getData();
        // 1000 is 0x03E8, stored E8 03; the int follows low byte first; the long and the float
        // fill bytes 7 to 18, so the string's length 6 (two three-byte UTF-8 characters) lands at
        // 19, making 27 bytes in all.
        Assert.Equal(new byte[] { 0xE8, 0x03, 2, 4, 3, 2, 1 }, data[..7]);
        Assert.Equal(new byte[] { 6, 0 }, data[19..21]);
        Assert.Equal(21 + 6, data.Length);

        ByteMessage read = new ByteMessage(data);
        Assert.Equal(1000, read.readShort());
        Assert.Equal(2, read.readByte());
        Assert.Equal(0x01020304, read.readInt());
        Assert.Equal(-2L, read.readLong());
        Assert.Equal(1.5f, read.readFloat());
        Assert.Equal("兔子", read.readString());
        Assert.False(read.hasData);
    }
}
