/*
 * Serializable integer pair with component-wise addition. Inside the SolneDex namespace, this type
 * wins over UnityEngine's Vector2Int.
 */
using UnityEngine;

namespace SolneDex
{
    [System.Serializable]
    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2Int operator +(Vector2Int a, Vector2Int b)
        {
            return new Vector2Int(a.x + b.x, a.y + b.y);
        }
    }
}
