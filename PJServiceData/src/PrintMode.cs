using Common.Data.Helpers.Estimation;
using System.Collections.Generic;

namespace PJService.Data
{
    public class PrintMode
    {
        public PrintMode()
        {
            // Starts empty so the list of allowed embedded ids is never null.
            NumbersAllowedResins = new List<int>();
        }

        public int Id { get; set; }

        public bool IsReleased { get; set; }

        /// <summary>
        /// The DWM typed part of the id (prefix that stays the same for new profiles)
        /// </summary>
        public int IdNumericValue { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The DWM typed part of the embedded id (prefix that stays the same for new profiles)
        /// </summary>
        public int EmbeddedIdNumericValue { get; set; }

        /// <summary>
        /// The full embedded id, present in old profiles
        /// </summary>
        public int EmbeddedId { get; set; }

        /// <summary>
        /// All the possible embedded ids
        /// </summary>
        public List<int> NumbersAllowedResins { get; set; }

        /// <summary>
        /// indicate if the embedded id should be used instead of the id
        /// relevant for old profiles which use full embedded id only, and new profiles that use the numeric part only
        /// </summary>
        public bool ChangeEmbeddedIdToId { get; set; }

        /// <summary>
        /// The print-mode parameters below are stored as loaded and none of them is checked here.
        /// </summary>
        public float AverageLayerInMicrons { get; set; }

        public int JettingFrequency { get; set; }

        public float ThetaDPI { get; set; }

        public int NumberOfMaterialChannels { get; set; }

        public int NumberOfSupportChannels { get; set; }

        public float RadiusVelocity { get; set; }

        public float RadiusAcceleration { get; set; }

        public float Scattering { get; set; }

        public string TooltipTranslationKey { get; set; }

        /// <summary>
        /// Left null unless set by the caller.
        /// </summary>
        public PrinterMaterialIndexes PrinterMaterialIndexes { get; set; }
    }
}
