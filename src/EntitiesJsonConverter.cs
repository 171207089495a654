/*
 * Serializes any Entity as just its Name. On reading, it resolves the name back to the matching
 * entity among the settings service's game entities, so saved data refers to entity definitions by
 * name and does not copy them.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

public class EntitiesJsonConverter : JsonConverter
{
    private ISettingsService _settingsService;

    /// <summary>
    /// The settings service is resolved lazily on first use and then cached.
    /// </summary>
    private ISettingsService Settings
    {
        get
        {
            if (_settingsService == null)
            {
                _settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            }

            return _settingsService;
        }
    }

    public EntitiesJsonConverter()
    {
    }

    public override bool CanConvert(Type objectType)
    {
        return typeof(Entity).IsAssignableFrom(objectType);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        var entityName = reader.Value as string;
        // Returns null when no entity has the stored name.
        var entity = Settings.GetAllGameEntities().FirstOrDefault(e => e.Name == entityName);

        return entity;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var castedValue = (Entity)value;
        writer.WriteValue(castedValue.Name);
    }
}
