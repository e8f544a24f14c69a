/*
 * Reporting API endpoint and request timeout, which defaults to 300000 ms (five minutes); both
 * properties can be overridden.
 */
namespace GathererRefactor.Configuration
{
    public class ReportingApiConfig
    {
        public virtual string Url { get; set; } = "https://usage-api.reporting.example";
        public virtual double TimeoutInMilliseconds { get; set; } = 300000;
    }
}
