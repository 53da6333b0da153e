/*
 * Shows the character status panel and keeps its labels current in two scenes, chosen by the
 * static DataManager._SceneNum. Scene 0 reads the stored character and its _VirtualUnitPlayer from
 * DataManager and lets the player buy stat gems. Scene 1 reads the live main player from
 * GameManager and hides the gem buying controls. CallUIStatusWindow opens the panel, sets up the
 * scene's state and saves. While the panel is active, Update rewrites every label each frame, so a
 * StatUpGem purchase shows on the next frame. CloseUIStatusWindow clears the pause flag and time
 * scale that opening sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStatusWindow : MonoBehaviour
{
    /// <summary>
    /// Reached through DataManager.Instance in Awake. Player data, the currencies, the EXP table
    /// and the _BGMManager used for sounds all come through it.
    /// </summary>
    public DataManager _DataManager;
    /// <summary>
    /// Used only in scene 0, for CalGemUpPrice in both Update and StatUpGem.
    /// </summary>
    public TitleManager _TitleManager;
    /// <summary>
    /// Used only in scene 1, for the live _MainPlayer and the _IsGlobalPause flag.
    /// </summary>
    public GameManager _GameManager;

    /// <summary>
    /// Parent of the UnitGemUI entries. DealyedGemUISetter turns it on in scene 0. Opening in scene
    /// 1 and closing turn it off, and both of those check it for null first.
    /// </summary>
    public GameObject _UnitGemUIRoot;

    public Text _NameText;
    public Text _DetailDesText;

    public Text LvText;
    public Text ExpText;
    public Text HPText;
    public Text MPText;
    public Text PHYSDMGText;
    public Text MGDMGText;
    public Text MGRESText;
    public Text MoveSPDText;
    public Text CoolTimeText;

    public Text STRText;
    public Text CONText;
    public Text DEXText;
    public Text INTText;
    public Text WISText;    
    public Text STRGemText;
    public Text CONGemText;
    public Text DEXGemText;
    public Text INTGemText;
    public Text WISGemText;
    /// <summary>
    /// CallUIStatusWindow turns these five objects on in scene 0 and off in scene 1, so gem buying
    /// is offered only where _TitleManager is available.
    /// </summary>
    public GameObject STRGemUpObj;
    public GameObject CONGemUpObj;
    public GameObject DexGemUpObj;
    public GameObject INTGemUpObj;
    public GameObject WISGemUpObj;
    public Text STRGemPriceText;
    public Text CONGemPriceText;
    public Text DEXGemPriceText;
    public Text INTGemPriceText;
    public Text WISGemPriceText;

    /// <summary>
    /// DealyedGemUISetter refills this from the children of _UnitGemUIRoot, replacing any value set
    /// in the inspector.
    /// </summary>
    public UnitGemUI[] _UnitGemUIs;

    void Awake()
    {
        _DataManager = DataManager.Instance.GetComponent<DataManager>();
        // Only the manager that matches the current scene is looked up among the parents. The
        // other one keeps whatever the inspector gave it and is not used in that scene.
        if (DataManager._SceneNum == 0)
        {            
            _TitleManager = GetComponentInParent<TitleManager>();
        }
        else if (DataManager._SceneNum == 1)
        {            
            _GameManager = GetComponentInParent<GameManager>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }

        // Scene 0 readout. Level, EXP and stats come from _VirtualUnitPlayer, while the name, gem
        // counts and description come from _CurrCharacterInfo.
        if (DataManager._SceneNum == 0)
        {
            _NameText.text = "" + _DataManager._CurrCharacterInfo._Name;
            LvText.text = "Lv. " + _DataManager._VirtualUnitPlayer._CurrLevel + "";
            // EXP is shown relative to the current level. The first number is CurrEXP minus the
            // table entry one level below; the second is the gap between the two entries. For
            // example, with table values 100 at index 1 and 250 at index 2, level 2 with 180 EXP
            // shows "80/ 150". The level must be at least 1 and below the table length, or the
            // lookup is out of range.
            ExpText.text = _DataManager._VirtualUnitPlayer._CurrEXP - _DataManager._ExpTable[_DataManager._VirtualUnitPlayer._CurrLevel - 1] + "/ " + (_DataManager._ExpTable[_DataManager._VirtualUnitPlayer._CurrLevel] - _DataManager._ExpTable[_DataManager._VirtualUnitPlayer._CurrLevel - 1]);
            HPText.text = _DataManager._VirtualUnitPlayer._CurrHP + "/ " + _DataManager._VirtualUnitPlayer._MaxHP;
            MPText.text = _DataManager._VirtualUnitPlayer._CurrMP + "/ " + _DataManager._VirtualUnitPlayer._MaxMP;

            PHYSDMGText.text = _DataManager._VirtualUnitPlayer._BasicPhysicalDMG + "";
            MGDMGText.text = _DataManager._VirtualUnitPlayer._BasicMagicDMG + "";
            MGRESText.text = _DataManager._VirtualUnitPlayer._BasicMagicResistance + "";
            MoveSPDText.text = _DataManager._VirtualUnitPlayer._BasicSPD + "";
            CoolTimeText.text = _DataManager._VirtualUnitPlayer._BasicCoolTime + "";

            STRText.text = _DataManager._VirtualUnitPlayer._STR + "";
            CONText.text = _DataManager._VirtualUnitPlayer._CON + "";
            DEXText.text = _DataManager._VirtualUnitPlayer._DEX + "";
            INTText.text = _DataManager._VirtualUnitPlayer._INT + "";
            WISText.text = _DataManager._VirtualUnitPlayer._WIS + "";
            STRGemText.text = "+ " + _DataManager._CurrCharacterInfo._STRGem + "";
            CONGemText.text = "+ " + _DataManager._CurrCharacterInfo._CONGem + "";
            DEXGemText.text = "+ " + _DataManager._CurrCharacterInfo._DEXGem + "";
            INTGemText.text = "+ " + _DataManager._CurrCharacterInfo._INTGem + "";
            WISGemText.text = "+ " + _DataManager._CurrCharacterInfo._WISGem + "";

            // Each price is the cost of the next gem for that stat, computed by _TitleManager from
            // the character's current gem count.
            STRGemPriceText.text = "" + _TitleManager.CalGemUpPrice(_DataManager._CurrCharacterInfo._STRGem);
            CONGemPriceText.text = "" + _TitleManager.CalGemUpPrice(_DataManager._CurrCharacterInfo._CONGem);
            DEXGemPriceText.text = "" + _TitleManager.CalGemUpPrice(_DataManager._CurrCharacterInfo._DEXGem);
            INTGemPriceText.text = "" + _TitleManager.CalGemUpPrice(_DataManager._CurrCharacterInfo._INTGem);
            WISGemPriceText.text = "" + _TitleManager.CalGemUpPrice(_DataManager._CurrCharacterInfo._WISGem);
            _DetailDesText.text = _DataManager._CurrCharacterInfo._DetailDes;
        }
        else if (DataManager._SceneNum == 1)
        {
            _NameText.text = "" + _DataManager._CurrCharacterInfo._Name;
            // The name tint lowers green and blue by _ChaoCount percent. A count of 30 gives (1,
            // 0.7, 0.7), 100 or more clamps to pure red, and zero or below clamps to white.
            _NameText.color = new Color(1, Mathf.Clamp(1 - (_GameManager._MainPlayer._ChaoCount / 100.0f), 0, 1), Mathf.Clamp(1 - (_GameManager._MainPlayer._ChaoCount / 100.0f), 0, 1), 1);

            // Scene 1 readout. Every stat and gem count comes from the live main player; only the
            // name and description still come from DataManager's current character.
            LvText.text = "Lv. " + _GameManager._MainPlayer._CurrLevel + "";
            ExpText.text = _GameManager._MainPlayer._CurrEXP - _DataManager._ExpTable[_GameManager._MainPlayer._CurrLevel - 1] + "/ " + (_DataManager._ExpTable[_GameManager._MainPlayer._CurrLevel] - _DataManager._ExpTable[_GameManager._MainPlayer._CurrLevel - 1]);
            HPText.text = _GameManager._MainPlayer._CurrHP + "/ " + _GameManager._MainPlayer._MaxHP;
            MPText.text = _GameManager._MainPlayer._CurrMP + "/ " + _GameManager._MainPlayer._MaxMP;

            PHYSDMGText.text = _GameManager._MainPlayer._BasicPhysicalDMG + "";
            MGDMGText.text = _GameManager._MainPlayer._BasicMagicDMG + "";
            MGRESText.text = _GameManager._MainPlayer._BasicMagicResistance + "";
            MoveSPDText.text = _GameManager._MainPlayer._BasicSPD + "";
            CoolTimeText.text = _GameManager._MainPlayer._BasicCoolTime + "";

            STRText.text = _GameManager._MainPlayer._STR + "";
            CONText.text = _GameManager._MainPlayer._CON + "";
            DEXText.text = _GameManager._MainPlayer._DEX + "";
            INTText.text = _GameManager._MainPlayer._INT + "";
            WISText.text = _GameManager._MainPlayer._WIS + "";
            STRGemText.text = "+ " + _GameManager._MainPlayer._STRGem + "";
            CONGemText.text = "+ " + _GameManager._MainPlayer._CONGem + "";
            DEXGemText.text = "+ " + _GameManager._MainPlayer._DEXGem + "";
            INTGemText.text = "+ " + _GameManager._MainPlayer._INTGem + "";
            WISGemText.text = "+  " + _GameManager._MainPlayer._WISGem + "";
            _DetailDesText.text = _DataManager._CurrCharacterInfo._DetailDes;
        }
    }

    public void CallUIStatusWindow()
    {
        // The sound index is 0 on opening and 1 on closing.
        gameObject.SetActive(true);
        _DataManager._BGMManager.SoundPlay(0);
        if (DataManager._SceneNum == 0)
        {
            // Rebuilds _VirtualUnitPlayer before Update reads it, so the first frame already shows
            // the current gem counts.
            _DataManager.SetVirtualUnitPlayer();
            STRGemUpObj.SetActive(true);
            CONGemUpObj.SetActive(true);
            DexGemUpObj.SetActive(true);
            INTGemUpObj.SetActive(true);
            WISGemUpObj.SetActive(true);
            // Gem icons are set by this coroutine. Unity stops coroutines when their object is
            // deactivated, so closing within the delay leaves the icons unset.
            StartCoroutine(DealyedGemUISetter());
        }
        else if (DataManager._SceneNum == 1)
        {
            // The character list is written before the SavePlayerData call at the end of the
            // method, so the save in scene 1 comes after it.
            _DataManager.WriteCharacterInfoList();
            // Flag read by GameManager; CloseUIStatusWindow clears it.
            _GameManager._IsGlobalPause = true;
            STRGemUpObj.SetActive(false);
            CONGemUpObj.SetActive(false);
            DexGemUpObj.SetActive(false);
            INTGemUpObj.SetActive(false);
            WISGemUpObj.SetActive(false);
            if(_UnitGemUIRoot != null) _UnitGemUIRoot.SetActive(false);            
            // Time is slowed to a tenth, not stopped, so the game keeps moving slowly behind the
            // panel. Closing restores 1.
            Time.timeScale = 0.1f;
        }
        // Runs in both scenes, so every opening of the panel saves.
        _DataManager.SavePlayerData();
    }

    IEnumerator DealyedGemUISetter()
    {
        // The wait uses scaled time. It runs in scene 0, where this class does not change the time
        // scale before starting it.
        yield return new WaitForSeconds(0.03f);

        // The root must be active before the lookup, because GetComponentsInChildren without
        // arguments skips inactive objects.
        _UnitGemUIRoot.SetActive(true);
        _UnitGemUIs = _UnitGemUIRoot.GetComponentsInChildren<UnitGemUI>();

        // Every entry gets the same icon index from the character's gem type: Heart 0, Tear 1,
        // Pyramid 2, Star 3 and Diamond 4. A gem type with no branch leaves the icons as they are.
        if (_DataManager._CurrCharacterInfo._GemType == GemType.Heart)
        {
            for (int i = 0; i < _UnitGemUIs.Length; ++i)
            {
                _UnitGemUIs[i].TurnOnGemObj(0);
            }
        }
        else if (_DataManager._CurrCharacterInfo._GemType == GemType.Tear)
        {
            for (int i = 0; i < _UnitGemUIs.Length; ++i)
            {
                _UnitGemUIs[i].TurnOnGemObj(1);
            }
        }
        else if (_DataManager._CurrCharacterInfo._GemType == GemType.Pyramid)
        {
            for (int i = 0; i < _UnitGemUIs.Length; ++i)
            {
                _UnitGemUIs[i].TurnOnGemObj(2);
            }
        }
        else if (_DataManager._CurrCharacterInfo._GemType == GemType.Star)
        {
            for (int i = 0; i < _UnitGemUIs.Length; ++i)
            {
                _UnitGemUIs[i].TurnOnGemObj(3);
            }
        }
        else if (_DataManager._CurrCharacterInfo._GemType == GemType.Diamond)
        {
            for (int i = 0; i < _UnitGemUIs.Length; ++i)
            {
                _UnitGemUIs[i].TurnOnGemObj(4);
            }
        }
    }

    /// <summary>
    /// Buys one gem for the selected stat and pays in the currency that matches the character's gem
    /// type. The price comes from _TitleManager, so this works only in scene 0, where the buy
    /// controls are shown. Nothing is spent, changed or saved if the balance is below the price, or
    /// if the stat or gem type has no branch.
    /// </summary>
    public void StatUpGem(int _StatType)
    {
        //0 ST 1 CON 2 DEX 3 INT 4 WIS
        _DataManager._BGMManager.SoundPlay(0);
        // Set only by a successful purchase; it gates the rebuild and save at the end.
        bool _IsUpgraded = false;
        // Assigned inside each stat branch; read only in that branch.
        int _Price;
        if (_StatType == 0)
        {
            // The price uses the gem count held by _VirtualUnitPlayer, while the purchase
            // increments _CurrCharacterInfo. Every successful purchase calls SetVirtualUnitPlayer
            // before any later price is read.
            _Price = _TitleManager.CalGemUpPrice(_DataManager._VirtualUnitPlayer._STRGem);
            if (_DataManager._CurrCharacterInfo._GemType == GemType.Heart)
            {
                // A balance equal to the price is enough. With a price of 5, a balance of 5 buys
                // and leaves 0, while a balance of 4 buys nothing.
                if (_DataManager._UserHeart >= _Price)
                {
                    _DataManager._UserHeart -= _Price;
                    _DataManager._CurrCharacterInfo._STRGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Tear)
            {
                if (_DataManager._UserTear >= _Price)
                {
                    _DataManager._UserTear -= _Price;
                    _DataManager._CurrCharacterInfo._STRGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Pyramid)
            {
                if (_DataManager._UserPyramid >= _Price)
                {
                    _DataManager._UserPyramid -= _Price;
                    _DataManager._CurrCharacterInfo._STRGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Star)
            {
                if (_DataManager._UserStar >= _Price)
                {
                    _DataManager._UserStar -= _Price;
                    _DataManager._CurrCharacterInfo._STRGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if(_DataManager._CurrCharacterInfo._GemType == GemType.Diamond)
            {
                if (_DataManager._UserDiamond >= _Price)
                {
                    _DataManager._UserDiamond -= _Price;
                    _DataManager._CurrCharacterInfo._STRGem += 1;
                    _IsUpgraded = true;
                }
            }
        }
        else if (_StatType == 1)
        {
            // Branches 1 to 4 repeat the stat 0 branch, each with its own gem field and price
            // source. A change to pricing or currency has to be made in all five.
            _Price = _TitleManager.CalGemUpPrice(_DataManager._VirtualUnitPlayer._CONGem);
            if (_DataManager._CurrCharacterInfo._GemType == GemType.Heart)
            {
                if (_DataManager._UserHeart >= _Price)
                {
                    _DataManager._UserHeart -= _Price;
                    _DataManager._CurrCharacterInfo._CONGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Tear)
            {
                if (_DataManager._UserTear >= _Price)
                {
                    _DataManager._UserTear -= _Price;                    
                    _DataManager._CurrCharacterInfo._CONGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Pyramid)
            {
                if (_DataManager._UserPyramid >= _Price)
                {
                    _DataManager._UserPyramid -= _Price;
                    _DataManager._CurrCharacterInfo._CONGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Star)
            {
                if (_DataManager._UserStar >= _Price)
                {
                    _DataManager._UserStar -= _Price;                    
                    _DataManager._CurrCharacterInfo._CONGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Diamond)
            {
                if (_DataManager._UserDiamond >= _Price)
                {
                    _DataManager._UserDiamond -= _Price;                    
                    _DataManager._CurrCharacterInfo._CONGem += 1;
                    _IsUpgraded = true;
                }
            }
        }
        else if (_StatType == 2)
        {
            _Price = _TitleManager.CalGemUpPrice(_DataManager._VirtualUnitPlayer._DEXGem);
            if (_DataManager._CurrCharacterInfo._GemType == GemType.Heart)
            {
                if (_DataManager._UserHeart >= _Price)
                {
                    _DataManager._UserHeart -= _Price;
                    _DataManager._CurrCharacterInfo._DEXGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Tear)
            {
                if (_DataManager._UserTear >= _Price)
                {
                    _DataManager._UserTear -= _Price;
                    _DataManager._CurrCharacterInfo._DEXGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Pyramid)
            {
                if (_DataManager._UserPyramid >= _Price)
                {
                    _DataManager._UserPyramid -= _Price;
                    _DataManager._CurrCharacterInfo._DEXGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Star)
            {
                if (_DataManager._UserStar >= _Price)
                {
                    _DataManager._UserStar -= _Price;
                    _DataManager._CurrCharacterInfo._DEXGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Diamond)
            {
                if (_DataManager._UserDiamond >= _Price)
                {
                    _DataManager._UserDiamond -= _Price;
                    _DataManager._CurrCharacterInfo._DEXGem += 1;
                    _IsUpgraded = true;
                }
            }
        }
        else if (_StatType == 3)
        {
            _Price = _TitleManager.CalGemUpPrice(_DataManager._VirtualUnitPlayer._INTGem);
            if (_DataManager._CurrCharacterInfo._GemType == GemType.Heart)
            {
                if (_DataManager._UserHeart >= _Price)
                {
                    _DataManager._UserHeart -= _Price;
                    _DataManager._CurrCharacterInfo._INTGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Tear)
            {
                if (_DataManager._UserTear >= _Price)
                {
                    _DataManager._UserTear -= _Price;
                    _DataManager._CurrCharacterInfo._INTGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Pyramid)
            {
                if (_DataManager._UserPyramid >= _Price)
                {
                    _DataManager._UserPyramid -= _Price;
                    _DataManager._CurrCharacterInfo._INTGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Star)
            {
                if (_DataManager._UserStar >= _Price)
                {
                    _DataManager._UserStar -= _Price;
                    _DataManager._CurrCharacterInfo._INTGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Diamond)
            {
                if (_DataManager._UserDiamond >= _Price)
                {
                    _DataManager._UserDiamond -= _Price;
                    _DataManager._CurrCharacterInfo._INTGem += 1;
                    _IsUpgraded = true;
                }
            }
        }
        else if (_StatType == 4)
        {
            _Price = _TitleManager.CalGemUpPrice(_DataManager._VirtualUnitPlayer._WISGem);
            if (_DataManager._CurrCharacterInfo._GemType == GemType.Heart)
            {
                if (_DataManager._UserHeart >= _Price)
                {
                    _DataManager._UserHeart -= _Price;
                    _DataManager._CurrCharacterInfo._WISGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Tear)
            {
                if (_DataManager._UserTear >= _Price)
                {
                    _DataManager._UserTear -= _Price;
                    _DataManager._CurrCharacterInfo._WISGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Pyramid)
            {
                if (_DataManager._UserPyramid >= _Price)
                {
                    _DataManager._UserPyramid -= _Price;
                    _DataManager._CurrCharacterInfo._WISGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Star)
            {
                if (_DataManager._UserStar >= _Price)
                {
                    _DataManager._UserStar -= _Price;
                    _DataManager._CurrCharacterInfo._WISGem += 1;
                    _IsUpgraded = true;
                }
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Diamond)
            {
                if (_DataManager._UserDiamond >= _Price)
                {
                    _DataManager._UserDiamond -= _Price;
                    _DataManager._CurrCharacterInfo._WISGem += 1;
                    _IsUpgraded = true;
                }
            }
        }
        // Rebuilds _VirtualUnitPlayer from the new gem count so Update's stat readout changes,
        // then saves the spent currency and the added gem.
        if (_IsUpgraded)
        {
            _DataManager.SetVirtualUnitPlayer();
            _DataManager.SavePlayerData();
        }

    }

    /// <summary>
    /// Hides the gem list and the panel and clears the scene 1 pause flag.
    /// </summary>
    public void CloseUIStatusWindow()
    {

        if (_UnitGemUIRoot != null)  _UnitGemUIRoot.SetActive(false);        
        gameObject.SetActive(false);
        if (DataManager._SceneNum == 1)
        {
            _GameManager._IsGlobalPause = false;
        }
        // Reset in both scenes, so any time scale in effect before opening is replaced by 1.
        Time.timeScale = 1f;
        _DataManager._BGMManager.SoundPlay(1);
    }
}
