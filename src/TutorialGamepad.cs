/*
 * Shows tutorial hints on two ImageAnimation gamepad pictures: the left one shows the trigger and
 * the right one shows the button. The current State decides which sprites each side cycles
 * through. setState and setStateByString refresh the pictures only when the state actually
 * changes. While the trigger hint is shown, Update watches the Alt button: holding it switches to
 * the trigger-down-plus-button hint, and releasing it switches back.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialGamepad : MonoBehaviour
{
    [SerializeField]
    private ImageAnimation leftGamepad;
    [SerializeField]
    private ImageAnimation rightGamepad;

    [SerializeField]
    private Sprite controllerTrigger;
    [SerializeField]
    private Sprite controllerTriggerRed;
    [SerializeField]
    private Sprite controllerTriggerDown;
    [SerializeField]
    private Sprite controllerButton;
    [SerializeField]
    private Sprite controllerButtonRed;

    /// <summary>
    /// Because setState ignores an unchanged state, Start calls updateState directly to clear both
    /// pictures for the initial none state.
    /// </summary>
    private State state = State.none;

    [System.Serializable]
    public enum State
    {
        showPressButton,
        showPressTrigger,
        showPressButtonAfterTrigger,
        none
    }

    void Start()
    {
        updateState();
    }

    void Update()
    {
        switch (state)
        {
            // showPressButton and none watch no input, so they change only through setState.
            case State.showPressButton:
                break;
            case State.showPressTrigger:
                if (Input.GetButton("Alt"))
                {
                    setState(State.showPressButtonAfterTrigger);
                }
                break;
            case State.showPressButtonAfterTrigger:
                if ( ! Input.GetButton("Alt"))
                {
                    setState(State.showPressTrigger);
                }
                break;
        }
    }

    /// <summary>
    /// Accepts only the exact enum member names. Any other string, including null, throws.
    /// </summary>
    public void setStateByString(string state)
    {
        State newState;
        switch (state)
        {
            case "showPressButton":
                newState = State.showPressButton;
                break;
            case "showPressTrigger":
                newState = State.showPressTrigger;
                break;
            case "showPressButtonAfterTrigger":
                newState = State.showPressButtonAfterTrigger;
                break;
            case "none":
                newState = State.none;
                break;
            default:
                throw new System.Exception();
        }
        setState(newState);
    }

    public void setState(State state)
    {
        if (state == this.state)
        {
            return;
        }

        this.state = state;
        updateState();
    }

    private void updateState()
    {
        switch (state)
        {
            case State.showPressButton:
                // Passing null hides that picture, and a two-sprite array makes it alternate
                // between normal and red.
                leftGamepad.setSprites(null);
                rightGamepad.setSprites(new Sprite[] { controllerButton, controllerButtonRed });
                break;
            case State.showPressButtonAfterTrigger:
                leftGamepad.setSprites(new Sprite[] { controllerTriggerDown });
                rightGamepad.setSprites(new Sprite[] { controllerButton, controllerButtonRed });
                break;
            case State.showPressTrigger:
                leftGamepad.setSprites(new Sprite[] { controllerTrigger, controllerTriggerRed });
                rightGamepad.setSprites(null);
                break;
            case State.none:
                leftGamepad.setSprites(null);
                rightGamepad.setSprites(null);
                break;
        }
    }
}
