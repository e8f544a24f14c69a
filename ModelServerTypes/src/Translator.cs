namespace ModelServerTypes
{
	/// <summary>
	/// Translates the text of a Modeler Server status message.
	/// </summary>
	public delegate string Translator(string text);
}
