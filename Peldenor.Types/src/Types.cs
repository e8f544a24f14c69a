/*
 * Value kinds used by ITypesInfo.DefType; without StringEnumConverter, Json.NET writes these as
 * integers by default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Peldenor.Types
{
    public enum Types
    {
        Angle,
        Area,
        Boolean,
        Int,
        Length,
        Mode,
        Point2,
        Point3,
        Real,
        String,
        Array,
        ListVector
    }
}
