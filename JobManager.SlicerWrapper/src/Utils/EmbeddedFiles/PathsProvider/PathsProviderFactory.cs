/*
 * Maps the printer type ID reported by the printer details provider to the Type of the paths
 * provider class for that printer. GetPathsProviderType first checks that the ID is a defined
 * PrinterType value, then switches over explicit case lists. One group maps to J55PathsProvider,
 * another maps to DefaultRegistryPathsProvider, and any other defined value throws. Nothing is
 * cached, so each call queries the provider again.
 */
using System;

namespace JobManager.SlicerWrapper.Utils.EmbeddedFiles.PathsProvider
{
    /// <summary>
    /// Provides paths provider type for specified printer.
    /// </summary>
    public class PathsProviderFactory : IPathsProviderFactory
    {
        public PathsProviderFactory(IPrinterDetailsProvider printerTypeIdProvider)
        {
            _printerTypeIdProvider = printerTypeIdProvider ?? throw new ArgumentNullException(nameof(printerTypeIdProvider));
        }

        public Type GetPathsProviderType()
        {
            var printerTypeId = _printerTypeIdProvider.GetPrinterTypeId();
            // Rejects IDs with no matching PrinterType member, which the cast below would
            // otherwise accept without error.
            if (!Enum.IsDefined(typeof(PrinterType), printerTypeId))
            {
                throw new NotSupportedException("The retrieved PrinterTypeId value is not supported. " +
                                                $"You should add it to '{nameof(PrinterType)}' enum. " +
                                                $"(PrinterTypeId = {printerTypeId})");
            }

            var printerType = (PrinterType)printerTypeId;

            switch (printerType)
            {
                // A new printer type needs both an enum member and a case here. A member that
                // exists in PrinterType but appears in neither list reaches the default branch and
                // throws.
                case PrinterType.J55Dental:
                case PrinterType.J55Gen:

                case PrinterType.J55Prime:
                case PrinterType.J55:
                case PrinterType.J55Medical:
                case PrinterType.J55Dap:
                case PrinterType.ArbelPrime:
                case PrinterType.ArbelPro:
                case PrinterType.J35Gen:
                case PrinterType.J3Dental:
                case PrinterType.J55Dental4Kg:
                    return (typeof(J55PathsProvider));

                case PrinterType.Fenletor30V3Standard:
                case PrinterType.Fenletor30V3Pro:
                case PrinterType.Fenletor30V3Prime:
                case PrinterType.Fenletor30DentalPrime:
                case PrinterType.Fenletor30Pro:
                case PrinterType.Fenletor30Prime:
                case PrinterType.Fenletor500:
                case PrinterType.Fenletor350:
                case PrinterType.Fenletor260:
                case PrinterType.Fenletor1000:
                case PrinterType.J750:
                case PrinterType.J735:
                case PrinterType.J720Dental:
                case PrinterType.J750BioMimics:
                case PrinterType.J700Dental:
                case PrinterType.J850:
                case PrinterType.J850Pro:
                case PrinterType.J750DigitalAnatomy:
                case PrinterType.J4100:
                case PrinterType.J826:
                case PrinterType.J850DigitalAnatomy:
                case PrinterType.J835:
                case PrinterType.J850TechStyle:
                case PrinterType.J8503DFashion:
                case PrinterType.J850Core:
                    return (typeof(DefaultRegistryPathsProvider));

                // Two kinds of unsupported printer fail separately: unknown IDs fail in the check
                // above, and known members without a mapping fail here.
                default:
                    throw new NotSupportedException($"No paths provider is defined for printer '{printerType}'. " +
                                                    $"You should add it to '{nameof(PathsProviderFactory)}.{nameof(GetPathsProviderType)}' method.");
            }
        }

        /// <summary>
        /// Set once in the constructor and never null afterwards, because a null argument throws
        /// ArgumentNullException.
        /// </summary>
        private readonly IPrinterDetailsProvider _printerTypeIdProvider;
    }
}
