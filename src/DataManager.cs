/*
 * Holds the player's persistent state and the game's fixed data in one object that survives scene
 * loads, and connects that state to Unity Ads and Google Play Games. Awake builds the character
 * tables, the name pool and the experience tables. Start initializes ads and then signs in to Play
 * Games through a short delayed coroutine. During play, the selected character's stats flow from
 * _CurrCharacterInfo into a temporary UnitPlayer, and back from the GameManager's main player into
 * _CharacterInfoList; SavePlayerData writes that list to JSON and LoadPlayerData restores it. Ad
 * and leaderboard callbacks write shared fields (_SceneNum, gem counters, _ScoreRank) that other
 * managers and a polling coroutine read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using JsonFx.Json;
using UnityEngine.Advertisements;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.Networking;
using GooglePlayGames.BasicApi;

public class DataManager : MonoBehaviour {


    /// <summary>
    /// Holds the music and sound toggles, which are saved and loaded alongside this object's own
    /// fields.
    /// </summary>
    public BGMManager _BGMManager;

    public string _UserIDName;
    public int _UserCoin;
    public int _UserDiamond;
    public int _UserHeart;
    public int _UserTear;
    public int _UserPyramid;
    public int _UserStar;

    /// <summary>
    /// Score of the current run; RefreshResultScoreRank reads it back through
    /// _GameManager._DataManager to build the game-over text.
    /// </summary>
    public int _CurrentScore;


    /// <summary>
    /// Count sent to the play-count leaderboard after a successful sign-in.
    /// </summary>
    public int _PlayCount;
    public bool _AlreadyReview;

    public bool _IAmNotFirst;

    public bool _IsKorean;

    public bool _PurchasedNoAD;

    public bool _VibrateOn;

    public List<string> _NamePoolList;

    public GameMode _CurrGameMode;

    /// <summary>
    /// Static so it keeps its value across scene loads; the start-ad callback sets it to 1 before
    /// asking TitleManager to load a scene.
    /// </summary>
    public static int _SceneNum;

    /// <summary>
    /// Set by the first DataManager to run Awake; any later copy destroys itself, so all callers
    /// share one data set.
    /// </summary>
    private static DataManager instance = null;
    public static DataManager Instance {
        get {
            return instance;
        }
    }




    /// <summary>
    /// Passed to Advertisement.Initialize in Start before any ShowVideoAd call can find a ready
    /// placement.
    /// </summary>
    string gameId = "YOUR_UNITY_ADS_GAME_ID";
    public TitleManager _TitleManager;
    public GameManager _GameManager;
    /// <summary>
    /// Character chosen for the next run; SetRandomCharTypeToCertainType replaces it with an entry
    /// from _CharacterInfoList, and SetVirtualUnitPlayer copies stats from it.
    /// </summary>
    public CharacterInfo _CurrCharacterInfo;

    /// <summary>
    /// Default copy of every character, built with the same arguments and in the same order as
    /// _CharacterInfoList; ResetCharacterInfoInList depends on that shared order.
    /// </summary>
    public List<CharacterInfo> _BackUpCharacterInfoList;
    public List<CharacterInfo> _CharacterInfoList;

    /// <summary>
    /// Built by SetVirtualUnitPlayer from the current character's saved stats, with HP and MP
    /// already full.
    /// </summary>
    public UnitPlayer _VirtualUnitPlayer;
    /// <summary>
    /// Experience needed to go from level i-1 to level i, for levels 0 to 100.
    /// </summary>
    public int[] _VarExpTable;
    /// <summary>
    /// Running total of _VarExpTable, i.e. the cumulative experience at which level i is reached.
    /// </summary>
    public int[] _ExpTable;
    private void Awake()
    {
        // The language check runs before the singleton check, so a duplicate object also sets this
        // flag before it destroys itself.
        if(Application.systemLanguage == SystemLanguage.Korean)
        {
            _IsKorean = true;

        }else
        {
            _IsKorean = false;

        }
        

        // A second DataManager (for example after returning to the scene that contains one) is
        // destroyed right away, and the return keeps it from rebuilding or overwriting the shared
        // tables.
        if (instance)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        instance = this;
        // Keeps this object and all its loaded data alive when scenes change.
        DontDestroyOnLoad(this.gameObject);


        // Builds the default tables; LoadPlayerData, when it finds a save, later replaces both
        // character lists with the saved ones.
        InputCharInfoList();
        InputNamePoolList();
        InputExpTable();

        
    }



    // Start is called before the first frame update
    void Start()
    {
        // Must run before ShowVideoAd, since Advertisement.IsReady only reports a placement as
        // ready after initialization.
        Advertisement.Initialize(gameId);

        // Play Games setup runs as a coroutine so that it can wait a few frames before activating
        // and signing in.
        StartCoroutine(GPGSInit());
    }

    /// <summary>
    /// Fills both experience tables by recurrence from the level-1 seeds of 50: each step grows the
    /// previous increment by 20% below level 40 and by 5% from level 40 on, then adds 10 times the
    /// level.
    /// </summary>
    void InputExpTable()
    {
        _VarExpTable = new int[101];
        _VarExpTable[0] = 0;
        _VarExpTable[1] = 50;

        _ExpTable = new int[101];
        _ExpTable[0] = 0;
        _ExpTable[1] = 50;

        // Starts at 2 because levels 0 and 1 are seeded above; the loop fills levels up to 100.
        for (int i = 2; i < 101; i ++)
        {

            if (i < 40)
            {
                // Example: level 2 gives (int)(50*1.2)+20 = 80, so the cumulative total is 50+80 =
                // 130; level 3 gives (int)(80*1.2)+30 = 126, so the total is 256. The cast drops
                // the fractional part before the level bonus is added.
                _VarExpTable[i] = (int)(_VarExpTable[i - 1] * 1.2f) + 10 * i;
                _ExpTable[i] = _ExpTable[i - 1] + _VarExpTable[i];
            }
            else
            {
                // The slower 5% growth from level 40 on keeps the increments from compounding as
                // fast in the higher levels.
                _VarExpTable[i] = (int)(_VarExpTable[i - 1] * 1.05f) + 10 * i;
                _ExpTable[i] = _ExpTable[i - 1] + _VarExpTable[i];
            }
        }
    }


    /// <summary>
    /// Builds fourteen character entries, ending with the Random entry, and then builds an
    /// identical second list to serve as the untouched defaults.
    /// </summary>
    void InputCharInfoList()
    {
        _CharacterInfoList = new List<CharacterInfo>();
        //Ken
        CharacterInfo _Char_1 = new CharacterInfo(CharacterType.Ken, false, false, 5000, GemType.Heart, 10, "마검사 켄", "불꽃과 한 자루 검을 다루는 복수의 혼", "켄은 공격과 방어가 균형잡힌 근접 마법 검사입니다. 불 덩어리를 모아서 적을 공격할 수 있습니다.", 4, 5, 4, 4, 4);
        _CharacterInfoList.Add(_Char_1);

        //Faye
        CharacterInfo _Char_2 = new CharacterInfo(CharacterType.Faye, true, false, 2000, GemType.Heart, 10, "리퍼 파예", "변방의 차가운 행성에서 태어난 오드 아이", "파예는 거대한 낫을 자유롭게 다루는 파괴적인 딜러입니다. 얼음을 일직선으로 소환하여 적들을 내동댕이 칩니다.", 7, 4, 3, 5, 4);
        _CharacterInfoList.Add(_Char_2);

        //Reiji
        CharacterInfo _Char_3 = new CharacterInfo(CharacterType.Reiji, true, false, 1000, GemType.Tear, 10, " 쌍검 레이지", "가속, 가속, 가속하는 듀얼리스트", "레이지는 쾌속의 쌍검술을 구사합니다.\n헤이스트 마법을 자신에게 부여하면 수초 동안 더욱 빨라집니다.", 6, 5, 8, 3, 5);
        _CharacterInfoList.Add(_Char_3);

        //Ami
        CharacterInfo _Char_4 = new CharacterInfo(CharacterType.Ami, true, false, 500, GemType.Heart, 100, "마검 지휘자 에이미", "마검을 다루는 어검술의 후예", "에이미는 거대한 마검 샤이사와 함께합니다.\n샤이사가 비행을 시작하는 순간 타겟은 박살납니다.\n마검은 에이미의 INT에 따라 커집니다.", 5, 5, 6, 3, 5);
        _CharacterInfoList.Add(_Char_4);


        //Tsuyu
        CharacterInfo _Char_5 = new CharacterInfo(CharacterType.Tsuyu, true, false, 400, GemType.Tear, 30, "냉기 마법사 츠유", "얼음을 씹어 먹는 신비한 그녀", "츠유는 삼십년동안 얼음마법만 연구하였습니다. \n그녀의 표적이 된다면 도망치기가 쉽지 않습니다.", 3, 4, 4, 7, 6);
        _CharacterInfoList.Add(_Char_5);



        //Fumiko
        CharacterInfo _Char_6 = new CharacterInfo(CharacterType.Fumiko, true, false, 400, GemType.Pyramid, 10, "전격의 후미코", "번개 마법 마스터", "후미코는 뇌전을 소환하는 마법사입니다.\n번개는 가까운 대상들을 연속하여 타고다닙니다.", 4, 3, 4, 8, 5);
        _CharacterInfoList.Add(_Char_6);

        //Masa
        CharacterInfo _Char_7 = new CharacterInfo(CharacterType.Masa, true, false, 300, GemType.Tear, 50, "다크엘프 마사", "어둠속의 암살자", "마사는 은신 마법으로 자신을 숨길 수 있습니다.\n어둠속에서의 백스탭은 상식을 벗어난 데미지를 자랑합니다.", 7, 3, 8, 3, 4);
        _CharacterInfoList.Add(_Char_7);


        //Sensei
        CharacterInfo _Char_8 = new CharacterInfo(CharacterType.Sensei, true, false, 200, GemType.Star, 10, "상냥한 양호 선생님", "셀프 치유 마법의 대가", "괴력의 양호 선생님이 양손검을 들었습니다.\n자신에게 강력한 치유 마법을 걸며 싸웁니다.", 9, 8, 6, 7, 6);
        _CharacterInfoList.Add(_Char_8);

        //Yuka
        CharacterInfo _Char_9 = new CharacterInfo(CharacterType.Yuka, true, false, 200, GemType.Pyramid, 30, "여동생 유카", "우리 오빠, 어디있는지 알아요?", "그녀의 오빠 켄에게 검을 배웠습니다.\n상대방의 뒤로 재빠르게 돌아가는 것이 특기입니다.", 8, 9, 6, 4, 5);
        _CharacterInfoList.Add(_Char_9);


        //Ai
        CharacterInfo _Char_10 = new CharacterInfo(CharacterType.Ai, true, false, 100, GemType.Diamond, 10, "암흑의 아이린", "널 어둠으로 완전히 가둬주겠어", "아이린의 마음속은 끝없는 암흑으로 가득차 있습니다.\n그녀의 암흑마법은 적들을 어둠속에 가두어 버립니다.", 7, 7, 11, 10, 13);
        _CharacterInfoList.Add(_Char_10);


        //Aki
        CharacterInfo _Char_11 = new CharacterInfo(CharacterType.Aki, true, false, 0, GemType.Diamond, 30, "시크한 아키", "내 곁으로 다가오지 마", "아키는 자신에게 다가오는 자들을 날려버립니다.\n전기모기채를 생각나게 하는 마법진을 허공에 소환한 후 적을 날려붙여 태웁니다.", 11, 9, 10, 12, 8);
        _CharacterInfoList.Add(_Char_11);

        //Eri
        CharacterInfo _Char_12 = new CharacterInfo(CharacterType.Eri, true, true, 0, GemType.Star, 30, "섹시 에리", "터질듯한 나의 매력을 느껴봐", string.Empty, 4, 13, 8, 8, 9);
        _CharacterInfoList.Add(_Char_12);


        //Hara
        CharacterInfo _Char_13 = new CharacterInfo(CharacterType.Hara, true, true, 0, GemType.Diamond, 10, "데몬 하라", "최종 보스", string.Empty, 14, 13, 14, 18, 15);
        _CharacterInfoList.Add(_Char_13);




        //Random
        CharacterInfo _Char_14 = new CharacterInfo(CharacterType.Random, false, false, 0, GemType.Heart, 0, "무작위(광고나옴)", "랜덤하게 캐릭터를 선택합니다.", string.Empty, 4, 5, 4, 4, 4);
        _CharacterInfoList.Add(_Char_14);



        // Built with exactly the same entries and order as the list above, so index i refers to
        // the same character in both lists.
        _BackUpCharacterInfoList = new List<CharacterInfo>();
        //Ken
        CharacterInfo _BackUpChar_1 = new CharacterInfo(CharacterType.Ken, false, false, 5000, GemType.Heart, 10, "마검사 켄", "불꽃과 한 자루 검을 다루는 복수의 혼", "켄은 공격과 방어가 균형잡힌 근접 마법 검사입니다. 불 덩어리를 모아서 적을 공격할 수 있습니다.", 4, 5, 4, 4, 4);
        _BackUpCharacterInfoList.Add(_BackUpChar_1);

        //Faye
        CharacterInfo _BackUpChar_2 = new CharacterInfo(CharacterType.Faye, true, false, 2000, GemType.Heart, 10, "리퍼 파예", "변방의 차가운 행성에서 태어난 오드 아이", "파예는 거대한 낫을 자유롭게 다루는 파괴적인 딜러입니다. 얼음을 일직선으로 소환하여 적들을 내동댕이 칩니다.", 7, 4, 3, 5, 4);
        _BackUpCharacterInfoList.Add(_BackUpChar_2);

        //Reiji
        CharacterInfo _BackUpChar_3 = new CharacterInfo(CharacterType.Reiji, true, false, 1000, GemType.Tear, 10, " 쌍검 레이지", "가속, 가속, 가속하는 듀얼리스트", "레이지는 쾌속의 쌍검술을 구사합니다.\n헤이스트 마법을 자신에게 부여하면 수초 동안 더욱 빨라집니다.", 6, 5, 8, 3, 5);
        _BackUpCharacterInfoList.Add(_BackUpChar_3);

        //Ami
        CharacterInfo _BackUpChar_4 = new CharacterInfo(CharacterType.Ami, true, false, 500, GemType.Heart, 100, "마검 지휘자 에이미", "마검을 다루는 어검술의 후예", "에이미는 거대한 마검 샤이사와 함께합니다.\n샤이사가 비행을 시작하는 순간 타겟은 박살납니다.\n마검은 에이미의 INT에 따라 커집니다.", 5, 5, 6, 3, 5);
        _BackUpCharacterInfoList.Add(_BackUpChar_4);

        //Tsuyu
        CharacterInfo _BackUpChar_5 = new CharacterInfo(CharacterType.Tsuyu, true, false, 400, GemType.Tear, 30, "냉기 마법사 츠유", "얼음을 씹어 먹는 신비한 그녀", "츠유는 삼십년동안 얼음마법만 연구하였습니다. \n그녀의 표적이 된다면 도망치기가 쉽지 않습니다.", 3, 4, 4, 7, 6);
        _BackUpCharacterInfoList.Add(_BackUpChar_5);

        //Fumiko
        CharacterInfo _BackUpChar_6 = new CharacterInfo(CharacterType.Fumiko, true, false, 400, GemType.Pyramid, 10, "전격의 후미코", "번개 마법 마스터", "후미코는 뇌전을 소환하는 마법사입니다.\n번개는 가까운 대상들을 연속하여 타고다닙니다.", 4, 3, 4, 8, 5);
        _BackUpCharacterInfoList.Add(_BackUpChar_6);

        //Masa
        CharacterInfo _BackUpChar_7 = new CharacterInfo(CharacterType.Masa, true, false, 300, GemType.Tear, 50, "다크엘프 마사", "어둠속의 암살자", "마사는 은신 마법으로 자신을 숨길 수 있습니다.\n어둠속에서의 백스탭은 상식을 벗어난 데미지를 자랑합니다.", 7, 3, 8, 3, 4);
        _BackUpCharacterInfoList.Add(_BackUpChar_7);

        //Sensei
        CharacterInfo _BackUpChar_8 = new CharacterInfo(CharacterType.Sensei, true, false, 200, GemType.Star, 10, "상냥한 양호 선생님", "셀프 치유 마법의 대가", "괴력의 양호 선생님이 양손검을 들었습니다.\n자신에게 강력한 치유 마법을 걸며 싸웁니다.", 9, 8, 6, 7, 6);
        _BackUpCharacterInfoList.Add(_BackUpChar_8);

        //Yuka
        CharacterInfo _BackUpChar_9 = new CharacterInfo(CharacterType.Yuka, true, false, 200, GemType.Pyramid, 30, "여동생 유카", "우리 오빠, 어디있는지 알아요?", "그녀의 오빠 켄에게 검을 배웠습니다.\n상대방의 뒤로 재빠르게 돌아가는 것이 특기입니다.", 8, 9, 6, 4, 5);
        _BackUpCharacterInfoList.Add(_BackUpChar_9);

        //Ai
        CharacterInfo _BackUpChar_10 = new CharacterInfo(CharacterType.Ai, true, false, 100, GemType.Diamond, 10, "암흑의 아이린", "널 어둠으로 완전히 가둬주겠어", "아이린의 마음속은 끝없는 암흑으로 가득차 있습니다.\n그녀의 암흑마법은 적들을 어둠속에 가두어 버립니다.", 7, 7, 11, 10, 13);
        _BackUpCharacterInfoList.Add(_BackUpChar_10);

        //Aki
        CharacterInfo _BackUpChar_11 = new CharacterInfo(CharacterType.Aki, true, false, 0, GemType.Diamond, 30, "시크한 아키", "내 곁으로 다가오지 마", "아키는 자신에게 다가오는 자들을 날려버립니다.\n전기모기채를 생각나게 하는 마법진을 허공에 소환한 후 적을 날려붙여 태웁니다.", 11, 9, 10, 12, 8);
        _BackUpCharacterInfoList.Add(_BackUpChar_11);

        //Eri
        CharacterInfo _BackUpChar_12 = new CharacterInfo(CharacterType.Eri, true, true, 0, GemType.Star, 30, "섹시 에리", "터질듯한 나의 매력을 느껴봐", string.Empty, 4, 13, 8, 8, 9);
        _BackUpCharacterInfoList.Add(_BackUpChar_12);

        //Hara
        CharacterInfo _BackUpChar_13 = new CharacterInfo(CharacterType.Hara, true, true, 0, GemType.Diamond, 10, "데몬 하라", "최종 보스", string.Empty, 14, 13, 14, 18, 15);
        _BackUpCharacterInfoList.Add(_BackUpChar_13);

        //Random
        CharacterInfo _BackUpChar_14 = new CharacterInfo(CharacterType.Random, false, false, 0, GemType.Heart, 0, "무작위(광고나옴)", "랜덤하게 캐릭터를 선택합니다.", string.Empty, 4, 5, 4, 4, 4);
        _BackUpCharacterInfoList.Add(_BackUpChar_14);
    }

    /// <summary>
    /// Looks a character up by type in the default list, not the progressed one. The loop does not
    /// stop at a match, so it returns the last matching entry, or null when no entry has that type.
    /// </summary>
    public CharacterInfo GetCharInfoList(CharacterType _type)
    {
        CharacterInfo  _TheCharInfo = null;


        for (int i = 0; i < _BackUpCharacterInfoList.Count; i++)
        {
            if (_type == _BackUpCharacterInfoList[i]._CharacterType)
            {
                _TheCharInfo = _BackUpCharacterInfoList[i];
            }
        }


        return _TheCharInfo;
    }

    /// <summary>
    /// Pool of display names that GetAnyName draws from at random.
    /// </summary>
    void InputNamePoolList()
    {
        _NamePoolList = new List<string>();
        _NamePoolList.Add("BrainStorm11");
        _NamePoolList.Add("DarkForce");
        _NamePoolList.Add("허니비");
        _NamePoolList.Add("여우와늑대");
        _NamePoolList.Add("오소리사냥꾼");
        _NamePoolList.Add("Love14");
        _NamePoolList.Add("SexyBAby");
        _NamePoolList.Add("Po>>킬러<<wer");
        _NamePoolList.Add("스랄의아들");
        _NamePoolList.Add("24년마법사");
        _NamePoolList.Add("인생뭐있나");
        _NamePoolList.Add("영웅문");
        _NamePoolList.Add("허니간지");
        _NamePoolList.Add("청하17세");
        _NamePoolList.Add("맨더린");
        _NamePoolList.Add("쇼부봅시다");
        _NamePoolList.Add("진짜너야?");
        _NamePoolList.Add("마동왕그랑죠");
        _NamePoolList.Add("천사의테제");
        _NamePoolList.Add("LobbyPaul113");
        _NamePoolList.Add("흉부외과");
        _NamePoolList.Add("박태수");
        _NamePoolList.Add("윤수연");
        _NamePoolList.Add("최석환교수");
        _NamePoolList.Add("전교2등");
        _NamePoolList.Add("브라우니123");
        _NamePoolList.Add("킬러조");
        _NamePoolList.Add("사랑꾼");
        _NamePoolList.Add("늑대와향신료");
        _NamePoolList.Add("호로");
        _NamePoolList.Add("사짜");
        _NamePoolList.Add("회계사");
        _NamePoolList.Add("Wolf137");
        _NamePoolList.Add("CalifoniaDream");
        _NamePoolList.Add("AlphaBeta");
        _NamePoolList.Add("검사");
        _NamePoolList.Add("사랑끝");
        _NamePoolList.Add("한넘만팬다");
        _NamePoolList.Add("부자");
        _NamePoolList.Add("대박나보자");
        _NamePoolList.Add("오소리");
        _NamePoolList.Add("OsoriPD");
        _NamePoolList.Add("가산동쌍칼");
        _NamePoolList.Add("옥수동쌍도끼");
        _NamePoolList.Add("HoneyVain");
        _NamePoolList.Add("내꿈은축구왕");
        _NamePoolList.Add("Aksep146y");
        _NamePoolList.Add("동방불패");
        _NamePoolList.Add("항성의꿈");
        _NamePoolList.Add("아미파");
        _NamePoolList.Add("영호충");
        _NamePoolList.Add("쥬라기월드14");
        _NamePoolList.Add("티라노121kp");
        _NamePoolList.Add("모멘티브");
        _NamePoolList.Add("Deloitted");
        _NamePoolList.Add("CPMG");
        _NamePoolList.Add("브룩스제왕");
        _NamePoolList.Add("백화점털이범");
        _NamePoolList.Add("알론소사비");
        _NamePoolList.Add("SobNSab");
        _NamePoolList.Add("7Drone");
        _NamePoolList.Add("불타는메딕");
        _NamePoolList.Add("엘프사이콩그루");
        _NamePoolList.Add("쭈쭈루");
        _NamePoolList.Add("우파");
        _NamePoolList.Add("슈타인즈게이츠");
        _NamePoolList.Add("실프");
        _NamePoolList.Add("아도겐");
        _NamePoolList.Add("엔드리스레인");
        _NamePoolList.Add("태오성뽑자");
        _NamePoolList.Add("NGT");
        _NamePoolList.Add("서정동오씨");
        _NamePoolList.Add("불사조");
        _NamePoolList.Add("르폴드");
        _NamePoolList.Add("드래곤나이트");
        _NamePoolList.Add("미친듯한뽐뿌");
        _NamePoolList.Add("살랑게르아리아");
        _NamePoolList.Add("뻑뻑이");
        _NamePoolList.Add("NLove21");
        _NamePoolList.Add("피타고라");
        _NamePoolList.Add("고미고마");
        _NamePoolList.Add("Livided132");
        _NamePoolList.Add("예오");
        _NamePoolList.Add("보헤미안랩소다");
        _NamePoolList.Add("프레디");
        _NamePoolList.Add("알랑방구");
        _NamePoolList.Add("기도메타");
        _NamePoolList.Add("보라빛숲");
        _NamePoolList.Add("웰시코기");
        _NamePoolList.Add("운디네");
        _NamePoolList.Add("전설의수호신");
        _NamePoolList.Add("koPounder");
        _NamePoolList.Add("밍밍이");
        _NamePoolList.Add("민지남편");
        _NamePoolList.Add("아쳐");
        _NamePoolList.Add("세이버");
        _NamePoolList.Add("랜서");
        _NamePoolList.Add("캐스터");
        _NamePoolList.Add("caster");
        _NamePoolList.Add("리바이던");
        _NamePoolList.Add("엘프사이콩그루");
        _NamePoolList.Add("루틴");
        _NamePoolList.Add("전투민족");
        _NamePoolList.Add("문구매장");
        _NamePoolList.Add("EMwaveEH");
        _NamePoolList.Add("뭔게임이지");
        _NamePoolList.Add("해마");
        _NamePoolList.Add("스파시바");
        _NamePoolList.Add("네이쳐");
        _NamePoolList.Add("자연");
        _NamePoolList.Add("medion");
        _NamePoolList.Add("BackAttack");
        _NamePoolList.Add("기린");
        _NamePoolList.Add("리퍼");
        _NamePoolList.Add("medivb");
    }

    /// <summary>
    /// Turns a Random selection into a concrete character by weighted choice over each entry's
    /// _PickPoss. Whatever type results, _CurrCharacterInfo is then re-pointed to the matching
    /// object in _CharacterInfoList, so later stat writes reach the tracked entry.
    /// </summary>
    public void SetRandomCharTypeToCertainType()
    {
        CharacterType _Type = _CurrCharacterInfo._CharacterType;
        int _TotalPickPoss = 0;
        int _TargetPickPoss = 0;

        if(_CurrCharacterInfo._CharacterType == CharacterType.Random)
        {
            // The first pass sums every weight, giving the exclusive upper bound for the draw.
            for(int i =0; i < _CharacterInfoList.Count; i ++)
            {
                _TotalPickPoss += _CharacterInfoList[i]._PickPoss;
            }

            // The integer overload of Random.Range excludes its maximum, so the target falls in 0
            // to total-1.
            _TargetPickPoss = UnityEngine.Random.Range(0, _TotalPickPoss);
            _TotalPickPoss = 0;

            // The second pass picks the first entry whose running sum exceeds the target. Example:
            // with weights 5, 0, 3 (total 8) and target 6, the sums are 5, 5 and 8, so the third
            // entry is chosen; a zero-weight entry can never be chosen. If every weight is 0, the
            // target is 0, no entry passes, and the type stays Random.
            for (int i = 0; i < _CharacterInfoList.Count; i++)
            {
                _TotalPickPoss += _CharacterInfoList[i]._PickPoss;

                if(_TargetPickPoss < _TotalPickPoss)
                {
                    _Type = _CharacterInfoList[i]._CharacterType;
                    break;
                }
            }

           
        }


        // Runs for both Random and non-Random selections, so _CurrCharacterInfo always ends up
        // referring to the list's own object whenever its type exists in the list.
        for (int i = 0; i < _CharacterInfoList.Count; i++)
        {
            if(_Type == _CharacterInfoList[i]._CharacterType)
            {
                _CurrCharacterInfo = _CharacterInfoList[i];
                break;
            }
        }



    }

    public string GetAnyName()
    {
        // The upper bound is exclusive, so every index from 0 to Count-1 can be returned.
        return _NamePoolList[UnityEngine.Random.Range(0, _NamePoolList.Count)];
    }

    /// <summary>
    /// Prepares a stand-alone UnitPlayer from the current character's saved level, experience,
    /// stats and gems, so derived values can be computed outside a game scene.
    /// </summary>
    public void SetVirtualUnitPlayer()
    {
        _VirtualUnitPlayer = new UnitPlayer();
        _VirtualUnitPlayer._CurrLevel = _CurrCharacterInfo._CurrLevel;

        // A character that has never been played carries level 0; it is treated as level 1.
        if (_VirtualUnitPlayer._CurrLevel == 0)
        {
            _VirtualUnitPlayer._CurrLevel = 1;
        }

        _VirtualUnitPlayer._CurrEXP = _CurrCharacterInfo._CurrEXP;
        _VirtualUnitPlayer._STR = _CurrCharacterInfo._STR;
        _VirtualUnitPlayer._CON = _CurrCharacterInfo._CON;
        _VirtualUnitPlayer._DEX = _CurrCharacterInfo._DEX;
        _VirtualUnitPlayer._INT = _CurrCharacterInfo._INT;
        _VirtualUnitPlayer._WIS = _CurrCharacterInfo._WIS;

        _VirtualUnitPlayer._STRGem = _CurrCharacterInfo._STRGem;
        _VirtualUnitPlayer._CONGem = _CurrCharacterInfo._CONGem;
        _VirtualUnitPlayer._DEXGem = _CurrCharacterInfo._DEXGem;
        _VirtualUnitPlayer._INTGem = _CurrCharacterInfo._INTGem;
        _VirtualUnitPlayer._WISGem = _CurrCharacterInfo._WISGem;


        // Derives secondary stats from the values copied above; max HP and max MP are read only
        // after this call, so the order matters.
        _VirtualUnitPlayer.DecideUnitPlayerSecondStats();

        // Starts the virtual player at full HP and MP.
        _VirtualUnitPlayer._CurrHP = _VirtualUnitPlayer._MaxHP;
        _VirtualUnitPlayer._CurrMP = _VirtualUnitPlayer._MaxMP;
    }


    /// <summary>
    /// Copies the main player's progress at the end of a run back into the matching character
    /// entry, so SavePlayerData persists it. The loop stops at the first entry whose type matches.
    /// </summary>
    public void WriteCharacterInfoList()
    {
        for (int i = 0; i < _CharacterInfoList.Count; i ++)
        {
            if (_CharacterInfoList[i]._CharacterType == _GameManager._MainPlayer._CharacterType)
            {
                _CharacterInfoList[i]._CurrLevel = _GameManager._MainPlayer._CurrLevel;
                _CharacterInfoList[i]._CurrEXP = _GameManager._MainPlayer._CurrEXP;
                _CharacterInfoList[i]._STR = _GameManager._MainPlayer._STR;
                _CharacterInfoList[i]._CON = _GameManager._MainPlayer._CON;
                _CharacterInfoList[i]._DEX = _GameManager._MainPlayer._DEX;
                _CharacterInfoList[i]._INT = _GameManager._MainPlayer._INT;
                _CharacterInfoList[i]._WIS = _GameManager._MainPlayer._WIS;

                // Assigns the player's passive collection to the entry rather than copying it
                // element by element.
                _CharacterInfoList[i]._CurrPassiveList = _GameManager._MainPlayer._CurrPassiveList;

                break;
            }
        }

       
    }



    /// <summary>
    /// Restores the main player's character entry to its defaults by copying from the backup list
    /// at the same index i; this relies on both lists keeping the same order. The entry to reset is
    /// chosen by _GameManager._MainPlayer's type.
    /// </summary>
    public void ResetCharacterInfoInList(CharacterInfo _CharacterInfo)
    {
        for (int i = 0; i < _CharacterInfoList.Count; i++)
        {
            if (_CharacterInfoList[i]._CharacterType == _GameManager._MainPlayer._CharacterType)
            {
                _CharacterInfoList[i]._CurrLevel = _BackUpCharacterInfoList[i]._CurrLevel;
                _CharacterInfoList[i]._CurrEXP = _BackUpCharacterInfoList[i]._CurrEXP;
                _CharacterInfoList[i]._STR = _BackUpCharacterInfoList[i]._STR;
                _CharacterInfoList[i]._CON = _BackUpCharacterInfoList[i]._CON;
                _CharacterInfoList[i]._DEX = _BackUpCharacterInfoList[i]._DEX;
                _CharacterInfoList[i]._INT = _BackUpCharacterInfoList[i]._INT;
                _CharacterInfoList[i]._WIS = _BackUpCharacterInfoList[i]._WIS;
                _CharacterInfoList[i]._CurrPassiveList = _BackUpCharacterInfoList[i]._CurrPassiveList;

                break;
            }
        }
    }
    /// <summary>
    /// Gathers currencies, settings and both character lists into a dictionary whose keys match the
    /// field names LoadPlayerData reads from PlayerData, so a later load maps each value back to
    /// the same field.
    /// </summary>
    public void SavePlayerData()
    {
        Dictionary<string, object> _PlayerDataDict = new Dictionary<string, object>();
        _PlayerDataDict.Add("_UserCoin", _UserCoin);
        _PlayerDataDict.Add("_UserDiamond", _UserDiamond);
        _PlayerDataDict.Add("_UserHeart", _UserHeart);
        _PlayerDataDict.Add("_UserPyramid", _UserPyramid);
        _PlayerDataDict.Add("_UserTear", _UserTear);
        _PlayerDataDict.Add("_UserStar", _UserStar);

        _PlayerDataDict.Add("_PlayCount", _PlayCount);

        _PlayerDataDict.Add("_IAmNotFirst", _IAmNotFirst);


        // Audio toggles are read from BGMManager, so that reference must be set before saving.
        _PlayerDataDict.Add("_MusicOn", _BGMManager._MusicOn);
        _PlayerDataDict.Add("_SoundOn", _BGMManager._SoundOn);
        _PlayerDataDict.Add("_VibrateOn", _VibrateOn);
        _PlayerDataDict.Add("_AlreadyReview", _AlreadyReview);



        // Both lists are saved, so a later load restores the defaults together with the progressed
        // entries.
        _PlayerDataDict.Add("_CharacterInfoList", _CharacterInfoList);
        _PlayerDataDict.Add("_BackUpCharacterInfoList", _BackUpCharacterInfoList);

        // Writes under the name "PlayerData", the same name LoadPlayerData passes to LoadJsonFile.
        UtilManager.Instance.CreateJsonFile("PlayerData", _PlayerDataDict);
        Debug.Log("System: PlayerData Save Completed");

    }

    /// <summary>
    /// Restores state written by SavePlayerData. With no save data, every field keeps the value it
    /// had, including the tables built in Awake. The completion log also prints in that case.
    /// </summary>
    public void LoadPlayerData()
    {

        string _data = UtilManager.Instance.LoadJsonFile("PlayerData");
        if(string.IsNullOrEmpty(_data))
        {

        }
        else
        {
            // If deserialization yields null, the method returns before any field changes and
            // before the completion log.
            PlayerData _PD = JsonReader.Deserialize<PlayerData>(_data);
            if (_PD == null)
                return;

            _UserCoin = _PD._UserCoin;
            _UserDiamond = _PD._UserDiamond;
            _UserHeart = _PD._UserHeart;
            _UserTear = _PD._UserTear;
            _UserPyramid = _PD._UserPyramid;
            _UserStar = _PD._UserStar;


            _PlayCount = _PD._PlayCount;

            _IAmNotFirst = _PD._IAmNotFirst;

            _BGMManager._SoundOn = _PD._SoundOn;
            _BGMManager._MusicOn = _PD._MusicOn;

            
            _VibrateOn = _PD._VibrateOn;
            _AlreadyReview = _PD._AlreadyReview;



            // Replaces both lists outright with the saved ones, so any object that still refers to
            // an old entry, such as _CurrCharacterInfo, no longer points into the current list.
            _CharacterInfoList = _PD._CharacterInfoList;
            _BackUpCharacterInfoList = _PD._BackUpCharacterInfoList;
        }

        Debug.Log("System: PlayerData Load Completed");
    }




    //AD

    public void ShowVideoAd(int iType)
    {
  
        // Type 0 shows the skippable "video" placement, which continues into the next scene; type
        // 1 shows "rewardedVideo", which grants gems. When the placement is not ready, no callback
        // runs and nothing else happens here.
        if(iType == 0)
        {
            if (Advertisement.IsReady("video"))
            {
                var options = new ShowOptions { resultCallback = HandleShowResultVideoADinStart };
                Advertisement.Show("video", options);
            }

        }else if(iType == 1)
        {
            // _CurrRewardGemType and _CurrGemCount must be set before this call, because the
            // result handler reads them when the ad ends.
            if (Advertisement.IsReady("rewardedVideo"))
            {
                var options = new ShowOptions { resultCallback = HandleShowResultRewaredAD };
                Advertisement.Show("rewardedVideo", options);
            }
        }
               
    }

    /// <summary>
    /// Every result (finished, skipped or failed) sets _SceneNum to 1 and asks TitleManager to load
    /// the scene, so an ad never blocks progress; _TitleManager must be assigned when this ad is
    /// shown.
    /// </summary>
    void HandleShowResultVideoADinStart(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                _SceneNum = 1;
                _TitleManager.SceneLoadGo();
                break;
            case ShowResult.Skipped:
                _SceneNum = 1;
                _TitleManager.SceneLoadGo();
                break;
            case ShowResult.Failed:
                _SceneNum = 1;
                _TitleManager.SceneLoadGo();
                break;
        }
    }

    /// <summary>
    /// Only a fully watched rewarded ad pays out; a skipped or failed one changes nothing.
    /// </summary>
    void HandleShowResultRewaredAD(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:

                // Adds _CurrGemCount to the counter that matches _CurrRewardGemType; a gem type
                // outside these five adds nothing. Example: Tear with a count of 10 raises
                // _UserTear by 10.
                if (_CurrRewardGemType == GemType.Heart)
                    _UserHeart += _CurrGemCount;
                else if (_CurrRewardGemType == GemType.Tear)
                    _UserTear += _CurrGemCount;
                else if (_CurrRewardGemType == GemType.Pyramid)
                    _UserPyramid += _CurrGemCount;
                else if (_CurrRewardGemType == GemType.Star)
                    _UserStar += _CurrGemCount;
                else if (_CurrRewardGemType == GemType.Diamond)
                    _UserDiamond += _CurrGemCount;

                // Saves right away so the reward is persisted.
                SavePlayerData();

               

                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }





    //Google Service



    public GemType _CurrRewardGemType;
    /// <summary>
    /// Amount added by HandleShowResultRewaredAD to the currency named by _CurrRewardGemType.
    /// </summary>
    public int _CurrGemCount;



    /// <summary>
    /// Play Games configuration with saved games enabled, built once in GPGSInit.
    /// </summary>
    PlayGamesClientConfiguration _GPGConfig;



    /// <summary>
    /// Runs from Start: after a short wait it configures and activates the Play Games platform,
    /// waits again, then signs in. InitializeInstance comes before Activate so that the
    /// configuration is in place when the platform becomes active.
    /// </summary>
    IEnumerator GPGSInit()
    {
        yield return new WaitForSeconds(0.02f);

        _GPGConfig = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
        PlayGamesPlatform.InitializeInstance(_GPGConfig);
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate makes Play Games the active Social platform, which is why the sign-in, score
        // and leaderboard methods below go through Social.Active.
        PlayGamesPlatform.Activate();

        yield return new WaitForSeconds(0.1f);

        SignIn();
    }

    //로그인
    public void SignIn()
    {
        // Skips authentication when the user is already signed in. On success it submits the
        // stored play count, so that leaderboard is refreshed at each launch sign-in.
        if(!Social.Active.localUser.authenticated)
        {
            Social.Active.localUser.Authenticate((bool success, string strErrorMSG) =>
            {
                if (success)
                {
                    ReportHowManyPlayTimes(_PlayCount);
                }
            });
        }
    }



    /// <summary>
    /// Rank text for the result screen: "0" means not ranked or above 10000, an empty string means
    /// still waiting, and any other value is the rank number as text.
    /// </summary>
    public string _ScoreRank;

    //점수를 등록합니다.
    public void ReportScoreToRank(int score)
    {
        // Does nothing when not signed in, so the result-screen rank is neither requested nor
        // refreshed.
        if (Social.Active.localUser.authenticated)
        {
            Social.Active.ReportScore(score, "YOUR_TOP_SCORE_LEADERBOARD_ID", (bool success) =>
            {
                // Runs whether or not the report succeeded, then reads the leaderboard back to
                // find the player's rank.
                SetScoreRank();
            });
        }

    }

    /// <summary>
    /// Requests leaderboard scores asynchronously and finds the local user's entry. It starts the
    /// display coroutine at once instead of waiting for the callback, because the callback may
    /// arrive later.
    /// </summary>
    void SetScoreRank()
    {
        Social.Active.LoadScores("YOUR_TOP_SCORE_LEADERBOARD_ID", (IScore[] scores) => {
            if (scores != null)
            {
                foreach (IScore score in scores)
                {
                    // If the local user is not among the returned scores, _ScoreRank keeps its
                    // previous value.
                    if (score.userID.Equals(Social.Active.localUser.id))
                    {
                        // Ranks above 10000 are shown the same way as not ranked. Example: rank
                        // 12000 becomes "0", while rank 57 becomes "57".
                        if(score.rank > 10000)
                        {
                            _ScoreRank = "0";
                        }
                        else
                        {
                            _ScoreRank = score.rank + string.Empty;
                        }
                        
                    }
                }
            }
            else
            {
                // A null result is treated as not ranked.
                _ScoreRank = "0";
            }
        });


        // Started right after the request, so the text shows whichever value _ScoreRank has on
        // each tick, whether or not the callback has arrived.
        StartCoroutine(RefreshResultScoreRank());

    }

    /// <summary>
    /// Rewrites the game-over score text once per second, 20 times in all, so a rank that arrives
    /// late still appears within about 20 seconds.
    /// </summary>
    public IEnumerator RefreshResultScoreRank()
    {
        for (int i = 0; i < 20; i ++)
        {
            yield return new WaitForSeconds(1f);


            if (_ScoreRank == "0")
            {
                // The score is appended after a fixed "000" prefix; example: a score of 42 is
                // shown as "00042", followed by the label for the "0" case.
                _GameManager._UIGameOverWindow._ScoreText.text = "000" + _GameManager._DataManager._CurrentScore + "       순위권 외";
            }
            else if (_ScoreRank == string.Empty)
            {
                _GameManager._UIGameOverWindow._ScoreText.text = "000" + _GameManager._DataManager._CurrentScore + "       집계중...";
            }
            else
            {
                _GameManager._UIGameOverWindow._ScoreText.text = "000" + _GameManager._DataManager._CurrentScore + "       " + _ScoreRank + "위";
            }
        }

        
    }





    /// <summary>
    /// Submits the total number of plays to its own leaderboard. The call is skipped when not
    /// signed in, and the result is ignored.
    /// </summary>
    public void ReportHowManyPlayTimes(int playCount)
    {
        if (Social.Active.localUser.authenticated)
        {
            //로그인 되면 총 게임한 횟수 집어넣기.
            Social.Active.ReportScore(playCount, "YOUR_PLAY_COUNT_LEADERBOARD_ID", (bool success) =>
            {
            });
        }

    }



    /// <summary>
    /// 0 opens the top-score leaderboard, 1 opens the play-count leaderboard, and any other value
    /// opens the list of all leaderboards.
    /// </summary>
    public void PlzShowLeaderboardUI(int iNum)
    {

        // When not signed in, it authenticates first and opens the leaderboard only if sign-in
        // succeeds; the return keeps the signed-in branch from running before that result is
        // known.
        if (!Social.Active.localUser.authenticated)
        {
            // Sign-in first
            Social.Active.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    if (iNum == 0)
                        PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_TOP_SCORE_LEADERBOARD_ID");
                    else if (iNum == 1)
                        PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_PLAY_COUNT_LEADERBOARD_ID");
                    else
                        PlayGamesPlatform.Instance.ShowLeaderboardUI();

                }
            });
            return;
        }
         else
        {
            if (iNum == 0)
                PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_TOP_SCORE_LEADERBOARD_ID");
            else if (iNum == 1)
                PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_PLAY_COUNT_LEADERBOARD_ID");
            else
                PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }

    }




    /// <summary>
    /// Reports 100% progress, which unlocks the achievement with that ID. It does nothing when the
    /// user is not signed in, and passes no callback, so the outcome is not observed.
    /// </summary>
    public void UnlockAchievement(string strID)
    {

        if (Social.Active.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ReportProgress(strID, 100.0, null);
        }

    }



}
