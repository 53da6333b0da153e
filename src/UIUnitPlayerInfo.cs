/*
 * Drives the name label and health bar that float above a unit. Start hides the bar for the unit
 * flagged as the player, and colors it for other units after a short delay. Each frame, LateUpdate
 * turns the display toward the main camera, scales the bar by health and rewrites the label with
 * the unit's level. These updates stop for dead units and for units on a different _MotherPlanet
 * than the main player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIUnitPlayerInfo : MonoBehaviour
{
    public GameManager _GameManager;
    public GameObject _HPBarTotal;
    public GameObject _HPBar;
    public UnitPlayer _UnitPlayer;
    public Text _NameText;

    /// <summary>
    /// Scale applied to the bar. Only x changes; y and z stay 1.
    /// </summary>
    Vector3 _HPVector;

    // Start is called before the first frame update
    void Start()
    {
        _GameManager = GetComponentInParent<GameManager>();
        _UnitPlayer = GetComponentInParent<UnitPlayer>();

        _HPVector = new Vector3(1, 1, 1);

        if (_UnitPlayer._IsPlayer)
        {
            _HPBarTotal.SetActive(false);
        }
        else
        {
            // Waits 0.02 s, then calls SetNameInfo.
            StartCoroutine(Init());
        }
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.02f);
        SetNameInfo();
    }

    /// <summary>
    /// Colors the name and health bar. In Stage mode the checks run in this order: zombie team,
    /// boss, friendly attack, _ChaoCount, then the default green. The first match wins.
    /// </summary>
    public void SetNameInfo()
    {
        // Only the plain name is set here. LateUpdate later adds the level prefix but leaves the
        // colors as set here.
        _NameText.text = _UnitPlayer._Name;

        if (_GameManager._DataManager._CurrGameMode == GameMode.Stage)
        {
            if (_UnitPlayer._CurrTeamType == TeamType.Zombie)
            {
                _NameText.color = Color.red;
                _HPBar.GetComponent<Image>().color = Color.red;
            }
            else if (_UnitPlayer._IsBoss)
            {
                _NameText.color = new Color(1, 0.1f, 0.1f, 1.0f);
                _HPBar.GetComponent<Image>().color = new Color(1, 0.1f, 0.1f, 1.0f);
            }
            else if (_UnitPlayer._OnFriendlyAttack)
            {
                _NameText.color = new Color(1, 0, 1, 1f);
                _HPBar.GetComponent<Image>().color = new Color(1, 0, 1, 1f);
            }
            else if (_UnitPlayer._ChaoCount > 0)
            {
                // A _ChaoCount of 40 gives (1, 0.6, 0.6) for both the name and the bar.
                _NameText.color = new Color(1, 1 - (_UnitPlayer._ChaoCount / 100.0f), 1 - (_UnitPlayer._ChaoCount / 100.0f), 1);
                _HPBar.GetComponent<Image>().color = new Color(1, 1 - (_UnitPlayer._ChaoCount / 100.0f), 1 - (_UnitPlayer._ChaoCount / 100.0f), 1);
            }
            else
            {
                _NameText.color = Color.green;
                _HPBar.GetComponent<Image>().color = Color.green;
            }            
        }
        else if(_GameManager._DataManager._CurrGameMode == GameMode.TeamDeathMatch)
        {
            if(_UnitPlayer._IsEnemyTeam)
            {
                _NameText.color = Color.red;
                _HPBar.GetComponent<Image>().color = Color.red;
            }
            else
            {
                _NameText.color = Color.green;
                _HPBar.GetComponent<Image>().color = Color.green;
            }
        }
        else if (_GameManager._DataManager._CurrGameMode == GameMode.BattleRoyale)
        {
            // In BattleRoyale every unit is shown in red.
            _NameText.color = Color.red;
            _HPBar.GetComponent<Image>().color = Color.red;
        }
    }

    private void LateUpdate()
    {
        if (_UnitPlayer != null)
        {
            // A dead non-player unit has its bar and name turned off.
            if (_UnitPlayer._IsDeath && _UnitPlayer._IsPlayer == false)
            {
                _HPBarTotal.SetActive(false);
                _NameText.gameObject.SetActive(false);
                return;
            }

            if(_UnitPlayer._IsDeath && _UnitPlayer._IsPlayer)
            {
                return;
            }

            // A unit on another planet keeps its last orientation, bar and text.
            if (_UnitPlayer._MotherPlanet != _GameManager._MainPlayer._MotherPlanet)
            {                
                return;
            }

            // Faces the camera, using the unit's own up axis so the display stays upright relative
            // to the unit.
            transform.rotation = Quaternion.LookRotation(_GameManager._MainCamera.transform.position - transform.position, _UnitPlayer.transform.up);


            // Skipped when MaxHP is 0, which avoids dividing by zero. For example, 30 of 120 HP
            // gives an x scale of 0.25.
            if (_UnitPlayer._MaxHP != 0)
            {
                _HPVector.x = (float)_UnitPlayer._CurrHP / _UnitPlayer._MaxHP;
                _HPBar.transform.localScale = _HPVector;
            }
            _NameText.text = "Lv." + _UnitPlayer._CurrLevel + " " + _UnitPlayer._Name;
        }
    }
}
