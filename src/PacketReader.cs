/*
 * Reads a message back from the start of its bytes; callers must read the same types in the order
 * PacketWriter wrote them.
 */
using System.IO;
using UnityEngine;

public class PacketReader
{
    BinaryReader reader;

    public PacketReader(byte[] data)
    {
        reader = new BinaryReader(new MemoryStream(data));
    }

    public int ReadInt()
    {
        return reader.ReadInt32();
    }

    public bool ReadBool()
    {
        return reader.ReadBoolean();
    }

    public string ReadString()
    {
        return reader.ReadString();
    }

    public Vector3 ReadVector3()
    {
        // C# evaluates arguments left to right, so the three floats fill x, y and z in the order
        // they were written.
        return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
    }

    public Quaternion ReadQuaternion()
    {
        return new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
    }
}
