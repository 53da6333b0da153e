/*
 * A pooled stomp area that lives five seconds after each enable and deals the pool owner's magic
 * damage to unit players inside its trigger, then parks itself, disabled, under the pool's stomp
 * root.
 */
using UnityEngine;

public class MagicDarkStomp : MonoBehaviour
{
    public UnitMagicPool _UnitMagicPool;
    public BoxCollider _BoxCollider;

    void Awake()
    {
        _UnitMagicPool = GetComponentInParent<UnitMagicPool>();
        _BoxCollider = GetComponent<BoxCollider>();
    }

    void OnEnable()
    {
        TimeInit(5);
        // The collider is switched off on every enable, so the stomp hits nothing until Enhance
        // turns it back on.
        _BoxCollider.enabled = false;
    }

    public void Enhance()
    {
        _BoxCollider.enabled = true;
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
            gameObject.transform.SetParent(_UnitMagicPool._DarkStompRoot.transform);
        }
        gameObject.SetActive(false);
        gameObject.transform.localPosition = Vector3.zero;
    }
}
