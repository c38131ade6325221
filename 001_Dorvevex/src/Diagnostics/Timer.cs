/*
 * Measures elapsed wall-clock time between Start and Stop using DateTime.Now. The span is computed
 * only in Stop, so Time and Milliseconds read 0 until the first Stop and keep the last measured
 * span afterwards. ToString gives seconds, such as "1.5 seconds".
 */
using System;
using System.Globalization;

namespace Dorvevex.Diagnostics
{
    public class Timer
    {
        public void Start()
        {
            this._start = DateTime.Now;
        }

        public void Stop()
        {
            this._stop = DateTime.Now;
            this._span = new TimeSpan(this._stop.Ticks - this._start.Ticks);
        }

        public double Time
        {
            get { return this._span.TotalSeconds; }
        }

        public double Milliseconds
        {
            get { return this._span.TotalMilliseconds; }
        }

        public override string ToString()
        {
            return Time.ToString(CultureInfo.InvariantCulture) + " seconds";
        }

        private DateTime _start;
        private DateTime _stop;
        private TimeSpan _span = new TimeSpan(0);
    }
}
