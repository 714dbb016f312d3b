// Stand-in for UnityEngine.LayerMask: a bit mask of layers, and the layer names of this project.
namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers, then the project's own from layer 8.
        static readonly string[] sNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "User", "SPC", "Monster",
        };

        public int value;

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < sNames.Length; i++)
            {
                if (sNames[i].Length > 0 && sNames[i] == layerName) return i;
            }
            return -1;
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.value = intVal; return m; }
    }
}
