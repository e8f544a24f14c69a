using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DateTimeOffset = System.DateTimeOffset;
using NeoApiHelper.Tools;

namespace NeoApiHelper.XmlFiles
{
	/// <summary>
	/// Data container for information about a job to be printed from the NEO printer.
	/// </summary>
	[XmlRoot("JobInfo")]
	public class JobInfoXml : BasePropertySet
	{
		#region Properties

		/// <summary>
		/// Gets or sets the UTC date and time at which the job was created by Neo Creator.
		/// </summary>
		[XmlIgnore]
		public DateTimeOffset CreateTime
		{
			get { return _createTime; }
			set
			{
				_createTime = value;
				NotifyPropertyChanged("CreateTime");
			}
		}

		/// <summary>
		/// Gets or sets the UTC date and time at which the job was created by Neo Creator.
		/// <para>Used for conversion to/from XML.</para>
		/// </summary>
		[XmlElement("CreateTime")]
		public string CreateTimeForXml
		{
			// Round-trip format with seven fractional digits and offset keeps the full tick
			// precision and zone through XML.
			get { return this.CreateTime.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz"); }
			// An empty or missing element maps to MinValue, which is also the unset default; a
			// malformed string makes Parse throw during deserialisation.
			set { this.CreateTime = String.IsNullOrEmpty(value) ? DateTimeOffset.MinValue : DateTimeOffset.Parse(value); }
		}

		/// <summary>
		/// Gets or sets the username of the user who owns the job?
		/// <para>Always empty, since NEO isn't locked to a particualr Windows account.</para>
		/// </summary>
		public string Owner
		{
			get { return _owner; }
			set
			{
				_owner = value;
				NotifyPropertyChanged("Owner");
			}
		}

		/// <summary>
		/// Gets or sets the total number of layers in the build.
		/// </summary>
		public int LayerCount
		{
			get { return _layerCount; }
			set
			{
				_layerCount = value;
				NotifyPropertyChanged("LayerCount");
			}
		}

		/// <summary>
		/// Gets or sets a collection of all the dictinct layer thicknesses used in the build.
		/// </summary>
		public Collection<double> LayerThicknesses
		{
			get { return _layerThicknesses; }
			set
			{
				_layerThicknesses = value;
				NotifyLayerThicknessPropertyChanges();
			}
		}

		/// <summary>
		/// Returns <see langword="true"/> if the build has variable layer thickness.
		/// </summary>
		public bool IsVariableThickness
		{
			get { return _layerThicknesses.Count > 1; }
		}

		/// <summary>
		/// Gets the layer thickness of the build.
		/// <para>The minimum layer thickness if there are multiple.</para>
		/// </summary>
		public double LayerThickness
		{
			get { return GetMinLayerThickness(); }
		}

		/// <summary>
		/// Gets or sets the collection if build parts in the print job.
		/// </summary>
		public Collection<JobInfoXml_Part> Parts
		{
			get { return _parts; }
			set
			{
				_parts = value;
				NotifyPartsPropertyChanges();
			}
		}

		/// <summary>
		/// Returns <see langword="true"/> if the build contains build parts.
		/// </summary>
		public bool HasParts
		{
			get { return this.Parts.Count > 0; }
		}

		/// <summary>
		/// Returns the number of parts in the build.
		/// </summary>
		public int PartCount
		{
			get { return this.Parts.Count; }
		}

		/// <summary>
		/// Gets or sets the collection of support structures in the print job.
		/// </summary>
		public Collection<JobInfoXml_Support> Supports
		{
			get { return _supports; }
			set
			{
				_supports = value;
				NotifySupportsPropertyChanges();
			}
		}

		/// <summary>
		/// Returns <see langword="true"/> if the build contains supports.
		/// </summary>
		public bool HasSupports
		{
			get { return this.Supports.Count > 0; }
		}

		/// <summary>
		/// Returns the number of supports in the build.
		/// </summary>
		public int SupportCount
		{
			get { return this.Supports.Count; }
		}

		/// <summary>
		/// Gets or sets the number of standard definition build parts in the job.
		/// </summary>
		public int SdPartCount
		{
			get { return _sdPartCount; }
			set
			{
				_sdPartCount = value;
				NotifyPropertyChanged("SdPartCount");
			}
		}

		/// <summary>
		/// Gets or sets the number of high definition build parts in the job.
		/// </summary>
		public int HdPartCount
		{
			get { return _hdPartCount; }
			set
			{
				_hdPartCount = value;
				NotifyPropertyChanged("HdPartCount");
			}
		}

		/// <summary>
		/// Gets or sets the minimum Z-axis value (in mm) of any of the build parts/supports in the job.
		/// </summary>
		public double MinZ
		{
			get { return _minZ; }
			set
			{
				_minZ = value;
				NotifyPropertyChanged("MinZ");
				// Height depends on MinZ, so views bound to it must be told as well.
				NotifyPropertyChanged("Height");
			}
		}

		/// <summary>
		/// Gets or sets the maximum Z-axis value (in mm) of any of the build parts/supports in the job.
		/// </summary>
		public double MaxZ
		{
			get { return _maxZ; }
			set
			{
				_maxZ = value;
				NotifyPropertyChanged("MaxZ");
				// Height depends on MaxZ as well.
				NotifyPropertyChanged("Height");
			}
		}

		/// <summary>
		/// Gets or sets the minimum Z-axis value (in mm) of any of the build parts in the job.
		/// </summary>
		public double MinPartZ
		{
			get { return _minPartZ; }
			set
			{
				_minPartZ = value;
				NotifyPropertyChanged("MinPartZ");
			}
		}

		/// <summary>
		/// Gets the overall height (in mm) off the job from top to bottom.
		/// </summary>
		public double Height
		{
			// Adds one layer thickness because MinZ and MaxZ bound layer positions, not the top of
			// the last layer; e.g. MinZ 0, MaxZ 9.9, thickness 0.1 gives 10.0 mm.
			get { return Math.Round(this.MaxZ - this.MinZ + this.LayerThickness, 3); }
		}

		/// <summary>
		/// Gets or sets the product type of the device the job will deploy to.
		/// </summary>
		public string TargetProduct
		{
			get { return _targetProduct; }
			set
			{
				_targetProduct = value;
				NotifyPropertyChanged("TargetProduct");
				// The target texts are built from product, machine and resin, so each of those
				// setters notifies both texts.
				NotifyPropertyChanged("JobTargetText");
				NotifyPropertyChanged("JobTargetFullText");
			}
		}

		/// <summary>
		/// Gets or sets the name of a specific device the job needs/was designed to be printed on.
		/// </summary>
		public string TargetMachine
		{
			get { return _targetMachine; }
			set
			{
				_targetMachine = value;
				NotifyPropertyChanged("TargetMachine");
				NotifyPropertyChanged("JobTargetText");
				NotifyPropertyChanged("JobTargetFullText");
			}
		}

		/// <summary>
		/// Returns whether the target device is for a product type, rather than a specific device.
		/// </summary>
		public bool IsTargetGeneric
		{
			get { return _isTargetGeneric; }
			set
			{
				_isTargetGeneric = value;
				NotifyPropertyChanged("IsTargetGeneric");
			}
		}

		/// <summary>
		/// Gets or sets the name of the resin to be used to print the job.
		/// <para>Might be a wildcard string when targeting a generic product type.</para>
		/// </summary>
		public string TargetResin
		{
			get { return _targetResin; }
			set
			{
				_targetResin = value;
				NotifyPropertyChanged("TargetResin");
				NotifyPropertyChanged("JobTargetText");
				NotifyPropertyChanged("JobTargetFullText");
			}
		}

		/// <summary>
		/// Returns some text describing the target device for the job.
		/// </summary>
		public string JobTargetText
		{
			get { return GetJobTargetText(false); }
		}

		/// <summary>
		/// Returns some text describing the target device for the job.
		/// <para>Includes the target resin.</para>
		/// </summary>
		public string JobTargetFullText
		{
			get { return GetJobTargetText(true); }
		}

		/// <summary>
		/// Gets or sets the name of the selected resin variant.
		/// </summary>
		public string SelectedVariant
		{
			get { return _selectedVariant; }
			set
			{
				_selectedVariant = value;
				NotifyPropertyChanged("SelectedVariant");
				NotifyPropertyChanged("HasSelectedVariant");
			}
		}

		/// <summary>
		/// Returns <see langword="true"/> if a variant resin name is specified.
		/// </summary>
		public bool HasSelectedVariant
		{
			// A null SelectedVariant, as from a caller or from XML, makes this throw; it is kept
			// non-null only while set through the defaults and Reset.
			get { return _selectedVariant.Length > 0; }
		}

		/// <summary>
		/// Gets or sets the maximum laser power (in mW) that may be used to print the job.
		/// </summary>
		public double TargetMaxLaserPower
		{
			get { return _targetMaxLaserpower; }
			set
			{
				_targetMaxLaserpower = value;
				NotifyPropertyChanged("TargetMaxLaserPower");
			}
		}

		/// <summary>
		/// Gets or sets the total estimated time (in hours) required to print the job.
		/// </summary>
		public double EstimatedTime
		{
			get { return _estimatedTime; }
			set
			{
				_estimatedTime = value;
				NotifyPropertyChanged("EstimatedTime");
				NotifyPropertyChanged("EstimatedTimeText");
			}
		}

		/// <summary>
		/// Gets the estimated time the job takes to print in text form.
		/// <para>Blank string if the estimated time is not known.</para>
		/// </summary>
		public string EstimatedTimeText
		{
			// Zero means the estimate is not known and gives a blank string instead of a zero
			// duration.
			get { return _estimatedTime != 0 ? TimeSpan.FromHours(_estimatedTime).AsText(1, false, null) : ""; }
		}

		/// <summary>
		/// Gets or sets the estimated weight (in kg) that the job will be when built.
		/// </summary>
		public double EstimatedWeight
		{
			get { return _estimatedWeight; }
			set
			{
				_estimatedWeight = value;
				NotifyPropertyChanged("EstimatedWeight");
				NotifyPropertyChanged("EstimatedWeightText");
			}
		}

		/// <summary>
		/// Gets the estimated weight of the job in text form.
		/// </summary>
		public string EstimatedWeightText
		{
			get { return _estimatedWeight.GetWeightAsMetricText(""); }
		}

		/// <summary>
		/// Gets or sets a collection of names of parts that are disabled.
		/// </summary>
		public Collection<string> DisabledParts
		{
			get { return _disabledParts; }
			set
			{
				_disabledParts = value;
				NotifyPropertyChanged("DisabledParts");
			}
		}

		/// <summary>
		/// Gets or sets a collection of names of supports that are disabled.
		/// </summary>
		public Collection<string> DisabledSupports
		{
			get { return _disabledSupports; }
			set
			{
				_disabledSupports = value;
				NotifyPropertyChanged("DisabledSupports");
			}
		}

		/// <summary>
		/// Returns <see langword="true"/> if some of the job is disabled.
		/// </summary>
		public bool HasDisabled
		{
			// These read the backing fields, so a null collection set through the property would
			// throw here.
			get { return this._disabledParts.Count > 0 || this._disabledSupports.Count > 0; }
		}

		/// <summary>
		/// Returns <see langword="true"/> if some of the build parts are disabled.
		/// </summary>
		public bool HasDisabledParts
		{
			get { return this._disabledParts.Count > 0; }
		}

		/// <summary>
		/// Returns <see langword="true"/> if some of the build supports are disabled.
		/// </summary>
		public bool HasDisabledSupports
		{
			get { return this._disabledSupports.Count > 0; }
		}

		/// <summary>
		/// Gets the total number of parts/supports/slices that are disabled.
		/// </summary>
		public int DisabledCount
		{
			get { return this._disabledParts.Count + this._disabledSupports.Count; }
		}

		/// <summary>
		/// Gets the number of build parts that are disabled.
		/// </summary>
		public int DisabledPartCount
		{
			get { return this._disabledParts.Count; }
		}

		/// <summary>
		/// Gets the number of build supports that are disabled.
		/// </summary>
		public int DisabledSupportCount
		{
			get { return this._disabledSupports.Count; }
		}

		/// <summary>
		/// Gets or sets the UTC date and time the job was submitted to the Neo.
		/// </summary>
		[XmlIgnore]
		public DateTimeOffset SubmitTime
		{
			get { return _submitTime; }
			set
			{
				_submitTime = value;
				NotifyPropertyChanged("SubmitTime");
			}
		}

		/// <summary>
		/// Gets or sets the UTC date and time the job was submitted to the Neo.
		/// <para>Used for conversion to/from XML.</para>
		/// </summary>
		[XmlElement("SubmitTime")]
		public string SubmitTimeForXml
		{
			// Same round-trip format as CreateTimeForXml so both times read back with full
			// precision.
			get { return this.SubmitTime.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz"); }
			// Empty maps to MinValue, the unset default; malformed text throws.
			set { this.SubmitTime = String.IsNullOrEmpty(value) ? DateTimeOffset.MinValue : DateTimeOffset.Parse(value); }
		}

		#endregion

		#region Members

		private DateTimeOffset _createTime = DateTimeOffset.MinValue;
		private string _owner = "";
		private int _layerCount = 0;
		private Collection<double> _layerThicknesses = new Collection<double>();
		private Collection<JobInfoXml_Part> _parts = new Collection<JobInfoXml_Part>();
		private Collection<JobInfoXml_Support> _supports = new Collection<JobInfoXml_Support>();
		private int _sdPartCount = 0;
		private int _hdPartCount = 0;
		private double _minZ = 0;
		private double _maxZ = 0;
		private double _minPartZ = 0;
		private string _targetProduct = "None";
		private string _targetMachine = "";
		private bool _isTargetGeneric = false;
		private string _targetResin = "";
		private string _selectedVariant = "";
		private double _targetMaxLaserpower = 0;
		private double _estimatedTime = 0;
		private double _estimatedWeight = 0;
		private Collection<string> _disabledParts = new Collection<string>();
		private Collection<string> _disabledSupports = new Collection<string>();
		private DateTimeOffset _submitTime = DateTimeOffset.MinValue;

		#endregion

		#region Constructors

		/// <summary>
		/// Instantiates a new instance of the <see cref="JobInfoXml"/> class.
		/// </summary>
		public JobInfoXml()
			: base()
		{
		}

		/// <summary>
		/// Creates a new instance of the settings set implementation class.
		/// </summary>
		/// <returns>Return value is of the derived class.</returns>
		protected override BasePropertySet CreateDataSetInstance()
		{
			return new JobInfoXml();
		}

		#endregion

		#region Functions

		/// <summary>
		/// Clears out all settings back to default.
		/// </summary>
		/// <remarks>
		/// <para>Should trigger a notify for every setting where the value changes.</para>
		/// </remarks>
		public void Reset()
		{
			this.CreateTime = DateTimeOffset.MinValue;
			this.Owner = "";

			this.LayerCount = 0;
			// Clearing in place keeps any references to the collection held elsewhere pointing at
			// the now-empty list.
			this.LayerThicknesses.Clear();

			this.Supports.Clear();
			this.Parts.Clear();
			this.SdPartCount = 0;
			this.HdPartCount = 0;
			this.MinZ = 0;
			this.MaxZ = 0;
			this.MinPartZ = 0;

			this.TargetProduct = "None";
			this.TargetMachine = "";
			this.IsTargetGeneric = false;
			this.TargetResin = "";

			this.SelectedVariant = "";
			this.TargetMaxLaserPower = 0;
			this.EstimatedTime = 0;
			this.EstimatedWeight = 0;

			this.DisabledSupports.Clear();
			this.DisabledParts.Clear();

			this.SubmitTime = DateTimeOffset.MinValue;

			// Clearing collections in place raises nothing by itself, so every collection
			// notification is sent once here.
			this.NotifyCollectionChanges();
		}

		/// <summary>
		/// Adds the given slice file information to either the supports or parts collections.
		/// </summary>
		/// <param name="slice"></param>
		public void AddSliceFile(JobInfoXml_Slice slice)
		{
			// Only parts and supports are accepted; any other slice type is rejected instead of
			// being silently dropped.
			if (slice == null) throw new ArgumentNullException("slice");

			if (slice is JobInfoXml_Part)
			{
				// Adding a slice does not refresh bounds, thicknesses or counts;
				// RefreshJobProperties must be called afterwards.
				this.Parts.Add(slice as JobInfoXml_Part);
			}
			else if (slice is JobInfoXml_Support)
			{
				this.Supports.Add(slice as JobInfoXml_Support);
			}
			else
			{
				throw new ArgumentException("Unexpected slice file type", "slice");
			}
		}

		/// <summary>
		/// Removes the slices from this job information for files with names in the given set.
		/// </summary>
		/// <param name="filenames"></param>
		public void RemoveSlices(IEnumerable<string> filenames)
		{
			// just go through the set and remove any that have the same name, no extension
			foreach (string filename in filenames)
			{
				// Slice names are compared without extension and ignoring case, so any path or
				// extension in the given filenames is stripped here.
				string nameOnly = Path.GetFileNameWithoutExtension(filename);

				// A name matching a part stops the search there; supports are only checked when no
				// part had that name.
				if (!RemovePartSlice(nameOnly))
					RemoveSupportSlice(nameOnly);

				// Removing one of the build parts/supports so remove from the disabled list too
				if (this.DisabledParts.Contains(nameOnly))
					this.DisabledParts.Remove(nameOnly);
				else if (this.DisabledSupports.Contains(nameOnly))
					this.DisabledSupports.Remove(nameOnly);
			}


			// Refresh min/max/thickness/etc
			this.RefreshJobProperties();
		}

		private bool RemovePartSlice(string name)
		{
			bool removed = false;
			JobInfoXml_Part part = null;

			// Only the first slice with a matching name is removed, so duplicate names need one
			// call each.
			foreach (JobInfoXml_Part p in this.Parts)
			{
				if (p.Name.IsSameNoCase(name))
				{
					part = p;
					removed = true;
					break;
				}
				else
				{
					removed = false;
				}
			}

			if (part != null)
				this.Parts.Remove(part);

			// True only when a match was found; a name not found leaves the collection unchanged
			// and returns false.
			return removed;
		}

		private bool RemoveSupportSlice(string name)
		{
			bool removed = false;
			JobInfoXml_Support sup = null;

			// Only the first support with a matching name is removed.
			foreach (JobInfoXml_Support s in this.Supports)
			{
				if (s.Name.IsSameNoCase(name))
				{
					sup = s;
					removed = true;
					break;
				}
				else
				{
					removed = false;
				}
			}

			if (sup != null)
				this.Supports.Remove(sup);

			return removed;
		}

		/// <summary>
		/// Refreshes the various properties of this job that are based upon the contents of the supports and parts collections.
		/// </summary>
		public void RefreshJobProperties()
		{
			// set defaults
			this.LayerThicknesses.Clear();
			int sdParts = 0;
			int hdParts = 0;
			// Sentinels start inverted so the first support or part always replaces them; with no
			// supports or parts they fall back to the reset default of 0 below.
			double minZ = double.MaxValue;
			double maxZ = double.MinValue;
			double minPartZ = double.MaxValue;

			// Scan through all supports getting info
			foreach (JobInfoXml_Support support in this.Supports)
			{
				if (support.MinZ < minZ) minZ = support.MinZ;
				if (support.MaxZ > maxZ) maxZ = support.MaxZ;

				foreach (double layerThickness in support.LayerThicknesses)
				{
					// Contains uses exact double equality, so thicknesses that differ only by
					// rounding noise are kept as separate entries and make the build look
					// variable.
					if (!this.LayerThicknesses.Contains(layerThickness))
						this.LayerThicknesses.Add(layerThickness);
				}
			}

			// Scan through all parts making sure the min/max Z is stored,
			// plus thickness info, plus counts of HD/SD parts
			foreach (JobInfoXml_Part part in this.Parts)
			{
				if (part.MinZ < minPartZ) minPartZ = part.MinZ;
				// Part bounds also feed the overall bounds, so MinZ and MaxZ cover supports and
				// parts together while MinPartZ covers parts only.
				if (part.MinZ < minZ) minZ = part.MinZ;
				if (part.MaxZ > maxZ) maxZ = part.MaxZ;

				foreach (double layerThickness in part.LayerThicknesses)
				{
					if (!this.LayerThicknesses.Contains(layerThickness))
						this.LayerThicknesses.Add(layerThickness);
				}

				// Every part that is not HD is counted as SD, so the two counts always add up to
				// the part count.
				if (part.IsHD) hdParts++; else sdParts++;
			}

			// Update part counters
			this.SdPartCount = sdParts;
			this.HdPartCount = hdParts;

			// Fall back to the reset defaults when nothing was scanned
			if (minZ == double.MaxValue) { minZ = 0; maxZ = 0; }
			if (minPartZ == double.MaxValue) minPartZ = 0;

			// Update min and max values
			this.MinZ = minZ;
			this.MaxZ = maxZ;
			this.MinPartZ = minPartZ;

			// Calculate layer count
			this.LayerCount = CalculateExpectedLayerCount(minZ, maxZ, this.LayerThickness);

			// Send all the change notifications needed
			this.NotifyCollectionChanges();
		}

		/// <summary>
		/// Adds the thickness given to the list of thicknesses if not already present.
		/// </summary>
		/// <param name="thickness"></param>
		public void AddLayerThickness(double thickness)
		{
			if (!this.LayerThicknesses.Contains(thickness))
			{
				this.LayerThicknesses.Add(thickness);
				// Notifies only when the list grows, so adding a thickness already present raises
				// nothing.
				NotifyLayerThicknessPropertyChanges();
			}
		}

		private double GetMinLayerThickness()
		{
			// starts with a big number then scans through 
			// the thicknesses looking for the smallest one
			double lowestThickness = double.MaxValue;

			// With no thicknesses the loop is skipped and the MaxValue sentinel is turned into 0
			// below.
			foreach (double thickness in this._layerThicknesses)
			{
				if (thickness < lowestThickness)
					lowestThickness = thickness;
			}

			// Restore back to 0 if there were no thickness values 
			return (lowestThickness != double.MaxValue ? lowestThickness : 0);
		}

		/// <summary>
		/// Calculates the number of layers a build should have if it is built between the given z-axis values with the given thickness.
		/// <para>Note that <paramref name="minZ"/> and <paramref name="maxZ"/> should be in mm.</para>
		/// </summary>
		/// <param name="minZ"></param>
		/// <param name="maxZ"></param>
		/// <param name="layerThickness"></param>
		/// <returns></returns>
		public static int CalculateExpectedLayerCount(double minZ, double maxZ, double layerThickness)
		{
			int layers = 0;

			// A zero or negative thickness, or a max below the min, gives 0 layers rather than
			// dividing by zero or going negative.
			if (layerThickness > 0 && maxZ >= minZ)
			{
				// Rounding the span and the quotient to 3 decimals absorbs floating-point noise
				// before Floor; e.g. 0.3/0.1 is 2.9999999999999996 and would floor to 2, but
				// rounds to 3.000 and floors to 3, giving 4 layers.
				double totalHeight = Math.Round(maxZ - minZ, 3);
				totalHeight = Math.Round(totalHeight / layerThickness, 3);

				// lose all decimals and add 1
				totalHeight = Math.Floor(totalHeight);
				// The count is inclusive of both ends: a part from Z 0 to Z 1 mm at 0.1 mm
				// thickness is 10 gaps plus 1, so 11 layers.
				totalHeight++;

				// make into an int value
				layers = (int)Math.Round(totalHeight);
			}

			return layers;
		}

		/// <summary>
		/// Triggers a notification for each of the collection type settings.
		/// <para>Ensures that the bound view is updated to reflect new
		/// values when the collections are changed directly instead of
		/// through the provided manipulation functions on this class.</para>
		/// </summary>
		public void NotifyCollectionChanges()
		{
			// All collection notifications together cover edits made straight to the collections
			// that bypass the setters.
			NotifyPartsPropertyChanges();
			NotifySupportsPropertyChanges();
			NotifyDisabledPropertyChanges();
			NotifyLayerThicknessPropertyChanges();
		}

		private void NotifyPartsPropertyChanges()
		{
			NotifyPropertyChanged("Parts");
			NotifyPropertyChanged("HasParts");
			NotifyPropertyChanged("PartCount");
		}

		private void NotifySupportsPropertyChanges()
		{
			NotifyPropertyChanged("Supports");
			NotifyPropertyChanged("HasSupports");
			NotifyPropertyChanged("SupportCount");
		}

		private void NotifyDisabledPropertyChanges()
		{
			NotifyPropertyChanged("DisabledParts");
			NotifyPropertyChanged("HasDisabledParts");
			NotifyPropertyChanged("DisabledPartCount");
			NotifyPropertyChanged("DisabledSupports");
			NotifyPropertyChanged("HasDisabledSupports");
			NotifyPropertyChanged("DisabledSupportCount");
			NotifyPropertyChanged("HasDisabled");
			NotifyPropertyChanged("DisabledCount");
		}

		private void NotifyLayerThicknessPropertyChanges()
		{
			NotifyPropertyChanged("LayerThicknesses");
			NotifyPropertyChanged("IsVariableThickness");
			NotifyPropertyChanged("LayerThickness");
			// Height includes the layer thickness, so a change in thicknesses changes Height too.
			NotifyPropertyChanged("Height");
		}

		/// <summary>
		/// Returns whether the given job info is for the same target
		/// machine/product type, and therefore material print process.
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public bool IsSameTarget(JobInfoXml info)
		{
			// Machine name, product type and target resin must all match
			return TargetMachine.IsSameNoCase(info.TargetMachine) &&
					TargetProduct.IsSameNoCase(info.TargetProduct) &&
					TargetResin.IsSameNoCase(info.TargetResin);
		}

		/// <summary>
		/// Returns a zero (or more) length array containing names of parts/supports that are to be excluded.
		/// </summary>
		/// <returns></returns>
		public Collection<string> GetDisabled()
		{
			// Parts are listed before supports and duplicates between the two lists are kept.
			var disabled = new Collection<string>();

			foreach (string partName in this.DisabledParts)
				disabled.Add(partName);

			foreach (string supportName in this.DisabledSupports)
				disabled.Add(supportName);

			return disabled;
		}

		/// <summary>
		/// Returns <see langword="true"/> if the given name is a part or support that is disabled. 
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool IsDisabled(string name)
		{
			// Check both lists - returns if already found
			return IsListedEntity(name, this.DisabledParts) || IsListedEntity(name, this.DisabledSupports);
		}

		private bool IsListedEntity(string entityName, Collection<string> entityList)
		{
			// A null collection counts as no entries rather than an error.
			if (String.IsNullOrEmpty(entityName)) throw new ArgumentException("Cannot be null or empty", "entityName");
			bool found = false;

			if (entityList != null)
			{
				foreach (string testName in entityList)
				{
					if (testName.IsSameNoCase(entityName))
					{
						found = true;
						break;
					}
				}
			}

			return found;
		}

		/// <summary>
		/// Updates the items that are disabled in this job.
		/// </summary>
		/// <param name="disabledParts"></param>
		/// <param name="disabledSupports"></param>
		public void UpdateDisabledItems(IEnumerable<string> disabledParts, IEnumerable<string> disabledSupports)
		{
			// A null argument leaves that list as it is, while an empty one clears it.
			if (disabledParts != null)
			{
				this.DisabledParts.Clear();
				foreach (string part in disabledParts)
					this.DisabledParts.Add(part);
			}



			if (disabledSupports != null)
			{
				this.DisabledSupports.Clear();
				foreach (string support in disabledSupports)
					this.DisabledSupports.Add(support);
			}

			// Notifications are sent once after both lists are updated, not per item.
			NotifyDisabledPropertyChanges();
		}

		private string GetJobTargetText(bool includeResin)
		{
			// If this is a generic target then return the product plus wildcard material
			if (_isTargetGeneric)
			{
				return (includeResin
						   ? String.Format("{0} ({1})", _targetProduct, _targetResin)
						   : _targetProduct);
			}

			// Otherwise return the specific machine and material
			return (includeResin
					   ? String.Format("{0} ({1})", _targetMachine, _targetResin)
					   : _targetMachine);
		}

		#endregion

		#region Static functions

		/// <summary>
		/// Reads a job settings XML file from the given source file.
		/// </summary>
		/// <param name="file"></param>
		/// <returns>May return <see langword="null"/> if an error occurs reading
		/// the data.</returns>
		public static JobInfoXml ReadFromFile(string file)
		{
			// A missing file returns null rather than throwing; callers must handle a null result.
			if (String.IsNullOrEmpty(file)) throw new ArgumentException("Cannot be null or empty", "file");
			JobInfoXml settings = null;

			// Only even try to read the file if it exists. Still might return a null object
			// if there's a read error or a deserialisation error.
			if (File.Exists(file))
			{
				// Unknown elements are passed to HandleUnknownXmlElement, so extra elements in the
				// file do not stop the read.
				settings = XmlHelper.DeserialiseFromXml<JobInfoXml>(file, HandleUnknownXmlElement, null);
			}

			return settings;
		}

		/// <summary>
		/// Reads a job settings XML from the given source stream.
		/// </summary>
		/// <param name="stream"></param>
		/// <returns></returns>
		public static JobInfoXml ReadFromStream(Stream stream)
		{
			if (stream == null) throw new ArgumentNullException("stream");

			// The stream is not checked for existence or position; reading starts wherever the
			// stream currently is.
			JobInfoXml settings = XmlHelper.DeserialiseFromXml<JobInfoXml>(stream, HandleUnknownXmlElement, null);

			return settings;
		}

		private static void HandleUnknownXmlElement(object sender, XmlElementEventArgs e)
		{
			// Any exception while looking at an unknown element is swallowed so one odd element
			// cannot fail the whole read.
			try
			{
				// Attempt to get the name and value of the element, whatever it was
				string name = e.Element.Name;
				var jobxml = e.ObjectBeingDeserialized as JobInfoXml;
				string value = e.Element.InnerText;
			}
			catch { }
		}

		#endregion

		#region Overridden Functions

		/// <summary>
		/// Saves this job info data to an XML file at the given target destination.
		/// Directories will be created if necessary to save the file.
		/// </summary>
		/// <param name="file"></param>
		public void SaveToFile(string file)
		{
			if (String.IsNullOrEmpty(file)) throw new ArgumentException("Cannot be null or empty", "file");

			// Ensure path exists
			Directory.CreateDirectory(Path.GetDirectoryName(file));

			// Serialise copy of this settings instance to the file
			XmlHelper.SerialiseToXml<JobInfoXml>(file, this);
		}

		protected override bool InternalIsSame(BasePropertySet source)
		{
			// Comparing with any other type is treated as a caller error and throws instead of
			// returning false.
			if (!(source is JobInfoXml)) throw new ArgumentException("Unexpected settings type", "source");
			var typedSource = source as JobInfoXml;
			// Every stored field is compared, including the calculated bounds and counts, so two
			// jobs with the same slices but stale derived values compare as different.
			return (base.InternalIsSame(source)
				&& this.CreateTime == typedSource.CreateTime
				&& this.Owner == typedSource.Owner
				&& this.LayerCount == typedSource.LayerCount
				&& this.IsValueCollectionSame(this.LayerThicknesses, typedSource.LayerThicknesses)
				&& this.IsCollectionSame(this.Parts, typedSource.Parts)
				&& this.IsCollectionSame(this.Supports, typedSource.Supports)
				&& this.SdPartCount == typedSource.SdPartCount
				&& this.HdPartCount == typedSource.HdPartCount
				&& this.MinZ == typedSource.MinZ
				&& this.MaxZ == typedSource.MaxZ
				&& this.MinPartZ == typedSource.MinPartZ
				&& this.TargetProduct == typedSource.TargetProduct
				&& this.TargetMachine == typedSource.TargetMachine
				&& this.IsTargetGeneric == typedSource.IsTargetGeneric
				&& this.TargetResin == typedSource.TargetResin
				&& this.SelectedVariant == typedSource.SelectedVariant
				&& this.TargetMaxLaserPower == typedSource.TargetMaxLaserPower
				&& this.EstimatedTime == typedSource.EstimatedTime
				&& this.EstimatedWeight == typedSource.EstimatedWeight
				&& IsCollectionSame(this.DisabledParts, typedSource.DisabledParts)
				&& IsCollectionSame(this.DisabledSupports, typedSource.DisabledSupports)
				&& this.SubmitTime == typedSource.SubmitTime
				);
		}

		protected override void InternalCopyFrom(BasePropertySet source)
		{
			if (!(source is JobInfoXml)) throw new ArgumentException("Unexpected settings type", "source");
			var typedSource = source as JobInfoXml;

			// Base state is copied first, then the fields, then one round of collection
			// notifications at the end.
			base.InternalCopyFrom(source);

			this.CreateTime = typedSource.CreateTime;
			this.Owner = typedSource.Owner;

			this.LayerCount = typedSource.LayerCount;
			// Collections are copied into the existing instances so references held to them stay
			// valid.
			this.CopyValueCollection(typedSource.LayerThicknesses, this.LayerThicknesses);
			this.CopyCollection(typedSource.Parts, this.Parts);
			this.CopyCollection(typedSource.Supports, this.Supports);
			this.SdPartCount = typedSource.SdPartCount;
			this.HdPartCount = typedSource.HdPartCount;
			this.MinZ = typedSource.MinZ;
			this.MaxZ = typedSource.MaxZ;
			this.MinPartZ = typedSource.MinPartZ;

			this.TargetProduct = typedSource.TargetProduct;
			this.TargetMachine = typedSource.TargetMachine;
			this.IsTargetGeneric = typedSource.IsTargetGeneric;
			this.TargetResin = typedSource.TargetResin;

			this.SelectedVariant = typedSource.SelectedVariant;
			this.TargetMaxLaserPower = typedSource.TargetMaxLaserPower;
			this.EstimatedTime = typedSource.EstimatedTime;
			this.EstimatedWeight = typedSource.EstimatedWeight;

			this.CopyCollection(typedSource.DisabledParts, this.DisabledParts);
			this.CopyCollection(typedSource.DisabledSupports, this.DisabledSupports);

			this.SubmitTime = typedSource.SubmitTime;
			this.NotifyCollectionChanges();
		}

		#endregion
	}

	#region JobInfoXml_Support

	/// <summary>
	/// Specialised class designed for storing Neo job info for a support structure.
	/// </summary>
	public class JobInfoXml_Support : JobInfoXml_Slice
	{
		#region Constructors

		/// <summary>
		/// Instantiates a new instance of the <see cref="JobInfoXml_Support"/> class.
		/// </summary>
		public JobInfoXml_Support()
			: base()
		{
		}

		/// <summary>
		/// Instantiates a new instance of the <see cref="JobInfoXml_Support"/> class.
		/// </summary>
		/// <param name="fileName"></param>
		public JobInfoXml_Support(string fileName)
			: base(fileName)
		{
		}

		/// <summary>
		/// Creates a new instance of the settings set implementation class.
		/// </summary>
		/// <returns>Return value is of the derived class.</returns>
		protected override BasePropertySet CreateDataSetInstance()
		{
			return new JobInfoXml_Support();
		}

		#endregion

		#region Overridden Functions

		protected override bool InternalIsSame(BasePropertySet source)
		{
			if (!(source is JobInfoXml_Support)) throw new ArgumentException("Unexpected settings type", "source");
			var typedSource = source as JobInfoXml_Support;
			// Supports add no fields of their own, so equality is the slice comparison after the
			// type check.
			return (base.InternalIsSame(source));
		}

		protected override void InternalCopyFrom(BasePropertySet source)
		{
			if (!(source is JobInfoXml_Support)) throw new ArgumentException("Unexpected settings type", "source");
			var typedSource = source as JobInfoXml_Support;
			base.InternalCopyFrom(source);
		}

		#endregion
	}

	#endregion

	#region JobInfoXml_Slice

	/// <summary>
	/// Represents job info for a part or support file.
	/// </summary>
	public abstract class JobInfoXml_Slice : BasePropertySet
	{
		#region Properties

		/// <summary>
		/// Gets an identifier for the slice, which is usually the filename only.
		/// </summary>
		public string Name
		{
			// Name drops the directory and extension from FileName; part and support lookups by
			// name rely on this.
			get { return Path.GetFileNameWithoutExtension(this.FileName); }
		}

		/// <summary>
		/// Gets or sets the filename of the slice the job description applies to.
		/// </summary>
		public string FileName
		{
			get { return _fileName; }
			set
			{
				_fileName = value;
				NotifyPropertyChanged("FileName");
			}
		}

		/// <summary>
		/// Gets or sets a collection of distinct layer thicknesses that the slice uses to build.
		/// </summary>
		public Collection<double> LayerThicknesses
		{
			get { return _layerThicknesses; }
			set
			{
				_layerThicknesses = value;
				NotifyLayerThicknessPropertyChanges();
			}
		}

		/// <summary>
		/// Returns <see langword="true"/> if the build has variable layer thickness.
		/// </summary>
		public bool IsVariableThickness
		{
			get { return _layerThicknesses.Count > 1; }
		}

		/// <summary>
		/// Gets the layer thickness the slice is built at.
		/// <para>The minimum layer thickness if there are multiple.</para>
		/// </summary>
		public double LayerThickness
		{
			get { return GetMinLayerThickness(); }
		}

		/// <summary>
		/// Gets or sets the number of layers in the build.
		/// </summary>
		public int LayerCount
		{
			get { return _layerCount; }
			set
			{
				_layerCount = value;
				NotifyPropertyChanged("LayerCount");
			}
		}

		/// <summary>
		/// Gets or sets the minimum Z-axis value (in mm) of the slice build part/support.
		/// </summary>
		public double MinZ
		{
			get { return _minZ; }
			set
			{
				_minZ = value;
				NotifyPropertyChanged("MinZ");
			}
		}

		/// <summary>
		/// Gets or sets the maximum Z-axis value (in mm) of the slice build part/support.
		/// </summary>
		public double MaxZ
		{
			get { return _maxZ; }
			set
			{
				_maxZ = value;
				NotifyPropertyChanged("MaxZ");
			}
		}

		#endregion

		#region Members

		private string _fileName = "";
		private Collection<double> _layerThicknesses = new Collection<double>();
		private int _layerCount = 0;
		private double _minZ = 0;
		private double _maxZ = 0;

		#endregion

		#region Constructors

		/// <summary>
		/// Instantiates a new instance of the <see cref="JobInfoXml_Slice"/> class.
		/// </summary>
		public JobInfoXml_Slice()
			: base()
		{
		}

		/// <summary>
		/// Instantiates a new instance of the <see cref="JobInfoXml_Slice"/> class.
		/// </summary>
		/// <param name="fileName"></param>
		public JobInfoXml_Slice(string fileName)
			: base()
		{
			// The parameterless constructor leaves FileName empty for XML deserialisation; this
			// one requires a real name.
			if (String.IsNullOrEmpty(fileName)) throw new ArgumentException("Cannot be null or empty", "fileName");
			_fileName = fileName;
		}

		#endregion

		#region Functions

		/// <summary>
		/// Adds the thickness given to the list of thicknesses if not already present.
		/// </summary>
		/// <param name="thickness"></param>
		public void AddLayerThickness(double thickness)
		{
			if (!this.LayerThicknesses.Contains(thickness))
			{
				this.LayerThicknesses.Add(thickness);
				NotifyLayerThicknessPropertyChanges();
			}
		}

		private void NotifyLayerThicknessPropertyChanges()
		{
			NotifyPropertyChanged("LayerThicknesses");
			NotifyPropertyChanged("IsVariableThickness");
			// Slices have no Height, so unlike the job only the thickness-related properties are
			// notified.
			NotifyPropertyChanged("LayerThickness");
		}

		private double GetMinLayerThickness()
		{
			// starts with a big number then scans through 
			// the thicknesses looking for the smallest one
			double lowestThickness = double.MaxValue;

			// With no thicknesses the MaxValue sentinel is turned into 0 below.
			foreach (double thickness in this._layerThicknesses)
			{
				if (thickness < lowestThickness)
					lowestThickness = thickness;
			}

			// Restore back to 0 if there were no thickness values 
			return (lowestThickness != double.MaxValue ? lowestThickness : 0);
		}

		#endregion

		#region Overridden Functions

		protected override bool InternalIsSame(BasePropertySet source)
		{
			if (!(source is JobInfoXml_Slice)) throw new ArgumentException("Unexpected settings type", "source");
			var typedSource = source as JobInfoXml_Slice;
			return (base.InternalIsSame(source)
				&& this.FileName == typedSource.FileName
				&& this.IsValueCollectionSame(this.LayerThicknesses, typedSource.LayerThicknesses)
				&& this.LayerCount == typedSource.LayerCount
				&& this.MinZ == typedSource.MinZ
				&& this.MaxZ == typedSource.MaxZ
				);
		}

		protected override void InternalCopyFrom(BasePropertySet source)
		{
			if (!(source is JobInfoXml_Slice)) throw new ArgumentException("Unexpected settings type", "source");
			var typedSource = source as JobInfoXml_Slice;
			base.InternalCopyFrom(source);
			this.FileName = typedSource.FileName;
			this.CopyValueCollection(typedSource.LayerThicknesses, this.LayerThicknesses);
			this.LayerCount = typedSource.LayerCount;
			this.MinZ = typedSource.MinZ;
			this.MaxZ = typedSource.MaxZ;
			// CopyValueCollection fills the existing list in place, so the thickness notifications
			// are raised here.
			this.NotifyLayerThicknessPropertyChanges();
		}

		#endregion
	}

	#endregion
}
