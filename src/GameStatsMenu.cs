using UnityEngine;
using UnityEngine.UI;

// Displays all current playtime stats

public sealed class GameStatsMenu : MonoBehaviour
{
    [SerializeField]
    private Pop personPop;

    [SerializeField]
    private Pop timePop;

    // Turn off the game stats menu and associated pops
    public void hide()
    {
        // Already hidden, so return early rather than rerun the fade and both pop calls.
        if (!gameObject.activeSelf)
        {
            return;
        }

        GetComponent<Fade>().fadeOut();
        personPop.perform(0.0f, true);
        timePop.perform(0.0f, true);
    }
}
