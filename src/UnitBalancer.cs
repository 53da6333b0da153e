/*
 * While its trigger touches a collider tagged Planet, keeps the parent UnitPlayer upright by
 * pointing its up axis from the center of its _MotherPlanet toward the unit. Nothing is changed
 * when the unit has no planet or _IsContactedWithRock is set.
 */
using UnityEngine;

public class UnitBalancer : MonoBehaviour
{
    public UnitPlayer _UnitPlayer;
    void Awake()
    {
        _UnitPlayer = GetComponentInParent<UnitPlayer>();
    }

    private void OnTriggerStay(Collider other)
    {
        if(_UnitPlayer._MotherPlanet != null)
        {
            if(_UnitPlayer._IsContactedWithRock == false)
            {
                if(other.gameObject.CompareTag("Planet"))
                {
                    _UnitPlayer.transform.up = (_UnitPlayer.transform.position - _UnitPlayer._MotherPlanet.transform.position);
                }
            }
        }
    }
}
