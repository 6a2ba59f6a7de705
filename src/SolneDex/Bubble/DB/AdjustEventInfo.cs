namespace SolneDex.Bubble.DB
{
    /// <summary>
    /// The attribution (Adjust) event tokens the game sends on Android.
    /// </summary>
    public class AdjustEventInfo
    {
        public static readonly AdjustEventInfo Instance = new AdjustEventInfo();

        public string m_android_Event_Pass_Guid_Level = "pass_guide_level";
        public string m_android_Event_Pass_10_Level_Guid = "pass_level_10";
        public string m_android_Event_Pass_30_Level_Guid = "pass_level_30";
        public string m_android_Event_Passed_Hard_Level = "pass_hard_level";
    }
}
