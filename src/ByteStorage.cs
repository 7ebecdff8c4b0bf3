using System.IO;

/// <summary>
/// Values stored one after another in bytes, and loaded back in the same order.
/// </summary>
public class ByteStorage
{
	MemoryStream stream;
	BinaryWriter writer;
	BinaryReader reader;

	public ByteStorage()
	{
		stream = new MemoryStream();
		writer = new BinaryWriter(stream);
	}

	public ByteStorage(byte[] bytes)
	{
		stream = new MemoryStream(bytes);
		reader = new BinaryReader(stream);
	}

	public byte[] ToArray()
	{
		return stream.ToArray();
	}

	public void Store(int value) { writer.Write(value); }
	public void Store(long value) { writer.Write(value); }
	public void Store(bool value) { writer.Write(value); }

	public int LoadInt() { return reader.ReadInt32(); }
	public long LoadLong() { return reader.ReadInt64(); }
	public bool LoadBool() { return reader.ReadBoolean(); }
}
