/*
 * Treats Real, Int, Area, Angle and Length variables as numeric and all other kinds as not
 * numeric.
 */
namespace Telnedex.Model
{
	public static class InsightVariableExt
	{
		public static bool IsNumeric( this InsightVariable type )
		{
			return type == InsightVariable.Real || type == InsightVariable.Int || type == InsightVariable.Area || type == InsightVariable.Angle || type == InsightVariable.Length;
		}
	}
}
