/*
 * An empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;
using SolneDex.Bubble.Play;
using Dest.Math;


namespace SolneDex.Bubble.Play
{
    public class BubbleHangController : MonoBehaviour
    {

    }
}
