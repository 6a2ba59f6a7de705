namespace SolneDex.UI
{
    public static class SceneInfo
    {
        /// <summary>
        /// The game's scenes; each name is the scene's name in the build.
        /// </summary>
        public enum Type
        {
            MainMenu,
            Level,
            GamePlay
        }
    }
}
