/*
 * Holds the list of materials loaded in a printer.
 */
using System.Collections.Generic;

namespace PrinterService
{
	public class MaterialInfo
	{
		public List<LoadedMaterial> LoadedMaterials { get; set; }

		public MaterialInfo()
		{
			LoadedMaterials = new List<LoadedMaterial>();
		}

		public MaterialInfo(IEnumerable<LoadedMaterial> loadedMaterials)
		{
			// Copies the given sequence, so later changes to the source do not reach this list.
			LoadedMaterials = new List<LoadedMaterial>(loadedMaterials);
		}
	}
}
