/*
 * Lets callers replace the access token and check whether it is valid.
 */
namespace PrinterDriverORIGIN.Interfaces
{
    public interface ITokenActions
    {
        void UpdateToken(string updatedToken);
        bool IsTokenValid();
    }
}
