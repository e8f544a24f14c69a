using System;
using System.IO;
using System.Xml.Serialization;

using NeoApiHelper.Tools;


namespace NeoApiHelper.XmlFiles
{
  /// <summary>
  /// Record of build activties and progress.
  /// Designed to be unique per machine to support codes like JobId that are unique only within that machine.
  /// Could have been designed to use some sort of rotating log system, but decided to be simple and just have one file.
  /// </summary>
  [XmlRoot( "Log" )]
  public class BuildProgressXml : BasePropertySet
  {
    #region Machine : XmlMachineData

		public XmlMachineData Machine
		{
			get
			{
				return _machine;
			}

			set
			{
				_machine = value;
				NotifyPropertyChanged( nameof( Machine ) );
			}
		}

		private XmlMachineData _machine = new XmlMachineData();

		#endregion (Machine : XmlMachineData)
                                                              
    #region Job : XmlJobData

		public XmlJobData Job
		{
			get
			{
				return _job;
			}

			set
			{
				_job = value;
				NotifyPropertyChanged( nameof( Job ) );
			}
		}

		private XmlJobData _job = new XmlJobData();

		#endregion (Job : XmlJobData)

    #region Layer : XmlLayerData

		public XmlLayerData Layer
		{
			get
			{
				return _layer;
			}

			set
			{
				_layer = value;
				NotifyPropertyChanged( nameof( Layer ) );
			}
		}

		private XmlLayerData _layer = new XmlLayerData();

		#endregion (Layer : XmlLayerData)


    public BuildProgressXml()
    {
    }


    /// <summary>Create sub-class instance.</summary>
    protected override BasePropertySet CreateDataSetInstance()
    {
      return new BuildProgressXml();
    }


    /// <summary>
    /// Returns null when the file does not exist or cannot be deserialised, so callers must treat
    /// null as "no record yet" and create a fresh instance.
    /// </summary>
    public static BuildProgressXml ReadFromFile( string file )
    {
      if ( string.IsNullOrEmpty( file ) )
        throw new ArgumentException( "Cannot be null or empty", nameof( file ) );

      BuildProgressXml result = null;
      if ( File.Exists( file ) )
      {
        try
        {
          // Any read or parse failure is swallowed here, so a corrupt file looks the same as a
          // missing one and will be overwritten on the next save.
          result = XmlHelper.DeserialiseFromXml<BuildProgressXml>( file, null, null );
        }
        catch  // Just ignore the error an pretend that a valid file does not exist yet.
        {
        }
      }

      return result;
    }


    public void SaveToFile( string file )
    {
      if ( string.IsNullOrEmpty( file ) )
        throw new ArgumentException( "Cannot be null or empty", nameof( file ) );

      // Creates the target folder first so the first save on a new machine does not fail; an
      // existing folder is left as is.
      Directory.CreateDirectory( Path.GetDirectoryName( file ) );
      XmlHelper.SerialiseToXml( file, this );
    }


    /// <summary>Compare the values that are in both objects.</summary>
    protected override bool InternalIsSame( BasePropertySet source )
    {
      // Only a BuildProgressXml can be compared; any other type, including null, throws instead of
      // returning false.
      if ( !( source is BuildProgressXml ) )
        throw new ArgumentException( "Unexpected settings type", nameof( source ) );

      BuildProgressXml xmlSource = source as BuildProgressXml;

      // Sections are compared in place through their own IsSame, so two records match only when
      // every nested value matches.
      return ( base.InternalIsSame( source )  &&
               Machine.IsSame( xmlSource.Machine )  &&
               Job.IsSame( xmlSource.Job )  &&
               Layer.IsSame( xmlSource.Layer ) );
    }


    /// <summary>Copy from matching type ( checked by public method ). This only copies data in this class, not public properties.</summary>
    protected override void InternalCopyFrom( BasePropertySet source )
    {
      if ( !( source is BuildProgressXml ) )
        throw new ArgumentException( "Unexpected settings type", nameof( source ) );

      BuildProgressXml xmlSource = source as BuildProgressXml;
      // Base data is copied before the sections, and each section copies values into its existing
      // object, so outside references to Machine, Job or Layer stay valid.
      base.InternalCopyFrom( source );

      Machine .CopyFrom( xmlSource.Machine );
      Job     .CopyFrom( xmlSource.Job     );
      Layer   .CopyFrom( xmlSource.Layer   );
    }    
  }
}
