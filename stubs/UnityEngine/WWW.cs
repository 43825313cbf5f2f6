// Stand-in for UnityEngine.WWW (Unity is not present): a file:// address reads the file; any other address fails at once with an error,
// as these machines have no outside network, so the code's own error or time-out path runs.
using System;
using System.IO;
using System.Text;

namespace UnityEngine {
	public class WWW : IDisposable {
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

		public WWW(string url) {
			if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				error = "Couldn't resolve host name (no network here)";
				return;
			}
			string path = "/" + url.Substring("file://".Length).TrimStart('/');
			try { bytes = File.ReadAllBytes(path); }
			catch (Exception e) { error = e.Message; }
		}

		public void Dispose() { }
	}
}
