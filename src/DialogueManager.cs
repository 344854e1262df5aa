/*
 * Shows queued dialogue lines one at a time with a typewriter effect. Show loads the list and
 * starts the first line, and Update reveals characters in proportion to elapsed time while the box
 * is shown. Each Interact call moves to the next line and restarts the reveal, or hides the box
 * once the queue is empty.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DialogueManager : MonoBehaviour, IInteractable
{
    [SerializeField]
    private GameObject dialogueBox;

    private float _textAppearStartTime;
    private string _text;
    private Vector3 _dialogueOrigin;
    private float _animationTime;
    private bool _isShown;
    private Queue<string> _dialogueQueue;
    private TextMeshProUGUI _textMeshProUGUI;

    /// <summary>
    /// Seconds per character, so a 50-character line takes 2 seconds to appear fully.
    /// </summary>
    private float letterAppearTime = 0.04f;

    public void Awake()
    {
        _textMeshProUGUI = dialogueBox.GetComponentInChildren<TextMeshProUGUI>();
    }

    public void Update()
    {
        if (!_isShown)
        {
            return;
        }

        float elapsed = Time.time - _textAppearStartTime;
        // Mathf.Lerp clamps its factor to 0..1, so once elapsed passes _animationTime the full
        // text stays shown; for example, 10 characters over 0.4 s at 0.2 s elapsed gives 5.
        int visibleLength = Convert.ToInt32(Mathf.Lerp(0f, _text.Length, elapsed / _animationTime));
        string shownText = _text.Substring(0, visibleLength);
        if (visibleLength < _text.Length)
        {
            // Keep the rest of the text in place but invisible so the layout doesn't shift
            shownText = shownText + "<color=#FFFFFF00>" + _text.Substring(visibleLength, _text.Length - shownText.Length) + "</color>";
        }
        _textMeshProUGUI.text = shownText;
    }

    public void Show(Vector3 dialogueOrigin, List<string> dialogueList)
    {
        _isShown = true;
        // dialogueList must hold at least one line, since Dequeue throws on an empty queue.
        _dialogueQueue = new Queue<string>(dialogueList);
        _text = _dialogueQueue.Dequeue();
        _textAppearStartTime = Time.time;
        _animationTime = _text.Length * letterAppearTime;
        _dialogueOrigin = dialogueOrigin;
        dialogueBox.SetActive(_isShown);
    }

    public void Hide()
    {
        _isShown = false;
        dialogueBox.SetActive(_isShown);
    }

    public void Interact(Player player, out bool wasDestroyed)
    {
        wasDestroyed = false;
        Debug.Log("Interract");
        if (_dialogueQueue == null)
        {
            return;
        }
        // On an empty queue TryDequeue sets _text to null, so Hide must clear _isShown before the
        // next Update reads it.
        if (!_dialogueQueue.TryDequeue(out _text))
        {
            Hide();
            return;
        }
        _textAppearStartTime = Time.time;
        _animationTime = _text.Length * letterAppearTime;
    }

    public void ShowInfo()
    {
    }

    public void HideInfo()
    {
    }
}
