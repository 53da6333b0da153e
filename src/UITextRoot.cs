/*
 * Keeps a pool of 50 floating message labels under this object and animates them. Init creates the
 * labels hidden. ShowMSG takes the first hidden label, fills it and starts a coroutine that shows
 * it after a delay, moves it each frame and hides it again, which returns it to the pool. A label
 * counts as in use while its GameObject is active, including during the delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITextRoot : MonoBehaviour
{
    GameManager _GameManager;
    UnitPlayer _UnitPlayer;
    public Text _TextPrefab;
    public List<Text> TextBoxes;

    private void Awake()
    {
        _GameManager = GetComponentInParent<GameManager>();
        _UnitPlayer = GetComponentInParent<UnitPlayer>();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        // For a unit flagged as the player, pool creation waits 0.02 s. Until it finishes, ShowMSG
        // can only use labels already in the list.
        if (_UnitPlayer._IsPlayer)
        {
            yield return new WaitForSeconds(0.02f);
        }

        for (int i = 0; i < 50; i++)
        {
            Text _newText = Instantiate(_TextPrefab, transform);
            _newText.gameObject.SetActive(false);
            TextBoxes.Add(_newText);
        }
    }

    /// <summary>
    /// Hides every label at once, which returns all of them to the pool.
    /// </summary>
    public void SleepAllTextBox()
    {
        for (int i = 0; i < TextBoxes.Count; ++i)
        {
            if (TextBoxes[i] != null)
            {
                TextBoxes[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Uses the first inactive label. If all 50 are in use, the message is dropped. If this object
    /// is inactive in the hierarchy, the label is filled in but never shown, so it stays free for
    /// reuse.
    /// </summary>
    public void ShowMSG(string _msg, float _delaySec, Color _color, int _size, Vector3 _force, bool _dontdown, int _playFrame, Vector3 _downForce)
    {
        for (int i = 0; i < TextBoxes.Count; ++i)
        {
            if (TextBoxes[i] != null)
            {
                if (TextBoxes[i].gameObject.activeSelf == false)
                {
                    Text _tempTextBox = TextBoxes[i];
                    _tempTextBox.text = _msg;
                    _tempTextBox.color = _color;
                    _tempTextBox.fontSize = _size;
                    if (gameObject.activeInHierarchy)
                    {
                        // The force is halved here, so the first step moves half of _force.
                        StartCoroutine(ShowMSGIEnumWithForce(_tempTextBox, _delaySec, _force * 0.5f, _dontdown, _playFrame, _downForce));
                    }
                    break;
                }
            }
        }
    }

    IEnumerator ShowMSGIEnumWithForce(Text _text, float _delaySec, Vector3 _velInit, bool _dontdown, int _playFrame, Vector3 _downForce)
    {
        _text.gameObject.SetActive(true);
        // Alpha 0 during the delay keeps the label invisible but active, so ShowMSG will not hand
        // it out again.
        _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, 0);
        yield return new WaitForSeconds(_delaySec);
        _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, 1);
        // Each show starts from this object's local origin.
        _text.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        Vector3 _velocity = _velInit;

        // Each frame moves the label by the current velocity, then adds _downForce unless
        // _dontdown is set. For example, a start of (0,1,0) with a down force of (0,-0.25,0) gives
        // steps of 1, 0.75, 0.5 and so on, so the text rises and then falls. Translate moves in
        // the label's own space.
        for (int i = 0; i < _playFrame; i++)
        {
            if (i < 0)
            {
                _text.gameObject.transform.Translate(_velocity);
            }
            else
            {
                _text.gameObject.transform.Translate(_velocity);
                if (_dontdown)
                {
                    _velocity = new Vector3(_velocity.x, _velocity.y, _velocity.z);
                }
                else
                {
                    _velocity = new Vector3(_velocity.x, _velocity.y, _velocity.z) + _downForce;
                }
            }

            yield return new WaitForEndOfFrame();
        }

        // Deactivating the label returns it to the pool.
        _text.gameObject.SetActive(false);
    }
}
