/*
 * An ice shard that holds still and wobbles for 81 frames, then moves to the game's magic root and
 * is flung with an impulse toward a point 2.5 units ahead of its caster. Hitting rock, a planet,
 * or any unit other than the caster plays its detached impact effect and returns the shard to the
 * pool 0.1 s later. A unit hit also deals the pool owner's second magic damage. TimeInit returns
 * the shard to the pool after the given seconds in any case.
 */
using UnityEngine;

public class MagicIceShard : MonoBehaviour
{
    public UnitMagicPool _UnitMagicPool;
    public UnitPlayer _UnitPlayer;

    public GameObject FXSpawn;
    public ParticleSystem[] _tempParticleSystems;

    public Vector3 Noise = Vector3.zero;
    Vector3 _ranVec3;

    public void Awake()
    {
        _UnitMagicPool = GetComponentInParent<UnitMagicPool>();
        _UnitPlayer = GetComponentInParent<UnitPlayer>();
        _tempParticleSystems = FXSpawn.GetComponentsInChildren<ParticleSystem>();
    }
    void OnEnable()
    {
        FXSpawn.transform.SetParent(transform);
        FXSpawn.transform.localPosition = Vector3.zero;

        StartCoroutine(SPDAdjustor());
    }

    System.Collections.IEnumerator SPDAdjustor()
    {
        for (int j = 0; j < 1500; j++)
        {
            // Velocity is cleared on every pass, so the shard stays in place until it is launched.
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            yield return new WaitForEndOfFrame();
            _ranVec3.x = Random.Range(-0.1f, 0.1f);
            _ranVec3.y = Random.Range(-0.1f, 0.1f);
            _ranVec3.z = Random.Range(-0.1f, 0.1f);
            transform.Rotate(_ranVec3);
            // Launch comes on the pass where j is 81, and the loop breaks there, well before its
            // 1500 bound.
            if (j > 80)
            {
                transform.SetParent(_UnitPlayer._GameManager._MagicObjectRoot.transform);
                // The impulse is the offset times 5000. For example, a shard 4 units from the aim
                // point gets an impulse of 20000 along that line.
                GetComponent<Rigidbody>().AddForce(((_UnitPlayer.transform.position + _UnitPlayer.transform.forward * 2.5f) - transform.position) * 5000, ForceMode.Impulse);
                break;
            }
        }
        yield return new WaitForEndOfFrame();
    }

    public void TimeInit(int _time)
    {
        StartCoroutine(Timer(_time));
    }
    System.Collections.IEnumerator Timer(int _time)
    {
        yield return new WaitForSeconds(_time + 0.1f);
        gameObject.transform.SetParent(_UnitMagicPool._IceShardRoot.transform);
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
        if (other.CompareTag("UnitPlayer"))
        {
            if (other.gameObject.GetComponent<UnitPlayer>() != _UnitPlayer)
            {
                _UnitMagicPool._UnitPlayer.DealTargetByMagicSecond(other.GetComponent<UnitPlayer>());
                Spawn();
            }
        }
    }

    void Spawn()
    {
        FXSpawn.transform.SetParent(_UnitMagicPool._IceShardRoot.transform);
        for (int i = 0; i < _tempParticleSystems.Length; i++)
        {
            _tempParticleSystems[i].Play();
        }
        StartCoroutine(DelayedOff());
    }

    System.Collections.IEnumerator DelayedOff()
    {
        yield return new WaitForSeconds(0.1f);
        gameObject.transform.SetParent(_UnitMagicPool._IceShardRoot.transform);
        gameObject.transform.localPosition = Vector3.zero + gameObject.transform.up;
        gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

        gameObject.SetActive(false);
    }
}
