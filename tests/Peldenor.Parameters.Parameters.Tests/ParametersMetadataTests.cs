/*
 * Tests parameter metadata built from a small in-memory printer catalogue: selections are expanded
 * with defaults, checked against what the catalogue allows, and written out as a parameter file.
 * Catalogue builds value tables for four categories and a tree in which each material carries its
 * own allowed slice heights and variable overrides. Branch fills the flat branches. Each test
 * builds fresh metadata from a new catalogue, so no state passes between tests.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Peldenor.Parameters.Parameters;
using Telnedex;
using Telnedex.Model;
using Xunit;
using Category = Telnedex.Model.ParameterCategory;

namespace Peldenor.Parameters.Parameters.Tests
{
    public class ParametersMetadataTests
    {
        /// <summary>
        /// ABS (default) offers slice heights 0.254 (default) and 0.330; ASA offers 0.254 only and
        /// raises the tip width variable. The self-support angle lies between 30 and 60, 45 by
        /// default.
        /// </summary>
        static PrinterGender Catalogue()
        {
            var materials = new CategoryValueNameTable(Category.Material);
            var abs = materials.AddOrGet("ABS");
            var asa = materials.AddOrGet("ASA");
            var heights = new CategoryValueNameTable(Category.SliceHeight);
            var fine = heights.AddOrGet("0.254");
            var coarse = heights.AddOrGet("0.330");
            var interiors = new CategoryValueNameTable(Category.PartInteriorStyle);
            var solid = interiors.AddOrGet("solid");
            var sparse = interiors.AddOrGet("sparse");
            var angles = new CategoryValueNameTable(Category.SelfSupportAngle);
            // The angle values are flagged as default, lower bound and upper bound. A value
            // between 30 and 60 that is not listed is still accepted, as the 50 in the first test
            // shows.
            var angleDefault = angles.AddOrGet("45", ParameterValueRestrictions.DEFAULT);
            var angleMin = angles.AddOrGet("30", ParameterValueRestrictions.MIN);
            var angleMax = angles.AddOrGet("60", ParameterValueRestrictions.MAX);

            var vars = new InsightVariablesDefs();
            vars.variable.Add(new InsightVariableDef { id = "tipWidth", type = InsightVariable.Length, name = "Tip width", defaultValue = "0.5" });
            // The catalogue-wide value for variable entry id 0 is 0.5. An empty selection expands
            // to this value, because the ABS branch adds no overrides.
            vars.defaults.Add(new InsightVarValue { id = 0, value = "0.5", min = "0.1", max = "1" });

            var material = new ParameterTreeBranch(Category.Material);
            // Slice heights hang under each material value rather than at the top level, so the
            // heights allowed depend on the material chosen.
            material.Add(abs, true, new InsightVarValue[0]).children.Add(Branch(Category.SliceHeight, fine, coarse));
            // ASA's entry with id 0 carries 0.6, which expansion writes out as tipWidth in place
            // of the catalogue value.
            material.Add(asa, false, new[] { new InsightVarValue { id = 0, value = "0.6", min = "0.1", max = "1" } })
                .children.Add(Branch(Category.SliceHeight, fine));

            var parameters = new Telnedex.Model.Parameters(new[] { materials, heights, interiors, angles },
                new[] { material, Branch(Category.PartInteriorStyle, solid, sparse), Branch(Category.SelfSupportAngle, angleDefault, angleMin, angleMax) });
            return new PrinterGender(PrinterType.dorado3, new BuildEnvelope(), parameters, CmbTowerType.None, new Telnedex.Structs.CmbVersion(1, 0),
                null, false, null, new List<MaterialDefinition>(), vars, false, false, "1.0");
        }

        /// <summary>
        /// The first value is the branch's default.
        /// </summary>
        static ParameterTreeBranch Branch(Category category, params ValueName[] values)
        {
            var branch = new ParameterTreeBranch(category);
            // Only index 0 is flagged as default, so passing the values in another order changes
            // the branch's default.
            for (int i = 0; i < values.Length; i++)
                branch.Add(values[i], i == 0, new InsightVarValue[0]);
            return branch;
        }

        [Fact]
        public void ASelectionIsExpandedValidatedAndSavedAsThePrmTheEngineReads()
        {
            var metadata = new ParametersMetadata(Catalogue());
            var selection = new PropertiesSelection()
                .Select(Category.MODEL_MATERIAL, "asa")
                .Select(Category.SELF_SUPPORT_ANGLE, "50");

            // Expansion fills each category left unselected: ASA offers only 0.254, and the
            // interior takes solid, its branch's first value. The input "asa" comes out as "ASA",
            // so the material is matched without regard to case and written in the catalogue's
            // spelling.
            var expanded = metadata.ExpandAll(selection);
            var prm = Path.GetTempFileName();
            try
            {
                new PropertiesTree(MetadataDefinitions.Instance, expanded).Save(prm);
                var json = JObject.Parse(File.ReadAllText(prm));

                Assert.Equal("ASA", (string)json["modelMaterial"]);
                Assert.Equal("0.254", (string)json["sliceHeight"]);
                Assert.Equal("solid", (string)json["partInteriorStyle"]);
                Assert.Equal("50", (string)json["main:support:selfSupport"]);
                Assert.Equal("0.6", (string)json["tipWidth"]);
            }
            finally
            {
                File.Delete(prm);
            }

            Assert.Equal("0.5", metadata.ExpandAll(new PropertiesSelection())["tipWidth"]);
            // "0.33" matches the listed "0.330" and comes back as the number 0.33, so slice
            // heights are compared as numbers, not as text.
            Assert.Equal(0.33, metadata.ExpandAndValidate(new PropertiesSelection().Select(Category.SLICE_HEIGHT, "0.33")).SliceHeight());
        }

        [Fact]
        public void ValuesTheCatalogueDoesNotOfferAreRefused()
        {
            // In the cases below, ExpandAndValidate and ExpandAll both refuse with the same
            // exception type. The cases are a height not under the chosen material, an angle above
            // the maximum, and an interior name missing from the table.
            var metadata = new ParametersMetadata(Catalogue());

            // ASA has no 0.330 slice height; 70 lies above the angle's maximum.
            Assert.Throws<NotSupportedParameterCombination>(() =>
                metadata.ExpandAndValidate(new PropertiesSelection().Select(Category.MODEL_MATERIAL, "ASA").Select(Category.SLICE_HEIGHT, "0.330")));
            Assert.Throws<NotSupportedParameterCombination>(() =>
                metadata.ExpandAll(new PropertiesSelection().Select(Category.SELF_SUPPORT_ANGLE, "70")));
            Assert.Throws<NotSupportedParameterCombination>(() =>
                metadata.ExpandAll(new PropertiesSelection().Select(Category.INTERIOR_STYLE, "hollow")));
        }

        [Fact]
        public void TextWhereANumberBelongsIsRefusedLikeAValueTheCatalogueDoesNotOffer()
        {
            var metadata = new ParametersMetadata(Catalogue());

            // Non-numeric text in a numeric category gets the same refusal as an out-of-range
            // value, not a parsing error.
            Assert.Throws<NotSupportedParameterCombination>(() =>
                metadata.ExpandAll(new PropertiesSelection().Select(Category.SELF_SUPPORT_ANGLE, "steep")));
            Assert.Throws<NotSupportedParameterCombination>(() =>
                metadata.ExpandAll(new PropertiesSelection().Select(Category.SLICE_HEIGHT, "fine")));
        }
    }
}
