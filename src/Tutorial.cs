/*
 * A singleton that tracks which of the 19 tutorials are still active and stores each flag through
 * PlayerPrefsCommon. Tutorial ids are 1-based, while the arrays are 0-based. ShowTutorial shows
 * the first id of a list, and the alert's button callback deactivates it and either shows the rest
 * or hides the alert and ends the tutorial pause. ShowTutorialDelayed checks the whole list first,
 * pauses and plays an intro animation before calling ShowTutorial.
 */
using System;
using System.Collections;
using CydaNix;

public struct TutorialScreen
{
    public int id { get; set; }

    public int screen { get; set; }
}

public sealed class Tutorial
{
    // config
    public const int NUM_TUTORIALS = 19;
    private const bool FORCE_TUTORIAL_CLEANING = false;

    private string[] _tutorialKeys;
    private int[] tutorialActive;

    private bool showSecondScreen = false;

    private Menuswitcher menuswitcher;

    Tutorial()
    {
        InitPlayerPrefsCommon();
    }

    /// <summary>
    /// Created once when the type initializes. The constructor is private, so this is the only
    /// instance, and it loads the flags.
    /// </summary>
    private static readonly Tutorial instance = new Tutorial();

    public static Tutorial Instance
    {
        get { return instance; }
    }
    
    public void InitPlayerPrefsCommon()
    {
        _tutorialKeys = new string[NUM_TUTORIALS];
        tutorialActive = new int[NUM_TUTORIALS];

        for (int i = 0; i < NUM_TUTORIALS; i++)
        {
            _tutorialKeys[i] = "TUTORIAL_" + i + "_KEY";

            // A missing key reads as 1, which means active; 0 means the tutorial was dismissed.
            tutorialActive[i] = PlayerPrefsCommon.GetInt(_tutorialKeys[i], 1);
        }
        
    }

    public void ReactivateAllTutorials()
    {
        // reset
        for (int i = 0; i < NUM_TUTORIALS; i++)
        {
            _tutorialKeys[i] = "TUTORIAL_" + i + "_KEY";

            // Deleted keys read back as 1 when they are next loaded.
            PlayerPrefsCommon.DeleteKey(_tutorialKeys[i]);
            tutorialActive[i] = 1;
        }
    }

    public IEnumerator ShowTutorialDelayed(int[] tuts, bool starter)
    {
        int i = 0;
        while (i < tuts.Length)
        {
            // If any listed id is already dismissed, the whole sequence is skipped. Ids must be 1
            // to 19, since tuts[i]-1 indexes the arrays.
            if (tutorialActive[tuts[i] - 1] == 0)
                yield break;
            i++;
        }

        menuswitcher = Shell.Instance.Menuswitcher;

        if (menuswitcher != null)
        {
            menuswitcher.Do_TutorialPause();
        }
        else
        {
            UnityEngine.Debug.Log("no menuswitcher found in tutorial");
        }

        UnityEngine.Animation AlertAnim = UnityEngine.GameObject.Find("AlertAnimation").GetComponent<UnityEngine.Animation>();
        if(AlertAnim != null)
        {
            AlertAnim.Play("tutorialanimationintro");
            // The speed is twice real time whatever the time scale, e.g. timeScale 0.5 gives speed
            // 4.
            AlertAnim.GetComponent<UnityEngine.Animation>()["tutorialanimationintro"].speed = 1.0f/UnityEngine.Time.timeScale*2.0f;
        }

        while (AlertAnim.isPlaying)
        {
            yield return new UnityEngine.WaitForEndOfFrame();
        }

        if (AlertAnim != null)
        {
            AlertAnim.Play("tutorialanimationintronothing");
        }

        // Passes starter false because the pause was already requested above.
        ShowTutorial(tuts, false);
    }

    public void ShowTutorial(int[] tuts, bool starter)
    {
        if (tuts.Length > 0)
        {
            int tutId = tuts[0];
            // Only the first id is checked here. If it is inactive, nothing is shown and the
            // remaining ids are dropped.
            if (tutorialActive[tutId - 1] == 1)
            {
                if (starter == true)
                {
                    menuswitcher = Shell.Instance.Menuswitcher;

                    if (menuswitcher != null)
                    {
                        menuswitcher.Do_TutorialPause();
                    }
                    else
                    {
                        UnityEngine.Debug.Log("no menuswitcher found in tutorial");
                    }
                }

                // The id is padded to two digits, so id 3 loads "Tutorial03".
                string textureName = string.Format("Tutorial{0, 2:00}", tutId);
                UnityEngine.Texture2D t2d = UnityEngine.Resources.Load(textureName) as UnityEngine.Texture2D;
                Action<string> onBtnClickAction;

                if (tuts.Length == 1)
                {
                    // The last screen of a list closes the alert and resumes. It reads the
                    // menuswitcher field at click time, which holds whatever a call last stored
                    // there.
                    onBtnClickAction = (str) =>
                    {
                        DeactivateTutorial(tutId);
                        HideTutorial();

                        // resume to game
                        if (menuswitcher != null)
                        {
                            menuswitcher.Do_EndTutorialPause();
                        }
                        else
                        {
                            UnityEngine.Debug.Log("no menuswitcher found in tutorial");
                        }
                    };
                }
                else
                {
                    // Copies every id but the first, e.g. {4,7,9} shows 4 and a click moves on to
                    // {7,9}.
                    int[] followups = new int[tuts.Length - 1];
                    for (int j = 1; j < tuts.Length; j++)
                    {
                        followups[j - 1] = tuts[j];
                    }

                    onBtnClickAction = (str) =>
                    {
                        DeactivateTutorial(tutId);
                        // next tutorial please
                        ShowTutorial(followups, false);

                    };

                }
                // The localization keys use the zero-based index, so id 4 reads "15_Title_3" and
                // "15_Tutorial_3".
                Shell.Instance.ShowAlertView(
                    Localization.LocalizationManager.getLocalizedString("15_Title_" + (tutId - 1), "---"),
                    Localization.LocalizationManager.getLocalizedString("15_Tutorial_" + (tutId - 1), "---"), t2d, onBtnClickAction);
            }
        }
    }

    public void HideTutorial()
    {
        Shell.Instance.HideAlertView();
    }

    private void DeactivateTutorial(int tutId)
    {
        // The 0 is written to storage at once, so the dismissal persists across sessions.
        tutorialActive[tutId - 1] = 0;
        PlayerPrefsCommon.SetInt(_tutorialKeys[tutId - 1], tutorialActive[tutId - 1]);
    }

    public string[] TutorialKeys
    {
        get
        {
            return _tutorialKeys;
        }
    }

}
