/*
 * Cycles an Image through switchBetween, moving one sprite on each time the elapsed level time
 * crosses a multiple of changeSpeed seconds. The image is hidden when there are no sprites.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageAnimation : MonoBehaviour
{

	[SerializeField]
	private Image image;
	public Sprite[] switchBetween;
	private int currentSprite = 0;

	private int current;
	public float changeSpeed = 1.0f;

	void Awake()
	{
		image.sprite = switchBetween != null && switchBetween.Length > 0 ? switchBetween[0] : null;
		image.gameObject.SetActive(image.sprite != null);
	}

	void Update()
	{

		if (switchBetween == null || switchBetween.Length == 0)
		{
			return;
		}

		// For example, changeSpeed 0.5 at 1.2 s gives c = 2. The sprite steps only when c changes,
		// so a long frame advances it by one sprite.
		int c = (int)(Time.timeSinceLevelLoad / changeSpeed);

		if (c != current)
		{
			current = c;
			currentSprite = (currentSprite + 1) % switchBetween.Length;
			image.sprite = switchBetween[currentSprite];
		}

	}

	/// <param name="sprites">if sprite is null or empty, will deactivate the game object</param>
	public void setSprites(Sprite[] sprites)
	{
		switchBetween = sprites;
		currentSprite = 0;
		image.sprite = switchBetween != null && switchBetween.Length > 0 ? switchBetween[0] : null;
		image.gameObject.SetActive(image.sprite != null);
	}

}
