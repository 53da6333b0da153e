/*
 * A jittery homing bolt that flies toward the pool's target, or forward and down from the caster
 * when there is none, with random drift of up to 30 per second on each axis. Hitting rock, a
 * planet, or another unit plays its detached effect, and a unit also takes the pool owner's magic
 * damage. After each hit the bolt ends with a 30% chance; otherwise it chains to another target in
 * sight, and returns to the pool, disabled, if none is found. _CanBeSpawn blocks further unit hits
 * until 0.1 s after the chain search.
 */
using UnityEngine;

public class MagicLightningBolt : MonoBehaviour
{
    public UnitMagicPool _UnitMagicPool;
    public UnitPlayer _UnitPlayer;

    public GameObject FXSpawn;
    public ParticleSystem _tempParticleSystem;
    public ParticleSystem[] _tempParticleSystems;

    public Vector3 Noise = new Vector3(10, 10, 10);
    public float Damping = 0.3f;
    public float Speed = 20f;
    public bool _CanBeSpawn;

    Quaternion direction;

    public void Awake()
    {
        _UnitMagicPool = GetComponentInParent<UnitMagicPool>();
        _UnitPlayer = GetComponentInParent<UnitPlayer>();
        _tempParticleSystem = FXSpawn.GetComponent<ParticleSystem>();
        _tempParticleSystems = FXSpawn.GetComponentsInChildren<ParticleSystem>();
    }
    private void OnEnable()
    {
        FXSpawn.transform.SetParent(transform);
        FXSpawn.transform.localPosition = Vector3.zero;

        Noise = new Vector3(30, 30, 30);
        _CanBeSpawn = true;
    }

    public void LateUpdate()
    {
        if (_UnitMagicPool != null)
        {
            if (_UnitMagicPool._MagicATKTarget != null)
            {
                // Aims one unit along the target's up axis above its position, and re-aims every
                // frame so the bolt follows a moving target.
                transform.forward = (_UnitMagicPool._MagicATKTarget.transform.position + _UnitMagicPool._MagicATKTarget.transform.up) - transform.position;
            }
            else
            {
                // With no target, it heads along twice the caster's forward minus seven times its
                // up, which is mostly along the caster's down direction.
                transform.forward = _UnitPlayer.transform.forward * 2 - _UnitPlayer.transform.up * 7;
            }
        }
        transform.position += transform.forward * Speed * Time.deltaTime;
        transform.position += (new Vector3(Random.Range(-Noise.x, Noise.x), Random.Range(-Noise.y, Noise.y), Random.Range(-Noise.z, Noise.z)) * Time.deltaTime);
    }

    public void TimeInit(int _time)
    {
        StartCoroutine(Timer(_time));
    }
    System.Collections.IEnumerator Timer(int _time)
    {
        yield return new WaitForSeconds(_time + 0.1f);
        gameObject.transform.SetParent(_UnitMagicPool._LightningBoltRoot.transform);
        gameObject.transform.localPosition = Vector3.zero + gameObject.transform.up;
        gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

        gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("rock") || other.CompareTag("Planet"))
        {
            Spawn();
        }
        else   if (other.CompareTag("UnitPlayer"))
        {
            if (other.gameObject.GetComponent<UnitPlayer>() != _UnitPlayer)
            {
                if (_CanBeSpawn)
                {
                    _UnitMagicPool._UnitPlayer.DealTargetByMagic(other.GetComponent<UnitPlayer>());
                    Spawn();
                    _CanBeSpawn = false;
                }
            }
        }

    }

    void Spawn()
    {
        // The effect is brought to this hit and detached, so it keeps playing here while the bolt
        // moves on or is disabled.
        FXSpawn.transform.position = transform.position;
        FXSpawn.transform.SetParent(_UnitMagicPool._LightningBoltRoot.transform);
        for (int i = 0; i < _tempParticleSystems.Length; i++)
        {
            _tempParticleSystems[i].Play();
        }

        // An integer Random.Range(0, 100) yields 0 to 99, so 0 to 29 end the bolt (a 30% chance)
        // and every other value chains.
        if (Random.Range(0, 100) < 30)
        {
            StartCoroutine(DelayedOff());
        }
        else
        {
            StartCoroutine(DelayedChain());
        }
    }

    System.Collections.IEnumerator DelayedChain()
    {
        // After this search the chain depends on the pool's _MagicATKTarget: if it is null, the
        // bolt ends at once; otherwise LateUpdate steers toward it.
        _UnitMagicPool.FindTheOtherMagicalTargetInSight(50);
        if (_UnitMagicPool._MagicATKTarget == null)
        {
            StartCoroutine(DelayedOff());
        }
        yield return new WaitForSeconds(0.1f);
        _CanBeSpawn = true; 
    }
    System.Collections.IEnumerator DelayedOff()
    {
        gameObject.transform.SetParent(_UnitMagicPool._LightningBoltRoot.transform);
        gameObject.transform.localPosition = Vector3.zero + gameObject.transform.up;
        gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

        gameObject.SetActive(false);
        yield return new WaitForSeconds(0.01f);
    }
}
