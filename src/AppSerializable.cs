/// <summary>
/// Data that is saved to and loaded from a ByteStorage.
/// </summary>
public interface AppSerializable
{
	void SaveData(ByteStorage bs);
	void LoadData(ByteStorage bs, bool isParamSet);
}
