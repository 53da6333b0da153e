/*
 * Moves the camera and sets its pose, depending on the static DataManager._SceneNum. In scene 0
 * the camera glides from wherever OnEnable finds it toward _FixedPosition with a velocity that
 * decays each frame, then snaps into place and switches on the title UI. In scene 1 it does
 * nothing per frame and only changes pose when SetCamInGame picks one of four preset local offset
 * and rotation pairs. Awake must run before OnEnable so the target and the TitleManager reference
 * exist when the starting velocity is computed.
 */
using UnityEngine;

public class MainCameraManager : MonoBehaviour
{
    private TitleManager _TitleManager;
    private GameManager _GameManager;
    public Vector3 _FixedPosition;
    public Vector3 _StartPosition;
    public Vector3 _Velocity;
    public Vector3 _AccVec;
    private float _DistBetweenR;
    /// <summary>
    /// Holds 0 for the default pose or 1 to 3 for the preset modes; it is set only by SetCamInGame.
    /// </summary>
    public int _CurrCamMode;
    private Vector3 _InGameDefaultCamVec;
    private Vector3 _InGameDefaultCamRot;
    private Vector3 _InGameModeACamVec;
    private Vector3 _InGameModeACamRot;
    private Vector3 _InGameModeBCamVec;
    private Vector3 _InGameModeBCamRot;
    private Vector3 _InGameModeCCamVec;
    private Vector3 _InGameModeCCamRot;
    void Awake()
    {
        _InGameDefaultCamVec = new Vector3(0f, 2.2f, -2.66f);
        _InGameDefaultCamRot = new Vector3(18.9f, 0f, 0f);
        _InGameModeACamVec = new Vector3(0f, 4.3f, -2.4f);
        _InGameModeACamRot = new Vector3(45f, 0f, 0f);
        _InGameModeBCamVec = new Vector3(0.23f, 1.2f, 1.67f);
        _InGameModeBCamRot = new Vector3(10, -175.7f, 0f);
        _InGameModeCCamVec = new Vector3(1.4f, 2.2f, 1.82f);
        _InGameModeCCamRot = new Vector3(26.3f, -147.5f, 0f);
        // Scene 0 sets the title-screen glide target. Scene 1 only needs the GameManager.
        if (DataManager._SceneNum==0)
        {
            _StartPosition = new Vector3(-435f, 8.0f, -134);
            _TitleManager = GetComponentInParent<TitleManager>();
            _FixedPosition = new Vector3(-175f, 49.2f, -90);
        }
        if (DataManager._SceneNum == 1)
        {
            _GameManager = GetComponentInParent<GameManager>();
        }
    }
    private void OnEnable()
    {
        if (DataManager._SceneNum == 0)
        {
            // The first step covers 1.4% of the remaining offset. For example, an offset of 100
            // units along x gives a velocity of 1.4 units per frame.
            _Velocity = (_FixedPosition + new Vector3(0, 0, 0) - transform.localPosition) * 0.014f;
        }
    }
    void Update()
    {
        if (DataManager._SceneNum == 0)
        {
            _DistBetweenR = DistBetweenR(transform.position, _FixedPosition);
            // DistBetweenR returns a squared distance, so 20 means roughly 4.5 units. Beyond that,
            // the velocity loses 1% each frame, which eases the approach.
            if (_DistBetweenR > 20)
            {
                _AccVec = _Velocity * (-0.01f);
                _Velocity += _AccVec;
            }
            // A squared distance of 0.01 is a distance of 0.1 units.
            if (_DistBetweenR > 0.01f)
            {
                transform.localPosition += _Velocity;
            }
            else
            {
                // Once the camera has arrived, this branch runs on every later frame, so TurnOnUI
                // and SetActive are called repeatedly.
                transform.localPosition = _FixedPosition;
                _TitleManager.TurnOnUI();
                _TitleManager._UserGemInfoObjects.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Values 1, 2 and 3 select modes A, B and C. Any other value, including 0, selects the default
    /// pose.
    /// </summary>
    public void SetCamInGame(int _Num)
    {
        if (_Num==1)
        {
            transform.localPosition=_InGameModeACamVec;
            transform.localRotation = Quaternion.Euler(_InGameModeACamRot);
            _CurrCamMode = 1;
        }
        else if (_Num == 2)
        {
            transform.localPosition = _InGameModeBCamVec;
            transform.localRotation = Quaternion.Euler(_InGameModeBCamRot);
            _CurrCamMode = 2;
        }
        else if (_Num == 3)
        {
            transform.localPosition = _InGameModeCCamVec;
            transform.localRotation = Quaternion.Euler(_InGameModeCCamRot);
            _CurrCamMode = 3;
        }
        else
        {
            transform.localPosition = _InGameDefaultCamVec;
            transform.localRotation = Quaternion.Euler(_InGameDefaultCamRot);
            _CurrCamMode = 0;
        }
    }
    /// <summary>
    /// Returns the squared distance with no square root. Callers compare it against squared
    /// thresholds.
    /// </summary>
    private float DistBetweenR(Vector3 _target, Vector3 _seer)
    {
        return (_target.x - _seer.x) * (_target.x - _seer.x) + (_target.y - _seer.y) * (_target.y - _seer.y) + (_target.z - _seer.z) * (_target.z - _seer.z);
    }
}
