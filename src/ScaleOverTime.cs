using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Eases the transform's local scale from its starting value to newScale over duration seconds,
/// then raises scaleFinished. It starts by itself unless autoStart is off. ResetScale returns to
/// the scale captured in Start.
/// </summary>
public class ScaleOverTime : MonoBehaviour
{
    [SerializeField] private bool autoStart = true;
    public float duration = 1f;
    public Vector3 newScale = Vector3.one;
    float elapsedTime;
    Vector3 initScale;

    public UnityEvent scaleFinished;

    private void Start()
    {
        initScale = transform.localScale;
        if (autoStart)
        {
            StartScale();
        }
    }

    IEnumerator Scale()
    {
        elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            float lerp = elapsedTime / duration;
            // SmoothStep eases both ends: with duration 1, the scale is 15.6% of the way at 0.25
            // seconds and halfway at 0.5 seconds.
            lerp = Mathf.SmoothStep(0f, 1f, lerp);
            transform.localScale = Vector3.Lerp(initScale, newScale, lerp);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        scaleFinished.Invoke();
    }

    public void StartScale()
    {
        StartCoroutine("Scale");
    }

    public void ResetScale()
    {
        transform.localScale = initScale;
    }
}
