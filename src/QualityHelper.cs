/// <summary>
/// Quality level of the build; a desktop build is high quality.
/// </summary>
public static class QualityHelper
{
    public static bool IsLowQuality()
    {
        return false;
    }

    public static bool IsMediumQuality()
    {
        return false;
    }

    public static bool IsHighQuality()
    {
        return true;
    }
}
