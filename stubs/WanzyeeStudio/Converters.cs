// Stand-in for WanzyeeStudio.Json (the "Json.NET Converters" Unity plug-in): Json.NET converters that
// write Unity structs as plain objects of their fields, {"r":..,"g":..,"b":..,"a":..} or
// {"x":..,"y":..}, and read them back (a missing field reads as 0). Without them Json.NET would also
// write computed properties such as `normalized`, which loop.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace WanzyeeStudio.Json
{
    /// <summary>Writes the named float fields of a struct as one JSON object and reads them back.</summary>
    public abstract partial class FloatFieldsConverter<T> : JsonConverter<T>
    {
        private readonly string[] _names;

        protected FloatFieldsConverter(params string[] names)
        {
            _names = names;
        }

        protected abstract float[] GetFields(T value);

        protected abstract T Create(float[] fields);

        public override void WriteJson(JsonWriter writer, T value, JsonSerializer serializer)
        {
            float[] fields = GetFields(value);
            writer.WriteStartObject();
            for (int i = 0; i < _names.Length; i++)
            {
                writer.WritePropertyName(_names[i]);
                writer.WriteValue(fields[i]);
            }
            writer.WriteEndObject();
        }

        public override T ReadJson(JsonReader reader, Type objectType, T existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject json = JObject.Load(reader);
            var fields = new float[_names.Length];
            for (int i = 0; i < _names.Length; i++)
            {
                JToken field = json[_names[i]];
                fields[i] = field == null ? 0f : field.Value<float>();
            }

            return Create(fields);
        }
    }

    public partial class ColorConverter : FloatFieldsConverter<Color>
    {
        public ColorConverter()
            : base("r", "g", "b", "a")
        {
        }

        protected override float[] GetFields(Color value)
        {
            return new[] { value.r, value.g, value.b, value.a };
        }

        protected override Color Create(float[] fields)
        {
            return new Color(fields[0], fields[1], fields[2], fields[3]);
        }
    }

    public partial class Vector2Converter : FloatFieldsConverter<Vector2>
    {
        public Vector2Converter()
            : base("x", "y")
        {
        }

        protected override float[] GetFields(Vector2 value)
        {
            return new[] { value.x, value.y };
        }

        protected override Vector2 Create(float[] fields)
        {
            return new Vector2(fields[0], fields[1]);
        }
    }

    public partial class Vector3Converter : FloatFieldsConverter<Vector3>
    {
        public Vector3Converter()
            : base("x", "y", "z")
        {
        }

        protected override float[] GetFields(Vector3 value)
        {
            return new[] { value.x, value.y, value.z };
        }

        protected override Vector3 Create(float[] fields)
        {
            return new Vector3(fields[0], fields[1], fields[2]);
        }
    }

    public partial class QuaternionConverter : FloatFieldsConverter<Quaternion>
    {
        public QuaternionConverter()
            : base("x", "y", "z", "w")
        {
        }

        protected override float[] GetFields(Quaternion value)
        {
            return new[] { value.x, value.y, value.z, value.w };
        }

        protected override Quaternion Create(float[] fields)
        {
            return new Quaternion(fields[0], fields[1], fields[2], fields[3]);
        }
    }
}
