// Scene 1, the game: everything under the GameManager root (the scripts find it with
// GetComponentInParent), with blank placeholder art and audio.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game.Boot registers Build as the builder for scene index 1; each call makes a fresh GameManager
/// tree and refills Game's control table and modal list for it.
/// </summary>
public static class GameScene
{
    // The heroes a planet may summon as AI players (Eri and Hara come only as bosses).
    static readonly List<CharacterType> Playable = new List<CharacterType>
    {
        CharacterType.Ken, CharacterType.Faye, CharacterType.Reiji, CharacterType.Ami, CharacterType.Tsuyu, CharacterType.Fumiko,
        CharacterType.Masa, CharacterType.Sensei, CharacterType.Yuka, CharacterType.Ai, CharacterType.Aki,
    };

    public static void Build()
    {
        // Both tables are static and shared with the title scene. Without this, `tap` and `Help`
        // would still list the previous scene's controls and windows.
        Game.Controls.Clear();
        Game.Modals.Clear();

        var root = Kit.Make("GameManager");
        // GameManager and TheController sit on the same root object, and gm._TheController links
        // them directly.
        var gm = root.AddComponent<GameManager>();
        var tc = root.AddComponent<TheController>();
        gm._TheController = tc;

        // ThePlayer parents the camera to the main player once the game starts.
        var camObj = Kit.Make("MainCamera", root, new Vector3(0f, 30f, -40f));
        gm._MainCamera = camObj.AddComponent<Camera>();
        // The manager is kept in cam so that the Cam buttons below can switch its mode.
        var cam = camObj.AddComponent<MainCameraManager>();

        // The HUD.
        var ui = Kit.Make("Canvas", root);
        // Each bar gets an Image. Game.Screen reports TheController's HP and MP bars as their
        // localScale.x times 100, so a scale of 1 shows as 100%.
        tc._HPBar = Bar(ui, "HPBar");
        tc._MPBar = Bar(ui, "MPBar");
        tc._ExpBar = Bar(ui, "ExpBar");
        tc._PlayerLvText = Kit.Label(ui, "PlayerLv");
        tc._PlanetMSG = Kit.Label(ui, "PlanetMSG");
        tc._WarningMSG = Kit.Label(ui, "WarningMSG");
        gm._PassiveInfoText = Kit.Label(ui, "PassiveInfo");
        gm._LifeObjs = new List<GameObject> { Kit.Make("Life1", ui), Kit.Make("Life2", ui) };
        // Unlike Kit.Button, these controls also carry the AnimatedButton. Game.Control.CanPress
        // refuses a tap while the scripts keep that component disabled.
        tc._BTN1 = Kit.Animated(ui, "BTN1", tc.BTN1);
        tc._BTN2 = Kit.Animated(ui, "BTN2", tc.BTN2);
        tc._BTN3 = Kit.Animated(ui, "BTN3", tc.BTN3);
        // The cover is a child of BTN3, so it is shown and hidden along with that button.
        tc._BTN3Cover = Kit.Make("BTN3Cover", tc._BTN3.gameObject);
        tc._BTN4 = Kit.Animated(ui, "BTN4", tc.BTN4);
        tc._BTN5 = Kit.Animated(ui, "BTN5", tc.BTN5);
        for (int i = 0; i < 4; i++)
        {
            // A C# for loop shares one variable across all iterations. Without this copy, every
            // lambda would see the final value and all four buttons would call SetCamInGame(4)
            // instead of 0 to 3.
            int mode = i;
            Kit.Button(ui, "Cam" + mode, () => cam.SetCamInGame(mode));
        }

        // Windows, all closed at first.
        var levelUp = Kit.Make("UILevelUpWindow", ui).AddComponent<UILevelUpWindow>();
        var lw = levelUp.gameObject;
        levelUp._LvComp1_Name = Kit.Label(lw, "LvUp1Name");
        levelUp._LvComp1_Des = Kit.Label(lw, "LvUp1Des");
        levelUp._LvComp2_Name = Kit.Label(lw, "LvUp2Name");
        levelUp._LvComp2_Des = Kit.Label(lw, "LvUp2Des");
        levelUp._LvComp3_Name = Kit.Label(lw, "LvUp3Name");
        levelUp._LvComp3_Des = Kit.Label(lw, "LvUp3Des");
        Kit.Button(lw, "Pick1", levelUp.PickLvComp1);
        Kit.Button(lw, "Pick2", levelUp.PickLvComp2);
        Kit.Button(lw, "Pick3", levelUp.PickLvComp3);
        // The window is deactivated only after its Pick buttons exist. Until a script shows it,
        // CanPress fails for Pick1 to Pick3 because they are not active in the hierarchy.
        lw.SetActive(false);
        gm._UILevelUpWindow = levelUp;

        var gameOver = Kit.Make("UIGameOverWindow", ui).AddComponent<UIGameOverWindow>();
        var ow = gameOver.gameObject;
        gameOver._HeaderText = Kit.Label(ow, "GameOverHeader");
        gameOver._TipText = Kit.Label(ow, "GameOverTip");
        gameOver._ScoreText = Kit.Label(ow, "GameOverScore");
        gameOver._ResurrectDesText = Kit.Label(ow, "ResurrectDes");
        gameOver._ReTryGuideText = Kit.Label(ow, "RetryGuide");
        // Resurrect reloads the scene without deletion, while Retry and Title reload with
        // deletion.
        gameOver._ResurrectBTN = Kit.Animated(ow, "Resurrect", tc.ReloadMainSceneWithoutDeletion);
        gameOver._ResurrectBTNCover = Kit.Make("ResurrectBTNCover", ow);
        Kit.Button(ow, "Retry", tc.ReloadMainSceneWithDeletion);
        Kit.Button(ow, "Title", tc.ReloadTitleSceneWithDeletion);
        Kit.Button(ow, "RankBoard", gameOver.ShowMeRankBoard);
        ow.SetActive(false);
        gm._UIGameOverWindow = gameOver;

        // Passing false skips the spinning gem icons that the title's status window carries.
        var status = Kit.StatusWindow(ui, false);
        var option = Kit.OptionWindow(ui);
        Kit.Button(ui, "Status", status.CallUIStatusWindow);
        Kit.Button(ui, "Option", option.CallUIWindow);
        // While any of these four objects is active, Control.Covers makes every control outside it
        // unpressable. For example, with the level-up window shown, `tap BTN1` is refused but `tap
        // Pick1` goes through.
        Game.Modals.AddRange(new[] { lw, ow, status.gameObject, option.gameObject });

        gm._MagicObjectRoot = Kit.Make("MagicObjectRoot", root);

        // Planets: the stage starts on Mars, whose gate (opened when its boss dies) leads to Earth,
        // the arena and the end of the stage.
        var mars = Planet(root, "Mars", Vector3.zero, PlanetType.Mars, "화성", CharacterType.Hara);
        var earth = Planet(root, "Earth", new Vector3(0f, 0f, 150f), PlanetType.Earth, "지구", CharacterType.Eri);
        // Earth sits 150 along z from Mars, and each planet has a world radius of 10.
        earth._IsArena = true;
        // The arena holds more fighters: with the main player counted, four AI heroes, which
        // TeamDeathMatch splits between the two sides.
        earth._NormalCapacityCountPlayer = 5;
        mars._NextPlanet = earth;
        // Mars is scaled by 10, so the gate's local height of 1 puts it on top of the planet's
        // radius-1 collider, 10 above the centre. Its 0.15 trigger radius scales the same way, to
        // 1.5.
        var gate = Kit.Make("Gate", mars.gameObject, new Vector3(0f, 1f, 0f));
        mars._NextGate = gate.AddComponent<UnitPlanetGate>();
        mars._NextGate._DestinPlanetType = PlanetType.Earth;
        var gateTrigger = gate.AddComponent<SphereCollider>();
        gateTrigger.isTrigger = true;
        gateTrigger.radius = 0.15f;

        // Gem pool: pick-up trigger, a small solid sphere to rest on the planet, and five models
        // in the order UnitGem expects (Diamond, Heart, Tear, Pyramid, Star).
        gm._SleepingGemObjectRoot = Kit.Make("SleepingGems", root);
        // Twenty pooled gems. The 0.6 trigger sphere handles pick-up, while the solid 0.15 sphere
        // with the Rigidbody lets the gem rest on the planet.
        for (int i = 0; i < 20; i++)
        {
            var o = Kit.Make("Gem" + i, gm._SleepingGemObjectRoot);
            o.AddComponent<Rigidbody>();
            var pickup = o.AddComponent<SphereCollider>();
            pickup.isTrigger = true;
            pickup.radius = 0.6f;
            o.AddComponent<SphereCollider>().radius = 0.15f;
            var gem = o.AddComponent<UnitGem>();
            gem._GemObjList = new List<GameObject>();
            foreach (string model in new[] { "Diamond", "Heart", "Tear", "Pyramid", "Star" })
                gem._GemObjList.Add(Kit.Make(model, o));
            // The gem is deactivated after its models exist, so the whole gem stays asleep until a
            // script activates it.
            o.SetActive(false);
        }

        // The 13 heroes; ThePlayer turns on the chosen one and seats it on the start planet.
        var thePlayerObj = Kit.Make("ThePlayer", root);
        var tp = thePlayerObj.AddComponent<ThePlayer>();
        // Stage mode seats the player on Mars and arena mode seats them on Earth.
        tp._StartPlanetInStageMode = mars.gameObject;
        tp._StartPlanetInArena = earth.gameObject;
        tp._Ken = Hero(thePlayerObj, CharacterType.Ken, mars);
        tp._Faye = Hero(thePlayerObj, CharacterType.Faye, mars);
        tp._Reiji = Hero(thePlayerObj, CharacterType.Reiji, mars);
        tp._Ami = Hero(thePlayerObj, CharacterType.Ami, mars);
        tp._Tsuyu = Hero(thePlayerObj, CharacterType.Tsuyu, mars);
        tp._Fumiko = Hero(thePlayerObj, CharacterType.Fumiko, mars);
        tp._Masa = Hero(thePlayerObj, CharacterType.Masa, mars);
        tp._Sensei = Hero(thePlayerObj, CharacterType.Sensei, mars);
        tp._Yuka = Hero(thePlayerObj, CharacterType.Yuka, mars);
        // CharacterType.Ai is stored in the _Airin field.
        tp._Airin = Hero(thePlayerObj, CharacterType.Ai, mars);
        tp._Aki = Hero(thePlayerObj, CharacterType.Aki, mars);
        tp._Eri = Hero(thePlayerObj, CharacterType.Eri, mars);
        tp._Hara = Hero(thePlayerObj, CharacterType.Hara, mars);

        // The sleeping AI pool planets summon from: two of each playable hero, zombies (Ken's
        // stats), and the bosses.
        var sleeping = Kit.Make("SleepingPlayers", root);
        // The pool holds 11 playable heroes times 2, plus 8 zombies, plus 2 bosses, for 32
        // inactive units.
        gm._SleepingPlayerList = new List<UnitPlayer>();
        foreach (CharacterType type in Playable)
            for (int i = 1; i <= 2; i++)
                gm._SleepingPlayerList.Add(Sleeper(sleeping, "AI" + type + i, type, TeamType.Player));
        for (int i = 1; i <= 8; i++)
            gm._SleepingPlayerList.Add(Sleeper(sleeping, "Zombie" + i, CharacterType.Ken, TeamType.Zombie));
        gm._SleepingPlayerList.Add(Sleeper(sleeping, "BossHara", CharacterType.Hara, TeamType.Player));
        gm._SleepingPlayerList.Add(Sleeper(sleeping, "BossEri", CharacterType.Eri, TeamType.Player));

        // The light is the last child of the root, placed at 60 up and 60 back.
        Kit.Make("UnitLight", root, new Vector3(0f, 60f, -60f)).AddComponent<UnitLight>();
    }

    /// <summary>
    /// A bar is a bare object with an Image. Its full width is a localScale.x of 1, which
    /// TheController scales down.
    /// </summary>
    static GameObject Bar(GameObject parent, string name)
    {
        var bar = Kit.Make(name, parent);
        bar.AddComponent<Image>();
        return bar;
    }

    static UnitPlanet Planet(GameObject root, string name, Vector3 at, PlanetType type, string koreanName, CharacterType boss)
    {
        // A Planet is a tagged sphere of radius 1 scaled by 10. The boss type and the Korean name
        // are stored on UnitPlanet for the scripts to use.
        var o = Kit.Make(name, root, at);
        o.tag = "Planet";
        o.transform.localScale = Vector3.one * 10f;
        o.AddComponent<SphereCollider>().radius = 1f;
        var planet = o.AddComponent<UnitPlanet>();
        planet._PlanetType = type;
        planet._PlanetName = koreanName;
        planet._BossCharType = boss;
        // Each planet gets its own copy of Playable, so a change to one planet's list leaves the
        // other planet and the static list untouched.
        planet._AvailableGenCharList = new List<CharacterType>(Playable);
        return planet;
    }

    static UnitPlayer Hero(GameObject thePlayer, CharacterType type, UnitPlanet mars)
    {
        // Heroes are built as children of ThePlayer with Mars as their mother planet, then left
        // inactive.
        var unit = UnitBuilder.Build(thePlayer, type.ToString(), type, TeamType.Player, mars);
        unit.gameObject.SetActive(false);
        return unit;
    }

    static UnitPlayer Sleeper(GameObject pool, string name, CharacterType type, TeamType team)
    {
        // Sleepers get no mother planet here, and they stay inactive until a planet summons them.
        var unit = UnitBuilder.Build(pool, name, type, team, null);
        unit.gameObject.SetActive(false);
        return unit;
    }
}
