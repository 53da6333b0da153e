/*
 * An ice projectile that homes on the pool's target. On enable it reattaches its effect and
 * records its facing. In multiple mode it also tilts by up to 30° on each axis and ramps its
 * speed; otherwise it flies at 20 from the start. Each physics tick it eases toward the recorded
 * facing, aims at the pool's living target if there is one, and moves forward by Speed. Hitting a
 * unit other than the caster deals the pool owner's magic damage and frees the effect. The
 * projectile is then reset and disabled under the wave root, which the timer also does.
 */
using UnityEngine;

public class MagicIceWave : MonoBehaviour
{
    public UnitMagicPool _UnitMagicPool;
    public UnitPlayer _UnitPlayer;

    public GameObject FXSpawn;
    public ParticleSystem _tempParticleSystem;
    public ParticleSystem[] _tempParticleSystems;

    public Vector3 Noise = Vector3.zero;
    public float Damping = 0.3f;
    public float Speed = 1f;

    public bool _IsMultiple;
    Quaternion direction;

    int _StartCount;
    int _CurrStartCount;

    System.Collections.IEnumerator SPDAdjustorRef;

    public void Awake()
    {
        _UnitMagicPool = GetComponentInParent<UnitMagicPool>();
        _UnitPlayer = GetComponentInParent<UnitPlayer>();
        _tempParticleSystem = FXSpawn.GetComponent<ParticleSystem>();
        _tempParticleSystems = FXSpawn.GetComponentsInChildren<ParticleSystem>();
    }
    void OnEnable()
    {
        FXSpawn.transform.SetParent(transform);
        FXSpawn.transform.localPosition = Vector3.zero;


        direction = Quaternion.LookRotation(transform.forward * 1000);
        if (_IsMultiple)
        {
            Noise = new Vector3(30, 30, 30);
            transform.Rotate(new Vector3(Random.Range(-Noise.x, Noise.x), Random.Range(-Noise.y, Noise.y), Random.Range(-Noise.z, Noise.z)));
        }

        // Stops a ramp left over from an earlier enable, so that two coroutines never drive Speed
        // at the same time.
        if (SPDAdjustorRef != null)
        {
            StopCoroutine(SPDAdjustorRef);
        }
        SPDAdjustorRef = SPDAdjustor();
        StartCoroutine(SPDAdjustorRef);
    }

    System.Collections.IEnumerator SPDAdjustor()
    {
        Speed = 0;
        _CurrStartCount = 0;
        _StartCount = 0;
        Debug.Log(" _IsMultiple: " + _IsMultiple);
        if (!_IsMultiple)
        {
            Speed = 20;
        }
        else
        {
            // Waits 55 to 64 frames at speed 0 (an integer Random.Range excludes its maximum),
            // then adds 0.67 per frame. Speed reaches the cap of 20 about 30 frames after release,
            // since 0.67 × 30 ≈ 20.1.
            _StartCount = UnityEngine.Random.Range(55, 65);
            for (int j = 0; j < 600; j++)
            {
                // This counter grows every frame of the ramp, up to 600, and FixedUpdate reads it
                // to decide when to fall back to the caster's facing.
                _CurrStartCount++;
                yield return new WaitForEndOfFrame();
                if (j < _StartCount)//像弩射過去一樣
                {
                    continue;
                }
                else
                {
                    Speed += 0.67f;
                }
                if (Speed > 20)
                {
                    Speed = 20;
                }
            }
        }
        yield return new WaitForEndOfFrame();
    }
    public void FixedUpdate()
    {
        // Each tick turns the projectile 30% of the way back toward the recorded facing, before
        // the homing step below overrides it.
        transform.rotation = Quaternion.Lerp(transform.rotation, direction, Damping);
        if (_UnitMagicPool != null)
        {
            if (_UnitMagicPool._MagicATKTarget != null && !_UnitMagicPool._MagicATKTarget._IsDeath)
            {
                transform.forward = ((_UnitMagicPool._MagicATKTarget.transform.position + _UnitMagicPool._MagicATKTarget.transform.up) - transform.position).normalized;
            }
            else if (_CurrStartCount != 0 && _CurrStartCount >= 250)//尼的敵人死光了
            {
                Debug.Log("??");
                Speed = 20;
                transform.forward = _UnitPlayer.transform.forward;
                _CurrStartCount = 0;
            }
        }
        transform.position += transform.forward * Speed * Time.deltaTime;
    }

    public void TimeInit(int _time)
    {
        StartCoroutine(Timer(_time));
    }
    System.Collections.IEnumerator Timer(int _time)
    {
        yield return new WaitForSeconds(_time + 0.1f);
        gameObject.transform.SetParent(_UnitMagicPool._IceWaveRoot.transform);
        gameObject.transform.localPosition = Vector3.zero + gameObject.transform.up;
        gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        // Speed and counters are cleared, so the next enable starts from rest.
        Speed = 0f;
        _CurrStartCount = 0;
        _StartCount = 0;
        gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("UnitPlayer"))
        {
            if (other.gameObject.GetComponent<UnitPlayer>() != _UnitPlayer)
            {
                _UnitMagicPool._UnitPlayer.DealTargetByMagic(other.GetComponent<UnitPlayer>());
                Spawn();
            }
        }
    }

    void Spawn()
    {
        FXSpawn.transform.SetParent(_UnitMagicPool._IceWaveRoot.transform);
        for (int i = 0; i < _tempParticleSystems.Length; i++)
        {
            _tempParticleSystems[i].Play();
        }
        StartCoroutine(DelayedOff());
    }

    System.Collections.IEnumerator DelayedOff()
    {
        gameObject.transform.SetParent(_UnitMagicPool._IceWaveRoot.transform);
        gameObject.transform.localPosition = Vector3.zero + gameObject.transform.up;
        gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        Speed = 0f;
        _CurrStartCount = 0;
        _StartCount = 0;
        gameObject.SetActive(false);
        yield return new WaitForSeconds(0.01f);
    }
}
