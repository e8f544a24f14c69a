/*
 * Holds a single service environment string setting and nothing else.
 */
namespace PrinterDriverORIGIN.Models
{
	public class OriginLegacyConfig
	{
		public string ServiceENV { get; set; }
	}
}
