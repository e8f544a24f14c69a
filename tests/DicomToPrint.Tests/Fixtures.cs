/*
 * Shared test doubles for the DicomToPrint tests. Workspace gives each test a throwaway folder,
 * builds a ProfilesService over the shipped and custom profile stores, and writes tiny DICOM
 * slices. MemoryPreferences and ConfirmAll stand in for saved preferences and user prompts.
 * UiThread replaces the dispatcher: work posted by the engine runs only while the test waits in
 * WaitFor, one item at a time, on the test's own thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using DicomToPrint.Helpers;
using DicomToPrint.Interfaces;
using DicomToPrint.Services.Profiles;
using DicomToPrint.Stores;

namespace DicomToPrint.Tests
{
    /// <summary>A temporary folder, with the profiles service rooted at the shipped Brisavia file and a roaming folder inside it.</summary>
    internal sealed class Workspace : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps tests that run in parallel from sharing a folder.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "dicom2print-" + Guid.NewGuid().ToString("N"));

        public Workspace()
        {
            Directory.CreateDirectory(Root);
            // Shipped profiles are read from the test binaries' folder. The roaming folder sits
            // inside Root, so Dispose removes it too.
            Paths = new ProfilesPathProvider(AppDomain.CurrentDomain.BaseDirectory, Path.Combine(Root, "roaming"));
        }

        public ProfilesPathProvider Paths { get; }

        public ProfilesService NewProfilesService()
        {
            var serializer = new ProfileSerializer();
            // Each call builds new stores, so a second service rereads whatever the first one
            // wrote.
            return new ProfilesService(new BrisaviaProfileStore(Paths, serializer),
                new CustomProfileStore(Paths, serializer, new AtomicFileWriter()));
        }

        public string Folder(string name)
        {
            // CreateDirectory returns the existing folder when a name is reused.
            return Directory.CreateDirectory(Path.Combine(Root, name)).FullName;
        }

        /// <summary>Writes a minimal DICOM part-10 slice holding slice thickness (0018,0050) and kVp (0018,0060).</summary>
        public static void WriteSlice(string path, string kvp, string thickness)
        {
            // 128 zero bytes form the preamble, and the "DICM" magic follows it.
            var bytes = new List<byte>(new byte[128]);
            bytes.AddRange(Encoding.ASCII.GetBytes("DICM"));
            // Thickness (0x0050) goes before kVp (0x0060), so the elements stay in ascending tag
            // order.
            AddDecimalString(bytes, 0x0050, thickness);
            AddDecimalString(bytes, 0x0060, kvp);
            File.WriteAllBytes(path, bytes.ToArray());
        }

        private static void AddDecimalString(List<byte> bytes, ushort element, string value)
        {
            // DICOM values have even length, so an odd value gets a trailing space: "118" is
            // written as "118 " with length 4.
            if (value.Length % 2 == 1) value += " ";
            // BitConverter writes group, element and the 16-bit length in the machine's byte
            // order. On little-endian hosts this matches the explicit VR little-endian layout.
            bytes.AddRange(BitConverter.GetBytes((ushort)0x0018));
            bytes.AddRange(BitConverter.GetBytes(element));
            bytes.AddRange(Encoding.ASCII.GetBytes("DS"));
            bytes.AddRange(BitConverter.GetBytes((ushort)value.Length));
            bytes.AddRange(Encoding.ASCII.GetBytes(value));
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }

    internal sealed class MemoryPreferences : IUserPreferences
    {
        public string InputFolderPath { get; set; }

        public void Save()
        {
        }
    }

    internal sealed class ConfirmAll : IConfirmationService
    {
        public bool ConfirmDeleteProfile() => true;

        public bool ConfirmCancelProcess() => true;
    }

    /// <summary>
    /// Plays the UI dispatcher: work posted from other threads runs on the test's thread while it
    /// waits in WaitFor, and the poster is held until it has run, so the engine's progress reports
    /// reach the view model in order and before its next step.
    /// </summary>
    internal sealed class UiThread : SynchronizationContext
    {
        private readonly Thread _thread = Thread.CurrentThread;
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

        public override void Post(SendOrPostCallback d, object state)
        {
            // A post from the test thread itself runs at once. Queuing it would deadlock, since
            // that thread would wait for work only it can run.
            if (Thread.CurrentThread == _thread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                _work.Add(() => { try { d(state); } finally { done.Set(); } });
                // The posting thread blocks until WaitFor has run the work, so the engine cannot
                // move ahead of the view model.
                done.Wait();
            }
        }

        public static void Run(Action<UiThread> body)
        {
            // The previous context is restored in finally, even when the body throws.
            SynchronizationContext previous = Current;
            var ui = new UiThread();
            SetSynchronizationContext(ui);
            try
            {
                body(ui);
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        public void WaitFor(Func<bool> condition)
        {
            while (!condition())
            {
                // Each pass runs one posted item and then rechecks the condition. Ten seconds
                // without any posted work ends in TimeoutException.
                if (!_work.TryTake(out Action work, TimeSpan.FromSeconds(10)))
                    throw new TimeoutException("The view model did not reach the expected state.");
                work();
            }
        }
    }
}
