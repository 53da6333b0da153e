/*
 * A pooled damage area that stays active for five seconds after each enable, hitting every unit
 * player that enters its trigger, then moves under the pool's pillar root, disables itself and
 * resets its local position.
 */
using UnityEngine;

public class MagicDarkPillar : MonoBehaviour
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
            // The damage is credited to the pool's player, and the unit that entered is the
            // target.
            _UnitMagicPool._UnitPlayer.DealTargetByMagicSecond(other.GetComponent<UnitPlayer>());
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
            gameObject.transform.SetParent(_UnitMagicPool._DarkPillarRoot.transform);
        }
        gameObject.SetActive(false);
        gameObject.transform.localPosition = Vector3.zero;
    }
}
