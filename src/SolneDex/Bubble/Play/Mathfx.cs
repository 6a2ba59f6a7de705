using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public static class Mathfx
    {
        /// <summary>v turned a quarter turn (clockwise for a positive sign, anticlockwise for a negative one) and scaled by |sign|.</summary>
        public static Vector2 Cross(float sign, ref Vector2 v)
        {
            return new Vector2(v.y, -v.x) * sign;
        }
    }
}
