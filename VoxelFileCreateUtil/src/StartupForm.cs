/*
 * Runs a wizard that builds GCVF voxel files from either a PNG setup or a BMP slice set. Each page
 * is a child form docked into wizardPanel, and creationState decides what the Next button does.
 * The PNG path copies the page's parameters into creationParams and runs the generator on a
 * background task. It then shows a material mapping page, and Finish writes the file. The BMP path
 * reads the slice count from a config file, builds a material-to-colour map from the database and
 * runs the generator on a background task. Worker tasks report through the shared Reporter and
 * touch controls only through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using VoxelPrintCLR;

namespace VoxelFileCreateUtil
{
  public partial class StartupForm : Form
  {
    private ProgresForm progressForm;
    private Reporter creatorReporter;
    private VoxelCreationParams creationParams;
    private VoxelCreateForm creationForm;
    private MaterialMappingForm materialMapForm;
    private BmpVoxelCreationForm bmpVoxelCreationForm;
    /// <summary>
    /// Selects the handler in buttonNext_Click. It is written both on the UI thread and from the
    /// worker tasks.
    /// </summary>
    private CreationStates creationState;
	/// <summary>
	/// False when the app setting is missing or not a valid boolean, because TryParse sets its out
	/// value to false on failure.
	/// </summary>
	private bool getAllMaterials;
    /// <summary>
    /// Comma-separated names, for example "A,B" gives {"A","B"}. Used both for the BMP colour map
    /// and by the material mapping page.
    /// </summary>
    private string[] extraMaterialArr;
    private int printerId = -1;

    public StartupForm(int maxMaterials, string resX, string resY, string layerThickness, string extraMaterials, int inPriterId)
    {
      printerId = inPriterId;
      creationState = CreationStates.InitialPng;

        // extraMaterials must not be null, or Split throws here.
        extraMaterialArr = extraMaterials.Split(new char[] { ',' });

      progressForm = new ProgresForm();
      creatorReporter = new Reporter(progressForm);
      creationParams = new VoxelCreationParams();

      creationForm = new VoxelCreateForm(creationParams, maxMaterials, resX, resY, layerThickness);

      bmpVoxelCreationForm = new BmpVoxelCreationForm();

	  bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["GetAllMaterialsFromDb"], out getAllMaterials);  //#284 get all materials, also extra materials

      // wizardPanel and buttonNext are created by InitializeComponent, so the child forms can only
      // be added to the panel after this call.
      InitializeComponent();

      this.MaximizeBox = false;
      this.MinimizeBox = false;

      //show the form in this panel
      creationForm.MdiParent = this;
      // Border, control box, icon and caption are removed so the child reads as a page filling the
      // panel rather than a separate window.
      creationForm.FormBorderStyle = FormBorderStyle.None;
      creationForm.ControlBox = false;
      creationForm.MaximizeBox = false;
      creationForm.MinimizeBox = false;
      creationForm.ShowIcon = false;
      creationForm.Text = "";
      creationForm.Dock = DockStyle.Fill;
      this.wizardPanel.Controls.Add(creationForm);

      //show the form in this panel
      bmpVoxelCreationForm.MdiParent = this;
      bmpVoxelCreationForm.FormBorderStyle = FormBorderStyle.None;
      bmpVoxelCreationForm.ControlBox = false;
      bmpVoxelCreationForm.MaximizeBox = false;
      bmpVoxelCreationForm.MinimizeBox = false;
      bmpVoxelCreationForm.ShowIcon = false;
      bmpVoxelCreationForm.Text = "";
      bmpVoxelCreationForm.Dock = DockStyle.Fill;
      this.wizardPanel.Controls.Add(bmpVoxelCreationForm);

      //show the form in this panel
      progressForm.MdiParent = this;
      progressForm.FormBorderStyle = FormBorderStyle.None;
      progressForm.ControlBox = false;
      progressForm.MaximizeBox = false;
      progressForm.MinimizeBox = false;
      progressForm.ShowIcon = false;
      progressForm.Text = "";
      progressForm.Dock = DockStyle.Fill;
      this.wizardPanel.Controls.Add(progressForm);

      //"Insert PNG"
      Text = "Create from PNG";
      // Starts in the same state the Insert PNG menu item sets, so the first Next runs the PNG
      // stage.
      creationState = CreationStates.InitialPng;
      buttonNext.Text = "Next";
      buttonNext.Visible = true;
      creationForm.Show();
      // Under Mono a child form shown before its MDI parent stays hidden, so it is shown again with the wizard.
      Shown += (sender, e) => creationForm.Show();
    }

    private void insertPngToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Text = "Create from PNG";
      creationState = CreationStates.InitialPng;
      buttonNext.Text = "Next";
      buttonNext.Visible = true;
      // Hides the BMP page and every result link so a new PNG run starts from a clean page.
      bmpVoxelCreationForm.Hide();
      creationForm.FileLink.Visible = false;
      bmpVoxelCreationForm.FileLink.Visible = false;
      bmpVoxelCreationForm.ExampleFileLink.Visible = false;
      creationForm.Show();
    }

    private void insertBmpToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Text = "Create from BMP";
      creationState = CreationStates.InitialBmp;
      buttonNext.Text = "Next";
      buttonNext.Visible = true;

      creationForm.FileLink.Visible = false;
      bmpVoxelCreationForm.FileLink.Visible = false;
      // The example file link is shown only on the BMP start page; FinishBmpProcess hides it again
      // after a run.
      bmpVoxelCreationForm.ExampleFileLink.Visible = true;

      creationForm.Hide();
      bmpVoxelCreationForm.Show();
    }

    private void buttonNext_Click(object sender, EventArgs e)
    {
      // The state names the next step. Error states turn Next into Restart, TesseletadPng makes it
      // Finish, and any other value does nothing.
      switch (creationState)
      {
        case CreationStates.InitialPng:
          HandleInitialMIVOVEXCreationStage();
          break;

        case CreationStates.InitialBmp:
          HandleBmpCreationStage();
          break;

        case CreationStates.TesseletadPng:
          FinalizeVoxelFile();
          break;

        case CreationStates.ErrorPng:
          RestartCreation();
          break;

        case CreationStates.ErrorBmp:
          RestartBmpCreation();
          break;

        default: break;
      }
    }

    private void RestartCreation()
    {
      creationState = CreationStates.InitialPng;
      // Hides the progress page and returns to the PNG page; creationParams is kept as it is.
      progressForm.Hide();
      this.buttonNext.Text = "Next";
      creationForm.Show();
    }

    private void RestartBmpCreation()
    {
      creationState = CreationStates.InitialBmp;
      progressForm.Hide();
      this.buttonNext.Text = "Next";
      bmpVoxelCreationForm.Show();
    }

    /// <summary>
    /// Unlike the other stages this runs on the UI thread. The Reporter's Invoke calls therefore
    /// execute directly. On failure the state stays TesseletadPng with the mapping page shown, so
    /// Finish can be pressed again.
    /// </summary>
    private void FinalizeVoxelFile()
    {
      // The generator writes the GCVF file from the slices and the materials mapped to their colours.
      if (!new VoxelPrintGenerator(creatorReporter).CreateFromParams(materialMapForm.GetCreationParams()))
      {
        ShowErrorMessage("Error creating GCVF file", "Error");
        return;
      }

      materialMapForm.Hide();
      // The mapping page is removed here because RunMaterialSelection builds a new one for each
      // run.
      this.wizardPanel.Controls.Remove(materialMapForm);
      this.buttonNext.Text = "Next";
      this.buttonNext.Visible = true;
      creationState = CreationStates.InitialPng;

      //show finish notification
      MethodInvoker del2 = () =>
      {
        ShowFinishNotification("GCVF creation succeeded", "Info");
      };
      // Called on the UI thread, so Invoke runs the delegate at once.
      this.Invoke(del2);

      creationForm.Show(); //default back
      creationForm.FileLink.Visible = true;
    }

    private void HandleBmpCreationStage()
    {
      // Reads the slice count from the config file chosen on the BMP page; for example "120;" is
      // trimmed to "120" and parsed as 120.
      IniFile iniFile = new IniFile(bmpVoxelCreationForm.ConfigFilePath);
      string slices = iniFile.Read("Number of slices", "Build").TrimEnd(';');
      int sliceCount;
      if (!int.TryParse(slices, out sliceCount))
      {
        ShowErrorMessage("Error reading number of slices from config file", "Error");
        return;
      }
      bmpVoxelCreationForm.Hide();
      // Step 1 with Maximum equal to the slice count pairs with Reporter.ReportStatus setting the
      // value per reported counter.
      creatorReporter.Step = 1;
      // The ini value may end with ';', which is trimmed first; a missing or non-numeric value
      // shows an error and leaves the BMP form in place.
      creatorReporter.Maximum = sliceCount;

      //show progress bar
      progressForm.ResetErrors();
      progressForm.Show();
      progressForm.Refresh();
      // Next stays disabled until the background task re-enables it on success or failure.
      this.buttonNext.Enabled = false;

      //create colors map
      Dictionary<string, RGBAColor> material2Color = new Dictionary<string, RGBAColor>();
      // The colour map is filled before the task starts, so the context is disposed before
      // generation begins.
      using (PJPrinterEntities dbContext = new PJPrinterEntities())
      {
        // With the setting off, only active, printable, base, voxel and released materials are
        // taken. With it on, every active, printable base material is taken.
        var materials = !getAllMaterials ?
          dbContext.tblLovMaterials.Where(b => b.isActive == 1 && b.isPrintable == 1 &&
                                               b.isBase == 1 && b.isVoxelMaterial == 1 && b.isReleased == 1) // #284 take only released materials (database table consistency)
          : dbContext.tblLovMaterials.Where(b => b.isActive == 1 && b.isPrintable == 1 && b.isBase == 1); //build from db as it takes extra materials as db parameters (for materials swap option) 

          char[] del = new char[] { ','};
        foreach (var mat in materials)
        {
          // Colours are stored as "R,G,B", so "255,128,0" gives red 255, green 128 and blue 0 with
          // alpha fixed at 255. Each part must be 0 to 255 and at least three parts must exist, or
          // byte.Parse or the index throws.
          string[] split = mat.color.Split(del);
          RGBAColor color = new RGBAColor();
          color.m_Red = byte.Parse(split[0]);
          color.m_Green = byte.Parse(split[1]);
          color.m_Blue = byte.Parse(split[2]);
          color.m_Alpha = 255;

          // Add throws on a duplicate material name.
          material2Color.Add(mat.materialName, color);
        }

		//#284 get all materials, also extra materials
		if (!getAllMaterials)
		{
			//insert extra materials
			var allMaterials = dbContext.tblLovMaterials.Where(b => b.isActive == 1 && b.isPrintable == 1 && b.isBase == 1);
			// Extra names are looked up among all active, printable base materials. A name already
			// in the map is skipped, so repeats in extraMaterialArr are added once.
			foreach (string extMaterial in extraMaterialArr)
			{
				tblLovMaterial material = allMaterials.Where(q => q.materialName == extMaterial).FirstOrDefault();
				if (material != null && !material2Color.ContainsKey(extMaterial))
				{
					string[] split = material.color.Split(del);
					RGBAColor color = new RGBAColor();
					color.m_Red = byte.Parse(split[0]);
					color.m_Green = byte.Parse(split[1]);
					color.m_Blue = byte.Parse(split[2]);
					color.m_Alpha = 255;

					material2Color.Add(material.materialName, color);
				}
			}
		}
      }

      // Only failures that occur while starting the task are caught here; exceptions inside
      // CreateFromBmpTask are handled within the task.
      try
      {
		VoxelPrintGenerator generator = new VoxelPrintGenerator(creatorReporter);
        // The task is not awaited; this method returns at once and the task reports back only
        // through Invoke.
        Task.Factory.StartNew(() =>
        {
          try
          {
            CreateFromBmpTask(generator, material2Color);
          }
          catch (System.Exception taskEx)
          {
            // A throw inside the task is routed to ShowCreationError, which sets ErrorBmp so the
            // next click restarts the BMP page.
            ShowCreationError(CreationStates.ErrorBmp, taskEx);
          }
        });
      }
      catch (System.Exception ex)
      {
        //show error
        MethodInvoker del = () =>
        {
          ShowErrorMessage("Error creating GCVF file: " + ex.Message, "Error");
        };
        this.Invoke(del);
      }
    }

    private void HandleInitialMIVOVEXCreationStage()
    {
      PJPrinterEntities dbContext = new PJPrinterEntities();
      // Checks the database before leaving the page, so a missing database keeps the user on the
      // PNG form with an error.
      bool connectionReady = dbContext.Database.Exists();
      if (connectionReady == true)
      {
        // A false result leaves the PNG page shown and starts nothing.
        if (creationForm.CopyToCreationParams() == false)
          return;

        creationForm.Hide();

		VoxelPrintGenerator generator = new VoxelPrintGenerator(creatorReporter);

        //set progressbar parameters
        creatorReporter.Step = 1;
        // The slice count from creationParams sets the progress range, for example 200 slices
        // gives Maximum 200.
        creatorReporter.Maximum = (int)creationParams.m_numberOfSlices;

        //show progress bar
        progressForm.ResetErrors();
        progressForm.Show();
        progressForm.Refresh();
        this.buttonNext.Enabled = false;

        try
        {
          Task.Factory.StartNew(() =>
          {
            try
            {
              CreateFromParamsTask(generator);
            }
            catch (System.Exception taskEx)
            {
              ShowCreationError(CreationStates.ErrorPng, taskEx);
            }
          });
        }
        catch (System.Exception ex)
        {
          //show error
          MethodInvoker del = () =>
          {
            ShowErrorMessage("Error creating GCVF file: " + ex.Message, "Error");
          };
          this.Invoke(del);
        }
      }
      else
      {
        // The message shows the full path built from the application base directory and the
        // relative database path.
        string dbPath = AppDomain.CurrentDomain.BaseDirectory + PJPrinterEntities.GetDbPath();

        MethodInvoker delError = () =>
        {
          ShowErrorMessage("Error connecting to database: " + System.IO.Path.GetFullPath(dbPath), "Error");
        };
        this.Invoke(delError);
        return;

      }
    }

    /// <summary>
    /// Runs on the worker thread. Success opens the material mapping page and failure sets ErrorPng
    /// with a Restart button. In both cases Next is re-enabled at the end.
    /// </summary>
    private void CreateFromParamsTask(VoxelPrintGenerator generator)
    {
        if (generator.CreateFromParams(creationParams))
      {
        //run material selection
        MethodInvoker delSelect = () =>
        {
          RunMaterialSelection();
        };
        this.Invoke(delSelect);
      }
      else
      {
        // Set before the Invoke calls so the state already names the error when the user clicks
        // Restart.
        creationState = CreationStates.ErrorPng;

        MethodInvoker delRestart = () =>
        {
          this.buttonNext.Text = "Restart";
        };
        this.Invoke(delRestart);

        //show error
        MethodInvoker del = () =>
        {
          ShowErrorMessage("Error creating GCVF file", "Error");
        };
        this.Invoke(del);
      }

      MethodInvoker del2 = () =>
      {
        this.buttonNext.Enabled = true;
      };

      this.Invoke(del2);
    }

    private void CreateFromBmpTask(VoxelPrintGenerator generator, Dictionary<string, RGBAColor> material2Color)
    {
      // Writes to the BMP page's voxel file path using its config file, the colour map built on
      // the UI thread and the page's MeshRes.
      if (!generator.CreateFromBmp(bmpVoxelCreationForm.ConfigFilePath, bmpVoxelCreationForm.VoxelFilePath,
        material2Color, bmpVoxelCreationForm.MeshRes))
      {
        creationState = CreationStates.ErrorBmp;

        //show error
        MethodInvoker del = () =>
        {
          this.buttonNext.Text = "Restart";
          this.buttonNext.Enabled = true;
        };
        this.Invoke(del);

        MethodInvoker del2 = () =>
        {
          ShowErrorMessage("Error creating GCVF file", "Error");
        };
        this.Invoke(del2);

        return;
      }

      //finish bmp process
      MethodInvoker del3 = () =>
      {
        // Marshalled to the UI thread because FinishBmpProcess shows and hides forms.
        FinishBmpProcess();
      };
      this.Invoke(del3);
    }

    private void FinishBmpProcess()
    {
      //hide progress form
      progressForm.Hide();

      this.buttonNext.Text = "Next";
      this.buttonNext.Enabled = true;
      this.buttonNext.Visible = true;
      // Returning to InitialBmp lets Next start another BMP run from the same page.
      creationState = CreationStates.InitialBmp;

      //show finish notification
      MethodInvoker del = () =>
      {
        ShowFinishNotification("GCVF creating succeeded", "Info");
      };
      this.Invoke(del);

      bmpVoxelCreationForm.FileLink.Visible = true;
      // After a run the result link replaces the example link on the BMP page.
      bmpVoxelCreationForm.ExampleFileLink.Visible = false;
      bmpVoxelCreationForm.Show();
    }

    private void ShowFinishNotification(string message, string caption)
    {
      MessageBoxEx.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    private void ShowErrorMessage(string message, string caption)
    {
      // Hand is the stop icon used for every error message in this wizard.
      MessageBoxEx.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
    }

    /// <summary>
    /// Called from a creation task that failed: the error state makes Next a Restart button.
    /// </summary>
    private void ShowCreationError(CreationStates errorState, System.Exception ex)
    {
      // Set on the calling worker thread before the Invoke, matching how CreateFromParamsTask
      // records ErrorPng.
      creationState = errorState;
      MethodInvoker delFail = () =>
      {
        this.buttonNext.Text = "Restart";
        this.buttonNext.Enabled = true;
        ShowErrorMessage("Error creating GCVF file: " + ex.Message, "Error");
      };
      this.Invoke(delFail);
    }

    private void RunMaterialSelection()
    {
      progressForm.Hide();
      this.buttonNext.Text = "Finish";
      // TesseletadPng makes the next click call FinalizeVoxelFile.
      creationState = CreationStates.TesseletadPng;

         // Built from creationParams as filled by CreateFromParams; FinalizeVoxelFile later reads
         // the mapped result back through GetCreationParams.
         materialMapForm = new MaterialMappingForm(creationParams, extraMaterialArr, printerId);

      //show material selection in this panel
      materialMapForm.MdiParent = this;
      materialMapForm.FormBorderStyle = FormBorderStyle.None;
      materialMapForm.ControlBox = false;
      materialMapForm.MaximizeBox = false;
      materialMapForm.MinimizeBox = false;
      materialMapForm.ShowIcon = false;
      materialMapForm.Text = "";
      materialMapForm.Dock = DockStyle.Fill;
      this.wizardPanel.Controls.Add(materialMapForm);

      materialMapForm.Show();
    }
  }
}
