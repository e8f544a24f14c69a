/*
 * Drives StartupViewModel end to end with real material, DICOM, profile and file system services
 * over a Workspace. The first test runs inside UiThread, so progress and state changes posted
 * during processing reach the view model on the test thread. It loads a profile from synthetic
 * slices, accepts the print-area warning, checks the GCVF text and the progress values, and
 * cancels a second run. The other two tests check form validation and an input folder with no
 * slices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DicomToPrint.Models;
using DicomToPrint.Services;
using DicomToPrint.ViewModels;
using Xunit;

namespace DicomToPrint.Tests
{
    public class StartupViewModelTests
    {
        private static StartupViewModel NewViewModel(Workspace workspace)
        {
            // Each view model gets its own DICOM database folder and profiles service, with
            // preferences kept in memory and every confirmation accepted.
            return new StartupViewModel(new MaterialService(), new DicomService(workspace.Folder("db")),
                workspace.NewProfilesService(), new MemoryPreferences(), new FileSystemService(), new ConfirmAll());
        }

        [Fact]
        public void SlicesBecomeAGcvfAfterContinueAnywayAndACancelStopsTheWriting()
        {
            using (var workspace = new Workspace())
            {
                // Three 100 mm slices with a 5 mm coating above and below exceed the J850's build height.
                string slices = workspace.Folder("slices");
                for (int i = 0; i < 3; i++) Workspace.WriteSlice(Path.Combine(slices, "IM" + i), "118", "100");
                string output = workspace.Folder("out");

                UiThread.Run(ui =>
                {
                    var vm = NewViewModel(workspace);
                    vm.InputFolderPath = slices;
                    vm.TargetFolderPath = output;

                    // The first Execute only reads the slices and loads a profile; no file is
                    // written yet.
                    vm.ProcessFileCommand.Execute(null);
                    Assert.True(vm.ProcessingState.IsProfileLoaded);
                    Assert.Equal(118, vm.SelectedProfileSummary.DicomKvp);
                    // The slices carry 118 kVp, and the 120 kVp profile is the one loaded.
                    Assert.Equal(120, vm.CurrentKvp);
                    Assert.Equal(150, vm.SelectedProfileSummary.MixingCoatingValue);

                    // The second Execute starts processing, which stops at the print-area warning
                    // before writing anything.
                    vm.ProcessFileCommand.Execute(null);
                    ui.WaitFor(() => vm.ProcessingState.HasProcessingWarning);
                    Assert.Equal("The generated model might exceed the print area of the selected printer.", vm.FormState.ValidationMessage);
                    Assert.Empty(Directory.GetFiles(output));

                    var progress = new List<double>();
                    // Subscribed only now, so it records the progress of the accepted run alone.
                    vm.ProcessingState.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == nameof(ProcessingStateManager.ProgressPercentage) && vm.ProcessingState.ProgressPercentage.HasValue)
                            progress.Add(vm.ProcessingState.ProgressPercentage.Value);
                    };
                    vm.ContinueAnywayCommand.Execute(null);
                    ui.WaitFor(() => vm.ProcessingState.HasProcessingSuccess);
                    string gcvf = Path.Combine(output, "Output Model.gcvf");
                    // The output carries the loaded profile's values and the count of three
                    // slices.
                    Assert.Contains("scanPower=120 tissueMatrix=-100 radioMatrix=350 coating=150 slices=3", File.ReadAllText(gcvf));
                    // Progress starts at 0 and rises by a third per slice: 100/3 rounds to 33.3
                    // and 200/3 to 66.7.
                    Assert.Equal(new[] { 0, 33.3, 66.7, 100 }, progress.Select(p => Math.Round(p, 1)));

                    // Back to the form, then a second run that is cancelled at its first progress report.
                    vm.ProcessFileCommand.Execute(null);
                    // A new name lets the final check tell whether the cancelled run left a file.
                    vm.GcvfFileName = "Cancelled";
                    vm.ProcessFileCommand.Execute(null);
                    ui.WaitFor(() => vm.ProcessingState.HasProcessingWarning);
                    // Cancels as soon as the status reads "Processing File..." while Cancel can
                    // still run.
                    vm.ProcessingState.PropertyChanged += (s, e) =>
                    {
                        if (vm.ProcessingState.StatusMessage == "Processing File..." && vm.CancelCommand.CanExecute(null))
                            vm.CancelCommand.Execute(null);
                    };
                    vm.ContinueAnywayCommand.Execute(null);
                    // After the cancel the view model goes back to Idle instead of success, and no
                    // Cancelled.gcvf remains.
                    ui.WaitFor(() => vm.ProcessingState.Stage == ProcessingStage.Idle);
                    Assert.False(File.Exists(Path.Combine(output, "Cancelled.gcvf")));
                });
            }
        }

        [Fact]
        public void AnEmptyOutputNameOrACoatingOutOfRangeIsRefused()
        {
            using (var workspace = new Workspace())
            {
                var vm = NewViewModel(workspace);
                vm.InputFolderPath = workspace.Folder("slices");
                // An input folder alone enables the command, so the default output name and
                // coating pass validation.
                Assert.True(vm.ProcessFileCommand.CanExecute(null));

                // A name made only of white space counts as empty.
                vm.GcvfFileName = " ";
                Assert.True(vm.FormState.IsGcvfFileNameInvalid);
                Assert.False(vm.ProcessFileCommand.CanExecute(null));

                vm.GcvfFileName = "Skull";
                // 20.5 mm is above the 20 mm upper bound.
                vm.CoatingThicknessText = "20.5";
                Assert.True(vm.FormState.IsCoatingThicknessInvalid);
                Assert.Equal("The coating thickness must be between 0.3 and 20 mm.", vm.FormState.ValidationMessage);
                Assert.False(vm.ProcessFileCommand.CanExecute(null));

                // 0.3 is the lower bound itself and is accepted.
                vm.CoatingThicknessText = "0.3";
                Assert.True(vm.FormState.IsFormValid);
            }
        }

        [Fact]
        public void AFolderWithoutDicomSlicesIsReportedOnTheInputFolder()
        {
            using (var workspace = new Workspace())
            {
                string folder = workspace.Folder("notes");
                File.WriteAllText(Path.Combine(folder, "readme.txt"), "not a slice");
                var vm = NewViewModel(workspace);
                vm.InputFolderPath = folder;

                // The folder holds only a text file, so no profile loads and the input folder is
                // marked invalid.
                vm.ProcessFileCommand.Execute(null);

                Assert.False(vm.ProcessingState.IsProfileLoaded);
                Assert.True(vm.FormState.IsInputFolderInvalid);
                Assert.Equal("The input folder does not hold readable DICOM slices.", vm.FormState.ValidationMessage);
            }
        }
    }
}
