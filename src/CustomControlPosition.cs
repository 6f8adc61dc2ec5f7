/*
 * Lets a track switch put its control marker on another transform.
 */
using UnityEngine;

public class CustomControlPosition : MonoBehaviour {
    public Transform position;
}
