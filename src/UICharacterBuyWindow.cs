/*
 * Handles buying the currently selected character with one of five gem currencies held on the
 * shared DataManager. CallUIWindow checks the balance for the character's gem type against its
 * price. If the balance is enough it opens this window; if not, it shows the title scene's
 * out-of-gem text. BuyCharacter then deducts the price, unlocks the character, saves, and
 * refreshes the selected-character display. BuyCharacter and CloseUIWindow read the two manager
 * fields that CallUIWindow fills, so CallUIWindow has to run first unless those fields were
 * assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharacterBuyWindow : MonoBehaviour
{
    public DataManager _DataManager;
    public TitleManager _TitleManager;

    public  void    CallUIWindow()
    {
        // Both references are fetched again on each call. The window's other methods rely on these
        // fields rather than fetching the managers themselves.
        _DataManager = DataManager.Instance.GetComponent<DataManager>();
        _TitleManager = GetComponentInParent<TitleManager>();

        // Each gem branch compares with >=, so a balance exactly equal to the price is enough: 30
        // hearts against a price of 30 opens the window. A gem type other than the five listed
        // does nothing at all, neither the window nor the out-of-gem text.
        if (_DataManager._CurrCharacterInfo._GemType == GemType.Heart)
        {
            if (_DataManager._UserHeart >= _DataManager._CurrCharacterInfo._GemPrice)
            {
                // Sound 0 goes with opening and sound 1 with refusal or closing. The other windows
                // here pair the same indices with open and close.
                gameObject.SetActive(true);
                _DataManager._BGMManager.SoundPlay(0);
            }
            else
            { 
                _TitleManager._OutOfGemText.gameObject.SetActive(true);
                _DataManager._BGMManager.SoundPlay(1);
            }
        }
        else if(_DataManager._CurrCharacterInfo._GemType == GemType.Tear)
        {
            if (_DataManager._UserTear >= _DataManager._CurrCharacterInfo._GemPrice)
            {
                gameObject.SetActive(true);
                _DataManager._BGMManager.SoundPlay(0);
            }
            else
            { 
                _TitleManager._OutOfGemText.gameObject.SetActive(true);
                _DataManager._BGMManager.SoundPlay(1);
            }
        }
        else if(_DataManager._CurrCharacterInfo._GemType == GemType.Pyramid)
        {
            if (_DataManager._UserPyramid >= _DataManager._CurrCharacterInfo._GemPrice)
            {
                gameObject.SetActive(true);
                _DataManager._BGMManager.SoundPlay(0);
            }
            else
            { 
                _TitleManager._OutOfGemText.gameObject.SetActive(true);
                _DataManager._BGMManager.SoundPlay(1);
            }
        }
        else if(_DataManager._CurrCharacterInfo._GemType == GemType.Star)
        {
            if (_DataManager._UserStar >= _DataManager._CurrCharacterInfo._GemPrice)
            {
                gameObject.SetActive(true);
                _DataManager._BGMManager.SoundPlay(0);
            }
            else
            { 
                _TitleManager._OutOfGemText.gameObject.SetActive(true);
                _DataManager._BGMManager.SoundPlay(1);
            }
        }
        else if(_DataManager._CurrCharacterInfo._GemType == GemType.Diamond)
        {
            if (_DataManager._UserDiamond >= _DataManager._CurrCharacterInfo._GemPrice)
            {
                gameObject.SetActive(true);
                _DataManager._BGMManager.SoundPlay(0);
            }
            else
            { 
                _TitleManager._OutOfGemText.gameObject.SetActive(true);
                _DataManager._BGMManager.SoundPlay(1);
            }
        }
    }
    
    public  void    CloseUIWindow()
    {
        _DataManager._BGMManager.SoundPlay(1);
        gameObject.SetActive(false);
    }
    
    public  void    BuyCharacter()
    {
        // The price is subtracted without a fresh comparison. The deduction relies on CallUIWindow
        // having opened the window only when the balance covered the price.
        if (_DataManager._CurrCharacterInfo._GemType == GemType.Heart)
        {
            _DataManager._UserHeart -= _DataManager._CurrCharacterInfo._GemPrice;
        }
        else if(_DataManager._CurrCharacterInfo._GemType == GemType.Tear)
        {
            _DataManager._UserTear -= _DataManager._CurrCharacterInfo._GemPrice;
        }
        else if(_DataManager._CurrCharacterInfo._GemType == GemType.Pyramid)
        {
            _DataManager._UserPyramid -= _DataManager._CurrCharacterInfo._GemPrice;
        }
        else if(_DataManager._CurrCharacterInfo._GemType == GemType.Star)
        {
            _DataManager._UserStar -= _DataManager._CurrCharacterInfo._GemPrice;
        }
        else if(_DataManager._CurrCharacterInfo._GemType == GemType.Diamond)
        {
            _DataManager._UserDiamond -= _DataManager._CurrCharacterInfo._GemPrice;
        }
        
        // The unlock flag is set after the deduction and before SavePlayerData, so one save writes
        // both the lower balance and the unlocked character. The display refresh comes after that,
        // so it reads the unlocked state.
        _DataManager._BGMManager.SoundPlay(4);
        _DataManager._CurrCharacterInfo._IsLocked = false;
        _DataManager.SavePlayerData();
        _TitleManager._UISelectedCharacter.DisplayCharacterInfo();
        gameObject.SetActive(false);
    }
    
}
