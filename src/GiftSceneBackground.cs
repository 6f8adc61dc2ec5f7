using UnityEngine;

/// <summary>
/// Every member here is currently empty or unused.
/// </summary>
public class GiftSceneBackground : MonoBehaviour {
	private Material material;
	[SerializeField]
	private Texture2D tile2;
	private Vector2 offset;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void setExclamation () {
	}
}
