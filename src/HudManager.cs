/*
 * Runs the in-match heads-up display and the screens shown at the end of a round. Gameplay code
 * pushes values into the widgets for ammo, health, timer, throwables and zoom, and into the pickup
 * and flag buttons. The matching UserInput handlers then forward button presses to the local
 * player or to the object a Show method stored. The kill feed, chat and scoreboard are built from
 * pooled rows, and the allScoreListItems dictionary maps each player id to its scoreboard row. At
 * round end, ShowRoundEndingScreen starts RewardsAnimation, which adds this match's XP and black
 * gold to SettingsManager and animates the rank bar. ClearUIForNewMatch must run before a new
 * match so that old coroutines, rows, dictionary entries and time scale do not carry over.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Expects one instance per scene, reached through the static Instance field by gameplay,
/// networking and button callbacks.
/// </summary>
public class HudManager : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Set only in OnEnable and only while it is still null. It is never cleared here, so a later
    /// HudManager does not replace the first one.
    /// </summary>
    public static HudManager Instance;

    public RotateSprite rotateReloadSprite;
    public UIBarScript healthBar;

    public Text xpCountText;

    [Header("Top Middle Text")] public Text topMiddleText;

    #region weapon stuff

    [Header("Weapon System")] public Image gunIcon;
    public Image secondaryGunIcon;

    public Text remainingAmmo;
    public Text remainingMags;

    #endregion

    #region Throwable Stuff

    [Header("Throwable System")] public Image throwableIcon;
    public Sprite grenadeIcon, c4Icon;
    public Text throwableAmmoText;
    public GameObject blastButton;

    #endregion

    /// <summary>
    /// Index into both heights and distances. UserInputZoomButton wraps it using heights.Length, so
    /// distances needs at least as many entries as heights.
    /// </summary>
    [Header("Camera Zoom")] public int currentZoom;

    public float[] distances;
    public float[] heights;

    #region Pickup Weapon Stuff

    [Header("Picking Up Weapons")] public GameObject pickupButton;
    public Image pickupImage;

    /// <summary>
    /// Set by either ShowPickupButton overload and used by UserInputPickupButton. The
    /// DisposedPickup overload stores into this same field, so that type must be assignable to
    /// PickUp.
    /// </summary>
    PickUp currentPickup;

    #endregion


    #region KillTrackerPanel Stuff

    [Header("Kill Tracker Panel")] public Transform killTrackerList;
    /// <summary>
    /// Also limits chat popups, because AddChatPopup puts its rows into killTrackerList as well.
    /// </summary>
    public int maxRowsKillTracker = 3;

    public GameObject killTrackerListItemPrefab;

    #endregion

    #region ChatPanel Stuff

    [Header("Chat Panel")] public Transform chatList;
    /// <summary>
    /// The chat list is trimmed from the top, so the oldest entries go first once this many rows
    /// exist.
    /// </summary>
    public int maxRowsChat = 9;

    public AudioClip chatNotificationSound;

    public GameObject chatListItemPrefab;

    #endregion

    #region Flag Stuff

    [Header("Flag System")] public Text flagTimer;
    public GameObject flagButton;
    public GameObject overallFlagUI, overallProgressIndicator;
    public Sprite flagA, flagB, flagNone;
    public Image flag1, flag2, flag3, progressImage;

    #endregion

    /// <summary>
    /// Stored by ShowFlagButton so that UserInputFlagButton knows which flag to start changing.
    /// </summary>
    Flag currentFlag;

    #region Zoom Stuff

    [Header("Zoom System")] public Image zoomImage;

    #endregion

    #region Pause Panel

    [Header("Pause Panel")] public GameObject wholePausePanel;
    public InputField chatInputField;

    public Slider musicVolumeSliderHud, sfxVolumeSliderHud;
    public Toggle envImpactParticlesToggle;

    #endregion

    #region Scores Stuff

    [Header("Scoreboard")] public GameObject scoresListItemPrefab;
    public int maxRowsScoresList = 7;
    public GameObject normalScoreboard, teamScoreboard;

    public GameObject wholeScoreBoard;

    public Transform normalList, team0List, team1List;

    #endregion

    #region Common Header Stuff

    [Header("Common Header")] public GameObject wholeCommonHeader;

    public Text commonHeaderText;

    #endregion

    #region Round Ending Panel Stuff

    [Header("Round Ending Screen")] public GameObject wholeRoundEndingScreen;
    public GameObject RewardsScreen, roundEndingBackground;
    public GameObject rewardsButton, scoresButton, exitButton;

    public Text nextRoundText;

    #endregion

    #region Rewards Screen sub objects

    [Header("Rewards Screen Sub-Objects")] public Image rewardsSlider;

    public Text rewardsDescriptionText;
    public Text levelNumber, rankName, currentXP, nextLevelXP;
    public AudioClip levelUpSound;

    #endregion


    #region Single Player Ending Panel Stuff

    [Header("Single Player Ending Screen")] public GameObject singlePlayerButtons;

    public GameObject shotgunButton, doubleGoldButton;
    public GameObject showLeaderboardButton;

    /// <summary>
    /// Set by RewardsAnimation to the black gold earned this match, only when the doubling offer is
    /// shown. HandleShowResultForDoubleBlackGold pays out that same amount a second time.
    /// </summary>
    int blackGoldReward;

    #endregion

    /// <summary>
    /// Each entry points at a pooled row under normalList, team0List or team1List. An entry is
    /// removed when its row is evicted, and the whole map is cleared in ClearUIForNewMatch.
    /// </summary>
    Dictionary<string, ScoresListItem> allScoreListItems = new Dictionary<string, ScoresListItem>();

    #region Zoom Sprites

    public Sprite zoomInSprite;
    public Sprite zoomOutSprite;

    #endregion

    #endregion

    /// <summary>
    /// Seconds taken by each leg of the XP bar animation. RewardsAnimation waits this long so that
    /// a leg finishes before the next step.
    /// </summary>
    public float sliderAnimDuration = 1;

    /// <summary>
    /// Resets the time scale because SinglePlayerEndingEffect (0.3) and BtnPause (0) may have left
    /// it changed. Coroutines are stopped first, so a running countdown or rewards animation cannot
    /// write into UI that is about to be cleared.
    /// </summary>
    public void ClearUIForNewMatch()
    {
        Time.timeScale = 1;
        StopAllCoroutines();
        Helper.DestroyChildren(chatList);
        Helper.DestroyChildren(killTrackerList);
        Helper.DestroyChildren(normalList);
        Helper.DestroyChildren(team0List);
        Helper.DestroyChildren(team1List);
        ResetFlagUI();
        // Cleared after the row lists are emptied, so no entry is left pointing at a row from the
        // old match.
        allScoreListItems.Clear();
        SetXPCount(0);
        HideBlastButton();
        HideFlagButton();

        wholeScoreBoard.SetActive(false);
        wholePausePanel.SetActive(false);
        wholeRoundEndingScreen.SetActive(false);
        roundEndingBackground.SetActive(false);

        singlePlayerButtons.SetActive(false);
        HideCommonHeader();
    }

    #region ending screens

    /// <summary>
    /// Calls ShowScoreboard to pick the normal or team board, then hides the whole board again. The
    /// rewards view opens first, and the prepared board can be shown later. spWin only matters in
    /// single player.
    /// </summary>
    public void ShowRoundEndingScreen(bool spWin = true)
    {
        scoresButton.SetActive(true);
        exitButton.SetActive(true);
        singlePlayerButtons.SetActive(false);

        ShowScoreboard();
        wholeScoreBoard.SetActive(false);
        RewardsScreen.SetActive(true);
        wholeRoundEndingScreen.SetActive(true);
        roundEndingBackground.SetActive(true);

        // StartCoroutine runs RewardsAnimation up to its first yield right away. Its headers and
        // XP additions are therefore already applied before the mode-specific branch below, which
        // in single player replaces the header.
        StartCoroutine(RewardsAnimation(spWin));

        if (GameManager.connectionMode == GameManager.ConnectionModes.GooglePlay)
        {
            AudioManager.Instance.PlayMatchEndingMusic();
            // Set before leaving the room. Btn_BackToMainMenu reads it to avoid leaving a second
            // time, and CountAndConnectAgain keeps counting only while it stays true.
            MatchManager.ProceedToNextRound = true;
            PlayGamesPlatform.Instance.RealTime.LeaveRoom();
            StartCoroutine(CountAndConnectAgain(GameManager.Instance.proceedToNextMatchAfterSeconds));
        }
        else if (GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer)
        {
            ShowSinglePlayerButtons(spWin);
            nextRoundText.text = string.Empty;
        }
        else
        {
            nextRoundText.text = "Round\nComplete";
        }
    }

    /// <summary>
    /// Only a finished ad pays out. The button is hidden after payment, so the same blackGoldReward
    /// cannot be claimed twice. A skipped or failed ad only logs and leaves the button available.
    /// </summary>
    void HandleShowResultForDoubleBlackGold(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                rewardsDescriptionText.text += "\nBonus Black Gold = " + blackGoldReward;
                SettingsManager.Instance.AddBlackGold(blackGoldReward);
                doubleGoldButton.SetActive(false);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    /// <summary>
    /// A finished ad restarts single player with true, where BtnPlayAgain passes false. Skipped or
    /// failed ads only log.
    /// </summary>
    void HandleShowResultForPlayWithShotgun(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                GameManager.Instance.SPPlayAgain(true);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    /// <summary>
    /// Both reward buttons show the same "rewardedVideo" placement. Only the result callback
    /// decides what the reward is.
    /// </summary>
    public void OnClickPlayWithShotgunButton()
    {
        ShowOptions options = new ShowOptions
        {
            resultCallback = HandleShowResultForPlayWithShotgun
        };

        Advertisement.Show("rewardedVideo", options);
    }

    public void OnClickDoubleBlackGoldButton()
    {
        ShowOptions options = new ShowOptions
        {
            resultCallback = HandleShowResultForDoubleBlackGold
        };

        Advertisement.Show("rewardedVideo", options);
    }

    /// <summary>
    /// Swaps the multiplayer ending buttons for the single-player set. The shotgun offer stays
    /// hidden on a win and appears on a loss only when a rewarded video is ready.
    /// </summary>
    void ShowSinglePlayerButtons(bool won)
    {
        singlePlayerButtons.SetActive(true);
        rewardsButton.SetActive(false);
        scoresButton.SetActive(false);
        exitButton.SetActive(false);
        shotgunButton.SetActive(false);

        if (won)
        {
            // Replaces whatever header RewardsAnimation set earlier, since ShowCommonHeader
            // overwrites rather than appends.
            ShowCommonHeader("You WON in " + MatchManager.timer.Elapsed);
            AudioManager.Instance.PlaySPWinMusic();
        }
        else
        {
            if (Advertisement.IsReady("rewardedVideo")) shotgunButton.SetActive(true);
            ShowCommonHeader("You were KILLED!!!");
            AudioManager.Instance.PlaySPLoseMusic();
        }
    }

    public void ShowSinglePlayerEnding(bool win)
    {
        StartCoroutine(SinglePlayerEndingEffect(win));
    }

    /// <summary>
    /// WaitForSeconds runs on scaled time. At a timeScale of 0.3, the 1 second wait lasts about 3.3
    /// real seconds and the 0.2 second wait about 0.67 seconds, giving the slow-motion finish. Zoom
    /// is reset to level 0 and colour correction is always enabled, while grayscale is added only
    /// on a loss.
    /// </summary>
    IEnumerator SinglePlayerEndingEffect(bool win)
    {
        Time.timeScale = 0.3f;
        UpdateZoom(0);

        if (!win)
            //camera colored
            Camera.main.GetComponent<Grayscale>().enabled = true;

        Camera.main.GetComponent<ColorCorrectionCurves>().enabled = true;
        yield return new WaitForSeconds(1);
        if (!win)
        {
            //play sounds
            SanUtils.PlaySound(GameManager.Instance.singlePlayerDeathSound, GetComponent<AudioSource>());
        }

        yield return new WaitForSeconds(0.2f);

        #region match ending music

        // Music plays only if the match is still flagged as running when the slow motion ends.
        if (MatchManager.Instance.matchRunning)
        {
            if (win)
                AudioManager.Instance.PlaySPWinMusic();
            else AudioManager.Instance.PlaySPLoseMusic();
        }

        #endregion

        // Time scale and camera effects are restored before the ending screen opens, so the
        // rewards animation and later gameplay run at normal speed.
        Time.timeScale = 1;
        Camera.main.GetComponent<Grayscale>().enabled = false;
        Camera.main.GetComponent<ColorCorrectionCurves>().enabled = false;
        ShowRoundEndingScreen(win);

        yield return null;
    }

    #endregion

    #region XP Stuff

    public void SetXPCount(int count)
    {
        xpCountText.text = count.ToString();
    }

    /// <summary>
    /// Rebuilds the reward summary from this match's counters, starting at matchStartXP. Each
    /// non-zero kill category adds count times its XP rate to SettingsManager.XP and one line of
    /// text. For example, 3 close kills add 3 × XPCloseKill. Match result, best player, difficulty
    /// and online bonuses follow, then black gold, then the rank bar animation.
    /// </summary>
    IEnumerator RewardsAnimation(bool spWin = true)
    {
        MatchManager.ThisMatchScores thisMatchScore = MatchManager.Instance.thisMatchScore;

        rewardsDescriptionText.text = string.Empty;
        int tempCurrentXP = thisMatchScore.matchStartXP;
        // Computed from the starting XP and used as the denominator for both the start and end bar
        // fill. It is recomputed only after a rank-up.
        int nextRankXP = RankManager.Instance.getNextRankXP(tempCurrentXP);

        RankManager.Rank thisRank = RankManager.Instance.getRank(tempCurrentXP);

        nextLevelXP.text = nextRankXP + "XP";
        rankName.text = thisRank.name;
        levelNumber.text = RankManager.Instance.getRankNumber(tempCurrentXP).ToString();

        if (thisMatchScore.closeKills != 0)
        {
            SettingsManager.XP += thisMatchScore.closeKills * MatchManager.XPCloseKill;

            rewardsDescriptionText.text += thisMatchScore.closeKills + " X Close Kills = " +
                                           thisMatchScore.closeKills * MatchManager.XPCloseKill + " XP\n";
        }


        if (thisMatchScore.longDistanceKills != 0)
        {
            SettingsManager.XP += thisMatchScore.longDistanceKills * MatchManager.XPFarKill;

            rewardsDescriptionText.text += thisMatchScore.longDistanceKills + " X Long Distance Kills = " +
                                           thisMatchScore.longDistanceKills * MatchManager.XPFarKill + " XP\n";
        }


        if (thisMatchScore.normalKills != 0)
        {
            SettingsManager.XP += thisMatchScore.normalKills * MatchManager.XPNormalKill;
            rewardsDescriptionText.text += thisMatchScore.normalKills + " X Normal Kills = " +
                                           thisMatchScore.normalKills * MatchManager.XPNormalKill + " XP\n";
        }


        if (thisMatchScore.killsWithMelee != 0)
        {
            SettingsManager.XP += thisMatchScore.killsWithMelee * MatchManager.XPMeleeKill;
            rewardsDescriptionText.text += thisMatchScore.killsWithMelee + " X Melee Kills = " +
                                           thisMatchScore.killsWithMelee * MatchManager.XPMeleeKill + " XP\n";
        }


        if (thisMatchScore.killsWithGrenade != 0)
        {
            SettingsManager.XP += thisMatchScore.killsWithGrenade * MatchManager.XPExplosionKill;
            rewardsDescriptionText.text += thisMatchScore.killsWithGrenade + " X Explosive Kills = " +
                                           thisMatchScore.killsWithGrenade * MatchManager.XPExplosionKill + " XP\n";
        }

        // The header starts empty. DM has no case below, so in that mode only the best-player text
        // is added.
        ClearCommonHeader();
        switch (GameManager.matchType)
        {
            case MatchManager.MatchType.TDM:

                int winningTeam = MatchManager.Instance.WinningTeam();
                // The code treats a WinningTeam result of 999 as a draw. A draw grants no team
                // bonus.
                if (winningTeam == 999)
                {
                    ShowCommonHeader("Issa Draw!!!");
                }
                else if (winningTeam == Player.LocalInstance.teamID)
                {
                    ShowCommonHeader("Your Team Won!!!");
                    SettingsManager.XP += MatchManager.XPWinningTeam;
                    rewardsDescriptionText.text += "Winning Team Bonus = " + MatchManager.XPWinningTeam + " XP\n";
                }
                else
                {
                    ShowCommonHeader("Your Team Lost.");
                }

                break;
            case MatchManager.MatchType.COOP:

                winningTeam = MatchManager.Instance.WinningTeam();
                if (winningTeam == 999)
                {
                    ShowCommonHeader("Issa Draw!!!");
                }
                else if (winningTeam == Player.LocalInstance.teamID)
                {
                    ShowCommonHeader("Your Team Won!!!");
                    SettingsManager.XP += MatchManager.XPWinningTeam;
                    rewardsDescriptionText.text += "Winning Team Bonus = " + MatchManager.XPWinningTeam + " XP\n";
                }
                else
                {
                    ShowCommonHeader("Your Team Lost.");
                }

                break;

            case MatchManager.MatchType.CTA:
                // CTA decides the winner with CTAWinningTeam instead of WinningTeam. The rest of
                // the branch matches TDM and COOP.
                winningTeam = MatchManager.Instance.CTAWinningTeam();
                if (winningTeam == 999)
                {
                    ShowCommonHeader("Issa Draw!!!");
                }
                else if (winningTeam == Player.LocalInstance.teamID)
                {
                    ShowCommonHeader("Your Team Won!!!");
                    SettingsManager.XP += MatchManager.XPWinningTeam;
                    rewardsDescriptionText.text += "Winning Team Bonus = " + MatchManager.XPWinningTeam + " XP\n";
                }
                else
                {
                    ShowCommonHeader("Your Team Lost.");
                }

                break;
        }


        // Appended to the team result header, for example "Your Team Won!!! Best Player is "
        // followed by the name. The leading space in the string separates the two parts.
        if (GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer)
        {
            string bestPlayerID = MatchManager.Instance.BestPlayerID();

            AppendCommonHeader(" Best Player is " + PlayersManager.GetParticipant(bestPlayerID).DisplayName);
            if (bestPlayerID == PlayersManager.localPlayerId)
            {
                SettingsManager.XP += MatchManager.XPBestPlayer;

                rewardsDescriptionText.text += "Best Player Bonus = " + MatchManager.XPBestPlayer + " XP\n";
            }
        }


        doubleGoldButton.SetActive(false);
        showLeaderboardButton.SetActive(false);
        // LAN matches earn no black gold and skip the doubling and leaderboard offers. In every
        // other mode, black gold equals the total XP gained this match, counting all bonuses added
        // above and below.
        if (GameManager.connectionMode != GameManager.ConnectionModes.LAN)
        {
            if (GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer && spWin)
            {
                // The text mentions black gold because blackGoldEarned below is taken from the XP
                // difference. These 100 or 200 XP therefore also become the same amount of black
                // gold. Easy difficulty and lost games get no bonus.
                if (GameManager.selectedDifficulty == GameManager.DIFFICULTY_MEDIUM)
                {
                    SettingsManager.XP += 100;
                    rewardsDescriptionText.text += "Medium Difficulty Bonus = 100 XP, " + 100 + " Black Gold\n";
                }
                else if (GameManager.selectedDifficulty == GameManager.DIFFICULTY_REALISTIC)
                {
                    SettingsManager.XP += 200;
                    rewardsDescriptionText.text += "Realistic Difficulty Bonus = 200 XP, " + 200 + " Black Gold\n";
                }
            }


            if (GameManager.connectionMode == GameManager.ConnectionModes.GooglePlay)
            {
                if (SettingsManager.XP - thisMatchScore.matchStartXP > 0)
                {
                    // Half of the XP gained so far, using integer division. For example, 251 XP
                    // gained gives a bonus of 125, and the match then yields 376 XP and 376 black
                    // gold.
                    int bonus = (SettingsManager.XP - thisMatchScore.matchStartXP) / 2;
                    SettingsManager.XP += bonus;
                    rewardsDescriptionText.text += "Online Kill Bonus = " + bonus + " XP, " + bonus + " Black Gold\n";
                }
            }

            // Must come after every XP addition above, since any XP added later would not be
            // counted as black gold.
            int blackGoldEarned = SettingsManager.XP - thisMatchScore.matchStartXP;
            SettingsManager.BGOLD += blackGoldEarned;
            rewardsDescriptionText.text += "Black Gold Earned = " + blackGoldEarned;

            if (GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer && spWin)
            {
                showLeaderboardButton.SetActive(true);
                if (Advertisement.IsReady("rewardedVideo"))
                {
                    blackGoldReward = blackGoldEarned;
                    doubleGoldButton.SetActive(true);
                }
            }
        }


        // Fill is absolute XP divided by the next threshold. For example, start 800, next rank
        // 1000 and end 1200 give fills of 0.8 and 1.2. An end fill of 1 or more takes the rank-up
        // branch, which animates in two legs.
        float imageStartProgress = (float)thisMatchScore.matchStartXP / nextRankXP;
        float imageEndProgress = (float)SettingsManager.XP / nextRankXP;

        if (imageEndProgress >= 1)
        {
            //rank is increasing here

            int tempMidXP = nextRankXP;
            imageEndProgress = 1;
            // First leg: counts from 800 to 1000 while the bar fills from 0.8 to 1. Rank name and
            // number then switch to the new rank, and the level-up sound plays.
            StartCoroutine(CountTo(thisMatchScore.matchStartXP, tempMidXP, currentXP, rewardsSlider, imageStartProgress,
                imageEndProgress, sliderAnimDuration));
            // CountTo runs as its own coroutine. This wait of the same duration keeps the rank
            // labels from changing before the first leg ends.
            yield return new WaitForSeconds(sliderAnimDuration);

            rankName.text = RankManager.Instance.getRank(SettingsManager.XP).name;
            levelNumber.text = RankManager.Instance.getRankNumber(SettingsManager.XP).ToString();

            SanUtils.PlaySound(levelUpSound, GetComponent<AudioSource>());
            yield return new WaitForSeconds(1);

            nextRankXP = RankManager.Instance.getNextRankXP(SettingsManager.XP);
            nextLevelXP.text = nextRankXP + "XP";

            // Second leg starts from an empty bar. With a new threshold of 2000 and 1200 XP, the
            // bar fills from 0 to 0.6 while the counter goes from 1000 to 1200.
            imageEndProgress = (float)SettingsManager.XP / nextRankXP;
            StartCoroutine(CountTo(tempMidXP, SettingsManager.XP, currentXP, rewardsSlider, 0, imageEndProgress,
                sliderAnimDuration));

            yield return new WaitForSeconds(sliderAnimDuration + 1);
        }
        else
        {
            StartCoroutine(CountTo(thisMatchScore.matchStartXP, SettingsManager.XP, currentXP, rewardsSlider,
                imageStartProgress, imageEndProgress, sliderAnimDuration));
            yield return new WaitForSeconds(sliderAnimDuration);
        }

        yield return null;
    }

    /// <summary>
    /// Uses the difficulty chosen for the current game. The overload below lets a button choose the
    /// difficulty instead.
    /// </summary>
    public void ShowLeaderboardOfCurrentMap()
    {
        GooglePlaySaver.ShowLeaderboard(
            GooglePlaySaver.GetLeaderboardName(GameManager.Instance.spPlaySceneName, GameManager.selectedDifficulty));
    }

    public void ShowLeaderboardOfCurrentMapForDifficulty(int difficulty)
    {
        GooglePlaySaver.ShowLeaderboard(
            GooglePlaySaver.GetLeaderboardName(GameManager.Instance.spPlaySceneName, difficulty));
    }

    /// <summary>
    /// Interpolates both the XP text and the bar fill on scaled time. The yield comes before the
    /// timer advances, so the first frame shows the start values. The loop ends with progress just
    /// under 1, so the final two lines snap to the exact end values. For example, with duration 1
    /// and 0.4 second frames, progress goes 0, 0.4, 0.8 and then snaps.
    /// </summary>
    IEnumerator CountTo(int start, int end, Text textView, Image image, float imageStart, float imageEnd,
        float duration = 1)
    {
        // The logged value is the bar's target fill for this leg.
        print("next rank progress " + imageEnd);
        float timer = 0;
        while (timer < duration)
        {
            float progress = timer / duration;
            textView.text = (int)Mathf.Lerp(start, end, progress) + "XP";
            image.fillAmount = Mathf.Lerp(imageStart, imageEnd, progress);
            yield return null;
            timer += Time.deltaTime;
        }

        image.fillAmount = imageEnd;
        textView.text = end + "XP";
    }

    /// <summary>
    /// Loads the main menu at once, then counts down once per second. For example, 5 shows 5, 4, 3,
    /// 2 and 1. The countdown continues only while this component stays alive after the load. If
    /// Btn_BackToMainMenu clears ProceedToNextRound, the loop stops and no quick match starts.
    /// </summary>
    IEnumerator CountAndConnectAgain(float countBackFrom)
    {
        SceneManager.LoadScene("MainMenu");
        while (countBackFrom > 0 && MatchManager.ProceedToNextRound)
        {
            nextRoundText.text = "Starting\nnext\nround\nin\n" + countBackFrom + "\nSeconds";
            yield return new WaitForSeconds(1);
            countBackFrom--;
        }

        if (MatchManager.ProceedToNextRound)
        {
            // Cleared before starting the quick match, so this countdown triggers StartQuickMatch
            // only once.
            MatchManager.ProceedToNextRound = false;
            GameManager.Instance.StartQuickMatch();
        }

        yield return null;
    }

    #endregion

    #region common header stuff

    public void ClearCommonHeader()
    {
        commonHeaderText.text = string.Empty;
    }

    /// <summary>
    /// Both Show and Append also activate the header panel, so callers do not need to show it
    /// first.
    /// </summary>
    public void ShowCommonHeader(string text)
    {
        wholeCommonHeader.SetActive(true);
        commonHeaderText.text = text;
    }

    public void AppendCommonHeader(string text)
    {
        wholeCommonHeader.SetActive(true);
        commonHeaderText.text += text;
    }

    public void HideCommonHeader()
    {
        wholeCommonHeader.SetActive(false);
    }

    #endregion

    #region Throwable Stuff

    public void setThrowableAmmo(int remainingThrowableAmmo)
    {
        throwableAmmoText.text = remainingThrowableAmmo.ToString();
    }

    public void setThrowableGraphicGrenade()
    {
        throwableIcon.sprite = grenadeIcon;
    }

    public void setThrowableGraphicC4()
    {
        throwableIcon.sprite = c4Icon;
    }

    #endregion

    #region Show Player Death Screen

    /// <summary>
    /// The scoreboard stays open behind the respawn countdown while the player is dead.
    /// </summary>
    public void ShowRespawningScreen(float countBackFrom)
    {
        ShowScoreboard();
        StartCoroutine(RespawnCountdownCoroutine(countBackFrom));
    }

    /// <summary>
    /// Counts down once per second of scaled time, for example "Respawning in 3", then 2, then 1.
    /// It hides the scoreboard and header only if the match is still running. If the round ended
    /// meanwhile, the ending screens set up by other code are left alone.
    /// </summary>
    IEnumerator RespawnCountdownCoroutine(float countBackFrom)
    {
        while (countBackFrom > 0 && MatchManager.Instance.matchRunning)
        {
            ShowCommonHeader("Respawning in " + countBackFrom);
            yield return new WaitForSeconds(1);
            countBackFrom--;
        }

        if (MatchManager.Instance.matchRunning)
        {
            wholeScoreBoard.SetActive(false);
            HideCommonHeader();
        }

        yield return null;
    }

    #endregion

    #region OnGUI pause stuff

    /// <summary>
    /// Only single player freezes time. In networked modes the match keeps running behind the
    /// panel. The controls are filled from the current settings every time the panel opens.
    /// </summary>
    public void BtnPause()
    {
        if (GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer) Time.timeScale = 0;
        wholePausePanel.SetActive(true);

        envImpactParticlesToggle.isOn = SettingsManager.Instance.EnvironmentImpactParticles;
        musicVolumeSliderHud.value = SettingsManager.MusicVolume;
        sfxVolumeSliderHud.value = SettingsManager.SfxVolume;
    }

    /// <summary>
    /// Always restores normal speed, including in networked modes where pausing never changed it.
    /// </summary>
    public void BtnResume()
    {
        Time.timeScale = 1;
        wholePausePanel.SetActive(false);
    }

    /// <summary>
    /// Surrounding whitespace is trimmed, and an empty result sends nothing and leaves the field as
    /// it is. The text passes through Helper.Truncate with 40. It is shown locally through
    /// AddChatEntry and sent to others only outside single player.
    /// </summary>
    public void SendChatMessageToAll()
    {
        string chatMessage = chatInputField.text;
        chatMessage = chatMessage.Trim();

        if (chatMessage.Length > 0)
        {
            chatMessage = Helper.Truncate(chatMessage, 40);
            AddChatEntry(PlayersManager.GetParticipant(PlayersManager.localPlayerId).DisplayName,
                PlayersManager.localPlayer.teamID, false, chatMessage);

            if (GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer)
            {
                MessageManager.Instance.SendChatMessage(chatMessage, false);
            }

            chatInputField.text = string.Empty;
        }
    }

    /// <summary>
    /// Same flow as SendChatMessageToAll, but flagged team-only. The local echo passes
    /// AddChatEntry's team filter because the sender is the local team.
    /// </summary>
    public void SendChatMessageToTeam()
    {
        string chatMessage = chatInputField.text;
        chatMessage = chatMessage.Trim();
        if (chatMessage.Length > 0)
        {
            chatMessage = Helper.Truncate(chatMessage, 40);
            AddChatEntry(PlayersManager.GetParticipant(PlayersManager.localPlayerId).DisplayName,
                PlayersManager.localPlayer.teamID, true, chatMessage);

            if (GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer)
            {
                MessageManager.Instance.SendChatMessage(chatMessage, true);
            }

            chatInputField.text = string.Empty;
        }
    }

    /// <summary>
    /// Escape asks for confirmation during a match. Outside a match it goes to UIManager's exit
    /// handling.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (MatchManager.Instance.matchRunning)
                BtnLeaveMatch();
            else UIManager.Instance.OnPressExitButton();
        }
    }

    /// <summary>
    /// Confirming resets the time scale first, because the pause panel may have set it to 0 in
    /// single player.
    /// </summary>
    public void BtnLeaveMatch()
    {
        UIManager.Instance.WindowManager.ShowActionWindow("End Match", "Sure you want to go back to main menu?",
            () => { Time.timeScale = 1; Btn_BackToMainMenu(); }, null);
    }

    /// <summary>
    /// Outside Google Play the match is stopped as soon as the dialog opens. On Google Play it
    /// keeps running until the player dismisses the dialog, and then the round is completed instead
    /// of leaving.
    /// </summary>
    public void ShowGameCannotContinueDialog()
    {
        if (GameManager.connectionMode != GameManager.ConnectionModes.GooglePlay)
        {
            MatchManager.Instance.matchRunning = false;
        }

        UIManager.Instance.WindowManager.ShowInfoWindow("Everyone Left",
            "Every other player left. You're now on your own here...", () =>
            {
                if (GameManager.connectionMode == GameManager.ConnectionModes.GooglePlay)
                {
                    MatchManager.Instance.RoundComplete();
                }
                else Instance.Btn_BackToMainMenu();
            });
    }

    #endregion

    #region Kill Tracker Panel Stuff

    /// <summary>
    /// Only TDM and CTA keep the given team ids. Every other mode uses 3, the same value passed for
    /// a bot killer. New rows go to the top, so the row at index maxRowsKillTracker − 1 is the
    /// oldest and is pooled once the list is full. For example, with a limit of 3 and 3 rows, the
    /// row at index 2 is returned and the new one takes index 0.
    /// </summary>
    public void AddKillTrackerEntry(string killerName, string victimName, string gunName, int killerTeam = 3,
        bool isAI = false, int victimTeam = 3)
    {
        if (MatchManager.Instance.currentMatchType == MatchManager.MatchType.TDM ||
            MatchManager.Instance.currentMatchType == MatchManager.MatchType.CTA)
        {
        }
        else
        {
            killerTeam = 3;
            victimTeam = 3;
        }

        if (killTrackerList.childCount > maxRowsKillTracker - 1)
        {
            killTrackerList.GetChild(maxRowsKillTracker - 1).GetComponent<KillTrackerListItem>().ManualPool();
        }

        // The row comes from the object pool by prefab name and may be a reused object, so its
        // scale and parent are set again here.
        GameObject go = ObjectPool.Instance.GetObjectForType(killTrackerListItemPrefab.name, false);

        go.GetComponent<RectTransform>().localScale = Vector3.one;
        go.transform.SetParent(killTrackerList, false);
        go.transform.SetSiblingIndex(0);
        if (!isAI)
            go.GetComponent<KillTrackerListItem>().SetInfo(killerName, killerTeam, victimName, victimTeam, gunName);
        else go.GetComponent<KillTrackerListItem>().SetInfo("BOT", 3, victimName, victimTeam, gunName);
    }

    #endregion

    #region Chat Panel Stuff

    /// <summary>
    /// Chat popups use the kill tracker list, prefab and row limit, so popups and kills push each
    /// other out of the same feed. The four-argument SetInfo fills a row with a chat message
    /// instead of a kill.
    /// </summary>
    public void AddChatPopup(string senderName, int senderTeam, string msgFor, string message)
    {
        SanUtils.PlaySound(chatNotificationSound, GetComponent<AudioSource>());
        if (killTrackerList.childCount > maxRowsKillTracker - 1)
        {
            killTrackerList.GetChild(maxRowsKillTracker - 1).GetComponent<KillTrackerListItem>().ManualPool();
        }

        GameObject go = ObjectPool.Instance.GetObjectForType(killTrackerListItemPrefab.name, false);

        go.GetComponent<RectTransform>().localScale = Vector3.one;
        go.transform.SetParent(killTrackerList, false);
        go.transform.SetSiblingIndex(0);

        go.GetComponent<KillTrackerListItem>().SetInfo(senderName, senderTeam, msgFor, message);
    }

    /// <summary>
    /// A team-only message from another team is dropped before any row or popup is made. Rows are
    /// appended at the bottom, so once maxRowsChat rows exist the top row is pooled. For example,
    /// with a limit of 9, the 10th message removes the first.
    /// </summary>
    public void AddChatEntry(string senderName, int senderTeam, bool forTeamOnly, string message)
    {
        if (forTeamOnly && senderTeam != PlayersManager.localPlayer.teamID)
        {
            return;
        }

        if (chatList.childCount > maxRowsChat - 1)
        {
            chatList.GetChild(0).GetComponent<ChatListItem>().ManualPool();
        }

        GameObject go = ObjectPool.Instance.GetObjectForType(chatListItemPrefab.name, false);

        go.GetComponent<RectTransform>().localScale = Vector3.one;
        go.transform.SetParent(chatList, false);

        go.GetComponent<ChatListItem>().SetInfo(senderName, senderTeam, forTeamOnly, message);
        string msgFor;
        if (forTeamOnly) msgFor = "TEAM";
        else msgFor = "ALL";
        // A popup is made only when the chat popup setting is on, labelled "TEAM" or "ALL".
        if (SettingsManager.Instance.ShowChatPopups)
        {
            AddChatPopup(senderName, senderTeam, msgFor, message);
        }
    }

    #endregion

    #region Score Board Stuff

    /// <summary>
    /// DM and COOP use the single list, while TDM and CTA use the two team lists. Any other match
    /// type shows the outer panel with neither board inside.
    /// </summary>
    public void ShowScoreboard()
    {
        normalScoreboard.SetActive(false);
        teamScoreboard.SetActive(false);

        switch (MatchManager.Instance.currentMatchType)
        {
            case MatchManager.MatchType.DM:
                normalScoreboard.gameObject.SetActive(true);
                break;
            case MatchManager.MatchType.TDM:
                teamScoreboard.gameObject.SetActive(true);
                break;
            case MatchManager.MatchType.COOP:
                normalScoreboard.gameObject.SetActive(true);
                break;
            case MatchManager.MatchType.CTA:
                teamScoreboard.gameObject.SetActive(true);
                break;
        }

        wholeScoreBoard.SetActive(true);
    }

    /// <summary>
    /// Ignored in single player. A new player id gets a pooled row in the list for the mode, and
    /// any teamId other than 0 goes to team1List. A known id keeps its row and only updates it, so
    /// repeated calls never add duplicates.
    /// </summary>
    public void AddScoreEntry(string playerId, string displayName, int kills, int xp, int deaths, int rank, int teamId =
        0)
    {
        if (GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer) return;

        Transform parentToUse = normalList;

        switch (MatchManager.Instance.currentMatchType)
        {
            case MatchManager.MatchType.DM:
                parentToUse = normalList;
                break;
            case MatchManager.MatchType.TDM:
                if (teamId == 0)
                {
                    parentToUse = team0List;
                }
                else parentToUse = team1List;

                break;
            case MatchManager.MatchType.COOP:
                parentToUse = normalList;
                break;
            case MatchManager.MatchType.CTA:

                if (teamId == 0)
                {
                    parentToUse = team0List;
                }
                else parentToUse = team1List;
                break;
        }

        if (!allScoreListItems.ContainsKey(playerId))
        {
            // A full list gives its last row back to the pool before the new one is added, and that
            // row's player no longer maps to it.
            if (parentToUse.childCount > maxRowsScoresList - 1)
            {
                // Rows are re-sorted after every update, so within one list the last child is its
                // lowest-XP row.
                ScoresListItem lastRow = parentToUse.GetChild(parentToUse.childCount - 1).GetComponent<ScoresListItem>();
                allScoreListItems.Remove(lastRow.playerId);
                lastRow.ManualPool();
            }

            GameObject go = ObjectPool.Instance.GetObjectForType(scoresListItemPrefab.name, false);
            go.GetComponent<RectTransform>().localScale = Vector3.one;
            go.transform.SetParent(parentToUse, false);

            allScoreListItems.Add(playerId, go.GetComponent<ScoresListItem>());
        }

        allScoreListItems[playerId].SetInfo(playerId, displayName, kills, xp, deaths, rank);

        // Sorts every tracked row by Xp in descending order and applies the rank as its sibling
        // index. For example, A 50, B 120 and C 80 become B, C, A. The order is taken across all
        // lists together, not per team.
        var items = new List<ScoresListItem>(allScoreListItems.Values);

        var orderedItems = items.OrderByDescending(o => o.Xp).ToList();

        for (int i = 0; i < orderedItems.Count; i++)
        {
            allScoreListItems[orderedItems[i].playerId].transform.SetSiblingIndex(i);
        }
    }

    #endregion

    #region Round Ending Stuff

    public void setRoundEndingText(string text)
    {
        nextRoundText.text = text;
    }

    /// <summary>
    /// Passes false, unlike the rewarded-shotgun path that passes true.
    /// </summary>
    public void BtnPlayAgain()
    {
        GameManager.Instance.SPPlayAgain(false);
    }

    public void Btn_BackToMainMenu()
    {
        switch (GameManager.connectionMode)
        {
            case GameManager.ConnectionModes.SinglePlayer:
                GameManager.Instance.GoBackToMainMenu();
                break;
            case GameManager.ConnectionModes.LAN:
                MyNetManager.Instance.OnPressBack();
                GameManager.Instance.GoBackToMainMenu();
                break;
            // When ProceedToNextRound is set, ShowRoundEndingScreen has already left the room.
            // Clearing the flag here also stops CountAndConnectAgain from starting a quick match
            // after the player returns to the menu.
            case GameManager.ConnectionModes.GooglePlay:
                if (MatchManager.ProceedToNextRound)
                {
                    print("ProceedToNextRound was true so not leaving room");
                    MatchManager.ProceedToNextRound = false;
                    GameManager.Instance.GoBackToMainMenu();
                }
                else
                {
                    PlayGamesPlatform.Instance.RealTime.LeaveRoom();
                    GameManager.Instance.GoBackToMainMenu();
                }

                break;
        }
    }

    #endregion

    #region all UI stuff

    /// <summary>
    /// Player-specific setters below go through this, so calls made for remote or AI players never
    /// change the shared HUD.
    /// </summary>
    public bool CanUpdateUI(Player player)
    {
        return player.isLocal && !player.isAI;
    }

    #endregion

    void OnEnable()
    {
        if (Instance == null)
        {
            print("reassigned instance");
            Instance = this;
        }
    }

    #region FLAG STUFF

    public void HideFlagButton()
    {
        flagButton.SetActive(false);
    }

    public void HideFlagUI()
    {
        overallFlagUI.SetActive(false);
    }

    public void ShowFlagUI()
    {
        overallFlagUI.SetActive(true);
    }

    /// <summary>
    /// The flag is stored here and used later when the button is pressed.
    /// </summary>
    public void ShowFlagButton(Flag flag)
    {
        currentFlag = flag;
        flagButton.gameObject.SetActive(true);
    }

    public void SetFlagTimerText(string time)
    {
        flagTimer.text = time;
    }

    public void ResetFlagUI()
    {
        flag1.sprite = flagNone;
        flag2.sprite = flagNone;
        flag3.sprite = flagNone;
    }

    /// <summary>
    /// Team 0 uses flagA and team 1 uses flagB. flagId 1 to 3 picks which image changes, and any
    /// other flagId resets all three to flagNone. Any other teamID changes nothing. For example,
    /// ChangeFlagIcon(2, 1) sets flag2 to flagB.
    /// </summary>
    public void ChangeFlagIcon(int flagId, int teamID)
    {
        switch (teamID)
        {
            case 0:
                switch (flagId)
                {
                    case 1:
                        flag1.sprite = flagA;
                        break;
                    case 2:
                        flag2.sprite = flagA;
                        break;
                    case 3:
                        flag3.sprite = flagA;
                        break;
                    default:
                        flag1.sprite = flagNone;
                        flag2.sprite = flagNone;
                        flag3.sprite = flagNone;
                        break;
                }

                break;
            case 1:
                switch (flagId)
                {
                    case 1:
                        flag1.sprite = flagB;
                        break;
                    case 2:
                        flag2.sprite = flagB;
                        break;
                    case 3:
                        flag3.sprite = flagB;
                        break;
                    default:
                        flag1.sprite = flagNone;
                        flag2.sprite = flagNone;
                        flag3.sprite = flagNone;
                        break;
                }

                break;
        }
    }

    #endregion

    #region DISPOSAL STUFF

    public void ShowBlastButton()
    {
        blastButton.SetActive(true);
    }

    public void HideBlastButton()
    {
        blastButton.SetActive(false);
    }

    #endregion

    #region PICKUP STUFF

    /// <summary>
    /// Both overloads store the pickup for UserInputPickupButton and show its icon on the button.
    /// </summary>
    public void ShowPickupButton(PickUp pickup, Sprite icon)
    {
        pickupImage.sprite = icon;
        currentPickup = pickup;
        pickupButton.SetActive(true);
    }

    public void ShowPickupButton(DisposedPickup pickup, Sprite icon)
    {
        pickupImage.sprite = icon;
        currentPickup = pickup;
        pickupButton.SetActive(true);
    }

    public void HidePickupButton()
    {
        pickupButton.SetActive(false);
    }

    #endregion

    #region CONTROL STUFF

    public void UserInputBlastButton()
    {
        Player.LocalInstance.throwableController.UserInputExplodeButton();
    }

    public void UserInputSwitchGun()
    {
        Player.LocalInstance.gunController.SwitchGun();
    }

    public void UserInputReloadButton()
    {
        Player.LocalInstance.gunController.Reload();
    }


    /// <summary>
    /// The local player is identified by its GameObject name. The button is hidden even when no
    /// pickup is stored.
    /// </summary>
    public void UserInputPickupButton()
    {
        print("pressed pickup button");
        if (currentPickup != null) currentPickup.PickItUp(Player.LocalInstance.gameObject.name);
        pickupButton.SetActive(false);
    }

    public void UserInputMeleeButton()
    {
        Player.LocalInstance.meleeController.UserInputMeleeButton();
    }

    public void UserInputGrenade()
    {
        Player.LocalInstance.throwableController.UserInputThrowButton();
    }

    /// <summary>
    /// Hands the stored flag's object name to FlagControl, along with this HUD's progress image and
    /// indicator, so FlagControl can show progress there. The button is hidden either way.
    /// </summary>
    public void UserInputFlagButton()
    {
        print("pressed flag button");
        if (currentFlag != null)
            FlagControl.Instance.StartFlagChangeProcess(currentFlag.gameObject.name, progressImage,
                overallProgressIndicator);
        flagButton.SetActive(false);
    }

    /// <summary>
    /// Steps through the zoom levels and wraps to 0 after the last one. For example, with 3 heights
    /// the order is 0, 1, 2, 0.
    /// </summary>
    public void UserInputZoomButton()
    {
        if (currentZoom < (heights.Length - 1))
        {
            currentZoom++;
            UpdateZoom(currentZoom);
        }
        else
        {
            currentZoom = 0;
            UpdateZoom(currentZoom);
        }
    }


    /// <summary>
    /// Also called directly, for example with 0 by SinglePlayerEndingEffect, so currentZoom is
    /// updated here as well. The icon is zoomInSprite only at the last level, from which the next
    /// press wraps back to 0.
    /// </summary>
    public void UpdateZoom(int zoomLevel)
    {
        currentZoom = zoomLevel;
        ClearSight.Instance.SetCameraZoom(heights[zoomLevel], distances[zoomLevel]);

        if (zoomLevel == heights.Length - 1)
        {
            zoomImage.sprite = zoomInSprite;
        }
        else
        {
            zoomImage.sprite = zoomOutSprite;
        }
    }

    #endregion


    /// <summary>
    /// activeInHierarchy is also false when a parent object is inactive, even if the button itself
    /// was set active.
    /// </summary>
    public bool IsFlagButtonActive()
    {
        return flagButton.gameObject.activeInHierarchy;
    }

    public bool IsPickupButtonActive()
    {
        return pickupButton.gameObject.activeInHierarchy;
    }

    public void SetGunIcon(Player player, Sprite icon)
    {
        if (CanUpdateUI(player))
            gunIcon.sprite = icon;
    }

    public void SetSecondaryGunIcon(Player player, Sprite icon)
    {
        if (CanUpdateUI(player))
            secondaryGunIcon.sprite = icon;
    }


    public void SetAmmo(Player player, int ammo)
    {
        if (CanUpdateUI(player))
            remainingAmmo.text = ammo.ToString();
    }

    public void SetMags(Player player, int mags)
    {
        if (CanUpdateUI(player))
            remainingMags.text = mags.ToString();
    }

    /// <summary>
    /// Splits seconds into minutes and a two-digit remainder. For example, 125 becomes "2:05".
    /// </summary>
    public void SetRemainingTime(int seconds)
    {
        int minutes = seconds / 60;
        seconds -= minutes * 60;
        topMiddleText.text = minutes + ":" + seconds.ToString("00");
    }

    /// <summary>
    /// Writes to the same text as SetRemainingTime, so whichever is called last is what shows.
    /// </summary>
    public void SetRemainingEnemies(int enemies)
    {
        topMiddleText.text = enemies + " left";
    }

    public void HideRespawningPanel()
    {
        print("hide respawning panel called");
    }

    /// <summary>
    /// The reload indicator is shown by enabling the RotateSprite component and hidden by disabling
    /// it.
    /// </summary>
    public void StartReloadingIndicator(Player player)
    {
        if (CanUpdateUI(player))
            rotateReloadSprite.enabled = true;
    }

    public void StopReloadingIndicator(Player player)
    {
        if (CanUpdateUI(player))
            rotateReloadSprite.enabled = false;
    }

    /// <summary>
    /// Health goes through an int cast, so a fractional value is truncated, for example 47.8
    /// becomes 47.
    /// </summary>
    public void UpdateHealthBar(Player player)
    {
        if (CanUpdateUI(player))
            healthBar.UpdateValue((int)player.health, player.maxHealth);
    }
}
