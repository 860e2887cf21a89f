/*
 * Turns a duration in seconds into a colon-separated clock string, using 360-day years and 30-day
 * months. DigitalTimeConverter splits the seconds into units, and UpdateTimerLength formats them
 * from the largest non-zero unit down to seconds, always showing at least minutes and seconds.
 */
using UnityEngine;

public class TimeConvertor : MonoBehaviour
{
    private const int AYearSec = 31104000;//360 days
    private const int AMonthSec = 2592000;//30 days, 
    private const int ADaySec = 86400;
    private const int AnHourSec = 3600;
    //3600 hr
    private const int AMinSec = 60;
    //one minute, 60 sec


    public static string DigitalTimeConverter(int timeDuration)
    {
        int dur = timeDuration;

        // Each unit is the remainder below the next larger unit, divided by its own size, so 3725
        // s gives 1 hour, 2 minutes and 5 seconds. Negative input gives negative parts, so -90
        // comes out as -01:-30.
        int yearCompute = dur / AYearSec;
        int monthCompute = (dur % AYearSec) / AMonthSec;
        int dayCompute = (dur % AMonthSec) / ADaySec;
        int hourCompute = (dur % ADaySec) / AnHourSec;
        int minCompute = (dur % AnHourSec) / AMinSec;
        int secCompute = dur % AMinSec;

        return UpdateTimerLength(yearCompute, monthCompute, dayCompute, hourCompute, minCompute, secCompute);
    }



    public static string UpdateTimerLength(int yearTime, int monthTime, int dayTime, int hourTime, int minuteTime, int secondTime)
    {
        bool hasLeadingUnit = false;
        string result = "";
        //The Year length is at least 1, Year:month:day 
        if (yearTime != 0)
        {
            // Once a leading unit is found, every smaller unit is appended, zeros included;
            // exactly one year gives 01:00:00:00:00:00.
            result = yearTime.ToString("00");
            hasLeadingUnit = true;
        }
        if (!hasLeadingUnit && monthTime != 0)
        {
            result = monthTime.ToString("00");
            hasLeadingUnit = true;
        }
        else if (hasLeadingUnit)
        {
            result += ":" + monthTime.ToString("00");
        }

        if (!hasLeadingUnit && dayTime != 0)
        {
            result = dayTime.ToString("00");
            hasLeadingUnit = true;
        }
        else if (hasLeadingUnit)
        {
            result += ":" + dayTime.ToString("00");
        }

        //The date is at least 1, day:hour:min
        if (!hasLeadingUnit && hourTime != 0)
        {
            result = hourTime.ToString("00");
            hasLeadingUnit = true;
        }
        else if (hasLeadingUnit)
        {
            // With 3725 s, hours start the string as 01 and the result is 01:02:05.
            result = result + ":" + hourTime.ToString("00");
        }

        // Minutes always appear: with no larger unit they start the string, so 90 s gives 01:30
        // and 5 s gives 00:05.
        if (!hasLeadingUnit)
        {
            result = minuteTime.ToString("00");
            hasLeadingUnit = true;
        }
        else if (hasLeadingUnit)
        {
            result = result + ":" + minuteTime.ToString("00");
        }
        if (!hasLeadingUnit)
        {
            result = "00:" + secondTime.ToString("00");
            hasLeadingUnit = true;
        }
        else if (hasLeadingUnit)
        {
            result = result + ":" + secondTime.ToString("00");
        }

        return result;
    }

}
