/*
 * Provides one shared object for posting to Facebook and Twitter. It holds the Twitter keys and
 * some per-service state, and Shell.StartApp calls Init after the game model is built.
 */
using UnityEngine;

public sealed class SocialMedia
{
	#region SINGLETON PATTERN	
	/// <summary>
	/// Created when the class is first used; the private constructor keeps it the only instance.
	/// </summary>
	private static readonly SocialMedia instance = new SocialMedia ();

	private SocialMedia (){
    }
	
    public static SocialMedia Instance {
		get{ 
			return instance; 
		}
	}
	#endregion
		
	#region INIT
	public void Init(){
	}
	#endregion
		
	private const string TW_CONSUMER_KEY = "TWITTER_CONSUMER_KEY_PLACEHOLDER";
	private const string TW_CONSUMER_SECRET = "TWITTER_CONSUMER_SECRET_PLACEHOLDER";
	
	#region FACEBOOK
	public void PostToFacebook(){
	}
	#endregion

	private string _fb_userId;
	private bool _fb_canUserUseFacebookComposer;
	private bool _fb_hasPublishPermission;
	private bool _fb_hasPublishActions;
	private bool _tw_canUseTweetSheet;
	
	#region TWITTER
	public void PostToTwitter(){			
	}
		
	void TwitterAlertHandler(string button){
	}
	#endregion
	
	#region FB AND TW RESPONSE	
	void CompletionHandlerFB(string error, object result){ 		     
	}
	#endregion

	#region INIT FRAMEWORKS
	void InitFB(){
	}
	
	void InitTwitter(){
	}
	#endregion
}
