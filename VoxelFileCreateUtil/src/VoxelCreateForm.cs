/*
 * Gathers the settings for building a voxel file from a folder of numbered PNG slices and writes
 * them into a VoxelCreationParams object supplied by the caller. The constructor fills the
 * controls from its arguments and from saved user settings, and the AdvancedMode and
 * RGBContinuousTone app settings decide which controls can be edited or seen. Choosing a folder
 * scans it for prefix-plus-number PNG files and checks that the numbering has no gaps. It then
 * fills in the slice count, first slice, image size and output path. Validating handlers reset bad
 * colour or slice-count entries, and the two checkboxes raise or lower the material count. The
 * owner then calls CopyToCreationParams, which parses every field into the params object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Globalization;

using VoxelPrintCLR;

namespace VoxelFileCreateUtil
{
    public partial class VoxelCreateForm : Form
    {
        /// <summary>
        /// Held by the caller; this form only writes into it, and only inside CopyToCreationParams.
        /// </summary>
        private VoxelCreationParams creationParams;

        /// <summary>
        /// Both flags stay false when their app setting is missing or not a boolean, because
        /// TryParse sets its out value to false on failure.
        /// </summary>
        private bool advancedMode = false;
        private bool RgbContinuousTone = false;

        /// <summary>
        /// Exposes the label that shows the output folder; assigning a new label replaces the
        /// field, so later text updates from textBoxGCVF_TextChanged go to that label.
        /// </summary>
        public LinkLabel FileLink { get { return linkLabel1; } set { linkLabel1 = value; } }

        /// <summary>
        /// InitializeComponent must run before the assignments below, because the controls don't
        /// exist until then and the designer defaults would otherwise overwrite these values.
        /// </summary>
        public VoxelCreateForm(VoxelCreationParams inCreationParams, int maxMaterials, string resX, string resY, string layerThickness)
        {
            this.creationParams = inCreationParams;

            InitializeComponent();

            textBoxMaxMaterials.Text = maxMaterials.ToString();
            textBoxXRes.Text = resX;
            textBoxYRes.Text = resY;
            textBoxZHeight.Text = layerThickness;
            textBoxProfileFile.Text = VoxelFileCreateUtil.Properties.Settings.Default.lastIccProfile;
            textBoxPixelX.Text = VoxelFileCreateUtil.Properties.Settings.Default.pixelResolutionX;
            textBoxPixelY.Text = VoxelFileCreateUtil.Properties.Settings.Default.pixelResolutionY;

            Boolean.TryParse(ConfigurationManager.AppSettings["AdvancedMode"], out advancedMode);

            // In standard mode the combo keeps the designer's "Standard" text; only the advanced
            // flag switches it.
            comboBox1.Enabled = true;
            comboBox1.Text = advancedMode ? "Advanced" : comboBox1.Text;


            textBoxXRes.Enabled = advancedMode;
            textBoxYRes.Enabled = advancedMode;
            textBoxMaxMaterials.Enabled = advancedMode;
            textBoxMeshRes.Enabled = advancedMode;

            // The Extra group holds max materials, mesh resolution and bit depth, and it is shown
            // only in advanced mode; the Special Materials checkboxes still change the hidden
            // max-materials value.
            groupBox5.Visible = advancedMode;
            groupBox1.Visible = true;

            // Continuous-tone mode shows the ICC profile picker and the pixel size fields;
            // otherwise they stay hidden but are still read by CopyToCreationParams.
            Boolean.TryParse(ConfigurationManager.AppSettings["RGBContinuousTone"], out RgbContinuousTone);
            ProfileFileLabel.Visible = RgbContinuousTone;
            textBoxProfileFile.Visible = RgbContinuousTone;
            PixelXLabel.Visible = RgbContinuousTone;
            PixelYLabel.Visible = RgbContinuousTone;
            textBoxPixelX.Visible = RgbContinuousTone;
            textBoxPixelY.Visible = RgbContinuousTone;
            buttonProfiles.Visible = RgbContinuousTone;

            // After InitializeComponent the output file box is empty, so the link starts blank
            // until a folder selection fills textBoxGCVF.
            linkLabel1.Text = textBoxGCVF.Text;
        }

        private void ShowErrorMessage(string message, string caption)
        {
            MessageBoxEx.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Every Parse call here throws on empty or non-numeric text, for example UInt32.Parse("")
        /// when no folder has been picked yet; the false return covers only the continuous-tone
        /// checks. Fields are written in order, so a false return still leaves the earlier ones
        /// set.
        /// </summary>
        public bool CopyToCreationParams()
        {
            creationParams.m_creationMode = comboBox1.Text;

            creationParams.m_slice0 = UInt32.Parse(textBoxFirstSlice.Text);
            creationParams.m_numberOfSlices = UInt32.Parse(textBoxNumberOfSlices.Text);

            // Invariant culture means these fields always use a period for decimals, as in
            // "0.027", whatever the system locale.
            creationParams.m_xDpi = float.Parse(textBoxXRes.Text, CultureInfo.InvariantCulture);
            creationParams.m_yDpi = float.Parse(textBoxYRes.Text, CultureInfo.InvariantCulture);
            creationParams.m_sliceThickness = float.Parse(textBoxZHeight.Text, CultureInfo.InvariantCulture);

            creationParams.m_backgroundMaterial = new RGBAColor();
            creationParams.m_backgroundMaterial.m_Red = Byte.Parse(textBoxRed.Text);
            creationParams.m_backgroundMaterial.m_Green = Byte.Parse(textBoxGreen.Text);
            creationParams.m_backgroundMaterial.m_Blue = Byte.Parse(textBoxBlue.Text);
            creationParams.m_backgroundMaterial.m_Alpha = Byte.Parse(textBoxAlpha.Text);

            creationParams.m_maxNumberOfColors = UInt32.Parse(textBoxMaxMaterials.Text);
            creationParams.m_meshResolutionInMM = float.Parse(textBoxMeshRes.Text, CultureInfo.InvariantCulture);

            // The slice prefix is the folder joined to the file prefix; for example, folder "scan"
            // with prefix "s" gives "scan\s".
            creationParams.m_filePrefix = textBoxFolder.Text + "\\" + textBoxSliceName.Text;
            creationParams.m_bitDepth = Int32.Parse(textBoxBitDepth.Text);

            creationParams.m_sliceWidth = UInt32.Parse(textBoxSliceW.Text);
            creationParams.m_sliceHeight = UInt32.Parse(textBoxSliceH.Text);

            creationParams.m_voxelFilePath = textBoxGCVF.Text;
            // The material mapping is replaced with an empty list on each call.
            creationParams.m_material2Color = new List<MaterialToRgb>();

            // extract rgb continuous tone specific parameters
            Boolean.TryParse(ConfigurationManager.AppSettings["RGBContinuousTone"], out creationParams.m_continuousTone);

            // The ICC path is copied even when continuous tone is off; it is checked only when it
            // is on.
            creationParams.m_iccFilePath = textBoxProfileFile.Text;
            // check if rgb parameters are consistent
            if (creationParams.m_continuousTone)
            {
                // Checks run in this order: empty path, missing file, then Pixel X and Pixel Y.
                // The first failure shows its message and returns false.
                if (String.IsNullOrEmpty(creationParams.m_iccFilePath))
                {
                    ShowErrorMessage("Please select an ICC profile.", "Error");
                    return false;
                }

                if (!File.Exists(creationParams.m_iccFilePath))
                {
                    ShowErrorMessage("ICC profile not found. Check file exists and reachable.", "Error");
                    return false;
                }

                try
                {
                    // Unlike the DPI fields, the pixel sizes are parsed with the current culture's
                    // decimal separator.
                    creationParams.m_pixelResolutionX = double.Parse(textBoxPixelX.Text);
                }
                catch (Exception)
                {
                    ShowErrorMessage("Invalid 'Pixel X' value.", "Error");
                    return false;
                }
                try
                {
                    creationParams.m_pixelResolutionY = double.Parse(textBoxPixelY.Text);
                }
                catch (Exception)
                {
                    ShowErrorMessage("Invalid 'Pixel Y' value.", "Error");
                    return false;
                }
                // The pixel sizes are saved to the settings only after both have parsed, so the
                // stored pair is always one that parsed.
                VoxelFileCreateUtil.Properties.Settings.Default.pixelResolutionX = textBoxPixelX.Text;
                VoxelFileCreateUtil.Properties.Settings.Default.pixelResolutionY = textBoxPixelY.Text;
                VoxelFileCreateUtil.Properties.Settings.Default.Save();
            }
            return true;
        }

        // Select a folder containing the png slice files.
        // Validation check on 1st and last slices, number of slices, and missing or excess slices.
        private void buttonSelectFolder_Click(object sender, EventArgs e)
        {
            // Every match below uses StartsWith on the prefix, so an empty prefix would match
            // every PNG in the folder.
            if (textBoxSliceName.Text == "")
            {
                ShowErrorMessage("Empty png files' prefix not allowed.", "Error");
                return;
            }

            FolderBrowserDialogEx folderDlg = new FolderBrowserDialogEx();
            folderDlg.Description = "Select a folder to extract png Images:";
            folderDlg.ShowNewFolderButton = true;
            folderDlg.ShowEditBox = true;
            folderDlg.SelectedPath = VoxelFileCreateUtil.Properties.Settings.Default.lastSlicesFolder;
            folderDlg.ShowFullPathInEditBox = true;

            if (folderDlg.ShowDialog() == DialogResult.OK)
            {
                // The folder is remembered even if the scan below rejects it.
                VoxelFileCreateUtil.Properties.Settings.Default.lastSlicesFolder = folderDlg.SelectedPath;
                VoxelFileCreateUtil.Properties.Settings.Default.Save();

                string[] fileEntries = Directory.GetFiles(folderDlg.SelectedPath, "*.png", SearchOption.TopDirectoryOnly);

                int count = 0;
                // The starting values make the first matching number become both the first and the
                // last slice.
                int firstSlice = Int32.MaxValue;
                int lastSlice = 0;
                string fileName;
                string firstSliceFile = null;
                string prefix = textBoxSliceName.Text;

                foreach (string fileEntry in fileEntries)
                {
                    fileName = Path.GetFileName(fileEntry);
                    // Check the file contains the given prefix
                    if (!fileName.StartsWith(textBoxSliceName.Text))
                    {
                        continue;
                    }
                    // Removes the prefix and the four-character ".png" ending; for example,
                    // "slice012.png" with prefix "slice" leaves "012", which parses to 12.
                    string numberStr = fileName.Substring(prefix.Length, fileName.Length - 4 - prefix.Length);

                    // substring between prefix and extension must be numeric
                    if (numberStr.Length == 0 || !numberStr.All(char.IsDigit))
                    {
                        continue;
                    }
                    int number = Int32.Parse(numberStr);
                    if (number < firstSlice)
                    {
                        firstSlice = number;
                        firstSliceFile = fileEntry;
                    }
                    if (number > lastSlice)
                    {
                        lastSlice = number;
                    }
                    count++;
                }

                // Any error path blanks the derived fields but keeps the chosen folder shown.
                // Clearing textBoxGCVF leaves the link text as it was, because its TextChanged
                // handler ignores empty text.
                if (count == 0)
                {
                    ShowErrorMessage("No files with prefix '" + prefix + "' found\n(Serial number should directly follow prefix, e.g.: " + prefix + "0.png)", "Error");
                    textBoxFolder.Text = "";
                    textBoxGCVF.Text = "";
                    textBoxNumberOfSlices.Text = "";
                    textBoxFirstSlice.Text = "0";
                    textBoxSliceW.Text = "";
                    textBoxSliceH.Text = "";
                    textBoxFolder.Text = folderDlg.SelectedPath;
                    return;
                }

                // A complete run needs exactly (last - first + 1) files. Slices 3 to 7 with only 4
                // files gives 5 - 4 = 1 missing. Files "1", "01", "2" and "3" parse to 1, 1, 2 and
                // 3, so range 1 to 3 with 4 files gives -1, one excess file.
                int missingFilesBetween = (lastSlice - firstSlice) + 1 - count;
                if (missingFilesBetween != 0)
                {
                    string msg;
                    if (missingFilesBetween > 0)
                    {
                        msg = missingFilesBetween + " file(s) missing between first slice (" + firstSlice + ") and last slice (" + lastSlice + ").";
                    }
                    else
                    {
                        msg = (-missingFilesBetween) + " excess file(s) between first slice (" + firstSlice + ") and last slice (" + lastSlice + ").";
                    }
                    ShowErrorMessage(msg, "Error");
                    textBoxFolder.Text = "";
                    textBoxGCVF.Text = "";
                    textBoxNumberOfSlices.Text = "";
                    textBoxFirstSlice.Text = "0";
                    textBoxSliceW.Text = "";
                    textBoxSliceH.Text = "";
                    textBoxFolder.Text = folderDlg.SelectedPath;
                    return;
                }

                // Take slice dimensions from the first slice file
                if (firstSliceFile != null)
                {
                    // The lowest-numbered slice's size is taken as the width and height for all
                    // slices; the other files are not opened.
                    Image img = new Bitmap(firstSliceFile);
                    textBoxSliceW.Text = img.Width.ToString();
                    textBoxSliceH.Text = img.Height.ToString();
                }

                textBoxNumberOfSlices.Text = count.ToString();
                textBoxFirstSlice.Text = firstSlice.ToString();
                textBoxFolder.Text = folderDlg.SelectedPath;
                // The output file sits next to the folder; folder "scan" gives "scan.gcvf", and
                // the TextChanged handler then points the link at the parent directory.
                textBoxGCVF.Text = folderDlg.SelectedPath + ".gcvf";
            }
        }

        /// <summary>
        /// Accepts only whole numbers from 0 to 255, the same range Byte.Parse in
        /// CopyToCreationParams allows. Anything else shows an error and resets the box to "0".
        /// Cancel is never set, so focus still moves on.
        /// </summary>
        private void ValidateRgbaTextBox(TextBox textBox, string channelName)
        {
            int rgba = 0;
            Boolean parseException = false;
            try { rgba = Int32.Parse(textBox.Text); }
            catch (Exception) { parseException = true; }
            if (rgba < 0 || rgba > 255 || parseException)
            {
                ShowErrorMessage("Error in " + channelName + " value", "Error");
                textBox.Text = "0";
                textBox.Refresh();
            }
        }
        private void textBoxRed_Validating(object sender, CancelEventArgs e)
        {
            ValidateRgbaTextBox(textBoxRed, "red");
        }

        private void textBoxGreen_Validating(object sender, CancelEventArgs e)
        {
            ValidateRgbaTextBox(textBoxGreen, "green");
        }

        private void textBoxBlue_Validating(object sender, CancelEventArgs e)
        {
            ValidateRgbaTextBox(textBoxBlue, "blue");
        }

        private void textBoxAlpha_Validating(object sender, CancelEventArgs e)
        {
            ValidateRgbaTextBox(textBoxAlpha, "alpha");
        }

        /// <summary>
        /// Zero, negative or non-numeric counts are reported and replaced with "0".
        /// </summary>
        private void textBoxNumberOfSlices_Validating(object sender, CancelEventArgs e)
        {
            int numSlices = 0;
            Boolean parseException = false;
            try
            {
                numSlices = Int32.Parse(textBoxNumberOfSlices.Text);
            }
            catch (Exception)
            {
                parseException = true;
            }
            if (numSlices <= 0 || parseException)
            {
                ShowErrorMessage("Invalid number of slices", "Error");
                textBoxNumberOfSlices.Text = "0";
                textBoxNumberOfSlices.Refresh();
            }
        }

        private void linkLabel1_Click(object sender, EventArgs e)
        {
            // Hands the link's folder path to the shell to open.
            Process.Start(linkLabel1.Text);
        }

        private void textBoxGCVF_TextChanged(object sender, EventArgs e)
        {
            // Empty text is skipped so the link keeps its last folder when the output box is
            // cleared.
            if (textBoxGCVF.Text != "")
            {
                linkLabel1.Text = Path.GetDirectoryName(textBoxGCVF.Text);
            }
        }

        // Load ICC profile
        private void button1_Click(object sender, EventArgs e)
        {
            // Handler for the profile Select button. It starts in the last folder a profile was
            // picked from and saves both the file and its folder for next time.
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.InitialDirectory = VoxelFileCreateUtil.Properties.Settings.Default.lastIccProfileFolder;
                dlg.Filter = "ICC profiles (*.icc;*.icm)|*.icc;*.icm|All files (*.*)|*.*";
                dlg.FilterIndex = 1;
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    //Get the path of specified file
                    textBoxProfileFile.Text = dlg.FileName;
                    VoxelFileCreateUtil.Properties.Settings.Default.lastIccProfile = dlg.FileName;
                    VoxelFileCreateUtil.Properties.Settings.Default.lastIccProfileFolder = Path.GetDirectoryName(dlg.FileName);
                    VoxelFileCreateUtil.Properties.Settings.Default.Save();
                }
            }
        }


        private void checkBoxSupport_CheckStateChanged(object sender, EventArgs e)
        {
            // Each checked special material adds one and each unchecked one removes one. With a
            // start of 6, checking Support gives 7, checking Air gives 8, and clearing both
            // returns to 6. It builds on whatever the box holds, so a manual edit changes the
            // base.
            int materials = int.Parse(textBoxMaxMaterials.Text);
            if (checkBoxSupport.Checked)
            {
                materials += 1;
            }
            else
            {
                materials -= 1;
            }
            textBoxMaxMaterials.Text = materials.ToString();
        }

        private void checkBoxAir_CheckStateChanged(object sender, EventArgs e)
        {
            int materials = int.Parse(textBoxMaxMaterials.Text);
            if (checkBoxAir.Checked)
            {
                materials += 1;
            }
            else
            {
                materials -= 1;
            }
            textBoxMaxMaterials.Text = materials.ToString();
        }
    }
}
