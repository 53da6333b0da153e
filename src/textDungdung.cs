/*
 * Bobs an object up and down in local space after a random start delay, with each instance given
 * its own rate and size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class textDungdung : MonoBehaviour
{
    private Vector3             currVec;
    private int                 iFrame;
    private bool                bStart;
    private float               fT, fA;

    void    Awake()
    {
        bStart = false;
        StartCoroutine(StartOn());
        fT = Random.Range(0.02f, 0.04f);
        fA = Random.Range(0.25f, 0.3f);
    }
    
    private IEnumerator     StartOn()
    {
        // A float range, so each instance waits its own 0 to 1 second before it starts bobbing.
        yield return new WaitForSeconds(Random.Range(0f, 1f));
        bStart = true;
    }
    
    void    Update()
    {
        if (bStart)
        {
            currVec = transform.localPosition;
            // Adds a sine step to y each frame, so y swings back and forth around a point. One
            // cycle takes 2π/fT frames, about 209 at fT 0.03. The motion is counted in frames, not
            // seconds.
            currVec.y = currVec.y + Mathf.Sin(iFrame * fT) * fA;
            iFrame++;
            transform.localPosition = currVec;
        }
    }
    
}
