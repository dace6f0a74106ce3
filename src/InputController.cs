/*
 * Turns the first touch into swipe events that other code reads through the static Instance. Each
 * Update clears the previous swipe and records where a touch began. When a touch that has moved at
 * least swipeDistance ends, its direction is stored for that frame only. IsTouchHandled tells
 * whether the current touch has already gone far enough to count as a swipe.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
    public enum InputType { SwipeLeft, SwipeRight, SwipeUp, SwipeDown }

    public static InputController Instance;

    // How far a touch must travel to be a swipe, in pixels
    public float swipeDistance = 50f;

    private Vector2 touchStart;
    private bool hasInput;
    private InputType input;

    public bool IsTouchHandled
    {
        get;
        private set;
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        // Cleared every frame, so IsInput reports a swipe only during the frame in which the touch
        // ended.
        hasInput = false;

        if (Input.touchCount == 0)
        {
            return;
        }

        // Only the first touch is read, and any others are ignored.
        Touch touch = Input.touches[0];

        if (touch.phase == TouchPhase.Began)
        {
            touchStart = touch.position;
            // A new touch starts out not handled until it moves far enough.
            IsTouchHandled = false;
            return;
        }

        Vector2 delta = touch.position - touchStart;

        if (delta.magnitude < swipeDistance)
        {
            return;
        }

        // Set while the finger is still moving, before release. A touch that ends under the
        // threshold leaves it false and produces no swipe.
        IsTouchHandled = true;

        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            hasInput = true;

            // The larger axis decides, with ties going horizontal. A delta of (-80, 30) is
            // SwipeLeft, and (20, -60) is SwipeDown, since screen y grows upward.
            if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
            {
                input = delta.x < 0 ? InputType.SwipeLeft : InputType.SwipeRight;
            }
            else
            {
                input = delta.y < 0 ? InputType.SwipeDown : InputType.SwipeUp;
            }
        }
    }

    public bool IsInput(InputType type)
    {
        return hasInput && input == type;
    }
}
