/*
 * Enums for connection issuer and domain. Each starts with Unknown, which is zero and so the
 * default value.
 */
namespace ZaldeRio.Models
{
    public enum ConnectivityIssuer
    {
        Unknown,
        P3,
        SLA
    }

    public enum Domain
    {
        Unknown,
        Industrial,
        Dental
    }
}
