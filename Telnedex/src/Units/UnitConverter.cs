using System;
using System.Linq;

namespace Telnedex.Units
{
	/// <summary>
	/// This class handles unit conversions.  The basic idea of unit conversion in Telnedex is that all data
	/// that implements unit conversion is tagged explicity with the units that the data are measured in.
	/// Whenever the units are changed, if the existing data is converted to the new units before the units 
	/// are changed, then everything stays consistent.  The important idea here is that the change happens
	/// to the units only, and not to the other data.  This way the data remains valid without any other
	/// work being done at the time of the unit change.
	/// </summary>
	/// <remarks>
	/// The conversion is handled by means of a "Units Table", which holds
	/// the data that can be added/changed by users as needed.  The file format contains a list of each dimension (area, density,
	/// etc.), followed by each units which is measured in that dimension, plus (for each of these element) the
	/// scale and offset.  Scale and offset define the conversion that is done when converting from units to/from
	/// SI units, and cannot be changed at run time.  In addition, there is also a method to convert from an
	/// input source unit type to an output destination unit type.  This method works by using the source and 
	/// destination types to look up the appropriate scale and offset values.
	/// Some examples:
	/// Area: (m2, in2, cm2, ft2)
	/// Density (1/m3, 1/in3, 1/cm3, 1/ft3)
	/// Energy (J, erg, Btu, eV)
	/// Energy Flux (J/m2, erg/cm2, Btu/ft2)
	/// Displacement (m, in)
	/// Momentum (kg m/s, g cm/s, lb ft/s, lb in/s)
	/// Flux[Momentum] (kg/(m2 s), g/(cm2 s), lb/(ft2 s), lb/(in2 s))
	/// Mass (kg, g, lb, ton)
	/// Mass Density ((kg/m3, g/cm3, lb/ft3, lb/in3)
	/// Mass Flux (kg/(m2 s), g/(cm2 s), lb/(ft2 s), lb/(in2 s))
	/// Numbers ((1, /100.0, /1000.0, /1e6))
	/// Temperature (K, C, F)
	/// Time (s, ms, us, min, hr)
	/// Velocity (m/s, cm/s, ft/s, in/s)
	/// 
	/// Configuration file format
	/// 
	/// # comment out lines with a '#'
	/// # Tok1  Tok 2  Tok3  Tok4
	/// # Unit_Dimension Units,...  # this form indicates that each units has an offset of zero and a scale factor of one
	/// # Unit_Dimension Units    Offset,...   # form indicates an offset is specified for each corresponding units, defaulting each scale factor to 1.
	/// # Unit_Dimension Units  Offset  Scale,...  # form indicates that each units can have an offset and a scale applied.
	/// </remarks>
	public class UnitConverter
	{
		/// <summary>
		/// This function handles converting from the specified source units to
		/// Peldenor "standard SI" units.  Peldenor standard units is SI units, with
		/// temperature in Kelvin (standard SI), but time in seconds (non-standard SI).
		/// </summary>
		/// <param name="value">value to be converted from srcUnits to SI</param>
		/// <param name="srcUnits">the units of "value"</param>
        /// <returns>the value converted from source to SI units</returns>
		public dynamic ConvertToSI(dynamic value, string srcUnits)
        {
			// Unknown names throw rather than returning the value unchanged, so a misspelled unit
			// can never pass through silently as SI.
			Unit u = UnitTable.Dimensions.UnitByName(srcUnits);
			if (u == null)
			{
				throw new System.ApplicationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, 
					"Cannot convert to SI units.  Unknown unit type [{0}]", srcUnits));
			}
            // The scale is applied before the offset, so Offset is measured in SI units and not in
            // the source units. The result type follows the dynamic operands, so an integer value
            // multiplied by a double Scale comes back as a double.
            return value * u.Scale + u.Offset;
		}

		/// <summary>
		/// This function handles converting from the specified source units to
		/// Peldenor "standard SI" units.  Peldenor standard units is SI units, with
		/// temperature in Kelvin (standard SI), but time in seconds (non-standard SI).
		/// </summary>
		/// <param name="value">value to be converted from srcUnits to SI</param>
		/// <param name="srcUnit">the unit that "value" is in</param>
        /// <returns>the value converted from source to SI units</returns>
		public dynamic ConvertToSI(dynamic value, Unit srcUnit)
		{
			// Unlike the string overload, this one does not look the unit up in the table. Any
			// non-null Unit is accepted and its Scale and Offset are used as they are.
			if (srcUnit == null)
			{
				throw new System.ApplicationException(
					"Cannot convert to SI units.  Source units not specified.");
			}
			return value * srcUnit.Scale + srcUnit.Offset;
		}

		/// <summary>
		/// This function handles converting from Peldenor "standard SI" units to
		/// the specified destination units.  Peldenor standard units is SI units, with
		/// temperature in Kelvin (standard SI), but time in seconds (non-standard SI).
		/// </summary>
		/// <param name="value">value to be converted from SI to destUnits</param>
		/// <param name="destUnits">the units we want the result to be in</param>
        /// <returns>the value converted from SI units to destUnits</returns>
		public dynamic ConvertFromSI(dynamic value, string destUnits)
        {
			Unit u = UnitTable.Dimensions.UnitByName(destUnits);
			if (u == null)
			{
				throw new System.ApplicationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, 
					"Cannot convert from SI units.  Unknown unit type [{0}]", destUnits));
			}

            // This is the exact inverse of ConvertToSI, so a round trip gives back the starting
            // value up to rounding. A unit whose Scale is zero divides by zero here: a double
            // yields infinity or NaN, and a decimal or integer throws.
            return (value - u.Offset) / u.Scale;
		}

		/// <summary>
		/// This function handles converting from Peldenor "standard SI" units to
		/// the specified destination units.  Peldenor standard units is SI units, with
		/// temperature in Kelvin (standard SI), but time in seconds (non-standard SI).
		/// </summary>
		/// <param name="value">value to be converted from SI to destUnits</param>
		/// <param name="destUnit">the unit we want the result to be in</param>
        /// <returns>the value converted from SI units to destUnits</returns>
		public dynamic ConvertFromSI(dynamic value, Unit destUnit)
		{
			// As with ConvertToSI, the unit is not checked against the table; only null is
			// rejected.
			if (destUnit == null)
			{
				throw new System.ApplicationException(
					"Cannot convert from SI units.  Destination units not specified.");
			}
			return (value - destUnit.Offset) / destUnit.Scale;
		}

		/// <summary>
		/// This function handles unit conversion where the source value
		/// is in one type of units and the desired return value is in a
		/// different type of units.
		/// </summary>
		/// <param name="value">raw value in source units to be converted to destination units</param>
		/// <param name="srcUnits">source units of the value</param>
		/// <param name="destUnits">desired return units</param>
		/// <returns>the value from srcUnits to destUnits</returns>
        /// <remarks>
        /// Both srcUnits and destUnits must exist in the same dimension (i.e., you can't 
        /// convert from degrees C to a distance).
        /// </remarks>
        public dynamic Convert(dynamic value, string srcUnits, string destUnits)
        {
			Dimension srcDim;
			// The dimension comes from the same lookup that finds the unit, so it is the dimension
			// the unit was matched in.
			Unit u = UnitTable.Dimensions.UnitByName(srcUnits, out srcDim);
			if (u == null)
			{
				throw new System.ApplicationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, 
					"Cannot do unit conversion.  Unknown source unit type [{0}]", srcUnits));
			}

			Dimension destDimen;
			Unit u2 = UnitTable.Dimensions.UnitByName(destUnits, out destDimen);
			if (u2 == null)
			{
				throw new System.ApplicationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, 
					"Cannot do unit conversion.  Unknown destination unit type [{0}]", destUnits));
			}

			// Units are looked up by name across all dimensions, so both names can exist and still
			// belong to different dimensions. This check stops, for example, a temperature being
			// converted into a length, which would otherwise run through the same arithmetic
			// without any error.
			if (srcDim != destDimen)
			{
				throw new System.ApplicationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, 
					"Cannot do unit conversion.  Can't convert from [{0}] ({1}) to [{2}] ({3}).", u.Name, srcDim.Name, u2.Name, destDimen.Name));
			}

            // Goes through SI in two steps: SI = value * u.Scale + u.Offset, then result = (SI -
            // u2.Offset) / u2.Scale. With C stored as Scale 1, Offset 273.15 and F as Scale 5/9,
            // Offset 255.372..., 100 C becomes 373.15 SI and then 212 F. Applying the offsets in
            // any other order gives wrong results for every unit with a nonzero offset.
            return ((value * u.Scale + u.Offset) - u2.Offset) / u2.Scale;
		}

		/// <summary>
		/// This function handles unit conversion where the source value
		/// is in one type of units and the desired return value is in a
		/// different type of units.  This version is for speed
		/// when you already have the Units object for the relevant units.
		/// </summary>
		/// <param name="value">raw value in source units to be converted to destination units</param>
		/// <param name="srcUnit">source units of the value</param>
		/// <param name="destUnit">desired return units</param>
		/// <returns>the value from srcUnits to destUnits</returns>
        /// <remarks>
        /// Both srcUnit and destUnit must align with a single dimension (i.e., you can't 
        /// convert from degrees C to a distance).
        /// </remarks>
        public dynamic Convert(dynamic value, Unit srcUnit, Unit destUnit)
		{
			if (srcUnit == null)
			{
				throw new System.ApplicationException(
					"Cannot do unit conversion.  Source units not specified.");
			}

			if (destUnit == null)
			{
				throw new System.ApplicationException(
					"Cannot do unit conversion.  Destination units not specified.");
			}

			// A Unit object passed in directly may not come from the current table.
			// DimensionOfUnit returns null for such a unit, and the check below rejects it.
			Dimension src = UnitTable.Dimensions.DimensionOfUnit(srcUnit);

			Dimension dest = UnitTable.Dimensions.DimensionOfUnit(destUnit);

			// This check must come before the comparison below, because the error message there
			// reads src.Name and dest.Name.
			if (src == null || dest == null)
			{
				throw new System.ApplicationException(
					"Cannot do unit conversion.  Corresponding unit dimension not found");
			}

			// Dimensions are compared with !=, which for these types is reference equality unless
			// an operator is defined. Both sides must therefore be the instances held by
			// UnitTable.Dimensions.
			if (src != dest)
			{
				throw new System.ApplicationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, 
					"Cannot do unit conversion.  Can't convert from [{0}] ({1}) to [{2}] ({3}).", srcUnit.Name, src.Name, destUnit.Name, dest.Name));
			}

            // Same two-step route through SI as the string overload, without the name lookups.
            return ((value * srcUnit.Scale + srcUnit.Offset) - destUnit.Offset) / destUnit.Scale;
		}
	}
}
