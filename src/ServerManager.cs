using UnityEngine;
using System;
using Models;

public class ServerManager : MonoBehaviour 
{
	#region FIELDS
	private const string SECRET = "SERVER_SECRET_PLACEHOLDER";
	private const string SERVER = "http://anapiurl.";
	private const string API_PLAYER = "player/";
	private const string API_HIGHSCORE = "highscore/";
	
	private const float SERVER_TIMEOUT = 40;
	private const string TEXT_ERROR_TITLE = "SERVER ERROR";
	private const string TEXT_ERROR_TEXT = "There seems to be a problem with your username. If it persists, please reregister.";
	private const string TEXT_ERROR_BTN_TRY_LATER = "Try Later";
	private const string TEXT_ERROR_BTN_TRY_REREGISTER = "Reregister";
	    
    private static ServerManager _instance;
    /// <summary>
    /// Midnight 1970 in UTC, from which unix timestamps count.
    /// </summary>
    private static readonly DateTime UnixEpoch= new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	#endregion
    #region EVENTS
	/// <summary>
    /// Occurs when the Update of userdata succeeded.
    /// </summary>
    public event System.EventHandler UserDataUpdated;
    /// <summary>
    /// Occurs when the update of userdata failed.
    /// </summary>
    public event System.EventHandler UserDataUpdateFailed;
    /// <summary>
    /// Occurs when the user gets created
    /// </summary>
    public event System.EventHandler UserCreated;
    /// <summary>
    /// Occurs when the user creation fails.
    /// </summary>
    public event System.EventHandler UserCreationFailed;
	#endregion
    #region UNITY FUNCTIONS
    void Awake(){
        // Only the first Awake sets Instance and persists. A later copy, from loading the scene
        // again, is destroyed.
        if(_instance == null){
            _instance = this;
        } else {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(this);
    }   
	#endregion
    #region GET/SET METHODS   
    public static ServerManager Instance{
        get { return _instance; }
    }
    #endregion
    #region SYSTEM FUNCTIONS  
    /// <summary>
    /// Gets the current unix timestamp.
    /// </summary>
    /// <returns>The current unix timestamp as double value!</returns>
    public static double GetCurrentUnixTimestampSeconds(){
        // When DateTime.UtcNow is one day past the epoch, this returns 86400.0.
        return (DateTime.UtcNow - UnixEpoch).TotalSeconds;
    }
    /// <summary>
    /// Gets the Datetime from unix timestamp seconds.
    /// </summary>
    /// <returns>The Datetime.</returns>
    /// <param name="seconds">The seconds.</param>
    public static DateTime DateTimeFromUnixTimestampSeconds(double seconds){
        // This is the inverse of GetCurrentUnixTimestampSeconds. For example, 86400 gives 2 Jan
        // 1970 00:00 UTC.
        return UnixEpoch.AddSeconds(seconds);
    }
	#endregion
    #region UI INTERACTION
    #endregion    
}
