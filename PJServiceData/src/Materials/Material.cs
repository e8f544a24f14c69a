/*
 * Holds the properties of one resin or material. The constructors chain down to a single one that
 * sets the id, type, printability and color. The shorter constructors supply opaque white with the
 * default alpha and shore. The copy constructor and Clone copy each public property by reflection,
 * so any reference-type values are shared with the original and not duplicated.
 */
using Common.Data.Enums;
using System;
using System.Collections.Generic;

namespace PJService.Data.Materials
{
    public class Material : ICloneable
    {


        /// <summary>
        /// Defaults to id 0, the digital-material type, printable and not DM-only, so
        /// CanAssignToModel starts as true.
        /// </summary>
        public Material() : this(0, eResinType.DigitalMaterial, true, false)
        {
        }

        public Material(int id, eResinType type, bool isPrintable, bool useInDmOnly) : this(id, type, isPrintable, useInDmOnly, new RGBAColor() { Alpha = RGBAColor.DefaultAlpha, Blue = 255, Green = 255, Red = 255, Shore = RGBAColor.DefaultShore })
        {
        }

        public Material(int id, eResinType type, bool isPrintable, bool useInDmOnly, RGBAColor color)
        {
            Id = id;
            Type = type;
            IsPrintable = isPrintable;
            UseInDmOnly = useInDmOnly;
            // Computed only here, so later changes to IsPrintable or UseInDmOnly do not update it.
            // For example, a material that is printable but DM-only gives false.
            CanAssignToModel = IsPrintable && !UseInDmOnly;
            // Both color properties start with the same value.
            ActualResinColor = ResinColor = color;
        }

        public Material(Material other)
        {
            // GetProperties returns the public properties, and every one declared here has a
            // public setter. Each value is assigned as read from the source.
            foreach (var pi in typeof(Material).GetProperties())
            {
                pi.SetValue(this, pi.GetValue(other));
            }
        }

        public int Id { get; set; }
        public eResinType Type { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public int ResinFamily { get; set; }
        public bool CanAssignToModel { get; set; }
        public bool ForceHollow { get; set; }
        public int ResinPrimary { get; set; }
        public bool IsHollowSupported { get; set; }
        public int ShoreA { get; set; }
        public bool CanBeCoated { get; set; }
        public bool CanBeUsedAsCoating { get; set; }
        public string DefaultGridStyle { get; set; }
        public bool IsArtificialResin { get; set; }
        public bool IsReleased { get; set; }
        public long? ReleasedAtEpochUtc { get; set; }
        public bool IsPrintable { get; set; }
        public RGBAColor ResinColor { get; set; }
        public RGBAColor ActualResinColor { get; set; }
        public bool UseInDmOnly { get; set; }
        public bool IsTranslucent { get; set; }
        public bool CanChangeMaterialCore { get; set; }
        public string Description { get; set; }
        public string FunctionalDMFileName { get; set; }
        public bool IsAnatomyExclusive { get; set; }
        public IEnumerable<string> GroupIds { get; set; }
        public bool IsSupport { get; set; }
        public int RefSupportId { get; set; }

        public DentalInfoCS DentalData { get; set; }
        public SuitableForCoreData SuitableForCore { get; set; }
        

        /// <summary>
        /// The base version returns a Material built by the copy constructor, so a derived instance
        /// that does not override this clones to a plain Material.
        /// </summary>
        public virtual object Clone()
        {
            return new Material(this);
        }
    }
}
