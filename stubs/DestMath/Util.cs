// Stand-in for Dest.Math.Util: the Fisher-Yates shuffle.
using System.Collections.Generic;

namespace Dest.Math
{
    public static class Util
    {
        public static void Shuffle<T>(IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Rand.Instance.NextInt(i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }
    }
}
