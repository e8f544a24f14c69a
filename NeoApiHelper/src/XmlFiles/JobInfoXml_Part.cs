using NeoApiHelper.Tools;


namespace NeoApiHelper.XmlFiles
{
  /// <summary>
  /// Extra settings stored in the Titanium machine build job XML file for H/D parts.
  /// </summary>
  public class JobInfoXml_Part : JobInfoXml_Slice
  {
    #region IsHD : bool

    /// <summary>Does the build file contain at least some H/D ( High Detail, 10 micrometer line width or thickness settings ) settings?</summary>
    public bool IsHD
		{
			get
			{
				return _isHD;
			}

			set
			{
				_isHD = value;
				NotifyPropertyChanged( nameof( IsHD ) );
			}
		}
		
		private bool _isHD = false;

		#endregion (IsHD : bool)

    #region BComp : double

    /// <summary>Horizontal compensation factor used. Originally defined as Beam Compensation, which is the number that once was edited to produce this setting.</summary>
    public double BComp
		{
			get
			{
				return _bComp;
			}

			set
			{
				_bComp = value;
				NotifyPropertyChanged( nameof( BComp ) );
			}
		}
		
		private double _bComp = 0;

    #endregion (BComp : double)

    #region ZComp : double

    /// <summary>Vertical compensation factor used.</summary>
    public double ZComp
		{
			get
			{
				return _zComp;
			}

			set
			{
				_zComp = value;
				NotifyPropertyChanged( nameof( ZComp ) );
			}
		}
		
		private double _zComp = 0;

		#endregion (ZComp : double)


    /// <summary>
    /// Nothing special to set.
    /// </summary>
    public JobInfoXml_Part()
    {
    }


    /// <summary>
    /// Load settings from an XML file on disk.
    /// </summary>
    public JobInfoXml_Part( string fileName ) : base( fileName )
    {
    }


    /// <summary>Create sub-class instance.</summary>
    protected override BasePropertySet CreateDataSetInstance()
    {
      return new JobInfoXml_Part();
    }


    /// <summary>Compare the values that are in both objects.</summary>
    protected override bool InternalIsSame( BasePropertySet source )
    {
      if ( !( source is JobInfoXml_Part ) )
        throw new System.ArgumentException( "Unexpected settings type", nameof( source ) );

      JobInfoXml_Part xmlSource = source as JobInfoXml_Part;

      // BComp and ZComp are compared as exact doubles, so a value that only round-trips
      // differently through XML counts as a change.
      return ( base.InternalIsSame( source )  &&
               ( this.IsHD  == xmlSource.IsHD )  &&
               ( this.BComp == xmlSource.BComp )  &&
               ( this.ZComp == xmlSource.ZComp ) );
    }


    /// <summary>Copy from matching type ( checked by public method ). This only copies data in this class, not public properties.</summary>
    protected override void InternalCopyFrom( BasePropertySet source )
    {
      if ( !( source is JobInfoXml_Part ) )
        throw new System.ArgumentException( "Unexpected settings type", nameof( source ) );

      JobInfoXml_Part xmlSource = source as JobInfoXml_Part;
      // Base slice values are copied first, then the part fields, matching the order used in
      // comparison.
      base.InternalCopyFrom( source );

      this.IsHD  = xmlSource.IsHD;
      this.BComp = xmlSource.BComp;
      this.ZComp = xmlSource.ZComp;
    }    
  }
}
