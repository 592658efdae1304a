/// <summary>
/// Shared static folder/name path strings for a minimap and tip texts; any code can reassign them
/// at runtime.
/// </summary>
public class UIPath {
	public static string MiniPath="MiniMap/5001";
	/// <summary>
	/// 提示文本
	/// </summary>
	public static string TipText_1 = "Tip/TipText_1";
	public static string TipText_2 = "Tip/TipText_2";
	public static string TipText_3 = "Tip/TipText_3";
	public static string TipText_Login = "Tip/TipText_Login";
}
