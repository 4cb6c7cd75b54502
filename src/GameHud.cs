/// <summary>
/// Turns a status time in seconds into text through Utils.formatSecondsAsTime.
/// </summary>
public static class GameHud {
    public static string FormatStatusTime(float seconds) {
        return Utils.formatSecondsAsTime(seconds);
    }
}
