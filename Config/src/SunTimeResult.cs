/*
 * Holds a sunrise and a sunset time, fixed at construction and exposed through read-only
 * properties; nothing checks one against the other.
 */
using System;

namespace Config
{
    public class SunTimeResult
    {
        private DateTime sunriseTime;
        private DateTime sunsetTime;

        public SunTimeResult(DateTime sunrise, DateTime sunset)
        {
            sunriseTime = sunrise;
            sunsetTime = sunset;
        }

        public DateTime SunriseTime
        {
            get { return sunriseTime; }
        }

        public DateTime SunsetTime
        {
            get { return sunsetTime; }
        }
    }
}
