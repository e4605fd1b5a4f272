/// <summary>
/// Constant identifier strings for the nitro, speed, traffic and coin collecting missions.
/// </summary>
public static class Missions
{
    public const string NitroRacer = "MISSION_ID_NITRO_RACER";
    public const string FastDriver = "MISSION_ID_FAST_DRIVER";
    public const string TrafficMonster = "MISSION_ID_TRAFFIC_MONSTER";
    public const string CoinCollector = "MISSION_ID_COIN_COLLECTOR";
}
