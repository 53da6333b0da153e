/*
 * Runs the options menu used in both the title scene (scene 0) and the game scene (scene 1): music
 * and sound toggles, leaderboard, quit, and, in the game scene, a return to the title. Opening the
 * menu stops time and, in the game scene, sets the global pause. Closing it restores either normal
 * time or the level-up window's slow motion, depending on whether that window is still open.
 * DataManager._SceneNum decides which manager is looked up among the parents.
 */
using UnityEngine;

public class UIOptionWindow : MonoBehaviour
{
    public  DataManager _DataManager;
    public  TitleManager    _TitleManager;
    public  GameManager    _GameManager;
    
    public  GameObject      _MusicOn;
    public  GameObject      _MusicOff;
    
    public  GameObject      _SoundOn;
    public  GameObject      _SoundOff;
    
    public  GameObject      _GoToTitleObj;
    
    void    Awake()
    {
        _DataManager = DataManager.Instance.GetComponent<DataManager>();
        
        // Only one of _TitleManager and _GameManager is looked up, chosen by scene number. Any
        // other scene number leaves both fields as they were.
        if (DataManager._SceneNum == 0)
            _TitleManager = GetComponentInParent<TitleManager>();
        else if (DataManager._SceneNum == 1)
            _GameManager = GetComponentInParent<GameManager>();
        
    }
    
    void    Update()
    {
        // Escape, the Android back button, closes the window even while it is not the active menu;
        // CloseUIWindow resets timeScale to 1, or to 0.1 under the level-up window.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseUIWindow();
        }
    }
    
    public  void    CallUIWindow()
    {
        gameObject.SetActive(true);
        _DataManager = DataManager.Instance.GetComponent<DataManager>();
        
        if (DataManager._SceneNum == 0)
        {
            _TitleManager = GetComponentInParent<TitleManager>();
            // The return-to-title object is shown only in the game scene, the one scene where
            // _GameManager is looked up.
            _GoToTitleObj.SetActive(false);
        }
        else if (DataManager._SceneNum == 1)
        {
            _GameManager = GetComponentInParent<GameManager>();
            _GoToTitleObj.SetActive(true);
            // The pause is set through the DataManager's GameManager reference, not through the
            // _GameManager field found just above.
            _DataManager._GameManager._IsGlobalPause = true;
        }
        
        _DataManager._BGMManager.SoundPlay(0);
        // Time is fully stopped in both scenes; CloseUIWindow restores it to 1, or to the level-up
        // window's 0.1 slow motion and pause while that window still waits for a choice.
        Time.timeScale = 0;
    }
    
    public  void    CloseUIWindow()
    {
        gameObject.SetActive(false);
        _DataManager._BGMManager.SoundPlay(1);
        
        if (DataManager._SceneNum == 1)
        {
            _DataManager._GameManager._IsGlobalPause = false;
        }
        
        Time.timeScale = 1;
        // This check comes after time is reset to 1, so an active level-up window gets back both
        // its pause flag and its 0.1 scale.
        if (DataManager._SceneNum == 1 && _DataManager._GameManager._UILevelUpWindow.gameObject.activeSelf)
        {
            _DataManager._GameManager._IsGlobalPause = true;
            Time.timeScale = 0.1f;
        }
    }
    
    public  void    ExitGame()
    {
        _DataManager._BGMManager.SoundPlay(0);
        _DataManager.SavePlayerData();
        Application.Quit();
    }
    
    public  void    ShowRankBoard()
    {
        // Signs in first, then asks for the leaderboard with argument 99, where the game-over
        // window passes 0.
        _DataManager.SignIn();
        _DataManager._BGMManager.SoundPlay(0);
        _DataManager.PlzShowLeaderboardUI(99);
    }
    
    public  void    ToggleMusicOnOff()
    {
        _DataManager._BGMManager.SoundPlay(0);
        
        // Turning music off stops the current audio source at once. Turning it on restarts music
        // for the current scene number. The click sound plays before either change.
        if (_DataManager._BGMManager._MusicOn == true)
        {
            _DataManager._BGMManager._MusicOn = false;
            _MusicOn.SetActive(false);
            _MusicOff.SetActive(true);
            _DataManager._BGMManager._CurrAudioSource.Stop();
        }
        else
        {
            _DataManager._BGMManager._MusicOn = true;
            _MusicOn.SetActive(true);
            _MusicOff.SetActive(false);
            _DataManager._BGMManager.MusicStart(DataManager._SceneNum);
        }
    }
    
    public  void    ToggleSoundOnOff()
    {
        // The click is played only in the switch-on branch, after the flag is set; switching sound
        // off plays nothing.
        if (_DataManager._BGMManager._SoundOn == true)
        {
            _DataManager._BGMManager._SoundOn = false;
            _SoundOn.SetActive(false);
            _SoundOff.SetActive(true);
        }
        else
        {
            _DataManager._BGMManager._SoundOn = true;
            _SoundOn.SetActive(true);
            _SoundOff.SetActive(false);
            _DataManager._BGMManager.SoundPlay(0);
        }
    }
    
    public  void    GoToTitle()
    {
        _DataManager._BGMManager.SoundPlay(0);
        // Returning to the title goes through the game manager's controller. It relies on
        // _GameManager, which is set only in scene 1.
        _GameManager._TheController.ReloadTitleSceneWithDeletion();
    }
    
}
