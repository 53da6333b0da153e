using UnityEngine;

public class UnitTransform : MonoBehaviour
{
    UnitPlayer _UnitPlayer;

    void Awake()
    {
        _UnitPlayer = GetComponent<UnitPlayer>();
    }

    /// <summary>
    /// Called by a gate once the unit belongs to another planet: stands the unit upright toward its
    /// new mother planet, so gravity pulls it feet first.
    /// </summary>
    public void BeJaminie()
    {
        transform.up = transform.position - _UnitPlayer._MotherPlanet.transform.position;
    }
}
