/*
 * Runs the title scene. Start binds this manager to the DataManager singleton, loads the saved
 * player data, hides the menu, starts title music and sometimes opens the review window. Update
 * copies the player's currency counts into text fields every frame and opens the option window on
 * Escape. DropCharacter stores the chosen game mode, switches the background planet and resolves
 * the character. For a character type other than Random it sets the scene number to 1 and loads
 * scene 1 asynchronously, while a loading camera moves in step with load progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour
{
    public Camera       _MainCamera;

    public DataManager      _DataManager;
    public UISelectedCharacter _UISelectedCharacter;

    public UIReviewWindow _UIReviewWindow;

    //======================================================
    // UI
    public GameObject _BTNRoot;
    public GameObject _CharInfo;
    public GameObject _MassCover;
    public AnimatedButton _DropBTN;
    public AnimatedButton _DropBTNTeamDeathMatch;
    public AnimatedButton _DropBTNBattleRoyale;

    public GameObject _Mars;
    public GameObject _Earth;

    public UIOptionWindow _UIOptionWindow;

    public GameObject _UserGemInfoObjects;
    public Text _UserHeartText;
    public Text _UserTearText;
    public Text _UserPyraText;
    public Text _UserStarText;
    public Text _UserDiamondText;
    public Text _BuyPriceText;
    public List<GameObject> _BuyGemObjList;
    public Text _OutOfGemText;

    //======================================================
    // Loading
    public Camera _LoadingCamera;
    public GameObject _DotObj;
    public GameObject _CallUIStatusBTN;

    Vector3 _tempCamPosition;
    public GameObject _LoadingSlider;

    // Use this for initialization
    void Start ()
    {
        //==================================================
        // DataManager 셋팅
        _DataManager = DataManager.Instance.GetComponent<DataManager>();
        // DataManager keeps a reference back to this manager, and its BGMManager must be on the
        // same GameObject.
        _DataManager._TitleManager = this;
        _DataManager._BGMManager = _DataManager.GetComponent<BGMManager>();
        _DataManager.LoadPlayerData();
        TurnOffUI();
        _DataManager._BGMManager.MusicStart(0);

        // 리뷰창 팝업
        _UserGemInfoObjects.SetActive(false);
        // The review prompt needs three things: no review given yet, more than 10 plays, and a 20
        // in 100 roll, since the int range covers 0..99.
        if (!_DataManager._AlreadyReview && _DataManager._PlayCount > 10 && Random.Range(0, 100) < 20)
        {
            _UIReviewWindow.CallUI();
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Appending "" converts each number to a string; this is redone every frame, so changes in
        // DataManager show up at once.
        _UserHeartText.text = _DataManager._UserHeart + "";
        _UserTearText.text = _DataManager._UserTear + "";
        _UserPyraText.text = _DataManager._UserPyramid + "";
        _UserStarText.text = _DataManager._UserStar + "";
        _UserDiamondText.text = _DataManager._UserDiamond + "";

        // Only opens the window when it is not already active, so pressing Escape again does not
        // call it twice.
        if (Input.GetKeyDown(KeyCode.Escape) && _UIOptionWindow.gameObject.activeSelf == false)
        {
            _UIOptionWindow.CallUIWindow();
        }

    }

    /// <summary>
    /// _Mode 0 selects Stage with Mars, 1 selects BattleRoyale with Earth and 2 selects
    /// TeamDeathMatch with Earth; any other value leaves the game mode and the planets as they
    /// were.
    /// </summary>
    public void DropCharacter(int _Mode)
    {
        //========================================================
        // 배경 셋팅
        if(_Mode == 0)
        {
            _DataManager._CurrGameMode = GameMode.Stage;
            _Mars.SetActive(true);
            _Earth.SetActive(false);
        }
        else if(_Mode == 1)
        {
            _DataManager._CurrGameMode = GameMode.BattleRoyale;
            _Mars.SetActive(false);
            _Earth.SetActive(true);
        }
        else if (_Mode == 2)
        {
            _DataManager._CurrGameMode = GameMode.TeamDeathMatch;
            _Mars.SetActive(false);
            _Earth.SetActive(true);
        }

        //========================================================
        // 플레이어 캐릭터 셋팅
        if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Random)
        {
            // In the Random branch a video ad is shown and the character type is resolved, but
            // this method does not load the scene for that case.
            Debug.Log("random!");
            _DataManager.ShowVideoAd(0);
            _DataManager.SetRandomCharTypeToCertainType();
            _DataManager._BGMManager.SoundPlay(2);
            // The int overload excludes 3, so the music track is 1 or 2.
            _DataManager._BGMManager.MusicStart(Random.Range(1, 3));
            _DataManager._PlayCount++;
        }
        else
        {
            _DataManager.SetRandomCharTypeToCertainType();
            _DataManager._BGMManager.SoundPlay(2);
            _DataManager._BGMManager.MusicStart(Random.Range(1, 3));
            _DataManager._PlayCount++;
            // The scene number is set before loading starts, so components in scene 1 that read
            // DataManager._SceneNum see the new value.
            DataManager._SceneNum = 1;
            SceneLoadGo();
        }

        _MassCover.SetActive(true);
        _DropBTN.enabled = false;
        _DropBTNBattleRoyale.enabled = false;
    }
    public void TurnOffUI()
    {
        _BTNRoot.SetActive(false);
        _CharInfo.SetActive(false);

    }
    public void TurnOnUI()
    {
        _BTNRoot.SetActive(true);
        _CharInfo.SetActive(true);
    }
    public void SceneLoadGo()
    {
        StartCoroutine(SceneLoad());
    }

    IEnumerator SceneLoad()
    {
        _MainCamera.gameObject.SetActive(false);
        _LoadingCamera.gameObject.SetActive(true);

        // Waits one frame so the camera swap is rendered before loading begins.
        yield return null;
        _tempCamPosition = _LoadingCamera.transform.localPosition;
        AsyncOperation async = SceneManager.LoadSceneAsync(1);
        while (!async.isDone)
        {
            yield return null;
            // The position written here is the one computed in the previous pass, so the camera
            // lags the progress by one frame.
            _LoadingCamera.transform.localPosition = _tempCamPosition;
            // At progress 0 the z value is -300000, at 0.5 it is -157500 and at 0.9 it is -43500.
            _tempCamPosition.z = -300000 + 285000 * async.progress;
            print(async.progress);
        }
    }

    public int CalGemUpPrice(int _CurrGem)
    {
        // One step above the current value costs ten times that step: a current value of 3 gives
        // (3 + 1) × 10 = 40.
        return (_CurrGem + 1) * 10;
    }


}
