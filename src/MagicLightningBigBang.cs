/*
 * A shrinking orb. On enable it scales to a tenth of the caster's mother planet scale. Over 200
 * physics steps it then shrinks by 0.5% per step and moves 0.03 units per step toward the planet's
 * center. Any other unit player staying in its trigger is pulled toward it, and TimeInit returns
 * the orb to the pool root, disabled.
 */
using UnityEngine;

public class MagicLightningBigBang : MonoBehaviour
{
    public UnitMagicPool _UnitMagicPool;
    public UnitPlayer _UnitPlayer;

    public float _InitSize;
    public float _EndSize;

    Vector3 _CurrVec;
    UnitPlayer _tempPlayer;

    void Awake()
    {
        _UnitMagicPool = GetComponentInParent<UnitMagicPool>();
        _UnitPlayer = GetComponentInParent<UnitPlayer>();

        _tempPlayer = null;
    }

    public void OnEnable()
    {
        _InitSize = 1;
        _EndSize = 0.01f;

        _CurrVec = new Vector3(1, 1, 1) * _UnitPlayer._MotherPlanet.transform.localScale.x * 0.1f;
        transform.localScale = _CurrVec;
        StartCoroutine(CondensingBoiler());
    }

    System.Collections.IEnumerator CondensingBoiler()
    {
        for (int j = 0; j < 200; j++)
        {
            yield return new WaitForFixedUpdate();
            // After 200 steps the scale is 0.995^200, about 0.37 of its starting value.
            _CurrVec.x = _CurrVec.x * 0.995f;
            _CurrVec.y = _CurrVec.y * 0.995f;
            _CurrVec.z = _CurrVec.z * 0.995f;
            transform.localScale = _CurrVec;
            transform.Translate((-transform.position + _UnitPlayer._MotherPlanet.transform.position).normalized * 0.03f, Space.World);
        }
    }

    public void TimeInit(int _time)
    {
        StartCoroutine(Timer(_time));
    }
    System.Collections.IEnumerator Timer(int _time)
    {
        yield return new WaitForSeconds(_time + 0.1f);
        gameObject.transform.SetParent(_UnitMagicPool._LightningBigBangRoot.transform);
        gameObject.transform.localPosition = Vector3.zero + gameObject.transform.up;
        gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

        gameObject.SetActive(false);
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("UnitPlayer"))
        {
            _tempPlayer = other.GetComponent<UnitPlayer>();
            if (_tempPlayer != _UnitPlayer)
            {
                // The pull is 100 plus 5 per point of the caster's INT; for example, INT 10 gives
                // 150, applied toward the orb on every physics step while the unit is inside.
                _tempPlayer._RigidBody.AddForce((_tempPlayer.transform.position - transform.position).normalized * -1 * (100 + _UnitPlayer._INT * 5), ForceMode.Acceleration);
            }
        }
    }
}
