using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pooled fire-gate effect: on enable it runs a timer that returns it to the pool root and
/// deactivates it; while active, any player it touches takes magic damage and a large impulse.
/// </summary>
public class MagicHellGate : MonoBehaviour
{
    public UnitMagicPool _UnitMagicPool;
    void Awake()
    {
        _UnitMagicPool = GetComponentInParent<UnitMagicPool>();
    }
    private void OnEnable()
    {
        TimeInit(5);
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("UnitPlayer"))
        {
            _UnitMagicPool._UnitPlayer.DealTargetByMagic(other.GetComponent<UnitPlayer>());
            // The push direction adds the gate's backward vector to the direction from the gate to
            // the player, so the player is flung back and away from the gate.
            other.GetComponent<UnitPlayer>()._RigidBody.AddForce(
                (-transform.forward + (other.GetComponent<UnitPlayer>().transform.position - transform.position).normalized).normalized * 2000000f,
                ForceMode.Impulse
                );
        }
    }
    public void TimeInit(int _time)
    {
        StartCoroutine(Timer(_time));
    }
    IEnumerator Timer(int _time)
    {
        // The extra 0.1 s puts deactivation just after the nominal lifetime.
        yield return new WaitForSeconds(_time+0.1f);
        if (_UnitMagicPool != null)
        {
            gameObject.transform.SetParent(_UnitMagicPool._HellGateRoot.transform);
        }
        // Deactivate before resetting the local position, so the reset happens under the pool root
        // when one was found.
        gameObject.SetActive(false);
        gameObject.transform.localPosition = Vector3.zero;
    }
}
