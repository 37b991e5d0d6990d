/*
 * Android implementation of DeviceUtility that answers each query by calling static methods of a
 * Java plugin class through AndroidJavaClass. It passes the current Unity activity for the two app
 * version queries. Every getter that calls Java catches any exception, logs it and returns a
 * fallback: one of the UNKNOWN_ constants or, for the locale, en_US. DeviceUtilityAmazon adds
 * nothing and inherits all of this.
 */
using System;
using UnityEngine;


namespace jp.co.zenvelia.unityplugin.device
{
    class DeviceUtilityAmazon : DeviceUtilityAndroid
    {
    }

	class DeviceUtilityAndroid : DeviceUtility
	{
		private readonly AndroidJavaClass androidPluginClass;
		private readonly AndroidJavaObject activity;


		public DeviceUtilityAndroid ()
		{
			// The activity is read once from UnityPlayer.currentActivity and kept. The using block
			// disposes only the temporary handle to the UnityPlayer class.
			androidPluginClass = new AndroidJavaClass ("jp.co.zenvelia.unityplugins.device.DeviceUtility");
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			{
				activity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			}
		}


		/// <summary>
		/// Returned without any Java call.
		/// </summary>
		public override DeviceUtility.OS GetOSName ()
		{
			return DeviceUtility.OS.Android;
		}

		public override string GetOSVersion ()
		{
			string r;

			try
			{
				r = androidPluginClass.CallStatic<string> ("getOSVersion");
			}
			catch (Exception e)
			{
				Debug.LogError ("cannot get OS version");
				Debug.LogError (e.StackTrace);
				r = DeviceUtility.UNKNOWN_OS_VERSION;
			}

			return r;
		}

		public override string GetDeviceName ()
		{
			string r;

			try
			{
				r = androidPluginClass.CallStatic<string> ("getDeviceModel");
			}
			catch (Exception e)
			{
				Debug.LogError ("cannot get device name");
				Debug.LogError (e.StackTrace);
				r = DeviceUtility.UNKNOWN_DEVICE_NAME;
			}

			return r;
		}

		public override string GetAppVersionName ()
		{
			string r;

			try
			{
				r = androidPluginClass.CallStatic<string> ("getAppVersionName", activity);
			}
			catch (Exception e)
			{
				Debug.LogError ("cannot get app version");
				Debug.LogError (e.StackTrace);
				r = DeviceUtility.UNKNOWN_APP_VERSION;
			}

			return r;
		}

		public override string GetAppInternalVersionName ()
		{
			int v;
			string ret;
			try
			{
				// The integer version code becomes a string, so 42 becomes "42". On failure the
				// UNKNOWN_APP_INTERNALVERSION text is returned instead, so the result cannot be
				// assumed to parse as a number.
				v = androidPluginClass.CallStatic<int> ("getAppVersionCode", activity);
				ret = v.ToString ();
			}
			catch (Exception e)
			{
				Debug.LogError ("cannot get app internal version");
				Debug.LogError (e.StackTrace);
				ret = DeviceUtility.UNKNOWN_APP_INTERNALVERSION;
			}
			return ret;
		}

		public override string GetLocale ()
		{
			string r;

			try
			{
				r = androidPluginClass.CallStatic<string> ("getLocale");
			}
			catch (Exception e)
			{
				Debug.LogError ("cannot get device's locale. return 'en_US'");
				Debug.LogError (e.StackTrace);
				r = "en_US";
			}

			return r;
		}
	}
}
