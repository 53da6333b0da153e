/*
 * Each time the object is enabled, fades its UI Text in and then out, and then deactivates the
 * object, so enabling it again replays the effect. OnEnable looks up the parent manager that
 * matches DataManager._SceneNum (0 or 1) and starts Init. After a 0.1 s delay, Init runs the fade
 * only when _IsMissionPurpose is false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextDiminish : MonoBehaviour
{
    private GameManager _GameManager;
    private TitleManager _TitleManager;

    public bool _IsMissionPurpose;

    public Text _Text;
    float _currAlpha;

    void OnEnable()
    {
        if (DataManager._SceneNum == 0)
        {
            _TitleManager = GetComponentInParent<TitleManager>();
        }

        if (DataManager._SceneNum == 1)
        {
            _GameManager = GetComponentInParent<GameManager>();
        }


        _Text = GetComponent<Text>();
        StartCoroutine(Init());
    }


    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.1f);

        if (_IsMissionPurpose)
        {

        }
        else
        {
            StartCoroutine(DimOffTitleName(_Text));
        }
    }

    // Title 텍스트 
    IEnumerator DimOffTitleName(Text _Text)
    {
        _Text.color = new Color(_Text.color.r, _Text.color.g, _Text.color.b, 0);
        yield return new WaitForSeconds(0.01f);

        _currAlpha = 0;
        // Alpha rises by 0.008 per frame and reaches 1 at about frame 125 of 150, so the text
        // stays fully visible for the last few frames.
        for (int i = 0; i < 150; i++)
        {
            yield return new WaitForEndOfFrame();

            _Text.color = new Color(_Text.color.r, _Text.color.g, _Text.color.b, _currAlpha);

            _currAlpha += 0.008f;

        }

        _currAlpha = 1;
        // 70 steps of 0.016 add up to 1.12, so alpha reaches zero near step 63, and the line after
        // the loop forces it to exactly 0.
        for (int i = 0; i < 70; i++)
        {
            yield return new WaitForEndOfFrame();

            _Text.color = new Color(_Text.color.r, _Text.color.g, _Text.color.b, _currAlpha);

            _currAlpha -= 0.016f;

        }

        _Text.color = new Color(_Text.color.r, _Text.color.g, _Text.color.b, 0);

        gameObject.SetActive(false);
    }
}
