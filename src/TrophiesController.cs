/*
 * On start, colors each trophy mesh by its world's rating. Index i maps to WorldId(i + 1), so
 * trophies[0] shows world 1.
 */
using UnityEngine;

public class TrophiesController : MonoBehaviour
{
    [SerializeField]
    WorldController worldController;
    [SerializeField]
    Material bronze;
    [SerializeField]
    Material silver;
    [SerializeField]
    Material gold;
    [SerializeField]
    MeshRenderer[] trophies;


    void Start()
    {
        for(int i = 0, j = trophies.Length; i < j; i++)
        {
            var trophy = trophies[i];
            updateTrophy(trophy, new WorldId(i + 1));
        }
    }


    void updateTrophy(MeshRenderer trophy, WorldId worldId)
    {
        var rating = worldController.calculateRatingForWorld(worldId);
        // A notCompleted rating (0) hides the trophy, and no material is assigned for it.
        trophy.gameObject.SetActive(rating > 0);

        switch (rating)
        {
            case Rating.oneStar:
                trophy.material = bronze;
                break;
            case Rating.twoStars:
                trophy.material = silver;
                break;
            case Rating.threeStars:
                trophy.material = gold;
                break;
        }

        // Reading renderer.material gives each renderer its own material copy, so each trophy gets
        // its own random shine offset.
        trophy.material.SetFloat("_ShineOffset", Random.Range(0f, 1f));
    }
}
