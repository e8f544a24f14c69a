/*
 * Simulates a print job whose progress moves forward on a timer. Start records the start time and
 * schedules a callback every progressIntervalMillis, the first one after a single interval. Each
 * tick adds one percent unless the job is paused; at 100 the tick records the end time and
 * disposes the timer. Cancel, Pause and Resume only set flags that the next tick reads. State
 * copies the current values into a plain PrintJob.
 */
using System;
using System.Threading;

namespace PrinterService.VirtualPrinter
{
	public class VirtualPrintJob : PrintJob
	{
		private bool _started;
		private bool _ended;
		private bool _paused;
		private bool _canceled;
		private Timer _timer;
		private readonly int _progressIntervalMillis;

		/// <summary>
		/// With the default 5000 ms interval, a full run takes 100 ticks, about 500 seconds.
		/// </summary>
		public VirtualPrintJob(string jobId, string filename, string owner, ulong estimatedBuildTimeInMins)
			: this(jobId, filename, owner, estimatedBuildTimeInMins, 5000)
		{
		}

		public VirtualPrintJob(string jobId, string filename, string owner, ulong estimatedBuildTimeInMins,
			int progressIntervalMillis)
		{
			_progressIntervalMillis = progressIntervalMillis;
			JobId = jobId;
			Filename = filename;
			Owner = owner;
			Progress = 0;
			EstimatedBuildTimeInMins = Math.Max(1, estimatedBuildTimeInMins); // to prevent division by 0
			ElapsedBuildTimeInMins = 0;
			SubmitTime = DateTimeUtil.DateTimeToUnixTimestamp(DateTime.Now);
		}

		public void Start()
		{
			StartTime = DateTimeUtil.DateTimeToUnixTimestamp(DateTime.Now);
			_started = true;
			_timer = new Timer(_ =>
			{
				if (!_paused)
				{
					Progress += 1;
					if (Progress >= 100.0)
					{
						EndTime = DateTimeUtil.DateTimeToUnixTimestamp(DateTime.Now);
						_ended = true;
						_timer.Dispose();
					}
				}

				// Cancellation takes effect on the next tick, after that tick's progress step if
				// the job is not paused, so progress can rise once more after Cancel.
				if (_canceled)
				{
					_timer.Dispose();
				}
			}, null, TimeSpan.FromMilliseconds(_progressIntervalMillis),
				TimeSpan.FromMilliseconds(_progressIntervalMillis));
		}

		public void Cancel()
		{
			_canceled = true;
		}

		public void Pause()
		{
			_paused = true;
		}

		public void Resume()
		{
			_paused = false;
		}

		public PrintJob State()
		{
			// Start and end times read as 0 until Start has run and progress has reached 100.
			return new PrintJob
			{
				JobId = JobId,
				Filename = Filename,
				Owner = Owner,
				SubmitTime = SubmitTime,
				StartTime = _started ? StartTime : 0,
				EndTime = _ended ? EndTime : 0,
				Progress = Progress,
				EstimatedBuildTimeInMins = EstimatedBuildTimeInMins,
				ElapsedBuildTimeInMins = ElapsedBuildTimeInMins
			};
		}
	}
}
