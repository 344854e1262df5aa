/*
 * Plays the attached clip on repeat, fading volume in at the start of each pass and out before its
 * end so loops blend in and out. Start runs one coroutine that chains a fade-in, a wait on
 * playback time and a fade-out.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioFaderLoop : MonoBehaviour
{
    [SerializeField] private float fadeDuration = 2f;
    [SerializeField] private float maxVolume = 1f;

    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        audioSource.loop = true;
        audioSource.volume = 0f;
    }

    private void Start()
    {
        if (audioSource.clip == null)
        {
            Debug.LogWarning("AudioFaderLoop: No AudioClip assigned.");
            return;
        }

        audioSource.Play();
        StartCoroutine(FadeLoop());
    }

    private IEnumerator FadeLoop()
    {
        var clipLength = audioSource.clip.length;

        while (true)
        {
            yield return StartCoroutine(FadeVolume(0f, maxVolume, fadeDuration));

            // Example: with a 10 s clip and fadeDuration 2, the fade-in covers 0–2 s and this
            // waits until 8 s. The fade-out then covers the last 2 s before looping wraps time
            // back to 0.
            yield return new WaitUntil(() =>
                audioSource.time >= clipLength - fadeDuration
            );

            yield return StartCoroutine(FadeVolume(maxVolume, 0f, fadeDuration));
        }
    }

    private IEnumerator FadeVolume(float start, float end, float duration)
    {
        var elapsed = 0f;
        audioSource.volume = start;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(start, end, elapsed / duration);
            yield return null;
        }

        audioSource.volume = end;
    }
}
