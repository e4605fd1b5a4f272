// Stand-in for the local-notification plugin: keeps the scheduled notifications in memory.
using System.Collections.Generic;

public static class Notification
{
    public class Scheduled
    {
        public int id;
        public long delay;
        public string title, message;
    }

    public static readonly List<Scheduled> scheduled = new List<Scheduled>();
    private static int lastId;

    public static int scheduleNotification(long delay, string title, string message, string ticker, string tag, string smallIcon, string largeIcon, int color)
    {
        var n = new Scheduled { id = ++lastId, delay = delay, title = title, message = message };
        scheduled.Add(n);
        return n.id;
    }

    public static void cancelNotification(int id) { scheduled.RemoveAll(n => n.id == id); }
}
