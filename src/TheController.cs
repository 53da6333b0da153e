/*
 * Turns on-screen joystick input, keyboard input and UI button presses into actions on the main
 * UnitPlayer, and mirrors its HP, MP and level onto bars and text. FixedUpdate handles input and
 * dims or enables the five action buttons as the attack cooldown runs. Update refreshes the bars.
 * The remaining methods are entry points for resurrection or for reloading a scene. Resurrection
 * restores the player in place. The reload methods reset the current character's saved info and
 * set DataManager._SceneNum before loading the scene, because MainCameraManager reads that value
 * in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class TheController : MonoBehaviour
{
    private GameManager _GameManager;
    public UnitPlayer _MainPlayer;
    public UnityEngine.UI.Text _PlanetMSG;
    public UnityEngine.UI.Text _WarningMSG;
    /// <summary>
    /// The keyboard block in FixedUpdate runs only while this is -1. Start sets it to 0.
    /// </summary>
    private int _pointerID;
    public Vector3 _ControlVector;
    public GameObject _HPBar;
    public GameObject _MPBar;
    public GameObject _ExpBar;
    public UnityEngine.UI.Text _PlayerLvText;
    public AnimatedButton _BTN1;
    public AnimatedButton _BTN2;
    public AnimatedButton _BTN3;
    public GameObject _BTN3Cover;
    public AnimatedButton _BTN4;
    public AnimatedButton _BTN5;
    private Color _TempBTNColor;
    void Start()
    {
        _GameManager = GetComponent<GameManager>();
        _pointerID = 0;
    }
    void FixedUpdate()
    {
        if (_MainPlayer == null)
        {
            return;
        }
        // Input is ignored while the player is dead or the game is globally paused.
        if (_MainPlayer._IsDeath || _GameManager._IsGlobalPause)
        {
            return;
        }

        // While the cooldown counter is below _ATKCoolTime, the buttons are disabled. Once it
        // reaches the cooldown, they are re-enabled.
        if (_MainPlayer._CurrCoolTime<_MainPlayer._ATKCoolTime)
        {
            // BTN3 is left out of both checks because it stays disabled below level 3. Including
            // it would stop the all-enabled test from ever passing. The checks also keep the
            // toggle from running every physics step.
            if (_BTN1.enabled==true&&_BTN2.enabled==true&&_BTN4.enabled==true)
            {
                DeActivateAllBTN();
            }
        }
        else
        {
            if (_BTN1.enabled == false && _BTN2.enabled == false && _BTN4.enabled == false)
            {
                ActivateAllBTN();
            }
        }
        if (!_MainPlayer._IsDropStunned && !_MainPlayer._IsDeath)
        {
            // If the joystick is released, WaitAction is called, so the player idles instead of
            // keeping the last movement.
            if (UltimateJoystick.GetJoystickState("WASDJoystick"))
            {
                _ControlVector = new Vector3(UltimateJoystick.GetHorizontalAxis("WASDJoystick"), UltimateJoystick.GetVerticalAxis("WASDJoystick"), 0);
                _MainPlayer.MoveAction(_ControlVector.x, _ControlVector.y);
            }
            else
            {
                _MainPlayer.WaitAction();
            }
        }
        // Each held key makes its own MoveAction call, so holding W and D issues two single-axis
        // moves per step rather than one diagonal move.
        if (_pointerID == -1)
        {
            if (Input.GetKey(KeyCode.A))
            {
                _MainPlayer.MoveAction(-1, 0);
            }
            if (Input.GetKey(KeyCode.W))
            {
                _MainPlayer.MoveAction(0, 1);
            }
            if (Input.GetKey(KeyCode.D))
            {
                _MainPlayer.MoveAction(1, 0);
            }
            if (Input.GetKey(KeyCode.S))
            {
                _MainPlayer.MoveAction(0, -1);
            }
            // Key shortcuts respect the same enabled flags as the on-screen buttons, so the
            // cooldown gates both.
            if (Input.GetKeyDown(KeyCode.J)&&_BTN1.enabled==true)
            {
                BTN1();
            }
            if (Input.GetKeyDown(KeyCode.I) && _BTN2.enabled == true)
            {
                BTN2();
            }
            if (Input.GetKeyDown(KeyCode.L) && _BTN3.enabled == true)
            {
                BTN3();
            }
            if (Input.GetKeyDown(KeyCode.K) && _BTN4.enabled == true)
            {
                BTN4();
            }
            if (Input.GetKeyDown(KeyCode.O) && _BTN5.enabled == true)
            {
                BTN5();
            }
        }
    }
    private void Update()
    {
        if (_MainPlayer != null)
        {
            if (_MainPlayer._MaxHP != 0)
            {
                // The float cast avoids integer division. For example, 30 of 120 HP gives an x
                // scale of 0.25. Only _MaxHP is checked for zero.
                _HPBar.transform.localScale = new Vector3((float)_MainPlayer._CurrHP / _MainPlayer._MaxHP, 1, 1);
                _MPBar.transform.localScale = new Vector3((float)_MainPlayer._CurrMP / _MainPlayer._MaxMP, 1, 1);
                // Concatenating with string.Empty converts the level number to text.
                _PlayerLvText.text = _MainPlayer._CurrLevel + string.Empty;
            }
        }
    }
    /// <summary>
    /// Each BTN method ignores presses while the player is dead and otherwise forwards to the
    /// matching Action method.
    /// </summary>
    public void BTN1()
    {
        if (_MainPlayer._IsDeath)
        {
            return;
        }
        _MainPlayer.Action1();
    }
    public void BTN2()
    {
        if (_MainPlayer._IsDeath)
        {
            return;
        }
        _MainPlayer.Action2();
    }
    public void BTN3()
    {
        if (_MainPlayer._IsDeath)
        {
            return;
        }
        _MainPlayer.Action3();
    }
    public void BTN4()
    {
        if (_MainPlayer._IsDeath)
        {
            return;
        }
        _MainPlayer.Action4();
    }
    public void BTN5()
    {
        if (_MainPlayer._IsDeath)
        {
            return;
        }
        _MainPlayer.Action5();
    }

    private void ActivateAllBTN()
    {
        _BTN1.enabled = true;
        _BTN2.enabled = true;
        // BTN3 unlocks only at player level 3 or higher. The other four buttons are always
        // re-enabled.
        if (_GameManager._MainPlayer._CurrLevel >= 3)
        {
            _BTN3.enabled = true;
        }
        _BTN4.enabled = true;
        _BTN5.enabled = true;
        // Only the alpha of the first Image found under each button changes, so the icon's color
        // is kept. The value is 1 here and 0.3 when deactivated. BTN3's icon is brightened even
        // when its button stays disabled.
        _TempBTNColor = _BTN1.transform.GetComponentInChildren<UnityEngine.UI.Image>().color;
        _TempBTNColor.a = 1;
        _BTN1.gameObject.GetComponentInChildren<UnityEngine.UI.Image>().color = _TempBTNColor;
        _TempBTNColor = _BTN2.transform.GetComponentInChildren<UnityEngine.UI.Image>().color;
        _TempBTNColor.a = 1;
        _BTN2.gameObject.GetComponentInChildren<UnityEngine.UI.Image>().color = _TempBTNColor;
        _TempBTNColor = _BTN3.transform.GetComponentInChildren<UnityEngine.UI.Image>().color;
        _TempBTNColor.a = 1;
        _BTN3.gameObject.GetComponentInChildren<UnityEngine.UI.Image>().color = _TempBTNColor;
        _TempBTNColor = _BTN4.transform.GetComponentInChildren<UnityEngine.UI.Image>().color;
        _TempBTNColor.a = 1;
        _BTN4.gameObject.GetComponentInChildren<UnityEngine.UI.Image>().color = _TempBTNColor;
        _TempBTNColor = _BTN5.transform.GetComponentInChildren<UnityEngine.UI.Image>().color;
        _TempBTNColor.a = 1;
        _BTN5.gameObject.GetComponentInChildren<UnityEngine.UI.Image>().color = _TempBTNColor;
    }

    private void DeActivateAllBTN()
    {
        _BTN1.enabled = false;
        _BTN2.enabled = false;
        _BTN3.enabled = false;
        _BTN4.enabled = false;
        _BTN5.enabled = false;
        _TempBTNColor = _BTN1.transform.GetComponentInChildren<UnityEngine.UI.Image>().color;
        _TempBTNColor.a = 0.3f;
        _BTN1.gameObject.GetComponentInChildren<UnityEngine.UI.Image>().color = _TempBTNColor;
        _TempBTNColor = _BTN2.transform.GetComponentInChildren<UnityEngine.UI.Image>().color;
        _TempBTNColor.a = 0.3f;
        _BTN2.gameObject.GetComponentInChildren<UnityEngine.UI.Image>().color = _TempBTNColor;
        _TempBTNColor = _BTN3.transform.GetComponentInChildren<UnityEngine.UI.Image>().color;
        _TempBTNColor.a = 0.3f;
        _BTN3.gameObject.GetComponentInChildren<UnityEngine.UI.Image>().color = _TempBTNColor;
        _TempBTNColor = _BTN4.transform.GetComponentInChildren<UnityEngine.UI.Image>().color;
        _TempBTNColor.a = 0.3f;
        _BTN4.gameObject.GetComponentInChildren<UnityEngine.UI.Image>().color = _TempBTNColor;
        _TempBTNColor = _BTN5.transform.GetComponentInChildren<UnityEngine.UI.Image>().color;
        _TempBTNColor.a = 0.3f;
        _BTN5.gameObject.GetComponentInChildren<UnityEngine.UI.Image>().color = _TempBTNColor;
    }

    /// <summary>
    /// Resurrection is deferred to a coroutine, but the sound plays immediately.
    /// </summary>
    public void ReloadMainSceneWithoutDeletion()
    {
        StartCoroutine(ResurrectingIENum());
        _GameManager._DataManager._BGMManager.SoundPlay(2);
    }
    private IEnumerator ResurrectingIENum()
    {
        // The restore waits until the end of the current frame.
        yield return new WaitForEndOfFrame();
        // Both branches restore the player the same way. Either way the remaining count drops by
        // one, so with none left it becomes -1 before being saved.
        if (_GameManager._residualResurrectionCount>0)
        {
            _GameManager._residualResurrectionCount -= 1;
            _GameManager.SetLifeObjs();
            _GameManager._DataManager.SavePlayerData();
            _MainPlayer._IsDeath = false;
            _MainPlayer._IsDropStunned = false;
            // Setting the cooldown to full makes the next FixedUpdate re-enable the buttons.
            _MainPlayer._CurrCoolTime = _MainPlayer._ATKCoolTime;
            _MainPlayer._CurrActionState = UnitPlayer.ActionState.WAITING;
            _MainPlayer._CurrHP = _MainPlayer._MaxHP;
            _MainPlayer._CurrMP = _MainPlayer._MaxMP;
            _MainPlayer._Infected = false;
            // Re-enabling physics and all three colliders lets the revived player move and be hit
            // again.
            _MainPlayer._RigidBody.isKinematic = false;
            _MainPlayer._BoxCollider.enabled = true;
            _MainPlayer._CapsuleCollider.enabled = true;
            _MainPlayer._CapsuleColliderTrigger.enabled = true;
            _GameManager._UIGameOverWindow.gameObject.SetActive(false);
        }
        else
        {
            // This branch runs when no resurrections remain.
            _GameManager._residualResurrectionCount -= 1;
            _GameManager.SetLifeObjs();
            _GameManager._DataManager.SavePlayerData();
            _MainPlayer._IsDeath = false;
            _MainPlayer._IsDropStunned = false;
            _MainPlayer._CurrCoolTime = _MainPlayer._ATKCoolTime;
            _MainPlayer._CurrActionState = UnitPlayer.ActionState.WAITING;
            _MainPlayer._CurrHP = _MainPlayer._MaxHP;
            _MainPlayer._CurrMP = _MainPlayer._MaxMP;
            _MainPlayer._Infected = false;
            _MainPlayer._RigidBody.isKinematic = false;
            _MainPlayer._BoxCollider.enabled = true;
            _MainPlayer._CapsuleCollider.enabled = true;
            _MainPlayer._CapsuleColliderTrigger.enabled = true;

            _GameManager._UIGameOverWindow.gameObject.SetActive(false);
        }
    }
    public void ReloadMainSceneWithDeletion()
    {
        // Time.timeScale persists across scene loads, so it is reset to 1 before loading.
        Time.timeScale = 1f;
        _GameManager._DataManager._BGMManager.SoundPlay(0);
        _GameManager._DataManager.ResetCharacterInfoInList(_GameManager._DataManager._CurrCharacterInfo);
        _GameManager._DataManager.SavePlayerData();
        // The static scene number is set before loading so that MainCameraManager.Awake in the new
        // scene picks the in-game setup.
        DataManager._SceneNum = 1;
        SceneManager.LoadScene(1);
    }
    /// <summary>
    /// This does the same as ReloadMainSceneWithDeletion but returns to scene 0, so the camera runs
    /// its title glide.
    /// </summary>
    public void ReloadTitleSceneWithDeletion()
    {
        Time.timeScale = 1f;

        _GameManager._DataManager._BGMManager.SoundPlay(0);
        _GameManager._DataManager.ResetCharacterInfoInList(_GameManager._DataManager._CurrCharacterInfo);
        _GameManager._DataManager.SavePlayerData();
        DataManager._SceneNum = 0;
        SceneManager.LoadScene(0);
    }
}
