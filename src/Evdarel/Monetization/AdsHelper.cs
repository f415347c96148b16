using UnityEngine;
using System;
using UnityEngine.Advertisements;

namespace Evdarel.Monetization
{
	public class AdsHelper : MonoBehaviour
	{
		public class AdFinishedEventArgs : EventArgs
		{
			public ShowResult Result{ get; set; }
		}

		public event EventHandler <AdFinishedEventArgs> AdFinishedEvent;

		private static AdsHelper _instance;
		[SerializeField]
		private string androidGameId=string.Empty;
		[SerializeField]
		private string iosGameId=string.Empty;
		[SerializeField]
		private bool enableTestMode=true;
		private const float MIN_AD_PAUSE_TIME=90;
		public float nextAdTime;
		public bool AdsEnabled=true;

		void Start()
		{
			_instance = this;// NOT A SINGLETON! Don't want to break stuff
			string gameId = null;
			nextAdTime=Time.realtimeSinceStartup;
		#if UNITY_ANDROID
			gameId = androidGameId;
		#elif UNITY_IOS
			gameId = iosGameId;
		#elif UNITY_EDITOR
			gameId = androidGameId; //testing in editor
		#endif 
			if (Advertisement.isSupported)
			{
				Advertisement.Initialize(gameId, enableTestMode);
			}
		}

		public static AdsHelper Instance
		{
			get
			{
				return _instance;
			}
		}

		public void ShowRewardedAd(tk2dTextMesh tm=null)
		{
			if (Advertisement.IsReady("rewardedVideo"))
			{
				var options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show("rewardedVideo", options);
			}
			else
			{
				HandleShowResult(ShowResult.Failed);
			}
		}

		public bool CanShowAd
		{
			get	{ return Advertisement.IsReady("rewardedVideo") && Time.realtimeSinceStartup>nextAdTime;		}
		}

		private void HandleShowResult(ShowResult result)
		{
			Debug.LogWarning(result);
			if (result.Equals(ShowResult.Finished))
			{
				nextAdTime = Time.realtimeSinceStartup+MIN_AD_PAUSE_TIME;
			}
			if (AdFinishedEvent!=null)
			{
				var e = new AdFinishedEventArgs();
				e.Result = result;
				AdFinishedEvent.Invoke(this, e);
			}
		}
	}
}
