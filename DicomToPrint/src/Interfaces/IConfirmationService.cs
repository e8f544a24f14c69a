namespace DicomToPrint.Interfaces
{
    /// <summary>
    /// Modal confirmation dialogs used by the UI.
    /// </summary>
    public interface IConfirmationService
    {
        /// <summary>
        /// Returns true when the user confirms.
        /// </summary>
        bool ConfirmDeleteProfile();

        bool ConfirmCancelProcess();
    }
}
