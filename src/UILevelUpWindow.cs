/*
 * Runs the level-up choice. It slows play down, offers three upgrades drawn by weight from the
 * GameManager's list, and applies the one the player picks to the main player. Each pick uses up
 * one pending level-up; while any remain, a new set of three is drawn, and when none remain the
 * window closes and normal time resumes. An upgrade either adds to one of five stats or switches
 * on a passive, and the draw skips passives that are already on. _ResidualLvUpCount carries
 * pending picks across calls, so level-ups gained together are worked through one after another.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelUpWindow : MonoBehaviour
{
    public  GameManager     _GameManager;
    
    public  UnitLvUpComponent   _LvComp1;
    public  UnitLvUpComponent   _LvComp2;
    public  UnitLvUpComponent   _LvComp3;
    
    public  Text    _LvComp1_Name;
    public  Text    _LvComp2_Name;
    public  Text    _LvComp3_Name;
    
    public  Text    _LvComp1_Des;
    public  Text    _LvComp2_Des;
    public  Text    _LvComp3_Des;
    
    public  int     _ResidualLvUpCount;
    
    void    Awake()
    {
        _GameManager = GetComponentInParent<GameManager>();
    }
    
    public  void    KickStart()
    {
        // The order matters: slot 2 avoids slot 1's type and slot 3 avoids both, so the slots are
        // generated 1, 2, 3.
        GenerateLvComp1();
        GenerateLvComp2();
        GenerateLvComp3();
        
        _LvComp1_Name.text = _LvComp1._Name;
        _LvComp2_Name.text = _LvComp2._Name;
        _LvComp3_Name.text = _LvComp3._Name;
        
        _LvComp1_Des.text = _LvComp1._Des;
        _LvComp2_Des.text = _LvComp2._Des;
        _LvComp3_Des.text = _LvComp3._Des;
    }
    
    /// <summary>
    /// The three Pick methods are the same apart from the slot they pass to DoSomeThingUp.
    /// </summary>
    public  void    PickLvComp1()
    {
        DoSomeThingUp(_LvComp1);
        // The count drops after the pick is applied. With 3 pending, the third pick brings it to 0
        // and takes the else branch.
        _ResidualLvUpCount--;
        
        if (_ResidualLvUpCount > 0)
            KickStart();
        else
        {
            gameObject.SetActive(false);
            _GameManager._IsGlobalPause = false;
            // Undoes the pause flag and the 0.1 time scale set by CallUILevelUpWindow.
            Time.timeScale = 1;
        }
    }
    
    public  void    PickLvComp2()
    {
        DoSomeThingUp(_LvComp2);
        _ResidualLvUpCount--;
        
        if (_ResidualLvUpCount > 0)
            KickStart();
        else
        {
            gameObject.SetActive(false);
            _GameManager._IsGlobalPause = false;
            Time.timeScale = 1;
        }
    }
    
    public  void    PickLvComp3()
    {
        DoSomeThingUp(_LvComp3);
        _ResidualLvUpCount--;
        
        if (_ResidualLvUpCount > 0)
            KickStart();
        else
        {
            gameObject.SetActive(false);
            _GameManager._IsGlobalPause = false;
            Time.timeScale = 1;
        }
    }
    
    void    DoSomeThingUp(UnitLvUpComponent _LvUpComp)
    {
        // Stat types add _LvUpCount to the matching stat. Every other type is treated as a
        // passive: it is turned on and the passive display is refreshed.
        if (_LvUpComp._TypeLvUpComponent == TypeLvUpComponent.STAT_STR)
        {
            _GameManager._MainPlayer._STR += _LvUpComp._LvUpCount;
        }
        else if (_LvUpComp._TypeLvUpComponent == TypeLvUpComponent.STAT_CON)
        {
            _GameManager._MainPlayer._CON += _LvUpComp._LvUpCount;
        }
        else if (_LvUpComp._TypeLvUpComponent == TypeLvUpComponent.STAT_DEX)
        {
            _GameManager._MainPlayer._DEX += _LvUpComp._LvUpCount;
        }
        else if (_LvUpComp._TypeLvUpComponent == TypeLvUpComponent.STAT_INT)
        {
            _GameManager._MainPlayer._INT += _LvUpComp._LvUpCount;
        }
        else if (_LvUpComp._TypeLvUpComponent == TypeLvUpComponent.STAT_WIS)
        {
            _GameManager._MainPlayer._WIS += _LvUpComp._LvUpCount;
        }
        else
        {
            TurnOnThePassiveOfMainPlayer(_LvUpComp._TypeLvUpComponent);
            _GameManager.SetUserPassiveInfoToDisplay(_GameManager._MainPlayer);
        }
        
        _GameManager._DataManager._BGMManager.SoundPlay(3);
        
        // Secondary stats are recomputed after every pick, stat or passive, so derived values
        // follow the change.
        _GameManager._MainPlayer.DecideUnitPlayerSecondStats();
        _LvUpComp = null;
    }
    
    void    GenerateLvComp1()
    {
        _LvComp1 = GenerateLvUpComp();
    }
    
    void    GenerateLvComp2()
    {
        // Redraws up to 100 times until the type differs from slot 1. If all 100 draws match, the
        // last one is kept, so a repeat is still possible when few types can be drawn.
        for (int i = 0; i < 100; i++)
        {
            _LvComp2 = GenerateLvUpComp();
            
            if (_LvComp2._TypeLvUpComponent != _LvComp1._TypeLvUpComponent)
                break;
        }
    }

    void    GenerateLvComp3()
    {
        for (int i = 0; i < 100; i++)
        {
            _LvComp3 = GenerateLvUpComp();
            
            if (_LvComp3._TypeLvUpComponent != _LvComp1._TypeLvUpComponent &&
                _LvComp3._TypeLvUpComponent != _LvComp2._TypeLvUpComponent)
                break;
        }
    }
    
    /// <summary>
    /// Weighted pick. With weights 5, 3 and 2 the total is 10; a roll of 6 is not &lt; 5, so it
    /// drops to 1, and 1 &lt; 3 selects the second entry. With a total of 0, Random.Range(0, 0)
    /// returns 0, no entry matches, and null comes back.
    /// </summary>
    UnitLvUpComponent       GenerateLvUpComp()
    {
        UnitLvUpComponent       _Picked = null;
        int     _TotalPoss = 0;
        int     _Roll = 0;
        
        // Runs up to 100 draws. A draw whose passive is already on is drawn again; after 100 such
        // rejections the last rejected pick is returned anyway.
        for (int j = 0; j < 100; j++)
        {
            _TotalPoss = 0;
            
            for (int i = 0; i < _GameManager._UnitLvUpComponentList.Count; i++)
            {
                _TotalPoss += _GameManager._UnitLvUpComponentList[i]._Poss;
            }
            
            _Roll = Random.Range(0, _TotalPoss);
            
            for (int i = 0; i < _GameManager._UnitLvUpComponentList.Count; i++)
            {
                if (_Roll < _GameManager._UnitLvUpComponentList[i]._Poss)
                {
                    _Picked = _GameManager._UnitLvUpComponentList[i];
                    break;
                }
                else
                    _Roll -= _GameManager._UnitLvUpComponentList[i]._Poss;
            }
            
            if (_Picked == null)
                break;
            
            // A type with no entry in the passive list counts as off, so it is accepted at once.
            if (CheckThePassiveIsOnOfMainPlayer(_Picked._TypeLvUpComponent) == false)
                break;
        }
        return _Picked;
    }
    
    bool    CheckThePassiveIsOnOfMainPlayer(TypeLvUpComponent _TypeLvUpComponent)
    {
        // Returns _IsOn of the first entry with this type, or false when no entry matches.
        bool    _IsOn = false;
        
        for (int i = 0; i < _GameManager._MainPlayer._CurrPassiveList.Count; i++)
        {
            if (_TypeLvUpComponent == _GameManager._MainPlayer._CurrPassiveList[i]._TypeLvUpComponent)
            {
                _IsOn = _GameManager._MainPlayer._CurrPassiveList[i]._IsOn;
                break;
            }
        }
        
        return _IsOn;
    }
    
    void    TurnOnThePassiveOfMainPlayer(TypeLvUpComponent _TypeLvUpComponent)
    {
        // Only the first entry of the matching type is switched on; with no match nothing changes.
        for (int i = 0; i < _GameManager._MainPlayer._CurrPassiveList.Count; i++)
        {
            if (_TypeLvUpComponent == _GameManager._MainPlayer._CurrPassiveList[i]._TypeLvUpComponent)
            {
                _GameManager._MainPlayer._CurrPassiveList[i]._IsOn = true;
                Debug.Log("_GameManager._MainPlayer._CurrPassiveList[i]._IsOn =true; ");
                break;
            }
        }
    }
    
    public  void    CallUILevelUpWindow(int _UpCount)
    {
        gameObject.SetActive(true);
        // Adds to any picks still pending rather than replacing them, and KickStart draws a fresh
        // set of three.
        _ResidualLvUpCount = _ResidualLvUpCount + _UpCount;
        KickStart();
        
        _GameManager._IsGlobalPause = true;
        // At 0.1 the game keeps running in slow motion behind the window instead of stopping.
        // UIOptionWindow puts this value back when it closes over this window.
        Time.timeScale = 0.1f;
    }
    
}
