using UnityEngine;

namespace SolneDex.Bubble.Play.Event
{
    /// <summary>Gadgets to spawn (isSpawn) or remove.</summary>
    public struct OnSpawnGadageEvent
    {
        public bool isSpawn;
        public int count;
        public Vector3 fromWorldPos;
        public bool fromRandomPos;
    }
}
