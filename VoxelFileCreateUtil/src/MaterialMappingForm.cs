/*
 * Lets the user pick a material for each colour in a set of voxel creation parameters. The
 * constructor stores the parameters, the extra material names and the printer id, then builds the
 * designer controls before MyInitialize queries the database for materials and supports and adds
 * one row of controls per colour entry. Each row's controls go into parallel lists in entry order,
 * and a dictionary maps internal names to display names. GetCreationParams later reads the combo
 * boxes back in that same order and turns the chosen display names back into material names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VoxelPrintCLR;
using System.Configuration;

namespace VoxelFileCreateUtil
{

    public partial class MaterialMappingForm : Form
    {
        #region Declarations

        /// <summary>
        /// Parallel per-row lists: index n in each list belongs to the nth entry of
        /// creationParams.m_material2Color.
        /// </summary>
        private List<ComboBox> comboBoxMaterials = new List<ComboBox>();
        private List<TextBox> textBoxesRed = new List<TextBox>();
        private List<TextBox> textBoxesGreen = new List<TextBox>();
        private List<TextBox> textBoxesBlue = new List<TextBox>();
        /// <summary>
        /// Maps an internal material or support name to the text shown in the combo boxes;
        /// GetCreationParams searches it in reverse.
        /// </summary>
        private Dictionary<string, string> materialNameToDispName = new Dictionary<string, string>();
        private VoxelCreationParams creationParams;
        private List<TextBox> textBoxesAlpha = new List<TextBox>();
        private List<Panel> rgbPanels = new List<Panel>();
        /// <summary>
        /// Comes from the GetAllMaterialsFromDb app setting; a missing or unparsable value leaves
        /// it false.
        /// </summary>
        private bool getAllMaterials;
        private string[] extraMaterialsArray;

        /// <summary>
        /// -1 means no printer was given, so the queries are not filtered by package permissions.
        /// </summary>
        private int printerId = -1;
        #endregion

        #region Constructor(s)

        public MaterialMappingForm(VoxelCreationParams inCreationParams, string[] inExtraMaterialsArray, int inPrinterId)
        {
            this.creationParams = inCreationParams;
            this.extraMaterialsArray = inExtraMaterialsArray;
            this.printerId = inPrinterId;
            // TryParse writes false on failure, so the stricter voxel and released filtering is
            // the default.
            bool.TryParse(ConfigurationManager.AppSettings["GetAllMaterialsFromDb"], out getAllMaterials);
            // InitializeComponent must run before MyInitialize, which adds its rows to
            // materialPanel created there.
            InitializeComponent();
            MyInitialize();
        }

        #endregion

        #region Methods
        /// <summary>
        /// The constructor already calls this. A second call would append another full set of rows
        /// and throw on the first repeated Add into materialNameToDispName.
        /// </summary>
        public void MyInitialize()
        {
            // i is the row's y position in materialPanel, j the running tab index, and k the row
            // number used in control names.
            int i = 10;
            int j = 0;
            int k = 0;

            using (PJPrinterEntities db = new PJPrinterEntities())
            {
                List<tblLovMaterial> materials;                
                List<tblLovSupport> supports = new List<tblLovSupport>();

                if (!getAllMaterials)
                {
                    if (this.printerId == -1)
                    {
                        // Without a printer, only active, printable, base, voxel and released
                        // materials are offered.
                        materials = db.tblLovMaterials.Where(b => b.isActive == 1 && b.isPrintable == 1 && b.isBase == 1 && b.isVoxelMaterial == 1 && b.isReleased == 1).ToList();
                    }
                    else
                    {
                        // Keeps only materials with an active permission for this printer whose
                        // typeId equals materialId. Several matching permission rows for one
                        // material are reduced to a single entry.
                        materials = db.tblLovMaterials.Join(db.tblPackagePermissions,
                            b => b.materialId, 
                            p => p.typeId, 
                            (b, p) => new { b, p }).Where(h => h.b.isActive==1 && h.b.isPrintable==1 && h.b.isBase==1 && h.b.isVoxelMaterial==1 && h.b.isReleased==1 && h.p.machineId==this.printerId && h.p.isActive==1).Select(h => h.b).ToList().Distinct().ToList();
                    }

                    // Looser filter without the voxel and released flags, used only to resolve the
                    // extra names.
                    List<tblLovMaterial> allMaterials = db.tblLovMaterials.Where(b => b.isActive == 1 && b.isPrintable == 1 && b.isBase == 1).ToList();



                    // Adds each extra name whose material passes the looser filter and is not
                    // already listed; unknown names are ignored. extraMaterialsArray must not be
                    // null on this path.
                    foreach (string extMaterial in extraMaterialsArray)
                    {
                        tblLovMaterial matExt = allMaterials.Where(q => q.materialName == extMaterial).FirstOrDefault();
                        int cntMat = materials.Where(q => q.materialName == extMaterial).Count();
                        if (matExt != null && cntMat == 0)
                            materials.Add(matExt);
                    }
                }
                else
                {
                    // With getAllMaterials set, the voxel and released flags are not checked and
                    // the extra names are not consulted.
                    if (this.printerId==-1)
                        materials = db.tblLovMaterials.Where(b => b.isActive == 1 && b.isPrintable == 1 && b.isBase == 1).ToList();
                    else
                    {
                        materials = db.tblLovMaterials.Join(db.tblPackagePermissions,
                            b => b.materialId,
                            p => p.typeId,
                            (b, p) => new { b, p }).Where(h => h.b.isActive == 1 && h.b.isPrintable == 1 && h.b.isBase == 1 && h.p.machineId == this.printerId && h.p.isActive == 1).Select(h => h.b).ToList().Distinct().ToList();
                    }
                }
                // Supports follow the same printer rule: all active supports when there is no
                // printer, otherwise those with an active permission row for that printer whose
                // typeId equals SupportId.
                if (this.printerId==-1)
                    supports = db.tblLovSupports.Where(s => s.isActive == 1).ToList();
                else
                    supports = db.tblLovSupports.Join(db.tblPackagePermissions,
                        s => s.SupportId, 
                        p => p.typeId, 
                        (s, p) => new { s, p }).Where(h => h.s.isActive == 1 && h.p.machineId == this.printerId && h.p.isActive == 1).Select(h => h.s).ToList().Distinct().ToList();


                foreach (tblLovMaterial m in materials)
                {
                    string displayName = (m.displayName == null ? m.materialName : m.displayName);
                    // Dictionary.Add throws on a duplicate key. A material name listed twice stops
                    // the form from loading; a support name already present is skipped below.
                    this.materialNameToDispName.Add(m.materialName, displayName);
                }

                foreach (tblLovSupport s in supports)
                {
                    // Null or empty support display names fall back to supportName.
                    string displayName = ((s.displayName == null || s.displayName.Length == 0) ? s.supportName : s.displayName);
                    if (!this.materialNameToDispName.ContainsKey(s.supportName))
                        this.materialNameToDispName.Add(s.supportName, displayName);
                }


                // One row per colour entry, 27 pixels apart, six tab stops per row. Example: the
                // first row sits at y=10 with tab indexes 0–5, the second at y=37 with tab indexes
                // 6–11.
                foreach (MaterialToRgb mToRgb in creationParams.m_material2Color)
                {
                    #region MaterialDropDownBox
                    RGBAColor rgb = mToRgb.m_rgbVal;

                    ComboBox comboBoxMaterial = new ComboBox();
                    // Sorted orders the items alphabetically by display name, so item order does
                    // not follow the materials list.
                    comboBoxMaterial.Sorted = true;
                    comboBoxMaterials.Add(comboBoxMaterial);
                    this.materialPanel.Controls.Add(comboBoxMaterial);

                    comboBoxMaterial.FormattingEnabled = true;

                    foreach (tblLovMaterial m in materials)
                    {
                        // Materials are added first so the default can be chosen before supports
                        // join the list.
                        comboBoxMaterial.Items.Add(this.materialNameToDispName[m.materialName]);
                    }
                    {
                        // Preselects the first listed material; if several materials match the
                        // colour's RGB, the last one in list order wins. An empty material list
                        // leaves no default selected.
                        string defMaterialName = materials.Count > 0 ? materials[0].materialName : null;

                        foreach (tblLovMaterial m in materials)
                        {
                            try
                            {
                                // m.color is expected as "red,green,blue"; a null, short or
                                // non-numeric value throws, and the catch below skips that
                                // material.
                                string[] values = m.color.Split(',');
                                if (int.Parse(values[0]) == rgb.m_Red && int.Parse(values[1]) == rgb.m_Green && int.Parse(values[2]) == rgb.m_Blue)
                                {
                                    defMaterialName = m.materialName;
                                }
                            }
                            catch (Exception) { }
                        }
                        if (defMaterialName != null)
                            comboBoxMaterial.SelectedIndex = comboBoxMaterial.FindString(this.materialNameToDispName[defMaterialName]);


                        // Supports appear in every combo box but are never chosen by default.
                        foreach (tblLovSupport s in supports)
                            comboBoxMaterial.Items.Add(this.materialNameToDispName[s.supportName]);

                        comboBoxMaterial.Location = new System.Drawing.Point(26, i);
                        comboBoxMaterial.Name = "comboBoxMaterial" + Convert.ToString(k);
                        comboBoxMaterial.Size = new System.Drawing.Size(121, 21);
                        comboBoxMaterial.TabIndex = j;
                        j++;
                    }
                    #endregion

                    #region RedValueBox
                    {
                        TextBox textBoxRed = new TextBox();
                        textBoxesRed.Add(textBoxRed);
                        this.materialPanel.Controls.Add(textBoxRed);
                        textBoxRed.Location = new System.Drawing.Point(209, i);
                        textBoxRed.Name = "textBoxRed" + Convert.ToString(k);
                        textBoxRed.Size = new System.Drawing.Size(64, 20);
                        textBoxRed.TabIndex = j;
                        textBoxRed.Text = Convert.ToString(rgb.m_Red);
                        // The channel boxes are read-only displays; the colour comes from the
                        // parameters and is written back unchanged.
                        textBoxRed.Enabled = false;
                        j++;
                    }
                    #endregion

                    #region GreenValueBox
                    {
                        TextBox textBoxGreen = new TextBox();
                        textBoxesGreen.Add(textBoxGreen);
                        this.materialPanel.Controls.Add(textBoxGreen);
                        textBoxGreen.Location = new System.Drawing.Point(294, i);
                        textBoxGreen.Name = "textBoxGreen" + Convert.ToString(k);
                        textBoxGreen.Size = new System.Drawing.Size(64, 20);
                        textBoxGreen.TabIndex = j;
                        textBoxGreen.Text = Convert.ToString(rgb.m_Green);
                        textBoxGreen.Enabled = false;
                        j++;
                    }
                    #endregion

                    #region BlueValueBox
                    {
                        TextBox textBoxBlue = new TextBox();
                        textBoxesBlue.Add(textBoxBlue);
                        this.materialPanel.Controls.Add(textBoxBlue);
                        textBoxBlue.Location = new System.Drawing.Point(379, i);
                        textBoxBlue.Name = "textBoxBlue" + Convert.ToString(k);
                        textBoxBlue.Size = new System.Drawing.Size(64, 20);
                        textBoxBlue.TabIndex = j;
                        textBoxBlue.Text = Convert.ToString(rgb.m_Blue);
                        textBoxBlue.Enabled = false;
                        j++;
                    }
                    #endregion

                    #region AlphaValueBox
                    {
                        TextBox textBoxAlpha = new TextBox();
                        textBoxesAlpha.Add(textBoxAlpha);
                        this.materialPanel.Controls.Add(textBoxAlpha);
                        textBoxAlpha.Location = new System.Drawing.Point(470, i);
                        textBoxAlpha.Name = "textBoxAlpha" + Convert.ToString(k);
                        textBoxAlpha.Size = new System.Drawing.Size(64, 20);
                        textBoxAlpha.TabIndex = j;
                        // Alpha is shown here but is not used by the colour swatch below.
                        textBoxAlpha.Text = Convert.ToString(rgb.m_Alpha);
                        textBoxAlpha.Enabled = false;
                        j++;
                    }
                    #endregion

                    #region ColorPanel
                    {
                        Panel rgbPanel = new Panel();
                        rgbPanels.Add(rgbPanel);
                        this.materialPanel.Controls.Add(rgbPanel);
                        rgbPanel.Location = new System.Drawing.Point(550, i);
                        rgbPanel.Name = "rgbPanels" + Convert.ToString(k);
                        rgbPanel.Size = new System.Drawing.Size(50, 20);
                        rgbPanel.TabIndex = j;
                        // The swatch ignores alpha; FromArgb throws ArgumentException for any
                        // channel outside 0–255.
                        rgbPanel.BackColor = Color.FromArgb(rgb.m_Red, rgb.m_Green, rgb.m_Blue);
                        rgbPanel.BorderStyle = BorderStyle.FixedSingle;
                        j = j + 1;

                        i += 27;
                        k++;
                    }
                    #endregion
                }
                // AutoScroll lets the user scroll to rows that fall below the panel's 262-pixel
                // height.
                this.materialPanel.AutoScroll = true;
            }
        }

        /// <summary>
        /// Rebuilds m_material2Color from the combo box texts, pairing entry n with
        /// comboBoxMaterials[n], so it relies on MyInitialize having made one box per entry in the
        /// same order. It replaces the list on the stored parameters object and returns that same
        /// object.
        /// </summary>
        public VoxelCreationParams GetCreationParams()
        {
            List<MaterialToRgb> newMaterial2Color = new List<MaterialToRgb>();
            int i = 0;
            foreach (MaterialToRgb mToRgb in creationParams.m_material2Color)
            {
                MaterialToRgb newMToRgb = new MaterialToRgb();
                newMToRgb.m_rgbVal = mToRgb.m_rgbVal;
                // Reverse lookup: takes the first key whose display name equals the box text. If
                // no key matches, FirstOrDefault on the empty dictionary yields a default pair and
                // the material name becomes null.
                newMToRgb.m_materialName = (from p in materialNameToDispName
                                        where p.Value == comboBoxMaterials[i].Text
                                        select new { key = p.Key, value = p.Value })
                                        .ToDictionary(p => p.key, p => p.value).FirstOrDefault().Key;
                newMaterial2Color.Add(newMToRgb);
                i++;
            }
            creationParams.m_material2Color = newMaterial2Color;
            return creationParams;
        }

        #endregion

    }
}
