// Stand-in for UnityEngine.WWW and WWWForm: a real HTTP request (a form is POSTed url-encoded); when an
// origin is set (Runtime.origin or WWW_ORIGIN) the request goes there, path kept.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		internal readonly Task task;
		string body, err;

		public WWW(string url, WWWForm form)
		{
			string target = Redirect(url);
			task = Run(() => form == null ? client.GetAsync(target) : client.PostAsync(target, new FormUrlEncodedContent(form.fields)));
			Runtime.requests.Add(this);
		}

		/// <summary>
		/// Unity's WWW requests the URL as given; here Runtime.origin, else WWW_ORIGIN, replaces
		/// the scheme, host and port, and a URL that is not absolute is sent unchanged.
		/// </summary>
		static string Redirect(string url)
		{
			string origin = Runtime.origin ?? Environment.GetEnvironmentVariable("WWW_ORIGIN");
			Uri u;
			if (string.IsNullOrEmpty(origin) || !Uri.TryCreate(url, UriKind.Absolute, out u)) return url;
			return origin.TrimEnd('/') + u.PathAndQuery;
		}

		async Task Run(Func<Task<HttpResponseMessage>> send)
		{
			try
			{
				HttpResponseMessage r = await send().ConfigureAwait(false);
				body = await r.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e)
			{
				body = "";
				err = e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { Finish(); return err; } }
		public string text { get { Finish(); return body ?? ""; } }
		void Finish() { if (!task.IsCompleted) task.Wait(); }
	}
}
