/*
 * Drives a sword that either sits in the player's hand or flies on its own, and decides when its
 * trigger can deal melee damage. LateUpdate runs the flight as a state machine: a forward throw, a
 * short damage-free drift that turns back toward the owner, homing on the owner's target, and a
 * return that calls GetSwordForAmi on arrival. _CanDamage is the shared gate. OnTriggerEnter reads
 * it, and two coroutines open and close it. DelayedOffCanDamage opens a timed swing window, and
 * SmallDelayedOffCanDamage briefly closes it after each hit so one contact is not counted every
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeeleeWeapon : MonoBehaviour
{
    private GameManager _GameManager;
    public UnitPlayer _UnitPlayer;
    public ParticleSystem _SwingEffect;
    private Vector3 _DamagingScale = new Vector3(1.5f, 1.5f, 1.5f);
    private Vector3 _oneVec = new Vector3(1f, 1f, 1f);
    private float _FlyingSPD;
    private float _tempDist;
    public bool _IsFlying;
    public bool _IsShooting;
    public bool _IsFronting;
    public Vector3 _velocity;
    public Vector3 _welocity;
    private Quaternion direction;
    /// <summary>
    /// Counts frames spent flying without damage. It is reset only when it passes 80.
    /// </summary>
    private int _FlyingNoDamCount;
    public bool _CanDamage;
    UnitPlayer _CurrTriggeredPlayer;
    private IEnumerator SmallDelayedOffCanDamageIENumRef;
    private IEnumerator DelayedOffCanDamageIENumRef;
    void Start()
    {
        _UnitPlayer = GetComponentInParent<UnitPlayer>();
        _GameManager = GetComponentInParent<GameManager>();
        _CanDamage = false;
    }
    void LateUpdate()
    {
        if (_IsFlying)
        {
            if (_IsFronting)
            {
                _FlyingSPD = 10;
                transform.forward = _UnitPlayer.transform.forward - _UnitPlayer.transform.up * 0.3f;
                transform.position += transform.forward * _FlyingSPD * Time.deltaTime;
            }
            else
            {
                // While damage is off, the sword drifts at speed 7 for 40 frames. For the next 40
                // frames it slerps 10% per frame toward the owner's chest (position plus up).
                // After 80 frames it re-arms itself.
                if (!_CanDamage)
                {
                    _FlyingSPD = 7;
                    _FlyingNoDamCount++;
                    if (_FlyingNoDamCount > 80)
                    {
                        _FlyingNoDamCount = 0;
                        _CanDamage = true;
                    }
                    else if (_FlyingNoDamCount > 40)
                    {
                        direction = Quaternion.LookRotation(_UnitPlayer.transform.position + _UnitPlayer.transform.up - transform.position);
                        transform.rotation = Quaternion.Slerp(transform.rotation, direction, 0.1f);
                    }
                    transform.position += transform.forward * _FlyingSPD * Time.deltaTime;
                }
                else
                {
                    // Setting transform.forward normalizes the direction, so the sword homes at 15
                    // units per second whatever the distance. It aims at the target's chest.
                    if (_IsShooting)
                    {
                        _FlyingSPD = 15;
                        if (_UnitPlayer._TargetEnemyPlayer != null)
                        {
                            if (!_UnitPlayer._TargetEnemyPlayer._IsDeath)
                            {
                                transform.forward = _UnitPlayer._TargetEnemyPlayer.transform.position + _UnitPlayer._TargetEnemyPlayer.transform.up - transform.position;
                                transform.position += transform.forward * _FlyingSPD * Time.deltaTime;
                            }
                            else
                            {
                                // A dead or missing target ends the homing. The next frame takes
                                // the return branch.
                                _IsShooting = false;
                            }
                        }
                        else
                        {
                            _IsShooting = false;
                        }
                    }
                    else
                    {
                        _tempDist = DistBetweenR(transform.position, _UnitPlayer.transform.position + _UnitPlayer.transform.up);
                        // Speed equals the squared distance, clamped to 5 through 5000. At 10
                        // units away the squared distance is 100, so the speed is 100. At 1 unit
                        // away the speed is 5.
                        _FlyingSPD = Mathf.Clamp(_tempDist, 5, 5000);
                        // A squared distance under 10 is about 3.16 units. At that point the owner
                        // takes the sword back.
                        if (_tempDist < 10)
                        {
                            _UnitPlayer.GetSwordForAmi();
                        }
                        else
                        {
                            transform.forward = _UnitPlayer.transform.position + _UnitPlayer.transform.up - transform.position;
                            transform.position += transform.forward * _FlyingSPD * Time.deltaTime;
                        }
                    }
                }
            }
            
        }
        else
        {
            if (_UnitPlayer._CharacterType == CharacterType.Ami)
            {
                // When the sword is held, Ami's sword grows while it can damage. For example, _INT
                // 10 gives a scale of 1.2 + 0.5 = 1.7 on every axis. Otherwise the scale is 1.
                _DamagingScale.x = 1.2f + _UnitPlayer._INT * 0.05f;
                _DamagingScale.y = 1.2f + _UnitPlayer._INT * 0.05f;
                _DamagingScale.z = 1.2f + _UnitPlayer._INT * 0.05f;
                if (_CanDamage)
                {
                    transform.localScale = _DamagingScale;
                }
                else
                {
                    transform.localScale = _oneVec;
                }
            }
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("UnitPlayer"))
        {
            if (_CanDamage)
            {
                _CurrTriggeredPlayer = other.GetComponent<UnitPlayer>();
                // The owner's own collider also carries the UnitPlayer tag, so self-hits are
                // skipped here.
                if (_CurrTriggeredPlayer!=_UnitPlayer)
                {
                    _UnitPlayer.DealTargetByMelee(_CurrTriggeredPlayer);
                    // After a hit, damage pauses for 2 frames for Faye and 30 frames for everyone
                    // else. Then SmallDelayedOffCanDamageIENum turns it back on.
                    if (_UnitPlayer._CharacterType==CharacterType.Faye)
                    {
                        SmallDelayedOffCanDamage(2);
                    }
                    else
                    {
                        SmallDelayedOffCanDamage(30);
                    }
                    // Random.Range with int bounds returns 0 to 99, so 40 of the 100 values, a 40%
                    // chance, stop homing and send the sword back.
                    if (Random.Range(0, 100)<40)
                    {
                        _IsShooting = false;
                    }
                }
            }
        }
    }
    private void SmallDelayedOffCanDamage(int _Count)
    {
        _CanDamage = false;
        // Any pending re-enable is stopped first, so only the latest hit's countdown can turn
        // damage back on.
        if (SmallDelayedOffCanDamageIENumRef != null)
        {
            StopCoroutine(SmallDelayedOffCanDamageIENumRef);
        }
        SmallDelayedOffCanDamageIENumRef = SmallDelayedOffCanDamageIENum(_Count);
        StartCoroutine(SmallDelayedOffCanDamageIENumRef);
    }
    /// <summary>
    /// WaitForEndOfFrame yields once per frame, so _Count is a frame count, not seconds.
    /// </summary>
    private IEnumerator SmallDelayedOffCanDamageIENum(int _Count)
    {
        for (int i = 0; i < _Count; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        _CanDamage = true;
    }
    public void DelayedOffCanDamage(int _Count)
    {
        if (_Count == 0)
        {
            // A count of 0 cancels both coroutines and closes the window at once, so no pending
            // re-enable can reopen it.
            if (DelayedOffCanDamageIENumRef!=null)
            {
                StopCoroutine(DelayedOffCanDamageIENumRef);
            }
            if (SmallDelayedOffCanDamageIENumRef != null)
            {
                StopCoroutine(SmallDelayedOffCanDamageIENumRef);
            }
            _CanDamage = false;
        }
        else
        {
            if (DelayedOffCanDamageIENumRef != null)
            {
                StopCoroutine(DelayedOffCanDamageIENumRef);
            }
            DelayedOffCanDamageIENumRef = DelayedOffCanDamageIENum(_Count);
            StartCoroutine(DelayedOffCanDamageIENumRef);
        }
    }
    
    private IEnumerator DelayedOffCanDamageIENum(int _Count)
    {
        // Damage opens only after three frames have passed.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        _CanDamage = true;
        if (_SwingEffect!=null)
        {
            _SwingEffect.Play();
        }
        // The window then stays open for _Count frames.
        for (int i = 0; i < _Count; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        // Stopping the after-hit re-enable before closing keeps a hit near the end of the window
        // from reopening damage after it closes.
        if (SmallDelayedOffCanDamageIENumRef != null)
        {
            StopCoroutine(SmallDelayedOffCanDamageIENumRef);
        }
        _CanDamage = false;
        if (_UnitPlayer._IsPlayer)
        {
            Debug.Log("off  ");
        }
    }
    private float DistBetweenR(Vector3 _target, Vector3 _seer)
    {
        return (_target.x - _seer.x) * (_target.x - _seer.x) + (_target.y - _seer.y) * (_target.y - _seer.y) + (_target.z - _seer.z) * (_target.z - _seer.z);
    }
}
