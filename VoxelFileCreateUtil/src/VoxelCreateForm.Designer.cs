namespace VoxelFileCreateUtil
{
    partial class VoxelCreateForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textBoxNumberOfSlices = new System.Windows.Forms.TextBox();
            this.textBoxFirstSlice = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.textBoxPixelY = new System.Windows.Forms.TextBox();
            this.PixelYLabel = new System.Windows.Forms.Label();
            this.textBoxPixelX = new System.Windows.Forms.TextBox();
            this.PixelXLabel = new System.Windows.Forms.Label();
            this.textBoxSliceH = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.textBoxSliceW = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.textBoxZHeight = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxYRes = new System.Windows.Forms.TextBox();
            this.textBoxXRes = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.textBoxAlpha = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.textBoxBlue = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxGreen = new System.Windows.Forms.TextBox();
            this.textBoxRed = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.textBoxBitDepth = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.textBoxMeshRes = new System.Windows.Forms.TextBox();
            this.textBoxMaxMaterials = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.buttonProfiles = new System.Windows.Forms.Button();
            this.textBoxProfileFile = new System.Windows.Forms.TextBox();
            this.ProfileFileLabel = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.textBoxGCVF = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.buttonSelectFolder = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.textBoxFolder = new System.Windows.Forms.TextBox();
            this.textBoxSliceName = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.checkBoxAir = new System.Windows.Forms.CheckBox();
            this.checkBoxSupport = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.comboBox1);
            this.groupBox1.Location = new System.Drawing.Point(644, 214);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(193, 116);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Mode";
            // 
            // comboBox1
            // 
            this.comboBox1.Enabled = false;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "Standard",
            "Advanced"});
            this.comboBox1.Location = new System.Drawing.Point(29, 52);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(121, 21);
            this.comboBox1.TabIndex = 0;
            this.comboBox1.Text = "Standard";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.textBoxNumberOfSlices);
            this.groupBox2.Controls.Add(this.textBoxFirstSlice);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(18, 214);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(178, 243);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Slice Range";
            // 
            // textBoxNumberOfSlices
            // 
            this.textBoxNumberOfSlices.Location = new System.Drawing.Point(108, 64);
            this.textBoxNumberOfSlices.Name = "textBoxNumberOfSlices";
            this.textBoxNumberOfSlices.Size = new System.Drawing.Size(64, 20);
            this.textBoxNumberOfSlices.TabIndex = 3;
            this.textBoxNumberOfSlices.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxNumberOfSlices_Validating);
            // 
            // textBoxFirstSlice
            // 
            this.textBoxFirstSlice.Location = new System.Drawing.Point(108, 36);
            this.textBoxFirstSlice.Name = "textBoxFirstSlice";
            this.textBoxFirstSlice.Size = new System.Drawing.Size(64, 20);
            this.textBoxFirstSlice.TabIndex = 2;
            this.textBoxFirstSlice.Text = "0";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(85, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Number of slices";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "First slice";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.textBoxPixelY);
            this.groupBox3.Controls.Add(this.PixelYLabel);
            this.groupBox3.Controls.Add(this.textBoxPixelX);
            this.groupBox3.Controls.Add(this.PixelXLabel);
            this.groupBox3.Controls.Add(this.textBoxSliceH);
            this.groupBox3.Controls.Add(this.label16);
            this.groupBox3.Controls.Add(this.textBoxSliceW);
            this.groupBox3.Controls.Add(this.label15);
            this.groupBox3.Controls.Add(this.textBoxZHeight);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.textBoxYRes);
            this.groupBox3.Controls.Add(this.textBoxXRes);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Location = new System.Drawing.Point(202, 214);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(217, 243);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Slicing Parameters";
            // 
            // textBoxPixelY
            // 
            this.textBoxPixelY.Location = new System.Drawing.Point(138, 210);
            this.textBoxPixelY.Name = "textBoxPixelY";
            this.textBoxPixelY.Size = new System.Drawing.Size(64, 20);
            this.textBoxPixelY.TabIndex = 17;
            // 
            // PixelYLabel
            // 
            this.PixelYLabel.AutoSize = true;
            this.PixelYLabel.Location = new System.Drawing.Point(7, 213);
            this.PixelYLabel.Name = "PixelYLabel";
            this.PixelYLabel.Size = new System.Drawing.Size(64, 13);
            this.PixelYLabel.TabIndex = 16;
            this.PixelYLabel.Text = "Pixel Y (mm)";
            // 
            // textBoxPixelX
            // 
            this.textBoxPixelX.Location = new System.Drawing.Point(138, 179);
            this.textBoxPixelX.Name = "textBoxPixelX";
            this.textBoxPixelX.Size = new System.Drawing.Size(64, 20);
            this.textBoxPixelX.TabIndex = 15;
            // 
            // PixelXLabel
            // 
            this.PixelXLabel.AutoSize = true;
            this.PixelXLabel.Location = new System.Drawing.Point(7, 182);
            this.PixelXLabel.Name = "PixelXLabel";
            this.PixelXLabel.Size = new System.Drawing.Size(64, 13);
            this.PixelXLabel.TabIndex = 14;
            this.PixelXLabel.Text = "Pixel X (mm)";
            // 
            // textBoxSliceH
            // 
            this.textBoxSliceH.Location = new System.Drawing.Point(138, 148);
            this.textBoxSliceH.Name = "textBoxSliceH";
            this.textBoxSliceH.Size = new System.Drawing.Size(64, 20);
            this.textBoxSliceH.TabIndex = 13;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(7, 151);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(97, 13);
            this.label16.TabIndex = 12;
            this.label16.Text = "Slice height (pixels)";
            // 
            // textBoxSliceW
            // 
            this.textBoxSliceW.Location = new System.Drawing.Point(138, 121);
            this.textBoxSliceW.Name = "textBoxSliceW";
            this.textBoxSliceW.Size = new System.Drawing.Size(64, 20);
            this.textBoxSliceW.TabIndex = 11;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(7, 124);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(93, 13);
            this.label15.TabIndex = 10;
            this.label15.Text = "Slice width (pixels)";
            // 
            // textBoxZHeight
            // 
            this.textBoxZHeight.Location = new System.Drawing.Point(138, 91);
            this.textBoxZHeight.Name = "textBoxZHeight";
            this.textBoxZHeight.Size = new System.Drawing.Size(64, 20);
            this.textBoxZHeight.TabIndex = 9;
            this.textBoxZHeight.Text = "0.027";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 94);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(109, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Sliced thickness (mm)";
            // 
            // textBoxYRes
            // 
            this.textBoxYRes.Enabled = false;
            this.textBoxYRes.Location = new System.Drawing.Point(138, 60);
            this.textBoxYRes.Name = "textBoxYRes";
            this.textBoxYRes.Size = new System.Drawing.Size(64, 20);
            this.textBoxYRes.TabIndex = 7;
            this.textBoxYRes.Text = "300";
            // 
            // textBoxXRes
            // 
            this.textBoxXRes.Enabled = false;
            this.textBoxXRes.Location = new System.Drawing.Point(138, 32);
            this.textBoxXRes.Name = "textBoxXRes";
            this.textBoxXRes.Size = new System.Drawing.Size(64, 20);
            this.textBoxXRes.TabIndex = 6;
            this.textBoxXRes.Text = "600";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 63);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(63, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Y Res (DPI)";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 32);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(63, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "X Res (DPI)";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.textBoxAlpha);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.textBoxBlue);
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Controls.Add(this.textBoxGreen);
            this.groupBox4.Controls.Add(this.textBoxRed);
            this.groupBox4.Controls.Add(this.label7);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Location = new System.Drawing.Point(444, 214);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(178, 153);
            this.groupBox4.TabIndex = 4;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Background Color";
            // 
            // textBoxAlpha
            // 
            this.textBoxAlpha.Location = new System.Drawing.Point(108, 121);
            this.textBoxAlpha.Name = "textBoxAlpha";
            this.textBoxAlpha.Size = new System.Drawing.Size(64, 20);
            this.textBoxAlpha.TabIndex = 11;
            this.textBoxAlpha.Text = "255";
            this.textBoxAlpha.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxAlpha_Validating);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(7, 124);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(34, 13);
            this.label9.TabIndex = 10;
            this.label9.Text = "Alpha";
            // 
            // textBoxBlue
            // 
            this.textBoxBlue.Location = new System.Drawing.Point(108, 91);
            this.textBoxBlue.Name = "textBoxBlue";
            this.textBoxBlue.Size = new System.Drawing.Size(64, 20);
            this.textBoxBlue.TabIndex = 9;
            this.textBoxBlue.Text = "0";
            this.textBoxBlue.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxBlue_Validating);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(7, 94);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(28, 13);
            this.label6.TabIndex = 8;
            this.label6.Text = "Blue";
            // 
            // textBoxGreen
            // 
            this.textBoxGreen.Location = new System.Drawing.Point(108, 60);
            this.textBoxGreen.Name = "textBoxGreen";
            this.textBoxGreen.Size = new System.Drawing.Size(64, 20);
            this.textBoxGreen.TabIndex = 7;
            this.textBoxGreen.Text = "0";
            this.textBoxGreen.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxGreen_Validating);
            // 
            // textBoxRed
            // 
            this.textBoxRed.Location = new System.Drawing.Point(108, 32);
            this.textBoxRed.Name = "textBoxRed";
            this.textBoxRed.Size = new System.Drawing.Size(64, 20);
            this.textBoxRed.TabIndex = 6;
            this.textBoxRed.Text = "0";
            this.textBoxRed.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxRed_Validating);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(7, 63);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(36, 13);
            this.label7.TabIndex = 5;
            this.label7.Text = "Green";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(7, 32);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(27, 13);
            this.label8.TabIndex = 4;
            this.label8.Text = "Red";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.textBoxBitDepth);
            this.groupBox5.Controls.Add(this.label14);
            this.groupBox5.Controls.Add(this.textBoxMeshRes);
            this.groupBox5.Controls.Add(this.textBoxMaxMaterials);
            this.groupBox5.Controls.Add(this.label12);
            this.groupBox5.Controls.Add(this.label13);
            this.groupBox5.Location = new System.Drawing.Point(644, 336);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(193, 121);
            this.groupBox5.TabIndex = 12;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Extra";
            // 
            // textBoxBitDepth
            // 
            this.textBoxBitDepth.Enabled = false;
            this.textBoxBitDepth.Location = new System.Drawing.Point(121, 91);
            this.textBoxBitDepth.Name = "textBoxBitDepth";
            this.textBoxBitDepth.Size = new System.Drawing.Size(64, 20);
            this.textBoxBitDepth.TabIndex = 9;
            this.textBoxBitDepth.Text = "32";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(7, 94);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(49, 13);
            this.label14.TabIndex = 8;
            this.label14.Text = "Bit depth";
            // 
            // textBoxMeshRes
            // 
            this.textBoxMeshRes.Enabled = false;
            this.textBoxMeshRes.Location = new System.Drawing.Point(122, 60);
            this.textBoxMeshRes.Name = "textBoxMeshRes";
            this.textBoxMeshRes.Size = new System.Drawing.Size(64, 20);
            this.textBoxMeshRes.TabIndex = 7;
            this.textBoxMeshRes.Text = "1";
            // 
            // textBoxMaxMaterials
            // 
            this.textBoxMaxMaterials.Enabled = false;
            this.textBoxMaxMaterials.Location = new System.Drawing.Point(122, 32);
            this.textBoxMaxMaterials.Name = "textBoxMaxMaterials";
            this.textBoxMaxMaterials.Size = new System.Drawing.Size(64, 20);
            this.textBoxMaxMaterials.TabIndex = 6;
            this.textBoxMaxMaterials.Text = "6";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(7, 63);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(106, 13);
            this.label12.TabIndex = 5;
            this.label12.Text = "Mesh resolution (mm)";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(7, 32);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(71, 13);
            this.label13.TabIndex = 4;
            this.label13.Text = "Max materials";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.buttonProfiles);
            this.groupBox6.Controls.Add(this.textBoxProfileFile);
            this.groupBox6.Controls.Add(this.ProfileFileLabel);
            this.groupBox6.Controls.Add(this.linkLabel1);
            this.groupBox6.Controls.Add(this.textBoxGCVF);
            this.groupBox6.Controls.Add(this.label17);
            this.groupBox6.Controls.Add(this.buttonSelectFolder);
            this.groupBox6.Controls.Add(this.label11);
            this.groupBox6.Controls.Add(this.textBoxFolder);
            this.groupBox6.Controls.Add(this.textBoxSliceName);
            this.groupBox6.Controls.Add(this.label10);
            this.groupBox6.Location = new System.Drawing.Point(18, 31);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(825, 159);
            this.groupBox6.TabIndex = 1;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "File";
            // 
            // buttonProfiles
            // 
            this.buttonProfiles.Location = new System.Drawing.Point(10, 122);
            this.buttonProfiles.Name = "buttonProfiles";
            this.buttonProfiles.Size = new System.Drawing.Size(75, 23);
            this.buttonProfiles.TabIndex = 20;
            this.buttonProfiles.Text = "Select";
            this.buttonProfiles.UseVisualStyleBackColor = true;
            this.buttonProfiles.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBoxProfileFile
            // 
            this.textBoxProfileFile.Location = new System.Drawing.Point(254, 120);
            this.textBoxProfileFile.Name = "textBoxProfileFile";
            this.textBoxProfileFile.Size = new System.Drawing.Size(528, 20);
            this.textBoxProfileFile.TabIndex = 19;
            // 
            // ProfileFileLabel
            // 
            this.ProfileFileLabel.AutoSize = true;
            this.ProfileFileLabel.Location = new System.Drawing.Point(108, 127);
            this.ProfileFileLabel.Name = "ProfileFileLabel";
            this.ProfileFileLabel.Size = new System.Drawing.Size(83, 13);
            this.ProfileFileLabel.TabIndex = 18;
            this.ProfileFileLabel.Text = "Profile file Name";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(108, 127);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(0, 13);
            this.linkLabel1.TabIndex = 17;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Visible = false;
            this.linkLabel1.Click += new System.EventHandler(this.linkLabel1_Click);
            // 
            // textBoxGCVF
            // 
            this.textBoxGCVF.Location = new System.Drawing.Point(254, 91);
            this.textBoxGCVF.Name = "textBoxGCVF";
            this.textBoxGCVF.Size = new System.Drawing.Size(528, 20);
            this.textBoxGCVF.TabIndex = 16;
            this.textBoxGCVF.TextChanged += new System.EventHandler(this.textBoxGCVF_TextChanged);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(108, 94);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(115, 13);
            this.label17.TabIndex = 15;
            this.label17.Text = "GCVF output file Name";
            // 
            // buttonSelectFolder
            // 
            this.buttonSelectFolder.Location = new System.Drawing.Point(10, 58);
            this.buttonSelectFolder.Name = "buttonSelectFolder";
            this.buttonSelectFolder.Size = new System.Drawing.Size(75, 23);
            this.buttonSelectFolder.TabIndex = 14;
            this.buttonSelectFolder.Text = "Select";
            this.buttonSelectFolder.UseVisualStyleBackColor = true;
            this.buttonSelectFolder.Click += new System.EventHandler(this.buttonSelectFolder_Click);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(108, 63);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(36, 13);
            this.label11.TabIndex = 13;
            this.label11.Text = "Folder";
            // 
            // textBoxFolder
            // 
            this.textBoxFolder.Enabled = false;
            this.textBoxFolder.Location = new System.Drawing.Point(254, 61);
            this.textBoxFolder.Name = "textBoxFolder";
            this.textBoxFolder.Size = new System.Drawing.Size(528, 20);
            this.textBoxFolder.TabIndex = 12;
            // 
            // textBoxSliceName
            // 
            this.textBoxSliceName.Location = new System.Drawing.Point(254, 33);
            this.textBoxSliceName.Name = "textBoxSliceName";
            this.textBoxSliceName.Size = new System.Drawing.Size(131, 20);
            this.textBoxSliceName.TabIndex = 11;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(108, 36);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(81, 13);
            this.label10.TabIndex = 10;
            this.label10.Text = "Slice files\' prefix";
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.checkBoxAir);
            this.groupBox7.Controls.Add(this.checkBoxSupport);
            this.groupBox7.Location = new System.Drawing.Point(444, 373);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(178, 84);
            this.groupBox7.TabIndex = 13;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Special Materials";
            // 
            // checkBoxAir
            // 
            this.checkBoxAir.AutoSize = true;
            this.checkBoxAir.Location = new System.Drawing.Point(13, 45);
            this.checkBoxAir.Name = "checkBoxAir";
            this.checkBoxAir.Size = new System.Drawing.Size(74, 17);
            this.checkBoxAir.TabIndex = 3;
            this.checkBoxAir.Text = "Enable Air";
            this.checkBoxAir.UseVisualStyleBackColor = true;
            this.checkBoxAir.CheckStateChanged += new System.EventHandler(this.checkBoxAir_CheckStateChanged);
            // 
            // checkBoxSupport
            // 
            this.checkBoxSupport.AutoSize = true;
            this.checkBoxSupport.Location = new System.Drawing.Point(13, 22);
            this.checkBoxSupport.Name = "checkBoxSupport";
            this.checkBoxSupport.Size = new System.Drawing.Size(99, 17);
            this.checkBoxSupport.TabIndex = 2;
            this.checkBoxSupport.Text = "Enable Support";
            this.checkBoxSupport.UseVisualStyleBackColor = true;
            this.checkBoxSupport.CheckStateChanged += new System.EventHandler(this.checkBoxSupport_CheckStateChanged);
            // 
            // VoxelCreateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(870, 469);
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VoxelCreateForm";
            this.Text = "Voxel FileUtils";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxNumberOfSlices;
        private System.Windows.Forms.TextBox textBoxFirstSlice;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox textBoxZHeight;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxYRes;
        private System.Windows.Forms.TextBox textBoxXRes;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox textBoxAlpha;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox textBoxBlue;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxGreen;
        private System.Windows.Forms.TextBox textBoxRed;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.TextBox textBoxMeshRes;
        private System.Windows.Forms.TextBox textBoxMaxMaterials;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button buttonSelectFolder;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox textBoxFolder;
        private System.Windows.Forms.TextBox textBoxSliceName;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox textBoxBitDepth;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox textBoxSliceH;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox textBoxSliceW;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox textBoxGCVF;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.TextBox textBoxPixelY;
        private System.Windows.Forms.Label PixelYLabel;
        private System.Windows.Forms.TextBox textBoxPixelX;
        private System.Windows.Forms.Label PixelXLabel;
        private System.Windows.Forms.TextBox textBoxProfileFile;
        private System.Windows.Forms.Label ProfileFileLabel;
        private System.Windows.Forms.Button buttonProfiles;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.CheckBox checkBoxAir;
        private System.Windows.Forms.CheckBox checkBoxSupport;

    }
}
