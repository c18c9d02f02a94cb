/*
 * Declares structs that lay out requests and replies for a native reader interface: command frames
 * with fixed 4096-byte buffers, I/O and version records, and parameters for ISO 14443A, ISO 14443B
 * and ISO 15693 tags. Sequential layout with Pack = 4 fixes every field offset. ByValArray places
 * each array inline at its SizeConst length, so each struct can be marshalled as one flat block.
 * Most parameter structs start with an HFREADER_OPRESULT, which puts the status fields at offset
 * 0. Nested structs such as ISO14443A_UID are placed inline under the same rules.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct HFREADER_DTUFRAME
{
    /// <summary>
    /// With Pack = 4 the one-byte cmd is followed by three padding bytes, so txLen sits at offset 4
    /// and the whole struct takes 8208 bytes.
    /// </summary>
    public byte cmd;
    public uint txLen;

    /// <summary>
    /// txFrame and rxFrame should be allocated with 4096 elements before the struct is marshalled,
    /// because the marshaller copies a fixed 4096-byte inline block for each.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
    public byte[] txFrame;

    public uint rxLen;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
    public byte[] rxFrame;

    public uint timeout;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct HFREADER_IO
{
    public HFREADER_OPRESULT result;
    public uint out1State;
    public uint out1Frequent;
    public uint out1Cycle;
    public uint out2State;
    public uint out2Frequent;
    public uint out2Cycle;
    public uint relayState;
    public uint relayFrequent;
    public uint relayCycle;
    public uint in1;
    public uint in2;
    public uint in3;
    public uint in4;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct HFREADER_OPRESULT
{
    /// <summary>
    /// Five uints make 20 bytes with no padding, so in every struct that embeds a result, the next
    /// field starts at offset 20.
    /// </summary>
    public uint srcAddr;
    public uint targetAddr;
    public uint flag;
    public uint errType;
    public uint t;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct HFREADER_VERSION
{
    public HFREADER_OPRESULT result;

    /// <summary>
    /// type, sv and hv are fixed 50-byte buffers of raw bytes that callers turn into text. With 150
    /// array bytes after the 20-byte result, Pack = 4 rounds the struct up to 172 bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
    public byte[] type;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
    public byte[] sv;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
    public byte[] hv;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO14443A_BLOCKPARAM
{
    public HFREADER_OPRESULT result;
    public ISO14443A_UID uid;
    public uint keyType;

    /// <summary>
    /// key is a fixed 6-byte buffer and block a fixed 208-byte buffer; both should be allocated at
    /// those lengths before marshalling.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
    public byte[] key;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 208)]
    public byte[] block;

    public uint addr;
    public uint num;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO14443A_DTU
{
    public HFREADER_OPRESULT result;
    public ISO14443A_UID uid;
    public uint txBit;
    public uint txLen;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
    public byte[] txFrame;

    public uint rxBit;
    public uint rxLen;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
    public byte[] rxFrame;

    public uint timeout;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO14443A_IMINFO
{
    /// <summary>
    /// Unlike most structs here, it holds signed ints and no HFREADER_OPRESULT, 36 bytes in all.
    /// </summary>
    public int opMode;
    public int blockIndex;
    public int uidLen;
    public int tempr;
    public int paTempr;
    public int noise;
    public int signal;
    public int sofLv;
    public int antIndex;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO14443A_IMPARAM
{
    public HFREADER_OPRESULT result;
    public ISO14443A_UID uid;
    public uint antNum;
    public uint antWorkTime;
    public uint opMode;
    public uint opTimeout;
    public uint blockAddr;
    public uint blockNum;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
    public byte[] block;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO14443A_UID
{
    /// <summary>
    /// Three uints and then 10 UID bytes make 22 bytes, which Pack = 4 rounds up to 24. Each
    /// element of ISO14443A_UIDPARAM.uid therefore occupies 24 bytes.
    /// </summary>
    public uint type;
    public uint len;
    public uint sak;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public byte[] uid;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO14443A_UIDPARAM
{
    public HFREADER_OPRESULT result;

    /// <summary>
    /// An inline array of 15 ISO14443A_UID structs, 360 bytes. Each element's own uid byte array
    /// also has to be allocated at 10 bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
    public ISO14443A_UID[] uid;

    public uint remainNum;
    public uint num;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO14443A_VALUEPARAM
{
    public HFREADER_OPRESULT result;
    public ISO14443A_UID uid;
    public uint keyType;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
    public byte[] key;

    public uint opCode;
    public uint blockAddr;
    public uint transAddr;
    /// <summary>
    /// value is signed, unlike the other numeric fields in this struct.
    /// </summary>
    public int value;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO14443B_DTU
{
    public HFREADER_OPRESULT result;
    public uint txLen;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
    public byte[] txFrame;

    public uint rxLen;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
    public byte[] rxFrame;

    public uint timeout;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO14443B_INFO
{
    public HFREADER_OPRESULT result;

    /// <summary>
    /// pupi, appField and protocol are each 4 inline bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] pupi;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] appField;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] protocol;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO15693_BLOCKPARAM
{
    public HFREADER_OPRESULT result;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
    public byte[] block;

    public uint addr;
    public uint num;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO15693_DTU
{
    public HFREADER_OPRESULT result;
    public uint txLen;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
    public byte[] txFrame;

    public uint rxLen;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
    public byte[] rxFrame;

    public uint timeout;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO15693_GATEUIDPARAM
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
    public byte[] uid;

    /// <summary>
    /// uid has room for 256 eight-byte ISO 15693 UIDs, the same count as the 256 rssi slots.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
    public uint[] rssi;

    public uint ant;
    public uint num;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO15693_IMOP
{
    public HFREADER_OPRESULT result;
    public uint antNum;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
    public byte[] antAddr;

    public uint mode;
    public uint tagNum;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
    public byte[] uid;

    public uint blockNum;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public byte[] blockAddr;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
    public byte[] opBlockResult;

    /// <summary>
    /// block is the largest inline buffer in these structs at 8192 bytes. With the one padding byte
    /// after antAddr, ISO15693_IMOP marshals to 10804 bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8192)]
    public byte[] block;

    public uint timeout;
    public uint tagQuite;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO15693_TAGPARAM
{
    public HFREADER_OPRESULT result;
    public uint infoFlag;
    public uint dsfid;
    public uint afi;
    public uint blockNum;
    public uint blockSize;
    public uint ic;
}

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct ISO15693_UIDPARAM
{
    public HFREADER_OPRESULT result;

    /// <summary>
    /// uid has room for 25 eight-byte ISO 15693 UIDs.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
    public byte[] uid;

    public uint remainNum;
    public uint num;
}
