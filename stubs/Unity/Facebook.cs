// Stand-in for the Facebook SDK: sign-in always succeeds as a local user, and what would be posted is only
// written to the log (Debug.Log) and kept in FB.posts.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { POST }

	public delegate void InitDelegate();
	public delegate void FacebookDelegate(FBResult result);

	public class FBResult
	{
		public string Text = "";
		public string Error;
	}

	public static class FB
	{
		public static bool IsInitialized, IsLoggedIn;
		// "METHOD query key=value ..." for every request that would have gone out
		public static readonly List<string> posts = new List<string>();

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void Login(string scope, FacebookDelegate callback)
		{
			FBResult result = new FBResult();
			if (!IsInitialized) result.Error = "FB.Init has not been called";
			else
			{
				IsLoggedIn = true;
				result.Text = "{\"is_logged_in\":true,\"user_id\":\"1000\"}";
				Debug.Log("Facebook: signed in (" + scope + ")");
			}
			if (callback != null) callback(result);
		}

		// e.g. API("/me/photos", HttpMethod.POST, cb, form) with form {"message": ..., "image": ...}
		public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
		{
			FBResult result = new FBResult();
			if (!IsLoggedIn) result.Error = "not signed in";
			else
			{
				string line = method + " " + query;
				if (formData != null) foreach (KeyValuePair<string, string> p in formData) line += " " + p.Key + "=" + p.Value;
				posts.Add(line);
				Debug.Log("Facebook: would send " + line);
				result.Text = "{\"id\":\"" + posts.Count + "\"}";
			}
			if (callback != null) callback(result);
		}
	}
}
