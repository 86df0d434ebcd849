// Replacement of the outside MiniJSON file (MiniJSON.Json), written from its callers: the work is handed on to
// System.Text.Json. Deserialize gives List<object>, Dictionary<string, object>, long for whole numbers,
// double otherwise, string, bool and null; null for empty or broken text.
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj) => JsonSerializer.Serialize(obj);

        public static object Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try {
                using (var document = JsonDocument.Parse(json)) return Read(document.RootElement);
            }
            catch (JsonException) {
                return null;
            }
        }

        static object Read(JsonElement element)
        {
            switch (element.ValueKind) {
                case JsonValueKind.Array: return element.EnumerateArray().Select(Read).ToList();
                case JsonValueKind.Object: return element.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
                case JsonValueKind.String: return element.GetString();
                case JsonValueKind.Number: return element.TryGetInt64(out var whole) ? whole : (object) element.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
