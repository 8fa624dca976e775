using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Fades the CanvasGroup beside it from fromAlpha to toAlpha (the other way when isInverse) over
/// fadeTime each time it is enabled, then disables itself and raises onFadeEnd.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class TweenFade : MonoBehaviour
{
    public float fadeTime = 0.5f;
    public float defaultFadeTime = 0.5f;
    public bool isInverse;
    public float fromAlpha = 0f;
    public float toAlpha = 1f;
    public UnityEvent onFadeEnd = new UnityEvent();

    private CanvasGroup m_CanvasGroup;
    private float m_Elapsed;

    private void Awake()
    {
        m_CanvasGroup = GetComponent<CanvasGroup>();
    }

    private void OnEnable()
    {
        m_Elapsed = 0f;
        m_CanvasGroup.alpha = isInverse ? toAlpha : fromAlpha;
    }

    private void Update()
    {
        m_Elapsed += Time.deltaTime;
        float progress = fadeTime > 0f ? Mathf.Clamp(m_Elapsed / fadeTime, 0f, 1f) : 1f;
        float start = isInverse ? toAlpha : fromAlpha;
        float end = isInverse ? fromAlpha : toAlpha;
        m_CanvasGroup.alpha = start + (end - start) * progress;
        if (progress >= 1f)
        {
            enabled = false;
            onFadeEnd.Invoke();
        }
    }

    /// <summary>
    /// Fades from the present alpha to nothing over the given seconds, then the fade time is the
    /// default again.
    /// </summary>
    public IEnumerator FadeOutCoroutine(float seconds)
    {
        fadeTime = seconds;
        float start = m_CanvasGroup.alpha;
        for (float elapsed = 0f; elapsed < seconds; elapsed += Time.deltaTime)
        {
            m_CanvasGroup.alpha = start * (1f - elapsed / seconds);
            yield return null;
        }
        m_CanvasGroup.alpha = 0f;
        fadeTime = defaultFadeTime;
    }
}
