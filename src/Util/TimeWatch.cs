/*
 * A stopwatch: start, reset, and the seconds elapsed while running.
 */
using System.Diagnostics;

namespace Util
{
    public class TimeWatch
    {
        public void start()
        {
            watch_.Start();
        }

        public void reset()
        {
            watch_.Reset();
        }

        /** \brief Seconds counted since the last reset */
        public double getTimeDelta()
        {
            return watch_.Elapsed.TotalSeconds;
        }

        private readonly Stopwatch watch_ = new Stopwatch();
    }
}
