/*
 * Sends one web API call and reads its reply. The header and the request are written into one JSON
 * body {"header", "request"}, posted with WWW, and the reply is parsed into the response. The
 * noResponse field links the two methods: ExecWebAPIImpl sets it, and ExecWebApi reads it to pass
 * null in place of an unfilled response.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace jp.co.lanvivia.physics.craft.webapi
{
	public abstract partial class WebApi< TRequest, TResponse > {

		/// <summary>
		/// true when the last call got no reply, or a reply that could not be read.
		/// </summary>
		bool noResponse;

		/// <summary>
		/// 共通ヘッダーとリクエストをJSONで送り、返ってきたJSONをレスポンスに読み込む.
		/// </summary>
		protected IEnumerator ExecWebAPIImpl() {
			// The flag starts as true. Only a reply that deserializes to an object and that
			// ParseFromJSON accepts clears it, so network errors and exceptions leave it set.
			noResponse = true;
			Dictionary<string, object> body = new Dictionary<string, object>();
			Dictionary<string, object> headerJson = new Dictionary<string, object>();
			header.ToJSON(headerJson);
			Dictionary<string, object> requestJson = new Dictionary<string, object>();
			request.ToJSON(requestJson);
			body.Add("header", headerJson);
			body.Add("request", requestJson);

			Dictionary<string, string> httpHeaders = new Dictionary<string, string>();
			httpHeaders.Add("Content-Type", "application/json");
			string url = GetWebApiUrlWithFqdn().TrimEnd('/') + "/" + GetWebApiUriWithRelative().TrimStart('/');
			using (WWW www = new WWW(url, Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(body)), httpHeaders)) {
				yield return www;

				if (string.IsNullOrEmpty(www.error)) {
					try {
						Dictionary<string, object> json = MiniJSON.Json.Deserialize(Encoding.UTF8.GetString(www.bytes)) as Dictionary<string, object>;
						noResponse = json == null || !response.ParseFromJSON(json);
					} catch (Exception e) {
						Debug.LogWarning(url + " : " + e.Message);
					}
				} else {
					Debug.LogWarning(url + " : " + www.error);
				}
			}
		}

		/// <summary>
		/// Execute を実行し、レスポンスが無いときは null をコールバックに渡す.
		/// </summary>
		public IEnumerator ExecWebApi(Action<TResponse> callback) {
			// Reads noResponse at the moment Execute calls back.
			yield return StartCoroutine(Execute(_response => callback(noResponse ? null : _response)));
		}
	}
}
