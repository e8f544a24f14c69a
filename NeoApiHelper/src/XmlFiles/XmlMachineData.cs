using NeoApiHelper.Tools;


namespace NeoApiHelper.XmlFiles
{
  /// <summary>
  /// Xml storage of main machine data.
  /// </summary>
  public class XmlMachineData : BasePropertySet
  {
    #region WindowsName : string

    /// <summary>Name for the machine, in Windows.</summary>
    public string WindowsName
		{
			get
			{
				return _windowsName;
			}

			set
			{
				_windowsName = value;
				NotifyPropertyChanged( nameof( WindowsName ) );
			}
		}

		private string _windowsName = "";

		#endregion (WindowsName : string)

    #region TitaniumName : string

    /// <summary>Name for the machine, in Titanium.</summary>
    public string TitaniumName
		{
			get
			{
				return _titaniumName;
			}

			set
			{
				_titaniumName = value;
				NotifyPropertyChanged( nameof( TitaniumName ) );
			}
		}

		private string _titaniumName = "";

		#endregion (TitaniumName : string)

    #region CustomName : string

    /// <summary>Custom name for the machine.</summary>
    public string CustomName
		{
			get
			{
				return _customName;
			}

			set
			{
				_customName = value;
				NotifyPropertyChanged( nameof( CustomName ) );
			}
		}
		
    /// <summary>Custom name for the machine.</summary>
		private string _customName = "";

		#endregion (CustomName : string)

    #region LaserDiodeHours : double

    /// <summary>Hours of use of the laser diode.</summary>
    public double LaserDiodeHours
		{
			get
			{
				return _laserDiodeHours;
			}

			set
			{
				_laserDiodeHours = value;
				NotifyPropertyChanged( nameof( LaserDiodeHours ) );
			}
		}
		
    /// <summary>Hours of use of the laser diode.</summary>
		private double _laserDiodeHours = 0;

		#endregion (LaserDiodeHours : double)


    /// <summary>
    /// All names start as empty strings rather than null, so comparisons and text use never meet
    /// null on a new instance.
    /// </summary>
    public XmlMachineData()
    {
    }


    /// <summary>Create sub-class instance.</summary>
    protected override BasePropertySet CreateDataSetInstance()
    {
      return new XmlMachineData();
    }


    /// <summary>Compare the values that are in both objects.</summary>
    protected override bool InternalIsSame( BasePropertySet source )
    {
      // A source of another type, or null, throws rather than comparing as different.
      if ( !( source is XmlMachineData ) )
        throw new System.ArgumentException( "Unexpected settings type", nameof( source ) );

      XmlMachineData xmlSource = source as XmlMachineData;

      return ( base.InternalIsSame( source )  &&
               ( this.WindowsName     == xmlSource.WindowsName )  &&
               ( this.TitaniumName    == xmlSource.TitaniumName )  &&
               ( this.CustomName      == xmlSource.CustomName )  &&
               ( this.LaserDiodeHours == xmlSource.LaserDiodeHours ) );
    }


    /// <summary>Copy from matching type ( checked by public method ). This only copies data in this class, not public properties.</summary>
    protected override void InternalCopyFrom( BasePropertySet source )
    {
      if ( !( source is XmlMachineData ) )
        throw new System.ArgumentException( "Unexpected settings type", nameof( source ) );

      XmlMachineData xmlSource = source as XmlMachineData;
      // Base values are copied first; each setter then raises its own change notice, so a copy
      // fires one notice per property.
      base.InternalCopyFrom( source );

      this.WindowsName     = xmlSource.WindowsName;
      this.TitaniumName    = xmlSource.TitaniumName;
      this.CustomName      = xmlSource.CustomName;
      this.LaserDiodeHours = xmlSource.LaserDiodeHours;
    }    
  }
}
