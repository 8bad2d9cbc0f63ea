/*
 * Logs the device into PlayFab on start, creating an account if needed, and gives a new player a
 * default display name. After an endless run, UpdateScore posts the score to the EndlessScore
 * statistic and, on success, fetches the top six into the leaderboard rows. If the player is not
 * among them, it fetches three rows around the player into rows 3 to 5 before showing the board.
 * playfabID is set only in OnLoginSuccess; it is used both to request the around-player rows and
 * to pick the row that gets the halo.
 */
using DG.Tweening;
using PlayFab;
using PlayFab.ClientModels;
using ZenveZa;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayFabController : MonoBehaviour {
    [SerializeField]
    private Text userScoreText;
    [Header("LEADERBOARD UI")]
    [SerializeField]
    private GameObject haloBG;
    [SerializeField]
    private Text[] usersNameText;
    [SerializeField]
    private Text[] scoresText;
    [SerializeField]
    private Text[] numberOrderText;
    private string playfabID;
    /// <summary>
    /// Decides whether OnGetEndlessSuccess follows up with the around-player request.
    /// </summary>
    private bool isInTopSix;
    [SerializeField]
    private string tittleID = "YOUR_PLAYFAB_TITLE_ID";
    private float durationColor = 0.2f;

    public void Start() {
        PlayFabSettings.TitleId = this.tittleID;
        this.ClickLogin();
        // Resets the score that Update displays and UpdateScore sends.
        GameStatistics.Instance.scoreOfEndless = 0;
    }

    public void ClickLogin() {
        // With CreateAccount set, the first login on a device creates an account keyed to the
        // device identifier, and later logins on that device return to it.
        LoginWithAndroidDeviceIDRequest androidDeviceIdRequest = new LoginWithAndroidDeviceIDRequest() {
            AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
            CreateAccount = true
        };
        PlayFabClientAPI.LoginWithAndroidDeviceID(androidDeviceIdRequest, this.OnLoginSuccess, this.OnLoginFailure);
    }

    private void OnLoginSuccess(LoginResult result) {
        Debug.Log("Congratulations, you made your first successful API call!");
        GameStatistics.Instance.isLoginPlayfab = true;
        this.playfabID = result.PlayFabId;
        // The name is set only when no "UserName" is saved; it is saved only after the server
        // accepts it, so a failed update is retried at the next login. An ID starting "1A2B"
        // yields "Player1A2".
        if (!PlayerPrefs.HasKey("UserName"))
            this.UpdateUserName("Player" + this.playfabID.Substring(0, 3));
    }

    private void OnLoginFailure(PlayFabError error) {
        Debug.LogWarning("Something went wrong with your first API call.  :(");
        Debug.LogError("Here's some debug information:");
        Debug.LogError(error.GenerateErrorReport());
        GameStatistics.Instance.isLoginPlayfab = false;
    }

    public void UpdateScore() {
        UpdatePlayerStatisticsRequest statisticsRequest = new UpdatePlayerStatisticsRequest() {
            Statistics = new List<StatisticUpdate>() {
                new StatisticUpdate() {
                    // This name must match the StatisticName in both leaderboard requests, or the
                    // boards will not show this score.
                    StatisticName = "EndlessScore",
                    Value = GameStatistics.Instance.scoreOfEndless
                }
            }
        };
        PlayFabClientAPI.UpdatePlayerStatistics(statisticsRequest, this.OnUpdateStatisticSuccess, this.OnUpdateStatisticFail);
    }

    private void OnUpdateStatisticSuccess(UpdatePlayerStatisticsResult result) {
        Debug.Log("Congratulations, you update statistic success!");
        // The board is fetched only after the write succeeds, so the ranks it returns include the
        // new score.
        this.GetEndlessLeaderboard();
    }

    private void OnUpdateStatisticFail(PlayFabError error) {
        Debug.LogWarning("Something went wrong with your first API call.  :(");
        Debug.LogError("Here's some debug information:");
        Debug.LogError(error.GenerateErrorReport());
    }

    public void UpdateUserName(string userName) {
        UpdateUserTitleDisplayNameRequest titleDisplayNameRequest = new UpdateUserTitleDisplayNameRequest() {
            DisplayName = userName
        };
        PlayFabClientAPI.UpdateUserTitleDisplayName(titleDisplayNameRequest, this.OnUpdateUserNameSuccess, this.OnUpdateUserNameFail);
    }

    private void OnUpdateUserNameSuccess(UpdateUserTitleDisplayNameResult result) {
        Debug.Log("Congratulations, you update Display Name success!");
        // Saves the name the server returned, which is what the leaderboard will list.
        SaveInfoController.Instance.SaveGameInfoWithString("UserName", result.DisplayName);
    }

    private void OnUpdateUserNameFail(PlayFabError error) {
        Debug.LogWarning("Something went wrong with your first API call.  :(");
        Debug.LogError("Here's some debug information:");
        Debug.LogError(error.GenerateErrorReport());
    }

    public void GetEndlessLeaderboard() {
        // Six results fill rows 0 to 5 of the board.
        GetLeaderboardRequest leaderboardRequest = new GetLeaderboardRequest() {
            StartPosition = 0,
            StatisticName = "EndlessScore",
            MaxResultsCount = 6
        };
        PlayFabClientAPI.GetLeaderboard(leaderboardRequest, this.OnGetEndlessSuccess, this.OnGetEndlessFail);
    }

    private void OnGetEndlessSuccess(GetLeaderboardResult result) {
        Debug.Log("Congratulations, you update Get LeaderBoard success!");
        this.isInTopSix = false;
        for (int index = 0; index < result.Leaderboard.Count; ++index) {
            this.usersNameText[index].text = result.Leaderboard[index].DisplayName;
            this.scoresText[index].text = result.Leaderboard[index].StatValue.ToString();
            // Position is zero-based, so first place shows as "1".
            this.numberOrderText[index].text = (result.Leaderboard[index].Position + 1).ToString();
            if (result.Leaderboard[index].PlayFabId.Contains(this.playfabID)) {
                this.isInTopSix = true;
                // Moves the halo to the Y of the row's grandparent, with X set to 0, then fades it
                // to white after a 1 s delay.
                this.haloBG.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, this.usersNameText[index].transform.parent.transform.parent.GetComponent<RectTransform>().localPosition.y);
                this.haloBG.GetComponent<Image>().DOColor(Color.white, this.durationColor).SetDelay(1f);
            }
        }
        // Each refresh decides afresh whether the around-player rows are needed.
        if (!this.isInTopSix)
            this.GetEndlessLeaderboardAround();
        else
            SgkSingleton<GalaxyUIController>.Instance.ShowLeaderBoard();
    }

    private void OnGetEndlessFail(PlayFabError error) {
        Debug.LogWarning("Something went wrong with your first API call.  :(");
        Debug.LogError("Here's some debug information:");
        Debug.LogError(error.GenerateErrorReport());
    }

    public void GetEndlessLeaderboardAround() {
        // Three results are written from index 3, replacing the bottom half of the top-six rows,
        // so the board keeps ranks 1 to 3 above the player's own neighbourhood.
        GetLeaderboardAroundPlayerRequest aroundPlayerRequest = new GetLeaderboardAroundPlayerRequest() {
            MaxResultsCount = 3,
            PlayFabId = this.playfabID,
            StatisticName = "EndlessScore"
        };
        PlayFabClientAPI.GetLeaderboardAroundPlayer(aroundPlayerRequest, this.OnGetEndlessLeaderboardAroundPlayerSuccess, this.OnGetEndlessLeaderboardAroundPlayerFail);
    }

    private void OnGetEndlessLeaderboardAroundPlayerSuccess(GetLeaderboardAroundPlayerResult result) {
        Debug.Log("Congratulations, you update Get LeaderBoard Around Player success!");
        for (int index = 0; index < result.Leaderboard.Count; ++index) {
            this.usersNameText[index + 3].text = result.Leaderboard[index].DisplayName;
            this.scoresText[index + 3].text = result.Leaderboard[index].StatValue.ToString();
            this.numberOrderText[index + 3].text = (result.Leaderboard[index].Position + 1).ToString();
            if (result.Leaderboard[index].PlayFabId.Contains(this.playfabID)) {
                this.haloBG.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, this.usersNameText[index + 3].transform.parent.transform.parent.GetComponent<RectTransform>().localPosition.y);
                this.haloBG.GetComponent<Image>().DOColor(Color.white, this.durationColor).SetDelay(1f);
            }
        }
        // The board opens only after a successful fetch; if any request in the chain fails, the
        // board is not shown.
        SgkSingleton<GalaxyUIController>.Instance.ShowLeaderBoard();
    }

    private void OnGetEndlessLeaderboardAroundPlayerFail(PlayFabError error) {
        Debug.LogWarning("Something went wrong with your first API call.  :(");
        Debug.LogError("Here's some debug information:");
        Debug.LogError(error.GenerateErrorReport());
    }

    private void Update() {
        // Rebuilt every frame from GameStatistics, so a score change made anywhere shows on the
        // next frame.
        this.userScoreText.text = string.Format("Score: {0}", GameStatistics.Instance.scoreOfEndless);
    }
}
