/*
 * Holds app-wide constants and the stored database version. The single instance is built on first
 * access to Instance. Its constructor calls InitPlayerPrefsCommon, which clears all
 * PlayerPrefsCommon data and then loads or writes the version key.
 */
using CydaNix;

public sealed class Settings
{
    private const bool FORCE_PlayerPrefsCommon_CLEANING = true;
    public const bool USE_ICLOUD_SHORTCUTS = false;

    public const string FLURRY_API_KEY = "YOUR_FLURRY_API_KEY";
    public const string MAILCHIMP_API_KEY = "YOUR_MAILCHIMP_API_KEY";
    public const string MAILCHIMP_LIST_ID = "YOUR_MAILCHIMP_LIST_ID";
    public const string MAILCHIMP_GROUPINGS_NAME = "Localized Version";
    public const string MAILCHIMP_GROUP_NAME = "ChineseDroidAdNoIAP";

    const int DB_VERSION = 1;

    public const int ASK_FOR_REVIEW_LAUNCH_COUNT = 5;
    public const float ASK_FOR_REVIEW_HOURS_BETWEEN = 72.0f;
    public const string APP_STORE_ID = "YOUR_APP_STORE_ID";

    public const string PP_DB_VERSION_KEY = "DB_VERSION";

    int _dbVersion;

    private Settings()
    {
        UnityEngine.Debug.Log("Initializing Settings");

        InitPlayerPrefsCommon();
    }

    /// <summary>
    /// This static readonly field creates the single instance, so the constructor and its prefs
    /// setup run at most once.
    /// </summary>
    private static readonly Settings instance = new Settings();

    public static Settings Instance
    {
        get { return instance; }
    }

    public void InitPlayerPrefsCommon()
    {
        // This clearing runs on every start, before the version check below.
        PlayerPrefsCommon.DeleteAll();
        UnityEngine.Debug.LogWarning("FORCE_PlayerPrefsCommon_CLEANING Flag is set!!! Deleting all Prefs now...");

        if (PlayerPrefsCommon.HasKey(PP_DB_VERSION_KEY))
        {
            _dbVersion = PlayerPrefsCommon.GetInt(PP_DB_VERSION_KEY, 0);
 
        }
        else
        {
            _dbVersion = 0;
            // A missing key is written as 0 and saved so that later reads find it.
            PlayerPrefsCommon.SetInt(PP_DB_VERSION_KEY, _dbVersion);
            PlayerPrefsCommon.Save();
        }
    }

    #region DB_VERSION
    public int DbVersion
    {
        get { return _dbVersion; }
        set
        {
            // The setter writes and saves immediately, which keeps the cached value and the stored
            // value in step.
            _dbVersion = value;
            PlayerPrefsCommon.SetInt(PP_DB_VERSION_KEY, _dbVersion);
            PlayerPrefsCommon.Save();
        }
    }
    #endregion
}
