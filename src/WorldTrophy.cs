using UnityEngine;

/// <summary>
/// Each time it is enabled, reads the configured world's rating and sets the renderer's shared
/// material: empty, bronze, silver or gold for 0 to 3 stars. Using sharedMaterial swaps the asset
/// itself and makes no per-renderer copy.
/// </summary>
public class WorldTrophy : MonoBehaviour 
{
	[SerializeField] private WorldId world;
	[SerializeField] private Material gold;
	[SerializeField] private Material silver;
	[SerializeField] private Material bronze;
	[SerializeField] private Material empty;

	void OnEnable () 
	{
		var stars = Data.data().worldController.calculateRatingForWorld(world);
		var mesh = GetComponent<MeshRenderer>();

		switch (stars)
		{
			case Rating.notCompleted:
				mesh.sharedMaterial = empty;
                break;
			case Rating.oneStar:
                mesh.sharedMaterial = bronze;
				break;
			case Rating.twoStars:
                mesh.sharedMaterial = silver;
				break;
			case Rating.threeStars:
                mesh.sharedMaterial = gold;
				break;
		}
	}
}
