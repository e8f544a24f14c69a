/*
 * Wraps a native application handle and turns its progress, message and error callbacks into .NET
 * events. The constructor builds three delegates, holds each with a GCHandle and hands them to
 * createApplication. Teardown deletes the native handle through the base class before freeing
 * those GCHandles. Every public method checks the handle before calling PeldenorInterop, directly
 * or through CreateAutoOrientResult, and turns native results into managed ones: flat alias arrays
 * into dictionaries, and fixed orientation buffers into rounded Rotation lists. Interrupt and
 * Reset keep a managed flag in step with the native interrupt state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Linq;
using Telnedex;
using Telnedex.Model;

namespace PeldenorAPI.Interop
{
    public class PeldenorApplication : NativeResource
    {
        #region Progress events
        public event MessageEventHandler MessageEvent;
        public event MessageEventHandler ErrorEvent;
        public event ProgressEventHandler ProgressEvent;

        /// <summary>
        /// Row count of every orientation buffer; each row holds x, y and z rotations, so the
        /// buffer is 8 by 3 doubles.
        /// </summary>
        private const int NUM_ORIENT_CHOICES = 8;

        #endregion


        public PeldenorApplication() : base(PeldenorInterop.deleteApplication)
        {
            try
            {
                //Create all the wrappers...
                _progressCallback = OnProgress;
                // A normal GCHandle keeps the delegate from being collected while native code may
                // still call through it; it is freed in ReleaseUnmanagedResources.
                _gcProgressCallback = GCHandle.Alloc(_progressCallback);

                _messageCallback = OnMessage;
                _gcMessageCallback = GCHandle.Alloc(_messageCallback);

                _errorCallback = OnError;
                _gcErrorCallback = GCHandle.Alloc(_errorCallback);

                
                // A callback raised during createApplication finds no subscribers yet, which the
                // null checks in OnProgress, OnMessage and OnError allow for.
                _resource = PeldenorInterop.createApplication(_progressCallback, _messageCallback, _errorCallback);
            }
            catch (Exception)
            {
                // If createApplication threw, _resource is still zero, so only the GCHandles
                // already allocated get freed before the exception is rethrown unchanged.
                ReleaseUnmanagedResources();
                throw;
            }
        }

        /// <summary>
        /// Volatile, so a read on any thread sees the latest write from Interrupt or Reset.
        /// </summary>
        private volatile bool _interrupt;
        private GCHandle? _gcInterruptCallback;
        private readonly PeldenorInterop.InteropProgressHandler _progressCallback;
        private GCHandle? _gcProgressCallback;
        private readonly PeldenorInterop.InteropMessageHandler _messageCallback;
        private GCHandle? _gcMessageCallback;
        private readonly PeldenorInterop.InteropMessageHandler _errorCallback;
        private GCHandle? _gcErrorCallback;

        /// <summary>
        /// Goes through Resource, so it throws once the application has been disposed.
        /// </summary>
        internal IntPtr App { get { return Resource; } }

        /// <summary>
        /// Get the names of the environment parameters required to process a cmb create with the given operation and modeler type
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="modelerType"></param>
        /// <returns></returns>
        public Dictionary<string, string> RequiredParameterAliases(int operation, string modelerType)
        {
            Check();

            var results = new Dictionary<string, string>();

            // The native side returns one flat array of parameter names and aliases, alternating
            // name, alias, name, alias.
            string[] p = PeldenorInterop.requiredAliases(_resource, operation, modelerType);
            int next = p.Length;

            // The loop stops before an unpaired last element; for example, 5 strings give the
            // pairs (0,1) and (2,3) and leave index 4 unread.
            for (var a = 0; a + 1 < next; a += 2)
            {
                //Strings are in environment parameter name/alias pairs...
                results[p[a]] = p[a + 1];
            }

            // Fails on an odd length or a repeated name, because the indexer overwrites
            // duplicates; for example, 6 strings with two equal names give 2 entries, and 4 != 6.
            if ((results.Count * 2) != next)
            {
                //This should never happen...but never hurts to check!!
                throw new Exception("Corrupted alias pairs!!");
            }

            return results;
        }

        /// <summary>
        /// Call the core to create a cmb provided the parameters etc.
        /// </summary>
        public GenerateCmbResponse Generate(string user, string parametersFile, int operation, string stlFile,
            string jobPath, string jobName, bool unitsMM, bool noisy, bool logState, ProcessingStageType initialProcessingStage)
        {
            Check();

            // A blank or whitespace user falls back to the current OS account name.
            if (string.IsNullOrWhiteSpace(user))
            {
                user = Environment.UserName;
            }

            IntPtr stackTracePointer = IntPtr.Zero;
            
            GenerateCmbResponse cmbResponse = PeldenorInterop.generateCMB(_resource, user, parametersFile, operation, stlFile,
                jobPath, jobName, unitsMM, noisy, logState, initialProcessingStage, out stackTracePointer);

            //stack trace isn't used. It was just meant to provide a stack trace from within camp. C++ does not have the concept of stack traces, although
            //you can get one via some system calls. We no longer expect assertions to be in peldenor from camp. But if one gets triggered by something and we can't
            //meaningfully print the stack from camp (like when assertion occurs in an asynch worker) then at least we have this stack trace now if it's needed in the
            //crash logs.
            if (stackTracePointer != IntPtr.Zero)
            {
                // The pointer is read as an ANSI string and then released with FreeCoTaskMem, so
                // the native side must allocate it that way.
                var stackTrace = Marshal.PtrToStringAnsi(stackTracePointer);
                Marshal.FreeCoTaskMem(stackTracePointer);
            }
            
            return cmbResponse;
        }
        
        public GenerateSlicesResponse GenerateSlices(string user, string parametersFile, List<PeldenorApi.OperationType> operationsToDo, string stlFile,
            string jobPath, string jobName, bool unitsMM, bool noisy, bool logState)
        {
            Check();

            // Unlike Generate, both input files are checked here, so a missing path fails with
            // ArgumentException before any native work starts.
            if (!File.Exists(parametersFile))
            {
                throw new ArgumentException("Parameters not found:" + parametersFile);
            }

            if (!File.Exists(stlFile))
            {
                throw new ArgumentException("STL not found:" + stlFile);
            }

            if (string.IsNullOrWhiteSpace(user))
            {
                user = Environment.UserName;
            }

            // The enum list is copied into an int array for marshalling; an empty list gives an
            // empty array.
            var operationsToDoArray = new int[operationsToDo.Count];
            for (int i = 0; i < operationsToDoArray.Length; ++i)
            {
                operationsToDoArray[i] = (int)operationsToDo[i];
            }

            var generateSlicesResponse = PeldenorInterop.generateSlices(_resource, parametersFile, operationsToDoArray, stlFile,
                jobPath, jobName, unitsMM, noisy, logState);

            return generateSlicesResponse;
        }


        public bool GeneratePurgePartRepresentation(string parametersFile, double height, string outputFilePath)
        {
            Check();

            if (!File.Exists(parametersFile))
            {
                throw new ArgumentException("Parameters not found:" + parametersFile);
            }

            // Refuses to overwrite an existing output file.
            if (File.Exists(outputFilePath))
            {
                throw new ArgumentException("Purge Part Representation file already exist:" + outputFilePath);
            }

            // A negative native status means failure; zero or any positive value counts as
            // success.
            if (PeldenorInterop.generateMultiextruderTowerBaseStl(_resource, parametersFile, height, outputFilePath) < 0)
            {
                return false;
            }

            return true;
        }

        #region Orient methods
        public List<Rotation> MinimumSupportVolume(string stlFile, bool unitsMM, double envX, double envY, double envZ, double selfSupportAngle)
        {
            // CreateAutoOrientResult checks the handle and the STL path and allocates the buffer
            // that the native call fills; the call returns how many rows it filled.
            var orientResults = CreateAutoOrientResult(stlFile);

            // The argument order differs from the other orient calls: the angle comes before the
            // buffer and the envelope comes after it.
            int numResults = PeldenorInterop.minimumSupportVolume(_resource, stlFile, unitsMM, selfSupportAngle, orientResults, envX, envY, envZ);

            return createResult("minimumSupportVolume", orientResults, numResults);


        }


        public List<Rotation> MaximumHorizontalArea(string stlFile, bool unitsMM)
        {
            var orientResults = CreateAutoOrientResult(stlFile);

            int numResults = PeldenorInterop.maximumHorizontalArea(_resource, stlFile, unitsMM, orientResults);
            return createResult("maximumHorizontalArea", orientResults, numResults);


        }

        public List<Rotation> BestPartFinish(string stlFile, bool unitsMM)
        {
            var orientResults = CreateAutoOrientResult(stlFile);

            int numResults = PeldenorInterop.bestPartFinish(_resource, stlFile, unitsMM, orientResults);
            return createResult("bestPartFinish", orientResults, numResults);
        }


        public List<Rotation> AutoFitEnvelope(string stlFile, bool unitsMM, double envX, double envY, double envZ)
        {
            var orientResults = CreateAutoOrientResult(stlFile);

            int numResults = PeldenorInterop.autoFitEnvelope(_resource, stlFile, unitsMM, orientResults, envX, envY, envZ);
            return createResult("autoFitEnvelope", orientResults, numResults);


        }

        public List<Rotation> DimensionalAccuracy(string stlFile, bool unitsMM, double envX, double envY, double envZ)
        {
            var orientResults = CreateAutoOrientResult(stlFile);

            int numResults = PeldenorInterop.dimensionalAccuracy(_resource, stlFile, unitsMM, orientResults, envX, envY, envZ);
            return createResult("dimensionalAccuracy", orientResults, numResults);


        }
        #endregion
        /// <summary>
        /// A negative count raises an Exception whose message is only the label. Otherwise each
        /// filled row becomes a Rotation rounded to one decimal place; for example, a row of 12.34,
        /// 0.0, 89.96 becomes 12.3, 0, 90.0.
        /// </summary>
        private List<Rotation> createResult(string label, double[,] orientResults, int numResults)
        {
            if (numResults < 0)
            {
                throw new Exception(label);
            }

            var returnInfo = new List<Rotation>();

            // Rows at or past numResults are ignored, and a count of 0 returns an empty list.
            for (int i = 0; i < numResults; ++i)
            {
                var newRotation = new Rotation { };
                newRotation.x = Math.Round(orientResults[i, 0], InsightRotationPrecision);
                newRotation.y = Math.Round(orientResults[i, 1], InsightRotationPrecision);
                newRotation.z = Math.Round(orientResults[i, 2], InsightRotationPrecision);

                returnInfo.Add(newRotation);

            }
            return returnInfo;
        }



        /// <summary>
        /// Decimal places kept for each rotation component by createResult.
        /// </summary>
        private const int InsightRotationPrecision = 1;

        /// <summary>
        /// Create a result.
        /// </summary>
        /// <returns></returns>
        private double[,] CreateAutoOrientResult(string stlFile)
        {
            Check();

            if (!File.Exists(stlFile))
            {
                throw new ArgumentException("STL not found:" + stlFile);
            }

            // The new array starts zeroed, so any rows the native call leaves unfilled stay 0.
            double[,] orientResults = new double[NUM_ORIENT_CHOICES, 3];


            return orientResults;
        }

        /// <summary>
        /// Returns true if the application need to interrupt current activity.
        /// </summary>
        /// <returns>True if interrupt is requested, false otheriwse</returns>
        public bool Interrupted()
        {
            Check();
            // Reports only the managed flag; it does not ask the native side.
            return _interrupt;
        }

        /// <summary>
        /// Stops whatever is happening in the library...to interrupt the calculation.
        /// </summary>
        public void Interrupt()
        {
            Check();
            // The native interrupt is sent on every call, even when the flag was already set.
            if (!_interrupt)
            {
                _interrupt = true;
            }
            PeldenorInterop.interruptApplication(_resource);
        }


        public void Reset()
        {
            Check();
            // Clears the managed flag; the native reset below is sent on every call.
            if (_interrupt)
            {
                _interrupt = false;
            }
            PeldenorInterop.resetApplicationInterrupt(_resource);
        }


        private void OnProgress(int percent, string message)
        {
            // Copying the event to a local means a handler removed on another thread between the
            // null check and the call cannot leave a null delegate being invoked.
            var progressHandler = ProgressEvent;
            if (progressHandler != null)
            {

                progressHandler(this, new ProgressEventArgs (message, percent));
            }
        }

        private void OnMessage(string message)
        {
            // Same local-copy pattern as OnProgress, so removing the last subscriber concurrently
            // cannot cause a null call.
            var messageHandler = MessageEvent;
            if (messageHandler != null)
            {
                messageHandler(this, new MessageEventArgs(message));
            }
        }

        private void OnError(string message)
        {
            // Same local-copy pattern as OnProgress, so removing the last subscriber concurrently
            // cannot cause a null call.
            var errorHandler = ErrorEvent;
            if (errorHandler != null)
            {
                errorHandler(this, new MessageEventArgs(message));
            }
        }

        private bool OnInterrupt()
        {
            return _interrupt;
        }

        /// <summary>
        /// The native application goes first, through the base class, and the callback handles are
        /// freed only afterward, so native code is never left holding a pointer to a delegate that
        /// could already be collected.
        /// </summary>
        protected sealed override void ReleaseUnmanagedResources()
        {
            base.ReleaseUnmanagedResources();
            if (_gcInterruptCallback != null)
            {
                _gcInterruptCallback.Value.Free();
                _gcInterruptCallback = null;
            }

            // Each handle is set to null after Free, so calling Dispose again or a constructor
            // failure path never frees the same handle twice.
            if (_gcProgressCallback != null)
            {
                _gcProgressCallback.Value.Free();
                _gcProgressCallback = null;
            }

            if (_gcMessageCallback != null)
            {
                _gcMessageCallback.Value.Free();
                _gcMessageCallback = null;
            }

            if (_gcErrorCallback != null)
            {
                _gcErrorCallback.Value.Free();
                _gcErrorCallback = null;
            }
        }
    }
}
