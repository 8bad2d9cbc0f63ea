/*
 * Static helpers that send game analytics to Firebase using fixed event and parameter names. Level
 * numbers are turned into zero-padded names so they sort as text. The class measures time spent in
 * a level through the shared timeLog dictionary. LogLevelStart stamps the start time, and
 * LogLevelComplete or LogLevelFail for the same level reads that stamp, reports the elapsed
 * seconds and clears it. Calling complete or fail without a matching start reports a play time of
 * -1.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

public class FirebaseLogger
{
    /// <summary>
    /// Event names passed as the first argument to FirebaseAnalytics.LogEvent.
    /// </summary>
    public static string EVENT_USER_BUY_IAP = "buy_iap_event";
    public static string EVENT_BUTTON_CLICK = "button_click_event";
    public static string EVENT_COIN_CHANGE = "coin_change_event";
    public static string EVENT_UPGRADE_ACTION = "upgrade_event";
    public static string EVENT_SHOW_VIDEO = "video_show_event";
    public static string EVENT_COMPLETE_VIDEO = "video_complete_event";
    public static string EVENT_CANCEL_VIDEO = "video_cancel_event";
    public static string EVENT_LEVEL_START = "level_start_event";
    public static string EVENT_LEVEL_COMPLETE = "level_complete_event";
    public static string EVENT_LEVEL_FAIL = "level_fail_event";
    public static string EVENT_LEVEL_GAME_MODE = "level_game_mode_event";
    public static string EVENT_SHOW_FULLSCREEN_ADS = "fullscreen_show_event";
    public static string LEVEL_PREFIX = "level_";
    /// <summary>
    /// Maps a formatted level name to Time.realtimeSinceStartup at its start. An entry lives from
    /// LogLevelStart until the next complete or fail for that level reads it.
    /// </summary>
    private static Dictionary<string, float> timeLog = new Dictionary<string, float>();
    
    /// <summary>
    /// Parameter keys attached to the events above.
    /// </summary>
    public static string PARAM_IAP_PACK_NAME = "iap_pack_name_param";
    public static string PARAM_IAP_PACK_VALUE = "iap_pack_value_param";
    public static string PARAM_SCREEN_NAME = "screen_name_param";
    public static string PARAM_LEVEL_PLAY_TIME = "level_play_time_param";
    public static string PARAM_LEVEL_FAIL_POSITION = "level_fail_position_param";
    public static string PARAM_ADS_TYPE = "ads_type_param";
    public static string PARAM_VIDEO_TYPE = "video_type_param";
    public static string PARAM_VIEW_VIDEO_REASON = "view_video_for_reason_param";
    public static string PARAM_BUTTON_NAME = "button_name_param";
    public static string PARAM_COIN_NAME = "coin_name_param";
    public static string PARAM_COIN_CHANGE_AMOUNT = "coin_change_amount_param";
    public static string PARAM_COIN_TOTAL_AFTER_CHANGE = "coin_total_after_change_param";
    public static string PARAM_COIN_CHANGE_TYPE = "coin_change_type_param";
    public static string PARAM_PLAYER_ID = "player_id_param";
    public static string PARAM_UPGRADE_NAME = "upgrade_name_param";
    public static string PARAM_UPGRADE_VALUE = "upgrade_value_param";

    /// <summary>
    /// Coin change type values. LogCoinChange sends whatever string it receives under
    /// PARAM_COIN_CHANGE_TYPE.
    /// </summary>
    public static string COIN_CHANGE_TYPE_VIEW_VIDEO = "view_video_type";
    public static string COIN_CHANGE_TYPE_BUY_IAP = "buy_iap_type";
    public static string COIN_CHANGE_TYPE_FIRST_TIME = "first_time_type";
    public static string COIN_CHANGE_TYPE_ACHIEVEMENT = "achievement_type";
    public static string COIN_CHANGE_TYPE_DAILY_LOGIN = "daily_login_type";

    public static void LogLevelStart(int level, int game_mode = 0)
    {
        var formattedLevel = FormatLevelName(level);
        var start = Time.realtimeSinceStartup;
        // Remove before Add replaces an earlier start for the same level, such as a restart.
        // Dictionary.Add alone would throw on the duplicate key.
        timeLog.Remove(formattedLevel);
        timeLog.Add(formattedLevel, start);

        // The game mode parameter reuses the EVENT_LEVEL_GAME_MODE string as its key.
        FirebaseAnalytics.LogEvent(EVENT_LEVEL_START,
                                   new Parameter(FirebaseAnalytics.ParameterLevel, formattedLevel),
                                   new Parameter(EVENT_LEVEL_GAME_MODE,game_mode));
        // A user property named after the event holds the last level started, for example
        // "level_0007".
        FirebaseAnalytics.SetUserProperty(EVENT_LEVEL_START, formattedLevel);
    }

    public static void LogLevelComplete(int level, int game_mode = 0)
    {
        var formattedLevel = FormatLevelName(level);
        // LogLevelStatus consumes the start time. The built-in level-up event then receives the
        // raw integer level rather than the formatted name.
        LogLevelStatus(level, EVENT_LEVEL_COMPLETE, null, game_mode);
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp, new Parameter(FirebaseAnalytics.ParameterLevel, level));
        FirebaseAnalytics.SetUserProperty(EVENT_LEVEL_COMPLETE, formattedLevel);
    }

    public static void LogLevelFail(int level, string currentPosition, int game_mode = 0)
    {
        var formattedLevel = FormatLevelName(level);
        // The position string is passed on, so the fail event carries an extra fail-position
        // parameter. If the string is null, the event has the same shape as a complete event.
        LogLevelStatus(level, EVENT_LEVEL_FAIL, currentPosition, game_mode);
        FirebaseAnalytics.SetUserProperty(EVENT_LEVEL_FAIL, formattedLevel);
    }

    public static void LogVideoShowStart(int level, string video_type, string screen_name, string view_for_reason)
    {
        LogVideoStatus(EVENT_SHOW_VIDEO, level, video_type, screen_name, view_for_reason);
    }

    public static void LogVideoComplete(int level, string video_type, string screen_name, string view_for_reason)
    {
        LogVideoStatus(EVENT_COMPLETE_VIDEO, level, video_type, screen_name, view_for_reason);
    }

    public static void LogVideoCancel(int level, string video_type, string screen_name, string view_for_reason)
    {
        LogVideoStatus(EVENT_CANCEL_VIDEO, level, video_type, screen_name, view_for_reason);
    }

    public static void LogButtonClick(string screen_name, string button_name)
    {
        FirebaseAnalytics.LogEvent(EVENT_BUTTON_CLICK, 
            new Parameter(PARAM_SCREEN_NAME, screen_name), 
            new Parameter(PARAM_BUTTON_NAME, button_name));
    }

    public static void LogCoinChange(string coin_name, int coin_change_amount, int coin_total_after_change, string coin_change_type)
    {
        FirebaseAnalytics.LogEvent(EVENT_COIN_CHANGE, 
            new Parameter(PARAM_COIN_NAME, coin_name), 
            new Parameter(PARAM_COIN_CHANGE_AMOUNT, coin_change_amount),
            new Parameter(PARAM_COIN_TOTAL_AFTER_CHANGE, coin_total_after_change),
            new Parameter(PARAM_COIN_CHANGE_TYPE, coin_change_type));
    }

    public static void LogUpgrade(string player_id, string upgrade_name, float upgrade_value, int level)
    {
        // The level goes out in its formatted form, unlike the raw number sent with the level-up
        // event.
        FirebaseAnalytics.LogEvent(EVENT_UPGRADE_ACTION, 
            new Parameter(PARAM_PLAYER_ID, player_id),
            new Parameter(PARAM_UPGRADE_NAME, upgrade_name),
            new Parameter(PARAM_UPGRADE_VALUE, upgrade_value),
            new Parameter(FirebaseAnalytics.ParameterLevel, FormatLevelName(level)));
    }

    public static void LogIAP(string iap_pack_name, float iap_pack_value, int level)
    {
        FirebaseAnalytics.LogEvent(EVENT_USER_BUY_IAP,
           new Parameter(PARAM_IAP_PACK_NAME, iap_pack_name),
           new Parameter(PARAM_IAP_PACK_VALUE, iap_pack_value),
           new Parameter(FirebaseAnalytics.ParameterLevel, FormatLevelName(level)));
    }

    public static void LogShowFullScreenAds(string ads_type, string screen_name)
    {
        FirebaseAnalytics.LogEvent(EVENT_SHOW_FULLSCREEN_ADS,
           new Parameter(PARAM_SCREEN_NAME, screen_name),
           new Parameter(PARAM_ADS_TYPE, ads_type));
    }

    /// <summary>
    /// Pads the number to at least four characters but never truncates. For example, 7 gives
    /// "level_0007" and 12345 gives "level_12345". A negative number pads around its sign: -5 gives
    /// "level_00-5".
    /// </summary>
    public static string FormatLevelName(int level)
    {
        var levelName = level.ToString();
        levelName = LEVEL_PREFIX + levelName.PadLeft(4, '0');
        return levelName;
    }

    /// <summary>
    /// Shared by the three video methods, which differ only in eventName.
    /// </summary>
    private static void LogVideoStatus(string eventName, int level, string video_type, string screen_name, string view_for_reason)
    {
        FirebaseAnalytics.LogEvent(eventName, 
            new Parameter(FirebaseAnalytics.ParameterLevel, FormatLevelName(level)),
            new Parameter(PARAM_VIDEO_TYPE, video_type),
            new Parameter(PARAM_SCREEN_NAME, screen_name),
            new Parameter(PARAM_VIEW_VIDEO_REASON, view_for_reason));
    }

    private static void LogLevelStatus(int level, string eventName, string currentPosition = null, int game_mode = 0)
    {
        // The end time is read before the lookup, so the measured span covers everything up to
        // this call.
        var end = Time.realtimeSinceStartup;
        var formattedLevel = FormatLevelName(level);
        float start = -1f;
        // TryGetValue overwrites start, and when the key is absent start becomes 0 and has becomes
        // false.
        var has = timeLog.TryGetValue(formattedLevel, out start);

        var diff = -1f;
        // A start stamp of 0 counts as missing, just like an absent key, so diff stays -1. For
        // example, a start at 12.3 and an end at 47.9 give diff 35.6, which is sent as 35 after
        // the int cast.
        if(has &&  start > 0)
        {
            diff = end - start;
            // Removing the entry means a second complete or fail for the same level, without a new
            // start, reports -1.
            timeLog.Remove(formattedLevel);
        }


        if (currentPosition == null)
        {
            FirebaseAnalytics.LogEvent(eventName, 
                new Parameter(FirebaseAnalytics.ParameterLevel, formattedLevel), 
                new Parameter(PARAM_LEVEL_PLAY_TIME, (int)diff),
                new Parameter(EVENT_LEVEL_GAME_MODE, game_mode));
        }
        else
        {
            FirebaseAnalytics.LogEvent(eventName, 
                new Parameter(FirebaseAnalytics.ParameterLevel, formattedLevel), 
                new Parameter(PARAM_LEVEL_PLAY_TIME, (int)diff),
                new Parameter(PARAM_LEVEL_FAIL_POSITION, currentPosition),
                new Parameter(EVENT_LEVEL_GAME_MODE, game_mode));
        }
    }
}
