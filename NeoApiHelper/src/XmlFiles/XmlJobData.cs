using System;

using NeoApiHelper.Tools;


namespace NeoApiHelper.XmlFiles
{
  /// <summary>
  /// Settings for a build job.
  /// </summary>
  public class XmlJobData : BasePropertySet
  {
    #region JobId : int

    /// <summary>Id of the build job, arbitrary unique id code.</summary>
    public int JobId
		{
			get
			{
				return _jobId;
			}

			set
			{
				_jobId = value;
				NotifyPropertyChanged( nameof( JobId ) );
			}
		}

		private int _jobId = 0;

		#endregion (JobId : int)

    #region BuildFile : string

    /// <summary>Full path of the build job file.</summary>
    public string BuildFile
		{
			get
			{
				return _buildFile;
			}

			set
			{
				_buildFile = value;
				NotifyPropertyChanged( nameof( BuildFile ) );
			}
		}
		
		private string _buildFile = "";

		#endregion (BuildFile : string)

    #region LayerThickness : double

    /// <summary>Base layer thickness used in the job.</summary>
    public double LayerThickness
		{
			get
			{
				return _layerThickness;
			}

			set
			{
				_layerThickness = value;
				NotifyPropertyChanged( nameof( LayerThickness ) );
			}
		}
		
		private double _layerThickness = 0;

		#endregion (LayerThickness : double)

    #region TotalLayers : int

    /// <summary>Total number of layers to build job.</summary>
    public int TotalLayers
		{
			get
			{
				return _totalLayers;
			}

			set
			{
				_totalLayers = value;
				NotifyPropertyChanged( nameof( TotalLayers ) );
        // ProgressPercent and LayerProgressText are derived from TotalLayers, so they are
        // announced here as well or bound views would show stale values.
        NotifyPropertyChanged( nameof( ProgressPercent ) );
        NotifyPropertyChanged( nameof( LayerProgressText ) );
			}
		}
		
		private int _totalLayers = 0;

		#endregion (TotalLayers : int)

    #region FirstPartLayer : int

    /// <summary>First layer that the build part is present in. Zero based.</summary>
    public int FirstPartLayer
		{
			get
			{
				return _firstPartLayer;
			}

			set
			{
				_firstPartLayer = value;
				NotifyPropertyChanged( nameof( FirstPartLayer ) );
			}
		}
		
		private int _firstPartLayer = 0;

		#endregion (FirstPartLayer : int)

    #region Quality : string

    /// <summary>Quality used in the job.</summary>
    public string Quality
		{
			get
			{
				return _quality;
			}

			set
			{
				_quality = value;
				NotifyPropertyChanged( nameof( Quality ) );
			}
		}
		
		private string _quality = "";

		#endregion (Quality : string)

    #region Status : string

    /// <summary>Status for the build job.</summary>
    public string Status
		{
			get
			{
				return _status;
			}

			set
			{
				_status = value;
        // Status drives every derived flag and both progress values, so all of them are announced
        // together on each change.
        NotifyStatusPropertyChanges();
			}
		}
		
		private string _status = "";

    private void NotifyStatusPropertyChanges()
    {
      NotifyPropertyChanged( nameof( Status ) );
      NotifyPropertyChanged( nameof( IsBuilding ) );
      NotifyPropertyChanged( nameof( IsBuildPresent ) );
      NotifyPropertyChanged( nameof( IsBuildNotStarted ) );
      NotifyPropertyChanged( nameof( IsCancelled ) );
      NotifyPropertyChanged( nameof( ProgressPercent ) );
      NotifyPropertyChanged( nameof( LayerProgressText ) );
    }

    /// <summary>Is a build currently taking place?</summary>
    public bool IsBuilding
    {
      get
      {
        return GetIsBuilding();
      }
    }
    private bool GetIsBuilding()
    {
      // Status matching ignores case, so "building" and "BUILDING" both count.
      return this._status.IsSameNoCase( "Building" );
    }

    /// <summary>Is a build present, or just an empty build box?</summary>
    public bool IsBuildPresent
    {
      get
      {
        return GetIsBuildPresent();
      }
    }
    private bool GetIsBuildPresent()
    {
      // Defined as the inverse of IsBuildNotStarted, so any status not starting with "NOT" and not
      // empty, including "Cancelled", counts as a build being present.
      return !IsBuildNotStarted;
    }
    
    /// <summary>Is the build not started yet?</summary>
    public bool IsBuildNotStarted
    {
      get
      {
        return GetIsBuildNotStarted();
      }
    }
    private bool GetIsBuildNotStarted()
    {
      // An empty status counts as not started. ToUpper uses the current culture and throws if the
      // status was set to null.
      return this._status.ToUpper().StartsWith( "NOT" )  ||  ( this._status.Length == 0 );
    }

    /// <summary>Did the user cancel the build?</summary>
    public bool IsCancelled
    {
      get
      {
        return GetIsCancelled();
      }
    }
    private bool GetIsCancelled()
    {
      return this._status.IsSameNoCase( "Cancelled" );
    }
    

    /// <summary>Percentage of the build job done.</summary>
    public double ProgressPercent
    {
      get
      {
        return GetProgressPercent();
      }
    }
    private double GetProgressPercent()
    {
      double percent = 0;

      // Progress stays 0 until a build is present, whatever CurrentLayer holds.
      if ( this.IsBuildPresent )
      {
        // Example: layer 50 of 200 gives 25 if PercentOf returns a percentage of the total; the
        // zero-total case is left to PercentOf.
        percent = this.CurrentLayer.PercentOf( this.TotalLayers );
      }

      return percent;
    }

    #endregion (Status : string)

    #region StartTime : DateTime

    /// <summary>Date and time that the build job was started at. The source is the clock on the machine. Ignore seconds, since these will cycle anyway.</summary>
    public DateTime StartTime
		{
			get
			{
				return _startTime;
			}

			set
			{
				_startTime = value;
				NotifyPropertyChanged( nameof( StartTime ) );
        NotifyPropertyChanged( nameof( StartTimeText ) );
			}
		}
		
		private DateTime _startTime = DateTime.MinValue;

    /// <summary>Date and time that the build job was started at. The source is the clock on the machine. Ignore seconds, since these will cycle anyway.</summary>
    public string StartTimeText
    {
      get
      {
        return GetTimeAsText( _startTime );
      }
    }

    private string GetTimeAsText( DateTime time )
    {
      string result = "Unknown";

      // DateTime.MinValue is the "never set" marker and shows as "Unknown" rather than a year-one
      // date.
      if ( time != DateTime.MinValue )
      {
        // The format shows seconds even though the summary says seconds are ignored; the double
        // space between date and time is part of the format.
        result = time.ToString( "ddd d MMM  HH:mm:ss" );
      }

      return result;
    }
		#endregion (StartTime : DateTime)

    #region EndTime : DateTime

    /// <summary>Date and time that the build job ended at. The source is the clock on the machine.</summary>
    public DateTime EndTime
		{
			get
			{
				return _endTime;
			}

			set
			{
				_endTime = value;
				NotifyPropertyChanged( nameof( EndTime ) );
        NotifyPropertyChanged( nameof( EndTimeText ) );
			}
		}
		
		private DateTime _endTime = DateTime.MinValue;

    /// <summary>Date and time that the build job ended at. The source is the clock on the machine.</summary>
    public string EndTimeText
    {
      get
      {
        return GetTimeAsText( _endTime );
      }
    }
    
		#endregion (EndTime : DateTime)

    #region EstimatedRemaining : double

		/// <summary>Duration estimated in hours for job to complete.</summary>
    public double EstimatedRemaining
		{
			get
			{
				return _estimatedRemaining;
			}

			set
			{
				_estimatedRemaining = value;
				NotifyPropertyChanged( nameof( EstimatedRemaining ) );
			}
		}
		
		private double _estimatedRemaining = 0;

		#endregion (EstimatedRemaining : double)

    #region CurrentLayer : int

		/// <summary>Layer currently being built in process. Zero based, so stops at TotalLayers - 1.</summary>
    public int CurrentLayer
		{
			get
			{
				return _currentLayer;
			}

			set
			{
				_currentLayer = value;
				NotifyPropertyChanged( nameof( CurrentLayer ) );
        // Notify the derived progress values too, since both read CurrentLayer.
        NotifyPropertyChanged( nameof( ProgressPercent ) );
        NotifyPropertyChanged( nameof( LayerProgressText ) );
			}
		}
		
		private int _currentLayer = 0;

    /// <summary>Progress through layers.</summary>
    public string LayerProgressText
    {
      get
      {
        return GetLayerProgressText();
      }
    }
    private string GetLayerProgressText()
    {
      string result = "";

      // When CurrentLayer equals TotalLayers, or no build is present, only the total is shown.
      // Example: 49 of 200 gives "49 of 200", and 200 of 200 gives "200". N0 adds digit grouping
      // in the current culture.
      if ( this.IsBuildPresent  &&  ( this.CurrentLayer != this.TotalLayers ) )
      {
        result = string.Format( "{0:N0} of {1:N0}", this.CurrentLayer, this.TotalLayers );
      }
      else
      {
        result = this.TotalLayers.ToString( "N0" );
      }

      return result;
    }

		#endregion (CurrentLayer : int)

    #region IsStuckWarning : bool

    /// <summary>Is the build stopped? This prefents any automatic attempt to re-start.</summary>
    public bool IsStuckWarning
		{
			get
			{
				return _isStuckWarning;
			}

			// This flag is stored and copied only; nothing here sets it from Status.
			set
			{
				_isStuckWarning = value;
				NotifyPropertyChanged( nameof( IsStuckWarning ) );
			}
		}
		
		private bool _isStuckWarning = false;

		#endregion (IsStuckWarning : bool)

    #region StuckOrigin : string

    /// <summary>Origin of the stuck warning.</summary>
    public string StuckOrigin
		{
			get
			{
				return _stuckOrigin;
			}

			set
			{
				_stuckOrigin = value;
				NotifyPropertyChanged( nameof( StuckOrigin ) );
			}
		}

		private string _stuckOrigin = "";

		#endregion (StuckOrigin : string)


    public XmlJobData()
    {
    }


    /// <summary>Create sub-class instance.</summary>
    protected override BasePropertySet CreateDataSetInstance()
    {
      return new XmlJobData();
    }


    /// <summary>Compare the values that are in both objects.</summary>
    protected override bool InternalIsSame( BasePropertySet source )
    {
      if ( !( source is XmlJobData ) )
        throw new System.ArgumentException( "Unexpected settings type", nameof( source ) );

      XmlJobData xmlSource = source as XmlJobData;

      // Every stored field takes part, including times and doubles by exact value; derived
      // read-only properties are left out because they follow from these.
      return ( base.InternalIsSame( source )  &&
               ( this.JobId             == xmlSource.JobId )  &&
               ( this.BuildFile         == xmlSource.BuildFile )  &&
               ( this.LayerThickness    == xmlSource.LayerThickness )  &&
               ( this.TotalLayers       == xmlSource.TotalLayers )  &&
               ( this.FirstPartLayer    == xmlSource.FirstPartLayer )  &&
               ( this.Quality           == xmlSource.Quality )  &&
               ( this.Status            == xmlSource.Status )  &&
               ( this.StartTime         == xmlSource.StartTime )  &&
               ( this.EndTime           == xmlSource.EndTime )  &&
               ( this.EstimatedRemaining == xmlSource.EstimatedRemaining )  &&
               ( this.CurrentLayer      == xmlSource.CurrentLayer )  &&
               ( this.IsStuckWarning    == xmlSource.IsStuckWarning )  &&
               ( this.StuckOrigin       == xmlSource.StuckOrigin ) );
    }


    /// <summary>Copy from matching type ( checked by public method ). This only copies data in this class, not public properties.</summary>
    protected override void InternalCopyFrom( BasePropertySet source )
    {
      if ( !( source is XmlJobData ) )
        throw new System.ArgumentException( "Unexpected settings type", nameof( source ) );

      XmlJobData xmlSource = source as XmlJobData;
      base.InternalCopyFrom( source );

      this.JobId             = xmlSource.JobId;
      this.BuildFile         = xmlSource.BuildFile;
      this.LayerThickness    = xmlSource.LayerThickness;
      // Status, TotalLayers and CurrentLayer each re-announce the derived progress values, so a
      // copy raises those notices several times.
      this.TotalLayers       = xmlSource.TotalLayers;
      this.FirstPartLayer    = xmlSource.FirstPartLayer;
      this.Quality           = xmlSource.Quality;
      this.Status            = xmlSource.Status;
      this.StartTime         = xmlSource.StartTime;
      this.EndTime           = xmlSource.EndTime;
      this.EstimatedRemaining = xmlSource.EstimatedRemaining;
      this.CurrentLayer      = xmlSource.CurrentLayer;
      this.IsStuckWarning    = xmlSource.IsStuckWarning;
      this.StuckOrigin       = xmlSource.StuckOrigin;
    }       
  }
}
