/*
 * Scales the object up from zero to fScaleTarget in X and Y, with Z held at 0, after waiting
 * fWaitTime. Start hides it and launches the FadeIn coroutine, which then removes this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class M3FadeBGBlockIn : MonoBehaviour
{
    private float m_fTime = 0f;

    public float fFadeTime = 1f;
    public float fWaitTime = 0.1f;
    public float fScaleTarget = 1f;

    // Use this for initialization
    void Start () {
        gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
        StartCoroutine("FadeIn");
    }

    private IEnumerator FadeIn()
    {
        gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
        yield return new WaitForSeconds(fWaitTime);
        float fTimeCount = 0;
        // Runs until the count passes 1.05 times fFadeTime, so the weight briefly exceeds 1.
        while (fTimeCount < (fFadeTime * 1.05f))
        {
            float fWeight = fTimeCount / fFadeTime;
            // Maps weight 0..1 onto 0..90 degrees in radians for ease-out; weight 0.5 gives
            // sin(45°) ≈ 0.707.
            fWeight = Mathf.Sin((90 * fWeight) / 180 * 3.1415956f);
            gameObject.transform.localScale = new Vector3(fScaleTarget * fWeight, fScaleTarget * fWeight, 0);
            fTimeCount += M3Table.sfElapsedTime;
            yield return new WaitForFixedUpdate();
        }
        // Steps the count back down to fFadeTime, easing the scale back toward 1.
        while (fTimeCount > fFadeTime)
        {
            float fWeight = fTimeCount / fFadeTime;
            fWeight = Mathf.Sin((90 * fWeight) / 180 * 3.1415956f);
            gameObject.transform.localScale = new Vector3(fScaleTarget * fWeight, fScaleTarget * fWeight, 0);
            fTimeCount -= M3Table.sfElapsedTime;
            yield return new WaitForFixedUpdate();
        }
        // Snaps to the exact target so leftover step error never remains.
        gameObject.transform.localScale = new Vector3(fScaleTarget, fScaleTarget, 0);
        yield return new WaitForFixedUpdate();

        // Removes only this component; the GameObject keeps its final scale.
        Destroy(this);
        yield break;
    }

    void FixedUpdate () {
        m_fTime += Time.deltaTime;
    }

    void Update()
    {

    }
}
