namespace ModelServerTypes
{
	/// <summary>
	/// Indexes of the statistics categories in the lists ExtractIStat fills.
	/// </summary>
	public enum EstatList
	{
		Op,
		Cmd,
		Sub,
		Var,
		Stat
	}
}
