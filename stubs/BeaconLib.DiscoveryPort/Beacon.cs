// Stands in for Beacon.ConfigureDiscoveryPort, which the drivers call and the served BeaconLib (rix0rrr.BeaconLib 1.0.2) lacks.

/// <summary>
/// Declared outside any namespace so that <c>Beacon</c> in the drivers binds here before the
/// package's <c>BeaconLib.Beacon</c>, whose probes always go to UDP port 35891.
/// </summary>
public static class Beacon
{
    private const int DiscoveryPort = 35891;

    /// <summary>
    /// Throws for any port other than the one the package uses, so the caller's discovery stays off.
    /// </summary>
    public static void ConfigureDiscoveryPort(int port)
    {
        if (port != DiscoveryPort)
        {
            throw new System.NotSupportedException($"BeaconLib discovers on UDP port {DiscoveryPort} only, not {port}.");
        }
    }
}
