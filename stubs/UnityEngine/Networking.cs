// Stand-in for Unity's WWW: real HTTP (GET, or POST with a body) through HttpClient, file:// URLs read from disk; yielding it waits until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly Task m_Task;
		byte[] m_Bytes = new byte[0];
		string m_Error;

		public WWW(string url) : this(url, null, null) { }


		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Task = Task.Run(() => Fetch(url, postData, headers));
		}

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					m_Bytes = File.ReadAllBytes(Uri.UnescapeDataString(url.Substring(7)));
					return;
				}
				if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					m_Error = "Unsupported URL: " + url;
					return;
				}
				using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
				{
					if (postData != null) request.Content = new ByteArrayContent(postData);
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
								request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
					using (HttpResponseMessage response = await s_Client.SendAsync(request))
					{
						m_Bytes = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_Error = e.GetBaseException().Message;
			}
		}

		// A yielded WWW is done on the next frame: that frame waits for the request, so runs repeat exactly
		// whatever the network's speed (frames are not paced in real time).
		public override bool keepWaiting { get { m_Task.Wait(); return false; } }

		/// <summary>null on success; the failure, or the HTTP status ("404 Not Found"), otherwise.</summary>
		public string error { get { m_Task.Wait(); return m_Error; } }

		public byte[] bytes { get { m_Task.Wait(); return m_Bytes; } }

		/// <summary>The bytes read as a bundle of the stand-in's form (see AssetBundle.cs).</summary>
		public AssetBundle assetBundle { get { return AssetBundle.FromBytes(bytes, ""); } }

		public AudioClip audioClip { get { m_Task.Wait(); return new AudioClip(); } }

		public void Dispose() { }
	}
}
