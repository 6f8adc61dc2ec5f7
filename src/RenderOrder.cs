using UnityEngine;

public class RenderOrder : MonoBehaviour {

	public int order = 2000;

	// Use this for initialization
	void Start ()
	{
		// Sets the queue on the shared material, so every renderer using that material is
		// affected.
		GetComponent<Renderer>().sharedMaterial.renderQueue = order;
	}
}
