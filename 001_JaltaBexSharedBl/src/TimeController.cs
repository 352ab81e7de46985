/*
 * Provides a manually driven clock. Time returns a stored value that changes only through Set or
 * the Add methods, never on its own. The parameterless constructor starts it at the current UTC
 * time.
 */
using System;

namespace JaltaBex.Shared.Bl
{
    public class TimeController : ITimeController, ITimeReader
    {
        private DateTime _time;

        public TimeController(DateTime time)
        {
            _time = time;
        }

        public TimeController()
        {
            _time = DateTime.UtcNow;
        }

        public void Set(DateTime time)
        {
            _time = time;
        }

        public void AddMilliseconds(double miliseconds)
        {
            _time = _time.AddMilliseconds(miliseconds);
        }

        public void AddSeconds(double seconds)
        {
            _time = _time.AddSeconds(seconds);
        }

        public void AddMinutes(double minutes)
        {
            _time = _time.AddMinutes(minutes);
        }

        public DateTime Time
        {
            get { return _time; }
        }
    }
}
