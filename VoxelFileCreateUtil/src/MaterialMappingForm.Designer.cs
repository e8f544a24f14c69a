namespace VoxelFileCreateUtil
{
    partial class MaterialMappingForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.groupBoxMaterialMapping = new System.Windows.Forms.GroupBox();
            this.labelAlpha = new System.Windows.Forms.Label();
            this.labelMaterial = new System.Windows.Forms.Label();
            this.materialPanel = new System.Windows.Forms.Panel();
            this.labelGreen = new System.Windows.Forms.Label();
            this.labelRed = new System.Windows.Forms.Label();
            this.labelBlue = new System.Windows.Forms.Label();
            this.groupBoxMaterialMapping.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxMaterialMapping
            // 
            this.groupBoxMaterialMapping.Controls.Add(this.labelAlpha);
            this.groupBoxMaterialMapping.Controls.Add(this.labelMaterial);
            this.groupBoxMaterialMapping.Controls.Add(this.materialPanel);
            this.groupBoxMaterialMapping.Controls.Add(this.labelGreen);
            this.groupBoxMaterialMapping.Controls.Add(this.labelRed);
            this.groupBoxMaterialMapping.Controls.Add(this.labelBlue);
            this.groupBoxMaterialMapping.Location = new System.Drawing.Point(36, 12);
            this.groupBoxMaterialMapping.Name = "groupBoxMaterialMapping";
            this.groupBoxMaterialMapping.Size = new System.Drawing.Size(677, 343);
            this.groupBoxMaterialMapping.TabIndex = 1;
            this.groupBoxMaterialMapping.TabStop = false;
            this.groupBoxMaterialMapping.Text = "Material Mapping";
            // 
            // labelAlpha
            // 
            this.labelAlpha.AutoSize = true;
            this.labelAlpha.Location = new System.Drawing.Point(490, 26);
            this.labelAlpha.Name = "labelAlpha";
            this.labelAlpha.Size = new System.Drawing.Size(34, 13);
            this.labelAlpha.TabIndex = 18;
            this.labelAlpha.Text = "Alpha";
            // 
            // labelMaterial
            // 
            this.labelMaterial.AutoSize = true;
            this.labelMaterial.Location = new System.Drawing.Point(46, 26);
            this.labelMaterial.Name = "labelMaterial";
            this.labelMaterial.Size = new System.Drawing.Size(44, 13);
            this.labelMaterial.TabIndex = 20;
            this.labelMaterial.Text = "Material";
            // 
            // materialPanel
            // 
            this.materialPanel.Location = new System.Drawing.Point(19, 54);
            this.materialPanel.Name = "materialPanel";
            this.materialPanel.Size = new System.Drawing.Size(625, 262);
            this.materialPanel.TabIndex = 21;
            // 
            // labelGreen
            // 
            this.labelGreen.AutoSize = true;
            this.labelGreen.Location = new System.Drawing.Point(314, 26);
            this.labelGreen.Name = "labelGreen";
            this.labelGreen.Size = new System.Drawing.Size(36, 13);
            this.labelGreen.TabIndex = 13;
            this.labelGreen.Text = "Green";
            // 
            // labelRed
            // 
            this.labelRed.AutoSize = true;
            this.labelRed.Location = new System.Drawing.Point(232, 26);
            this.labelRed.Name = "labelRed";
            this.labelRed.Size = new System.Drawing.Size(27, 13);
            this.labelRed.TabIndex = 12;
            this.labelRed.Text = "Red";
            // 
            // labelBlue
            // 
            this.labelBlue.AutoSize = true;
            this.labelBlue.Location = new System.Drawing.Point(399, 26);
            this.labelBlue.Name = "labelBlue";
            this.labelBlue.Size = new System.Drawing.Size(28, 13);
            this.labelBlue.TabIndex = 16;
            this.labelBlue.Text = "Blue";
            // 
            // MaterialMappingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(761, 382);
            this.Controls.Add(this.groupBoxMaterialMapping);
            this.Name = "MaterialMappingForm";
            this.Text = "MaterialMappingForm";
            this.groupBoxMaterialMapping.ResumeLayout(false);
            this.groupBoxMaterialMapping.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxMaterialMapping;
        private System.Windows.Forms.Label labelMaterial;
        private System.Windows.Forms.Label labelRed;
        private System.Windows.Forms.Label labelGreen;
        private System.Windows.Forms.Label labelBlue;
        private System.Windows.Forms.Label labelAlpha;
        private System.Windows.Forms.Panel materialPanel;
    }
}
