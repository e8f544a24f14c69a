/*
 * Contract that sets up the parameters database, reporting success as a bool, and sets up the
 * logger parameters.
 */
namespace JobManager.Logic.Interfaces
{
    public interface IJobManagerServiceInitializer
    {
        bool InitializeParametersDatabase();

        void InitializeLoggerParameters();
    }
}
