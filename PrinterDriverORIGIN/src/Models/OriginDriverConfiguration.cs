/*
 * Holds the environment URL setting for the driver's configuration.
 */
namespace PrinterDriverORIGIN.Models
{
	public class OriginDriverConfiguration
	{
        public string EnvironmentUrl { get; set; }
	}
}
