using System.IO;
using UnityEngine;

/// <summary>
/// Builds a network message; a message starts with its int type. PacketReader reads it back in
/// the same order.
/// </summary>
public class PacketWriter
{
    MemoryStream stream = new MemoryStream();
    BinaryWriter writer;

    public PacketWriter()
    {
        writer = new BinaryWriter(stream);
    }

    public void AddInt(int value)
    {
        writer.Write(value);
    }

    public void AddBool(bool value)
    {
        writer.Write(value);
    }

    public void AddString(string value)
    {
        writer.Write(value);
    }

    public void AddVector3(Vector3 value)
    {
        writer.Write(value.x);
        writer.Write(value.y);
        writer.Write(value.z);
    }

    public void AddQuaternion(Quaternion value)
    {
        writer.Write(value.x);
        writer.Write(value.y);
        writer.Write(value.z);
        writer.Write(value.w);
    }

    public byte[] GetBytes()
    {
        writer.Flush();
        return stream.ToArray();
    }
}
