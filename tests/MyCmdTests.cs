/*
 * Checks MyCmd's frame handling. Frames built by set_cmd are found in a noisy buffer and verified
 * by their checksum, driver fields are parsed from them, and numbers are converted to and from
 * big-endian bytes. Each test starts from frame, which builds into a fresh 64-byte buffer at
 * offset 0.
 */
using Config;
using Xunit;

public class MyCmdTests
{
    private readonly MyCmd iCmd = new MyCmd(false);

    private byte[] frame(byte cmd1, byte cmd2, params byte[] data)
    {
        byte[] buf = new byte[64];
        byte off, len;
        iCmd.set_cmd(cmd1, cmd2, (byte)data.Length, data, buf, out off, out len, 0);
        Assert.Equal(data.Length + 8, len);
        return buf;
    }

    [Fact]
    public void FrameBuiltPassesCheckAndIsFound()
    {
        byte[] f = frame(0xa7, 0x01, 0x01);
        // The checksum 0xaa is the low byte of a7+01+01+01, the sum of the bytes from the first
        // command byte through the data; 0x0d 0x0a close the frame.
        Assert.Equal(new byte[] { 0x3a, 0xa7, 0x01, 0x01, 0x01, 0xaa, 0x0d, 0x0a }, System.Linq.Enumerable.Take(f, 8));
        byte[] buf = new byte[40];
        buf[0] = 0x3a; buf[1] = 0x55; // stray head before the frame
        int end = iCmd.writeCmd(buf, 5, f, 9);
        Assert.Equal(13, end);
        int off = 0;
        // findCmd skips the stray 3a 55 and the zeros that follow, returns the frame length 8 and
        // leaves off at the frame's start, 5.
        Assert.Equal(8, iCmd.findCmd(buf, ref off, end));
        Assert.Equal(5, off);
        off += 8;
        // Past the last frame it returns 0 and moves off to end.
        Assert.Equal(0, iCmd.findCmd(buf, ref off, end));
        Assert.Equal(end, off);
    }

    [Fact]
    public void BadChecksumAndShortFrameAreRefused()
    {
        byte[] f = frame(0xa0, 0x09, 1, 2, 3);
        Assert.True(iCmd.checkFrame(f, 0, 10));
        // Length 9 cuts off the closing 0x0a, so the frame is refused.
        Assert.False(iCmd.checkFrame(f, 0, 9));
        // Byte 7 is the checksum here: head, two command bytes, length, then three data bytes.
        f[7]++;
        Assert.False(iCmd.checkFrame(f, 0, 10));
    }

    [Fact]
    public void DriverReplyAnswersItsRequest()
    {
        byte[] f = frame(0xa3, 0x01, 0x43, 0x28, 0x12, 0x34);
        int r = iCmd.command(f, 0, 1);
        Assert.True(iCmd.cmpCmd(r, 0xa2, 1));
        Assert.Equal(0x28, iCmd.getDrvVer(f, 0, 11));
        Assert.Equal(0x1234u, iCmd.getDrvXh(f, 0, 11));
    }

    [Fact]
    public void ValuesAreBigEndian()
    {
        byte[] b = new byte[8];
        Assert.Equal(8, iCmd.val2buf(b, 0, 8, 0x0102030405060708UL));
        Assert.Equal(1, b[0]);
        ulong v;
        // Six bytes are read most significant first.
        Assert.Equal(6, iCmd.buf2val(b, 0, 6, out v));
        Assert.Equal(0x010203040506UL, v);
    }
}
