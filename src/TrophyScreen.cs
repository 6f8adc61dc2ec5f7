/*
 * Shows an earned trophy: showTrophy sets the mesh and material, builds the localized title and
 * subtitle, then activates the screen. The model index picks the mesh and name key from the
 * parallel arrays trophyModels and trophyNames, and the rating picks the material and wording. An
 * index at or above trophyModels.Length makes each method return early.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

public class TrophyScreen : MonoBehaviour
{
    [SerializeField] Material bronze;
    [SerializeField] Material silver;
    [SerializeField] Material gold;
    [SerializeField] Mesh[] trophyModels;
    [SerializeField] string[] trophyNames;
    [SerializeField] GameObject trophyParent;
    [SerializeField] MeshRenderer trophyRenderer;
    [SerializeField] Text titleLabel;
    [SerializeField] Text subtitleLabel;

    public void showTrophy(int modelIndex, Rating rating)
    {
        if (modelIndex >= trophyModels.Length)
            return;

        setupTrophy(modelIndex, rating);
        // The localized "trophy achieved" text is used as a format string that receives the rated
        // trophy name.
        titleLabel.text = string.Format(Data.data().localizedString("trophy achieved"), trophyName(rating, modelIndex));
        // For notCompleted the description is null, which concatenates as empty, so the subtitle
        // starts with the newline.
        subtitleLabel.text = trophyDescriptionForRating(rating) + "\n" + Data.data().localizedString("trophy view in hq");
        gameObject.SetActive(true);
    }

    public void setupTrophy(int modelIndex, Rating rating)
    {
        if (modelIndex >= trophyModels.Length)
            return;

        var material = materialForRating(rating);
        var model = modelForIndex(modelIndex);

        // sharedMaterial and sharedMesh assign the assets directly, with no per-renderer copies.
        trophyRenderer.sharedMaterial = material;

        trophyRenderer.GetComponent<MeshFilter>().sharedMesh = model;

        trophyParent.SetActive(true);
    }

    /// <summary>
    /// Only trophyModels.Length is checked, so trophyNames must be at least as long. For example,
    /// modelId 2 with twoStars wraps the localized "trophy " + trophyNames[2] in the silverify
    /// format, and notCompleted returns null.
    /// </summary>
    public string trophyName(Rating rating, int modelId)
    {
        if (modelId >= trophyModels.Length)
            return "??";

        var name = Data.data().localizedString("trophy " + trophyNames[modelId]);

        switch (rating)
        {
            case Rating.oneStar:
                return string.Format(Data.data().localizedString("bronzify"), name);
            case Rating.twoStars:
                return string.Format(Data.data().localizedString("silverify"), name);
            case Rating.threeStars:
                return string.Format(Data.data().localizedString("goldify"), name);
        }

        return null;
    }

    public string trophyDescriptionForRating(Rating rating)
    {
        switch (rating)
        {
            case Rating.oneStar:
                return Data.data().localizedString("completed region 1");
            case Rating.twoStars:
                return Data.data().localizedString("completed region 2");
            case Rating.threeStars:
                return Data.data().localizedString("completed region 3");
            default:
                return null;
        }
    }

    Material materialForRating(Rating rating)
    {
        switch (rating)
        {
            case Rating.oneStar:
                return bronze;
            case Rating.twoStars:
                return silver;
            case Rating.threeStars:
                return gold;
            default:
                return null;
        }
    }

    Mesh modelForIndex(int index)
    {
        return trophyModels[index];
    }
}
