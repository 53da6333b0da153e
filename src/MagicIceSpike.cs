/*
 * A pooled spike area that, for five seconds after each enable, deals the pool owner's magic
 * damage to each unit player entering its trigger, then moves under the pool's spike root,
 * disables itself and resets its local position.
 */
using UnityEngine;

public class MagicIceSpike : MonoBehaviour
{
    public UnitMagicPool _UnitMagicPool;

    void Awake()
    {
        _UnitMagicPool = GetComponentInParent<UnitMagicPool>();
    }

    void OnEnable()
    {
        TimeInit(5);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("UnitPlayer"))
        {
            _UnitMagicPool._UnitPlayer.DealTargetByMagic(other.GetComponent<UnitPlayer>());
        }
    }

    public void TimeInit(int _time)
    {
        StartCoroutine(Timer(_time));
    }
    System.Collections.IEnumerator Timer(int _time)
    {
        yield return new WaitForSeconds(_time + 0.1f);
        if (_UnitMagicPool != null)
        {
            gameObject.transform.SetParent(_UnitMagicPool._IceSpikeRoot.transform);
        }
        gameObject.SetActive(false);
        gameObject.transform.localPosition = Vector3.zero;
    }
}
