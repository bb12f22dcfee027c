// Engine stand-in for UnityEngine.LayerMask.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers, then the game's own layer names numbered from 8.
        private static readonly string[] s_Names = BuildNames();

        private static string[] BuildNames()
        {
            string[] n = new string[32];
            n[0] = "Default";
            n[1] = "TransparentFX";
            n[2] = "Ignore Raycast";
            n[4] = "Water";
            n[5] = "UI";
            n[8] = "Guide3D";
            n[9] = "UI3D";
            n[10] = "DynamicCamGo";
            n[11] = "Ignore Collider";
            n[12] = "Player";
            n[13] = "NormalObs";
            n[14] = "Flares";
            n[15] = "Platform";
            n[16] = "SceneGo";
            n[17] = "GroundCamLeader";
            n[18] = "Guide";
            return n;
        }

        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        /// <summary>
        /// Names come from the fixed table above, not from the project's layer settings that Unity
        /// reads. A layer named only in those settings gives -1 here.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < s_Names.Length; i++)
            {
                if (s_Names[i] == layerName) return i;
            }
            return -1;
        }

    }
}
