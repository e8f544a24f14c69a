/*
 * Lists the operation-initiating plugins; RouteMapper matches route text to these members through
 * AssociatedRoute.
 */
using System.Web;
using ZaldeRio.Common;

public enum OperationInitiatorPlugin
{
    Unknown,
    [AssociatedRoute("origin")]
    Origin,
    [AssociatedRoute("valmemex")]
    VALMEMEX,
    [AssociatedRoute("support")]
    SupportGeneration,
}
