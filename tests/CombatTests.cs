/*
 * Exercises combat, levelling and planet flow in a running Stage game. Each test builds a game
 * through Play.Game1, often quietened so planets add no units, and stages units by pulling them
 * out of the sleeping pool. It then drives frames with Play.Do scripts of taps, waits and stick
 * moves, or calls unit methods directly. Results are read back from unit fields,
 * DataManager.Instance and UI texts via Play.Text. Many tests end by checking
 * EngineLoop.ErrorCount, which the Debug stub raises on every logged error or exception, so a
 * passing test has also logged none.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    /// <summary>
    /// The one level-up choice that turns on a passive instead of raising a stat, so the pick
    /// checks handle it on its own.
    /// </summary>
    const TypeLvUpComponent Collector = TypeLvUpComponent.PASSIVE_COLLECTER;

    /// <summary>
    /// The first planet of that type in the game's list, or null if there is none.
    /// </summary>
    static UnitPlanet Planet(GameManager gm, PlanetType type) => gm._WholePlanetList.Find(p => p._PlanetType == type);

    /// <summary>A Stage game whose planets summon nothing more, so only staged units fight.</summary>
    static GameManager Quiet()
    {
        var gm = Play.Game1(CharacterType.Ken);
        foreach (var p in gm._WholePlanetList)
        {
            // Zero capacity on both sides leaves the planets nothing to summon, and the minimum
            // and maximum level are both pinned to 1.
            p._NormalCapacityCountPlayer = p._NormalCapacityCountZombie = 0;
            p._MinLevel = p._MaxLevel = 1;
        }
        return gm;
    }

    /// <summary>The first sleeper whose name starts with `name`, summoned by the player's planet
    /// (the pool holds only it meanwhile), then stood `ahead` in front of the player, facing it or
    /// not.</summary>
    static UnitPlayer Summon(GameManager gm, string name, float ahead, bool facing = true)
    {
        var main = gm._MainPlayer;
        var planet = main._MotherPlanet;
        // Throws if no sleeper matches, since First has no default.
        var unit = gm._SleepingPlayerList.First(u => u.name.StartsWith(name));
        var pool = gm._SleepingPlayerList;
        // A one-unit pool makes the planet's summon take exactly this unit; the real pool is put
        // back below.
        gm._SleepingPlayerList = new List<UnitPlayer> { unit };
        // Turned 180 degrees about y from Ken's rotation, it faces him; with facing false it
        // shares his rotation and shows him its back.
        unit.transform.rotation = main.transform.rotation * Quaternion.Euler(0, facing ? 180 : 0, 0);
        if (name.StartsWith("Boss"))
            planet.SummonBoss();
        else
        {
            // Room of 99 on the zombie side, and on the player side only for a player-team unit,
            // lets the summon go ahead; both counts are zeroed right after, so nothing else is
            // summoned.
            planet._NormalCapacityCountPlayer = unit._CurrTeamType == TeamType.Player ? 99 : 0;
            planet._NormalCapacityCountZombie = 99;
            planet.SummonAIPlayer();
            planet._NormalCapacityCountPlayer = planet._NormalCapacityCountZombie = 0;
        }
        // The summon emptied only the temporary list, so the unit is taken out of the real pool by
        // hand before that pool goes back.
        pool.Remove(unit);
        gm._SleepingPlayerList = pool;
        // Placed after the summon, overriding where the planet put it: `ahead` units along Ken's
        // forward.
        unit.transform.position = main.transform.position + main.transform.forward * ahead;
        return unit;
    }

    /// <summary>
    /// The texts of the unit's active floating text boxes, that is, the damage numbers and notes
    /// such as MISS currently on show.
    /// </summary>
    static string[] Floats(UnitPlayer unit) =>
        unit._UITextRoot.TextBoxes.Where(t => t.gameObject.activeSelf).Select(t => t.text).ToArray();

    /// <summary>
    /// The HP the target lost during the action; 0 when the action changed nothing.
    /// </summary>
    static int Hit(UnitPlayer target, System.Action hit)
    {
        int hp = target._CurrHP;
        hit();
        return hp - target._CurrHP;
    }

    /// <summary>
    /// 9999999 fixed damage outweighs any HP in these tests; the killer (null for none) is the one
    /// who gets the EXP and the score.
    /// </summary>
    static void Kill(UnitPlayer victim, UnitPlayer killer) => victim.GotDMG(killer, false, 9999999);

    /// <summary>
    /// The pick test indexes this array by (int) of a level-up type, so these five must follow that
    /// enum's order.
    /// </summary>
    static int[] Stats(UnitPlayer u) => new[] { u._STR, u._CON, u._DEX, u._INT, u._WIS };

    [Fact]
    public void SwingHurtsAZombieKnocksItDownAndTheKillPaysExpAndScore()
    {
        var gm = Quiet();
        var ken = gm._MainPlayer;
        var zombie = Summon(gm, "Zombie", 1.2f);
        // DEX sets the miss chance, so 0 makes every blow land.
        zombie._DEX = 0;

        Play.Do("tap BTN1", "wait 0.1");
        // Ken's 5 + 2 x STR 4, less the zombie's CON 5 / 2.
        Assert.Equal(zombie._MaxHP - 11, zombie._CurrHP);
        Assert.Contains("11", Floats(zombie));
        // The blow also knocks the zombie down.
        Assert.True(zombie._IsDropStunned);

        // With one HP left, the next blow that lands kills.
        zombie._CurrHP = 1;
        for (int i = 0; i < 30 && !zombie._IsDeath; i++) Play.Do("tap BTN1", "wait 0.1");   // as soon as Ken is up and ready
        Assert.True(zombie._IsDeath);
        // A dead unit takes part in no collisions: all three of its colliders are off.
        Assert.False(zombie._BoxCollider.enabled || zombie._CapsuleCollider.enabled || zombie._CapsuleColliderTrigger.enabled);
        Assert.Equal(30, ken._CurrEXP);   // 20 + 10 x its level 1
        // The score rises along with the EXP.
        Assert.Equal(30, DataManager.Instance._CurrentScore);
        // The kill counts towards the zombie deaths Mars needs before its boss comes, leaving 9.
        Assert.Equal(9, Planet(gm, PlanetType.Mars)._ClearCapacityCountZombie);

        // Two seconds on, the corpse is switched off and back in the sleeping pool for reuse.
        Play.Do("wait 2");
        Assert.False(zombie.gameObject.activeSelf);
        Assert.Contains(zombie, gm._SleepingPlayerList);
        Assert.DoesNotContain(zombie, gm._CurrPlayerList);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void EnemyChecksFollowTheModeTheTeamsChaosAndStealth()
    {
        var gm = Quiet();
        var dm = DataManager.Instance;
        var ken = gm._MainPlayer;
        var friend = Summon(gm, "AI", 3f);
        var foe = Summon(gm, "AI", 4f);
        var zombie = Summon(gm, "Zombie", 5f);
        var boss = Summon(gm, "BossHara", 6f);
        // Friend and foe differ only by this flag.
        friend._IsEnemyTeam = false;
        foe._IsEnemyTeam = true;

        // Stage: zombies and the boss against humans; the player may hurt any human but aims only
        // at enemies; AI humans leave each other alone unless chaotic.
        dm._CurrGameMode = GameMode.Stage;
        Assert.True(ken.IsMyEnemyCheck(zombie) && zombie.IsMyEnemyCheck(ken) && boss.IsMyEnemyCheck(friend));
        Assert.False(boss.IsMyEnemyCheck(zombie) || zombie.IsMyEnemyCheckForFinding(boss));
        Assert.True(ken.IsMyEnemyCheck(friend));
        Assert.False(ken.IsMyEnemyCheckForFinding(friend) || friend.IsMyEnemyCheck(ken) || friend.IsMyEnemyCheck(foe));
        Assert.False(ken.IsMyEnemyCheck(ken) || ken.IsMyEnemyCheckForFinding(ken));
        // At a count of 5, Ken becomes a target for friendly AI humans as well.
        ken._ChaoCount = 5;
        Assert.True(friend.IsMyEnemyCheck(ken) && friend.IsMyEnemyCheckForFinding(ken));
        // Back to 0, so the later modes see a lawful hero.
        ken._ChaoCount = 0;

        // Battle royale: anyone but itself.
        dm._CurrGameMode = GameMode.BattleRoyale;
        Assert.True(friend.IsMyEnemyCheck(foe) && friend.IsMyEnemyCheckForFinding(ken) && zombie.IsMyEnemyCheck(boss));
        Assert.False(foe.IsMyEnemyCheck(foe));

        // Team death match: the other team, and zombies against everyone.
        dm._CurrGameMode = GameMode.TeamDeathMatch;
        Assert.True(ken.IsMyEnemyCheck(foe) && foe.IsMyEnemyCheckForFinding(friend) && zombie.IsMyEnemyCheck(friend));
        Assert.False(ken.IsMyEnemyCheck(friend) || friend.IsMyEnemyCheckForFinding(ken));

        // In sight: the nearest fitting unit in the cone and range (the zombie, though the boss
        // comes later in the list); never a stealthed one.
        dm._CurrGameMode = GameMode.Stage;
        // The second argument is a squared range: 400 reaches 20 units and 25 only 5, so the boss
        // 6 units ahead falls outside the smaller one.
        ken.FindTargetEnemyPlayerInSight(60, 400f);
        Assert.Same(zombie, ken._TargetEnemyPlayer);
        // Stealth hides a unit from the search while it stays an enemy, so the search passes over
        // it to the boss.
        zombie.BeStealth();
        Assert.True(ken.IsMyEnemyCheck(zombie));
        ken.FindTargetEnemyPlayerInSight(60, 400f);
        Assert.Same(boss, ken._TargetEnemyPlayer);
        ken.FindTargetEnemyPlayerInSight(60, 25f);   // 6 units away: out of a range of 5
        Assert.Null(ken._TargetEnemyPlayer);
    }

    [Fact]
    public void DamageIsAttackLessResistanceDoubledFromBehindFivefoldFromStealth()
    {
        var gm = Quiet();
        var ken = gm._MainPlayer;
        var front = Summon(gm, "Zombie", 1.5f);
        // Facing away from Ken, so his blows land from behind.
        var back = Summon(gm, "Zombie", 2.5f, facing: false);
        var human = Summon(gm, "AI", 3f);
        // No misses, and 500 HP outlasts every hit below.
        front._DEX = back._DEX = 0;
        front._CurrHP = 500;

        Assert.Equal(11, Hit(front, () => front.GotDMG(ken, false, 0)));    // 13 - CON 5 / 2
        Assert.Equal(9, Hit(front, () => ken.DealTargetByMagic(front)));     // 5 + 2 x INT 4, less WIS 4
        Assert.Equal(4, Hit(front, () => ken.DealTargetByMagicSecond(front))); // half of it
        Assert.Equal(7, Hit(front, () => front.GotDMG(null, false, 7)));     // fixed
        Assert.Equal(22, Hit(back, () => ken.DealTargetByMelee(back)));      // from behind
        Assert.Contains("22!", Floats(back));
        ken.BeStealth();
        // Stealth multiplies the 11 by five, and the blow uses the stealth up.
        Assert.Equal(55, Hit(front, () => ken.DealTargetByMelee(front)));
        Assert.False(ken._IsStealth);
        // 13 less CON 40 / 2 gives -7, which is raised to the floor of 1.
        front._CON = 40;
        Assert.Equal(1, Hit(front, () => ken.DealTargetByMelee(front)));     // at least 1

        // Nothing for itself, a non-enemy or the dead.
        Assert.Equal(0, Hit(ken, () => ken.DealTargetByMelee(ken)));
        // In Stage an AI human may not hurt a hero whose chaos count is 0.
        Assert.Equal(0, Hit(human, () => human.DealTargetByMelee(ken)));
        Kill(back, null);
        Assert.Equal(0, Hit(back, () => ken.DealTargetByMagic(back)));

        // DEX' % of blows miss, shown as "MISS".
        front._DEX = 30;
        // CON back to 5, so each blow that lands costs 11 again.
        front._CON = 5;
        front._CurrHP = 500;
        int lost = Hit(front, () => { for (int i = 0; i < 20; i++) front.GotDMG(ken, false, 0); });
        int misses = Floats(front).Count(t => t == "MISS");
        // The random count is only bounded away from none and all; the HP lost must match the
        // landed blows exactly, 11 each.
        Assert.InRange(misses, 1, 19);
        Assert.Equal((20 - misses) * 11, lost);
    }

    [Fact]
    public void KnockDownLastsTheAttackersStunCountLessTwiceConSteps()
    {
        var gm = Quiet();
        var ken = gm._MainPlayer;
        var weak = Summon(gm, "Zombie", 1.5f);
        var tough = Summon(gm, "Zombie", 2.5f);
        weak._DEX = tough._DEX = 0;
        tough._CON = 15;
        // Ken's stun count of 30 is reduced by twice each target's CON.
        ken._ATKStunCount = 30;

        ken.DealTargetByMelee(weak);    // 30 - 2 x 5 = 20 steps of 0.02 s
        ken.DealTargetByMelee(tough);   // 30 - 2 x 15 = 0: stays up
        Assert.True(weak._IsDropStunned);
        Assert.False(tough._IsDropStunned);
        // 20 steps of 0.02 s last 0.4 s: the zombie is still down at 0.35 s and up again by 0.45
        // s.
        Play.Do("wait 0.35");
        Assert.True(weak._IsDropStunned);
        Play.Do("wait 0.1");
        Assert.False(weak._IsDropStunned);
    }

    [Fact]
    public void HurtingAFriendlyHumanTurnsTheAttackerChaoticAndAZombiesHitInfects()
    {
        var gm = Quiet();
        var ken = gm._MainPlayer;
        var human = Summon(gm, "AI", 2f);
        var zombie = Summon(gm, "Zombie", 3f);
        // No misses on any side.
        ken._DEX = human._DEX = zombie._DEX = 0;

        // Ken's name label, whose colour shows his chaos state.
        var label = ken.GetComponentInChildren<UIUnitPlayerInfo>()._NameText;
        ken.DealTargetByMelee(human);
        // Hurting a friendly human flags Ken, sets his chaos count to 10 and turns the label
        // magenta.
        Assert.True(ken._OnFriendlyAttack);
        Assert.Equal(10, ken._ChaoCount);
        Assert.Equal(new Color(1, 0, 1, 1), label.color);
        Assert.Same(ken, human._TargetEnemyPlayer);   // the AI turns on whoever hurt it
        human.DealTargetByMelee(ken);                  // a chaotic human is fair game
        ken.DealTargetByMelee(zombie);
        // Hitting a chaotic Ken costs the human nothing, and hitting a zombie costs Ken nothing:
        // the human stays lawful and Ken's count stays at 10.
        Assert.False(human._OnFriendlyAttack);
        Assert.Equal(0, human._ChaoCount);
        Assert.Equal(10, ken._ChaoCount);
        Assert.False(ken._Infected);

        // A zombie's blow infects Ken, shown by a floating note.
        zombie.DealTargetByMelee(ken);
        Assert.True(ken._Infected);
        Assert.Contains("감염!", Floats(ken));

        // Nobody is left to fight during the waits.
        Kill(human, null);
        Kill(zombie, null);
        int hp = ken._CurrHP;
        Play.Do("wait 5.5");
        Assert.False(ken._OnFriendlyAttack);
        // Starting from 10 and falling one point a second, about 5 remain after 5.5 s; the range
        // leaves room for timing.
        Assert.InRange(ken._ChaoCount, 4, 6);   // one point a second
        Assert.Equal(hp, ken._CurrHP);          // no refill while infected
        // With a count c the label is (1, 1 - c/100, 1 - c/100, 1): at 5 it is (1, 0.95, 0.95, 1).
        Assert.Equal(new Color(1, 1 - ken._ChaoCount / 100f, 1 - ken._ChaoCount / 100f, 1), label.color);
        // After 11.5 s in all the count is used up; at zero the label shows green, not the white
        // the formula would give.
        Play.Do("wait 6");
        Assert.Equal(Color.green, label.color);   // the tint follows the count
    }

    [Fact]
    public void LevelsFollowTheExpTableAndEachLevelOfThePlayerWaitsForAPick()
    {
        var gm = Quiet();
        var dm = DataManager.Instance;
        var ken = gm._MainPlayer;
        // Summons a zombie, sets its level and kills it for `killer`, who earns 20 + 10 x that
        // level in EXP.
        void KillAt(int level, UnitPlayer killer)
        {
            var victim = Summon(gm, "Zombie", 3f);
            victim._CurrLevel = level;
            Kill(victim, killer);
        }

        KillAt(3, ken);    // exactly 50: level 2
        Assert.Equal(2, ken._CurrLevel);
        // Level 2 raises max HP to 160.
        Assert.Equal(160, ken._MaxHP);
        // One level gained means one pick waiting.
        Assert.Equal(1, gm._UILevelUpWindow._ResidualLvUpCount);
        KillAt(37, ken);   // 440: past 130 and 256, short of 447
        Assert.Equal(447, dm._ExpTable[4]);
        Assert.Equal(4, ken._CurrLevel);
        // 390 more EXP brings the total to 440; each of the two levels gained adds a pick, for
        // three in all.
        Assert.Equal(3, gm._UILevelUpWindow._ResidualLvUpCount);
        // The score equals the EXP Ken earned: 50 + 390.
        Assert.Equal(440, dm._CurrentScore);

        // An AI killer levels up with no window and no score.
        var human = Summon(gm, "AI", 2f);
        KillAt(37, human);
        // The same 390 EXP takes the AI to level 4 too, yet no pick and no score are added.
        Assert.Equal(4, human._CurrLevel);
        Assert.Equal(3, gm._UILevelUpWindow._ResidualLvUpCount);
        Assert.Equal(440, dm._CurrentScore);
    }

    [Fact]
    public void LevelUpWindowOffersThreeChoicesAndKeepsTimeSlowUntilEveryPick()
    {
        var gm = Quiet();
        var ken = gm._MainPlayer;
        var window = gm._UILevelUpWindow;
        var zombie = Summon(gm, "Zombie", 1.2f);
        zombie._CurrLevel = 12;   // 140 EXP: levels 2 and 3
        zombie._CurrHP = 1;
        zombie._DEX = 0;

        // The kill's 140 EXP raises two levels, so two picks follow.
        Play.Do("tap BTN1", "wait 0.1");
        Assert.Equal(3, ken._CurrLevel);
        for (int pick = 0; pick < 2; pick++)
        {
            Assert.True(window.gameObject.activeSelf);
            // While a pick waits, time runs at a tenth of its speed and the game is flagged as
            // paused.
            Assert.Equal(0.1f, Time.timeScale);
            Assert.True(gm._IsGlobalPause);
            // Three different choices are offered each time.
            Assert.Equal(3, new[] { Play.Text("LvUp1Name"), Play.Text("LvUp2Name"), Play.Text("LvUp3Name") }.Distinct().Count());
            var type = window._LvComp1._TypeLvUpComponent;
            int[] before = Stats(ken);
            // Pick1 takes the first choice, which is why its type is read beforehand.
            Play.Do("tap Pick1");
            if (type == Collector)
                Assert.True(ken.CheckTheSpecificPassive(Collector));
            else
                Assert.Equal(before[(int)type] + 1, Stats(ken)[(int)type]);
            // For a stat pick the total rises by exactly one, so no other stat changes; the
            // collector pick leaves the stats alone.
            Assert.Equal(before.Sum() + (type == Collector ? 0 : 1), Stats(ken).Sum());
        }
        // After the last pick the window closes and time runs normally again.
        Assert.False(window.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(gm._IsGlobalPause);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void PassiveIsTurnedOnOnlyInTheHerosOwnList()
    {
        var gm = Quiet();
        var ken = gm._MainPlayer;
        // A chance of 1 for the collector and 0 for the rest makes it the only offer.
        foreach (var choice in gm._UnitLvUpComponentList) choice._Poss = choice._TypeLvUpComponent == Collector ? 1 : 0;
        var own = ken._CurrPassiveList;
        // Ken's own list is set aside here and restored later.
        ken._CurrPassiveList = new List<UnitPassive>();   // a hero without the passive

        var victim = Summon(gm, "Zombie", 3f);
        victim._CurrLevel = 3;
        Kill(victim, ken);   // 50 EXP: level 2
        Assert.Equal("수집가", Play.Text("LvUp1Name"));
        Play.Do("tap Pick1");
        // Picking the collector turns on nothing in an empty list, and the passive info stays
        // blank.
        Assert.False(ken.CheckTheSpecificPassive(Collector));
        Assert.Equal("", Play.Text("PassiveInfo"));

        ken._CurrPassiveList = own;
        victim = Summon(gm, "Zombie", 3f);
        victim._CurrLevel = 8;
        Kill(victim, ken);   // 150: level 3
        Play.Do("tap Pick1");
        // Now the first entry in Ken's list, the collector, is switched on and listed with a
        // trailing space.
        Assert.True(own[0]._IsOn);
        Assert.Equal("수집가 ", Play.Text("PassiveInfo"));
        // The unit's own copy: the hero's list changes only when progress is written back.
        Assert.False(DataManager.Instance._CurrCharacterInfo._CurrPassiveList[0]._IsOn);
    }

    [Fact]
    public void PlanetsSummonTenZombieDeathsBringTheBossItsDeathOpensTheGateToEarth()
    {
        // Not quietened: the planets summon on their own here.
        var gm = Play.Game1(CharacterType.Ken);
        var ken = gm._MainPlayer;
        var mars = Planet(gm, PlanetType.Mars);
        var earth = Planet(gm, PlanetType.Earth);
        UnitPlayer[] On(UnitPlanet p, TeamType team) =>
            p.GetComponentsInChildren<UnitPlayer>().Where(u => u._CurrTeamType == team && !u._IsDeath && !u._IsPlayer).ToArray();

        // After 10 s Mars holds its 5 zombies and one AI human beside Ken, and Earth has no one
        // yet.
        Play.Do("wait 10");
        Assert.Equal(5, On(mars, TeamType.Zombie).Length);
        Assert.Single(On(mars, TeamType.Player));   // the main player fills the other place
        Assert.Empty(earth.GetComponentsInChildren<UnitPlayer>());

        // Mars's zombies are cleared every second, at most 30 times, until the deaths summon the
        // boss.
        for (int i = 0; i < 30 && !mars._IsBossSummoned; i++)
        {
            foreach (var zombie in On(mars, TeamType.Zombie)) Kill(zombie, null);
            Play.Do("wait 1");
        }
        var boss = gm._CurrPlayerList.Single(u => u._IsBoss);
        Assert.Equal(CharacterType.Hara, boss._CharacterType);
        Assert.Same(mars, boss._MotherPlanet);
        Assert.Equal("보스 데몬 하라(이)가 나타났습니다!", Play.Text("WarningMSG"));

        Kill(boss, null);
        // The boss's death opens Mars's gate to Earth.
        Assert.True(mars._NextGate.gameObject.activeSelf);
        Assert.Equal("지구(으)로 향하는 게이트가 열렸습니다.", Play.Text("WarningMSG"));

        // Stepping into the gate moves Ken to Earth within a second and re-parents him under
        // Earth's transform.
        ken.transform.position = mars._NextGate.transform.position;
        Play.Do("wait 1");
        Assert.Same(earth, ken._MotherPlanet);
        Assert.Same(earth.transform, ken.transform.parent);
        // Nine seconds later the gate has closed, nobody on Mars is alive, Ken stands about 10
        // units from Earth's centre and Earth has summoned zombies.
        Play.Do("wait 9");
        Assert.False(mars._NextGate.gameObject.activeSelf);
        Assert.DoesNotContain(mars.GetComponentsInChildren<UnitPlayer>(), u => !u._IsDeath);
        Assert.InRange((ken.transform.position - earth.transform.position).magnitude, 9.5f, 10.5f);
        Assert.NotEmpty(On(earth, TeamType.Zombie));
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void AUnitKilledInsideTheOpenGateKeepsItsPlanetAndOneThatLeavesItChangesPlanet()
    {
        var gm = Quiet();
        var mars = Planet(gm, PlanetType.Mars);
        var earth = Planet(gm, PlanetType.Earth);
        // Opens the gate as the boss's death would, with no boss involved.
        mars.RecieveMSGfromBossDeath();
        var gate = mars._NextGate.transform.position;
        var dying = Summon(gm, "Zombie", 5f);
        var walker = Summon(gm, "Zombie", 5f);
        dying.transform.position = walker.transform.position = gate;
        // Two frames with both units inside the open gate before one of them dies.
        EngineLoop.Step();
        EngineLoop.Step();

        Kill(dying, null);
        // Three seconds on, the corpse still belongs to Mars while the living zombie has crossed
        // to Earth.
        Play.Do("wait 3");
        Assert.Same(mars, dying._MotherPlanet);
        Assert.Same(earth, walker._MotherPlanet);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void GemsDropFallToThePlanetAndAreCollectedTwiceOverWithTheCollector()
    {
        var gm = Quiet();
        var dm = DataManager.Instance;
        var ken = gm._MainPlayer;
        var mars = Planet(gm, PlanetType.Mars);
        // The sum of the five currencies a gem can add to.
        int Purse() => dm._UserHeart + dm._UserTear + dm._UserPyramid + dm._UserStar + dm._UserDiamond;
        ken._RigidBody.velocity = Vector3.zero;   // the slide the drop left (the planet turned under the fall)

        UnitGem collected = null;
        foreach (int times in new[] { 1, 2 })
        {
            // The collector, first in Ken's passive list, is off on the first pass and on for the
            // second.
            ken._CurrPassiveList[0]._IsOn = times == 2;
            // The second time the pool holds only the gem collected the first time, so it is reused.
            var spares = gm._SleepingGemObjectRoot.GetComponentsInChildren<UnitGem>(true).Where(g => collected != null && g != collected).ToList();
            spares.ForEach(g => g.transform.SetParent(null));
            // The killed zombie drops a gem, which can only come from what is left in the pool.
            Kill(Summon(gm, "Zombie", 3f), null);
            // The spare gems go back to the pool afterwards.
            spares.ForEach(g => g.transform.SetParent(gm._SleepingGemObjectRoot.transform));
            var gem = Assert.Single(mars.GetComponentsInChildren<UnitGem>());
            Assert.True(collected == null || gem == collected);
            collected = gem;
            Play.Do("wait 1");
            // Within a second the gem falls to the planet, 10 to 10.5 units from its centre.
            Assert.InRange((gem.transform.position - mars.transform.position).magnitude, 10f, 10.5f);
            int purse = Purse();
            // Pushing the stick forward for 1.2 s walks Ken onto the gem.
            Play.Do("stick 0 1", "wait 1.2", "stick off");
            Assert.False(gem.gameObject.activeSelf);
            // The purse grows by the gem's count once, or twice with the collector.
            Assert.Equal(purse + times * gem._GemCount, Purse());
        }
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void GameOverShowsTipAndScoreResurrectsTwiceThenRetryResetsTheHeroOrGoesToTitle()
    {
        var gm = Quiet();
        var dm = DataManager.Instance;
        var ken = gm._MainPlayer;
        var zombie = Summon(gm, "Zombie", 1.2f);
        zombie._CurrHP = 1;
        zombie._DEX = 0;
        Play.Do("tap BTN1", "wait 0.1", "tap Status", "tap CloseStatus");   // 30 EXP, written to the hero
        Assert.Equal(30, dm._CurrCharacterInfo._CurrEXP);

        for (int left = 2; left >= 0; left--)
        {
            // Each pass kills Ken; the first two passes resurrect him and the third leaves him
            // dead.
            Kill(ken, null);
            Play.Do("wait 0.1");
            Assert.Contains(Play.Text("GameOverTip"), gm._UIGameOverWindow._TipList);
            // The score shows with three leading zeros: 30 as 00030, and 250 as 000250 in the boss
            // test.
            Assert.Equal("00030", Play.Text("GameOverScore"));
            if (left == 0) break;
            // The text counts the resurrections still left out of 2.
            Assert.Equal("부활 가능(" + left + "/2)", Play.Text("ResurrectDes"));
            Play.Do("tap Resurrect");
            Assert.False(ken._IsDeath || gm._UIGameOverWindow.gameObject.activeSelf);
            Assert.Equal(ken._MaxHP, ken._CurrHP);
            // One life icon goes with each resurrection.
            Assert.Equal(left - 1, gm._LifeObjs.Count(o => o.activeSelf));
        }
        Assert.Equal("우주의 먼지가 되다", Play.Text("GameOverHeader"));
        Assert.True(gm._UIGameOverWindow._ResurrectBTNCover.activeSelf);
        // The cover blocks the button, and the log from Play.Do reports the refused tap.
        Assert.Contains("Resurrect can't be pressed now", Play.Do("tap Resurrect"));

        // Retry reloads scene 1 with a new GameManager, so the old one is not read again.
        Play.Do("tap Retry", "wait 1");
        var again = Play.One<GameManager>();
        Assert.Equal(1, EngineLoop.ActiveSceneIndex);
        // The hero's saved EXP and the new main player's EXP are both back at 0, with 2
        // resurrections available again.
        Assert.Equal((0, 0, 2), (dm._CurrCharacterInfo._CurrEXP, again._MainPlayer._CurrEXP, again._residualResurrectionCount));
        Assert.False(again._MainPlayer._IsDeath);

        Kill(again._MainPlayer, null);
        // Title goes back to scene 0.
        Play.Do("wait 0.1", "tap Title", "wait 1");
        Assert.Equal(0, EngineLoop.ActiveSceneIndex);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void BossKillUnlocksTheAchievementAndTheGameOverScoreIsRankedAndShown()
    {
        var gm = Quiet();
        var ken = gm._MainPlayer;
        // The boss is placed just ahead of Ken with 1 HP and no misses, so one tap kills it.
        var boss = Summon(gm, "BossHara", 1.2f);
        boss._CurrHP = 1;
        boss._DEX = 0;

        string log = Play.Do("tap BTN1", "wait 0.1");
        Assert.True(boss._IsDeath);
        // The kill reports full progress on the boss achievement, both in the log and to
        // PlayGamesPlatform.
        Assert.Contains("Achievement YOUR_BOSS_KILL_ACHIEVEMENT_ID: 100%", log);
        Assert.Equal(100.0, GooglePlayGames.PlayGamesPlatform.Instance.AchievementProgress["YOUR_BOSS_KILL_ACHIEVEMENT_ID"]);
        Play.Do("tap Pick1", "tap Pick1");   // (20 + 10 x its level 3) x 5 = 250 EXP: level 3

        Kill(ken, null);
        Play.Do("wait 0.1");
        // The score shows at once, without a rank.
        Assert.Equal("000250", Play.Text("GameOverScore"));
        Play.Do("wait 1");
        // A second later the rank from the leaderboard is appended; the local platform holds only
        // Ken's 250, so he is first.
        Assert.Equal("000250       1위", Play.Text("GameOverScore"));
        // Opening the board logs its scores, ranked from 1.
        log = Play.Do("tap RankBoard");
        Assert.Contains("Leaderboard YOUR_TOP_SCORE_LEADERBOARD_ID:", log);
        Assert.Contains("1. local 250", log);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }
}
