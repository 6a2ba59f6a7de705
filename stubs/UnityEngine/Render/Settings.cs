// Stand-in for UnityEngine's SystemInfo, QualitySettings and the device enums: the values of a desktop player.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static bool supportsAccelerometer { get; set; }
    }

    public static class QualitySettings
    {
        private static readonly string[] s_names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int s_level = s_names.Length - 1;

        public static string[] names { get { return (string[])s_names.Clone(); } }

        public static int GetQualityLevel()
        {
            return s_level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            if (index >= 0 && index < s_names.Length)
            {
                s_level = index;
            }
        }
    }

    /// <summary>
    /// Only some members of Unity's enums are declared here, with Unity's numbers, so casting any
    /// other value gives an unnamed member.
    /// </summary>
    public enum ScreenOrientation
    {
        Portrait = 1,
        AutoRotation = 5
    }

    public enum RuntimePlatform
    {
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        English = 10,
        ChineseSimplified = 40
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork = 2
    }
}
