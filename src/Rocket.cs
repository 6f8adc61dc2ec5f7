/*
 * Cycles the rocket through variations 1 to 3 every variationTime seconds, wrapping from 3 back to
 * 1. Each variation shows only its matching model and reassigns the red, blue and yellow station
 * types.
 */
using UnityEngine;

public class Rocket : MonoBehaviour {

	[SerializeField]
	private Station redStation;
	[SerializeField]
	private Station blueStation;
	[SerializeField]
	private Station yellowStation;

	[SerializeField]
	private GameObject variation1;
	[SerializeField]
	private GameObject variation2;
	[SerializeField]
	private GameObject variation3;
	[SerializeField]
	private float variationTime;

	private int variation = 0;
	private float time;

	public void setVariation(int variation)
	{
		// Out-of-range input wraps around: 0 becomes 3 and 4 becomes 1.
		variation = variation < 1 ? 3 : (variation > 3 ? 1 : variation);
		this.variation = variation;

		variation1.SetActive(variation == 1);
		variation2.SetActive(variation == 2);
		variation3.SetActive(variation == 3);

		// Each variation gives the stations a different permutation of types 0 to 2. For example,
		// variation 2 gives red 2, blue 0 and yellow 1.
		redStation.type = variation == 1 ? 0 : (variation == 2 ? 2 : 1);
		blueStation.type = variation == 1 ? 1 : (variation == 2 ? 0 : 2);
		yellowStation.type = variation == 1 ? 2 : (variation == 2 ? 1 : 0);
	}

	// Use this for initialization
	void Start ()
	{
		setVariation(1);
	}
	
	// Update is called once per frame
	void Update ()
	{
		time += Time.deltaTime;

		if (time > variationTime)
		{
			// Subtracting keeps the leftover time, so the period does not drift.
			time -= variationTime;
			setVariation(variation + 1);
		}
	}
}
