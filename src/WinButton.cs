using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WinButton : MonoBehaviour
{
    void OnEnable()
    {
        // A listener is added on every enable and never removed, so enabling the button more than
        // once adds more listeners.
        GetComponent<Button>().onClick.AddListener(delegate
            {
                // Resumes from pause first, then wins the level.
                LevelControl.levelControl().gameUI.resumeFromPause();
                LevelControl.levelControl().winLevel();
            });
    }
}
