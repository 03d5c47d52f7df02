/*
 * Base class for binary messages. Subclasses override Encode and Decode, and GetByteArray and
 * FromByteArray run them over in-memory streams. The array helpers write a length and then each
 * item, all in network byte order, so both ends agree whatever the host order.
 */
using System.IO;
using System.Net;

public class NetworkBlobb
{
    public NetworkBlobb()
    {
    }

    public virtual void Decode(BinaryReader reader)
    {
    }

    public virtual void Encode(BinaryWriter writer)
    {
    }

    public byte[] GetByteArray()
    {
        byte[] buffer = null;
        using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
        {
            this.Encode(writer);
            buffer = ((MemoryStream)writer.BaseStream).ToArray();
        }
        return buffer;
    }

    /// <summary>
    /// Only null input returns false; exceptions thrown by Decode reach the caller.
    /// </summary>
    public bool FromByteArray(byte[] data)
    {
        if (data == null)
        {
            return false;
        }
        using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
        {
            this.Decode(reader);
        }
        return true;
    }

    protected int[] ReadArray(BinaryReader reader)
    {
        int length = this.FromNetworkOrder(reader.ReadInt32());
        if (length < 0)
        {
            throw new InvalidDataException("Negative array length.");
        }
        Stream stream = reader.BaseStream;
        // On seekable streams the length is checked against the bytes left before allocating, so
        // 10 items need 40 bytes. Non-seekable streams fail later in ReadInt32 instead.
        if (stream.CanSeek && length > (stream.Length - stream.Position) / sizeof(int))
        {
            throw new EndOfStreamException("Array length exceeds remaining data.");
        }
        int[] values = new int[length];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = this.FromNetworkOrder(reader.ReadInt32());
        }
        return values;
    }

    protected void WriteArray(BinaryWriter writer, int[] array)
    {
        writer.Write(this.ToNetworkOrder(array.Length));
        for (int i = 0; i < array.Length; i++)
        {
            writer.Write(this.ToNetworkOrder(array[i]));
        }
    }

    /// <summary>
    /// On little-endian hosts this swaps the bytes, so BinaryWriter's little-endian output ends up
    /// big-endian in the buffer.
    /// </summary>
    protected int ToNetworkOrder(int value)
    {
        return IPAddress.HostToNetworkOrder(value);
    }

    protected long ToNetworkOrder(long value)
    {
        return IPAddress.HostToNetworkOrder(value);
    }

    protected int FromNetworkOrder(int value)
    {
        return IPAddress.NetworkToHostOrder(value);
    }

    protected long FromNetworkOrder(long value)
    {
        return IPAddress.NetworkToHostOrder(value);
    }
}
