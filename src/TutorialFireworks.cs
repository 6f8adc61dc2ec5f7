/*
 * Turns on the fireworks objects one at a time, in array order, 0.2 seconds apart, in a coroutine
 * on this component.
 */
using UnityEngine;
using System.Collections;

public sealed class TutorialFireworks : MonoBehaviour
{
    [SerializeField]
    GameObject[] fireworks;
	
    public void showFireworks()
    {
        StartCoroutine(showFireworksRoutine());
    }

    public IEnumerator showFireworksRoutine()
    {
        var fireworksLength = fireworks.Length;

        for (int i = 0; i < fireworksLength; i++)
        {
            fireworks[i].SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }
    }
}
