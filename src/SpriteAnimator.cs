/*
 * Cycles through a sprite array on either a UI Image or a SpriteRenderer, with the target chosen
 * by isImage in Awake. A coroutine started in OnEnable shows each frame for frameDelay seconds and
 * either loops or stops on the last frame. OnDisable stops the coroutine and shows the first frame
 * again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimator : MonoBehaviour
{
    public Sprite[] frames;
    public float frameDelay = 0.2f;
    public bool loop = false;
    [SerializeField] private bool isImage = true;
    private Image image;
    private SpriteRenderer spriteImage;
    private Coroutine animCoroutine;

    void Awake()
    {
        // Only the chosen component is cached; the other reference stays null.
        if (isImage)
            image = GetComponent<Image>();
        else
            spriteImage = GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        if (frames != null && frames.Length > 0)
        {
            // Stops any earlier run so two coroutines never write frames at once.
            if (animCoroutine != null)
                StopCoroutine(animCoroutine);

            animCoroutine = StartCoroutine(PlayAnimation());
        }
    }

    void OnDisable()
    {
        if (animCoroutine != null)
        {
            StopCoroutine(animCoroutine);
            animCoroutine = null;
        }

        // Restoring frame 0 leaves the object in its rest pose, and the next enable starts from
        // the beginning.
        if (isImage && frames != null && frames.Length > 0 && image != null)
            image.sprite = frames[0];
        else if (frames != null && frames.Length > 0 && spriteImage != null)
            spriteImage.sprite = frames[0];
    }

    private IEnumerator PlayAnimation()
    {
        int index = 0;

        while (true)
        {
            if (isImage)
                image.sprite = frames[index];
            else
                spriteImage.sprite = frames[index];

            // WaitForSeconds uses scaled time, so the animation freezes when timeScale is zero.
            yield return new WaitForSeconds(frameDelay);

            index++;
            // With 4 frames and no loop, frames 0 to 3 are shown, and after the last wait the loop
            // ends on frame 3.
            if (index >= frames.Length)
            {
                if (loop)
                    index = 0;
                else
                    break;
            }
        }
        // Clearing the handle means OnEnable and OnDisable do not try to stop a finished
        // coroutine.
        animCoroutine = null;
    }
}
