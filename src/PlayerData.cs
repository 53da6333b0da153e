using System.Collections.Generic;

/// <summary>
/// The save file's shape: one field per key that DataManager.SavePlayerData writes.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public int _UserCoin;
    public int _UserDiamond;
    public int _UserHeart;
    public int _UserPyramid;
    public int _UserTear;
    public int _UserStar;

    public int _PlayCount;
    public bool _IAmNotFirst;

    public bool _MusicOn;
    public bool _SoundOn;
    public bool _VibrateOn;
    public bool _AlreadyReview;

    public List<CharacterInfo> _CharacterInfoList;
    public List<CharacterInfo> _BackUpCharacterInfoList;
}
