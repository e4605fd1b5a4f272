/// <summary>
/// Achievement identifier strings held as constants: NonStop, Monster and Best each come in three
/// tiers, plus single Police and Tank entries. Because they are const, each value is fixed and
/// usable in switch cases.
/// </summary>
public static class Achievements
{
    public const string NonStop1 = "ACHIEVEMENT_ID_NONSTOP1";
    public const string Monster10 = "ACHIEVEMENT_ID_MONSTER10";
    public const string Best7 = "ACHIEVEMENT_ID_BEST7";
    public const string NonStop3 = "ACHIEVEMENT_ID_NONSTOP3";
    public const string Monster50 = "ACHIEVEMENT_ID_MONSTER50";
    public const string Best21 = "ACHIEVEMENT_ID_BEST21";
    public const string NonStop6 = "ACHIEVEMENT_ID_NONSTOP6";
    public const string Monster100 = "ACHIEVEMENT_ID_MONSTER100";
    public const string Best42 = "ACHIEVEMENT_ID_BEST42";
    public const string Police = "ACHIEVEMENT_ID_POLICE";
    public const string Tank = "ACHIEVEMENT_ID_TANK";
}
