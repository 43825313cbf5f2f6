// Stand-in for UnityEngine.WWW (Unity is not present): a file:// address reads the file; an http(s) address reads the file at
// <webRoot>/host/path when a test or the host sets webRoot (a missing file fails as a 404 would); any other address fails at once
// with an error, as these machines have no outside network, so the code's own error or time-out path runs. A download finishes on
// the frame after the one it was made in.
using System;
using System.IO;
using System.Text;

namespace UnityEngine {
	public class WWW : IDisposable {
		// The folder that stands in for the web: null, every http(s) address fails.
		public static string webRoot;

		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		readonly int madeFrame = Time.frameCount;

		public bool isDone { get { return Time.frameCount > madeFrame; } }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

		public WWW(string url) {
			string path;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = "/" + url.Substring("file://".Length).TrimStart('/');
			else if (webRoot != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))) {
				path = Path.Combine(webRoot, url.Substring(url.IndexOf("://") + 3));
				if (!File.Exists(path)) {
					error = "404 Not Found";
					return;
				}
			}
			else {
				error = "Couldn't resolve host name (no network here)";
				return;
			}
			try { bytes = File.ReadAllBytes(path); }
			catch (Exception e) { error = e.Message; }
		}

		public void Dispose() { }
	}
}
