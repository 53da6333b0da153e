using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Each hero's actions, and AI players and zombies, played on the host's game scene with the
// on-screen buttons.
public class HeroTests
{
    /// <summary>Drops the hero at the level from a fresh title and waits until it stands on its
    /// planet. A quiet planet summons nobody (the test stages opponents). 15+ CON (gems) keeps a
    /// zombie's blows from knocking the hero down.</summary>
    static UnitPlayer Drop(CharacterType hero, int level = 3, string drop = "Drop", bool quiet = true, int conGems = 15)
    {
        Play.Title();
        var dm = DataManager.Instance;
        dm._CurrCharacterInfo = dm._CharacterInfoList.Find(c => c._CharacterType == hero);
        dm._CurrCharacterInfo._IsLocked = false;
        dm._CurrCharacterInfo._CurrLevel = level;
        dm._CurrCharacterInfo._CurrEXP = dm._ExpTable[level - 1];
        dm._CurrCharacterInfo._CONGem = conGems;
        Play.Do("tap " + drop);
        while (EngineLoop.ActiveSceneIndex != 1) Play.Do("wait 0.05");
        if (quiet)
            foreach (var planet in Object.FindObjectsOfType<UnitPlanet>())
                planet._NormalCapacityCountPlayer = planet._NormalCapacityCountZombie = 0;
        var me = Play.One<GameManager>()._MainPlayer;
        Play.Do("wait 1");
        while (me._IsFirstLanding) Play.Do("wait 0.1");
        Play.Do("wait 3");   // the slide of the landing dies down
        return me;
    }

    /// <summary>Wakes a sleeping unit of the team `ahead` of the player on its planet, facing it
    /// (or sideways), as a planet summons one.</summary>
    static UnitPlayer Summon(UnitPlayer me, TeamType team, float ahead, bool sideways = false)
    {
        var gm = me._GameManager;
        var unit = gm._SleepingPlayerList.First(u => u._CurrTeamType == team);
        gm._SleepingPlayerList.Remove(unit);
        Transform planet = me._MotherPlanet.transform;
        Vector3 up = me.transform.position - planet.position;
        unit._MotherPlanet = me._MotherPlanet;
        unit.transform.SetParent(planet);
        unit.transform.position = planet.position + (up + me.transform.forward * ahead).normalized * up.magnitude;
        unit.transform.rotation = Quaternion.LookRotation(sideways ? me.transform.right : -me.transform.forward, up);
        unit.gameObject.SetActive(true);
        unit.Start();
        return unit;
    }

    /// <summary>Waits until the control lights up and the hero is on its feet, as a player does.</summary>
    static void Ready(UnitPlayer me, string control)
    {
        for (int i = 0; i < 300 && (me._IsDropStunned || me._CurrCoolTime < me._ATKCoolTime || !Game.Controls[control].CanPress); i++)
            Play.Do("wait 0.02");
    }

    /// <summary>Turns the hero to the target with the stick.</summary>
    static void Face(UnitPlayer me, UnitPlayer target)
    {
        for (int i = 0; i < 60; i++)
        {
            float cos = Ahead(me, target.transform.position);
            if (cos > 0.98f) break;
            float turn = cos > 0.8f ? 0.3f : 1f;
            bool right = Vector3.Dot(me.transform.right, target.transform.position - me.transform.position) > 0;
            Play.Do("stick " + (right ? turn : -turn) + " 0", "wait 0.02");
        }
        Play.Do("stick off");
    }

    static void Press(UnitPlayer me, string control)
    {
        Ready(me, control);
        Play.Do("tap " + control);
    }

    /// <summary>Turns to the target and presses the control (again after a MISS, as a player
    /// would); true once the target lost HP and `screen` showed the number over it.</summary>
    static bool Hits(UnitPlayer me, string control, UnitPlayer target, float seconds = 1.6f)
    {
        for (int tries = 0; tries < 3; tries++)
        {
            Ready(me, control);
            Face(me, target);
            int hp = target._CurrHP;
            var missed = Misses(target);
            Play.Do("tap " + control);
            bool miss = false;
            for (float t = 0; t < seconds && target._CurrHP >= hp; t += 0.05f, miss |= !Misses(target).IsSubsetOf(missed))
                Play.Do("wait 0.05");
            if (target._CurrHP < hp)
                return Regex.IsMatch(Play.Do("screen"), Regex.Escape(target.name) + @"\.Float\(Clone\): \d+!?( #[0-9A-F]{8})?\r?$", RegexOptions.Multiline);
            if (!miss) return false;
        }
        return false;
    }

    static HashSet<UnityEngine.UI.Text> Misses(UnitPlayer unit) =>
        new HashSet<UnityEngine.UI.Text>(unit._UITextRoot.TextBoxes.Where(x => x.gameObject.activeSelf && x.text == "MISS"));

    /// <summary>Presses the control; true when the hero stands 1.5 past the target, seen from
    /// where she was.</summary>
    static bool BlinksBehind(UnitPlayer me, string control, UnitPlayer target)
    {
        Ready(me, control);
        Vector3 toward = (target.transform.position - me.transform.position).normalized;
        Play.Do("tap " + control);
        Vector3 back = me.transform.position - target.transform.position;
        return Vector3.Dot(back, toward) > 1f && back.magnitude < 1.7f;
    }

    // A zombie that lives through a whole kit.
    static UnitPlayer Sturdy(UnitPlayer zombie)
    {
        zombie._MaxHP = zombie._CurrHP = 1000;
        return zombie;
    }

    /// <summary>Cosine between the unit's facing and the way to the point, along the ground.</summary>
    static float Ahead(UnitPlayer me, Vector3 point)
    {
        Vector3 to = point - me.transform.position;
        return Vector3.Dot(me.transform.forward, (to - me.transform.up * Vector3.Dot(to, me.transform.up)).normalized);
    }

    /// <summary>How far the other point lies from the first along the ground under the first.</summary>
    static float AlongGround(Transform planet, Vector3 at, Vector3 other)
    {
        Vector3 up = (at - planet.position).normalized;
        Vector3 d = other - at;
        return (d - up * Vector3.Dot(d, up)).magnitude;
    }

    static int Active<T>(List<T> list) where T : Component => list.Count(m => m.gameObject.activeSelf);

    /// <summary>Every magic object is off, under its root (a fire missile goes home only on a hit).</summary>
    static void AssertPoolHome(UnitMagicPool pool)
    {
        Assert.All(pool._WholeMagicFireMissileList, m => Assert.False(m.gameObject.activeSelf));
        var homes = new (IEnumerable<Component> List, GameObject Root)[]
        {
            (pool._WholeIceSpikeList, pool._IceSpikeRoot), (pool._WholeMagicIceWaveList, pool._IceWaveRoot),
            (pool._WholeMagicIceShardList, pool._IceShardRoot), (pool._WholeMagicLightningBoltList, pool._LightningBoltRoot),
            (pool._WholeMagicLightningBigBangList, pool._LightningBigBangRoot), (pool._WholeMagicDarkStompList, pool._DarkStompRoot),
            (pool._WholeMagicDarkPillarList, pool._DarkPillarRoot), (pool._WholeMagicHellGateList, pool._HellGateRoot),
        };
        foreach (var home in homes)
            Assert.All(home.List, m => Assert.True(!m.gameObject.activeSelf && m.transform.parent == home.Root.transform, m.name));
    }

    // The 13 heroes, Ken .. Hara.
    public static IEnumerable<object[]> Heroes => Enumerable.Range(0, 13).Select(i => new object[] { (CharacterType)i });

    [Theory]
    [MemberData(nameof(Heroes))]
    public void EachHerosSkillsHitAZombieInFrontAndTheMagicGoesHome(CharacterType hero)
    {
        UnitPlayer me = Drop(hero);
        Play.Do("stick 1 0", "wait 0.4", "stick off");   // turned away from where it landed facing
        UnitMagicPool pool = me._UnitMagicPool;
        Transform planet = me._MotherPlanet.transform;
        UnitPlayer zombie = hero == CharacterType.Ken ? null : Sturdy(Summon(me, TeamType.Zombie, 3f));
        Play.Do("wait 0.5");   // it comes up to the hero
        switch (hero)
        {
            case CharacterType.Ken:
                Press(me, "BTN2");
                Press(me, "BTN2");
                var held = pool._CastedMagicFireMissileList.ToList();
                Vector3 at = held[0].transform.localPosition;
                Play.Do("wait 0.1");
                Assert.Equal(2, held.Count(m => m.gameObject.activeSelf && m.transform.parent == pool._FireMissileRoot.transform));
                Assert.NotEqual(at, held[0].transform.localPosition);   // orbiting
                zombie = Sturdy(Summon(me, TeamType.Zombie, 6f));
                Assert.True(Hits(me, "BTN4", zombie));   // one flies at it
                Assert.Single(pool._CastedMagicFireMissileList);
                Press(me, "BTN3");                        // the rest let go
                Assert.Empty(pool._CastedMagicFireMissileList);
                break;
            case CharacterType.Faye:
                Assert.True(Hits(me, "BTN2", zombie));   // the ice path
                Play.Do("wait 0.5");
                var spikes = pool._WholeIceSpikeList.Where(x => x.gameObject.activeSelf && x.transform.parent == planet).ToList();
                Assert.Equal(3, spikes.Count);
                Assert.All(spikes, x => Assert.True(Ahead(me, x.transform.position) > 0.95f));
                Assert.True(Hits(me, "BTN3", zombie));   // whirl
                Assert.True(Hits(me, "BTN4", zombie));   // lunge
                break;
            case CharacterType.Reiji:
                Press(me, "BTN2");
                Assert.True(pool._MagicHasteOn);
                Assert.True(Hits(me, "BTN3", zombie));
                Assert.True(Hits(me, "BTN4", zombie));
                break;
            case CharacterType.Ami:
                var sword = me._MeeleeWeapon;
                Assert.True(Hits(me, "BTN2", zombie));   // the sword flies at it
                Assert.True(sword._IsFlying && sword.transform.parent == me._GameManager._MagicObjectRoot.transform);
                Press(me, "BTN4");                        // and back to the hand
                Assert.True(!sword._IsFlying && sword.transform.parent == me.transform);
                Assert.True(Hits(me, "BTN3", zombie, 0.6f));   // on its way out, ahead
                Assert.True(sword._IsFlying && sword._IsFronting);
                Play.Do("wait 5");                        // it comes home by itself
                Assert.True(!sword._IsFlying && sword.transform.parent == me.transform);
                break;
            case CharacterType.Tsuyu:
                Assert.True(Hits(me, "BTN2", zombie));   // one ice wave
                Assert.True(Hits(me, "BTN4", zombie, 3f));   // the shard drops after a while
                Assert.Equal(1, Active(pool._WholeMagicIceShardList));
                Press(me, "BTN3");
                Play.Do("wait 0.7");
                Assert.Equal(3, pool._WholeMagicIceWaveList.Count(w => w._IsMultiple && w.gameObject.activeSelf));
                break;
            case CharacterType.Fumiko:
                Assert.True(Hits(me, "BTN2", zombie));
                int bolts = 0;   // casts: each bolt starts 7-8 above its target (one home again may fly once more)
                var was = new Dictionary<MagicLightningBolt, Vector3>();
                Ready(me, "BTN3");
                Face(me, zombie);
                int hp = zombie._CurrHP;
                var missed = Misses(zombie);
                Play.Do("tap BTN3");
                for (int i = 0; i < 40; i++, Play.Do("wait 0.02"))
                    foreach (var b in pool._WholeMagicLightningBoltList)
                    {
                        Vector3 p = b.transform.position;
                        if (b.gameObject.activeSelf && (!was.ContainsKey(b) || (p - was[b]).magnitude > 3f)) bolts++;
                        if (b.gameObject.activeSelf) was[b] = p; else was.Remove(b);
                    }
                Assert.Equal(4, bolts);
                Assert.True(zombie._CurrHP < hp || !Misses(zombie).IsSubsetOf(missed));   // it got there
                Press(me, "BTN4");
                var bang = pool._WholeMagicLightningBigBangList[0].transform;
                float far = AlongGround(planet, zombie.transform.position, bang.position);
                float deep = (bang.position - planet.position).magnitude;
                Play.Do("wait 0.2");
                Assert.True(AlongGround(planet, zombie.transform.position, bang.position) < far - 0.1f);   // pulled in
                Assert.InRange(deep - (bang.position - planet.position).magnitude, 0.25f, 0.35f);   // sinking to the centre
                // A bolt that chains from the zombie to a second one plays its effect at the second.
                Face(me, zombie);
                me._GameManager._IsGlobalPause = true;   // no one walks or swings meanwhile
                var second = Sturdy(Summon(me, TeamType.Zombie, -4f));   // behind her, out of the first aim
                for (int i = 0; i < 6 && second._CurrHP == 1000; i++)
                {
                    pool.CastAwayALightningBoltFoward();
                    Play.Do("wait 0.6");
                }
                Assert.True(second._CurrHP < 1000);
                Assert.Contains(pool._WholeMagicLightningBoltList, b => b.FXSpawn.transform.parent != b.transform && (b.FXSpawn.transform.position - second.transform.position).magnitude < 2f);
                me._GameManager._IsGlobalPause = false;
                break;
            case CharacterType.Masa:
                Assert.True(BlinksBehind(me, "BTN3", zombie));
                Assert.True(Hits(me, "BTN4", zombie));
                Press(me, "BTN2");
                Play.Do("wait 0.6");                      // no one aims at her now
                Assert.True(me._IsStealth && zombie._TargetEnemyPlayer == null);
                break;
            case CharacterType.Sensei:
            case CharacterType.Yuka:
                if (hero == CharacterType.Yuka) Assert.True(BlinksBehind(me, "BTN2", zombie));
                else Press(me, "BTN2");                   // heal
                Assert.True(Hits(me, "BTN3", zombie));
                Assert.True(Hits(me, "BTN4", zombie));
                break;
            case CharacterType.Ai:
                Press(me, "BTN2");
                Assert.Equal(1, Active(pool._WholeMagicDarkStompList));
                Assert.True(Hits(me, "BTN3", zombie));   // the barrier wakes every stomp
                Assert.Equal(4, pool._WholeMagicDarkStompList.Count(s => s.gameObject.activeSelf && s._BoxCollider.enabled));
                Assert.True(Hits(me, "BTN4", zombie));   // pillar
                break;
            case CharacterType.Aki:
                Press(me, "BTN2");
                Assert.Equal(3, Active(pool._WholeMagicHellGateList));
                Assert.True(Hits(me, "BTN4", zombie));
                Assert.True(Hits(me, "BTN3", zombie));   // banishment
                break;
            case CharacterType.Eri:
                Assert.True(BlinksBehind(me, "BTN3", zombie));
                Press(me, "BTN2");
                Ready(me, "BTN4");
                var newcomer = Sturdy(Summon(me, TeamType.Zombie, 9f));
                Assert.True(Hits(me, "BTN4", newcomer, 3f));   // a newcomer walks into the gate
                Play.Do("wait 0.05");
                Vector3 fling = newcomer._RigidBody.velocity, up = (newcomer.transform.position - planet.position).normalized;
                Assert.True(fling.magnitude > 5f && System.Math.Abs(Vector3.Dot(fling, up)) < fling.magnitude * 0.5f);   // and is flung along the ground
                Assert.True(Vector3.Dot(fling, newcomer.transform.position - me.transform.position) > 0f);   // away from her
                break;
            case CharacterType.Hara:
                Assert.True(Hits(me, "BTN2", zombie));   // pillar
                Press(me, "BTN3");
                Assert.Equal(1, Active(pool._WholeMagicHellGateList));
                Assert.True(Hits(me, "BTN4", zombie));   // banishment
                break;
        }
        Play.Do("wait 8");
        AssertPoolHome(pool);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void SkillBWaitsForLevelThreeAndEveryActionForItsCooldownAndMP()
    {
        UnitPlayer me = Drop(CharacterType.Reiji, level: 1);
        Transform planet = me._MotherPlanet.transform;
        Vector3 facing = Quaternion.Inverse(planet.rotation) * me.transform.forward;
        Play.Do("wait 2");                         // standing, it turns with its planet only
        Assert.True(Vector3.Dot(facing, Quaternion.Inverse(planet.rotation) * me.transform.forward) > 0.999f);
        int mp = me._CurrMP;
        Play.Do("tap BTN3");                       // skill B at level 1: nothing
        Assert.Equal(mp, me._CurrMP);
        Assert.Equal(me._ATKCoolTime, me._CurrCoolTime);

        Play.Do("tap BTN2");                       // haste
        Assert.Equal(mp - 10, me._CurrMP);
        me.Action4();                              // a lunge inside the cooldown: nothing
        Play.Do("wait 0.1");
        Assert.Equal(mp - 10, me._CurrMP);
        Assert.True(me._RigidBody.velocity.magnitude < 1f);

        while (me._CurrMP >= 10) Press(me, "BTN2");
        Ready(me, "BTN2");
        mp = me._CurrMP;
        Play.Do("tap BTN2");                       // out of MP: nothing
        Assert.True(me._CurrMP >= mp && me._CurrCoolTime > 0.5f);
        Play.Do("tap BTN5");                       // the jump is free
        Play.Do("wait 0.2");
        Assert.True((me.transform.position - planet.position).magnitude > 10.5f);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void HasteStacksSevenSecondsACastAndDoublesTheSpeed()
    {
        UnitPlayer me = Drop(CharacterType.Reiji);
        Vector3 at = me.transform.position;
        Play.Do("stick 0 1", "wait 0.5", "stick off");
        float walked = (me.transform.position - at).magnitude;

        Press(me, "BTN2");
        float start = Time.time;
        Press(me, "BTN2");                         // before the first second is over
        Assert.Matches(@"Reiji\.Float\(Clone\): 가속 \(14초\)", Play.Do("screen"));
        at = me.transform.position;
        Play.Do("stick 0 1", "wait 0.5", "stick off");
        Assert.InRange((me.transform.position - at).magnitude, walked * 1.8f, walked * 2.2f);

        Play.Do("wait " + (13.5f - (Time.time - start)));
        Assert.True(me._UnitMagicPool._MagicHasteOn);
        Play.Do("wait 1");
        Assert.False(me._UnitMagicPool._MagicHasteOn);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void HealAddsItsAmountUpToMaxHP()
    {
        UnitPlayer me = Drop(CharacterType.Sensei, level: 1, conGems: 0);
        UnitPlayer zombie = Summon(me, TeamType.Zombie, 3f);
        while (me._MaxHP - me._CurrHP < 40) Play.Do("wait 0.1");
        zombie.gameObject.SetActive(false);        // it leaves; an infected hero gets no HP back by itself
        int heal = 10 + 3 * me._INT, hp = me._CurrHP;
        Press(me, "BTN2");
        Play.Do("wait 0.6");
        Assert.Equal(hp + heal, me._CurrHP);
        Assert.Matches(@"Sensei\.Float\(Clone\): \+ " + heal, Play.Do("screen"));
        Press(me, "BTN2");
        Play.Do("wait 0.6");
        Assert.Equal(me._MaxHP, me._CurrHP);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void AiPlayersAndZombiesOnThePlayersPlanetFightByTheEnemyRules()
    {
        UnitPlayer me = Drop(CharacterType.Ken, level: 1, quiet: false);
        var gm = me._GameManager;
        bool zombieHunts = false, heroHunts = false, zombieHurt = false;
        var mp = new Dictionary<UnitPlayer, (int max, int mp)>();   // a zombie never spends MP
        for (int i = 0; i < 50; i++)
        {
            Play.Do("wait 0.5");                   // the player stands still
            foreach (UnitPlayer unit in gm._CurrPlayerList.Where(u => u != me && !u._IsDeath))
            {
                bool zombie = unit._CurrTeamType == TeamType.Zombie || unit._IsBoss;
                Assert.True(!zombie || !mp.TryGetValue(unit, out var was) || was.max != unit._MaxMP || unit._CurrMP >= was.mp, "a zombie fights with its hands only");
                mp[unit] = (unit._MaxMP, unit._CurrMP);
                Assert.True(zombie || unit._TargetEnemyPlayer != me, "an AI hero leaves the player alone in Stage");
                UnitPlayer target = unit._TargetEnemyPlayer;
                Assert.True(target == null || zombie != (target._CurrTeamType == TeamType.Zombie || target._IsBoss), "humans against zombies");
                zombieHunts |= zombie && target == me;
                heroHunts |= !zombie && target != null;
                zombieHurt |= zombie && unit._CurrHP < unit._MaxHP;
            }
        }
        Assert.True(zombieHunts && heroHunts);
        Assert.True(me._CurrHP < me._MaxHP && me._Infected);
        Assert.True(zombieHurt, "AI heroes hurt zombies");
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void AnAiHeroInBattleRoyaleTurnsToThePlayerAndAttacks()
    {
        UnitPlayer me = Drop(CharacterType.Ken, level: 1, drop: "DropBattleRoyale");
        UnitPlayer ai = Summon(me, TeamType.Player, 6f, sideways: true);
        bool skill = false;
        for (int i = 0; i < 40 && me._CurrHP == me._MaxHP; i++)
        {
            Play.Do("wait 0.25");
            skill |= ai._CurrMP < ai._MaxMP;
        }
        Assert.Same(me, ai._TargetEnemyPlayer);
        Assert.True((ai.transform.position - me.transform.position).magnitude < 2.5f);
        Assert.True(me._CurrHP < me._MaxHP);
        for (int i = 0; i < 40 && !skill; i++, Play.Do("wait 0.25"))
            skill = ai._CurrMP < ai._MaxMP;
        Assert.True(skill, "sometimes skill A");
        Assert.Equal(0, EngineLoop.ErrorCount);
    }
}
