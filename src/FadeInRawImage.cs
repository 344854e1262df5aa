/*
 * Fades the assigned RawImage from fully opaque to transparent over fadeDuration seconds on start,
 * then deactivates the image's GameObject.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadeInRawImage : MonoBehaviour
{
    [SerializeField] private float fadeDuration = 1f;
    [SerializeField] private RawImage rawImage;

    private void Start()
    {
        StartCoroutine(FadeOut());
    }

    private IEnumerator FadeOut()
    {
        var elapsed = 0f;
        var c = rawImage.color;

        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            // Clamping keeps alpha at 0 when the last frame overshoots the duration.
            var t = Mathf.Clamp01(elapsed / fadeDuration);
            c.a = Mathf.Lerp(1f, 0f, t);
            rawImage.color = c;
            yield return null;
        }

        c.a = 0f;
        rawImage.color = c;

        rawImage.gameObject.SetActive(false);
    }
}
