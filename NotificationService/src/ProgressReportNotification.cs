/*
 * Holds one progress update (operation name, progress value, operation id and timestamp), which
 * NotificationManager serializes to JSON and sends to each connected client.
 */
namespace NotificationService
{
    /// <summary>
    /// Progress report notification.
    /// </summary>
    public class ProgressReportNotification
    {
        /// <summary>
        /// Defaults to empty strings, zero progress and the current local time in ticks.
        /// </summary>
        public ProgressReportNotification()
            : this(string.Empty, 0, string.Empty, System.DateTime.Now.Ticks)
        {
        }

        public ProgressReportNotification(string messageName, float progress, string operationId, long timeStamp)
        {
            this.OperationName = messageName;
            this.Progress = progress;
            this.OperationId = operationId;
            this.TimeStamp = timeStamp;
        }

        public string OperationName { get; set; }

        public float Progress { get; set; }

        public string OperationId { get; set; }

        public long TimeStamp { get; set; }
    }
}
