// Stand-in for the UnbiasedTime plugin (a clock the player cannot cheat by changing the device's time).
using System;

public class UnbiasedTime
{
    public static readonly UnbiasedTime Instance = new UnbiasedTime();

    /// <summary>Added to the machine's clock: the device's time moving on.</summary>
    public TimeSpan offset = TimeSpan.Zero;

    public DateTime Now() { return DateTime.Now + offset; }
}
