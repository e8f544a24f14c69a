using NeoApiHelper.Tools;


namespace NeoApiHelper.XmlFiles
{
  /// <summary>
  /// Layer status and settings.
  /// </summary>
  public class XmlLayerData : BasePropertySet
  {
    #region IsSweepComplete : bool

    /// <summary>Is the sweep complete?</summary>
    public bool IsSweepComplete
		{
			get
			{
				return _isSweepComplete;
			}

			set
			{
				_isSweepComplete = value;
				NotifyPropertyChanged( nameof( IsSweepComplete ) );
			}
		}
		
		private bool _isSweepComplete = false;

		#endregion (IsSweepComplete : bool)


    public XmlLayerData()
    {
    }


    /// <summary>Create sub-class instance.</summary>
    protected override BasePropertySet CreateDataSetInstance()
    {
      return new XmlLayerData();
    }


    /// <summary>Compare the values that are in both objects.</summary>
    protected override bool InternalIsSame( BasePropertySet source )
    {
      if ( !( source is XmlLayerData ) )
        throw new System.ArgumentException( "Unexpected settings type", nameof( source ) );

      XmlLayerData xmlSource = source as XmlLayerData;

      // Like the other sections, a source of the wrong type throws rather than comparing as
      // different.
      return ( base.InternalIsSame( source )  &&
               ( this.IsSweepComplete == xmlSource.IsSweepComplete ) );
    }


    /// <summary>Copy from matching type ( checked by public method ). This only copies data in this class, not public properties.</summary>
    protected override void InternalCopyFrom( BasePropertySet source )
    {
      if ( !( source is XmlLayerData ) )
        throw new System.ArgumentException( "Unexpected settings type", nameof( source ) );

      XmlLayerData xmlSource = source as XmlLayerData;
      // Base values are copied before the single flag, following the pattern of the other
      // sections.
      base.InternalCopyFrom( source );

      this.IsSweepComplete = xmlSource.IsSweepComplete;
    }    
  }
}
