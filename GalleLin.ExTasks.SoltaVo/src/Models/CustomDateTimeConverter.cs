using Newtonsoft.Json.Converters;

namespace GalleLin.ExTasks.SoltaVo.Models;

/// <summary>
/// Writes and reads the clip dates as "yyyy-MM-ddTHH:mm:ss", the format MgiHelper sends in its queries (Newtonsoft).
/// </summary>
public class CustomDateTimeConverterNewton : IsoDateTimeConverter
{
    public CustomDateTimeConverterNewton()
    {
        DateTimeFormat = CustomDateTimeConverterSystem.Format;
    }
}

/// <summary>
/// The same format for System.Text.Json.
/// </summary>
public class CustomDateTimeConverterSystem : System.Text.Json.Serialization.JsonConverter<DateTime>
{
    public const string Format = "yyyy-MM-ddTHH:mm:ss";

    public override DateTime Read(ref System.Text.Json.Utf8JsonReader reader, Type typeToConvert, System.Text.Json.JsonSerializerOptions options)
        => DateTime.Parse(reader.GetString()!, System.Globalization.CultureInfo.InvariantCulture);

    public override void Write(System.Text.Json.Utf8JsonWriter writer, DateTime value, System.Text.Json.JsonSerializerOptions options)
        => writer.WriteStringValue(value.ToString(Format, System.Globalization.CultureInfo.InvariantCulture));
}
