/*
 * Top HUD for turn-based multiplayer. It drives two PlayerInfoContainers, index 0 for the local
 * player and 1 for the rival, and a turn countdown. Initialize fills names, photos and flags and
 * picks the online or offline timer object. ResetTimmer refills the countdown and marks whose turn
 * it is. StartTimmer and PauseTimmer toggle the countdown, and FixedUpdate runs it and sends a
 * message once it reaches zero.
 */
using UnityEngine;

public class MultiTurnBaseTopInfoContaier : MonoBehaviour {

    public PlayerInfoContainer[] playerInfos;   //0 : my, 1 : rival
    public UISprite timmerSprite;
    public UILabel timmerLabel;
    public UILabel setLabel;

    public UILabel offlineBattleSetLabel;

    public float currentTime;
    public bool isStartTimmer;
    public GameObject eventListener;
    public string eventListenerFunction;

    public GameObject timmer;
    public GameObject offLineBattleTimmer;



    public void Initialize() {

        // With no network player, or in offline battle, names fall back to "PLAYER1"/"PLAYER2".
        // There is no photo, and the empty flag name hides the flag.
        if (NetworkManager.Instance.myPlayer == null || GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {
            playerInfos[0].Initialize(NetworkManager.Instance.myPlayer != null ? NetworkManager.Instance.myPlayer.DisplayName : "PLAYER1"
                , null
                , string.Empty);
            playerInfos[1].Initialize(NetworkManager.Instance.rivalPlayer != null ? NetworkManager.Instance.rivalPlayer.DisplayName : "PLAYER2"
                , null
                , string.Empty);

        }
        else {
            playerInfos[0].Initialize(NetworkManager.Instance.myPlayer.DisplayName
                , NetworkManager.Instance.myPlayer.BigPhoto
                , CountryCodeDatabase.GetNationalFlagName(Common.mainUserInfo.countryCode));
            playerInfos[1].Initialize(NetworkManager.Instance.rivalPlayer.DisplayName
                , NetworkManager.Instance.rivalPlayer.BigPhoto
                , CountryCodeDatabase.GetNationalFlagName(NetworkManager.Instance.rivalCountryCode));

        }

        if (GameManager.Instance.gamePlayMode == GamePlayMode.OfflineBattle) {
            timmer.SetActive(false);
            offLineBattleTimmer.SetActive(true);
        }
        else {
            timmer.SetActive(true);
            offLineBattleTimmer.SetActive(false);
        }
    }

    //점수에 대한 처리를 한다. 
    public void ResetScore(bool myPlayer, int addScore) {
		// true selects index 0, the local player, and false selects the rival. The same mapping is
		// used below.
		playerInfos[myPlayer ? 0 : 1].ResetScore(addScore);
    }

    //슛오프시에 거리에 대한 처리를 한다. 
    public void SetShootOffValue(bool myPlayer ,float value) {

		playerInfos[myPlayer ? 0 : 1].SetShootOffValue(value);
    }

    public void ResetShootOfValue(bool myPlayer) {

	playerInfos[myPlayer ? 0 : 1].ResetShootOffValue();
        
    }

    //id가 내 id가 맞으면 turn을 my로 설정한다. 
    public void ResetTimmer(bool isMyPlayer) {

        // This only refills the countdown and pauses it. StartTimmer must be called to run it.
        timmerSprite.fillAmount = 1f;
        timmerLabel.text = Common.multiMaxTime.ToString();
        currentTime = Common.multiMaxTime;
        isStartTimmer = false;

        playerInfos[0].SetTurrn(isMyPlayer);
        playerInfos[1].SetTurrn(!isMyPlayer);
    }

    public void StartTimmer() {
        isStartTimmer = true;
    }

    public void PauseTimmer() {
        isStartTimmer = false;
    }

    void FixedUpdate() {
        if (isStartTimmer) {
            currentTime -= Time.deltaTime;
            if (currentTime <= 0f) {
                currentTime = 0f;
            }
            // The fill is the ratio of remaining to maximum time. For example, 5 of 20 seconds
            // gives 0.25.
            timmerSprite.fillAmount = currentTime / (float)Common.multiMaxTime;
            // Adding 0.4 before rounding to whole seconds raises the shown number early. For
            // example, 4.2 seconds becomes 4.6 and shows "5".
            timmerLabel.text = (currentTime + 0.4).ToString("0");

            // The flag is cleared after sending, so the listener is called once per countdown.
            // eventListener must be set.
            if (currentTime <= 0f) {
                eventListener.SendMessage(eventListenerFunction);
                isStartTimmer = false;
            }
        }
    }
}
