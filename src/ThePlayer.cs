/*
 * Makes exactly one of thirteen UnitPlayer objects the player for the character stored in
 * DataManager, deactivates the other twelve, and stores the chosen one as GameManager._MainPlayer.
 * It then parents this object to a start planet that depends on the game mode and marks the chosen
 * unit as the player. After a short delay it moves the main camera onto that unit. Everything runs
 * from Awake, and the delayed camera step reads _MainPlayer back from GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThePlayer : MonoBehaviour
{
    /// <summary>
    /// Overwritten in Awake with the GameManager found among this object's parents, so a value
    /// assigned in the Inspector is replaced.
    /// </summary>
    public GameManager      _GameManager;
    /// <summary>
    /// Filled in Awake from the DataManager singleton, or from a scene object named "DataManager"
    /// when the singleton gives nothing.
    /// </summary>
    public DataManager      _DataManager;

    /// <summary>
    /// Each of these fields, together with the second group below, must be assigned, because every
    /// branch in Awake calls SetActive on all thirteen of them.
    /// </summary>
    public UnitPlayer _Ken;
    public UnitPlayer _Faye;
    public UnitPlayer _Reiji;
    public UnitPlayer _Tsuyu;
    public UnitPlayer _Ami;
    public UnitPlayer _Fumiko;
    public UnitPlayer _Masa;
    public UnitPlayer _Sensei;
    public UnitPlayer _Yuka;

    public UnitPlayer _Airin;
    public UnitPlayer _Aki;
    public UnitPlayer _Eri;
    public UnitPlayer _Hara;

    /// <summary>
    /// Parent used when the current game mode is Stage.
    /// </summary>
    public GameObject _StartPlanetInStageMode;
    /// <summary>
    /// Parent used for every other game mode, and also the place where the unit's _MotherPlanet is
    /// looked up.
    /// </summary>
    public GameObject _StartPlanetInArena;
    // Use this for initialization
    void Awake ()
    {
        // This object must sit under a GameManager, because every later step writes through
        // _GameManager.
        _GameManager = GetComponentInParent<GameManager>();
        if (DataManager.Instance != null)
            _DataManager = DataManager.Instance.GetComponent<DataManager>();
        // The fallback looks the object up by name, so it only works if a scene object is named
        // exactly "DataManager" and carries that component.
        if(_DataManager == null)
            _DataManager = GameObject.Find("DataManager").GetComponent<DataManager>();

        //========================================================================
        // 임시 플레이어
        if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Ken)
        {
            // Each branch first deactivates every unit that does not match, so exactly one unit
            // ends up active whichever unit was active in the scene before.
            _Faye.gameObject.SetActive(false);
            _Reiji.gameObject.SetActive(false);
            _Tsuyu.gameObject.SetActive(false);
            _Ami.gameObject.SetActive(false);
            _Fumiko.gameObject.SetActive(false);
            _Masa.gameObject.SetActive(false);
            _Sensei.gameObject.SetActive(false);
            _Yuka.gameObject.SetActive(false);

            _Airin.gameObject.SetActive(false);
            _Aki.gameObject.SetActive(false);
            _Hara.gameObject.SetActive(false);
            _Eri.gameObject.SetActive(false);


            _Ken.gameObject.SetActive(true);
            // The GameManager reference is set inside each branch; if the character type matches
            // no branch, _MainPlayer keeps whatever value it had before, and the later lines use
            // that value.
            _GameManager._MainPlayer = _Ken;
        }
        else if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Faye)
        {
            _Ken.gameObject.SetActive(false);
            _Reiji.gameObject.SetActive(false);
            _Tsuyu.gameObject.SetActive(false);
            _Ami.gameObject.SetActive(false);
            _Fumiko.gameObject.SetActive(false);
            _Masa.gameObject.SetActive(false);
            _Sensei.gameObject.SetActive(false);
            _Yuka.gameObject.SetActive(false);

            _Airin.gameObject.SetActive(false);
            _Aki.gameObject.SetActive(false);
            _Hara.gameObject.SetActive(false);
            _Eri.gameObject.SetActive(false);



            // Activation comes after the deactivations here, but since no unit is toggled twice
            // the final state does not depend on the order.
            _Faye.gameObject.SetActive(true);
            _GameManager._MainPlayer = _Faye;
        }
        else if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Reiji)
        {
            _Ken.gameObject.SetActive(false);
            _Faye.gameObject.SetActive(false);
            _Tsuyu.gameObject.SetActive(false);
            _Ami.gameObject.SetActive(false);
            _Fumiko.gameObject.SetActive(false);
            _Eri.gameObject.SetActive(false);
            _Masa.gameObject.SetActive(false);
            _Sensei.gameObject.SetActive(false);
            _Yuka.gameObject.SetActive(false);

            _Airin.gameObject.SetActive(false);
            _Aki.gameObject.SetActive(false);
            _Hara.gameObject.SetActive(false);


            _Reiji.gameObject.SetActive(true);
            // Reiji branch: the same pattern, with Eri deactivated among the first group instead
            // of the second.
            _GameManager._MainPlayer = _Reiji;
        }
        else if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Tsuyu)
        {
            _Ken.gameObject.SetActive(false);
            _Faye.gameObject.SetActive(false);
            _Reiji.gameObject.SetActive(false);
            _Ami.gameObject.SetActive(false);
            _Fumiko.gameObject.SetActive(false);
            _Masa.gameObject.SetActive(false);
            _Sensei.gameObject.SetActive(false);
            _Yuka.gameObject.SetActive(false);

            _Airin.gameObject.SetActive(false);
            _Aki.gameObject.SetActive(false);
            _Hara.gameObject.SetActive(false);
            _Eri.gameObject.SetActive(false);


            _Tsuyu.gameObject.SetActive(true);
            _GameManager._MainPlayer = _Tsuyu;
        }
        else if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Ami)
        {
            _Ken.gameObject.SetActive(false);
            _Faye.gameObject.SetActive(false);
            _Reiji.gameObject.SetActive(false);
            // In this branch and the ones after it, the selected unit is switched on in list order
            // rather than last; the result is the same because each unit is set only once.
            _Ami.gameObject.SetActive(true);
            _Fumiko.gameObject.SetActive(false);
            _Tsuyu.gameObject.SetActive(false);
            _Masa.gameObject.SetActive(false);
            _Sensei.gameObject.SetActive(false);
            _Yuka.gameObject.SetActive(false);

            _Airin.gameObject.SetActive(false);
            _Aki.gameObject.SetActive(false);
            _Hara.gameObject.SetActive(false);
            _Eri.gameObject.SetActive(false);


            // Only the reference is set here; Ami was already activated in the list above.
            _GameManager._MainPlayer = _Ami;
        }
        else if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Fumiko)
        {
            _Ken.gameObject.SetActive(false);
            _Faye.gameObject.SetActive(false);
            _Reiji.gameObject.SetActive(false);
            _Ami.gameObject.SetActive(false);
            _Fumiko.gameObject.SetActive(true);
            _Tsuyu.gameObject.SetActive(false);
            _Masa.gameObject.SetActive(false);
            _Sensei.gameObject.SetActive(false);
            _Yuka.gameObject.SetActive(false);

            _Airin.gameObject.SetActive(false);
            _Aki.gameObject.SetActive(false);
            _Hara.gameObject.SetActive(false);
            _Eri.gameObject.SetActive(false);


            _GameManager._MainPlayer = _Fumiko;
        }
        else if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Masa)
        {
            _Ken.gameObject.SetActive(false);
            _Faye.gameObject.SetActive(false);
            _Reiji.gameObject.SetActive(false);
            _Ami.gameObject.SetActive(false);
            _Fumiko.gameObject.SetActive(false);
            _Tsuyu.gameObject.SetActive(false);
            _Masa.gameObject.SetActive(true);
            _Sensei.gameObject.SetActive(false);
            _Yuka.gameObject.SetActive(false);

            _Airin.gameObject.SetActive(false);
            _Aki.gameObject.SetActive(false);
            _Eri.gameObject.SetActive(false);
            _Hara.gameObject.SetActive(false);

            // Masa branch: Eri and Hara are deactivated in the reverse order from earlier
            // branches, which has no effect on the result.
            _GameManager._MainPlayer = _Masa;
        }
        else if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Sensei)
        {
            _Ken.gameObject.SetActive(false);
            _Faye.gameObject.SetActive(false);
            _Reiji.gameObject.SetActive(false);
            _Ami.gameObject.SetActive(false);
            _Fumiko.gameObject.SetActive(false);
            _Tsuyu.gameObject.SetActive(false);
            _Masa.gameObject.SetActive(false);
            _Sensei.gameObject.SetActive(true);
            _Yuka.gameObject.SetActive(false);

            _Airin.gameObject.SetActive(false);
            _Aki.gameObject.SetActive(false);
            _Eri.gameObject.SetActive(false);
            _Hara.gameObject.SetActive(false);

            _GameManager._MainPlayer = _Sensei;
        }
        else if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Yuka)
        {
            _Ken.gameObject.SetActive(false);
            _Faye.gameObject.SetActive(false);
            _Reiji.gameObject.SetActive(false);
            _Ami.gameObject.SetActive(false);
            _Fumiko.gameObject.SetActive(false);
            _Tsuyu.gameObject.SetActive(false);
            _Masa.gameObject.SetActive(false);
            _Sensei.gameObject.SetActive(false);
            _Yuka.gameObject.SetActive(true);

            _Airin.gameObject.SetActive(false);
            _Aki.gameObject.SetActive(false);
            _Eri.gameObject.SetActive(false);
            _Hara.gameObject.SetActive(false);

            _GameManager._MainPlayer = _Yuka;
        }
        else if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Ai)
        {
            // CharacterType.Ai is the value that selects the _Airin unit.
            _Ken.gameObject.SetActive(false);
            _Faye.gameObject.SetActive(false);
            _Reiji.gameObject.SetActive(false);
            _Ami.gameObject.SetActive(false);
            _Fumiko.gameObject.SetActive(false);
            _Tsuyu.gameObject.SetActive(false);
            _Masa.gameObject.SetActive(false);
            _Sensei.gameObject.SetActive(false);
            _Yuka.gameObject.SetActive(false);

            // Airin is the only unit activated in this branch.
            _Airin.gameObject.SetActive(true);
            _Aki.gameObject.SetActive(false);
            _Eri.gameObject.SetActive(false);
            _Hara.gameObject.SetActive(false);

            _GameManager._MainPlayer = _Airin;
        }
        else if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Aki)
        {
            _Ken.gameObject.SetActive(false);
            _Faye.gameObject.SetActive(false);
            _Reiji.gameObject.SetActive(false);
            _Ami.gameObject.SetActive(false);
            _Fumiko.gameObject.SetActive(false);
            _Tsuyu.gameObject.SetActive(false);
            _Masa.gameObject.SetActive(false);
            _Sensei.gameObject.SetActive(false);
            _Yuka.gameObject.SetActive(false);

            _Airin.gameObject.SetActive(false);
            _Aki.gameObject.SetActive(true);
            _Eri.gameObject.SetActive(false);
            _Hara.gameObject.SetActive(false);

            // Aki is registered as the main player.
            _GameManager._MainPlayer = _Aki;
        }
        else if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Eri)
        {
            _Ken.gameObject.SetActive(false);
            _Faye.gameObject.SetActive(false);
            _Reiji.gameObject.SetActive(false);
            _Ami.gameObject.SetActive(false);
            _Fumiko.gameObject.SetActive(false);
            _Tsuyu.gameObject.SetActive(false);
            _Masa.gameObject.SetActive(false);
            _Sensei.gameObject.SetActive(false);
            _Yuka.gameObject.SetActive(false);

            _Airin.gameObject.SetActive(false);
            _Aki.gameObject.SetActive(false);
            _Eri.gameObject.SetActive(true);
            _Hara.gameObject.SetActive(false);

            // Eri is registered as the main player.
            _GameManager._MainPlayer = _Eri;
        }
        else if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Hara)
        {
            _Ken.gameObject.SetActive(false);
            _Faye.gameObject.SetActive(false);
            _Reiji.gameObject.SetActive(false);
            _Ami.gameObject.SetActive(false);
            _Fumiko.gameObject.SetActive(false);
            _Tsuyu.gameObject.SetActive(false);
            _Masa.gameObject.SetActive(false);
            _Sensei.gameObject.SetActive(false);
            _Yuka.gameObject.SetActive(false);

            _Airin.gameObject.SetActive(false);
            _Aki.gameObject.SetActive(false);
            _Eri.gameObject.SetActive(false);
            _Hara.gameObject.SetActive(true);

            // Hara is registered as the main player.
            _GameManager._MainPlayer = _Hara;
        }
        //========================================================================
        // 포지션 정리
        if (_DataManager._CurrGameMode == GameMode.Stage)
        {
            // SetParent keeps the world position by default, so the local position is set
            // afterwards to place the rig at the same offset on either planet.
            transform.SetParent(_StartPlanetInStageMode.transform);
            transform.localPosition = new Vector3(-2.63f, 1.58f, -0.91f);
        }
        else
        {
            transform.SetParent(_StartPlanetInArena.transform);
            transform.localPosition = new Vector3(-2.63f, 1.58f, -0.91f);
            // The lookup runs after SetParent, so it finds the UnitPlanet on the arena planet or
            // above it. In Stage mode _MotherPlanet is not set here.
            _GameManager._MainPlayer._MotherPlanet = GetComponentInParent<UnitPlanet>();
        }

        //========================================================================
        _GameManager._TheController._MainPlayer = _GameManager._MainPlayer;
        // The line before this hands the same reference to the controller; this flag marks the
        // unit as player-driven. Both lines throw if no branch above assigned _MainPlayer.
        _GameManager._MainPlayer._IsPlayer = true;

        //========================================================================
        StartCoroutine(DealyedSetMainCamera());
    }

    /// <summary>
    /// Runs 0.1 s after Awake, so the camera is moved only after other objects have finished their
    /// own startup.
    /// </summary>
    IEnumerator DealyedSetMainCamera()
    {
        yield return new WaitForSeconds(0.1f);
        // Parenting the camera to the unit makes it follow that unit's moves and turns without
        // further code.
        _GameManager._MainCamera.transform.SetParent(_GameManager._MainPlayer.transform);
        _GameManager._MainCamera.transform.localPosition = new Vector3(0, 2.2f, -2.66f);
        // A positive X angle pitches the camera downward, so it looks down at the unit from the
        // raised offset set on the line above.
        _GameManager._MainCamera.transform.localRotation = Quaternion.Euler(new Vector3(18.9f, 0, 0));
    }

}
