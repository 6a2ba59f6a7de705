namespace SolneDex.Bubble.Play
{
    /// <summary>The pooled prefabs PoolablePrefabDB finds by name; Invalid names none.</summary>
    public enum PrefabName
    {
        Invalid,
        AlphaPlane,
        AwardEffect,
        BubbleScore,
        BucketScore,
        DragonFly,
        Particle_Bubble_Burst,
        Particle_Bucket_Collection,
        PointForce,
        SpineMouse,
        SpineRabbit,
        SpineOwl,
        VisualEffect_Award,
        VisualEffect_Award10,
        VisualEffect_Lightning,
    }
}
