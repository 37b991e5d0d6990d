using UnityEngine;


namespace jp.co.zenvelia.unityplugin.device
{
	public abstract class DeviceUtility
	{

		public enum OS
		{
			Android, iOS, Unknown
		}
		public enum Market
		{
			GooglePlay, AppleAppStore, AmazonAppStore, AmazonAppUnderground, Smartpass, Rakuten, SogoToku, Unknown
		}


		public static readonly string UNKNOWN_APP_VERSION = "Unknown App version";
		public static readonly string UNKNOWN_APP_INTERNALVERSION = "Unknown Internal version";
		public static readonly string UNKNOWN_OS_VERSION = "Unknown OS Version";
		public static readonly string UNKNOWN_DEVICE_NAME = "Unknown Device Name";

		private static DeviceUtility self;
		public static DeviceUtility Instance
		{
			get
			{
				if (self == null)
				{
#if !UNITY_EDITOR && UNITY_ANDROID
					self = new DeviceUtilityAndroid();
#else
					self = new DecviceUtilityUnityEditor();
#endif
				}

				return self;
			}
		}


		public abstract OS GetOSName ();
		public abstract string GetOSVersion ();
		public abstract string GetDeviceName ();
		public abstract string GetAppVersionName ();
		public abstract string GetAppInternalVersionName ();
		public abstract string GetLocale ();
        /**
         * returns the market the app was downloaded from
         * by default, it returns "GooglePlay"
         * @return
         */
        public virtual Market GetDLMarketName()
        {
            return Market.GooglePlay;
        }

		private class DecviceUtilityUnityEditor : DeviceUtility
		{
			public override OS GetOSName ()
			{
				return DeviceUtility.OS.Android;
			}

			public override string GetOSVersion ()
			{
				return DeviceUtility.UNKNOWN_OS_VERSION;
			}

			public override string GetDeviceName ()
			{
				return "Unity";
			}

			public override string GetAppVersionName ()
			{
				return DeviceUtility.UNKNOWN_APP_VERSION;
			}

			public override string GetAppInternalVersionName ()
			{
				return DeviceUtility.UNKNOWN_APP_INTERNALVERSION;
			}

			public override string GetLocale ()
			{
				return "ja_JP";
			}
		}
	}
}
