/*
 * Base request and response payloads for the web API. A request writes and reads nothing by
 * default. A response turns status_code into its last error code. Only when that code equals
 * QCraftWebApiErrorCode.OK does it copy session_id into QCraftWebApiPreference, the shared store
 * behind every response's SessionId.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using LitJson;
using jp.co.lanvivia.physics.craft.webapi;

/// <summary>
/// WebApiはMonoBehaviourを継承したObjectで実行する必要がある
/// </summary>

namespace jp.co.lanvivia.physics.craft.webapi
{
	public class WebApiRequest : IJSONDeSerializable, IJSONSerializable {
		
		public virtual void ToJSON(Dictionary<string, object> target) {
		}

		public virtual bool ParseFromJSON(Dictionary< string, object > json) {
			return true;
		}

		public WebApiRequest() {
		}
	}

	public class WebApiResponse : IJSONDeSerializable, IJSONSerializable {
		
		int lastErrorCode = QCraftWebApiErrorCode.OK;

		public WebApiResponse() {
		}

		public string SessionId {
			get { return QCraftWebApiPreference.SessionId; }
			set { QCraftWebApiPreference.SessionId = value; }
		}


		protected static int ParseJSONAsInt(Dictionary<string, object> json, string key) {
			// The boxed value must be a long: it is unboxed to long, then narrowed to int, which
			// wraps values outside the int range. A missing key throws KeyNotFoundException.
			return (int)(long)json[key];
		}

		public virtual bool ParseFromJSON(Dictionary<string, object> json) {
			int statusCode = ParseJSONAsInt(json, "status_code");
			SetLastErrorCode(statusCode);

			if (statusCode == QCraftWebApiErrorCode.OK) {
				SessionId = (string)json["session_id"];
			}

			// Returns true even for a non-OK status, so callers must check GetLastErrorCode to
			// detect a failure.
			return true;
		}

		public virtual void ToJSON(Dictionary<string, object> target) {
        }

		internal void SetLastErrorCode(int errorCode) {
			this.lastErrorCode = errorCode;
		}

		public virtual int GetLastErrorCode() {
			return lastErrorCode;
		}

		public string GetDebugMessage() {
			return "通信エラーが発生しました。(" + lastErrorCode + ")";
		}
	}
}
