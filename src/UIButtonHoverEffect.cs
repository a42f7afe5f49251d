/*
 * Scales a UI element up while it is hovered and back to its starting scale otherwise, using a
 * coroutine loop that runs on unscaled time so it keeps animating while the game is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonHoverEffect : MonoBehaviour
{
    public float maxSize;
    public float interpSpeed;
    Vector3 startScale;
    bool isHovered;

    private void Awake()
    {
        startScale = transform.localScale;
    }

    private void Start()
    {
        StopAllCoroutines();
        StartCoroutine(uiUpdate());
    }

    /// <summary>
    /// Deactivation stops coroutines, so enabling restarts the loop; on first activation Start also
    /// runs, and StopAllCoroutines keeps only one loop alive.
    /// </summary>
    private void OnEnable()
    {
        Start();
    }

    IEnumerator uiUpdate()
    {
        while (true) {
            if (isHovered) {
                if (transform.localScale.x < maxSize * startScale.x) {
                    transform.localScale = Vector3.Lerp(transform.localScale, maxSize * startScale, interpSpeed * Time.unscaledDeltaTime);
                }
            }
            else {
                if (transform.localScale.x > startScale.x) {
                    transform.localScale = Vector3.Lerp(transform.localScale, startScale, interpSpeed * Time.unscaledDeltaTime);
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public void onHoverEnter()
    {
        isHovered = true;
        AudioManager.instance.TryPlaySound("button1", false, true);
    }

    public void onHoverExit()
    {
        isHovered = false;
    }
}
