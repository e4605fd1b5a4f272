/// <summary>
/// Leaderboard identifier strings, one constant for each of the four maps named in the Maps enum.
/// </summary>
public static class Leaderboards
{
    public const string CityScores = "LEADERBOARD_ID_CITY_SCORES";
    public const string UpstateScores = "LEADERBOARD_ID_UPSTATE_SCORES";
    public const string MilitaryScores = "LEADERBOARD_ID_MILITARY_SCORES";
    public const string AirportScores = "LEADERBOARD_ID_AIRPORT_SCORES";
}
