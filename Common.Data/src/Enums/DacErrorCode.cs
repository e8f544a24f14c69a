namespace Common.Data.Enums
{
    /// <summary>
    /// Result of a DAC session operation; SUCCESS and No_Error are one result.
    /// </summary>
    public enum DacErrorCode
    {
        No_Error = 0,
        SUCCESS = No_Error,
        Session_Not_Open = 1,
        Session_Parameters_Are_Off = 2,
        Input_Arguments_Are_Off = 3
    }
}
