namespace PrinterServiceModels
{
    /// <summary>
    /// Why printer logs are requested; sent by member name, and the service treats "OnDemand"
    /// apart from the others.
    /// </summary>
    public enum RequestType
    {
        Unknown,
        Full,
        OnDemand
    }
}
