/*
 * Keeps score statistics for each map in UserPrefs and shows them in an animated popup. SetScore
 * records a finished game: it shifts a fixed-length score history, updates the best, daily and
 * average values, and reports to PlayCenter. Init reads those same keys for currentMap and fills
 * the bars and labels. Every key starts with the map name, so each map's stats stay separate.
 * Show, BtnLeft and BtnRight set currentMap and then call Init to redraw.
 */
using UnityEngine;
using System;

public class StatsManager : MonoBehaviour
{
    /// <summary>
    /// Score history bars. The scores array needs at least as many labels, since Init indexes both
    /// arrays with the same i.
    /// </summary>
    public UISlider[] bars;    

    public UILabel[] scores;
    
    public UILabel mapName;

    public UILabel bestScore;

    public UILabel dailyScore;
    public UILabel avarageScore;

    public UILabel totalPlay;

    public UILabel oldDay;

    [UnityEngine.HideInInspector()]
    public bool popupState = false;

    private Animator anim;

    Maps currentMap;

    private static StatsManager _ins;
    /// <summary>
    /// Finds the scene instance on first access and caches it for later calls.
    /// </summary>
    public static StatsManager ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = GameObject.FindObjectOfType<StatsManager>();
            }
            return _ins;
        }
    }

    void Start()
    {
        anim = GetComponent<Animator>();
        // Start runs before Show has set currentMap, so the panel first fills with the enum's
        // default map.
        Init();
    }

    void Init()
    {
        // Largest stored history score. It scales the bars so the best game fills its bar.
        int maxScore = 0;
        for (int i = 0; i < bars.Length; i++)
        {
            int score = UserPrefs.GetInt(currentMap + "ScoreStats_" + i, -1);
            if (score > maxScore)
            {
                maxScore = score;
            }
        }

        for (int i = 0; i < bars.Length; i++)
        {
            int score = UserPrefs.GetInt(currentMap+"ScoreStats_" + i, 0);
            // Scores of zero or less give a bar value of 0 without dividing, so a zero maxScore is
            // never used as a divisor. For example, a history of 3 and 6 gives bar values 0.5 and
            // 1.
            float val = (score <= 0) ? 0 : (float)score / maxScore;
            bars[i].value = val;
            scores[i].text = score.ToString();
        }
        // Fills the localized day placeholder with a fixed value.
        oldDay.text = Localization.Get("Day").Replace("%1", "-10");
        totalPlay.text = Localization.Get("TotalPlay") + " : " + UserPrefs.GetInt(currentMap + "TotalPlay", 0).ToString();
        bestScore.text = UserPrefs.GetInt(currentMap + "BestScore", 0).ToString();
        dailyScore.text = UserPrefs.GetInt(currentMap + "DailyScore", 0).ToString();
        avarageScore.text = GetAverageScore(currentMap).ToString();
        mapName.text = Localization.Get(currentMap.ToString());
    }

    public void SetScore(Maps map, int score)
    {
        // Shifts the history one slot toward index 0 and drops the oldest score. With three bars,
        // [a,b,c] becomes [b,c,score].
        for (int i = 1; i < bars.Length; i++)
        {
            UserPrefs.SetInt(map + "ScoreStats_" + (i-1), UserPrefs.GetInt(map + "ScoreStats_" + i, 0));
        }
        UserPrefs.SetInt(map+"ScoreStats_" + (bars.Length-1), score);

        //best
        if (score > UserPrefs.GetInt(map + "BestScore", 0))
        {
            UserPrefs.SetInt(map + "BestScore", score);
        }
        
        //daily
        if (UserPrefs.GetString("Today", string.Empty) == DateTime.Today.ToString())
        {
            if (score > UserPrefs.GetInt(map + "DailyScore", 0))
            {
                UserPrefs.SetInt(map + "DailyScore", score);
            }            
        }
        else
        {
            // The first game of a new day replaces this map's daily score outright.
            UserPrefs.SetInt(map+"DailyScore", score);
            UserPrefs.SetString("Today", DateTime.Today.ToString());
        }

        //average
        int totalGame = UserPrefs.GetInt(map + "TotalPlay", 0) + 1;
        UserPrefs.SetInt(map + "TotalPlay", totalGame);
        int currentAverage = UserPrefs.GetInt(map + "AverageScore", 0);
        // When no running total exists yet, it is rebuilt from the stored average times the
        // earlier games. For example, an average of 10 over 4 games plus a score of 15 gives 55,
        // and 55/5 stores 11. Integer division drops any remainder.
        int totalScore = UserPrefs.GetInt(map + "TotalScore", currentAverage * (totalGame - 1)) + score;
        UserPrefs.SetInt(map + "TotalScore", totalScore);
        int averageScore = totalScore / totalGame;
        UserPrefs.SetInt(map + "AverageScore", averageScore);

        //play center achievements
        if (map == Maps.City)
        {
            PlayCenter.SubmitScore("LEADERBOARD_ID_CITY", score);
        }
        else if (map == Maps.Upstate)
        {
            PlayCenter.SubmitScore("LEADERBOARD_ID_UPSTATE", score);
        }
        else if (map == Maps.Military)
        {
            PlayCenter.SubmitScore("LEADERBOARD_ID_MILITARY", score);
        }
        else if (map == Maps.Airport)
        {
            PlayCenter.SubmitScore("LEADERBOARD_ID_AIRPORT", score);
        }

        // These are separate ifs, so a score of 42 unlocks all three thresholds.
        if (score >= 7)
        {
            PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_SCORE_7");
        }
        if (score >= 21)
        {
            PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_SCORE_21");
        }
        if (score >= 42)
        {
            PlayCenter.UnlockAchievement("ACHIEVEMENT_ID_SCORE_42");
        }
    }
        
    public int GetHighScore(Maps map)
    {
        return UserPrefs.GetInt(map.ToString() + "BestScore", 0);
    }

    public int GetDailyScore(Maps map)
    {
        // Returns 0 when the last recorded game was not today.
        if (UserPrefs.GetString("Today", string.Empty) == DateTime.Today.ToString())
        {
            return UserPrefs.GetInt(map.ToString() + "DailyScore", 0);
        }

        return 0;
    }

    public int GetAverageScore(Maps map)
    {
        return UserPrefs.GetInt(map+"AverageScore", 0);
    }

    public void Show()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BUTTON);

        // Opens on the map currently selected in MainManager before redrawing.
        currentMap = MainManager.currentMap;
        Init();

        popupState = true;
        anim.Play("PopupOpen");
    }

    public void Close()
    {
        SoundManager.ins.PlayFromPool(AudioType.UI_BACK);

        popupState = false;
        anim.Play("PopupClose");
    }

    public void BtnLeft()
    {
        // Cycles backward through City, Upstate, Military and Airport, wrapping around. Any other
        // map goes to Airport.
        if (currentMap == Maps.Airport)
        {
            currentMap = Maps.Military;
        }
        else if (currentMap == Maps.Military)
        {
            currentMap = Maps.Upstate;
        }
        else if (currentMap == Maps.Upstate)
        {
            currentMap = Maps.City;
        }
        else
        {
            currentMap = Maps.Airport;
        }
        Init();
    }

    public void BtnRight()
    {
        // Cycles forward through the same order. Any other map goes to City.
        if (currentMap == Maps.City)
        {
            currentMap = Maps.Upstate;
        }
        else if (currentMap == Maps.Upstate)
        {
            currentMap = Maps.Military;
        }
        else if (currentMap == Maps.Military)
        {
            currentMap = Maps.Airport;
        }
        else
        {
            currentMap = Maps.City;
        }
        Init();
    }
}
