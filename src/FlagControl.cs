/*
 * Runs a three-flag capture mode. MyStart finds the flags by tag, then either hides the flags and
 * their UI or shows the UI. A local capture runs a five-second coroutine that freezes the local
 * player, then IChangedFlag broadcasts the change and applies it through FlagChanged, the same
 * method that applies remote changes. After each change, the countdown from maxTime starts if one
 * team holds every flag and stops otherwise. When the countdown reaches zero it completes the
 * round and shows the winner. The flags array, remainingTime and the repeating invoke are the
 * state these methods share.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FlagControl : MonoBehaviour {

    /// <summary>
    /// Set on enable only while it is empty, so the first enabled instance stays the shared one.
    /// </summary>
    public static FlagControl Instance;

    public GameObject[] flags;

    /// <summary>
    /// Counts seconds left. StartCountdown resets it to maxTime and DecreaseOneSecond lowers it.
    /// </summary>
    public int remainingTime;
    public int maxTime = 30;

    public AudioClip countdownStartAudio;
    public AudioClip countdownStopAudio;
    public AudioClip flagCaptureAudio;

    private bool timerRunning; // whether the timer is running



    private void OnEnable() {
        if(Instance == null) {
            Instance = this;
        }
    }

    /// <summary>
    /// This must run before FlagChanged, getWinningTeam or getDominatingTeam, because they index
    /// into flags.
    /// </summary>
    public void MyStart(bool isAFlagGame) {

        flags = GameObject.FindGameObjectsWithTag("Flag");
        // A countdown left running by an earlier match must not end this one, nor show its time.
        CancelInvoke("DecreaseOneSecond");
        HudManager.Instance.SetFlagTimerText(string.Empty);

        if(isAFlagGame) {
            ItIsAFlagGame();
        } else {
            NotAFlagGame();
        }
    }

    public void NotAFlagGame() {
        foreach(GameObject g in flags) {
            g.SetActive(false);
        }

        HudManager.Instance.HideFlagUI();

        HudManager.Instance.HideFlagButton();
    }
    
    public void ItIsAFlagGame() {
        HudManager.Instance.ShowFlagUI();
    }

    /// <summary>
    /// The change is sent to other clients first and then applied here through FlagChanged, the
    /// same path that received messages take.
    /// </summary>
    public void IChangedFlag(string flagGoName, int newOwnerTeam) {
        MessageManager.Instance.SendFlagChangedMessage(flagGoName, newOwnerTeam);

        FlagChanged(flagGoName, newOwnerTeam);
    }


    public void FlagChanged(string flagGoName, int newOwnerTeam) {
        print("FlagChanged " + flagGoName + " to team " + newOwnerTeam);
        
        Flag f = new Flag();

        // The first three flags are compared by GameObject name, and a later match overrides an
        // earlier one. At least three flags must have been found, or the indexing throws.
        if(flags[0].name == flagGoName) {
            f = flags[0].GetComponent<Flag>();
        }
        if(flags[1].name == flagGoName) {
            f = flags[1].GetComponent<Flag>();
        }
        if(flags[2].name == flagGoName) {
            f = flags[2].GetComponent<Flag>();
        }

        f.changeFlag(newOwnerTeam);

        print("winning team is " + getWinningTeam());
        
        // 999 means the flags are not all held by one team. Owners 0,0,1 give 999 and stop the
        // countdown; owners 0,0,0 give 0 and start it. Another change while one team still holds
        // every flag restarts the countdown from maxTime.
        if(getWinningTeam() != 999) {
            SanUtils.PlaySound(countdownStartAudio, GetComponent<AudioSource>());
            Instance.StartCountdown();
        } else {
            print("Stopping countdown");
            Instance.StopCountdown();
        }

    }



    private void StopCountdown() {
        // The stop sound plays only if a countdown was actually running; otherwise this change
        // counts as a plain capture and the capture sound plays.
        if(IsInvoking("DecreaseOneSecond")) {
            SanUtils.PlaySound(countdownStopAudio, GetComponent<AudioSource>());
            CancelInvoke("DecreaseOneSecond");
        } else {
            SanUtils.PlaySound(flagCaptureAudio, GetComponent<AudioSource>());
        }
        
        timerRunning = false;
        HudManager.Instance.SetFlagTimerText(string.Empty);
    }

    void StartCountdown() {
        timerRunning = true;
        remainingTime = maxTime;
        
        HudManager.Instance.SetFlagTimerText(remainingTime.ToString());

        // The first tick comes after one second, then one every second. With maxTime 30, the round
        // ends 30 seconds after one team holds every flag. A running countdown is cancelled first,
        // so a restart does not tick twice a second.
        CancelInvoke("DecreaseOneSecond");
        InvokeRepeating("DecreaseOneSecond", 1f, 1f);
    }

    void DecreaseOneSecond() {
        remainingTime--;

        HudManager.Instance.SetFlagTimerText(remainingTime.ToString());

        // Because the test is for exactly zero, the round ends once, and the repeat is cancelled
        // straight after.
        if(remainingTime == 0) {
            print("Round Complete");
            MatchManager.Instance.RoundComplete();
            if(IsInvoking("DecreaseOneSecond")) {
                CancelInvoke("DecreaseOneSecond");
            }

            if(getWinningTeam() != 999) {
                // Team 0 is shown as A; any other winning ID is shown as B.
                if(getWinningTeam() == 0) {
                    HudManager.Instance.setRoundEndingText("Team A Wins");
                } else {
                    HudManager.Instance.setRoundEndingText("Team B Wins");
                }
            }
        }
    }



    /// <summary>
    /// Only owners 0 and 1 are counted; any other owner ID adds to neither team. Owners 0,1,999 tie
    /// 1–1 and give 999, while owners 0,0,1 give 0.
    /// </summary>
    public int getDominatingTeam() {
        int ownerA = flags[0].GetComponent<Flag>().getOwnerTeamID();
        int ownerB = flags[1].GetComponent<Flag>().getOwnerTeamID();
        int ownerC = flags[2].GetComponent<Flag>().getOwnerTeamID();

        int countA = 0;
        int countB = 0;

        if(ownerA == 0) {
            countA++;
        }
        if(ownerB == 0) {
            countA++;
        }
        if(ownerC == 0) {
            countA++;
        }

        if(ownerA == 1) {
            countB++;
        }
        if(ownerB == 1) {
            countB++;
        }
        if(ownerC == 1) {
            countB++;
        }


        if(countA == countB) {
            return 999;
        } else if(countA > countB) {
            return 0;
        } else {
            return 1;
        }
    }


    public int getWinningTeam() {
        int ownerA = flags[0].GetComponent<Flag>().getOwnerTeamID();
        int ownerB = flags[1].GetComponent<Flag>().getOwnerTeamID();
        int ownerC = flags[2].GetComponent<Flag>().getOwnerTeamID();

        // all flags owned by the same team
        if(ownerA != 999 && ownerA == ownerB && ownerA == ownerC) {
            return ownerA;
        } else {
            return 999;
        }
    }



    public void StartFlagChangeProcess(string flagGOName, Image progressImage, GameObject hideWhenDone) {
        StartCoroutine(FlagChangeCoroutine(flagGOName, progressImage, hideWhenDone));
    }

    IEnumerator FlagChangeCoroutine(string flagGOName, Image progressImage, GameObject hideWhenDone) {

        Player.LocalInstance.CannotMove = true;

        hideWhenDone.SetActive(true);

        // The bar advances in 100 ms steps for 5000 ms, 50 ticks in all, filling 0, 0.02, … up to
        // 0.98 before it is hidden. Death ends the loop early.
        float msToWait = 5000.0f;
        float msCounter = 0.0f;
        float progressUpdateEveryMS = 100.0f;
        while(msCounter < msToWait) {
            progressImage.GetComponent<Image>().fillAmount = msCounter / msToWait;
            yield return new WaitForSeconds(progressUpdateEveryMS / 1000);
            msCounter += progressUpdateEveryMS;
            if(Player.LocalInstance.dead) {
                break;
            }
        }

        hideWhenDone.SetActive(false);
        // After a death the capture is not applied and CannotMove is left as it is here. Otherwise
        // movement is restored and the flag goes to the local player's team.
        if(!Player.LocalInstance.dead) {
            Player.LocalInstance.CannotMove = false;
            IChangedFlag(flagGOName, Player.LocalInstance.teamID);
        }

        yield return null;
    }



    /// <summary>
    /// Only the exact string "B" gives 1; any other string, including null, gives 0.
    /// </summary>
    public static int TeamStringToInt(string team) {
        if(team == "B") {
            return 1;
        } else {
            return 0;
        }
    }

}
