/*
 * Drives the character-select screen: it keeps DataManager's current character in step with the
 * user's left and right choices and rebuilds the panel for that character. Start waits briefly,
 * picks the first character, then calls DisplayCharacterInfo, which every later selection also
 * ends in. That method fills the name and description text, switches between the owned and the
 * locked-for-purchase layout, shows the matching 3D title model, and restarts the ActionInstructor
 * coroutine. ActionInstructor plays a per-character intro on that model's animator, then fires
 * random emotes. State is shared through DataManager._CurrCharacterInfo and the TitleManager's
 * buttons and price widgets.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Must sit on or under a TitleManager, because Start resolves _TitleManager through the parent
/// chain and DisplayCharacterInfo uses it on every call.
/// </summary>
public class UISelectedCharacter : MonoBehaviour
{
    DataManager _DataManager;
    TitleManager _TitleManager;
    public Text _NameText;
    public Text _DesText;
    public GameObject _NoBuyed;

    /// <summary>
    /// Preview models, one per character type; DisplayCharacterInfo shows the entry whose
    /// _CharcterType matches the current character and hides all the others.
    /// </summary>
    public List<UnitPlayerTitle> _UnitPlayerTitleList;
    public GameObject _UserGemInfoObjects;

    public GameObject _MagicAreaObj;

    /// <summary>
    /// The model whose animator ActionInstructor drives; it is set to the first list entry at start
    /// and then to each type match.
    /// </summary>
    public UnitPlayerTitle _SelectedUnitPlayerTitle;

    /// <summary>
    /// Null until the first DisplayCharacterInfo; afterwards it holds the running intro coroutine.
    /// </summary>
    private IEnumerator ActionInstructorRef;

    void Start()
    {
        // GetComponentInParent also checks this GameObject itself before its ancestors.
        _TitleManager = GetComponentInParent<TitleManager>();
        _DataManager = DataManager.Instance.GetComponent<DataManager>();

        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        // Defers the first read of DataManager's character list until at least 0.02 s after Start,
        // instead of reading it inside Start.
        yield return new WaitForSeconds(0.02f);
        GetDefaultCharacterInfo();
        DisplayCharacterInfo();
    }

    /// <summary>
    /// Resets the selection to the first character in DataManager's list when the list has entries,
    /// and defaults the selected model to the first preview entry. That entry must exist, or
    /// indexing [0] throws.
    /// </summary>
    void GetDefaultCharacterInfo()
    {
        for(int i = 0; i < _DataManager._CharacterInfoList.Count; i++)
        {
            if(_DataManager._CharacterInfoList.Count > 0)
            {
                _DataManager._CurrCharacterInfo = _DataManager._CharacterInfoList[0];
            }
        }
        _SelectedUnitPlayerTitle = _UnitPlayerTitleList[0];
    }

    /// <summary>
    /// Reads only _CurrCharacterInfo, so callers change that first and then call this to refresh
    /// the whole panel.
    /// </summary>
    public void DisplayCharacterInfo()
    {
        _NameText.text = _DataManager._CurrCharacterInfo._Name;
        _DesText.text = _DataManager._CurrCharacterInfo._Des;

        // Random-type characters get no status button; all other types show it.
        if (_DataManager._CurrCharacterInfo._CharacterType == CharacterType.Random)
        {
            _TitleManager._CallUIStatusBTN.SetActive(false);
        }
        else
        {
            _TitleManager._CallUIStatusBTN.SetActive(true);
        }

        // A locked character shows the purchase layout with the gem price, and both drop buttons
        // and the magic area are hidden. An unlocked one reverses each of these toggles.
        if (_DataManager._CurrCharacterInfo._IsLocked)
        {
            _NoBuyed.SetActive(true);
            _TitleManager._DotObj.SetActive(false);
            _UserGemInfoObjects.SetActive(true);

            _TitleManager._DropBTN.gameObject.SetActive(false);
            _TitleManager._DropBTNBattleRoyale.gameObject.SetActive(false);

            DisplayGemPriceForBuying(true);
            _MagicAreaObj.SetActive(false);
        }
        else
        {
            DisplayGemPriceForBuying(false);
            _NoBuyed.SetActive(false);
            _TitleManager._DotObj.SetActive(true);
            _UserGemInfoObjects.SetActive(false);

            _TitleManager._DropBTN.gameObject.SetActive(true);
            _TitleManager._DropBTNBattleRoyale.gameObject.SetActive(true);
            _MagicAreaObj.SetActive(true);
        }

        // If several entries share the current type, the last one becomes selected. If none match,
        // every model is hidden and _SelectedUnitPlayerTitle keeps its previous value.
        for(int i = 0; i < _UnitPlayerTitleList.Count; i++)
        {
            if(_UnitPlayerTitleList[i]._CharcterType == _DataManager._CurrCharacterInfo._CharacterType)
            {
                _UnitPlayerTitleList[i].gameObject.SetActive(true);
                _SelectedUnitPlayerTitle = _UnitPlayerTitleList[i];
            }else {
                _UnitPlayerTitleList[i].gameObject.SetActive(false);
            }
        }

        // Stops the earlier ActionInstructor so only one intro and emote loop drives the selected
        // character's animator.
        if (ActionInstructorRef != null)
        {
            StopCoroutine(ActionInstructorRef);
        }
        // Created after the loop above so the new coroutine animates the model that was just
        // selected.
        ActionInstructorRef = ActionInstructor();
        StartCoroutine(ActionInstructorRef);
    }

    /// <summary>
    /// With true, shows the one gem icon for the character's gem type and colours the price by
    /// whether the matching balance covers it. With false, hides every icon and clears the price
    /// text.
    /// </summary>
    void DisplayGemPriceForBuying(bool _DoSet)
    {
        if(_DoSet)
        {
            // Clears all icons first so that only the one matching the current gem type stays
            // visible.
            for (int i = 0; i < _TitleManager._BuyGemObjList.Count; i++)
            {
                _TitleManager._BuyGemObjList[i].SetActive(false);
            }

            // Icon slots are fixed by position: Heart 0, Tear 1, Pyramid 2, Star 3, Diamond 4, so
            // _BuyGemObjList needs at least five entries. A gem type outside these five leaves
            // every icon hidden.
            if (_DataManager._CurrCharacterInfo._GemType == GemType.Heart)
            {
                _TitleManager._BuyGemObjList[0].SetActive(true);
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Tear)
            {
                _TitleManager._BuyGemObjList[1].SetActive(true);
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Pyramid)
            {
                _TitleManager._BuyGemObjList[2].SetActive(true);
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Star)
            {
                _TitleManager._BuyGemObjList[3].SetActive(true);
            }
            else if (_DataManager._CurrCharacterInfo._GemType == GemType.Diamond)
            {
                _TitleManager._BuyGemObjList[4].SetActive(true);
            }

            // White means affordable, red means short. For example, a price of 300 Tear against
            // _UserTear 250 gives red, and against 300 gives white because the test is >=. Any
            // other gem type is always red.
            if(_DataManager._CurrCharacterInfo._GemType == GemType.Heart)
            {
                if(_DataManager._UserHeart >= _DataManager._CurrCharacterInfo._GemPrice)
                {
                    _TitleManager._BuyPriceText.color = Color.white;
                }else 
                {
                    _TitleManager._BuyPriceText.color = Color.red;
                }
            }else if (_DataManager._CurrCharacterInfo._GemType == GemType.Tear)
            {
                if(_DataManager._UserTear >= _DataManager._CurrCharacterInfo._GemPrice)
                {
                    _TitleManager._BuyPriceText.color = Color.white;
                }else 
                {
                    _TitleManager._BuyPriceText.color = Color.red;
                }
            }else if (_DataManager._CurrCharacterInfo._GemType == GemType.Pyramid)
            {
                if(_DataManager._UserPyramid  >= _DataManager._CurrCharacterInfo._GemPrice)
                {
                    _TitleManager._BuyPriceText.color = Color.white;
                }else 
                {
                    _TitleManager._BuyPriceText.color = Color.red;
                }
            }else if (_DataManager._CurrCharacterInfo._GemType == GemType.Star)
            {
                if(_DataManager._UserStar >= _DataManager._CurrCharacterInfo._GemPrice)
                {
                    _TitleManager._BuyPriceText.color = Color.white;
                }else 
                {
                    _TitleManager._BuyPriceText.color = Color.red;
                }
            }else if (_DataManager._CurrCharacterInfo._GemType == GemType.Diamond)
            {
                if(_DataManager._UserDiamond >= _DataManager._CurrCharacterInfo._GemPrice)
                {
                    _TitleManager._BuyPriceText.color = Color.white;
                }else 
                {
                    _TitleManager._BuyPriceText.color = Color.red;
                }
            }else {
                _TitleManager._BuyPriceText.color = Color.red;
            }

            // Concatenating with an empty string turns the numeric price into its text form.
            _TitleManager._BuyPriceText.text =  _DataManager._CurrCharacterInfo._GemPrice + "";
        }else 
        {
            for (int i = 0; i < _TitleManager._BuyGemObjList.Count; i++)
            {
                _TitleManager._BuyGemObjList[i].SetActive(false);
            }

            // Resets the colour as well, so a red from an earlier locked character does not carry
            // over to the next locked one.
            _TitleManager._BuyPriceText.color = Color.white;
            _TitleManager._BuyPriceText.text = "";
        }
    }

    /// <summary>
    /// Runs a fixed intro sequence on the selected animator's "animation" integer, chosen by
    /// character type, and then enters the idle emote loop. Most branches return the integer to 0
    /// at the end.
    /// </summary>
    IEnumerator ActionInstructor()
    {
        if(_SelectedUnitPlayerTitle._CharcterType == CharacterType.Chiho)
        {
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 14);
            yield return new WaitForSeconds(0.3f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 0);
        }else if(_SelectedUnitPlayerTitle._CharcterType == CharacterType.Faye)
        {
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 100);
            yield return new WaitForSeconds(0.3f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 0);
        }else if (_SelectedUnitPlayerTitle._CharcterType == CharacterType.Reiji)
        {
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 14);
            yield return new WaitForSeconds(0.3f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 0);
        }else if (_SelectedUnitPlayerTitle._CharcterType == CharacterType.Tsuyu)
        {
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 13);
            yield return new WaitForSeconds(0.3f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 0);
        }else if (_SelectedUnitPlayerTitle._CharcterType == CharacterType.Ami)
        {
            // The two waits add up to 2.6 s on the intro value before it is reset to 0.
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 100);
            yield return new WaitForSeconds(2.3f);
            yield return new WaitForSeconds(0.3f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 0);
        }else if (_SelectedUnitPlayerTitle._CharcterType == CharacterType.Fumiko)
        {
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 1);
            yield return new WaitForSeconds(2.3f);
            yield return new WaitForSeconds(0.3f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 0);
        }else if (_SelectedUnitPlayerTitle._CharcterType == CharacterType.Ai)
        {
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 128);
            yield return new WaitForSeconds(2.3f);
            yield return new WaitForSeconds(0.3f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 0);
        }else if (_SelectedUnitPlayerTitle._CharcterType == CharacterType.Sensei)
        {
            // Two 0.3 s steps through 15 and 14, then back to 0, about 0.6 s in total.
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 15);
            yield return new WaitForSeconds(0.3f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 14);
            yield return new WaitForSeconds(0.3f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 0);
        }else if(_SelectedUnitPlayerTitle._CharcterType == CharacterType.Yuka)
        {
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 15);
            yield return new WaitForSeconds(0.2f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 1);
            yield return new WaitForSeconds(0.3f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 15);
            yield return new WaitForSeconds(0.2f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 1);
            yield return new WaitForSeconds(0.3f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 15);
            yield return new WaitForSeconds(0.7f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 1);
            yield return new WaitForSeconds(0.1f);
        }else if (_SelectedUnitPlayerTitle._CharcterType == CharacterType.Aki)
        {
            // Holds 1 for 1.3 s, then 100 for 3.8 s, then returns to 0.
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 1);
            yield return new WaitForSeconds(1.3f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 100);
            yield return new WaitForSeconds(3.8f);
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 0);
        }else 
        {
            _SelectedUnitPlayerTitle._Animator.SetInteger("animation", 100);
        }

        // At most 99 emote rolls. With integer Random.Range the upper bound is excluded, so each
        // wait is 5, 6 or 7 seconds, and the loop runs for roughly 8 to 12 minutes unless
        // DisplayCharacterInfo stops it sooner.
        for(int i = 0; i < 99; i++)
        {
            yield return new WaitForSeconds(Random.Range(5, 8));

            // Each test is a fresh 20% roll made only if the earlier ones failed. So emo1 has a
            // 20% chance, emo2 16%, emo3 12.8%, and so on down to emo6 at about 6.6%. Roughly 26%
            // of rolls fire no emote.
            if(Random.Range(0, 100) < 20)
            {
                _SelectedUnitPlayerTitle._Animator.SetBool("emo1", true);
            }else if(Random.Range(0, 100) < 20)
            {
                _SelectedUnitPlayerTitle._Animator.SetBool("emo2", true);
            }else if(Random.Range(0, 100) < 20)
            {
                _SelectedUnitPlayerTitle._Animator.SetBool("emo3", true);
            }else if(Random.Range(0, 100) < 20)
            {
                _SelectedUnitPlayerTitle._Animator.SetBool("emo4", true);
            }else if(Random.Range(0, 100) < 20)
            {
                _SelectedUnitPlayerTitle._Animator.SetBool("emo5", true);
            }else if(Random.Range(0, 100) < 20)
            {
                _SelectedUnitPlayerTitle._Animator.SetBool("emo6", true);
            }
        }   
    }

    /// <summary>
    /// Moves to the next character in list order, wrapping past the end. With four entries and the
    /// current one at index 3, it picks index 0.
    /// </summary>
    public void SelectRightCharacter()
    {
        _TitleManager._DataManager._BGMManager.SoundPlay(0);

        // The current position is found by matching character type, not by reference. If no entry
        // matches, the selection is unchanged and the panel is simply redrawn.
        for (int i = 0; i < _DataManager._CharacterInfoList.Count; i++)
        {
            if(_DataManager._CharacterInfoList[i]._CharacterType == _DataManager._CurrCharacterInfo._CharacterType)
            {
                if (i + 1 == _DataManager._CharacterInfoList.Count)
                {
                    _DataManager._CurrCharacterInfo = _DataManager._CharacterInfoList[0];
                }else 
                {
                    _DataManager._CurrCharacterInfo = _DataManager._CharacterInfoList[i + 1];
                }
                break;
            }
        }

        // A hidden character is skipped by stepping again from it, so the next visible one to the
        // right is shown.
        if(_DataManager._CurrCharacterInfo._IsHide)
        {
            SelectRightCharacter();
        }else {
            DisplayCharacterInfo();
        }
    }

    /// <summary>
    /// The mirror of SelectRightCharacter. It steps back one entry, and from index 0 it wraps to
    /// the last entry.
    /// </summary>
    public void SelectLeftCharacder()
    {
        _TitleManager._DataManager._BGMManager.SoundPlay(0);

        for (int i = 0; i < _DataManager._CharacterInfoList.Count; i++)
        {
            if(_DataManager._CharacterInfoList[i]._CharacterType == _DataManager._CurrCharacterInfo._CharacterType)
            {
                if (i == 0)
                {
                    _DataManager._CurrCharacterInfo = _DataManager._CharacterInfoList[_DataManager._CharacterInfoList.Count - 1];
                }else 
                {
                        _DataManager._CurrCharacterInfo = _DataManager._CharacterInfoList[i - 1];
                }
                break;
            }
        }

        // Hidden entries are skipped by repeating the step leftward until a visible character is
        // reached.
        if(_DataManager._CurrCharacterInfo._IsHide)
        {
            SelectLeftCharacder();
        }else {
            DisplayCharacterInfo();
        }
    }
}
