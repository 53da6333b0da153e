using System.Collections.Generic;

/// <summary>
/// One hero's fixed data and saved progress. Serializable so the hero lists go into PlayerData.
/// </summary>
[System.Serializable]
public class CharacterInfo
{
    public CharacterType _CharacterType;
    public bool _IsLocked;
    public bool _IsHide;
    public int _PickPoss;
    public GemType _GemType;
    public int _GemPrice;
    public string _Name;
    public string _Des;
    public string _DetailDes;

    public int _STR;
    public int _CON;
    public int _DEX;
    public int _INT;
    public int _WIS;

    public int _CurrLevel = 1;
    public int _CurrEXP;

    public int _STRGem;
    public int _CONGem;
    public int _DEXGem;
    public int _INTGem;
    public int _WISGem;

    // Holds one entry per passive, all off at first; the level-up window can only turn on a
    // passive that this list holds.
    public List<UnitPassive> _CurrPassiveList;

    // Used when the save file is read back.
    public CharacterInfo()
    {

    }

    public CharacterInfo(CharacterType _CharacterType, bool _IsLocked, bool _IsHide, int _PickPoss, GemType _GemType, int _GemPrice, string _Name, string _Des, string _DetailDes, int _STR, int _CON, int _DEX, int _INT, int _WIS)
    {
        this._CharacterType = _CharacterType;
        this._IsLocked = _IsLocked;
        this._IsHide = _IsHide;
        this._PickPoss = _PickPoss;
        this._GemType = _GemType;
        this._GemPrice = _GemPrice;
        this._Name = _Name;
        this._Des = _Des;
        this._DetailDes = _DetailDes;
        this._STR = _STR;
        this._CON = _CON;
        this._DEX = _DEX;
        this._INT = _INT;
        this._WIS = _WIS;

        _CurrPassiveList = new List<UnitPassive>();
        _CurrPassiveList.Add(new UnitPassive(0, TypeLvUpComponent.PASSIVE_COLLECTER, "수집가", "보석을 두 배로 획득합니다.", false));
    }
}
