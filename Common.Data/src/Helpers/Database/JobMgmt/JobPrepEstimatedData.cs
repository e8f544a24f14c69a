namespace Common.Data.Helpers.Database.JobMgmt
{
    /// <summary>
    /// Estimations the printer gives for preparing a job.
    /// </summary>
    public class JobPrepEstimatedData
    {
    }
}
