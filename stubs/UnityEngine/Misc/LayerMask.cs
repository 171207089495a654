// Stand-in for UnityEngine.LayerMask (Unity engine): layer names of this project's fixed layer table.
namespace UnityEngine
{
    public partial struct LayerMask
    {
        // Unity's built-in layers plus the project's own ("PortaitShoot" is spelt as the game spells it).
        static readonly string[] LayerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "PortaitShoot", "", "", "", "", "", "", "",
            "", "", "", "", "", "", "", "",
            "", "", "", "", "", "", "", "",
        };

        // -1 for an unknown name, as Unity.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(LayerNames, layerName);
        }
    }
}
