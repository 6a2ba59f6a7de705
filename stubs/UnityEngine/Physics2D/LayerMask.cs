// Stand-in for UnityEngine.LayerMask: a bit mask of layers, and the project's layer names.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Host-facing: the layer names of the project settings, index = layer.
        public static readonly string[] Names = new string[32];

        private int m_value;

        static LayerMask()
        {
            Names[0] = "Default";
            Names[5] = "UI";
        }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(Names, layerName);
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { m_value = value };
        }
    }
}
