/*
 * Enumerates four environments: Production, QA, Development and Local, with Production as zero.
 */
namespace PrinterDriverORIGIN
{
	public enum OriginEnvironment
	{
		Production,
		QA,
		Development,
		Local
	}
}
