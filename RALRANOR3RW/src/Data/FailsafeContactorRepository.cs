/*
 * Looks up the failsafe contactor article for a soft starter in a fixed in-memory table, in an ISO
 * variant and an IEC variant. Both public methods run the same linear FirstOrDefault search on the
 * starter's model tag and inside-delta flag. Each reads a different column of the matching row and
 * returns an empty string when no row matches. The table is static and read-only, so it is built
 * once per type and shared by every instance. The class keeps no per-instance state, so a caller
 * may create a fresh instance for each lookup.
 */
using System.Linq;
using JetBrains.Annotations;
using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Data
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class FailsafeContactorRepository
    {
        /// <summary>
        /// Returns the ISO column of the first row whose model and inside-delta flag both match the
        /// starter, or "" when none does.
        /// </summary>
        public string GetIsoContactor([NotNull] SoftStarter starter)
        {
            // Model comparison is exact string equality on ModelAsTag, so a tag that differs from
            // the table text in any character finds no row and yields "". Example: ModelAsTag
            // "3RW5514" with IsInsideDelta false hits the second row and returns "3RT2035". Some
            // cells hold the text "Report_ContactTechnical_Notice" instead of an article, and that
            // text is returned unchanged.
            return FailsafeContactors.FirstOrDefault(s => (s.StarterModel == starter.ModelAsTag) && (s.IsInsideDelta == starter.IsInsideDelta))?.ContactorIso ?? "";
        }

        /// <summary>
        /// Same lookup as GetIsoContactor but reads the IEC column. The two predicates are written
        /// out separately and must be kept identical for both variants to resolve the same row.
        /// </summary>
        public string GetIecContactor([NotNull] SoftStarter starter)
        {
            // Example: "3RW5514" with IsInsideDelta false gives "3RT2027" here, against "3RT2035"
            // from the ISO lookup; "3RW5548" gives the notice text in both columns.
            return FailsafeContactors.FirstOrDefault(s => (s.StarterModel == starter.ModelAsTag) && (s.IsInsideDelta == starter.IsInsideDelta))?.ContactorIec ?? "";
        }

        // @formatter:off
        private sealed class FailsafeContactorEntry
        {
            /// <summary>
            /// Compared with == against ModelAsTag; it has no default, so every row sets it.
            /// </summary>
            public string StarterModel;
            /// <summary>
            /// Every row sets this explicitly; the false default only matters for a row added
            /// without it.
            /// </summary>
            public bool IsInsideDelta = false;
            /// <summary>
            /// Defaults to "", so a row without an ISO article looks to callers the same as a
            /// missing row.
            /// </summary>
            public string ContactorIso = "";
            /// <summary>
            /// Same "" default as ContactorIso, for the IEC column.
            /// </summary>
            public string ContactorIec = "";
        };

        /// <summary>
        /// Holds each of the 18 models twice, first with IsInsideDelta false and then with true. In
        /// the current data both halves carry the same contactor pairs, so the flag only picks
        /// which half answers. FirstOrDefault returns the earliest match, so a duplicated model and
        /// flag pair would leave the later row unreachable.
        /// </summary>
        private static readonly FailsafeContactorEntry[] FailsafeContactors =
        {
            new FailsafeContactorEntry {StarterModel = "3RW5513", IsInsideDelta = false, ContactorIso = "3RT2027", ContactorIec = "3RT2027"},
            new FailsafeContactorEntry {StarterModel = "3RW5514", IsInsideDelta = false, ContactorIso = "3RT2035", ContactorIec = "3RT2027"},
            new FailsafeContactorEntry {StarterModel = "3RW5515", IsInsideDelta = false, ContactorIso = "3RT2036", ContactorIec = "3RT2035"},
            new FailsafeContactorEntry {StarterModel = "3RW5516", IsInsideDelta = false, ContactorIso = "3RT2037", ContactorIec = "3RT2036"},
            new FailsafeContactorEntry {StarterModel = "3RW5517", IsInsideDelta = false, ContactorIso = "3RT2038", ContactorIec = "3RT2037"},
            new FailsafeContactorEntry {StarterModel = "3RW5524", IsInsideDelta = false, ContactorIso = "3RT2046", ContactorIec = "3RT2038"},
            new FailsafeContactorEntry {StarterModel = "3RW5525", IsInsideDelta = false, ContactorIso = "3RT1055", ContactorIec = "3RT2046"},
            new FailsafeContactorEntry {StarterModel = "3RW5526", IsInsideDelta = false, ContactorIso = "3RT1056", ContactorIec = "3RT1055"},
            new FailsafeContactorEntry {StarterModel = "3RW5527", IsInsideDelta = false, ContactorIso = "3RT1064", ContactorIec = "3RT1055"},
            new FailsafeContactorEntry {StarterModel = "3RW5534", IsInsideDelta = false, ContactorIso = "3RT1065", ContactorIec = "3RT1056"},
            new FailsafeContactorEntry {StarterModel = "3RW5535", IsInsideDelta = false, ContactorIso = "3RT1066", ContactorIec = "3RT1064"},
            new FailsafeContactorEntry {StarterModel = "3RW5536", IsInsideDelta = false, ContactorIso = "3RT1075", ContactorIec = "3RT1065"},
            new FailsafeContactorEntry {StarterModel = "3RW5543", IsInsideDelta = false, ContactorIso = "3RT1076", ContactorIec = "3RT1075"},
            new FailsafeContactorEntry {StarterModel = "3RW5544", IsInsideDelta = false, ContactorIso = "3RT1076", ContactorIec = "3RT1075"},
            new FailsafeContactorEntry {StarterModel = "3RW5545", IsInsideDelta = false, ContactorIso = "3TF68", ContactorIec = "3RT1076"},
            new FailsafeContactorEntry {StarterModel = "3RW5546", IsInsideDelta = false, ContactorIso = "3TF69", ContactorIec = "3TF68"},
            new FailsafeContactorEntry {StarterModel = "3RW5547", IsInsideDelta = false, ContactorIso = "Report_ContactTechnical_Notice", ContactorIec = "3TF69"},
            new FailsafeContactorEntry {StarterModel = "3RW5548", IsInsideDelta = false, ContactorIso = "Report_ContactTechnical_Notice", ContactorIec = "Report_ContactTechnical_Notice"},
            new FailsafeContactorEntry {StarterModel = "3RW5513", IsInsideDelta = true, ContactorIso = "3RT2027", ContactorIec = "3RT2027"},
            new FailsafeContactorEntry {StarterModel = "3RW5514", IsInsideDelta = true, ContactorIso = "3RT2035", ContactorIec = "3RT2027"},
            new FailsafeContactorEntry {StarterModel = "3RW5515", IsInsideDelta = true, ContactorIso = "3RT2036", ContactorIec = "3RT2035"},
            new FailsafeContactorEntry {StarterModel = "3RW5516", IsInsideDelta = true, ContactorIso = "3RT2037", ContactorIec = "3RT2036"},
            new FailsafeContactorEntry {StarterModel = "3RW5517", IsInsideDelta = true, ContactorIso = "3RT2038", ContactorIec = "3RT2037"},
            new FailsafeContactorEntry {StarterModel = "3RW5524", IsInsideDelta = true, ContactorIso = "3RT2046", ContactorIec = "3RT2038"},
            new FailsafeContactorEntry {StarterModel = "3RW5525", IsInsideDelta = true, ContactorIso = "3RT1055", ContactorIec = "3RT2046"},
            new FailsafeContactorEntry {StarterModel = "3RW5526", IsInsideDelta = true, ContactorIso = "3RT1056", ContactorIec = "3RT1055"},
            new FailsafeContactorEntry {StarterModel = "3RW5527", IsInsideDelta = true, ContactorIso = "3RT1064", ContactorIec = "3RT1055"},
            new FailsafeContactorEntry {StarterModel = "3RW5534", IsInsideDelta = true, ContactorIso = "3RT1065", ContactorIec = "3RT1056"},
            new FailsafeContactorEntry {StarterModel = "3RW5535", IsInsideDelta = true, ContactorIso = "3RT1066", ContactorIec = "3RT1064"},
            new FailsafeContactorEntry {StarterModel = "3RW5536", IsInsideDelta = true, ContactorIso = "3RT1075", ContactorIec = "3RT1065"},
            new FailsafeContactorEntry {StarterModel = "3RW5543", IsInsideDelta = true, ContactorIso = "3RT1076", ContactorIec = "3RT1075"},
            new FailsafeContactorEntry {StarterModel = "3RW5544", IsInsideDelta = true, ContactorIso = "3RT1076", ContactorIec = "3RT1075"},
            new FailsafeContactorEntry {StarterModel = "3RW5545", IsInsideDelta = true, ContactorIso = "3TF68", ContactorIec = "3RT1076"},
            new FailsafeContactorEntry {StarterModel = "3RW5546", IsInsideDelta = true, ContactorIso = "3TF69", ContactorIec = "3TF68"},
            new FailsafeContactorEntry {StarterModel = "3RW5547", IsInsideDelta = true, ContactorIso = "Report_ContactTechnical_Notice", ContactorIec = "3TF69"},
            new FailsafeContactorEntry {StarterModel = "3RW5548", IsInsideDelta = true, ContactorIso = "Report_ContactTechnical_Notice", ContactorIec = "Report_ContactTechnical_Notice"},
        };
        // @formatter:on
    }
}
