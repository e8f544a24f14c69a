/*
 * Runs tray operations on a scene that a subclass builds from a tray description: validation,
 * automatic placement, slicing, and export to an origin scene or a unified STL. Each public method
 * hands a lambda to OperationLauncher.LaunchExclusive under an operation name and a
 * caller-supplied id, and CancelOperation takes that id. The private workers set the progress step
 * count on the TaskHelper, build a scene through CreateSceneBuilder, start an asynchronous scene
 * call and block on its Result, so failures arrive wrapped in AggregateException. A cancellation
 * is logged as info, other errors inside the workers' try blocks are logged, and neither is
 * rethrown.
 */
using Common.LoggerWrapper;
using Common.Shared;
using ZaldeRio.Messages;
using ZaldeRio.Messages.CommonMessages;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using TrayData;

namespace ZaldeRio
{
    namespace Wrapper
    {
	
		/// <summary>
		/// TrayDescriptionType must implement ITrayItemsContainer, the same constraint
		/// OperationLauncher places on it.
		/// </summary>
		public abstract class ServiceWrapper<TrayDescriptionType, SliceRequestSpecificationType> : Interfaces.IServiceWrapper<TrayDescriptionType, SliceRequestSpecificationType> where TrayDescriptionType : ITrayItemsContainer
		{
			

			private const int TIMEOUT = 30 * 1000; //30 seconds timeout
  	
			/// <summary>
			/// One launcher per wrapper. Every public operation and CancelOperation go through it,
			/// so ids given to CancelOperation refer to operations started on this instance.
			/// </summary>
			protected OperationLauncher<TrayDescriptionType> operationLauncher;
			
			private const int AutoRotationNumProgressSteps = 2;
			private const int AnchorsNumProgressSteps = 2;
			private const int SupportNumProgressSteps = 2;
			/// <summary>
			/// Progress step count that AutoPlacement sets on the TaskHelper.
			/// </summary>
			private const int PlacementNumProgressSteps = 3;

			public ServiceWrapper()
			{
				operationLauncher = new OperationLauncher<TrayDescriptionType>();
			}

			/// <summary>
			/// Builds a disposable scene for one tray description. The workers dispose it when
			/// done, except AutoPlacement when it is given comboRequests.
			/// </summary>
			protected abstract SliceableSceneBuilder<TrayDescriptionType, SliceRequestSpecificationType> CreateSceneBuilder(TrayDescriptionType trayDescription, TaskHelper taskHelper);

			private void ReleaseScene(SceneBuilder<TrayDescriptionType> builder)
			{
				builder.Dispose();
				builder = null;
			}

			/// <summary>
			/// With comboRequests null, as from the public AutoPlacement, the scene is used as
			/// built and disposed in finally. With a list whose first entry isn't Placement, the
			/// scene is first updated with trayDescription and is not disposed here, so the caller
			/// keeps the builder. An empty list makes comboRequests[0] throw
			/// ArgumentOutOfRangeException, which the general catch logs.
			/// </summary>
			private AutoPlacementResult AutoPlacement(TaskHelper taskHelper, TrayDescriptionType trayDescription, bool ignoreInputRotScale, ref SliceableSceneBuilder<TrayDescriptionType, SliceRequestSpecificationType> sceneBuilder, List<TrayData.PossibleRequests> comboRequests = null)
			{
				Logger.Instance.StampStart();
				AutoPlacementResult result = new AutoPlacementResult();				
				taskHelper.NumProgressSteps = PlacementNumProgressSteps;
				try
				{
					if (comboRequests != null && comboRequests[0] != PossibleRequests.Placement)
					{
						if (!sceneBuilder.UpdateScene(trayDescription, taskHelper))
						{
							Logger.Instance.Error("Auto Placement: scene cannot be updated");
							return result;
						}
					}

					// Blocking on Result turns a cancellation into an AggregateException wrapping
					// TaskCanceledException. Item1 must be a list at runtime, or the cast throws
					// InvalidCastException into the general catch. Item2 is stored as the tray
					// validity value.
					Task<Tuple<IEnumerable<TrayItem>, int>> validationResult = sceneBuilder.AutoPlacementAsync(taskHelper, ignoreInputRotScale);
					result.TrayItems = (IList<TrayItem>)validationResult.Result.Item1;
					result.IsTrayValid = validationResult.Result.Item2;
				}
				catch (AggregateException ex)
				{
					// Only a directly wrapped TaskCanceledException counts as cancellation; any
					// other inner exception is logged as an error.
					if (ex.InnerException is TaskCanceledException)
					{
						Logger.Instance.Info("Automatic Placement was canceled: " + ex);
						return result;
					}

					string message = string.Format("Failed to execute function named: AutoPlacement, exception:",ex.Message);
					Logger.Instance.Error(message, ex);
				}
				catch (Exception ex) 
				{
					string message = string.Format("Failed to execute function named: AutoPlacement, exception:", ex.Message);
					Logger.Instance.Error(message, ex);
				}
				finally
				{
					// Runs on every exit path, including the early returns above.
					if (comboRequests == null)
					{
						ReleaseScene(sceneBuilder);
					}
				}
				Logger.Instance.StampEnd();
				return result;
			}
			
			/// <summary>
			/// Builds a fresh scene, validates it, and converts the status and per-body problems
			/// through HandleValidationResult. The using block disposes the scene even when an
			/// exception is thrown.
			/// </summary>
			private ValidateAndSliceResult Validate(TaskHelper taskHelper, TrayDescriptionType trayDescription)
			{
				Logger.Instance.StampStart();
				ValidateAndSliceResult validationResult = new ValidateAndSliceResult();
				try
				{
					Logger.Instance.Info("Starting tray validation .");
					taskHelper.NumProgressSteps = 2;
					Stopwatch timer = new Stopwatch(); // create a stopwatch for performance measuring
					Stopwatch timer2 = new Stopwatch(); // create a stopwatch for performance measuring
					timer.Start(); // start measuring the time it takes to create the scene

					using (SliceableSceneBuilder<TrayDescriptionType, SliceRequestSpecificationType> scene = CreateSceneBuilder(trayDescription, taskHelper))
					{
						timer.Stop(); // stop measuring the time it takes to create the scene
						// Integer division logs whole seconds, truncated: 1999 ms logs as 1, and
						// anything under 1000 ms logs as 0.
						Logger.Instance.Info("Time for preparation operation is: " + timer.ElapsedMilliseconds / 1000 + " seconds");

						timer2.Start(); // start measuring the time it takes to create the scene
						Task<Tuple<int, IReadOnlyDictionary<string, ValidationType>>> validateRes = scene.ValidateTrayAsync(taskHelper);
						timer2.Stop(); // stop measuring the time it takes to create the scene
						Logger.Instance.Info("Time for validate operation is: " + timer2.ElapsedMilliseconds / 1000 + " seconds");

						// Reading Result blocks until validation finishes, so a cancellation
						// arrives here as an AggregateException.
						validationResult = HandleValidationResult(validateRes.Result, scene);
					}
				}
				catch (AggregateException ex)
				{
					if (ex.InnerException is TaskCanceledException)
					{
						Logger.Instance.Info("Validation was canceled: " + ex);
						return validationResult;
					}
					string message = string.Format("Failed to execute Validation, exception:", ex.Message);
					Logger.Instance.Error(message, ex);
				}
				catch (Exception ex)
				{
					Logger.Instance.Error("Validation was canceled: " + ex);				
				}
				Logger.Instance.StampEnd();
				return validationResult;
			}

			/// <summary>
			/// Virtual, so a subclass can replace slicing. The base version validates and slices
			/// within one scene.
			/// </summary>
			protected virtual ValidateAndSliceResult Slice(TaskHelper taskHelper, TrayDescriptionType trayDescription, SliceRequestSpecificationType ReqData)
			{
				Logger.Instance.StampStart();
				ValidateAndSliceResult sliceResult = new ValidateAndSliceResult();
				try
				{
					Logger.Instance.Info("Start slicing.");
					taskHelper.NumProgressSteps = 3;

					Stopwatch timer = new Stopwatch(); // create a stopwatch for performance measuring
					Stopwatch timer2 = new Stopwatch(); // create a stopwatch for performance measuring
					timer.Start(); // start measuring the time it takes to create the scene
					using (SliceableSceneBuilder<TrayDescriptionType, SliceRequestSpecificationType> scene = CreateSceneBuilder(trayDescription, taskHelper))
					{
						timer.Stop(); // stop measuring the time it takes to create the scene
						Logger.Instance.Info("Time for preparation operation is: " + timer.ElapsedMilliseconds / 1000 + " seconds");

						timer2.Start(); // start measuring the time it takes to create the scene
						Task<Tuple<int, IReadOnlyDictionary<string, ValidationType>>> validateRes = scene.ValidateTrayAsync(taskHelper);
						timer2.Stop(); // stop measuring the time it takes to create the scene
						Logger.Instance.Info("Time for validate operation is: " + timer2.ElapsedMilliseconds / 1000 + " seconds");

						sliceResult = HandleValidationResult(validateRes.Result, scene);
						// A bad scene stops here. The caller gets the validation result with its
						// invalid bodies and volumes, but no slice count.
						if (sliceResult.Status == Status_Codes.ErrorBadScene)
						{
							Logger.Instance.Info("Validation failed while slicing. ");
							return sliceResult;
						}

						timer2 = new Stopwatch(); // create a stopwatch for performance measuring
						timer2.Start(); // start measuring the time it takes to create the scene
						// The slicing status replaces the validation status, while the slice count
						// is read from the same scene afterwards.
						int result = scene.SliceTrayAsync(taskHelper, ReqData).Result;
						sliceResult.NumOfSlices = (int)scene.GetNumOfSlices();
						sliceResult.Status = result;
						timer2.Stop(); // stop measuring the time it takes to create the scene
						Logger.Instance.Info("Time for slicing operation is: " + timer2.ElapsedMilliseconds / 1000 + " seconds");
					}
				}
				catch (AggregateException ex)
				{
					if (ex.InnerException is TaskCanceledException)
					{
						Logger.Instance.Info("Slice was canceled: " + ex);
						return sliceResult;
					}
					string message = string.Format("Failed to execute Slice, exception:", ex.Message);
					Logger.Instance.Error(message, ex);
				}
				catch (Exception ex)
				{
					Logger.Instance.Error("Slice was canceled: " + ex);				
				}
				Logger.Instance.StampEnd();
				return sliceResult;
			}

			/// <summary>
			/// Renames a numbered slice file into rootDir with its number shifted. For example,
			/// "in/layer_12.png" with rootDir "out" and sliceToAdd 3 gives ("out/layer_15.png",
			/// "in/layer_12.png", 15). A name with no underscore or with more than one throws
			/// FormatException, and a non-numeric part after the underscore throws
			/// InvalidCastException.
			/// </summary>
			private Tuple<string, string, int> GetAlignFileInfoForExtraBaseLayer(string originalPath, string rootDir, string preFix, int sliceToAdd)
			{
				string fullFileName = Path.GetFileNameWithoutExtension(originalPath);
				string fileExt = Path.GetExtension(originalPath);
				string[] fileSplit = fullFileName.Split('_');
				if (fileSplit.Length == 2)
				{
					string numPart = fileSplit[1];
					int sliceNumber;
					if (int.TryParse(numPart, out sliceNumber))
					{
						sliceNumber += sliceToAdd;
						string ret = Path.Combine(rootDir, string.Format("{0}_{1}{2}", fileSplit[0], sliceNumber, fileExt));
						return new Tuple<string, string, int>(ret, originalPath, sliceNumber);
					}
					else
					{
						throw new System.InvalidCastException("Can't parse " + numPart + " to number");
					}
				}
				else
				{
					throw new System.FormatException("The file " + originalPath + " has incorrect format");
				}
			}

			/// <summary>
			/// Status comes from Item1. Only when it equals ErrorBadScene are the Item2 entries
			/// mapped into InvalidBodies by body key, and ValidationType values without a case are
			/// skipped. Part and support volumes are read from the scene in every case, so the
			/// scene must not yet be disposed.
			/// </summary>
			private ValidateAndSliceResult HandleValidationResult(Tuple<int, IReadOnlyDictionary<string, ValidationType>> validateInResult, SceneBuilder<TrayDescriptionType> scene)
			{
				ValidateAndSliceResult ret = new ValidateAndSliceResult();
				if (validateInResult == null)
				{
					throw new System.ArgumentNullException("Validation result null exception");
				}

				ret.Status = validateInResult.Item1;

				if (ret.Status == Status_Codes.ErrorBadScene)
				{
					foreach (KeyValuePair<string, ValidationType> kvp in validateInResult.Item2)
					{
						switch (kvp.Value)
						{
							case ValidationType.IntersectPlatform:
								ret.InvalidBodies[kvp.Key] = Messages.CommonMessages.BodyValidationStatus.BodyIntersectPlatform;
								break;
							case ValidationType.OutOfTrayBoundsInXZPlane:
								ret.InvalidBodies[kvp.Key] = Messages.CommonMessages.BodyValidationStatus.BodyOutOfTrayBoundsInXZPlane;
								break;
							case ValidationType.OutOfTrayBoundsInYAxis:
								ret.InvalidBodies[kvp.Key] = Messages.CommonMessages.BodyValidationStatus.BodyOutOfTrayHeightBounds;
								break;

						}
					}
				}
				float partVolume;
				float supportsVolume;
				scene.GetTrayVolume(out partVolume, out supportsVolume);
				ret.PartVolume = partVolume;
				ret.SupportVolume = supportsVolume;
				return ret;
			}

			/// <summary>
			/// Returns false on cancellation or on any failure, and otherwise returns the scene
			/// task's own result.
			/// </summary>
			private bool SaveAsOriginScene(TaskHelper taskHelper, TrayDescriptionType trayDescription, string pathToSave)
			{
				Logger.Instance.StampStart();
				taskHelper.NumProgressSteps = 2;
				bool retVal = false;
				try
				{
					using (SliceableSceneBuilder<TrayDescriptionType, SliceRequestSpecificationType> scene = CreateSceneBuilder(trayDescription, taskHelper))
					{
						Task<bool> validationRes = scene.GenerateOriginSceneAsync(taskHelper, pathToSave); 
						retVal = validationRes.Result;
					}
				}
				catch (AggregateException ex)
				{
					if (ex.InnerException is TaskCanceledException)
					{
						Logger.Instance.Info("SaveAsOriginScene was canceled: " + ex);
						return false;
					}
					string message = string.Format("Failed to execute function named: SaveAsOriginScene, exception:", ex.Message);
					Logger.Instance.Error(message, ex);
					return false;
				}
				catch (Exception ex)
				{
					string message = string.Format("Failed to execute function named: SaveAsOriginScene, exception:", ex.Message);
					Logger.Instance.Error(message, ex);
					return false;
				}
				Logger.Instance.StampEnd();
				return retVal;
			}

			/// <summary>
			/// Same pattern as SaveAsOriginScene: false on cancellation or failure, otherwise the
			/// result of the STL generation task.
			/// </summary>
			private bool SaveAsUnifiedSTL(TaskHelper taskHelper, TrayDescriptionType trayDescription, string pathToSave)
			{
				Logger.Instance.StampStart();
				taskHelper.NumProgressSteps = 2;
				bool retVal = false;
				try
				{
					using (SliceableSceneBuilder<TrayDescriptionType, SliceRequestSpecificationType> scene = CreateSceneBuilder(trayDescription, taskHelper))
					{
						Task<bool> validationRes = scene.GenerateUnifiedStlAsync(taskHelper, pathToSave);
						retVal = validationRes.Result;
					}
				}
				catch (AggregateException ex)
				{
					if (ex.InnerException is TaskCanceledException)
					{
						Logger.Instance.Info("SaveAsUnifiedSTL was canceled: " + ex);
						return false;
					}
					string message = string.Format("Failed to execute function named: SaveAsUnifiedSTL, exception:", ex.Message);
					Logger.Instance.Error(message, ex);
					return false;
				}
				catch (Exception ex)
				{
					string message = string.Format("Failed to execute function named: SaveAsUnifiedSTL, exception:", ex.Message);
					Logger.Instance.Error(message, ex);
					return false;
				}
				Logger.Instance.StampEnd();
				return retVal;
			}

			/// <summary>
			/// The operation name and id go to the launcher; the id is what CancelOperation takes.
			/// </summary>
			public ValidateAndSliceResult Validate(string operationId, TrayDescriptionType trayDescription)
			{
				return operationLauncher.LaunchExclusive(trayDescription, "Validate", operationId, (th, trayDesc) =>
				{
					return (Validate(th, trayDesc));
				}
				);
			}

			/// <summary>
			/// The builder is created inside the lambda and passed without comboRequests, so
			/// AutoPlacement disposes it when done. Passing false means input rotation and scale
			/// are not ignored.
			/// </summary>
			public AutoPlacementResult AutoPlacement(string operationId, TrayDescriptionType trayDescription)
			{
				return operationLauncher.LaunchExclusive(trayDescription, "AutoPlacement", operationId, (th, trayDesc) =>
				{
					var sceneBuilder = CreateSceneBuilder(trayDesc, th);
					return (AutoPlacement(th, trayDesc, false, ref sceneBuilder));
				}
				);
			}
						
			public ValidateAndSliceResult Slice(string operationId, TrayDescriptionType trayDescription, SliceRequestSpecificationType ReqData)
			{
				return operationLauncher.LaunchExclusive(trayDescription, "Slice", operationId, (th, trayDesc) =>
				{
					return (Slice(th, trayDesc, ReqData));
				}
				);
			}

			public bool SaveAsUnifiedSTL(string operationId, TrayDescriptionType trayDescription, string pathToSave)
			{
				return operationLauncher.LaunchExclusive(trayDescription, "SaveAsUnifiedSTL", operationId, (th, trayDesc) =>
				{
					return (SaveAsUnifiedSTL(th, trayDesc, pathToSave));
				}
				);
			}

			public bool SaveAsOriginScene(string operationId, TrayDescriptionType trayDescription, string pathToSave)
			{
				return operationLauncher.LaunchExclusive(trayDescription, "SaveASOriginScene", operationId, (th, trayDesc) =>
				{
					return (SaveAsOriginScene(th, trayDesc, pathToSave));
				}
				);
			}

			public bool IsItATestRun { get; set; }

			/// <summary>
			/// Returns whatever the launcher's tracker reports for this id.
			/// </summary>
			public bool CancelOperation(string operationId)
			{
				return operationLauncher.CancelOperation(operationId);
			}
		}
	}
}
