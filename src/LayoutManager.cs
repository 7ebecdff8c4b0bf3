/// <summary>
/// Two layout enums, each holding only the value None.
/// </summary>
public class LayoutManager {
	public enum LayoutVertical {
		None,
	}

	public enum LayoutHorizonal {
		None,
	}
}
