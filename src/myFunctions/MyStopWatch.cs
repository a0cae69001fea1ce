/*
 * Times a span of code by wrapping System.Diagnostics.Stopwatch. Start clears the stored results
 * and restarts the watch, and Stop copies the elapsed time into Milliseconds and TimeSpan for the
 * two string formatters.
 */
using System;

namespace myFunctions
{
	// ****************************** MyStopWatch ***************************************

	public class MyStopWatch
	{
		private System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();

		public float Milliseconds;
		public TimeSpan TimeSpan;

		public void Start()
		{
			this.TimeSpan = TimeSpan.Zero;
			this.Milliseconds = 0;
			watch.Restart();
		}

		public void Stop()
		{
			watch.Stop();
			this.Milliseconds = watch.ElapsedMilliseconds;
			this.TimeSpan = watch.Elapsed;
		}

		public string sSeconds()
		{
			return Functions.FormatTime(TimeSpan);
		}
		public string sMilliSeconds()
		{
			return this.Milliseconds.ToString();
		}
	}
}
