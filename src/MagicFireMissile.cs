/*
 * A fire missile that can circle its caster while held and, on its first touch with an enemy unit,
 * deals the pool owner's magic damage, leaves its impact effect behind and goes back to the pool.
 * KickStart runs on each enable: it copies the holding flag to the FX mover and reattaches
 * FXSpawn. While the flag is set, FixedUpdate moves the missile around a sphere. After a hit,
 * Spawn plays the effect, and 0.1 s later the missile returns to the fire missile root, disabled.
 * OnDisable then removes it from the pool's list of cast missiles.
 */
using UnityEngine;

public class MagicFireMissile : MonoBehaviour
{
    GameManager _GameManager;
    UnitMagicPool _UnitMagicPool;
    public MagicalFX.FX_Mover _FX_Mover;
    public UnitPlayer _UnitPlayer;

    public GameObject FXSpawn;
    public ParticleSystem _tempParticleSystem;
    public ParticleSystem[] _tempParticleSystems;

    public bool _IsHolding;
    float _HoldingRho;
    float _HoldingTheta;
    float _HoldingPhi;
    float _w;
    Vector3 _tempPos;

    void Awake()
    {
        _GameManager = GetComponentInParent<GameManager>();
        _UnitMagicPool = GetComponentInParent<UnitMagicPool>();
        _UnitPlayer = GetComponentInParent<UnitPlayer>();
        _FX_Mover = GetComponent<MagicalFX.FX_Mover>();
        _tempPos = new Vector3(0f, 0f, 0f);
    }

    void OnEnable()
    {
        KickStart();
    }
    /// <summary>
    /// Resets the orbit to a radius of 1.6 and a step of 0.05 rad per physics tick, then brings
    /// FXSpawn back to the missile's origin. OnTriggerEnter treats that parenting as the sign that
    /// the missile has not hit yet.
    /// </summary>
    void KickStart()
    {
        if (_IsHolding)
        {
            _FX_Mover._IsHolding = true;
        }
        else
        {
            _FX_Mover._IsHolding = false;
        }
        _HoldingRho = 1.6f;
        _w = 0.05f;
        _tempParticleSystem = FXSpawn.GetComponent<ParticleSystem>();
        _tempParticleSystems = FXSpawn.GetComponentsInChildren<ParticleSystem>();
        FXSpawn.transform.SetParent(transform);
        FXSpawn.transform.localPosition = Vector3.zero;}

    void FixedUpdate()
    {
        if (_GameManager._IsGlobalPause) { return; }
        if (_IsHolding)
        {
            // Spherical coordinates: as phi advances, the polar angle swings between 50° and 70°,
            // so the missile circles above its parent's origin. For example, at phi 0, theta is
            // 60°, which gives y = 0.8 and x ≈ 1.39.
            _HoldingTheta = (60f + 10f * Mathf.Sin(_HoldingPhi * 0.3f)) * Mathf.Deg2Rad;
            _HoldingPhi += _w;
            _tempPos.x = _HoldingRho * Mathf.Sin(_HoldingTheta) * Mathf.Cos(_HoldingPhi);
            _tempPos.y = _HoldingRho * Mathf.Cos(_HoldingTheta);
            _tempPos.z = _HoldingRho * Mathf.Sin(_HoldingTheta) * Mathf.Sin(_HoldingPhi);
            transform.localPosition = _tempPos;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("UnitPlayer"))
        {
            UnitPlayer tempUP = other.GetComponent<UnitPlayer>();
            // Skips the caster and non-enemies, and any touch after the first hit (FXSpawn leaves the
            // missile on a hit). Damage is credited to the pool's player.
            if (tempUP != _UnitPlayer && FXSpawn.transform.parent == transform)
            {
                if (_UnitPlayer.IsMyEnemyCheck(tempUP))
                {
                    _UnitMagicPool._UnitPlayer.DealTargetByMagic(tempUP);
                    Spawn();
                }
            }
        }
    }

    void Spawn()
    {
        // The effect is detached before it plays, so it stays where the hit happened while the
        // missile is reset.
        FXSpawn.transform.SetParent(_UnitMagicPool._FireMissileRoot.transform);
        _tempParticleSystem.Play();
        for (int i = 0; i < _tempParticleSystems.Length; i++)
        {
            _tempParticleSystems[i].Play();
        }
        StartCoroutine(DelayedOff());
    }

    System.Collections.IEnumerator DelayedOff()
    {
        yield return new WaitForSeconds(0.1f);
        gameObject.transform.SetParent(_UnitMagicPool._FireMissileRoot.transform);
        gameObject.transform.localPosition = Vector3.zero + gameObject.transform.up;
        gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

        gameObject.SetActive(false);
    }

    public void TimeInit(int _time)
    {
        StartCoroutine(Timer(_time));
    }
    System.Collections.IEnumerator Timer(int _time)
    {
        yield return new WaitForSeconds(_time + 0.1f);
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        if(_UnitMagicPool._CastedMagicFireMissileList.Contains(this))
        {
            _UnitMagicPool._CastedMagicFireMissileList.Remove(this);
        }
    }
}
