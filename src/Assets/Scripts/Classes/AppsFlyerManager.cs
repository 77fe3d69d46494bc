/*
 * Configures the AppsFlyer SDK when this task starts. OnAwake only names the task. OnStart sets
 * the developer key and the app identifier, then starts launch tracking and requests conversion
 * data. The configuration calls come before the tracking and data requests, so the order inside
 * OnStart matters.
 */
namespace Evlelia
{
	public class AppsFlyerManager : Task 
	{
		private readonly string APPS_FLYER_KEY		= "YOUR_APPSFLYER_DEV_KEY";
		private readonly string APP_ID_IOS			= "YOUR_IOS_APP_ID";
		private readonly string APP_ID_ANDROID		= "com.example.app";
		
		public string appID
		{
			get { return(APP_ID_ANDROID); }
		}
        
		/**
		 * 初期化
		 */
		public override void OnAwake()
		{
			SetName("AppsFlyerManager");
		}

		//*---------------------------------------
		/**
		 * 開始
		 */
		public override void OnStart()
		{
			// Key and app ID go in before the tracking and conversion-data calls below, which run
			// against whatever configuration the SDK holds at that point.
			SetAppsFlyerKey(APPS_FLYER_KEY);
			SetAppID(appID);
			
			LaunchTrackApp();

			LoadConversionData();
		}
		
		//*---------------------------------------
		/**
		 * AppflyersdevKyeSetting
		 */
		private void SetAppsFlyerKey(string keyName)
		{
			AppsFlyer.setAppsFlyerKey(keyName);
		}
		//*---------------------------------------
		/**
		 * デバッグを有効にする
		 */
		private void EnableDebugMode()
		{
			AppsFlyer.setIsDebug(true);
		}
		//*---------------------------------------
		/**
		 * デバッグを無効にする
		 */
		private void DisableDebugMode()
		{
			AppsFlyer.setIsDebug(false);
		}
		
		//*---------------------------------------
		/**
		 * iTunesAPP-IDの設定
		 */
		private void SetAppID(string appID)
		{
			AppsFlyer.setAppID(appID);
		}

		//*---------------------------------------
		private void LaunchTrackApp()
		{
		}

		//*---------------------------------------
		/**
		 * コンバージョンデータの読み込み
		 */
		private void LoadConversionData()
		{
			// The receiving method names are passed as plain strings, so renaming a receiving
			// method means updating the matching string here as well.
			AppsFlyer.loadConversionData("StartUp", "didReceiveConversionData", "didReceiveConversionDataWithError");
		}

		//*---------------------------------------
		/**
		 * コンバージョンデータの格納完了通知
		 */
		public void didReceiveConversionData(string conversionData)
		{
		}

	}

}
