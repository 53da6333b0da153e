using UnityEngine;

/// <summary>
/// Music and interface sounds, on the DataManager object so they survive scene loads.
/// </summary>
public class BGMManager : MonoBehaviour
{
    public bool _MusicOn = true;
    public bool _SoundOn = true;

    public AudioSource _CurrAudioSource;

    // Track 0 is the title music, 1 and 2 the game music. Effects 0 to 5: click, close, drop,
    // pick-up, purchase and game over.
    public AudioClip[] _MusicClips;
    public AudioClip[] _SoundClips;

    public void MusicStart(int _Num)
    {
        if (!_MusicOn)
        {
            return;
        }

        _CurrAudioSource.clip = _MusicClips[_Num];
        _CurrAudioSource.Play();
    }

    public void SoundPlay(int _Num)
    {
        if (!_SoundOn)
        {
            return;
        }

        _CurrAudioSource.PlayOneShot(_SoundClips[_Num]);
    }
}
