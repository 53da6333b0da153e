// Scene 0, the title: what the Unity title scene holds, with blank placeholder art and audio.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class TitleScene
{
    public static void Build()
    {
        Game.Controls.Clear();
        Game.Modals.Clear();

        // DataManager with the music player. Built on every title load; when one already lives on
        // (DontDestroyOnLoad), this copy destroys itself in Awake.
        var dataObj = Kit.Make("DataManager");
        var data = dataObj.AddComponent<DataManager>();
        var bgm = dataObj.AddComponent<BGMManager>();
        bgm._CurrAudioSource = dataObj.AddComponent<AudioSource>();
        bgm._MusicClips = Kit.Clips("Music", 3);
        bgm._SoundClips = Kit.Clips("Sound", 6);
        data._BGMManager = bgm;

        var root = Kit.Make("TitleManager");
        var tm = root.AddComponent<TitleManager>();

        // The main camera glides from its start to a fixed point, then turns the title UI on.
        var cam = Kit.Make("MainCamera", root, new Vector3(-435f, 8f, -134f));
        tm._MainCamera = cam.AddComponent<Camera>();
        cam.AddComponent<MainCameraManager>();
        var loading = Kit.Make("LoadingCamera", root, new Vector3(0f, 0f, -300000f));
        tm._LoadingCamera = loading.AddComponent<Camera>();
        loading.SetActive(false);

        // Background planets behind the heroes.
        tm._Mars = Spinning("Mars", root, new Vector3(-160f, 40f, -40f));
        tm._Earth = Spinning("Earth", root, new Vector3(-190f, 40f, -40f));
        var ui = Kit.Make("Canvas", root);
        var selected = ui.AddComponent<UISelectedCharacter>();
        tm._UISelectedCharacter = selected;
        selected._MagicAreaObj = Kit.Make("MagicArea", root, new Vector3(-175f, 45f, -80f));

        // One posing model per entry of DataManager's hero list (Random is entry 13).
        var models = Kit.Make("Heroes", root, new Vector3(-175f, 45f, -80f));
        selected._UnitPlayerTitleList = new List<UnitPlayerTitle>();
        for (var type = CharacterType.Ken; type <= CharacterType.Random; type++)
        {
            var model = Kit.Make("Title" + type, models).AddComponent<UnitPlayerTitle>();
            model._CharcterType = type;
            model._Animator = model.gameObject.AddComponent<Animator>();
            model.gameObject.SetActive(type == CharacterType.Ken);
            selected._UnitPlayerTitleList.Add(model);
        }

        Kit.Label(ui, "Title", "행성 전쟁").gameObject.AddComponent<textDungdung>();

        // The purse, the play buttons and the hero info stay hidden until the camera has arrived
        // (TitleManager.Start hides them anyway; built hidden, no frame shows them early).
        var purse = Kit.Off(Kit.Make("UserGems", ui));
        tm._UserGemInfoObjects = purse;
        selected._UserGemInfoObjects = purse;
        tm._UserHeartText = Kit.Label(purse, "Hearts");
        tm._UserTearText = Kit.Label(purse, "Tears");
        tm._UserPyraText = Kit.Label(purse, "Pyramids");
        tm._UserStarText = Kit.Label(purse, "Stars");
        tm._UserDiamondText = Kit.Label(purse, "Diamonds");

        // Windows, all closed at first.
        var buy = Kit.Make("UICharacterBuyWindow", ui).AddComponent<UICharacterBuyWindow>();
        Kit.Label(buy.gameObject, "BuyQuestion", "이 캐릭터를 구매하시겠습니까?");
        Kit.Button(buy.gameObject, "BuyConfirm", buy.BuyCharacter);
        Kit.Button(buy.gameObject, "BuyCancel", buy.CloseUIWindow);
        buy.gameObject.SetActive(false);

        var status = Kit.StatusWindow(ui, true);

        var freeGem = Kit.Make("UIPurchaseGemWindow", ui).AddComponent<UIPurchaseGemWindow>();
        Kit.Label(freeGem.gameObject, "FreeGemQuestion", "광고를 보고 보석을 받으세요!");
        freeGem._UIAdGemObject = Kit.Make("AdGem", freeGem.gameObject);
        freeGem._UIAdGemObjectHeart = Kit.Label(freeGem._UIAdGemObject, "AdGemHeart", Kit.GemNames[0]).gameObject;
        freeGem._UIAdGemObjectTear = Kit.Label(freeGem._UIAdGemObject, "AdGemTear", Kit.GemNames[1]).gameObject;
        freeGem._UIAdGemObjectPyramid = Kit.Label(freeGem._UIAdGemObject, "AdGemPyramid", Kit.GemNames[2]).gameObject;
        freeGem._UIAdGemObjectStar = Kit.Label(freeGem._UIAdGemObject, "AdGemStar", Kit.GemNames[3]).gameObject;
        freeGem._UIAdGemObjectDiamond = Kit.Label(freeGem._UIAdGemObject, "AdGemDiamond", Kit.GemNames[4]).gameObject;
        freeGem._GemCountText = Kit.Label(freeGem._UIAdGemObject, "AdGemCount");
        Kit.Button(freeGem.gameObject, "WatchAd", freeGem.SeeAdAndGetGem);
        Kit.Button(freeGem.gameObject, "CloseFreeGem", freeGem.CloseUI);
        freeGem.gameObject.SetActive(false);

        tm._UIOptionWindow = Kit.OptionWindow(ui);

        var review = Kit.Make("UIReviewWindow", ui).AddComponent<UIReviewWindow>();
        Kit.Label(review.gameObject, "ReviewQuestion", "재미있게 즐기셨나요? 리뷰를 남겨주세요!");
        Kit.Button(review.gameObject, "Review", review.GoReview);
        Kit.Button(review.gameObject, "CloseReview", review.CloseUI);
        review.gameObject.SetActive(false);
        tm._UIReviewWindow = review;

        // Play, browse and menu buttons.
        tm._BTNRoot = Kit.Off(Kit.Make("BTNRoot", ui));
        Kit.Button(tm._BTNRoot, "Left", selected.SelectLeftCharacder);
        Kit.Button(tm._BTNRoot, "Right", selected.SelectRightCharacter);
        tm._DropBTN = Kit.Animated(tm._BTNRoot, "Drop", () => tm.DropCharacter(0));
        tm._DropBTNBattleRoyale = Kit.Animated(tm._BTNRoot, "DropBattleRoyale", () => tm.DropCharacter(1));
        // Team deathmatch sits with the battle royale button, so a locked hero hides both.
        tm._DropBTNTeamDeathMatch = Kit.Animated(tm._DropBTNBattleRoyale.gameObject, "DropTeamDeathMatch", () => tm.DropCharacter(2));
        Kit.Button(tm._BTNRoot, "FreeGem", freeGem.CallUI);
        Kit.Button(tm._BTNRoot, "Option", tm._UIOptionWindow.CallUIWindow);

        // The selected hero: name, line, status button, and the price panel of a locked hero.
        tm._CharInfo = Kit.Off(Kit.Make("CharInfo", ui));
        selected._NameText = Kit.Label(tm._CharInfo, "HeroName");
        selected._DesText = Kit.Label(tm._CharInfo, "HeroDes");
        tm._DotObj = Kit.Make("Dot", tm._CharInfo);
        tm._CallUIStatusBTN = Kit.Button(tm._CharInfo, "Status", status.CallUIStatusWindow);
        selected._NoBuyed = Kit.Make("NoBuyed", tm._CharInfo);
        Kit.Button(selected._NoBuyed, "Buy", buy.CallUIWindow);
        tm._BuyPriceText = Kit.Label(selected._NoBuyed, "BuyPrice");
        tm._BuyGemObjList = new List<GameObject>();
        for (int i = 0; i < 5; i++)
            tm._BuyGemObjList.Add(Kit.Off(Kit.Label(selected._NoBuyed, "BuyGem" + (GemType)i, Kit.GemNames[i]).gameObject));

        tm._MassCover = Kit.Off(Kit.Make("MassCover", ui));
        tm._LoadingSlider = Kit.Off(Kit.Make("LoadingSlider", ui));
        var outOfGem = Kit.Label(ui, "OutOfGem", "보석이 부족합니다.");
        outOfGem.gameObject.AddComponent<TextDiminish>();
        tm._OutOfGemText = outOfGem;
        outOfGem.gameObject.SetActive(false);

        // The windows, and the loading cover that lies over the whole title once a drop starts.
        Game.Modals.AddRange(new[] { tm._MassCover, buy.gameObject, status.gameObject, freeGem.gameObject, tm._UIOptionWindow.gameObject, review.gameObject });
    }

    static GameObject Spinning(string name, GameObject parent, Vector3 at)
    {
        var planet = Kit.Make(name, parent, at);
        planet.transform.localScale = Vector3.one * 8f;
        var spin = planet.AddComponent<QUTransformAnimation>();
        spin._AnimMode = "ROTATEY";
        spin._RotateYSPD = 0.2f;
        return planet;
    }
}
