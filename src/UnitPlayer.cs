using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One unit on a planet: the main player, an AI hero or a zombie. Holds the stats, the five
/// actions behind BTN1..BTN5, the combat rules (damage, miss, back attack, knock-down, chaos,
/// infection, death, EXP) and a small AI for every unit that is not the player.
/// </summary>
public class UnitPlayer : MonoBehaviour
{
    public enum ActionState { WAITING, MOVING, ATTACKING }

    public GameManager _GameManager;
    public DataManager _DataManager;
    public Rigidbody _RigidBody;
    public BoxCollider _BoxCollider;
    public CapsuleCollider _CapsuleCollider;
    public CapsuleCollider _CapsuleColliderTrigger;
    public UnitMagicPool _UnitMagicPool;
    public UITextRoot _UITextRoot;
    public UnitSoundManagement _UnitSoundManagement;
    public UnitTransform _UnitTransform;
    public MeeleeWeapon _MeeleeWeapon;
    public Animator _Animator;

    public CharacterType _CharacterType;
    public TeamType _CurrTeamType;
    public string _Name;
    public UnitPlanet _MotherPlanet;
    public UnitPlayer _TargetEnemyPlayer;
    public ActionState _CurrActionState;

    public bool _IsPlayer;
    public bool _IsEnemyTeam;
    public bool _IsBoss;
    public bool _IsDeath;
    public bool _IsDropStunned;
    public bool _IsStealth;
    public bool _Infected;
    public bool _OnFriendlyAttack;
    public int _ChaoCount;
    public bool _IsFirstLanding;
    public bool _IsContactedWithRock;

    public int _CurrLevel = 1;
    public int _CurrEXP;
    public int _STR, _CON, _DEX, _INT, _WIS;
    public int _STRGem, _CONGem, _DEXGem, _INTGem, _WISGem;
    public List<UnitPassive> _CurrPassiveList = new List<UnitPassive>();

    public int _CurrHP, _MaxHP;
    public int _CurrMP, _MaxMP;
    public int _BasicPhysicalDMG;
    public int _BasicMagicDMG;
    public int _BasicMagicResistance;
    public float _BasicSPD;
    public float _BasicCoolTime;
    public float _ATKCoolTime;
    public float _CurrCoolTime;
    // Knock-down length given to whoever this unit hits, in physics steps (0.02 s). Each action
    // sets it; Banishment sets 7 x INT itself.
    public int _ATKStunCount;

    // MP per action: swing and jump are free.
    const int MP_SKILL_A = 10;
    const int MP_SKILL_B = 20;
    const int MP_SKILL_C = 10;
    // AI: sight cone half-width (deg) and squared ranges, as FindMagicalTargetInSight takes them.
    const int AI_SIGHT_DEG = 100;
    const float AI_SIGHT_R = 400f;     // 20 units
    const float AI_MELEE_R = 3.24f;    // 1.8 units: the weapon reaches about 1.9
    const float AI_SKILL_R = 100f;     // 10 units

    private UIUnitPlayerInfo _UIUnitPlayerInfo;
    private Transform _WeaponParent;
    private Vector3 _WeaponLocalPos;
    private Quaternion _WeaponLocalRot;
    private Vector3 _WeaponLocalScale;
    private bool _IsStarted;
    // Kept in the parent's frame: the planet turns its children, and a heading fixed in world
    // space would slowly turn a standing unit on the turning surface.
    private Vector3 _HeadingInParent;
    private Vector3 _Heading
    {
        get
        {
            return transform.parent != null ? transform.parent.rotation * _HeadingInParent : _HeadingInParent;
        }
        set
        {
            _HeadingInParent = transform.parent != null ? Quaternion.Inverse(transform.parent.rotation) * value : value;
        }
    }
    private int _DropStunCount;
    private float _WhirlTime;
    private float _StealthTime;
    private float _FriendlyAttackTime;
    private float _ChaosDecayTime;
    private float _HPRefillBuf;
    private float _MPRefillBuf;
    private float _AIThinkTime;
    private float _AIWanderTurn;

    void Awake()
    {
        _GameManager = GetComponentInParent<GameManager>();
        _DataManager = DataManager.Instance;
        _RigidBody = GetComponent<Rigidbody>();
        _BoxCollider = GetComponent<BoxCollider>();
        // The body capsule and the trigger capsule sit on the same object; isTrigger tells them apart.
        CapsuleCollider[] _Capsules = GetComponentsInChildren<CapsuleCollider>(true);
        for (int i = 0; i < _Capsules.Length; i++)
        {
            if (_Capsules[i].gameObject != gameObject)
            {
                continue;
            }
            if (_Capsules[i].isTrigger)
            {
                _CapsuleColliderTrigger = _Capsules[i];
            }
            else
            {
                _CapsuleCollider = _Capsules[i];
            }
        }
        _UnitSoundManagement = GetComponent<UnitSoundManagement>();
        _UnitTransform = GetComponent<UnitTransform>();
        _Animator = GetComponent<Animator>();
        _MeeleeWeapon = GetComponentInChildren<MeeleeWeapon>(true);
        _UnitMagicPool = GetComponentInChildren<UnitMagicPool>(true);
        _UITextRoot = GetComponentInChildren<UITextRoot>(true);
        _UIUnitPlayerInfo = GetComponentInChildren<UIUnitPlayerInfo>(true);

        // Ami's sword leaves the hand; this is where GetSwordForAmi puts it back.
        if (_MeeleeWeapon != null)
        {
            _WeaponParent = _MeeleeWeapon.transform.parent;
            _WeaponLocalPos = _MeeleeWeapon.transform.localPosition;
            _WeaponLocalRot = _MeeleeWeapon.transform.localRotation;
            _WeaponLocalScale = _MeeleeWeapon.transform.localScale;
        }
    }

    /// <summary>
    /// Public because a planet calls it by hand right after waking a pooled unit; Unity then calls
    /// it once more, which the started flag skips (OnDisable clears it for the next summon).
    /// </summary>
    public void Start()
    {
        if (_IsStarted || _GameManager == null)
        {
            return;
        }
        _IsStarted = true;
        if (_DataManager == null)
        {
            _DataManager = DataManager.Instance;
        }

        if (_IsPlayer)
        {
            LoadMainPlayerInfo();
        }
        else
        {
            LoadAIInfo();
        }

        DecideUnitPlayerSecondStats();
        _CurrHP = _MaxHP;
        _CurrMP = _MaxMP;
        _CurrCoolTime = _ATKCoolTime;
        _IsDeath = false;
        _IsDropStunned = false;
        _DropStunCount = 0;
        _WhirlTime = 0;
        _StealthTime = 0;
        _IsStealth = false;
        _TargetEnemyPlayer = null;
        _IsFirstLanding = true;
        // Zombies and the boss are the player's enemies in team deathmatch too.
        if (IsZombie(this))
        {
            _IsEnemyTeam = true;
        }
        _CurrActionState = ActionState.WAITING;
        SetAnim(0);

        _BoxCollider.enabled = true;
        _CapsuleCollider.enabled = true;
        _CapsuleColliderTrigger.enabled = true;
        _RigidBody.isKinematic = false;
        _RigidBody.velocity = Vector3.zero;
        _Heading = transform.forward;
        GetSwordForAmi();

        if (!_GameManager._CurrPlayerList.Contains(this))
        {
            _GameManager._CurrPlayerList.Add(this);
        }

        if (_IsPlayer)
        {
            _GameManager.SetUserPassiveInfoToDisplay(this);
        }
        else if (_UIUnitPlayerInfo != null && _UIUnitPlayerInfo._UnitPlayer != null)
        {
            // A reused pooled unit: its label was hidden when it died and its Start ran long ago.
            _UIUnitPlayerInfo._HPBarTotal.SetActive(true);
            _UIUnitPlayerInfo._NameText.gameObject.SetActive(true);
            _UIUnitPlayerInfo.SetNameInfo();
        }
    }

    void LoadMainPlayerInfo()
    {
        CharacterInfo _Info = _DataManager._CurrCharacterInfo;
        _Name = _Info._Name;
        _CurrLevel = Mathf.Max(1, _Info._CurrLevel);
        _CurrEXP = _Info._CurrEXP;
        _STR = _Info._STR;
        _CON = _Info._CON;
        _DEX = _Info._DEX;
        _INT = _Info._INT;
        _WIS = _Info._WIS;
        _STRGem = _Info._STRGem;
        _CONGem = _Info._CONGem;
        _DEXGem = _Info._DEXGem;
        _INTGem = _Info._INTGem;
        _WISGem = _Info._WISGem;

        // Own copies, so the level-up window edits this unit's list; WriteCharacterInfoList copies it back.
        _CurrPassiveList = new List<UnitPassive>();
        if (_Info._CurrPassiveList != null)
        {
            for (int i = 0; i < _Info._CurrPassiveList.Count; i++)
            {
                UnitPassive _Passive = _Info._CurrPassiveList[i];
                _CurrPassiveList.Add(new UnitPassive(_Passive._Num, _Passive._TypeLvUpComponent, _Passive._Name, _Passive._Des, _Passive._IsOn));
            }
        }
    }

    void LoadAIInfo()
    {
        // Zombies may share a hero type: they take its stats but not its name.
        CharacterInfo _Info = _DataManager.GetCharInfoList(_CharacterType);
        if (_Info != null)
        {
            _STR = _Info._STR;
            _CON = _Info._CON;
            _DEX = _Info._DEX;
            _INT = _Info._INT;
            _WIS = _Info._WIS;
        }
        _STRGem = 0;
        _CONGem = 0;
        _DEXGem = 0;
        _INTGem = 0;
        _WISGem = 0;
        _CurrPassiveList = new List<UnitPassive>();

        if (_CurrTeamType == TeamType.Zombie)
        {
            _Name = "좀비";
        }
        else if (_IsBoss && _Info != null)
        {
            _Name = _Info._Name;
        }
        else
        {
            _Name = _DataManager.GetAnyName();
        }

        _CurrLevel = 1;
        if (_MotherPlanet != null)
        {
            _CurrLevel = Random.Range(_MotherPlanet._MinLevel, _MotherPlanet._MaxLevel + 1);
            if (_IsBoss)
            {
                _CurrLevel = _MotherPlanet._MaxLevel + 2;
            }
        }
        _CurrLevel = Mathf.Clamp(_CurrLevel, 1, 100);
        // One stat point per level above 1, as the player's level-up window gives.
        for (int i = 1; i < _CurrLevel; i++)
        {
            GrowRandomStat();
        }
        _CurrEXP = _DataManager._ExpTable[_CurrLevel - 1];
    }

    void GrowRandomStat()
    {
        switch (Random.Range(0, 5))
        {
            case 0:
                _STR++;
                break;
            case 1:
                _CON++;
                break;
            case 2:
                _DEX++;
                break;
            case 3:
                _INT++;
                break;
            default:
                _WIS++;
                break;
        }
    }

    /// <summary>
    /// Derived stats from X' = X + XGem and the level. Works on a detached `new UnitPlayer()` (the
    /// title's status window), so it touches no component.
    /// </summary>
    public void DecideUnitPlayerSecondStats()
    {
        int _STRAll = _STR + _STRGem;
        int _CONAll = _CON + _CONGem;
        int _DEXAll = _DEX + _DEXGem;
        int _INTAll = _INT + _INTGem;
        int _WISAll = _WIS + _WISGem;

        _MaxHP = 100 + 10 * _CONAll + 10 * (Mathf.Max(1, _CurrLevel) - 1);
        _MaxMP = 50 + 5 * _WISAll;
        _BasicPhysicalDMG = 5 + 2 * _STRAll;
        _BasicMagicDMG = 5 + 2 * _INTAll;
        _BasicMagicResistance = _WISAll;
        _BasicSPD = 4f + 0.05f * _DEXAll;
        // DEX 4 gives 1.08 s; the 0.3 s floor is reached at DEX 30.
        _BasicCoolTime = Mathf.Max(0.3f, 1.2f - 0.03f * _DEXAll);
        _ATKCoolTime = _BasicCoolTime;

        // Zombies are the planets' fodder: half the HP and half the attack rate of the hero they copy.
        if (_CurrTeamType == TeamType.Zombie)
        {
            _MaxHP /= 2;
            _ATKCoolTime = _ATKCoolTime * 2f;
            _BasicCoolTime = _ATKCoolTime;
        }

        _CurrHP = Mathf.Min(_CurrHP, _MaxHP);
        _CurrMP = Mathf.Min(_CurrMP, _MaxMP);
    }

    void OnDisable()
    {
        _IsStarted = false;
    }

    void FixedUpdate()
    {
        if (_GameManager == null || _GameManager._IsGlobalPause || _IsDeath)
        {
            return;
        }
        float _dt = Time.deltaTime;

        if (_MotherPlanet != null)
        {
            _RigidBody.AddForce((_MotherPlanet.transform.position - transform.position).normalized * _MotherPlanet._GravityAcc, ForceMode.Acceleration);
        }
        KeepHeading();

        // Haste also refills the cooldown twice as fast.
        _CurrCoolTime = Mathf.Min(_ATKCoolTime, _CurrCoolTime + _dt * (IsHasted() ? 2f : 1f));

        // HP 1 per second (none while infected), MP 1 + 0.25 x WIS' per second.
        if (!_Infected && _CurrHP < _MaxHP)
        {
            _HPRefillBuf += _dt;
            if (_HPRefillBuf >= 1f)
            {
                _HPRefillBuf -= 1f;
                _CurrHP += 1;
            }
        }
        if (_CurrMP < _MaxMP)
        {
            _MPRefillBuf += _dt * (1f + 0.25f * (_WIS + _WISGem));
            if (_MPRefillBuf >= 1f)
            {
                _MPRefillBuf -= 1f;
                _CurrMP += 1;
            }
        }

        if (_IsDropStunned)
        {
            _DropStunCount--;
            if (_DropStunCount <= 0)
            {
                _IsDropStunned = false;
                SetAnim(0);
            }
        }
        if (_WhirlTime > 0)
        {
            // The unit spins, so the weapon sweeps all around it.
            _WhirlTime -= _dt;
            transform.Rotate(0, 720f * _dt, 0);
            _Heading = transform.forward;
        }
        if (_IsStealth)
        {
            _StealthTime -= _dt;
            if (_StealthTime <= 0)
            {
                EndStealth();
            }
        }
        if (_FriendlyAttackTime > 0)
        {
            _FriendlyAttackTime -= _dt;
            if (_FriendlyAttackTime <= 0)
            {
                _OnFriendlyAttack = false;
                RefreshNameInfo();
            }
        }
        // Chaos fades by one point a second.
        if (_ChaoCount > 0)
        {
            _ChaosDecayTime += _dt;
            if (_ChaosDecayTime >= 1f)
            {
                _ChaosDecayTime = 0;
                _ChaoCount--;
                RefreshNameInfo();
            }
        }

        if (!_IsPlayer)
        {
            ThinkAI(_dt);
        }
    }

    void LateUpdate()
    {
        if (!_IsDeath)
        {
            KeepHeading();
        }
    }

    // Right after UnitBalancer's reset in the same physics step, so the Update phase (taps,
    // coroutines that cast along the caster's forward) sees the unit's own heading.
    void OnTriggerStay(Collider other)
    {
        if (!_IsDeath && other.CompareTag("Planet"))
        {
            KeepHeading();
        }
    }

    /// <summary>
    /// UnitBalancer stands the unit up with `transform.up = ...`, which also resets its heading;
    /// this turns it back to the heading it had, on the plane of its current up.
    /// </summary>
    void KeepHeading()
    {
        Vector3 _Up = transform.up;
        Vector3 _Fwd = _Heading - _Up * Vector3.Dot(_Heading, _Up);
        if (_Fwd.magnitude > 0.001f)
        {
            transform.rotation = Quaternion.LookRotation(_Fwd, _Up);
        }
        _Heading = transform.forward;
    }

    void ThinkAI(float _dt)
    {
        if (_IsDropStunned || _IsFirstLanding)
        {
            return;
        }

        _AIThinkTime -= _dt;
        if (_AIThinkTime <= 0)
        {
            _AIThinkTime = 0.5f;
            FindTargetEnemyPlayerInSight(AI_SIGHT_DEG, AI_SIGHT_R);
            _AIWanderTurn = Random.Range(-1f, 1f);
        }

        if (_TargetEnemyPlayer == null || _TargetEnemyPlayer._IsDeath)
        {
            MoveAction(_AIWanderTurn, 0.5f);
            return;
        }

        Vector3 _To = _TargetEnemyPlayer.transform.position - transform.position;
        float _DistR = Vector3.Dot(_To, _To);
        _Heading = _To;
        KeepHeading();

        bool _Ready = _CurrCoolTime >= _ATKCoolTime;
        bool _Hero = _CurrTeamType != TeamType.Zombie;
        if (_DistR > AI_MELEE_R)
        {
            MoveAction(0, 1);
            if (_Hero && _Ready && _DistR < AI_SKILL_R && Random.Range(0, 100) < 5)
            {
                Action2();
            }
        }
        else
        {
            WaitAction();
            if (_Ready)
            {
                if (_Hero && Random.Range(0, 100) < 25)
                {
                    Action2();
                }
                else
                {
                    Action1();
                }
            }
        }
    }

    void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.CompareTag("Planet"))
        {
            _IsFirstLanding = false;
        }
        else if (collision.gameObject.CompareTag("rock"))
        {
            _IsContactedWithRock = true;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.CompareTag("rock"))
        {
            _IsContactedWithRock = false;
        }
    }

    //==========================================================================
    // 이동

    /// <summary>
    /// x turns about the unit's up (180 deg/s at full stick), y walks along its forward.
    /// </summary>
    public void MoveAction(float x, float y)
    {
        if (_IsDeath || _IsDropStunned)
        {
            return;
        }
        KeepHeading();
        transform.Rotate(0, 180f * x * Time.deltaTime, 0);
        _Heading = transform.forward;
        transform.position += transform.forward * (y * _BasicSPD * (IsHasted() ? 2f : 1f) * Time.deltaTime);
        _CurrActionState = ActionState.MOVING;
        SetAnim(1);
    }

    public void WaitAction()
    {
        if (_IsDeath)
        {
            return;
        }
        _CurrActionState = ActionState.WAITING;
        if (!_IsDropStunned)
        {
            SetAnim(0);
        }
    }

    bool IsHasted()
    {
        return _UnitMagicPool != null && _UnitMagicPool._MagicHasteOn;
    }

    //==========================================================================
    // 액션 (BTN1..BTN5)

    /// <summary>
    /// Alive, standing, cooldown ready and enough MP. Spend() pays once the action happened.
    /// </summary>
    bool ReadyFor(int _MP)
    {
        if (_IsDeath || _IsDropStunned || _CurrCoolTime < _ATKCoolTime || _CurrMP < _MP)
        {
            return false;
        }
        KeepHeading();
        return true;
    }

    void Spend(int _MP, int _Anim)
    {
        _CurrMP -= _MP;
        _CurrCoolTime = 0;
        _CurrActionState = ActionState.ATTACKING;
        SetAnim(_Anim);
        PlaySound(_Anim - 2);
    }

    // Action1: weapon swing.
    public void Action1()
    {
        if (_MeeleeWeapon._IsFlying || !ReadyFor(0))
        {
            return;
        }
        // A zombie's bite infects instead of knocking down.
        _ATKStunCount = _CurrTeamType == TeamType.Zombie ? 0 : 30;
        Swing(20);
        Spend(0, 2);
    }

    // Action2: skill A. A case that cannot happen now (nothing free in the pool, Ami with no
    // target) returns before anything is paid.
    public void Action2()
    {
        if (_CurrTeamType == TeamType.Zombie || !ReadyFor(MP_SKILL_A))
        {
            return;
        }
        _ATKStunCount = 25;
        UnitMagicPool _Pool = _UnitMagicPool;
        switch (_CharacterType)
        {
            case CharacterType.Ken:
                if (IdleCount(_Pool._WholeMagicFireMissileList) == 0)
                {
                    return;
                }
                _Pool.CastCallingFireMissile();
                break;
            case CharacterType.Faye:
                if (_MotherPlanet == null || IdleCount(_Pool._WholeIceSpikeList) < 3)
                {
                    return;
                }
                _Pool.CastCallingIcePathSpikeFront();
                break;
            case CharacterType.Reiji:
                _Pool.CastHasteOn();
                break;
            case CharacterType.Ami:
                if (_MeeleeWeapon._IsFlying)
                {
                    return;
                }
                FindTargetEnemyPlayerInSight(60, 400f);
                if (_TargetEnemyPlayer == null)
                {
                    return;
                }
                ThrowSword(true);
                break;
            case CharacterType.Tsuyu:
                _Pool.CastAwayAIceWaveFoward();
                break;
            case CharacterType.Fumiko:
                _Pool.CastAwayALightningBoltFoward();
                break;
            case CharacterType.Masa:
                _Pool.CastOnInvisibility();
                break;
            case CharacterType.Sensei:
            case CharacterType.Eri:
                _Pool.HealOnSelf(10 + 3 * (_INT + _INTGem));
                break;
            case CharacterType.Yuka:
                Blink();
                break;
            case CharacterType.Ai:
                if (_MotherPlanet == null || IdleCount(_Pool._WholeMagicDarkStompList) == 0)
                {
                    return;
                }
                _Pool.DirectSpawnDarkStomp(transform.position, transform.forward);
                break;
            case CharacterType.Aki:
                if (!SpawnHellGates(1 + (_INT + _INTGem) / 6))
                {
                    return;
                }
                break;
            case CharacterType.Hara:
                if (!SpawnDarkPillar())
                {
                    return;
                }
                break;
            default:
                return;
        }
        Spend(MP_SKILL_A, 3);
    }

    // Action3: skill B, from level 3.
    public void Action3()
    {
        if (_CurrTeamType == TeamType.Zombie || _CurrLevel < 3 || !ReadyFor(MP_SKILL_B))
        {
            return;
        }
        _ATKStunCount = 25;
        UnitMagicPool _Pool = _UnitMagicPool;
        switch (_CharacterType)
        {
            case CharacterType.Ken:
                // Fires every held missile; each CastAway call lets go of one.
                int _Held = _Pool._CastedMagicFireMissileList.Count;
                if (_Held == 0)
                {
                    return;
                }
                for (int i = 0; i < _Held && _Pool._CastedMagicFireMissileList.Count > 0; i++)
                {
                    _Pool.CastAwayAFireMissileFoward();
                }
                break;
            case CharacterType.Faye:
            case CharacterType.Reiji:
            case CharacterType.Sensei:
            case CharacterType.Yuka:
                Whirl();
                break;
            case CharacterType.Ami:
                if (_MeeleeWeapon._IsFlying)
                {
                    return;
                }
                ThrowSword(false);
                StartCoroutine(SwordFrontingIEnum());
                break;
            case CharacterType.Tsuyu:
                _Pool.CastCallingMultipleIceWaveFoward();
                break;
            case CharacterType.Fumiko:
                _Pool.CastAwayALightningBoltFowardMassly();
                break;
            case CharacterType.Masa:
            case CharacterType.Eri:
                Blink();
                break;
            case CharacterType.Ai:
                if (_MotherPlanet == null || IdleCount(_Pool._WholeMagicDarkStompList) < 3)
                {
                    return;
                }
                _Pool.BarrierSpawnDarkStomp(transform.position, transform.forward);
                break;
            case CharacterType.Aki:
                _Pool.Banishment();
                break;
            case CharacterType.Hara:
                if (!SpawnHellGates(1))
                {
                    return;
                }
                break;
            default:
                return;
        }
        Spend(MP_SKILL_B, 3);
    }

    // Action4: skill C. Calling Ami's sword back is free.
    public void Action4()
    {
        if (_CurrTeamType == TeamType.Zombie)
        {
            return;
        }
        int _MP = _CharacterType == CharacterType.Ami ? 0 : MP_SKILL_C;
        if (!ReadyFor(_MP))
        {
            return;
        }
        _ATKStunCount = 25;
        UnitMagicPool _Pool = _UnitMagicPool;
        switch (_CharacterType)
        {
            case CharacterType.Ken:
                if (_Pool._CastedMagicFireMissileList.Count == 0)
                {
                    return;
                }
                _Pool.CastAwayAFireMissileFoward();
                break;
            case CharacterType.Faye:
            case CharacterType.Reiji:
            case CharacterType.Masa:
            case CharacterType.Sensei:
            case CharacterType.Yuka:
            case CharacterType.Aki:
                Lunge();
                break;
            case CharacterType.Ami:
                if (!_MeeleeWeapon._IsFlying)
                {
                    return;
                }
                GetSwordForAmi();
                break;
            case CharacterType.Tsuyu:
                _Pool.CastDropIceShardDown();
                break;
            case CharacterType.Fumiko:
                if (_MotherPlanet == null)
                {
                    return;
                }
                _Pool.CastOnLightningBigBang();
                break;
            case CharacterType.Ai:
                if (!SpawnDarkPillar())
                {
                    return;
                }
                break;
            case CharacterType.Eri:
                if (!SpawnHellGates(1))
                {
                    return;
                }
                break;
            case CharacterType.Hara:
                _Pool.Banishment();
                break;
            default:
                return;
        }
        Spend(_MP, 3);
    }

    // Action5: jump.
    public void Action5()
    {
        if (_CurrTeamType == TeamType.Zombie || !ReadyFor(0))
        {
            return;
        }
        _RigidBody.AddForce(transform.up * 10f, ForceMode.VelocityChange);
        Spend(0, 4);
    }

    // Long swing window while the unit spins; Faye cannot be knocked down meanwhile.
    void Whirl()
    {
        _ATKStunCount = 20;
        _WhirlTime = 1.5f;
        Swing(90);
    }

    // Swing with a forward dash.
    void Lunge()
    {
        _ATKStunCount = 45;
        Swing(30);
        _RigidBody.AddForce(transform.forward * 5f, ForceMode.VelocityChange);
    }

    /// <summary>
    /// A swing window of _Frames frames. With no animation to move the hand, the weapon is held up
    /// out of reach for the 3 frames before MeeleeWeapon arms it and comes down as it arms, so a
    /// target already touching the blade is entered (OnTriggerEnter) again.
    /// </summary>
    void Swing(int _Frames)
    {
        _MeeleeWeapon.DelayedOffCanDamage(_Frames);
        _MeeleeWeapon.transform.localPosition = _WeaponLocalPos + Vector3.up * 2f;
        StartCoroutine(SwingDownIEnum());
    }

    IEnumerator SwingDownIEnum()
    {
        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        if (!_MeeleeWeapon._IsFlying)
        {
            _MeeleeWeapon.transform.localPosition = _WeaponLocalPos;
        }
    }

    // The blink's `transform.forward = ...` also tips the unit off its planet's up; it is stood up
    // again before the next physics step pushes its tilted body out of the ground.
    void Blink()
    {
        _UnitMagicPool.BlinkToTargetsBack();
        _Heading = transform.forward;
        if (_MotherPlanet != null)
        {
            transform.up = transform.position - _MotherPlanet.transform.position;
        }
        KeepHeading();
    }

    // A dark pillar ahead (Hara's skill A, Ai's skill C); false when none is free.
    bool SpawnDarkPillar()
    {
        if (_MotherPlanet == null || IdleCount(_UnitMagicPool._WholeMagicDarkPillarList) == 0)
        {
            return false;
        }
        _UnitMagicPool.DirectSpawnDarkPillar(transform.position, transform.forward);
        return true;
    }

    /// <summary>
    /// Hell gates side by side, 4 units apart (Aki's skill A, more with INT; one for Hara's skill B
    /// and Eri's skill C); false when none is free.
    /// </summary>
    bool SpawnHellGates(int _Count)
    {
        _Count = Mathf.Min(_Count, IdleCount(_UnitMagicPool._WholeMagicHellGateList));
        if (_MotherPlanet == null || _Count <= 0)
        {
            return false;
        }
        for (int i = 0; i < _Count; i++)
        {
            _UnitMagicPool.DirectSpawnHellGate(transform.position + transform.right * ((i - (_Count - 1) * 0.5f) * 4f), transform.forward);
        }
        return true;
    }

    int IdleCount<T>(List<T> _List) where T : Component
    {
        int _Count = 0;
        for (int i = 0; i < _List.Count; i++)
        {
            if (_List[i] != null && !_List[i].gameObject.activeSelf)
            {
                _Count++;
            }
        }
        return _Count;
    }

    //==========================================================================
    // 에이미의 마검

    // Shooting: the sword homes on _TargetEnemyPlayer. Otherwise it flies ahead (_IsFronting).
    // It leaves from above the head, so it also enters a target that touches the hand.
    void ThrowSword(bool _Shooting)
    {
        _ATKStunCount = 30;
        _MeeleeWeapon.transform.localPosition = _WeaponLocalPos + Vector3.up * 2f;
        _MeeleeWeapon.transform.SetParent(_GameManager._MagicObjectRoot.transform);
        _MeeleeWeapon._IsFlying = true;
        _MeeleeWeapon._IsShooting = _Shooting;
        _MeeleeWeapon._IsFronting = !_Shooting;
        _MeeleeWeapon._CanDamage = true;
    }

    // After its first frames the sword comes down to the hand's height, as Swing does, so it
    // flies at the height of the units ahead.
    IEnumerator SwordFrontingIEnum()
    {
        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        if (_MeeleeWeapon._IsFlying && _MeeleeWeapon._IsFronting)
        {
            Vector3 _Lift = _WeaponParent.TransformPoint(_WeaponLocalPos + Vector3.up * 2f) - _WeaponParent.TransformPoint(_WeaponLocalPos);
            _MeeleeWeapon.transform.position -= _Lift;
        }
        yield return new WaitForSeconds(1.2f);
        // Ends the flight ahead; with _CanDamage on and no shooting the sword heads home.
        if (_MeeleeWeapon._IsFlying && _MeeleeWeapon._IsFronting)
        {
            _MeeleeWeapon._IsFronting = false;
            _MeeleeWeapon._IsShooting = false;
            _MeeleeWeapon._CanDamage = true;
        }
    }

    // Puts the weapon back in hand at rest (also used on start and death by every hero).
    public void GetSwordForAmi()
    {
        if (_MeeleeWeapon == null)
        {
            return;
        }
        _MeeleeWeapon.transform.SetParent(_WeaponParent);
        _MeeleeWeapon.transform.localPosition = _WeaponLocalPos;
        _MeeleeWeapon.transform.localRotation = _WeaponLocalRot;
        _MeeleeWeapon.transform.localScale = _WeaponLocalScale;
        _MeeleeWeapon._IsFlying = false;
        _MeeleeWeapon._IsShooting = false;
        _MeeleeWeapon._IsFronting = false;
        _MeeleeWeapon.DelayedOffCanDamage(0);
    }

    //==========================================================================
    // 적 판정

    /// <summary>
    /// Same choice as UnitMagicPool.FindMagicalTargetInSight: squared range, cone of _deg each side
    /// of forward, and the nearest fitting unit wins.
    /// </summary>
    public void FindTargetEnemyPlayerInSight(int _deg, float _searchingRangeR)
    {
        _TargetEnemyPlayer = null;
        float _ClosestR = _searchingRangeR;
        List<UnitPlayer> _List = _GameManager._CurrPlayerList;
        for (int i = 0; i < _List.Count; i++)
        {
            UnitPlayer _Other = _List[i];
            if (_Other == null || _Other == this || _Other._IsDeath || !IsMyEnemyCheckForFinding(_Other))
            {
                continue;
            }
            Vector3 _To = _Other.transform.position - transform.position;
            if (Vector3.Dot(_To, _To) > _ClosestR)
            {
                continue;
            }
            float _Angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(transform.forward, _To.normalized), -1f, 1f)) * Mathf.Rad2Deg;
            if (_Angle < _deg)
            {
                _TargetEnemyPlayer = _Other;
                _ClosestR = Vector3.Dot(_To, _To);
            }
        }
    }

    // The boss is a hero-type unit of the Player team, but it is the planet's host zombie
    // ("행성의 숙주 좀비"), so it fights on the zombies' side.
    static bool IsZombie(UnitPlayer _Unit)
    {
        return _Unit._CurrTeamType == TeamType.Zombie || _Unit._IsBoss;
    }

    static bool IsChaotic(UnitPlayer _Unit)
    {
        return _Unit._OnFriendlyAttack || _Unit._ChaoCount > 0;
    }

    // Enemies by the mode's sides alone.
    bool IsRealEnemy(UnitPlayer _Other)
    {
        if (_Other == null || _Other == this)
        {
            return false;
        }
        GameMode _Mode = _DataManager._CurrGameMode;
        if (_Mode == GameMode.BattleRoyale)
        {
            return true;
        }
        if (IsZombie(this) != IsZombie(_Other))
        {
            return true;
        }
        if (_Mode == GameMode.TeamDeathMatch)
        {
            return !IsZombie(this) && _IsEnemyTeam != _Other._IsEnemyTeam;
        }
        return false;
    }

    /// <summary>
    /// May this unit hurt that one: its mode's enemies; outside the team modes the player may hurt
    /// any human; and humans may hurt a chaotic human (tip: "카오스가 될 경우, 인간들로부터도 공격받게 됩니다").
    /// </summary>
    public bool IsMyEnemyCheck(UnitPlayer _Other)
    {
        if (_Other == null || _Other == this)
        {
            return false;
        }
        if (IsRealEnemy(_Other))
        {
            return true;
        }
        if (IsZombie(this) || IsZombie(_Other))
        {
            return false;
        }
        if (_IsPlayer && _DataManager._CurrGameMode != GameMode.TeamDeathMatch)
        {
            return true;
        }
        return IsChaotic(_Other);
    }

    /// <summary>
    /// Whom to aim at: real enemies plus chaotic humans; never itself or a stealthed unit.
    /// </summary>
    public bool IsMyEnemyCheckForFinding(UnitPlayer _Other)
    {
        if (_Other == null || _Other == this || _Other._IsStealth)
        {
            return false;
        }
        if (IsRealEnemy(_Other))
        {
            return true;
        }
        return !IsZombie(this) && !IsZombie(_Other) && IsChaotic(_Other);
    }

    //==========================================================================
    // 전투

    bool CanHurt(UnitPlayer _Target)
    {
        return _Target != null && _Target != this && !_Target._IsDeath && IsMyEnemyCheck(_Target);
    }

    public void DealTargetByMelee(UnitPlayer _Target)
    {
        if (CanHurt(_Target))
        {
            _Target.GotDMG(this, false, 0);
        }
    }

    public void DealTargetByMagic(UnitPlayer _Target)
    {
        if (CanHurt(_Target))
        {
            _Target.TakeDMG(this, true, 0, 1f);
        }
    }

    // Lighter magic (dark pillar, ice shard): half damage.
    public void DealTargetByMagicSecond(UnitPlayer _Target)
    {
        if (CanHurt(_Target))
        {
            _Target.TakeDMG(this, true, 0, 0.5f);
        }
    }

    /// <summary>
    /// _fixedDMG > 0 is dealt as it is (9999999 kills; the attacker may be null). Otherwise see TakeDMG.
    /// </summary>
    public void GotDMG(UnitPlayer _Attacker, bool _IsMagic, int _fixedDMG)
    {
        TakeDMG(_Attacker, _IsMagic, _fixedDMG, 1f);
    }

    /// <summary>
    /// Damage = attacker's magic damage - magic resistance, or physical damage - CON'/2, times
    /// _Rate, at least 1; x2 from behind, x5 from a stealthed attacker (which ends the stealth).
    /// Miss chance DEX'% (at most 30). Knock-down for attacker._ATKStunCount - 2 x CON' steps.
    /// </summary>
    void TakeDMG(UnitPlayer _Attacker, bool _IsMagic, int _fixedDMG, float _Rate)
    {
        if (_IsDeath)
        {
            return;
        }

        int _DMG = _fixedDMG;
        bool _Strong = false;
        if (_fixedDMG <= 0)
        {
            if (_Attacker == null)
            {
                return;
            }
            if (Random.Range(0, 100) < Mathf.Min(_DEX + _DEXGem, 30))
            {
                _UITextRoot.ShowMSG("MISS", 0, Color.white, 50, new Vector3(0, 0.1f, 0), false, 60, new Vector3(0, -0.003f, 0));
                return;
            }

            _DMG = _IsMagic ? _Attacker._BasicMagicDMG - _BasicMagicResistance : _Attacker._BasicPhysicalDMG - (_CON + _CONGem) / 2;
            _DMG = Mathf.Max(1, (int)(_DMG * _Rate));
            if (Vector3.Dot(_Attacker.transform.forward, transform.forward) > 0.5f)
            {
                _DMG *= 2;
                _Strong = true;
            }
            if (_Attacker._IsStealth)
            {
                _DMG *= 5;
                _Strong = true;
                _Attacker.EndStealth();
            }

            int _Stun = _Attacker._ATKStunCount - 2 * (_CON + _CONGem);
            bool _SuperArmor = _CharacterType == CharacterType.Faye && _WhirlTime > 0;
            if (_Stun > 0 && !_SuperArmor)
            {
                _IsDropStunned = true;
                _DropStunCount = Mathf.Max(_DropStunCount, _Stun);
                _MeeleeWeapon.DelayedOffCanDamage(0);
                SetAnim(5);
            }

            if (!IsZombie(_Attacker) && !IsZombie(this))
            {
                // A human hurting a human who is no enemy of its side, and not chaotic, turns chaotic.
                if (!_Attacker.IsRealEnemy(this) && !IsChaotic(this))
                {
                    _Attacker._OnFriendlyAttack = true;
                    _Attacker._FriendlyAttackTime = 5f;
                    _Attacker._ChaoCount += 10;
                    _Attacker.RefreshNameInfo();
                }
            }
            else if (IsZombie(_Attacker) && !IsZombie(this) && !_Infected)
            {
                _Infected = true;
                _UITextRoot.ShowMSG("감염!", 0.3f, new Color(0.6f, 1f, 0.2f, 1f), 45, new Vector3(0, 0.1f, 0), true, 60, Vector3.zero);
            }

            // An AI unit turns on whoever hurt it, if it may aim at them.
            if (!_IsPlayer && IsMyEnemyCheckForFinding(_Attacker))
            {
                _TargetEnemyPlayer = _Attacker;
            }
        }

        _CurrHP -= _DMG;
        Color _Color = _IsPlayer ? Color.red : (_IsMagic ? new Color(0.5f, 0.8f, 1f, 1f) : Color.white);
        _UITextRoot.ShowMSG(_DMG + (_Strong ? "!" : string.Empty), 0, _Color, _Strong ? 80 : 60, new Vector3(0, 0.1f, 0), false, 60, new Vector3(0, -0.003f, 0));
        PlaySound(3);

        if (_CurrHP <= 0)
        {
            _CurrHP = 0;
            Die(_Attacker);
        }
    }

    void Die(UnitPlayer _Killer)
    {
        _IsDeath = true;
        _IsDropStunned = false;
        _WhirlTime = 0;
        _CurrActionState = ActionState.WAITING;
        SetAnim(6);
        PlaySound(4);
        if (_IsStealth)
        {
            EndStealth();
        }

        _BoxCollider.enabled = false;
        _CapsuleCollider.enabled = false;
        _CapsuleColliderTrigger.enabled = false;
        _RigidBody.velocity = Vector3.zero;
        _RigidBody.isKinematic = true;

        GetSwordForAmi();
        _UnitMagicPool.TurnOffEveryFireMissiles();

        // EXP 20 + 10 x level, x5 for a boss.
        if (_Killer != null && _Killer != this && !_Killer._IsDeath)
        {
            _Killer.GainEXP((20 + 10 * _CurrLevel) * (_IsBoss ? 5 : 1));
            if (_Killer._IsPlayer && _IsBoss)
            {
                _DataManager.UnlockAchievement("YOUR_BOSS_KILL_ACHIEVEMENT_ID");
            }
        }

        DropGem();

        if (_MotherPlanet != null)
        {
            if (_CurrTeamType == TeamType.Zombie)
            {
                _MotherPlanet.RecieveMSGfromZombieDeath();
            }
            if (_IsBoss)
            {
                _MotherPlanet.RecieveMSGfromBossDeath();
            }
        }

        if (_IsPlayer)
        {
            _GameManager._UIGameOverWindow.CallUIGameOverWindow();
        }
        else
        {
            StartCoroutine(GoToSleepIEnum());
        }
    }

    void GainEXP(int _EXP)
    {
        _CurrEXP += _EXP;
        int _LvUp = 0;
        // Level L holds _ExpTable[L - 1] EXP or more.
        while (_CurrLevel < 100 && _CurrEXP >= _DataManager._ExpTable[_CurrLevel])
        {
            _CurrLevel++;
            _LvUp++;
            if (!_IsPlayer)
            {
                GrowRandomStat();
            }
        }

        if (_IsPlayer)
        {
            _DataManager._CurrentScore += _EXP;
            _UITextRoot.ShowMSG("+" + _EXP + " EXP", 0.2f, new Color(1f, 0.9f, 0.2f, 1f), 40, new Vector3(0, 0.1f, 0), true, 60, Vector3.zero);
        }
        if (_LvUp > 0)
        {
            DecideUnitPlayerSecondStats();
            if (_IsPlayer)
            {
                _UITextRoot.ShowMSG("레벨 업!", 0.5f, new Color(1f, 0.9f, 0.2f, 1f), 70, new Vector3(0, 0.1f, 0), true, 90, Vector3.zero);
                _GameManager._UILevelUpWindow.CallUILevelUpWindow(_LvUp);
            }
        }
    }

    // One gem from the sleeping pool: a hero drops its own gem type, a zombie any of the five.
    void DropGem()
    {
        if (_MotherPlanet == null || _GameManager._SleepingGemObjectRoot == null)
        {
            return;
        }
        UnitGem[] _Gems = _GameManager._SleepingGemObjectRoot.GetComponentsInChildren<UnitGem>(true);
        for (int i = 0; i < _Gems.Length; i++)
        {
            if (_Gems[i].gameObject.activeSelf)
            {
                continue;
            }

            CharacterInfo _Info = _CurrTeamType == TeamType.Zombie ? null : _DataManager.GetCharInfoList(_CharacterType);
            _Gems[i]._GemType = _Info != null ? _Info._GemType : (GemType)Random.Range(0, 5);
            _Gems[i]._GemCount = Random.Range(1, 4);
            _Gems[i].transform.SetParent(_MotherPlanet.transform);
            _Gems[i].transform.position = transform.position + transform.up * 1.5f;
            // A reused gem still holds the landing of its last rest.
            _Gems[i]._IsContactedWithLand = false;
            _Gems[i].gameObject.SetActive(true);
            _Gems[i].InitGem();
            return;
        }
    }

    // Back to the sleeping pool. The unit keeps its planet as parent: a pooled unit wakes (and
    // first runs Awake) only after the planet has taken it, and inactive children are not counted.
    IEnumerator GoToSleepIEnum()
    {
        yield return new WaitForSeconds(2f);
        _GameManager._CurrPlayerList.Remove(this);
        _IsBoss = false;
        _IsEnemyTeam = false;
        _OnFriendlyAttack = false;
        _FriendlyAttackTime = 0;
        _ChaoCount = 0;
        _Infected = false;
        _TargetEnemyPlayer = null;
        if (!_GameManager._SleepingPlayerList.Contains(this))
        {
            _GameManager._SleepingPlayerList.Add(this);
        }
        gameObject.SetActive(false);
    }

    //==========================================================================
    // 기타

    public void GetGem(GemType _Type, int _Count)
    {
        string _GemName;
        switch (_Type)
        {
            case GemType.Heart:
                _DataManager._UserHeart += _Count;
                _GemName = "하트";
                break;
            case GemType.Tear:
                _DataManager._UserTear += _Count;
                _GemName = "눈물";
                break;
            case GemType.Pyramid:
                _DataManager._UserPyramid += _Count;
                _GemName = "피라미드";
                break;
            case GemType.Star:
                _DataManager._UserStar += _Count;
                _GemName = "별";
                break;
            default:
                _DataManager._UserDiamond += _Count;
                _GemName = "다이아몬드";
                break;
        }
        _UITextRoot.ShowMSG(_GemName + " +" + _Count, 0, new Color(1f, 0.9f, 0.2f, 1f), 50, new Vector3(0, 0.1f, 0), true, 60, Vector3.zero);
    }

    public bool CheckTheSpecificPassive(TypeLvUpComponent _Type)
    {
        for (int i = 0; i < _CurrPassiveList.Count; i++)
        {
            if (_CurrPassiveList[i]._TypeLvUpComponent == _Type)
            {
                return _CurrPassiveList[i]._IsOn;
            }
        }
        return false;
    }

    // Hidden for 5 s (again: 5 s from now): no one aims at a stealthed unit.
    public void BeStealth()
    {
        _IsStealth = true;
        _StealthTime = 5f;
        _UITextRoot.ShowMSG("은신", 0, new Color(0.6f, 0.4f, 1f, 1f), 50, new Vector3(0, 0.1f, 0), true, 90, Vector3.zero);
    }

    void EndStealth()
    {
        _IsStealth = false;
        _StealthTime = 0;
        _UITextRoot.ShowMSG("은신 해제", 0, Color.white, 45, new Vector3(0, 0.1f, 0), true, 90, Vector3.zero);
    }

    public void GotDropMSG(UnitPlayer _Unit)
    {
        UnityEngine.UI.Text _MSG = _GameManager._TheController._PlanetMSG;
        if (_DataManager._CurrGameMode == GameMode.TeamDeathMatch)
        {
            _MSG.text = (_Unit._IsEnemyTeam ? "적군 " : "아군 ") + _Unit._Name + "님이 행성에 떨어졌습니다.";
            _MSG.color = _Unit._IsEnemyTeam ? Color.red : Color.green;
        }
        else
        {
            _MSG.text = _Unit._Name + "님이 행성에 떨어졌습니다.";
            _MSG.color = Color.white;
        }
        _MSG.gameObject.SetActive(true);
    }

    public void GotDropMSGBoss(UnitPlayer _Unit)
    {
        UnityEngine.UI.Text _MSG = _GameManager._TheController._WarningMSG;
        _MSG.text = "보스 " + _Unit._Name + "(이)가 나타났습니다!";
        _MSG.color = Color.red;
        _MSG.gameObject.SetActive(true);
    }

    void RefreshNameInfo()
    {
        if (_UIUnitPlayerInfo != null && _UIUnitPlayerInfo._UnitPlayer != null)
        {
            _UIUnitPlayerInfo.SetNameInfo();
        }
    }

    // 0 wait, 1 move, 2 swing, 3 skill, 4 jump, 5 knocked down, 6 dead.
    void SetAnim(int _Num)
    {
        if (_Animator != null)
        {
            _Animator.SetInteger("animation", _Num);
        }
    }

    // Clips: 0 swing, 1 skill, 2 jump, 3 hit, 4 death.
    void PlaySound(int _Num)
    {
        if (_UnitSoundManagement != null)
        {
            _UnitSoundManagement.SoundPlay(_Num);
        }
    }
}
