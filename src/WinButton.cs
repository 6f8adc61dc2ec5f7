/*
 * On click, resumes from pause and then wins the level through the static LevelControl accessor.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WinButton : MonoBehaviour
{
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(delegate
            {
                LevelControl.levelControl().gameUI.resumeFromPause();
                LevelControl.levelControl().winLevel();
            });
    }
}
