// Stand-in for WanzyeeStudio.Json's default converter registration (the plug-in makes its converters
// Json.NET's defaults at start-up): the save holds Vector2, Vector3 and Quaternion values (layout,
// regulars' and customers' positions) that the game adds no converter for, so those structs name
// their converter here. Color is left to the ColorConverter the game adds itself.
using Newtonsoft.Json;
using WanzyeeStudio.Json;

namespace UnityEngine
{
    [JsonConverter(typeof(Vector2Converter))]
    public partial struct Vector2
    {
    }

    [JsonConverter(typeof(Vector3Converter))]
    public partial struct Vector3
    {
    }

    [JsonConverter(typeof(QuaternionConverter))]
    public partial struct Quaternion
    {
    }
}
