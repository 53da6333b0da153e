// Small helpers the scene builders share (objects, labels, buttons with their control-table entry,
// placeholder clips) and the two windows both scenes hold (status and options).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static class Kit
{
    public static readonly string[] GemNames = { "하트", "눈물", "피라미드", "별", "다이아몬드" }; // GemType order

    public static GameObject Make(string name, GameObject parent = null, Vector3 at = default)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        go.transform.localPosition = at;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>A text in the white the scenes' UI uses (Unity's default is dark grey).</summary>
    public static Text Label(GameObject parent, string name, string text = "")
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        label.color = Color.white;
        return label;
    }

    /// <summary>A plain on-screen button; `tap name` calls press.</summary>
    public static GameObject Button(GameObject parent, string name, Action press)
    {
        var go = Make(name, parent);
        Game.Controls[name] = new Game.Control { Object = go, Press = press };
        return go;
    }

    /// <summary>A button the scripts dim and disable: an AnimatedButton with an Image child.</summary>
    public static AnimatedButton Animated(GameObject parent, string name, Action press)
    {
        var go = Make(name, parent);
        Make("Icon", go).AddComponent<Image>();
        var button = go.AddComponent<AnimatedButton>();
        Game.Controls[name] = new Game.Control { Object = go, Button = button, Press = press };
        return button;
    }

    public static AudioClip[] Clips(string prefix, int count)
    {
        var clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
            clips[i] = AudioClip.Create(prefix + i, 4410, 1, 44100, false);
        return clips;
    }

    /// <summary>The status window (inactive). The title adds the gem icons and the upgrade buttons
    /// show there; the game scene hides the buttons.</summary>
    public static UIStatusWindow StatusWindow(GameObject parent, bool gemIcons)
    {
        var w = Make("UIStatusWindow", parent);
        var s = w.AddComponent<UIStatusWindow>();
        s._NameText = Label(w, "StatusName");
        s._DetailDesText = Label(w, "StatusDetail");
        s.LvText = Label(w, "StatusLv");
        s.ExpText = Label(w, "StatusExp");
        s.HPText = Label(w, "StatusHP");
        s.MPText = Label(w, "StatusMP");
        s.PHYSDMGText = Label(w, "StatusPhysicalDMG");
        s.MGDMGText = Label(w, "StatusMagicDMG");
        s.MGRESText = Label(w, "StatusMagicRes");
        s.MoveSPDText = Label(w, "StatusMoveSPD");
        s.CoolTimeText = Label(w, "StatusCoolTime");
        s.STRText = Label(w, "STR");
        s.CONText = Label(w, "CON");
        s.DEXText = Label(w, "DEX");
        s.INTText = Label(w, "INT");
        s.WISText = Label(w, "WIS");
        s.STRGemText = Label(w, "STRGem");
        s.CONGemText = Label(w, "CONGem");
        s.DEXGemText = Label(w, "DEXGem");
        s.INTGemText = Label(w, "INTGem");
        s.WISGemText = Label(w, "WISGem");
        s.STRGemUpObj = Button(w, "StatUpSTR", () => s.StatUpGem(0));
        s.CONGemUpObj = Button(w, "StatUpCON", () => s.StatUpGem(1));
        s.DexGemUpObj = Button(w, "StatUpDEX", () => s.StatUpGem(2));
        s.INTGemUpObj = Button(w, "StatUpINT", () => s.StatUpGem(3));
        s.WISGemUpObj = Button(w, "StatUpWIS", () => s.StatUpGem(4));
        s.STRGemPriceText = Label(s.STRGemUpObj, "STRGemPrice");
        s.CONGemPriceText = Label(s.CONGemUpObj, "CONGemPrice");
        s.DEXGemPriceText = Label(s.DexGemUpObj, "DEXGemPrice");
        s.INTGemPriceText = Label(s.INTGemUpObj, "INTGemPrice");
        s.WISGemPriceText = Label(s.WISGemUpObj, "WISGemPrice");
        Button(w, "CloseStatus", s.CloseUIStatusWindow);

        if (gemIcons)
        {
            // One spinning gem icon per stat row; each UnitGemUI finds its five models (Heart, Tear,
            // Pyramid, Star, Diamond) among its children when first enabled.
            s._UnitGemUIRoot = Make("UnitGemUIRoot", w);
            for (int i = 0; i < 5; i++)
            {
                var gemUI = Make("GemUI" + i, s._UnitGemUIRoot);
                gemUI.AddComponent<UnitGemUI>();
                foreach (GemType gem in Enum.GetValues(typeof(GemType)))
                {
                    var model = Make(gem.ToString(), gemUI).AddComponent<QUTransformAnimation>();
                    model._AnimMode = "ROTATEY";
                    model._RotateYSPD = 2f;
                }
            }
            s._UnitGemUIRoot.SetActive(false);
        }

        w.SetActive(false);
        return s;
    }

    /// <summary>The option window (inactive); its on/off marks are labels so `screen` shows them.</summary>
    public static UIOptionWindow OptionWindow(GameObject parent)
    {
        var w = Make("UIOptionWindow", parent);
        var o = w.AddComponent<UIOptionWindow>();
        o._MusicOn = Label(w, "MusicOn", "음악 켜짐").gameObject;
        o._MusicOff = Off(Label(w, "MusicOff", "음악 꺼짐").gameObject);
        o._SoundOn = Label(w, "SoundOn", "효과음 켜짐").gameObject;
        o._SoundOff = Off(Label(w, "SoundOff", "효과음 꺼짐").gameObject);
        Button(w, "Music", o.ToggleMusicOnOff);
        Button(w, "Sound", o.ToggleSoundOnOff);
        Button(w, "Exit", o.ExitGame);
        Button(w, "Rank", o.ShowRankBoard);
        Button(w, "CloseOption", o.CloseUIWindow);
        o._GoToTitleObj = Button(w, "GoToTitle", o.GoToTitle);
        w.SetActive(false);
        return o;
    }
}
