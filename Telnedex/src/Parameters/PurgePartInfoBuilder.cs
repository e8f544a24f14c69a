using System;
using System.Collections.Generic;
using System.Linq;
using Telnedex.Model;

namespace Telnedex.Parameters
{
	/// <summary>
	/// Gathers distinct purge towers and, per slice height, a default tower with per-material
	/// exceptions and base layer counts.
	/// </summary>
	public class PurgePartInfoBuilder
	{
		private readonly IPurgePartInfoBuilderInfoProvider _provider;
		private readonly Dictionary<double, PurgePartSliceHeightMapping> _mappings = new Dictionary<double, PurgePartSliceHeightMapping>();
		private readonly List<PurgePartData> _towerInfoList = new List<PurgePartData>();

		public PurgePartInfoBuilder( IPurgePartInfoBuilderInfoProvider provider )
		{
			_provider = provider;
		}

		public PurgePartInfo Build()
		{
			// With no configuration added, null is returned rather than an empty info.
			if ( _towerInfoList.Count < 1 )
			{
				return null;
			}

			// construct purge part info and populate it with mapping info
			// remove the base layer entries for slice heights from the per-tower lists
			// since these will be in the slice height mapped lists and will be more explicit

			var purgePartInfo = new PurgePartInfo( _provider.SeparateBaseSupported(), _provider.PurgePartHeightLimits, _towerInfoList );
			foreach ( var entry in _mappings )
			{
				var mapping = entry.Value;
				var layerInfo = mapping.baseLayers.ToArray();
				mapping.baseLayers.Clear();
				// The most frequent layer count becomes the default. For counts 3, 3, 5 the
				// default is 3 and only the 5 entry stays listed. On a tie, First picks whichever
				// group came first in input order.
				var defaultLayers = layerInfo.GroupBy( layer => layer.layers ).OrderByDescending( l => l.Count() ).First().Key;

				foreach ( var layer in layerInfo )
				{
					if ( layer.layers != defaultLayers )
					{
						mapping.baseLayers.Add( layer );
					}
					else
					{
						mapping.defaultBaseLayers = layer.layers;
					}
				}
				purgePartInfo.sliceHeightMapping.Add( mapping );
			}

			return purgePartInfo;
		}

		public void AddConfiguration( string mainMaterial, string support, int baseLayers, float sliceHeight, CmbTowerType towerType )
		{
			// add data for tower configuration
			// mapping for slice height to tower entry is configurable
			// air gap is configurable per slice height

			var towerInfo = _provider.GetPurgePartData( mainMaterial, sliceHeight, towerType );

			// Configurations the provider has no tower for are skipped silently.
			if ( towerInfo == null )
			{
				return;
			}

			var towerEntry = _towerInfoList.Find( tower => PurgePartData.TowerComparer.Equals( tower, towerInfo ) );
			if ( towerEntry == null )
			{
				// A tower's index is its position in the list, and new towers are only ever
				// appended, so the indices stay valid.
				towerInfo.towerIndex = _towerInfoList.Count;
				_towerInfoList.Add( towerInfo );
				towerEntry = towerInfo;
			}

			var towerIndex = towerEntry.towerIndex;

			// Slice heights are keyed by exact double value, so heights that differ only by
			// rounding get separate mappings.
			if ( !_mappings.TryGetValue( (double)sliceHeight, out var height ) )
			{
				// new mapping structure for slice height initialized with default tower index
				height                                  =  new PurgePartSliceHeightMapping( (double)sliceHeight, towerIndex );
				_mappings[ ( double )sliceHeight ] = height;
			}
			else if ( height.defaultTowerIndex != towerIndex )
			{
				// the mapping structure exists but the tower index doesn't match a default
				// find the material alternate, 
				var existingMapping = height.materialMapping.Find( matMapping => matMapping.Matches( mainMaterial ) );
				if ( existingMapping == null )
				{
					// The first tower seen at a slice height is the default; any material using
					// another tower is recorded as an exception.
					height.materialMapping.Add( new PurgePartMaterialMapping( mainMaterial, towerIndex ) );
				}
				else if ( existingMapping.towerIndex != towerIndex )
				{
					// One material cannot map to two different non-default towers at the same
					// slice height.
					throw new Exception( "ambiguous purge part tower definition for:" + mainMaterial +
							" already defined index:" + existingMapping.towerIndex + 
							" new index:" + towerIndex);
				}
			}
			// Recorded even for the default tower; Build later collapses the most common layer
			// count into defaultBaseLayers.
			height.baseLayers.Add( new BaseLayers( mainMaterial, support, baseLayers ) );
		}
	}
}
