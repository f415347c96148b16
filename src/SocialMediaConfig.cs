/// <summary>
/// Compile-time constants for social sharing: message texts, image paths that begin with a slash
/// under the streaming assets folder, and link, link name, linked image and caption values. TWITTER
/// and TWEETSHEET constants serve the tweet, FB ones the post; as const values they are copied into
/// callers when compiled, so changing one means rebuilding them.
/// </summary>
public static class SocialMediaConfig {

	public const string TWITTER_MESSAGE = 			"I'm playing the escalation in First Strike, an action-packed nuclear strategy game from @firststrikegame! #firststrike";
	public const string TWITTER_STREAMING_ASSETS_IMAGE_PATH =	"/SocialMedia/twitter_shareimage.png";
	public const string TWEETSHEET_LINK =			"http://bit.ly/1strike";

	public const string FB_MESSAGE =				"First Strike Game - Play the escalation in an action-packed nuclear strategy game! http://bit.ly/1strike #firststrike";
	public const string FB_STREAMING_ASSETS_IMAGE_PATH = "/SocialMedia/fb_shareimage.png";
	public const string FB_LINK =						"http://studio.example/games/first-strike/";
	public const string FB_LINK_NAME =					"First Strike Game";
	public const string FB_LINKED_IMAGE_URL =			"http://studio.example/media/medialibrary/2014/01/fb_shareimage.png";
	public const string FB_LINKED_IMAGE_CAPTION = 		"";
}
