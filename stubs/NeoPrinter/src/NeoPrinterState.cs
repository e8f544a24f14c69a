// Stands in for a Neo SLA printer (the machine behind the SLA driver): what it knows and how it works through its queue.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using NeoApiHelper.API1;
using Newtonsoft.Json;

namespace NeoPrinter
{
    /// <summary>
    /// Loaded from a JSON file: Info (the printer's neo record), Categories (its status entries),
    /// Queue (jobs waiting, first printed first) and LayerMilliseconds (time per layer). The printer
    /// builds the queued jobs one after the other, a layer every LayerMilliseconds, and keeps the
    /// last job it built as its current job (a finished record with JobId 0 before it has built any).
    /// </summary>
    public class NeoPrinterState
    {
        public Api1_T_NeoInfo Info { get; set; } = new Api1_T_NeoInfo();
        public Collection<Api1_TD_StatusCategory> Categories { get; set; } = new Collection<Api1_TD_StatusCategory>();
        public List<Api1_TD_JobRecord> Queue { get; set; } = new List<Api1_TD_JobRecord>();
        public int LayerMilliseconds { get; set; } = 1000;

        private Api1_TD_JobRecord _current;

        /// <summary>
        /// The printer starts on the first queued job as soon as it is loaded.
        /// </summary>
        public static NeoPrinterState Load(string file)
        {
            var state = JsonConvert.DeserializeObject<NeoPrinterState>(File.ReadAllText(file));
            state.Advance(DateTimeOffset.Now);
            return state;
        }

        /// <summary>
        /// Brings the printer up to the given time: finishes the layers and jobs that time covers,
        /// each queued job starting the moment the one before it ends.
        /// </summary>
        private void Advance(DateTimeOffset now)
        {
            while (true)
            {
                if (_current != null && !_current.EndTime.HasValue)
                {
                    var end = _current.StartTime.Value.AddMilliseconds((double)_current.TotalLayers * LayerMilliseconds);
                    if (end > now)
                    {
                        break;
                    }
                    _current.EndTime = end;
                    _current.ActualDuration = (end - _current.StartTime.Value).TotalSeconds;
                }
                if (Queue.Count == 0)
                {
                    break;
                }
                var start = _current?.EndTime ?? now;
                _current = Queue[0];
                Queue.RemoveAt(0);
                _current.StartTime = start;
            }
            if (_current == null)
            {
                return;
            }
            _current.CompletedLayers = _current.EndTime.HasValue
                ? _current.TotalLayers
                : (int)((now - _current.StartTime.Value).TotalMilliseconds / LayerMilliseconds);
            _current.Status = _current.EndTime.HasValue ? "Complete" : "Building";
        }

        public Api1_T_NeoStatus Status(DateTimeOffset now)
        {
            Advance(now);
            var building = _current != null && !_current.EndTime.HasValue;
            return new Api1_T_NeoStatus
            {
                IsOkay = !Categories.Any(category => string.Equals(category.Level, "Fault", StringComparison.OrdinalIgnoreCase)),
                IsBusy = building,
                Activity = building ? "Building" : "Ready",
                ActivityDetail = building ? $"Layer {_current.CompletedLayers + 1} of {_current.TotalLayers}" : string.Empty,
                Categories = Categories
            };
        }

        public Api1_T_BuildStatus CurrentJob(DateTimeOffset now)
        {
            Advance(now);
            if (_current == null)
            {
                return new Api1_T_BuildStatus { Status = "Complete", JobId = 0, ProgressPercent = 100 };
            }
            return new Api1_T_BuildStatus
            {
                Status = _current.Status,
                BuildFile = _current.BuildFile,
                JobId = _current.JobId,
                CreateTime = _current.CreateTime,
                SubmitTime = _current.SubmitTime,
                Owner = _current.Owner,
                LayerThickness = _current.LayerThickness,
                TotalLayers = _current.TotalLayers,
                Quality = _current.Quality,
                StartTime = _current.StartTime,
                EndTime = _current.EndTime,
                CurrentLayer = _current.CompletedLayers - 1,
                ProgressPercent = _current.TotalLayers > 0 ? _current.CompletedLayers * 100d / _current.TotalLayers : 0,
                EstimatedRemaining = (_current.TotalLayers - _current.CompletedLayers) * LayerMilliseconds / 1000d,
                EstimatedWeight = _current.EstimatedWeight
            };
        }

        /// <summary>
        /// The user queue, without the job being built.
        /// </summary>
        public Api1_T_JobList JobQueue(DateTimeOffset now, int maxCount)
        {
            Advance(now);
            return new Api1_T_JobList { List = new Collection<Api1_TD_JobRecord>(Queue.Take(maxCount).ToList()) };
        }

        /// <summary>
        /// The processing list: the job being built, then the queue.
        /// </summary>
        public Api1_T_JobList JobList(DateTimeOffset now, int maxCount)
        {
            Advance(now);
            var jobs = _current != null && !_current.EndTime.HasValue ? new[] { _current }.Concat(Queue) : Queue;
            return new Api1_T_JobList { List = new Collection<Api1_TD_JobRecord>(jobs.Take(maxCount).ToList()) };
        }
    }
}
