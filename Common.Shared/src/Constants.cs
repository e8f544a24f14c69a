/*
 * Holds the fixed names of two named system mutexes, one for the job manager and one for the
 * watchdog.
 */
namespace Common.Shared
{
    public static class Constants
    {
        public static string JobManagerMutexName
        {
            get { return "PJ-JM-SVC-{32CF5ECA-5D85-4BC5-BC22-2EDE62600B5B}"; }
        }

        public static string WatchDogMutexName
        {
            get { return "51B3EAF0-8EB8-433C-A09B-4CBD7D61CE99"; }
        }
    }
}
