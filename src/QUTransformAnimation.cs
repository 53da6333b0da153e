/*
 * Animates this object's transform every frame according to the string in _AnimMode: a spin about
 * Y or Z, a scale pulse, a pulse combined with a Y spin, a larger pulse, or a vertical bob. Awake
 * caches the starting scale and picks a Y spin rate that varies slightly and has a random sign.
 * The pulse and bob modes both take their phase from a frame counter that Update advances.
 * OnDisable puts the cached scale back. All motion is applied per frame rather than per second.
 */
using UnityEngine;

public class QUTransformAnimation : MonoBehaviour
{
    public string _AnimMode;

    public float _ScalingCosW;
    public float _ScalingCosA;
    public float _RotateYSPD;
    public float _RotateZSPD;
    public float _MoveSPD;

    Vector3 _InitLocalScale;
    Vector3 _RotateYRefVec;
    Vector3 _RotateZRefVec;
    int _FrameCount;
    Vector3 _vec3;

    void Awake()
    {
        _InitLocalScale = transform.localScale;
        // Random.Range on ints excludes the upper bound, so 0..99 gives an even chance of each
        // direction; with _RotateYSPD = 2 the rate is between 1.8 and 2.2 or between -2.2 and -1.8
        // degrees per frame.
        if (Random.Range(0, 100) < 50)
            _RotateYRefVec = new Vector3(0, Random.Range(_RotateYSPD*0.9f, _RotateYSPD*1.1f), 0);
        else
            _RotateYRefVec = new Vector3(0, Random.Range(-_RotateYSPD * 1.1f, -_RotateYSPD * 0.9f), 0);

        // The Z spin uses _RotateZSPD exactly, with no random spread or sign.
        _RotateZRefVec = new Vector3(0, 0, _RotateZSPD);

        _vec3 = new Vector3(0, 0, 0);
    }


    void Update()
    {
        // The counter sets the sine phase for the scale and float modes and keeps growing for as
        // long as the object updates.
        _FrameCount++;

        if (_AnimMode == "ROTATEY")
        {
            transform.Rotate(_RotateYRefVec);
        }
        else if (_AnimMode == "ROTATEZ")
        {
            transform.Rotate(_RotateZRefVec);
        }
        else if (_AnimMode == "SELECTION")
        {
            // With _ScalingCosA = 0.1 and _ScalingCosW = 0.1, frame 16 gives sin(1.6) ≈ 1.0, so
            // the scale is about 1.1× the initial scale, and one full cycle takes about 63 frames.
            transform.localScale = _InitLocalScale * (1f + _ScalingCosA * Mathf.Sin(_FrameCount * _ScalingCosW));
        }
        else if (_AnimMode == "MARKER")
        {
            transform.localScale = _InitLocalScale * (1f + _ScalingCosA * Mathf.Sin(_FrameCount * _ScalingCosW));
            transform.Rotate(_RotateYRefVec);
        }
        else if (_AnimMode == "ICON3D")
        {
            // Pulses around 1.5× the cached scale instead of 1×.
            transform.localScale = _InitLocalScale * (1.5f + _ScalingCosA * Mathf.Sin(_FrameCount * _ScalingCosW));
        }
        else if (_AnimMode == "FLOATING")
        {
            // The sine is applied as a per-frame step, not as a position, so over each cycle the
            // steps mostly cancel out and the object bobs around its start; _ScalingCosW is also
            // the bob frequency here.
            _vec3.y = _MoveSPD * Mathf.Sin(_FrameCount * _ScalingCosW);
            transform.Translate(_vec3);
        }
    }

    void OnDisable()
    {
        // Without this, a pulse stopped mid-cycle would leave the object at whatever scale it had
        // reached.
        transform.localScale = _InitLocalScale;
    }
}
