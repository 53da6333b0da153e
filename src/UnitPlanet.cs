/*
 * Drives one rotating planet. In the game scene it registers itself with the GameManager, pulls
 * sleeping characters from the shared pool onto its surface, counts zombie deaths to summon a
 * boss, opens its gate when the boss dies, and then clears its remaining inhabitants. Spawning
 * comes from Update by random chance and only fills capacity while the main player's mother planet
 * is this one. Each spawned character is removed from _GameManager._SleepingPlayerList, reparented
 * under this transform and placed at a random spherical offset. The child lists are rebuilt by
 * scanning children before each use, so they are snapshots rather than tracked state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class UnitPlanet : MonoBehaviour
{
    private TitleManager _TitleManager;
    private GameManager _GameManager;

    /// <summary>
    /// Hidden in Start and shown only by RecieveMSGfromBossDeath, whose activeSelf check uses it as
    /// the "gate already opened" flag.
    /// </summary>
    public UnitPlanetGate _NextGate;

    public string _PlanetName;
    public bool _IsArena;
    public PlanetType _PlanetType;
    public UnitPlanet _NextPlanet;
    public List<CharacterType> _AvailableGenCharList;

    public CharacterType _BossCharType;
    public bool _IsBossSummoned;

    public List<UnitPlayer> _ChildPlayerList;
    public List<UnitPlayer> _ChildZombieList;

    public float _GravityAcc = 30;
    public float RotationSpeedDPerS = 10.0f;
    /// <summary>
    /// These are spawn targets that SummonAIPlayer uses only while the main player is on this
    /// planet. Each call adds at most one player and one zombie until these counts are reached.
    /// </summary>
    public int _NormalCapacityCountPlayer = 2;
    public int _NormalCapacityCountZombie = 5;
    /// <summary>
    /// Countdown of zombie deaths before the boss is summoned. It is decremented by
    /// RecieveMSGfromZombieDeath and may go below zero.
    /// </summary>
    public int _ClearCapacityCountZombie = 10;

    /// <summary>
    /// _MaxLevel grows by one every 30 seconds through LvUpCounter in BattleRoyale and
    /// TeamDeathMatch modes.
    /// </summary>
    public int _MaxLevel = 3;
    public int _MinLevel = 1;

    /// <summary>
    /// Filled by CountEachTeamNumberForDeathMatch from a fresh scan of child players, so the values
    /// can be stale between calls.
    /// </summary>
    public int _OurTeamCount;
    public int _EnemyTeamCount;
    /// <summary>
    /// Per-call capacities, set at the start of SummonAIPlayer either to the normal capacities or
    /// to zero.
    /// </summary>
    private int _SummonCountPlayer;
    private int _SummonCountZombie;

    private void Start()
    {
        // Only one manager is looked up, chosen by DataManager._SceneNum (0 or 1). The gameplay
        // methods below dereference _GameManager, so they require scene 1.
        if(DataManager._SceneNum == 0)
        {
            _TitleManager = GetComponentInParent<TitleManager>();
        }
        if (DataManager._SceneNum == 1)
        {
            _GameManager = GetComponentInParent<GameManager>();
        }

        StartCoroutine(Init());

        if(_NextGate != null)
        {
            _NextGate.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        transform.Rotate(0, 0, Time.deltaTime * RotationSpeedDPerS);

        // Rotation keeps running during a global pause; only spawning stops. A title-scene planet
        // has no _GameManager and only rotates.
        if(_GameManager == null || _GameManager._IsGlobalPause)
        {
            return;
        }

        // This is about a 1% chance per frame, so the spawn rate follows the frame rate: at 60
        // frames per second it gives roughly 0.6 attempts per second.
        if (UnityEngine.Random.Range(0, 10000) < 100)
        {
            SummonAIPlayer();
        }
    }

    private IEnumerator Init()
    {
        yield return new WaitForSeconds(0.01f);

        // A title-scene planet has no _GameManager, so it stops here and is never registered or
        // leveled.
        if (_GameManager == null)
        {
            yield break;
        }

        // Registers this planet in the list that ClosingThisPlanetIENum and UnitPlanetGate search
        // by PlanetType to find a destination.
        _GameManager._WholePlanetList.Add(this);

        CheckChildPlayerList();

        yield return new WaitForSeconds(0.11f);

        if(_GameManager._DataManager._CurrGameMode == GameMode.BattleRoyale || _GameManager._DataManager._CurrGameMode == GameMode.TeamDeathMatch)
        {
            StartCoroutine(LvUpCounter());
        }

    }

    private IEnumerator LvUpCounter()
    {
        yield return new WaitForSeconds(0.01f);


        // The loop runs for the object's lifetime with no upper bound: a value of 3 becomes 4
        // after 30 s and 5 after 60 s.
        while (true)
        {
            yield return new WaitForSeconds(30);
            _MaxLevel += 1;
        }
    }

    private void CheckChildPlayerList()
    {
        // GetComponentsInChildren also searches this object and skips inactive children by
        // default. The list is replaced on each call, not appended to.
        UnitPlayer[] _ChildCharArray = gameObject.GetComponentsInChildren<UnitPlayer>();
        _ChildPlayerList = new List<UnitPlayer>();

        for (int i = 0; i < _ChildCharArray.Length; i++)
        {
            if(_ChildCharArray[i]._CurrTeamType == TeamType.Player)
            {
                _ChildPlayerList.Add(_ChildCharArray[i]);
            }
        }
    }

    private void CheckChildZombieList()
    {
        UnitPlayer[] _ChildCharArray = gameObject.GetComponentsInChildren<UnitPlayer>();
        _ChildZombieList = new List<UnitPlayer>();

        for (int i = 0; i < _ChildCharArray.Length; i++)
        {
            if (_ChildCharArray[i]._CurrTeamType == TeamType.Zombie)
            {
                _ChildZombieList.Add(_ChildCharArray[i]);
            }
        }
    }

    private void CountEachTeamNumberForDeathMatch()
    {
        // Relies on the freshly rebuilt player list; zombies are not counted.
        CheckChildPlayerList();

        _EnemyTeamCount = 0;
        _OurTeamCount = 0;

        for (int j = 0; j < _ChildPlayerList.Count; j++)
        {
            if(_ChildPlayerList[j]._IsEnemyTeam)
            {
                _EnemyTeamCount += 1;
            }
            else
            {
                _OurTeamCount += 1;
            }
        }
    }

    public void SummonAIPlayer()
    {
        CheckChildPlayerList();
        CheckChildZombieList();

        UnitPlayer _ChangingChar = null;

        // Only the planet holding the main player gets nonzero capacities. On any other planet
        // both are zero, and since a count is never below zero, neither spawn branch runs.
        if(_GameManager._MainPlayer._MotherPlanet == this)
        {
            _SummonCountPlayer = _NormalCapacityCountPlayer;
            _SummonCountZombie = _NormalCapacityCountZombie;
        }
        else
        {
            _SummonCountPlayer = 0;
            _SummonCountZombie = 0;
        }

        if (_ChildPlayerList.Count < _SummonCountPlayer && _GameManager._SleepingPlayerList.Count > 0)
        {
            // Makes up to 10 random draws, with replacement, from the sleeping pool, looking for a
            // Player-type character whose CharacterType this planet allows. A null entry or a
            // mismatch leaves _ChangingChar null and the loop continues.
            for (int i = 0; i < 10; i++)
            {
                _ChangingChar = _GameManager._SleepingPlayerList[UnityEngine.Random.Range(0, _GameManager._SleepingPlayerList.Count)];

                if (_ChangingChar != null)
                {
                    if(_ChangingChar._CurrTeamType == TeamType.Player && _AvailableGenCharList.Contains(_ChangingChar._CharacterType))
                    {
                        break;
                    }
                    else
                    {
                        _ChangingChar = null;
                    }
                }
            }

            // Returning here also skips the zombie branch for this call.
            if(_ChangingChar == null)
            {
                return;
            }

            CountEachTeamNumberForDeathMatch();

            // Balances the teams: with 2 ours and 1 enemy, or 1 and 1, the newcomer is made enemy.
            // With 1 ours and 2 enemy, its existing flag is left as it is.
            if (_OurTeamCount >= _EnemyTeamCount)
            {
                _ChangingChar._IsEnemyTeam = true;
            }

            // Removing the character from the pool before activation keeps the same character from
            // being drawn again by another spawn.
            _GameManager._SleepingPlayerList.Remove(_ChangingChar);
            _ChangingChar._MotherPlanet = this;
            _ChangingChar.gameObject.transform.SetParent(transform);

            // The angles are radians drawn from 0 to 100, so they wrap many times and act as
            // random directions. The int overload Range(3, 15) excludes its maximum and gives a
            // radius of 3 to 14. For example, theta 0 puts the character at (0, r, 0) in
            // planet-local space.
            float _Theta = UnityEngine.Random.Range(0f, 100f);
            float _Phi = UnityEngine.Random.Range(0f, 100f);
            float _Radius = UnityEngine.Random.Range(3, 15);

            _ChangingChar.transform.localPosition = new Vector3(_Radius * Mathf.Sin(_Theta) * Mathf.Cos(_Phi), _Radius * Mathf.Cos(_Theta),
                _Radius * Mathf.Sin(_Theta) * Mathf.Sin(_Phi));

            _ChangingChar.gameObject.SetActive(true);
            // Unity calls Start only once per component, so a reused pooled character is
            // re-initialised here by calling Start directly after activation.
            _ChangingChar.Start();

            if(_ChangingChar._CurrTeamType == TeamType.Player && _GameManager._MainPlayer._MotherPlanet == this)
            {
                _ChangingChar.GotDropMSG(_ChangingChar);
            }
        }

        if (_ChildZombieList.Count < _SummonCountZombie && _GameManager._SleepingPlayerList.Count > 0)
        {
            // Same draw as above, but any Zombie-type character qualifies, whatever
            // _AvailableGenCharList holds.
            for (int i = 0; i < 10; i++)
            {
                _ChangingChar = _GameManager._SleepingPlayerList[UnityEngine.Random.Range(0, _GameManager._SleepingPlayerList.Count)];

                if (_ChangingChar != null)
                {
                    if (_ChangingChar._CurrTeamType == TeamType.Zombie)
                    {
                        break;
                    }
                    else
                    {
                        _ChangingChar = null;
                    }
                }
            }

            if (_ChangingChar == null)
            {
                return;
            }

            _GameManager._SleepingPlayerList.Remove(_ChangingChar);
            _ChangingChar._MotherPlanet = this;
            _ChangingChar.gameObject.transform.SetParent(transform);

            float _Theta = UnityEngine.Random.Range(0f, 100f);
            float _Phi = UnityEngine.Random.Range(0f, 100f);
            float _Radius;
            
            if(_ChangingChar._CurrTeamType == TeamType.Zombie)
            {
                // The integer overload places zombies at radius 2 or 3, closer in than players.
                _Radius = UnityEngine.Random.Range(2, 4);
            }
            else
            {
                _Radius = UnityEngine.Random.Range(3, 15);
            }

            _ChangingChar.transform.localPosition = new Vector3(_Radius * Mathf.Sin(_Theta) * Mathf.Cos(_Phi), _Radius * Mathf.Cos(_Theta),
                _Radius * Mathf.Sin(_Theta) * Mathf.Sin(_Phi));

            _ChangingChar.gameObject.SetActive(true);
            _ChangingChar.Start();
        }
    }

    public void SummonBoss()
    {
        // Makes up to 30 draws for a Player-type character of _BossCharType. If none is found,
        // _IsBossSummoned stays false and the next zombie death tries again.
        if (_GameManager._SleepingPlayerList.Count > 0)
        {
            UnitPlayer _ChangingChar = null;

            for (int i = 0; i < 30; i++)
            {
                _ChangingChar = _GameManager._SleepingPlayerList[UnityEngine.Random.Range(0, _GameManager._SleepingPlayerList.Count)];

                if (_ChangingChar != null)
                {
                    if (_ChangingChar._CurrTeamType == TeamType.Player && _ChangingChar._CharacterType == _BossCharType)
                    {
                        break;
                    }
                    else
                    {
                        _ChangingChar = null;
                    }
                }
            }

            if (_ChangingChar == null)
            {
                return;
            }

            // Setting this flag stops RecieveMSGfromZombieDeath from calling SummonBoss again.
            _IsBossSummoned = true;
            _ChangingChar._IsBoss = true;
            _GameManager._SleepingPlayerList.Remove(_ChangingChar);
            _ChangingChar._MotherPlanet = this;
            _ChangingChar.gameObject.transform.SetParent(transform);

            float _Theta = UnityEngine.Random.Range(0f, 100f);
            float _Phi = UnityEngine.Random.Range(0f, 100f);
            // A radius of 20 to 24 places the boss farther out than regular spawns.
            float _Radius = UnityEngine.Random.Range(20, 25);

            _ChangingChar.transform.localPosition = new Vector3(_Radius * Mathf.Sin(_Theta) * Mathf.Cos(_Phi), _Radius * Mathf.Cos(_Theta),
                _Radius * Mathf.Sin(_Theta) * Mathf.Sin(_Phi));

            _ChangingChar.gameObject.SetActive(true);
            _ChangingChar.Start();

            _ChangingChar.GotDropMSGBoss(_ChangingChar);
        }
    }

    public void RecieveMSGfromZombieDeath()
    {
        // With the default of 10, the tenth zombie death brings this to 0 and calls SummonBoss.
        // Later deaths push it negative and keep retrying until a boss is placed.
        _ClearCapacityCountZombie -= 1;

        if (_ClearCapacityCountZombie <= 0 && !_IsBossSummoned)
        {
            SummonBoss();
        }

    }

    public void RecieveMSGfromBossDeath()
    {
        // Earth never opens a gate, and the activeSelf check keeps a second boss death from
        // repeating the message.
        if(_PlanetType != PlanetType.Earth && !_NextGate.gameObject.activeSelf)
        {
            _NextGate.gameObject.SetActive(true);

            GotGateMSG();
        }
    }

    public void GotGateMSG()
    {
        // The message names _NextPlanet, so _NextPlanet must be set on any planet whose gate can
        // open.
        _GameManager._TheController._WarningMSG.text = _NextPlanet._PlanetName + "(으)로 향하는 게이트가 열렸습니다.";
        _GameManager._TheController._WarningMSG.color = Color.white;
        _GameManager._TheController._WarningMSG.gameObject.SetActive(true);
    }

    public void ClosingThisPlanet()
    {
        StartCoroutine(ClosingThisPlanetIENum());
    }


    /// <summary>
    /// Clears the planet after the main player leaves through the gate. After 3 s it hits each
    /// zombie child 0.04 s apart, after another 3 s all player-team children at once, and after 1 s
    /// more it hides the gate. Children are rescanned before each phase, so a character already
    /// reparented elsewhere, such as the player moved by UnitPlanetGate before this starts, is not
    /// hit.
    /// </summary>
    IEnumerator ClosingThisPlanetIENum()
    {
        UnitPlanet _tempPlanet = new UnitPlanet();

        for (int i = 0; i < _GameManager._WholePlanetList.Count; i++)
        {
            if(_GameManager._WholePlanetList[i]._PlanetType == _NextGate._DestinPlanetType)
            {
                _tempPlanet = _GameManager._WholePlanetList[i];
                break;
            }
        }

        yield return new WaitForSeconds(3.0f);

        CheckChildZombieList();

        for (int i = 0; i < _ChildZombieList.Count; i++)
        {
            _ChildZombieList[i].GotDMG(null, false, 9999999);

            yield return new WaitForSeconds(0.04f);
        }

        yield return new WaitForSeconds(3.0f);

        CheckChildPlayerList();

        for (int i = 0; i < _ChildPlayerList.Count; i++)
        {
            _ChildPlayerList[i].GotDMG(null, false, 9999999);
        }

        yield return new WaitForSeconds(1.0f);

        _NextGate.gameObject.SetActive(false);
    }
}
