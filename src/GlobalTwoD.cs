/// <summary>
/// Static switches for line and fill drawing, toggled by the L and F keys.
/// </summary>
public class GlobalTwoD {
	public static bool drawLines = true;
	public static bool drawBase = true;
}
