// Stand-in for Dest.Math.PoissonDiskSampler: Bridson's algorithm over a rectangle.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dest.Math
{
    public class PoissonDiskSampler
    {
        private const int k_attempts = 30;
        private readonly Rand m_rand;
        private readonly Vector2 m_min;
        private readonly Vector2 m_max;
        private readonly float m_radius;
        private readonly float m_spread;
        private float m_cell;
        private int m_cols;
        private int m_rows;
        private int[] m_grid;
        private List<Vector2> m_points;

        // Candidates are drawn at distances from radius to radius * (1 + spread) around an active point.
        public PoissonDiskSampler(Rand rand, Vector2 min, Vector2 max, float radius, float spread)
        {
            m_rand = rand;
            m_min = min;
            m_max = max;
            m_radius = radius;
            m_spread = spread;
        }

        public List<Vector2> Sample()
        {
            m_cell = m_radius / MathF.Sqrt(2f);
            m_cols = Mathf.Max(1, Mathf.CeilToInt((m_max.x - m_min.x) / m_cell));
            m_rows = Mathf.Max(1, Mathf.CeilToInt((m_max.y - m_min.y) / m_cell));
            m_grid = new int[m_cols * m_rows];
            Array.Fill(m_grid, -1);
            m_points = new List<Vector2>();
            var active = new List<int> { Add(new Vector2(m_rand.NextFloat(m_min.x, m_max.x), m_rand.NextFloat(m_min.y, m_max.y))) };
            while (active.Count > 0)
            {
                int slot = m_rand.NextInt(active.Count);
                var p = m_points[active[slot]];
                bool found = false;
                for (int k = 0; k < k_attempts && !found; k++)
                {
                    float angle = m_rand.NextFloat(0f, 2f * MathF.PI);
                    float dist = m_radius * (1f + m_spread * m_rand.NextFloat());
                    var q = p + new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * dist;
                    if (Fits(q))
                    {
                        active.Add(Add(q));
                        found = true;
                    }
                }
                if (!found)
                {
                    active[slot] = active[active.Count - 1];
                    active.RemoveAt(active.Count - 1);
                }
            }
            return m_points;
        }

        private int Cell(Vector2 p)
        {
            int x = Mathf.Clamp((int)((p.x - m_min.x) / m_cell), 0, m_cols - 1);
            int y = Mathf.Clamp((int)((p.y - m_min.y) / m_cell), 0, m_rows - 1);
            return y * m_cols + x;
        }

        private int Add(Vector2 p)
        {
            m_points.Add(p);
            m_grid[Cell(p)] = m_points.Count - 1;
            return m_points.Count - 1;
        }

        private bool Fits(Vector2 q)
        {
            if (q.x < m_min.x || q.y < m_min.y || q.x >= m_max.x || q.y >= m_max.y)
            {
                return false;
            }
            int c = Cell(q);
            int cx = c % m_cols;
            int cy = c / m_cols;
            for (int y = Mathf.Max(0, cy - 2); y <= Mathf.Min(m_rows - 1, cy + 2); y++)
            {
                for (int x = Mathf.Max(0, cx - 2); x <= Mathf.Min(m_cols - 1, cx + 2); x++)
                {
                    int i = m_grid[y * m_cols + x];
                    if (i >= 0 && (m_points[i] - q).sqrMagnitude < m_radius * m_radius)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
