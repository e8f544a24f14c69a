namespace ModelServerTypes
{
	/// <summary>
	/// One phone-home modeler: who it is and how far its job log has been parsed (the high-water
	/// mark, a job-log timestamp).
	/// </summary>
	public class PHModelerHWM
	{
		public string ModelerName { get; set; }
		public string ModelerSN { get; set; }
		public string ModelerType { get; set; }
		public string ModelerIP { get; set; }
		public long LastGotStatus { get; set; }
		public long LastGotJobLog { get; set; }
		public long JobLogHWM { get; set; }
		public double ModelerTimeOffset { get; set; }

		/// <summary>
		/// The last field of a DebugA.dat line, kept as it was read.
		/// </summary>
		internal string Flag { get; set; } = "False";
	}
}
