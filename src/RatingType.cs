/// <summary>
/// Enumerates the two rating categories: fun and difficulty.
/// </summary>
public enum RatingType
{
    Fun,
    Difficulty
}
