namespace PrinterService.Exceptions
{
    /// <summary>
    /// Marks an exception whose message is meant for the user; the logger filters leave these out.
    /// </summary>
    public interface IUserException
    {
    }
}
