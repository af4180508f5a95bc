// Stand-in for the MiniJSON parser that Facebook's SDK ships, handing on to System.Text.Json.
using System;
using System.Linq;
using System.Text.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            try
            {
                using JsonDocument document = JsonDocument.Parse(json);
                return Convert(document.RootElement);
            }
            catch (Exception)
            {
                return null;
            }
        }

        static object Convert(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    return element.EnumerateObject().ToDictionary(property => property.Name, property => Convert(property.Value));
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.Number:
                    return element.TryGetInt64(out long number) ? (object)number : element.GetDouble();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
