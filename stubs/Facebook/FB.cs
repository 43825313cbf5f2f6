// Stand-in for the Facebook SDK: no one is logged in and no Graph request is answered until a test's own call answers it (AnswerLogin, AnswerAPI).
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity {
	public delegate void FacebookDelegate<T>(T result);
	public enum HttpMethod { GET }

	public interface ILoginResult { AccessToken AccessToken { get; } }
	public interface IGraphResult { IDictionary<string, object> ResultDictionary { get; } Texture2D Texture { get; } }

	public class LoginResult : ILoginResult {
		public const string UserIdKey = "user_id", ExpirationTimestampKey = "expiration_timestamp", PermissionsKey = "permissions", AccessTokenKey = "access_token";
		public AccessToken AccessToken { get; private set; }
		public LoginResult(AccessToken token) { AccessToken = token; }
	}

	class GraphResult : IGraphResult {
		public IDictionary<string, object> ResultDictionary { get; set; }
		public Texture2D Texture { get; set; }
	}

	public static class Utilities {
		public static long TotalSeconds(this DateTime dateTime) { return (long)(dateTime - new DateTime(1970, 1, 1)).TotalSeconds; }
	}

	public static class FB {
		static IEnumerable<string> loginPermissions;
		static FacebookDelegate<ILoginResult> loginCallback;
		static readonly List<KeyValuePair<string, FacebookDelegate<IGraphResult>>> requests = new List<KeyValuePair<string, FacebookDelegate<IGraphResult>>>();

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			loginPermissions = permissions;
			loginCallback = callback;
		}

		// Logging out also drops the login and the requests still waiting for an answer.
		public static void LogOut() {
			AccessToken.CurrentAccessToken = null;
			loginCallback = null;
			requests.Clear();
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback) {
			requests.Add(new KeyValuePair<string, FacebookDelegate<IGraphResult>>(query, callback));
		}

		// The user taps through the waiting login as userId; a null userId cancels it.
		public static void AnswerLogin(string userId) {
			FacebookDelegate<ILoginResult> callback = loginCallback;
			if (callback == null) return;
			loginCallback = null;
			if (userId != null) AccessToken.CurrentAccessToken = new AccessToken("token-" + userId, userId, DateTime.UtcNow.AddDays(60), loginPermissions);
			callback(new LoginResult(AccessToken.CurrentAccessToken));
		}

		// The Graph answers every waiting request for query with a JSON object and/or a picture.
		public static void AnswerAPI(string query, string json, Texture2D texture) {
			foreach (KeyValuePair<string, FacebookDelegate<IGraphResult>> request in requests.FindAll(r => r.Key == query)) {
				requests.Remove(request);
				request.Value(new GraphResult { ResultDictionary = json == null ? null : (IDictionary<string, object>)Json.Deserialize(json), Texture = texture });
			}
		}
	}
}
