// Stand-in for Unity's engine (UnityEngine): WWW and WWWForm as real HTTP requests, finished inside the constructor.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	public class WWW : IDisposable
	{
		/// <summary>
		/// The constructor blocks until the request finishes or five seconds pass, unlike Unity's
		/// WWW, which runs the request in the background while callers poll or yield.
		/// </summary>
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		Texture2D m_Texture;

		public string url { get; }
		public byte[] bytes { get; } = new byte[0];
		public string error { get; }
		public string text => Encoding.UTF8.GetString(bytes);
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = new Texture2D(0, 0);
					m_Texture.LoadImage(bytes);
				}
				return m_Texture;
			}
		}

		public WWW(string url) : this(url, (WWWForm)null) { }
		// GET, or POST with the form's fields
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				using HttpResponseMessage response = form == null
					? s_Client.GetAsync(url).GetAwaiter().GetResult()
					: s_Client.PostAsync(url, new FormUrlEncodedContent(form.m_Fields)).GetAwaiter().GetResult();
				bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.InnerException?.Message ?? e.Message;
			}
		}

		public void Dispose() { }
	}
}
