namespace VoxelFileCreateUtil
{
  partial class StartupForm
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

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartupForm));
      this.menuStrip1 = new System.Windows.Forms.MenuStrip();
      this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
      this.insertPngToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.insertBmpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.wizardPanel = new System.Windows.Forms.Panel();
      this.buttonNext = new System.Windows.Forms.Button();
      this.panel1 = new System.Windows.Forms.Panel();
      this.menuStrip1.SuspendLayout();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // menuStrip1
      // 
      this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
      this.menuStrip1.Location = new System.Drawing.Point(0, 0);
      this.menuStrip1.Name = "menuStrip1";
      this.menuStrip1.Size = new System.Drawing.Size(948, 24);
      this.menuStrip1.TabIndex = 1;
      this.menuStrip1.Text = "menuStrip1";
      // 
      // toolStripMenuItem1
      // 
      this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.insertPngToolStripMenuItem,
            this.insertBmpToolStripMenuItem});
      this.toolStripMenuItem1.Name = "toolStripMenuItem1";
      this.toolStripMenuItem1.Size = new System.Drawing.Size(46, 20);
      this.toolStripMenuItem1.Text = "Tools";
      // 
      // insertPngToolStripMenuItem
      // 
      this.insertPngToolStripMenuItem.Name = "insertPngToolStripMenuItem";
      this.insertPngToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
      this.insertPngToolStripMenuItem.Text = "Insert PNG";
      this.insertPngToolStripMenuItem.Click += new System.EventHandler(this.insertPngToolStripMenuItem_Click);
      // 
      // insertBmpToolStripMenuItem
      // 
      this.insertBmpToolStripMenuItem.Name = "insertBmpToolStripMenuItem";
      this.insertBmpToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
      this.insertBmpToolStripMenuItem.Text = "Insert BMP";
      this.insertBmpToolStripMenuItem.Click += new System.EventHandler(this.insertBmpToolStripMenuItem_Click);
      // 
      // wizardPanel
      // 
      this.wizardPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.wizardPanel.Location = new System.Drawing.Point(0, 24);
      this.wizardPanel.Name = "wizardPanel";
      this.wizardPanel.Size = new System.Drawing.Size(948, 550);
      this.wizardPanel.TabIndex = 3;
      // 
      // buttonNext
      // 
      this.buttonNext.Location = new System.Drawing.Point(607, 42);
      this.buttonNext.Name = "buttonNext";
      this.buttonNext.Size = new System.Drawing.Size(75, 23);
      this.buttonNext.TabIndex = 4;
      this.buttonNext.Text = "Next";
      this.buttonNext.UseVisualStyleBackColor = true;
      this.buttonNext.Visible = false;
      this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.buttonNext);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel1.Location = new System.Drawing.Point(0, 528);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(948, 100);
      this.panel1.TabIndex = 6;
      // 
      // StartupForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(948, 628);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.wizardPanel);
      this.Controls.Add(this.menuStrip1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.IsMdiContainer = true;
      this.MainMenuStrip = this.menuStrip1;
      this.Name = "StartupForm";
      this.menuStrip1.ResumeLayout(false);
      this.menuStrip1.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.MenuStrip menuStrip1;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
    private System.Windows.Forms.ToolStripMenuItem insertPngToolStripMenuItem;
    private System.Windows.Forms.Panel wizardPanel;
    private System.Windows.Forms.Button buttonNext;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.ToolStripMenuItem insertBmpToolStripMenuItem;
  }
}
