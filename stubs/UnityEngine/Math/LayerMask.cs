// Stand-in for UnityEngine's LayerMask (Unity engine): layer names to numbers, as the project's layer settings define them.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers (0-7) and the project's own layers from 8 on; the project's order is not known here.
        private static readonly string[] Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Invisible", "Enemy", "Player", "Pet", "Transport", "TreasureBox",
        };

        // The layer's number, or -1 for a name no layer has.
        public static int NameToLayer(string layerName)
        {
            return layerName == null ? -1 : Array.IndexOf(Names, layerName);
        }
    }
}
