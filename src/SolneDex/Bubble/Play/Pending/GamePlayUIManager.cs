// Until GamePlayUIManager.cs joins the build: where a rescued animal flies to (the target's icon).
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public sealed class GamePlayUIManager : MonoBehaviour
    {
        public Vector3 m_targetPosition { get; private set; }
    }
}
