using FirstStrike.UI.Overlays;
using UnityEngine;

// The overlays and services: newsletter signup, achievements, recording, tutorial pictures, and the
// menu buttons that open them (in Unity a tk2d button's message target; here its click event).
public static partial class Scene {
	// Returns the recording manager's root, activated with the other roots.
	static GameObject BuildOverlays(Objects o) {
		Transform ui = o.Menus.transform;
		for (int i = 1; i <= Tutorial.NUM_TUTORIALS; i++) {
			Driver.Register(string.Format("Tutorial{0:00}", i), new Texture2D(4, 4));
		}

		// Newsletter signup: the form group with its three field buttons, and the response group.
		MailChimpSignupOverlay mc = Go("MailChimpSignupOverlay", ui).AddComponent<MailChimpSignupOverlay>();
		mc.transform.localPosition = new Vector3(100, 0, 0);
		Transform form = (mc.signupGroup = Go("Signup", mc.transform)).transform;
		mc.buttonOk = Button(form, "Do_SignupOk_", null);
		mc.buttonCancel = Button(form, "Do_SignupCancel_", null);
		mc.buttonFirstName = Button(form, "Do_FirstNamePress_", null);
		mc.buttonLastName = Button(form, "Do_LastNamePress_", null);
		mc.buttonEMail = Button(form, "Do_EMailPress_", null);
		Sliced(mc.buttonEMail.transform, "Background");
		mc.signupFirstName = Text(mc.buttonFirstName.transform, "TM_firstname");
		mc.signupLastName = Text(mc.buttonLastName.transform, "TM_lastname");
		mc.signupEMail = Text(mc.buttonEMail.transform, "TM_email");
		mc.responseGroup = Go("Response", mc.transform);
		mc.responseMessage = Text(mc.responseGroup.transform, "Message");
		mc.buttonCloseInResponse = Button(mc.responseGroup.transform, "Do_ResponseClose_", null);

		// Achievements: goals in four folders (goal numbers 0-9, 10-17, 18-39, 40-51), each an icon
		// with its text and star; scrolled by a drag.
		AchievementsOverlay ach = Go("AchievementsOverlay", ui).AddComponent<AchievementsOverlay>();
		ach.transform.localPosition = new Vector3(100, 0, 0);
		ach.gameObject.AddComponent<DragRecognizer>().enabled = false;
		ach.buttonOk = Button(ach.transform, "Do_AchievementsOk_", null).gameObject;
		ach.achieveTotal = Text(ach.transform, "Total");
		Transform goals = Go("Goals", ach.transform).transform;
		string[] folders = { "SP_Goals_Parent", "SP_Opt_Parent", "SP_Ply_Parent", "SP_HC_Parent" };
		int[] counts = { 10, 8, 22, 12 };
		for (int f = 0, n = 0; f < folders.Length; f++) {
			Transform folder = Go(folders[f], goals).transform;
			for (int i = 0; i < counts[f]; i++, n++) {
				tk2dSprite goal = Sprite(folder, "SP_Goal" + n);
				Text(goal.transform, "text");
				Sprite(goal.transform, "starsymbol");
			}
		}

		// Recording: the option text and circle, and the share buttons.
		EveryplayManager rec = Go("EveryplayManager", null).AddComponent<EveryplayManager>();
		rec.optionText = Text(ui, "TM_ReplayOption");
		rec.optionRecCircle = Sprite(ui, "ReplayCircle").gameObject;
		rec.shareButtons = new[] { Button(ui, "Do_ShareReplay_", null).gameObject };

		// The menu buttons that open the overlays and work the options.
		Button(ui, "Do_Newsletter_", null).OnClick += mc.Show;
		Button(ui, "Do_Achievements_", null).OnClick += ach.Show;
		Button(ui, "Do_ToggleReplay_", null).OnClick += rec.ToggleRecording;
		rec.shareButtons[0].GetComponent<tk2dUIItem>().OnClick += rec.RecordingShare;
		Button(ui, "Do_ResetTutorials_", null).OnClick += Tutorial.Instance.ReactivateAllTutorials;
		return rec.gameObject;
	}
}
