/*
 * Drives scene 1 through the Play helper. Play.Title or Play.Game1 starts a run, Play.Do feeds
 * stick, tap, wait and screen commands and returns what they print, and Play.Text reads a named UI
 * text. The static helpers measure heroes in the planet's own frame, so walked distances and
 * headings can be compared across frames even though the planet keeps turning. Every test ends by
 * asserting that EngineLoop.ErrorCount is still zero.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Scene 1 as a person plays it: the drop from the title, the start, stick and buttons, the status
/// window, floating texts and labels, camera modes, light and balancer, and the rules these rest on.
/// </summary>
public class GameSceneTests
{
    // Height of a unit above its planet's centre; planets have a world radius of 10.
    static float Height(UnitPlayer unit) => (unit.transform.position - unit._MotherPlanet.transform.position).magnitude;

    // Planet-local position (the planet turns its children all the time).
    static Vector3 OnPlanet(UnitPlayer unit) => unit._MotherPlanet.transform.InverseTransformPoint(unit.transform.position);

    /// <summary>
    /// Undoing the planet's rotation on the world forward vector gives a heading that ignores the
    /// planet's spin.
    /// </summary>
    static Vector3 Heading(UnitPlayer unit) => Quaternion.Inverse(unit._MotherPlanet.transform.rotation) * unit.transform.forward;

    /// <summary>
    /// The factor of 10 scales planet-local distance up to world distance, so the result can be
    /// compared with _BasicSPD directly.
    /// </summary>
    static float Walked(UnitPlayer unit, Vector3 before) => (OnPlanet(unit) - before).magnitude * 10f;

    /// <summary>
    /// This reads the first Image under the button; the cooldown test expects 0.3 while dimmed and
    /// 1 afterwards.
    /// </summary>
    static float Alpha(AnimatedButton button) => button.GetComponentInChildren<Image>().color.a;

    /// <summary>
    /// The animator integer reads 0 while waiting and 1 while moving, as the stick test checks.
    /// </summary>
    static int Anim(UnitPlayer unit) => unit._Animator.GetInteger("animation");

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", was " + actual);

    /// <summary>
    /// Each title drop button picks a game mode and the planet the player lands on.
    /// </summary>
    [Theory]
    [InlineData("Drop", GameMode.Stage, "Mars")]
    [InlineData("DropBattleRoyale", GameMode.BattleRoyale, "Earth")]
    [InlineData("DropTeamDeathMatch", GameMode.TeamDeathMatch, "Earth")]
    public void DropFromTheTitleLoadsTheGameInThatModeOnItsPlanet(string drop, GameMode mode, string planet)
    {
        var gm = Play.Game1(CharacterType.Ken, drop);

        // Scene index 1 is the game scene and index 0 is the title.
        Assert.Equal(1, EngineLoop.ActiveSceneIndex);
        Assert.Equal(mode, DataManager.Instance._CurrGameMode);
        Assert.Equal(1, DataManager.Instance._PlayCount);
        Assert.Equal(planet, gm._MainPlayer._MotherPlanet.name);
        // The ThePlayer object is reparented under the planet the hero lands on.
        Assert.Same(gm._MainPlayer._MotherPlanet.transform, Play.One<ThePlayer>().transform.parent);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void RandomHeroIsDrawnAndTheGameLoadsAfterTheAd()
    {
        Play.Title(3);
        var dm = DataManager.Instance;
        dm._CurrCharacterInfo = dm._CharacterInfoList[13];

        // The Random pick is resolved when Drop is tapped, and the tap's output reports it.
        Assert.Contains("random!", Play.Do("tap Drop"));
        Assert.Equal(0, EngineLoop.ActiveSceneIndex);   // the ad plays first
        // Two seconds lets the ad finish so that scene 1 loads.
        Play.Do("wait 2");

        var hero = Play.One<GameManager>()._MainPlayer;
        Assert.Equal(1, EngineLoop.ActiveSceneIndex);
        Assert.NotEqual(CharacterType.Random, dm._CurrCharacterInfo._CharacterType);
        // After loading, the current info is the list's entry for the hero that actually dropped.
        Assert.Same(dm._CharacterInfoList.Find(c => c._CharacterType == hero._CharacterType), dm._CurrCharacterInfo);
        Assert.True(hero.gameObject.activeInHierarchy);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Theory]
    [MemberData(nameof(HeroTests.Heroes), MemberType = typeof(HeroTests))]
    public void ChosenHeroIsActiveSeatedOnItsPlanetWithTheCameraAttached(CharacterType type)
    {
        var gm = Play.Game1(type);
        var hero = gm._MainPlayer;

        Assert.Equal(type, hero._CharacterType);
        Assert.True(hero._IsPlayer);
        Assert.Same(hero, gm._TheController._MainPlayer);
        Assert.Equal(new[] { type.ToString() }, Play.One<ThePlayer>().GetComponentsInChildren<UnitPlayer>().Select(u => u.name));
        Assert.Contains(hero, gm._CurrPlayerList);
        // A freshly dropped hero starts at full HP.
        Assert.Equal(hero._MaxHP, hero._CurrHP);

        Assert.False(hero._IsFirstLanding);
        // The hero stands on the surface, within 0.05 of the radius of 10.
        Assert.InRange(Height(hero), 9.95f, 10.05f);
        // The hero's up vector stays within about 2.6 degrees of the outward radial.
        Assert.True(Vector3.Dot(hero.transform.up, (hero.transform.position - hero._MotherPlanet.transform.position).normalized) > 0.999f);

        Assert.Same(hero.transform, gm._MainCamera.transform.parent);
        // This is camera mode 0's pose, the same one the camera test expects for Cam0.
        Near(new Vector3(0f, 2.2f, -2.66f), gm._MainCamera.transform.localPosition);
        Assert.Equal("1", Play.Text("PlayerLv"));
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void StickWalksTheHeroOverThePlanetAndStickOffWaits()
    {
        var hero = Play.Game1(CharacterType.Ken)._MainPlayer;
        Vector3 start = OnPlanet(hero);

        // Holding the stick forward for one second should cover about _BasicSPD, give or take 0.5.
        Play.Do("stick 0 1", "wait 1");                    // y walks at _BasicSPD
        Assert.Equal(UnitPlayer.ActionState.MOVING, hero._CurrActionState);
        Assert.Equal(1, Anim(hero));
        Assert.InRange(Walked(hero, start), hero._BasicSPD - 0.5f, hero._BasicSPD + 0.5f);
        Assert.InRange(Height(hero), 9.95f, 10.05f);

        Vector3 heading = Heading(hero);
        start = OnPlanet(hero);
        // Full x for 0.5 s at 180 degrees per second turns the hero about 90 degrees, checked as
        // 85 to 95, with almost no walking.
        Play.Do("stick 1 0", "wait 0.5");                  // x turns at 180 deg/s
        Assert.InRange(Mathf.Acos(Vector3.Dot(heading, Heading(hero))) * Mathf.Rad2Deg, 85f, 95f);
        Assert.True(Walked(hero, start) < 0.1f);

        // A tenth of a second after the stick is released the hero has stopped, and from then on
        // it must stay put.
        Play.Do("stick off", "wait 0.1");
        Vector3 stopped = OnPlanet(hero);
        Play.Do("wait 1");
        Assert.Equal(UnitPlayer.ActionState.WAITING, hero._CurrActionState);
        Assert.Equal(0, Anim(hero));
        Assert.True(Walked(hero, stopped) < 0.1f);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void ButtonsOneToFiveRunActionsOneToFiveAndTheHudFollows()
    {
        var gm = Play.Game1(CharacterType.Reiji);
        var hero = gm._MainPlayer;
        hero._CurrLevel = 3;   // skill B opens at level 3
        // Alone on the planet: zombies go for the nearest human and would jostle the landing.
        gm._WholePlanetList.ForEach(p => p._NormalCapacityCountPlayer = p._NormalCapacityCountZombie = 0);
        // The other players are switched off so that nothing else reaches the hero.
        gm._CurrPlayerList.Where(u => u != hero).ToList().ForEach(u => u.gameObject.SetActive(false));
        var tc = gm._TheController;

        Play.Do("tap BTN1", "wait 0.1");
        Assert.True(hero._MeeleeWeapon._CanDamage);        // Action1: the swing window
        Assert.True(hero._MeeleeWeapon._SwingEffect.isPlaying);
        // The melee swing costs no MP.
        Assert.Equal(hero._MaxMP, hero._CurrMP);

        // Waiting 1.2 s outlasts the action cooldown, which is at most 1.2 s by the cooldown
        // formula, so BTN2 is accepted.
        Play.Do("wait 1.2", "tap BTN2");
        Assert.True(hero._UnitMagicPool._MagicHasteOn);    // Action2: Reiji's haste

        Play.Do("wait 1.2");
        int mp = hero._CurrMP;
        Play.Do("tap BTN3");
        // The range allows one point of MP regeneration between the read and the tap.
        Assert.InRange(mp - hero._CurrMP, 19, 20);         // Action3: whirl, 20 MP
        // The MP bar's x scale equals the current fraction of MP.
        Assert.Equal(hero._CurrMP / (float)hero._MaxMP, tc._MPBar.transform.localScale.x, 3);

        Play.Do("wait 2");
        mp = hero._CurrMP;
        Play.Do("tap BTN4", "wait 0.05");
        Assert.InRange(mp - hero._CurrMP, 9, 10);          // Action4: lunge, 10 MP
        // Right after the lunge the hero moves forward faster than 2.
        Assert.True(Vector3.Dot(hero._RigidBody.velocity, hero.transform.forward) > 2f);

        Play.Do("wait 1.2", "tap BTN5", "wait 0.05");     // Action5: jump
        Assert.True(Vector3.Dot(hero._RigidBody.velocity, hero.transform.up) > 5f);
        Play.Do("wait 0.25");
        // A quarter second into the jump the hero is more than 1 above the surface.
        Assert.True(Height(hero) > 11f);
        Play.Do("wait 1.5");                               // gravity brings it back down
        Assert.InRange(Height(hero), 9.95f, 10.05f);
        Assert.True(hero._RigidBody.velocity.magnitude < 1f);

        // Half HP should show on screen as HPBar at 50%.
        hero._CurrHP = hero._MaxHP / 2;
        Play.Do("wait 0.1");
        Assert.Contains("\nHPBar: 50%", Play.Do("screen"));
        // PlayerLv follows _CurrLevel, which was set to 3 above.
        Assert.Equal("3", Play.Text("PlayerLv"));
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    /// <summary>TheController: the cooldown dims and locks all five buttons; when it is over all
    /// five brighten but BTN3 unlocks only from level 3.</summary>
    [Theory]
    [InlineData(1, false)]
    [InlineData(3, true)]
    public void CooldownDimsTheButtonsAndBtn3UnlocksOnlyFromLevel3(int level, bool btn3)
    {
        var gm = Play.Game1(CharacterType.Ken);
        gm._MainPlayer._CurrLevel = level;
        var tc = gm._TheController;
        var buttons = new[] { tc._BTN1, tc._BTN2, tc._BTN3, tc._BTN4, tc._BTN5 };

        // Any action starts the shared cooldown, which disables all five buttons and dims them to
        // 0.3.
        Play.Do("tap BTN1");
        Assert.All(buttons, b => Assert.False(b.enabled));
        Assert.All(buttons, b => Assert.Equal(0.3f, Alpha(b), 3));
        // Tapping a disabled button prints a refusal instead of running the action.
        Assert.Contains("BTN2 can't be pressed now", Play.Do("tap BTN2"));

        Play.Do("wait 1.2");
        Assert.All(buttons, b => Assert.Equal(1f, Alpha(b), 3));
        Assert.True(tc._BTN1.enabled && tc._BTN2.enabled && tc._BTN4.enabled && tc._BTN5.enabled);
        // After the cooldown, BTN3 is enabled at level 3 and stays disabled at level 1.
        Assert.Equal(btn3, tc._BTN3.enabled);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void StatusWindowPausesSlowsTimeAndShowsLiveStats()
    {
        var gm = Play.Game1(CharacterType.Ken);
        var hero = gm._MainPlayer;
        // The hero is walking when the status window opens, so the pause has something to stop.
        Play.Do("stick 0 1", "tap Status");
        Vector3 paused = OnPlanet(hero);
        // MP is set 20 below max so that any refill during the pause would be visible.
        int mp = hero._CurrMP = hero._MaxMP - 20;

        Assert.True(gm._IsGlobalPause);
        Assert.Equal(0.1f, Time.timeScale);
        string screen = Play.Do("wait 2", "screen");
        // Ken at level 1 with no gems has 100 + 10*5 = 150 HP, by the formula in the second-stats
        // test.
        Assert.Contains("StatusHP: 150/ 150", screen);
        Assert.Contains("StatusLv: Lv. 1", screen);
        Assert.DoesNotContain("GemPrice", screen);          // no gem upgrades in the game
        // Two seconds at a time scale of 0.1 must move the hero almost nowhere, because the pause
        // stops walking.
        Assert.True(Walked(hero, paused) < 0.05f);          // no walking while paused
        Assert.Equal(mp, hero._CurrMP);                     // nor refilling

        // Changing HP while the window is open must show up within 0.1 s.
        hero._CurrHP = 99;
        Play.Do("wait 0.1");
        Assert.Equal("99/ 150", Play.Text("StatusHP"));     // live

        Play.Do("tap CloseStatus", "wait 1");
        Assert.False(gm._IsGlobalPause);
        Assert.Equal(1f, Time.timeScale);
        // Once the window closes, the still-held stick walks the hero more than 2 in one second.
        Assert.True(Walked(hero, paused) > 2f);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Theory]
    [InlineData("Drop")]
    [InlineData("DropTeamDeathMatch")]
    [InlineData("DropBattleRoyale")]
    public void FloatingTextRisesAndFadesAndLabelsAreColouredByMode(string drop)
    {
        var gm = Play.Game1(CharacterType.Reiji, drop);
        // Three seconds gives the first drops time to land.
        Play.Do("wait 3");
        // No more drops for a moment, so every label has had its first colouring (0.02 s after a drop).
        gm._WholePlanetList.ForEach(p => p._NormalCapacityCountPlayer = p._NormalCapacityCountZombie = 0);
        Play.Do("wait 0.1");
        bool stage = drop == "Drop";
        bool teams = drop == "DropTeamDeathMatch";

        // Zombies are red in every mode; in Stage the other humans are green, in team deathmatch
        // the player's side is.
        var labels = Object.FindObjectsOfType<UIUnitPlayerInfo>().Where(l => l._UnitPlayer != gm._MainPlayer).ToList();
        // At least one zombie label must be present for the colour checks to cover that case.
        Assert.Contains(labels, l => l._UnitPlayer._CurrTeamType == TeamType.Zombie);
        foreach (var label in labels)
        {
            var unit = label._UnitPlayer;
            // Only Player-team units are green: all of them in Stage, only the player's own side
            // in team deathmatch, and none in battle royale.
            bool green = unit._CurrTeamType == TeamType.Player && (stage || (teams && !unit._IsEnemyTeam));
            Color expected = green ? Color.green : Color.red;
            Assert.Equal(expected, label._NameText.color);
            Assert.Equal(expected, label._HPBar.GetComponent<Image>().color);
            // A label reads "Lv.", the level, a space and then the unit's name.
            Assert.Equal("Lv." + label._UnitPlayer._CurrLevel + " " + label._UnitPlayer._Name, label._NameText.text);
        }
        // The main player's own HP bar above its head is hidden.
        Assert.False(gm._MainPlayer.GetComponentInChildren<UIUnitPlayerInfo>()._HPBarTotal.activeSelf);
        if (stage)
        {
            // Hurting a fellow human turns the attacker's label magenta.
            var human = labels.First(l => l._UnitPlayer._CurrTeamType == TeamType.Player)._UnitPlayer;
            human._DEX = 0;
            gm._MainPlayer.DealTargetByMelee(human);
            // Magenta marks the attacker's own label.
            Assert.Equal(new Color(1, 0, 1, 1), gm._MainPlayer.GetComponentInChildren<UIUnitPlayerInfo>()._NameText.color);
        }
        if (teams)
        {
            // With the boss on the enemy side, the arena's next drops bring an ally.
            var earth = gm._MainPlayer._MotherPlanet;
            gm._MainPlayer._MaxHP = gm._MainPlayer._CurrHP = 100000;   // lives through the wait
            // Raising the capacity lets the arena drop players again.
            earth._NormalCapacityCountPlayer = 5;
            earth.SummonBoss();
            foreach (var unit in earth.GetComponentsInChildren<UnitPlayer>().Where(u => !u._IsPlayer && !u._IsBoss && u._CurrTeamType == TeamType.Player))
                unit.GotDMG(null, false, 9999999);
            // Fifteen seconds gives the arena time for its next drops.
            Play.Do("wait 15");
            Assert.Contains(earth.GetComponentsInChildren<UnitPlayer>(), u => !u._IsPlayer && !u._IsDeath && u._CurrTeamType == TeamType.Player && !u._IsEnemyTeam);
        }

        // Tapping BTN2 casts Reiji's haste, and its floating text shows the 7-second duration.
        Assert.Contains("Reiji.Float(Clone): 가속 (7초)", Play.Do("tap BTN2", "wait 0.1", "screen"));
        var text = gm._MainPlayer._UITextRoot.TextBoxes.Single(t => t.gameObject.activeSelf);
        // The haste text is blue.
        Assert.Equal(Color.blue, text.color);
        float y = text.transform.localPosition.y;
        Play.Do("wait 0.5");
        // The text rises over its first half second.
        Assert.True(text.transform.localPosition.y > y);
        Play.Do("wait 1");
        // By 1.5 s the text box has been switched off.
        Assert.False(text.gameObject.activeSelf);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void CamButtonsSetTheFourCameraPoses()
    {
        var gm = Play.Game1(CharacterType.Ken);
        var cam = gm._MainCamera.GetComponent<MainCameraManager>();
        var poses = new[] { new Vector3(0f, 2.2f, -2.66f), new Vector3(0f, 4.3f, -2.4f), new Vector3(0.23f, 1.2f, 1.67f), new Vector3(1.4f, 2.2f, 1.82f) };
        var angles = new[] { new Vector3(18.9f, 0f, 0f), new Vector3(45f, 0f, 0f), new Vector3(10f, -175.7f, 0f), new Vector3(26.3f, -147.5f, 0f) };

        // The loop ends on mode 0 so that returning to the default pose from another mode is
        // checked too.
        foreach (int mode in new[] { 1, 2, 3, 0 })
        {
            Play.Do("tap Cam" + mode);
            Assert.Equal(mode, cam._CurrCamMode);
            Assert.Same(gm._MainPlayer.transform, cam.transform.parent);
            Near(poses[mode], cam.transform.localPosition);
            // Forward vectors are compared instead of Euler angles, so -175.7 and 184.3 count as
            // the same yaw.
            Near(Quaternion.Euler(angles[mode]) * Vector3.forward, cam.transform.localRotation * Vector3.forward);
        }
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    [Fact]
    public void LightFollowsTheHeroAndTheBalancerKeepsItUprightAcrossThePlanet()
    {
        var gm = Play.Game1(CharacterType.Ken);
        var hero = gm._MainPlayer;
        var light = Play.One<UnitLight>().transform;
        Vector3 start = OnPlanet(hero);

        // Three seconds of walking carries the hero more than 10 units round the planet.
        Play.Do("stick 0 1", "wait 3");
        Vector3 radial = (hero.transform.position - hero._MotherPlanet.transform.position).normalized;
        Assert.True(Walked(hero, start) > 10f);            // a good way round the planet
        Assert.True(Vector3.Dot(hero.transform.up, radial) > 0.999f);
        // The light's forward points straight at the hero.
        Assert.True(Vector3.Dot(light.forward, (hero.transform.position - light.position).normalized) > 0.999f);
        Assert.Equal(0, EngineLoop.ErrorCount);
    }

    /// <summary>DecideUnitPlayerSecondStats with X' = X + XGem: the same numbers on the detached
    /// unit the title's status window shows and on the hero that drops.</summary>
    [Fact]
    public void SecondStatsFollowTheFormulasOnTheDetachedTitleUnitAndTheLiveHero()
    {
        Play.Title();
        var dm = DataManager.Instance;
        var ken = dm._CurrCharacterInfo = dm._CharacterInfoList[0];   // STR 4, CON 5, DEX 4, INT 4, WIS 4
        ken._CurrLevel = 4;
        // These gems make the effective stats STR 6, CON 8, DEX 5, INT 7 and WIS 8.
        ken._STRGem = 2; ken._CONGem = 3; ken._DEXGem = 1; ken._INTGem = 3; ken._WISGem = 4;

        // This builds the detached unit that the title's status window shows.
        dm.SetVirtualUnitPlayer();
        Play.Do("tap Drop", "wait 2");
        foreach (var unit in new[] { dm._VirtualUnitPlayer, Play.One<GameManager>()._MainPlayer })
        {
            // Level 4 adds 10 HP per level above 1: 100 + 80 + 30 = 210.
            Assert.Equal(100 + 10 * 8 + 10 * 3, unit._MaxHP);
            // MaxMP is 50 + 5*8 = 90.
            Assert.Equal(50 + 5 * 8, unit._MaxMP);
            // Physical damage is 5 + 2*6 = 17, and magic damage on the next line is 5 + 2*7 = 19.
            Assert.Equal(5 + 2 * 6, unit._BasicPhysicalDMG);
            Assert.Equal(5 + 2 * 7, unit._BasicMagicDMG);
            Assert.Equal(8, unit._BasicMagicResistance);
            // Speed is 4 + 0.05*5 = 4.25, and the attack cooldown on the next line is 1.2 - 0.03*5
            // = 1.05.
            Assert.Equal(4f + 0.05f * 5, unit._BasicSPD, 4);
            Assert.Equal(1.2f - 0.03f * 5, unit._ATKCoolTime, 4);
            Assert.Equal(unit._MaxHP, unit._CurrHP);
        }

        // Effective DEX becomes 44, so 1.2 - 0.03*44 would come out at -0.12. The cooldown is held
        // at its floor of 0.3 instead.
        ken._DEXGem = 40;
        dm.SetVirtualUnitPlayer();
        Assert.Equal(0.3f, dm._VirtualUnitPlayer._BasicCoolTime, 4);   // the cooldown floor
        Assert.Equal(0, EngineLoop.ErrorCount);
    }
}
