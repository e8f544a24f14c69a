using System;
using System.Collections.Generic;
using System.Linq;
using Common.Shared;
using ZaldeRio.Interfaces;
using ZaldeRio.Models;
using ZaldeRio.Models.Support;

namespace ZaldeRio.Services
{
    /// <summary>
    /// Adjusts support profiles per printer type before they are returned to callers.
    /// </summary>
    public class SupportProfileTransformationService : ISupportProfileTransformationService
    {
        /// <summary>
        /// Unknown and unrecognised issuers get the profiles back unchanged.
        /// </summary>
        public IEnumerable<SupportProfile> Transform(IEnumerable<SupportProfile> profiles, ConnectivityIssuer issuer)
        {
            switch (issuer)
            {
                case ConnectivityIssuer.P3:
                    return TransformForP3(profiles);
                case ConnectivityIssuer.SLA:
                    return TransformForSLS(profiles);
                case ConnectivityIssuer.Unknown:
                default:
                    return profiles;
            }
        }

        private IEnumerable<SupportProfile> TransformForP3(IEnumerable<SupportProfile> profiles)
        {
            /*
                SLA support profiles in origin cloud only has critical_ang property under anchor_settings
                whereas in P3 there are 2 properties crit_ang (in support: support_settings) under material settings
                and same critical_ang property under anchor_settings. The crit_ang under support_settings is
                representation of critical angle which is used in p3 for support calculations
                based on support type selected. If crit_ang is not set then that profile don't work properly on p3.
                This method copies the critical_ang under anchor settings to crit_ang under support settings
                for all the profiles from SLA to P3. Doing this will make the SLA profile work in P3.
            */
            var transformedProfiles = profiles.Select(profile =>
            {
                // profile.Support is dereferenced here without a null check, so a profile with a
                // null Support throws at this point. The null-conditional on the next line does
                // not guard this one. Only an exact 0.0 counts as unset, so any non-zero value is
                // kept as it is.
                if (Equals(0.0, profile.Support.CriticalAng))
                {
                    if (profile.Support?.AnchorSettings?.CriticalAng != null) // technically this is never null but still added null check as a precaution just in case
                    {
                        // This mutates the stored profile objects in place rather than copies.
                        profile.Support.CriticalAng = Convert.ToDouble(profile.Support.AnchorSettings.CriticalAng);
                    }
                }
                // Select is lazy, so the copy runs again each time the result is enumerated, not
                // once when this method returns.
                return profile;
            });

            return transformedProfiles;
        }

        public IEnumerable<SupportProfile> TransformForSLS(IEnumerable<SupportProfile> profiles)
        {
            return profiles;
        }
    }
}
