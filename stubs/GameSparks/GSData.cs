// Stand-in for GameSparks.Core.GSData and GSRequestData (GameSparks client SDK): a JSON object as a
// dictionary (objects are IDictionary<string, object>, arrays IList<object>, numbers long or double),
// read with typed getters that answer null when the key is missing or holds another kind of value.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
    public partial class GSData
    {
        protected readonly IDictionary<string, object> _data;

        public GSData()
            : this(new Dictionary<string, object>())
        {
        }

        public GSData(IDictionary<string, object> data)
        {
            _data = data;
        }

        public IDictionary<string, object> BaseData
        {
            get { return _data; }
        }

        public string JSON
        {
            get { return JsonConvert.SerializeObject(_data); }
        }

        public bool ContainsKey(string name)
        {
            return _data.ContainsKey(name);
        }

        public string GetString(string name)
        {
            return Get(name) as string;
        }

        public int? GetInt(string name)
        {
            object value = Get(name);
            return IsNumber(value) ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : (int?)null;
        }

        public long? GetLong(string name)
        {
            object value = Get(name);
            return IsNumber(value) ? Convert.ToInt64(value, CultureInfo.InvariantCulture) : (long?)null;
        }

        public float? GetFloat(string name)
        {
            object value = Get(name);
            return IsNumber(value) ? Convert.ToSingle(value, CultureInfo.InvariantCulture) : (float?)null;
        }

        public bool? GetBoolean(string name)
        {
            object value = Get(name);
            return value is bool ? (bool)value : (bool?)null;
        }

        public GSData GetGSData(string name)
        {
            object value = Get(name);
            if (value is GSData)
            {
                return (GSData)value;
            }

            var dictionary = value as IDictionary<string, object>;
            return dictionary == null ? null : new GSData(dictionary);
        }

        public List<GSData> GetGSDataList(string name)
        {
            var list = Get(name) as IList<object>;
            if (list == null)
            {
                return null;
            }

            return list.Select(item => item is GSData ? (GSData)item : new GSData((IDictionary<string, object>)item)).ToList();
        }

        public List<string> GetStringList(string name)
        {
            var list = Get(name) as IList<object>;
            return list == null ? null : list.Select(item => item as string).ToList();
        }

        public override string ToString()
        {
            return JSON;
        }

        private object Get(string name)
        {
            object value;
            return _data.TryGetValue(name, out value) ? value : null;
        }

        private static bool IsNumber(object value)
        {
            return value is long || value is int || value is double || value is float || value is decimal;
        }

        // Reads a JSON object text into nested dictionaries and lists, as the SDK's parser does.
        // Date-like strings stay strings.
        internal static GSData Parse(string json)
        {
            var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return new GSData((IDictionary<string, object>)ToPlain(JToken.ReadFrom(reader)));
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in ((JObject)token).Properties())
                    {
                        dictionary[property.Name] = ToPlain(property.Value);
                    }
                    return dictionary;
                case JTokenType.Array:
                    return token.Select(ToPlain).ToList();
                case JTokenType.Null:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }

    // Stand-in for GameSparks.Core.GSRequestData: a GSData built up by the client with fluent adds.
    public partial class GSRequestData : GSData
    {
        public GSRequestData()
        {
        }

        public GSRequestData(IDictionary<string, object> data)
            : base(data)
        {
        }

        public GSRequestData AddString(string name, string value)
        {
            _data[name] = value;
            return this;
        }

        public GSRequestData AddNumber(string name, long value)
        {
            _data[name] = value;
            return this;
        }

        public GSRequestData AddBoolean(string name, bool value)
        {
            _data[name] = value;
            return this;
        }

        public GSRequestData AddObject(string name, GSData value)
        {
            _data[name] = value == null ? null : value.BaseData;
            return this;
        }
    }
}
