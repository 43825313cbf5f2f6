// Stand-in for the Facebook SDK's MiniJSON, handing the work to System.Text.Json: objects come back as Dictionary<string, object>, arrays as List<object>, numbers as long or double.
using System.Linq;
using System.Text.Json;

namespace Facebook.MiniJSON {
	public static class Json {
		public static string Serialize(object obj) { return JsonSerializer.Serialize(obj); }

		public static object Deserialize(string json) {
			using (JsonDocument document = JsonDocument.Parse(json)) return Read(document.RootElement);
		}

		static object Read(JsonElement e) {
			long l;
			switch (e.ValueKind) {
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
