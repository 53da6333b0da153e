using UnityEngine;

/// <summary>
/// A unit's own sound effects, played only while sound is on in the options.
/// </summary>
public class UnitSoundManagement : MonoBehaviour
{
    public AudioSource _AudioSource;
    public AudioClip[] _Clips;

    void Awake()
    {
        _AudioSource = GetComponent<AudioSource>();
    }

    public void SoundPlay(int _Num)
    {
        if (!DataManager.Instance._BGMManager._SoundOn)
        {
            return;
        }

        _AudioSource.PlayOneShot(_Clips[_Num]);
    }
}
