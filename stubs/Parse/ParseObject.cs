// Stand-in for the Parse cloud database: what is saved stays in memory for the run (ClearStore empties it), and a query reads it back; every call completes at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse {
	public class ParseObject {
		static readonly Dictionary<string, ParseObject> store = new Dictionary<string, ParseObject>();
		static int lastId;
		// Each value is kept as its JSON, as the service stores it, so a saved object is a snapshot.
		readonly Dictionary<string, string> fields = new Dictionary<string, string>();

		public string ClassName { get; private set; }
		public string ObjectId { get; private set; }

		public ParseObject(string className) { ClassName = className; }

		public object this[string key] { set { fields[key] = JsonSerializer.Serialize(value); } }
		public T Get<T>(string key) { return JsonSerializer.Deserialize<T>(fields[key]); }
		internal string Json(string key) { string json; return fields.TryGetValue(key, out json) ? json : null; }

		public Task SaveAsync() {
			// Ids here count up from 1 in the order of saving and last only for the run, unlike
			// Parse, whose server gives each object a random alphanumeric id.
			if (ObjectId == null) ObjectId = (++lastId).ToString();
			store[ObjectId] = Copy();
			return Task.CompletedTask;
		}

		ParseObject Copy() {
			ParseObject copy = new ParseObject(ClassName) { ObjectId = ObjectId };
			foreach (KeyValuePair<string, string> field in fields) copy.fields[field.Key] = field.Value;
			return copy;
		}

		internal static IEnumerable<ParseObject> Saved(string className) { return store.Values.Where(o => o.ClassName == className).Select(o => o.Copy()).ToList(); }

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className, all => all); }

		public static void ClearStore() { store.Clear(); }
	}

	public class ParseQuery<T> where T : ParseObject {
		readonly string className;
		readonly Func<IEnumerable<ParseObject>, IEnumerable<ParseObject>> filter;

		internal ParseQuery(string className, Func<IEnumerable<ParseObject>, IEnumerable<ParseObject>> filter) { this.className = className; this.filter = filter; }

		ParseQuery<T> Then(Func<IEnumerable<ParseObject>, IEnumerable<ParseObject>> next) { return new ParseQuery<T>(className, all => next(filter(all))); }

		public ParseQuery<T> WhereEqualTo(string key, object value) {
			string json = JsonSerializer.Serialize(value);
			return Then(all => all.Where(o => o.Json(key) == json));
		}
		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values) {
			List<string> jsons = values.Select(v => JsonSerializer.Serialize(v)).ToList();
			return Then(all => all.Where(o => jsons.Contains(o.Json(key))));
		}
		public ParseQuery<T> OrderByDescending(string key) { return Then(all => all.OrderByDescending(o => o.Get<double>(key))); }
		public ParseQuery<T> Limit(int count) { return Then(all => all.Take(count)); }

		/// <summary>
		/// No cap applies unless Limit is called, unlike Parse, which returns at most 100 results
		/// by default.
		/// </summary>
		public Task<IEnumerable<T>> FindAsync() { return Task.FromResult<IEnumerable<T>>(filter(ParseObject.Saved(className)).Cast<T>().ToList()); }
	}
}
