/*
 * Grants one daily-visit increment per day-of-month change, remembering the last counted day in
 * PlayerPrefs and bumping the daily save param when it differs.
 */
using UnityEngine;

public class DailyMissions : MonoBehaviour
{
    public DailyMissions()
    {
    }

    public static void TryIncrease()
    {
        int new_day = System.DateTime.Now.Day;
        int old_day = PlayerPrefs.GetInt("daily_day", -1);
        if (old_day == new_day)
        {
            return;
        }
        PlayerPrefs.SetInt("daily_day", new_day);
        GameSave.ChangeParam(GameSave.Params.daily);
    }

    public static long GetTimeToNextReward()
    {
        int new_day = System.DateTime.Now.Day;
        int old_day = PlayerPrefs.GetInt("daily_day", -1);
        // A different stored day, including the -1 default on a first run, means today's reward is
        // still available, so the wait is 0.
        if (new_day != old_day)
            return 0;

        System.DateTime date = System.DateTime.Now;
        // At 18:00 this is 24 - 18 = 6 hours to midnight, returned as 21600 seconds.
        double time_to_next_day = 24 - date.TimeOfDay.TotalHours;
        return (long)(time_to_next_day * 60 * 60);
    }
}
