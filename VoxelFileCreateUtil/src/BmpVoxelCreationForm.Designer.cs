namespace VoxelFileCreateUtil
{
    public class BmpVoxelCreationForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public string ConfigFilePath { get { return textBoxPffFile.Text; } set { textBoxPffFile.Text = value; } }
        public string VoxelFilePath { get { return textBoxGCVF.Text; } set { textBoxGCVF.Text = value; } }
        public System.Windows.Forms.LinkLabel FileLink { get { return linkLabel1; } set { linkLabel1 = value; } }
        public System.Windows.Forms.LinkLabel ExampleFileLink { get { return linkLabelExample; } set { linkLabelExample = value; } }
        
        public float MeshRes { get { return float.Parse(textBoxMeshRes.Text); } }

        public BmpVoxelCreationForm()
        {
            InitializeComponent();
            linkLabel1.Text = textBoxGCVF.Text;
        }

        private void buttonSelectFolder_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

            openFileDialog1.InitialDirectory = "c:\\";
            openFileDialog1.Filter = "config files (*.txt)|*.txt";
            openFileDialog1.FilterIndex = 2;
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //Get the path of specified file
                ConfigFilePath = openFileDialog1.FileName;
                VoxelFilePath = System.IO.Path.ChangeExtension(openFileDialog1.FileName, ".gcvf");
            }
        }

        private void textBoxGCVF_TextChanged(object sender, System.EventArgs e)
        {
            if (textBoxGCVF.Text != "")
            {
                linkLabel1.Text = System.IO.Path.GetDirectoryName(textBoxGCVF.Text);
            }
        }

        private void linkLabel1_Click(object sender, System.EventArgs e)
        {
            System.Diagnostics.Process.Start(linkLabel1.Text);
        }

        private void linkLabelExample_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\example.txt");
        }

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
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.textBoxMeshRes = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.textBoxGCVF = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.buttonSelectFolder = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.textBoxPffFile = new System.Windows.Forms.TextBox();
            this.linkLabelExample = new System.Windows.Forms.LinkLabel();
            this.groupBox6.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.linkLabelExample);
            this.groupBox6.Controls.Add(this.linkLabel1);
            this.groupBox6.Controls.Add(this.textBoxMeshRes);
            this.groupBox6.Controls.Add(this.label12);
            this.groupBox6.Controls.Add(this.textBoxGCVF);
            this.groupBox6.Controls.Add(this.label17);
            this.groupBox6.Controls.Add(this.buttonSelectFolder);
            this.groupBox6.Controls.Add(this.label11);
            this.groupBox6.Controls.Add(this.textBoxPffFile);
            this.groupBox6.Location = new System.Drawing.Point(12, 49);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(825, 126);
            this.groupBox6.TabIndex = 2;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "PFF params";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(343, 86);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(0, 13);
            this.linkLabel1.TabIndex = 19;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Visible = false;
            this.linkLabel1.Click += new System.EventHandler(this.linkLabel1_Click);
            // 
            // textBoxMeshRes
            // 
            this.textBoxMeshRes.Enabled = false;
            this.textBoxMeshRes.Location = new System.Drawing.Point(254, 83);
            this.textBoxMeshRes.Name = "textBoxMeshRes";
            this.textBoxMeshRes.Size = new System.Drawing.Size(64, 20);
            this.textBoxMeshRes.TabIndex = 18;
            this.textBoxMeshRes.Text = "1";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(109, 86);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(106, 13);
            this.label12.TabIndex = 17;
            this.label12.Text = "Mesh resolution (mm)";
            // 
            // textBoxGCVF
            // 
            this.textBoxGCVF.Location = new System.Drawing.Point(254, 57);
            this.textBoxGCVF.Name = "textBoxGCVF";
            this.textBoxGCVF.Size = new System.Drawing.Size(528, 20);
            this.textBoxGCVF.TabIndex = 16;
            this.textBoxGCVF.TextChanged += new System.EventHandler(this.textBoxGCVF_TextChanged);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(108, 60);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(113, 13);
            this.label17.TabIndex = 15;
            this.label17.Text = "GCVF output file name";
            // 
            // buttonSelectFolder
            // 
            this.buttonSelectFolder.Location = new System.Drawing.Point(10, 24);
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
            this.label11.Location = new System.Drawing.Point(108, 29);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(68, 13);
            this.label11.TabIndex = 13;
            this.label11.Text = "Pff config file";
            // 
            // textBoxPffFile
            // 
            this.textBoxPffFile.Location = new System.Drawing.Point(254, 27);
            this.textBoxPffFile.Name = "textBoxPffFile";
            this.textBoxPffFile.Size = new System.Drawing.Size(528, 20);
            this.textBoxPffFile.TabIndex = 12;
            // 
            // linkLabelExample
            // 
            this.linkLabelExample.AutoSize = true;
            this.linkLabelExample.Location = new System.Drawing.Point(406, 86);
            this.linkLabelExample.Name = "linkLabelExample";
            this.linkLabelExample.Size = new System.Drawing.Size(63, 13);
            this.linkLabelExample.TabIndex = 20;
            this.linkLabelExample.TabStop = true;
            this.linkLabelExample.Text = "Example file";
            this.linkLabelExample.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelExample_LinkClicked);
            // 
            // BmpVoxelCreationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(870, 444);
            this.Controls.Add(this.groupBox6);
            this.Name = "BmpVoxelCreationForm";
            this.Text = "BmpVoxelCreationForm";
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.TextBox textBoxGCVF;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Button buttonSelectFolder;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox textBoxPffFile;
        private System.Windows.Forms.TextBox textBoxMeshRes;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.LinkLabel linkLabelExample;
    }
}
