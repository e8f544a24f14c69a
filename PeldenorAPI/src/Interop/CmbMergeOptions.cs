/*
 * Creates the native merge-options object by passing each constructor argument unchanged to
 * createMergeOptions, and gives the base deleteMergeOptions. CmbMergeOperation hands the result to
 * the native merge through options.Resource.
 */
namespace PeldenorAPI.Interop
{
	public class CmbMergeOptions : NativeResource
	{
		public CmbMergeOptions(string modelerType,
			string jobFilename,
			string comment,
			string cmbVersion,
			int mergeMethod,
			bool estimateOnly,
			int zPausesCount,
			int[] zPauses,
			bool confidential,
			string userId,
			bool cmbLock,
			string modelerSerialNumber,
			string controllerSwVersion,
			double simulationSegmentLength,
			string simulationUnits,
			string simulationBuildMode,
			string simulationOutputFile) : base(PeldenorInterop.deleteMergeOptions)
		{
			_resource = PeldenorInterop.createMergeOptions(
				modelerType,
				jobFilename,
				comment,
				cmbVersion,
				mergeMethod,
				estimateOnly,
				zPausesCount,
				zPauses,
				confidential,
				userId,
				cmbLock,
				modelerSerialNumber,
				controllerSwVersion,
				simulationSegmentLength,
				simulationUnits,
				simulationBuildMode,
				simulationOutputFile
				);
		}
	}

}
