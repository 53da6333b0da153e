/*
 * A trigger volume on a planet's gate that pushes characters tagged UnitPlayer upward while they
 * are inside. When a character belonging to this gate's planet leaves the volume, it is moved
 * under the destination planet, which is the first registered planet whose PlanetType matches
 * _DestinPlanetType. Only the main player's exit starts clearing the old planet and plays a sound.
 */
using UnityEngine;

public class UnitPlanetGate : MonoBehaviour
{
    private GameManager _GameManager;
    private UnitPlanet _UnitPlanet;

    public PlanetType _DestinPlanetType;

    private UnitPlayer _TargetPlayer;

    private void Start()
    {
        _GameManager = GetComponentInParent<GameManager>();
        _UnitPlanet = GetComponentInParent<UnitPlanet>();
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.CompareTag("UnitPlayer"))
        {
            _TargetPlayer = other.gameObject.GetComponent<UnitPlayer>();

            // Only characters whose mother planet is this gate's planet are moved, so an already
            // transferred character is not moved again on a later exit.
            if (_TargetPlayer._MotherPlanet == _UnitPlanet)
            {
                ChangeMotherPlanet(_TargetPlayer);
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("UnitPlayer"))
        {
            _TargetPlayer = other.gameObject.GetComponent<UnitPlayer>();
            
            // Roughly 1 in 100 physics steps applies a very large impulse. Otherwise the
            // character's velocity is raised by 50 along its up axis, regardless of mass.
            if (UnityEngine.Random.Range(0,1000) < 10)
            {
                _TargetPlayer._RigidBody.AddForce(_TargetPlayer.transform.up * 3000000f, ForceMode.Impulse);
            }
            else
            {
                _TargetPlayer._RigidBody.AddForce(_TargetPlayer.transform.up * 50f, ForceMode.VelocityChange);
            }
        }
    }

    private void ChangeMotherPlanet(UnitPlayer _targetPlayer)
    {
        UnitPlanet _tempPlanet = new UnitPlanet();

        // Picks the first matching planet in registration order; planets register themselves in
        // UnitPlanet.Init.
        for (int i = 0; i < _GameManager._WholePlanetList.Count; i++)
        {
            if (_GameManager._WholePlanetList[i]._PlanetType == _DestinPlanetType)
            {
                _tempPlanet = _GameManager._WholePlanetList[i];
                break;
            }
        }

        // Reparenting happens before ClosingThisPlanet, so the leaving player is no longer among
        // the old planet's children when that planet is cleared.
        _targetPlayer.transform.SetParent(_tempPlanet.transform);
        _targetPlayer._MotherPlanet = _tempPlanet;
        _targetPlayer._IsFirstLanding = true;
        _targetPlayer._UnitTransform.BeJaminie();

        if (_TargetPlayer._IsPlayer)
        {
            _UnitPlanet.ClosingThisPlanet();
            _GameManager._DataManager._BGMManager.SoundPlay(2);
        }
            
    }
}
