/*
 * Collects build envelopes that differ from a default envelope, keyed by model material, support
 * material and slice height. Matching envelopes are stored once and referenced by index from each
 * override entry. Build returns the result, or null when nothing was added.
 */
using System;
using Telnedex.Model;

namespace Telnedex.Parameters
{
    public class BuildEnvelopeOverridesBuilder
    {
        readonly BuildEnvelope m_default;
        readonly EnvelopeOverrides m_overrides;

        public BuildEnvelopeOverridesBuilder(BuildEnvelope mDefault)
        {
            m_default = mDefault;
            m_overrides = new EnvelopeOverrides();
        }

        /// <summary>
        /// Returns true only when a new override entry is added. An envelope matching the default,
        /// or repeating an existing entry, gives false. A different envelope for a combination
        /// already mapped throws.
        /// </summary>
        public bool Add(BuildEnvelope envelope, string modelMaterial, string supportMaterial, float sliceHeight)
        {
            if (m_default.WithinTolerance(envelope))
                return false;

            BuildEnvelope match = m_overrides.Find(modelMaterial, supportMaterial, sliceHeight, null);
            if (match != null)
            {
                if (!match.WithinTolerance(envelope))
                    throw new Exception("Ambiguous envelope override: " + modelMaterial + " :" + supportMaterial + " : " + sliceHeight);
                return false;
            }

            // Example: two material combinations with matching envelopes both get index 0 and
            // share one list entry.
            int index = m_overrides.envelopes.FindIndex(env => env.WithinTolerance(envelope));
            if (index < 0)
            {
                index = m_overrides.envelopes.Count;
                m_overrides.envelopes.Add(envelope);
            }

            MaterialSliceHeightOverride shMap = new MaterialSliceHeightOverride
            {
                modelMaterial = modelMaterial,
                supportMaterial = supportMaterial,
                slice_height = sliceHeight,
                envelopeIndex = index
            };

            m_overrides.overrides.Add(shMap);
            return true;
        }

        public EnvelopeOverrides Build()
        {
            return m_overrides.IsEmpty() ? null : m_overrides;
        }

    }
}
