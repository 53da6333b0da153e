/*
 * Offers a randomly chosen gem reward for watching a video ad. Opening the window rolls the gem
 * type and amount, shows the matching icon, and stores the pending reward on DataManager as
 * _CurrGemCount and _CurrRewardGemType. SeeAdAndGetGem asks DataManager to show ad 1 and closes;
 * this window never adds gems itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPurchaseGemWindow : MonoBehaviour
{
    public  DataManager     _DataManager;
    public  TitleManager    _TitleManager;
    
    public  GameObject      _UIAdGemObject;
    public  GameObject      _UIAdGemObjectHeart;
    public  GameObject      _UIAdGemObjectTear;
    public  GameObject      _UIAdGemObjectPyramid;
    public  GameObject      _UIAdGemObjectStar;
    public  GameObject      _UIAdGemObjectDiamond;
    
    public  GemType         _GemType;
    public  int             _GemCount;
    public  Text            _GemCountText;
    
    public  void    CallUI()
    {
        _DataManager = DataManager.Instance.GetComponent<DataManager>();
        _TitleManager = GetComponentInParent<TitleManager>();
        
        gameObject.SetActive(true);
        _DataManager._BGMManager.SoundPlay(0);
        SelectGemRandomly();
    }
    
    public  void    CloseUI()
    {
        _DataManager._BGMManager.SoundPlay(1);
        _UIAdGemObject.SetActive(false);
        gameObject.SetActive(false);
    }
    
    void    SelectGemRandomly()
    {
        // Every icon is hidden first, so only the rolled gem's icon ends up visible.
        _UIAdGemObject.SetActive(true);
        _UIAdGemObjectHeart.SetActive(false);
        _UIAdGemObjectTear.SetActive(false);
        _UIAdGemObjectPyramid.SetActive(false);
        _UIAdGemObjectStar.SetActive(false);
        _UIAdGemObjectDiamond.SetActive(false);
        
        // Each else-if rolls again, so the odds chain: Heart 70%, Tear 30% × 68% = 20.4%, Pyramid
        // 30% × 32% × 68% ≈ 6.5%, Star ≈ 2.1%, Diamond ≈ 1.0%.
        if (Random.Range(0, 100) < 70)
        {
            _GemType = GemType.Heart;
            
            // A 200-in-10000 (2%) chance of the large amount. Integer Random.Range excludes its
            // upper bound, so hearts come as 100–199 or 20–39.
            if (Random.Range(0, 10000) < 200)
                _GemCount = Random.Range(100, 200);
            else
                _GemCount = Random.Range(20, 40);
            
            _UIAdGemObjectHeart.SetActive(true);
        }
        else if (Random.Range(0, 100) < 68)
        {
            _GemType = GemType.Tear;
            
            if (Random.Range(0, 10000) < 200)
                _GemCount = Random.Range(50, 100);
            else
                _GemCount = Random.Range(10, 20);
            
            _UIAdGemObjectTear.SetActive(true);
        }
        else if (Random.Range(0, 100) < 68)
        {
            _GemType = GemType.Pyramid;
            
            // The three rarer gems get the large amount on 1000 in 10000 (10%) of rolls: 25–49, or
            // otherwise 7–16.
            if (Random.Range(0, 10000) < 1000)
                _GemCount = Random.Range(25, 50);
            else
                _GemCount = Random.Range(7, 17);
            
            _UIAdGemObjectPyramid.SetActive(true);
        }
        else if (Random.Range(0, 100) < 68)
        {
            _GemType = GemType.Star;
            
            if (Random.Range(0, 10000) < 1000)
                _GemCount = Random.Range(25, 50);
            else
                _GemCount = Random.Range(7, 17);
            
            _UIAdGemObjectStar.SetActive(true);
        }
        else
        {
            _GemType = GemType.Diamond;
            
            if (Random.Range(0, 10000) < 1000)
                _GemCount = Random.Range(25, 50);
            else
                _GemCount = Random.Range(7, 17);
            
            _UIAdGemObjectDiamond.SetActive(true);
        }
        
        _GemCountText.text = "x "+ _GemCount;
        // The pending reward is stored before any ad is shown, so each reopening rerolls it and
        // overwrites the stored values.
        _DataManager._CurrGemCount = _GemCount;
        _DataManager._CurrRewardGemType = _GemType;
    }
    
    public  void    SeeAdAndGetGem()
    {
        _DataManager.ShowVideoAd(1);
        CloseUI();
    }
    
}
