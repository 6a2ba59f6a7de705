namespace SolneDex.UI
{
    // InOut is a class, not a namespace: the popups write InOut.X under `using SolneDex.UI`, which imports types only.
    public static partial class InOut
    {
        public enum UIAnimationType
        {
            In,
            Out,
        }
    }
}
