/*
 * Switches error tracking on or off, and it is on by default.
 */
namespace GathererRefactor.Configuration
{
    public class ErrorTrackerConfig
    {
        public bool Enabled { get; set; } = true;
    }
}
