public class UtcToTime
{
    /// <summary>
    /// The time left as hours:minutes:seconds; hours may pass 24, and below zero shows zero.
    /// </summary>
    public static string Seconds(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }

        return $"{seconds / 3600:00}:{seconds / 60 % 60:00}:{seconds % 60:00}";
    }
}
