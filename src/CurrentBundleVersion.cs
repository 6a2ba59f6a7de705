/// <summary>
/// Holds static application identifier and version strings, the version being writable.
/// </summary>
public class CurrentBundleVersion
{
    public static readonly string bundleIdentifier = "com.htntech.game.bubbleforest";
    public static string version = "1.0.4";
}
