using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Clock : MonoBehaviour {
	public float start, end;
}
