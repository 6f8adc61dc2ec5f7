/// <summary>
/// Star rating from 0 (not completed) to 3, so values can be compared numerically.
/// </summary>
public enum Rating
{
    notCompleted = 0,
    oneStar = 1,
    twoStars = 2,
    threeStars = 3
}
