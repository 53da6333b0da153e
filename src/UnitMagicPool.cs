/*
 * Pools spell objects for one player unit and casts them. Each pooled cast method finds an
 * inactive object in its list, activates it, then places, aims and reparents it relative to the
 * caster, its planet or a chosen enemy. Most aimed spells first call FindMagicalTargetInSight,
 * which leaves the nearest enemy inside a cone in _MagicATKTarget, or null so the cast falls back
 * to the caster's facing. Fire missiles take two steps: CastCallingFireMissile holds one in the
 * casted list, and CastAwayAFireMissileFoward later releases it. Haste, healing and staggered
 * volleys run as coroutines on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitMagicPool : MonoBehaviour
{
    private GameManager _GameManager;
    public UnitPlayer _UnitPlayer;

    public GameObject _FireMissileRoot;
    public GameObject _IceSpikeRoot;
    public GameObject _IceWaveRoot;
    public GameObject _IceShardRoot;
    public GameObject _HasteEffectRoot;
    public GameObject _HealEffectRoot;
    public GameObject _LightningBoltRoot;
    public GameObject _LightningBigBangRoot;
    public GameObject _DarkStompRoot;
    public GameObject _DarkPillarRoot;
    public GameObject _HellGateRoot;
    public List<MagicFireMissile> _WholeMagicFireMissileList;
    /// <summary>
    /// Missiles currently held by the caster. One is added when it is taken from the pool and
    /// removed when it is thrown, and the list is emptied when all missiles are turned off.
    /// </summary>
    public List<MagicFireMissile> _CastedMagicFireMissileList;
    public List<MagicIceSpike> _WholeIceSpikeList;
    /// <summary>
    /// True from a haste cast until the haste timer counts down to zero.
    /// </summary>
    public bool _MagicHasteOn;
    public List<MagicIceWave> _WholeMagicIceWaveList;
    public List<MagicIceShard> _WholeMagicIceShardList;
    public List<MagicLightningBolt> _WholeMagicLightningBoltList;
    public List<MagicLightningBigBang> _WholeMagicLightningBigBangList;
    public List<MagicDarkStomp> _WholeMagicDarkStompList;
    public List<MagicDarkPillar> _WholeMagicDarkPillarList;
    public List<MagicHellGate> _WholeMagicHellGateList;
    /// <summary>
    /// Incremented once per Update call.
    /// </summary>
    public int _Frame;

    /// <summary>
    /// Result of the last target search, or null when no enemy qualified. Cast methods read it
    /// right after searching, and the next search overwrites it.
    /// </summary>
    public UnitPlayer _MagicATKTarget;

    /// <summary>
    /// Scale factor recomputed on each ice spike cast to offset the planet's scale; see
    /// DirectSpawnIcePathSpike.
    /// </summary>
    private float _SpikeLocalScale;
    /// <summary>
    /// Remaining haste seconds. Casts add to it, and the timer coroutine takes one away each
    /// second.
    /// </summary>
    private int _CurrHasteCount;

    /// <summary>
    /// Handle of the running haste timer, kept so that a restart can stop the previous one.
    /// </summary>
    private IEnumerator HasteTimerRef;

    private void Awake()
    {
        // Both references come from parent objects, so this component must sit under a GameManager
        // and a UnitPlayer. The lookup replaces whatever _UnitPlayer held before.
        _GameManager = GetComponentInParent<GameManager>();
        _UnitPlayer = GetComponentInParent<UnitPlayer>();

        _CastedMagicFireMissileList = new List<MagicFireMissile>();

        // Buff visuals start hidden; haste and heal turn them on for their duration.
        _HasteEffectRoot.SetActive(false);
        _HealEffectRoot.SetActive(false);
    }

    private void Update()
    {
        _Frame += 1;
    }

    public void CastCallingFireMissile()
    {
        // Looks for a free missile only while fewer are held than the pool holds in total.
        if (_CastedMagicFireMissileList.Count < _WholeMagicFireMissileList.Count)
        {
            // Missiles cast away leave the casted list while still in flight, so the pool may have
            // no free one.
            MagicFireMissile _FireMissile = FindUnActivatedFireMissile();
            if (_FireMissile != null)
            {
                _FireMissile.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Takes the last inactive missile in list order, marks it held, adds it to the casted list and
    /// parents it to _FireMissileRoot so it moves with that root until thrown. Returns null with no
    /// side effects when every missile is active.
    /// </summary>
    private MagicFireMissile FindUnActivatedFireMissile()
    {
        MagicFireMissile _FireMissile = null;

        // The loop does not stop at the first match, so later inactive entries win.
        for (int i = 0; i < _WholeMagicFireMissileList.Count; i++)
        {
            if (!_WholeMagicFireMissileList[i].gameObject.activeSelf)
            {
                _FireMissile = _WholeMagicFireMissileList[i];
            }
        }

        if (_FireMissile == null)
        {
            return null;
        }

        _CastedMagicFireMissileList.Add(_FireMissile);

        _FireMissile._IsHolding = true;

        _FireMissile.transform.SetParent(_FireMissileRoot.transform);
        return _FireMissile;
    }
    /// <summary>
    /// Deactivates every pooled missile, held or flying, and empties the held list so later calls
    /// can take missiles again.
    /// </summary>
    public void TurnOffEveryFireMissiles()
    {
        for (int i = 0; i < _WholeMagicFireMissileList.Count; i++)
        {
            _WholeMagicFireMissileList[i].gameObject.SetActive(false);
        }
        _CastedMagicFireMissileList.Clear();
    }
    public void CastAwayAFireMissileFoward()
    {
        // Cone of 40 degrees either side of forward. Range 90 is compared with a squared distance,
        // so it reaches about 9.5 units.
        FindMagicalTargetInSight(40, 90f);

        // Throws only the first active held missile per call.
        for (int i = 0; i < _CastedMagicFireMissileList.Count; i++)
        {
            if (_CastedMagicFireMissileList[i].gameObject.activeSelf)
            {
                // Both the missile's flag and its mover's flag are cleared to end holding mode.
                _CastedMagicFireMissileList[i]._IsHolding = false;
                _CastedMagicFireMissileList[i]._FX_Mover._IsHolding = false;
                if (_MagicATKTarget != null)
                {
                    // Aims from the missile's current position at a point one up-vector above the
                    // target's pivot.
                    _CastedMagicFireMissileList[i].transform.forward = _MagicATKTarget.transform.position + _MagicATKTarget.transform.up - _CastedMagicFireMissileList[i].transform.position;
                }
                else
                {
                    _CastedMagicFireMissileList[i].transform.forward = _UnitPlayer.transform.forward;
                }
                // Reparenting to the shared magic root detaches the missile from the caster while
                // keeping its world pose.
                _CastedMagicFireMissileList[i].transform.SetParent(_GameManager._MagicObjectRoot.transform);

                _CastedMagicFireMissileList[i].TimeInit(7);

                if (_CastedMagicFireMissileList.Contains(_CastedMagicFireMissileList[i]))
                {
                    _CastedMagicFireMissileList.Remove(_CastedMagicFireMissileList[i]);
                }
                // The break comes right after removing from the list being iterated, so no index
                // past the removal is visited.
                break;
            }
        }
    }

    public void CastCallingIcePathSpikeFront()
    {
        StartCoroutine(DirectSpawnIcePathSpike(_UnitPlayer.transform.position, _UnitPlayer.transform.forward));
    }
    private IEnumerator DirectSpawnIcePathSpike(Vector3 position, Vector3 direction)
    {
        // Dividing by the planet's scale offsets the parent scale the spikes get below, and the
        // 0.01 keeps a zero scale from dividing by zero. With planet scale 1 and _INT 10, local
        // scale is 1/1.01 × 10 × 0.15 ≈ 1.49.
        _SpikeLocalScale = 1 / (0.01f + _UnitPlayer._MotherPlanet.transform.localScale.x);

        // Three spikes, each after a 0.2 s wait, so the last one appears 0.6 s after the cast.
        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForSeconds(0.2f);

            MagicIceSpike _Spike = FindUnActivatedIceSpike();
            _Spike.gameObject.SetActive(true);
            _Spike.transform.SetParent(_UnitPlayer._MotherPlanet.transform);
            // Reads the caster's current transform on each pass, so the row follows the caster.
            // Spike i sits i+1 steps of forward minus 0.4 up; the third is 3 ahead and 1.2 below.
            _Spike.transform.position = _UnitPlayer.transform.position + (_UnitPlayer.transform.forward - _UnitPlayer.transform.up * 0.4f) * (i + 1);
            _Spike.transform.localScale = new Vector3(1f, 1f, 1f) * _SpikeLocalScale * _UnitPlayer._INT * 0.15f;
            // Points the spike outward along the line from the planet centre.
            _Spike.transform.forward = -_UnitPlayer._MotherPlanet.transform.position + _Spike.transform.position;
            _Spike._UnitMagicPool = this;
        }
    }
    /// <summary>
    /// Same last-inactive scan as the missile pool; returns null when every spike is active.
    /// </summary>
    private MagicIceSpike FindUnActivatedIceSpike()
    {
        MagicIceSpike _IceSpike = null;

        for (int i = 0; i < _WholeIceSpikeList.Count; i++)
        {
            if (!_WholeIceSpikeList[i].gameObject.activeSelf)
            {
                _IceSpike = _WholeIceSpikeList[i];
            }
        }

        if (_IceSpike == null)
        {
            return null;
        }
        return _IceSpike;
    }

    public void CastHasteOn()
    {
        _MagicHasteOn = true;

        _HasteEffectRoot.SetActive(true);

        // A running timer only needs more seconds. Otherwise a new timer starts after any stale
        // one is stopped. Casting with 3 s left gives 10 s; casting at 0 gives 7 s and a fresh
        // timer.
        if (_CurrHasteCount > 0)
        {
            _CurrHasteCount += 7;
        }
        else
        {
            _CurrHasteCount += 7;
            if (HasteTimerRef != null)
            {
                StopCoroutine(HasteTimerRef);
            }
            HasteTimerRef = HasteTimerIEnum();
            StartCoroutine(HasteTimerRef);
        }

        // Shows the remaining seconds, including this cast's 7, above the caster.
        _UnitPlayer._UITextRoot.ShowMSG("가속 (" + _CurrHasteCount + "초)", 0, Color.blue, 50, new Vector3(0, 0.1f, 0f), true, 90, Vector3.zero);
    }
    private IEnumerator HasteTimerIEnum()
    {
        // Seconds added while this loop runs are seen on the next check, so haste ends only when
        // the shared count reaches zero.
        while (_CurrHasteCount > 0)
        {
            yield return new WaitForSeconds(1);

            _CurrHasteCount -= 1;
        }
        _HasteEffectRoot.SetActive(false);
        _MagicHasteOn = false;

        _UnitPlayer._UITextRoot.ShowMSG("가속 종료", 0, Color.white, 45, new Vector3(0, 0.1f, 0f), true, 90, Vector3.zero);
    }

    public void CastAwayAIceWaveFoward()
    {
        // Narrower 25 degree cone with squared range 90.
        FindMagicalTargetInSight(25, 90f);
        for (int i = 0; i < _WholeMagicIceWaveList.Count; i++)
        {
            if (!_WholeMagicIceWaveList[i].gameObject.activeSelf)
            {
                _WholeMagicIceWaveList[i].transform.localPosition = Vector3.zero + new Vector3(0f, 1f, 0f);
                _WholeMagicIceWaveList[i].transform.localRotation = Quaternion.Euler(Vector3.zero);
                // _IsMultiple is set false both before and after activation, so it reads false
                // during activation and stays false afterwards.
                _WholeMagicIceWaveList[i]._IsMultiple = false;
                _WholeMagicIceWaveList[i].gameObject.SetActive(true);
                _WholeMagicIceWaveList[i]._IsMultiple = false;

                if(_MagicATKTarget != null)
                {
                    _WholeMagicIceWaveList[i].transform.forward = _MagicATKTarget.transform.position + _MagicATKTarget.transform.up - _WholeMagicIceWaveList[i].transform.position;
                }
                else
                {
                    // Without a target, the wave heads forward and slightly downward.
                    _WholeMagicIceWaveList[i].transform.forward = _UnitPlayer.transform.forward - _UnitPlayer.transform.up * 0.2f;
                }

                _WholeMagicIceWaveList[i].transform.SetParent(_UnitPlayer._MotherPlanet.transform);

                _WholeMagicIceWaveList[i].TimeInit(2);
                break;
            }
        }
    }
    public void CastCallingMultipleIceWaveFoward()
    {
        int _SummonCount;

        // Waves are tiered on INT plus gem INT: above 20 gives 6, above 15 gives 5, above 10 gives
        // 4, and anything else gives 3. A total of 16 gives 5 waves.
        if (_UnitPlayer._INT + _UnitPlayer._INTGem > 20)
        {
            _SummonCount = 6;
        }
        else if (_UnitPlayer._INT + _UnitPlayer._INTGem > 15)
        {
            _SummonCount = 5;
        }
        else if (_UnitPlayer._INT + _UnitPlayer._INTGem > 10)
        {
            _SummonCount = 4;
        }
        else
        {
            _SummonCount = 3;
        }

        StartCoroutine(CastCallingMultipleIceWaveFowardIEnum(_SummonCount));
    }
    private IEnumerator CastCallingMultipleIceWaveFowardIEnum(int _SummonCount)
    {
        // Searches once before the volley, so every wave aims at the target chosen at the start.
        FindMagicalTargetInSight(45, 100f);
        for (int j = 0; j < _SummonCount; j ++)
        {
            for (int i = 0; i < _WholeMagicIceWaveList.Count; i++)
            {
                if (!_WholeMagicIceWaveList[i].gameObject.activeSelf)
                {
                    _WholeMagicIceWaveList[i]._IsMultiple = true;
                    _WholeMagicIceWaveList[i].gameObject.SetActive(true);
                    // Parenting to the ice wave root first makes the random local offset and
                    // rotation below relative to that root.
                    _WholeMagicIceWaveList[i].transform.SetParent(_UnitPlayer._UnitMagicPool._IceWaveRoot.transform);
 
                    // Random offset of up to 1 unit on local x and y, around a point 1 unit up.
                    _WholeMagicIceWaveList[i].transform.localPosition = Vector3.zero + new Vector3(0f, 1f, 0f) + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0);
                    _WholeMagicIceWaveList[i].transform.localRotation = Quaternion.Euler(new Vector3(UnityEngine.Random.Range(-180, 180), UnityEngine.Random.Range(-180, 180), UnityEngine.Random.Range(-180, 180)));

                    // Moves the wave under the planet while keeping the world pose just computed.
                    _WholeMagicIceWaveList[i].transform.SetParent(_UnitPlayer._MotherPlanet.transform);

                    if (_MagicATKTarget != null)
                    {
                        _WholeMagicIceWaveList[i].transform.forward = _MagicATKTarget.transform.position + _MagicATKTarget.transform.up - _WholeMagicIceWaveList[i].transform.position;
                    }
                    else
                    {
                        _WholeMagicIceWaveList[i].transform.forward = _UnitPlayer.transform.forward - _UnitPlayer.transform.up * 0.2f;
                    }

                    _WholeMagicIceWaveList[i].transform.SetParent(_UnitPlayer._MotherPlanet.transform);

                    _WholeMagicIceWaveList[i].TimeInit(5);

                    // Integer Random.Range excludes its maximum, so sound index 31, 32 or 33
                    // plays.
                    _UnitPlayer._UnitSoundManagement.SoundPlay(UnityEngine.Random.Range(31, 34));

                    break;
                }
            }
            // 0.3 s between waves; with 5 waves, the last one spawns 1.2 s after the first.
            yield return new WaitForSeconds(0.3f);
        }
    }

    public void CastDropIceShardDown()
    {
        FindMagicalTargetInSight(25, 90f);

        for (int i = 0; i < _WholeMagicIceShardList.Count; i++)
        {
            if (!_WholeMagicIceShardList[i].gameObject.activeSelf)
            {
                _WholeMagicIceShardList[i].gameObject.SetActive(true);
                // Placed 3 units above and slightly ahead of its current parent in local space;
                // the shard is not reparented.
                _WholeMagicIceShardList[i].transform.localPosition = new Vector3(0f, 3f, 0.1f);
                _WholeMagicIceShardList[i].TimeInit(3);
                break;
            }
        }
    }

    public void CastAwayALightningBoltFoward()
    {
        // 35 degree cone with squared range 90.
        FindMagicalTargetInSight(35, 90f);
        for (int i = 0; i < _WholeMagicLightningBoltList.Count; i++)
        {
            if (!_WholeMagicLightningBoltList[i].gameObject.activeSelf)
            {
                _WholeMagicLightningBoltList[i].gameObject.SetActive(true);

                if (_MagicATKTarget != null)
                {
                    // Starts 7 to 8 units above the target, shifted up to 1 unit sideways, and
                    // aims back down at a point one up-vector above the target.
                    _WholeMagicLightningBoltList[i].transform.position = _MagicATKTarget.transform.position + _MagicATKTarget.transform.up * UnityEngine.Random.Range(7f, 8f) + _MagicATKTarget.transform.right * UnityEngine.Random.Range(-1f, 1f);
                    _WholeMagicLightningBoltList[i].transform.forward = _MagicATKTarget.transform.position + _MagicATKTarget.transform.up - _WholeMagicLightningBoltList[i].transform.position;
                }
                else
                {
                    // With no target, the bolt starts 7 units up and 2 to 3 units ahead of the
                    // caster, angled forward and down.
                    _WholeMagicLightningBoltList[i].transform.position = _UnitPlayer.transform.position + _UnitPlayer.transform.forward * UnityEngine.Random.Range(2f, 3f) + _UnitPlayer.transform.right * UnityEngine.Random.Range(-1f, 1f) + _UnitPlayer.transform.up * 7;
                    _WholeMagicLightningBoltList[i].transform.forward = _UnitPlayer.transform.forward * 2f - _UnitPlayer.transform.up * 7;
                }

                _WholeMagicLightningBoltList[i].transform.SetParent(_GameManager._MagicObjectRoot.transform);

                _WholeMagicLightningBoltList[i].TimeInit(2);
                break;
            }
        }
    }
    public void CastAwayALightningBoltFowardMassly()
    {
        StartCoroutine(CastAwayALightningBoltFowardMasslyIEnum());
    }
    private IEnumerator CastAwayALightningBoltFowardMasslyIEnum()
    {
        // Four bolts 0.1 s apart. Each call searches again, so later bolts can pick a different
        // target.
        for (int i = 0; i < 4; i ++)
        {
            CastAwayALightningBoltFoward();
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void CastOnLightningBigBang()
    {
        for (int i = 0; i < _WholeMagicLightningBigBangList.Count; i++)
        {
            if (!_WholeMagicLightningBigBangList[i].gameObject.activeSelf)
            {
                _WholeMagicLightningBigBangList[i].gameObject.SetActive(true);

                // No target search here: the blast appears 1 unit ahead of and 1 below the caster
                // and stays parented to the planet.
                _WholeMagicLightningBigBangList[i].transform.position = _UnitPlayer.transform.position + _UnitPlayer.transform.forward * 1f - _UnitPlayer.transform.up * 1f;
                _WholeMagicLightningBigBangList[i].transform.SetParent(_UnitPlayer._MotherPlanet.transform);

                _WholeMagicLightningBigBangList[i].TimeInit(4);
                break;
            }
        }
    }

    public void CastOnInvisibility()
    {
        _UnitPlayer.BeStealth();
    }

    public void HealOnSelf(int _HealHP)
    {
        StartCoroutine(HealOnSelfIENum(_HealHP));
    }
    private IEnumerator HealOnSelfIENum(int _HealHP)
    {
        // The effect shows for 2 s in total: 0.5 s before HP changes and 1.5 s after.
        _HealEffectRoot.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        // The popup shows the full heal amount even when the clamp below applies less.
        _UnitPlayer._UITextRoot.ShowMSG("+ " + _HealHP, 0, Color.green, 60, new Vector3(0, 0.1f, 0f), true, 90, Vector3.zero);

        // Clamps to max HP. With 90 of 100 and a heal of 15, 105 is not below 100, so HP becomes
        // 100.
        if (_UnitPlayer._CurrHP + _HealHP < _UnitPlayer._MaxHP)
        {
            _UnitPlayer._CurrHP += _HealHP;
        }
        else
        {
            _UnitPlayer._CurrHP = _UnitPlayer._MaxHP;
        }

        yield return new WaitForSeconds(1.5f);
        _HealEffectRoot.SetActive(false);

    }

    public void BlinkToTargetsBack()
    {
        // Uses the player's own search, whose result lands in _TargetEnemyPlayer rather than
        // _MagicATKTarget.
        _UnitPlayer.FindTargetEnemyPlayerInSight(70, 70f);

        if (_UnitPlayer._TargetEnemyPlayer != null)
        {
            // Teleports 1.5 units behind the target, against the target's facing, then turns the
            // caster to face it.
            _UnitPlayer.transform.position = _UnitPlayer._TargetEnemyPlayer.transform.position + _UnitPlayer._TargetEnemyPlayer.transform.forward * -1.5f;
            _UnitPlayer.transform.forward = _UnitPlayer._TargetEnemyPlayer.transform.position - _UnitPlayer.transform.position;
        }
    }

    public void DirectSpawnDarkStomp(Vector3 position, Vector3 direction)
    {
        MagicDarkStomp _Stomp = FindUnActivatedDarkStomp();
        _Stomp.gameObject.SetActive(true);
        _Stomp.transform.SetParent(_UnitPlayer._MotherPlanet.transform);
        // One stomp 2.5 units ahead of and 0.4 below the caster, oriented outward from the planet
        // centre.
        _Stomp.transform.position = _UnitPlayer.transform.position + _UnitPlayer.transform.forward * 2.5f - _UnitPlayer.transform.up * 0.4f;
        _Stomp.transform.forward = -_UnitPlayer._MotherPlanet.transform.position + _Stomp.transform.position;
        _Stomp._UnitMagicPool = this;
    }
    private MagicDarkStomp FindUnActivatedDarkStomp()
    {
        MagicDarkStomp _DarkStomp = null;

        for (int i = 0; i < _WholeMagicDarkStompList.Count; i++)
        {
            if (!_WholeMagicDarkStompList[i].gameObject.activeSelf)
            {
                _DarkStomp = _WholeMagicDarkStompList[i];
            }
        }

        if (_DarkStomp == null)
        {
            return null;
        }
        return _DarkStomp;
    }

    public void BarrierSpawnDarkStomp(Vector3 position, Vector3 direction)
    {
        StartCoroutine(BarrierSpawnDarkStompIENum(position, direction));
    }
    private IEnumerator BarrierSpawnDarkStompIENum(Vector3 position, Vector3 direction)
    {
        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForSeconds(0.2f);

            MagicDarkStomp _Stomp = FindUnActivatedDarkStomp();
            _Stomp.gameObject.SetActive(true);
            _Stomp.transform.SetParent(_UnitPlayer._MotherPlanet.transform);
            // right × 2(i−1) gives offsets of −2, 0 and +2, so the three stomps form a row across
            // the caster's front, 2 units ahead.
            _Stomp.transform.position = _UnitPlayer.transform.position + _UnitPlayer.transform.forward * 2 - _UnitPlayer.transform.up * 0.4f + _UnitPlayer.transform.right * 2 * (i-1);
            _Stomp.transform.forward = -_UnitPlayer._MotherPlanet.transform.position + _Stomp.transform.position;
            _Stomp._UnitMagicPool = this;
        }

        // Enhance then runs on every active stomp in the pool, including ones from earlier casts
        // that are still active.
        for (int i = 0; i < _WholeMagicDarkStompList.Count; i++)
        {
            if(_WholeMagicDarkStompList[i].gameObject.activeSelf)
            {
                _WholeMagicDarkStompList[i].Enhance();
            }
        }
    }

    public void DirectSpawnDarkPillar(Vector3 position, Vector3 direction)
    {
        MagicDarkPillar _Pillar = FindUnActivatedDarkPillar();
        _Pillar.gameObject.SetActive(true);
        _Pillar.transform.SetParent(_UnitPlayer._MotherPlanet.transform);
        _Pillar.transform.position = _UnitPlayer.transform.position + _UnitPlayer.transform.forward * 2.5f - _UnitPlayer.transform.up * 0.4f;
        // Points the pillar's up axis away from the planet centre, standing it upright on the
        // surface.
        _Pillar.transform.up = _Pillar.transform.position - _UnitPlayer._MotherPlanet.transform.position;
        _Pillar._UnitMagicPool = this;
    }
    private MagicDarkPillar FindUnActivatedDarkPillar()
    {
        MagicDarkPillar _DarkPillar = null;

        for (int i = 0; i < _WholeMagicDarkPillarList.Count; i++)
        {
            if (!_WholeMagicDarkPillarList[i].gameObject.activeSelf)
            {
                _DarkPillar = _WholeMagicDarkPillarList[i];
            }
        }

        if (_DarkPillar == null)
        {
            return null;
        }
        return _DarkPillar;
    }

    public void DirectSpawnHellGate(Vector3 position, Vector3 direction)
    {
        MagicHellGate _Gate = FindUnActivatedHellGate();
        _Gate.gameObject.SetActive(true);
        _Gate.transform.SetParent(_UnitPlayer._MotherPlanet.transform);
        // Unlike the other spawns, this starts from the position argument, then adds 10.5 along
        // the caster's forward and 0.8 up.
        _Gate.transform.position = position + _UnitPlayer.transform.forward * 10.5f + _UnitPlayer.transform.up * 0.8f;
        // Faces back toward the caster.
        _Gate.transform.forward = -_Gate.transform.position + _UnitPlayer.transform.position;
        _Gate._UnitMagicPool = this;
    }
    private MagicHellGate FindUnActivatedHellGate()
    {
        MagicHellGate _HellGate = null;

        for (int i = 0; i < _WholeMagicHellGateList.Count; i++)
        {
            if (!_WholeMagicHellGateList[i].gameObject.activeSelf)
            {
                _HellGate = _WholeMagicHellGateList[i];
            }
        }

        if (_HellGate == null)
        {
            return null;
        }
        return _HellGate;
    }

    public void Banishment()
    {
        // Narrow search of 25 degrees and range 30, through the player's own targeting.
        _UnitPlayer.FindTargetEnemyPlayerInSight(25, 30f);

        if (_UnitPlayer._TargetEnemyPlayer != null)
        {
            // Stun count scales with total INT and is set on the attacker before the damage call.
            // 10 INT plus 2 gem INT gives 84.
            _UnitPlayer._ATKStunCount = (7 * (_UnitPlayer._INT + _UnitPlayer._INTGem));

            _UnitPlayer._TargetEnemyPlayer.GotDMG(_UnitPlayer, true, 0);
            // The impulse pushes the target backward, against its own facing, and upward, scaled
            // by 9,000,000.
            _UnitPlayer._TargetEnemyPlayer._RigidBody.AddForce((_UnitPlayer._TargetEnemyPlayer.transform.forward * -1f + _UnitPlayer._TargetEnemyPlayer.transform.up * 0.8f) * 9000000, ForceMode.Impulse);
        }
    }


    public void FindMagicalTargetInSight(int _deg, float _searchingRangeR)
    {
        _MagicATKTarget = null;

        // Starts far above any squared range so that the first qualifying enemy replaces it.
        float _closestTargetR = 10000000;

        for (int i = 0; i < _GameManager._CurrPlayerList.Count; i++)
        {
            // A candidate must be another living enemy, within the squared range and nearer than
            // the best so far. Range 90 therefore reaches about 9.49 units. Distances are taken
            // from this component's transform, not the player's.
            if (_GameManager._CurrPlayerList[i] != _UnitPlayer 
                && !_GameManager._CurrPlayerList[i]._IsDeath
                && _UnitPlayer.IsMyEnemyCheckForFinding(_GameManager._CurrPlayerList[i])
                && DistBetweenR(_GameManager._CurrPlayerList[i].transform.position, transform.position) <= _searchingRangeR
                && DistBetweenR(_GameManager._CurrPlayerList[i].transform.position, transform.position) < _closestTargetR)
            {
                // Angle in degrees, from 0 to 180, between this object's forward and the direction
                // to the candidate. Below _deg means inside a cone 2 × _deg wide.
                float _AngleDeg = Mathf.Acos(Vector3.Dot(transform.forward, (_GameManager._CurrPlayerList[i].transform.position - transform.position).normalized)) * Mathf.Rad2Deg;
                if (_AngleDeg < _deg)
                {
                    _closestTargetR = DistBetweenR(_GameManager._CurrPlayerList[i].transform.position, transform.position);
                    _MagicATKTarget = _GameManager._CurrPlayerList[i];
                }
            }
        }
    }

    public void FindTheOtherMagicalTargetInSight(float _searchingRangeR)
    {
        // Saves the previous target before clearing, so the search can skip it. With no angle
        // limit, the nearest other living enemy wins, or null if none qualifies.
        UnitPlayer _preEnemyPlayer = _MagicATKTarget;
        _MagicATKTarget = null;

        float _closestTargetR = 10000000;

        for (int i = 0; i < _GameManager._CurrPlayerList.Count; i++)
        {
            if (_GameManager._CurrPlayerList[i] != _preEnemyPlayer 
                && _GameManager._CurrPlayerList[i] != _UnitPlayer 
                && !_GameManager._CurrPlayerList[i]._IsDeath
                && _UnitPlayer.IsMyEnemyCheckForFinding(_GameManager._CurrPlayerList[i])
                && DistBetweenR(_GameManager._CurrPlayerList[i].transform.position, transform.position) <= _searchingRangeR
                && DistBetweenR(_GameManager._CurrPlayerList[i].transform.position, transform.position) < _closestTargetR)
            {
                _closestTargetR = DistBetweenR(_GameManager._CurrPlayerList[i].transform.position, transform.position);
                _MagicATKTarget = _GameManager._CurrPlayerList[i];
            }
        }
    }

    private float DistBetweenR(Vector3 _target, Vector3 _seer)
    {
        // Squared distance without a square root; callers compare it against squared thresholds.
        // Points 3 and 4 apart on two axes give 25.
        return (_target.x - _seer.x) * (_target.x - _seer.x) + (_target.y - _seer.y) * (_target.y - _seer.y) + (_target.z - _seer.z) * (_target.z - _seer.z);
    }

}
