/*
 * Shared plumbing for web API calls: the JSON contracts, a request header, the generic WebApi
 * component base and a factory. The header reads device data from DeviceUtility and the user and
 * session ids from QCraftWebApiPreference, so it carries whatever session id the last OK response
 * stored there. WebApiFactory creates each WebApi subclass on its own GameObject, the subclass
 * implements Execute as a coroutine, and Dispose destroys that GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using LitJson;
using System;

namespace jp.co.lanvivia.physics.craft.webapi
{
	public interface IJSONDeSerializable {
		bool ParseFromJSON(Dictionary<string, object> json);
	}

	public interface IJSONSerializable {
		void ToJSON(Dictionary<string, object> target);
	}

	public class WebApiCommonHeader : IJSONSerializable {

		public WebApiCommonHeader() {
		}

		public virtual void ToJSON(Dictionary<string, object> target) {
			// Dictionary.Add throws ArgumentException if target already holds any of these keys.
			target.Add("os_name", OsName);
			target.Add("os_version", OsVersion);
			target.Add("app_version", AppVersion);
			target.Add("device_name", DeviceName);
			target.Add("platform_name", PlatformName);
			target.Add("locale", Locale);
			target.Add("user_id", UserId);
			target.Add("session_id", SessionId);
		}

		public string OsName {
			// ToString().ToLower() gives the lowercase text of whatever GetOSName returns.
			get { return jp.co.zenvelia.unityplugin.device.DeviceUtility.Instance.GetOSName().ToString().ToLower(); }
		}

		public string OsVersion {
			get { return jp.co.zenvelia.unityplugin.device.DeviceUtility.Instance.GetOSVersion(); }
		}

		public string DeviceName {
			get { return jp.co.zenvelia.unityplugin.device.DeviceUtility.Instance.GetDeviceName(); }
		}

		public string PlatformName {
			get { return "GooglePlayStore"; }
		}

		public string AppVersion {
			get { return jp.co.zenvelia.unityplugin.device.DeviceUtility.Instance.GetAppVersionName(); }
		}

		public string Locale {
			get { return jp.co.zenvelia.unityplugin.device.DeviceUtility.Instance.GetLocale(); }
		}

		public long? UserId {
			get { return QCraftWebApiPreference.UserIdAsInteger; }
		}

		public string SessionId {
			get { return QCraftWebApiPreference.SessionId; }
		}
	}

	public abstract partial class WebApi< TRequest, TResponse > : MonoBehaviour, IDisposable
		where TRequest : WebApiRequest, new()
		where TResponse : WebApiResponse, new() {
			const int HTTP_TIMEOUT = 60000;
			const int SESSION_ERROR_RETRY_LIMIT = 5;
			static int sessionIdRetryCount = 0;

			protected WebApiCommonHeader header = new WebApiCommonHeader();
			protected TRequest request = new TRequest();
			protected TResponse response = new TResponse();

			protected WebApi() {
			}


			protected virtual void Awake() {
			}

			protected virtual void Start() {
			}

			protected virtual void OnDestroy() {
			}

			protected virtual void Update() {
			}

			protected virtual IEnumerator Init() {
				yield break;
			}

			/// <summary>
			/// WebApi終了後、保存していない状態でアプリを終了し、次に起動するときに実行しなければならないことがあるか．
			/// この関数はアプリ起動前の早い段階で動作する
			/// </summary>
			public virtual bool HasResidualTask() {
				return false;
			}

			protected virtual bool LoadState(){
				return true;
			}

			protected virtual void SaveState() {
			}

			public abstract IEnumerator Execute(Action<TResponse > response);

			protected virtual IEnumerator ExecWebAPI() {
				// Runs ExecWebAPIImpl as a nested coroutine on this component, so the caller
				// resumes only after it ends; Unity stops it if the GameObject is destroyed.
				yield return StartCoroutine( ExecWebAPIImpl() );
			}

        // getWebApiUrlWithFqdn
        protected virtual string GetWebApiUrlWithFqdn() {
			// A set GAME_WEBAPI_URL variable overrides the built-in base URL; an empty but set
			// value is returned as is, because ?? replaces only null.
			return Environment.GetEnvironmentVariable("GAME_WEBAPI_URL") ?? "https://qc.example/qcsrv/";
        }

		protected virtual string GetWebApiUriWithRelative() {
			return string.Empty;
		}

		public void Dispose() {
			try {
				// Destroying the GameObject also removes this component; any exception is
				// swallowed, so Dispose never throws.
				Destroy(gameObject);
			} catch {
			}
		}

        public WebApiCommonHeader CommonHeader {
			get { return header; }
		}

		public TRequest Request {
			get { return request; }
			set { request = value; }
		}

		public TResponse Response {
			get { return response; }
			set { response = value; }
		}

	}

	public static class WebApiFactory {
		public static T CreateWebApi<T>() where T : Component {
			// The new GameObject is named after the component type, e.g. CreateWebApi<Foo>()
			// yields an object named Foo.
			GameObject go = new GameObject(typeof(T).Name);
			return go.AddComponent<T>();
		}
	}

}
