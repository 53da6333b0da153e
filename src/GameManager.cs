using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Root of the game scene. Links itself with DataManager, holds the units in play, the sleeping
/// pools and the planets, and the choices the level-up window draws from.
/// </summary>
public class GameManager : MonoBehaviour
{
    public DataManager _DataManager;
    public UnitPlayer _MainPlayer;
    public bool _IsGlobalPause;

    public Camera _MainCamera;
    public GameObject _MagicObjectRoot;
    public GameObject _SleepingGemObjectRoot;

    public TheController _TheController;
    public UIGameOverWindow _UIGameOverWindow;
    public UILevelUpWindow _UILevelUpWindow;

    // The game-over window shows this as "(n/2)".
    public int _residualResurrectionCount = 2;
    public List<GameObject> _LifeObjs;
    public Text _PassiveInfoText;

    // Units in play. Pooled units that sleep are never in this list, so nothing targets them.
    public List<UnitPlayer> _CurrPlayerList;
    // Inactive AI units that planets summon from.
    public List<UnitPlayer> _SleepingPlayerList;
    // Planets add themselves once they start.
    public List<UnitPlanet> _WholePlanetList;

    public List<UnitLvUpComponent> _UnitLvUpComponentList;

    void Awake()
    {
        _DataManager = DataManager.Instance;
        _DataManager._GameManager = this;
        _DataManager._CurrentScore = 0;

        _WholePlanetList = new List<UnitPlanet>();
        InputLvUpComponentList();
        SetLifeObjs();
    }

    void InputLvUpComponentList()
    {
        _UnitLvUpComponentList = new List<UnitLvUpComponent>();
        _UnitLvUpComponentList.Add(new UnitLvUpComponent(TypeLvUpComponent.STAT_STR, "STR +1", "물리 공격력이 증가합니다.", 1, 20));
        _UnitLvUpComponentList.Add(new UnitLvUpComponent(TypeLvUpComponent.STAT_CON, "CON +1", "최대 HP가 증가하고, 스턴을 덜 당합니다.", 1, 20));
        _UnitLvUpComponentList.Add(new UnitLvUpComponent(TypeLvUpComponent.STAT_DEX, "DEX +1", "공격 속도와 회피 확률이 증가합니다.", 1, 20));
        _UnitLvUpComponentList.Add(new UnitLvUpComponent(TypeLvUpComponent.STAT_INT, "INT +1", "마법 공격력이 증가합니다.", 1, 20));
        _UnitLvUpComponentList.Add(new UnitLvUpComponent(TypeLvUpComponent.STAT_WIS, "WIS +1", "최대 마나와 마나 차는 속도가 증가합니다.", 1, 20));
        _UnitLvUpComponentList.Add(new UnitLvUpComponent(TypeLvUpComponent.PASSIVE_COLLECTER, "수집가", "보석을 두 배로 획득합니다.", 1, 10));
    }

    /// <summary>
    /// Shows one life icon per revive left.
    /// </summary>
    public void SetLifeObjs()
    {
        for (int i = 0; i < _LifeObjs.Count; i++)
        {
            _LifeObjs[i].SetActive(i < _residualResurrectionCount);
        }
    }

    /// <summary>
    /// Lists the names of the unit's passives that are on.
    /// </summary>
    public void SetUserPassiveInfoToDisplay(UnitPlayer _UnitPlayer)
    {
        string _Info = string.Empty;

        for (int i = 0; i < _UnitPlayer._CurrPassiveList.Count; i++)
        {
            if (_UnitPlayer._CurrPassiveList[i]._IsOn)
            {
                _Info += _UnitPlayer._CurrPassiveList[i]._Name + " ";
            }
        }

        _PassiveInfoText.text = _Info;
    }
}
