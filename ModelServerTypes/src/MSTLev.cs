namespace ModelServerTypes
{
	/// <summary>
	/// Trace levels of MSTrace.WriteLine, compared numerically with a TraceSwitch's TraceLevel.
	/// </summary>
	public enum MSTLev
	{
		Off = 0,
		Error = 1,
		Warning = 2,
		Info = 3,
		Verbose = 4
	}
}
