/*
 * Prompts for a store review. On acceptance it opens the store page, sets _AlreadyReview on
 * DataManager, saves, and hides itself.
 */
using UnityEngine;

public class UIReviewWindow : MonoBehaviour
{
    private GameManager _GameManager;
    private TitleManager _TitleManager;
    private DataManager _DataManager;
    
    void    Awake()
    {
        _DataManager = DataManager.Instance.GetComponent<DataManager>();
        
        if (DataManager._SceneNum == 0)
            _TitleManager = GetComponentInParent<TitleManager>();
        else if (DataManager._SceneNum == 1)
            _GameManager = GetComponentInParent<GameManager>();
    }
    
    public void CallUI()
    {
        gameObject.SetActive(true);
        _DataManager._BGMManager.SoundPlay(0);
    }
    
    public void CloseUI()
    {
        _DataManager._BGMManager.SoundPlay(1);
        gameObject.SetActive(false);
    }
    
    public void GoReview()
    {
        _DataManager._BGMManager.SoundPlay(0);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.RALVOLOR.PlanetRoyale");
        // The flag is saved immediately after opening the page, so it is kept even if the app is
        // left while the store is open.
        _DataManager._AlreadyReview = true;
        _DataManager.SavePlayerData();
        gameObject.SetActive(false);
    }
    
}
