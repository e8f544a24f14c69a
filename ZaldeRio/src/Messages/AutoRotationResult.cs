/*
 * Defines only rotation return codes: 0 for success, 1 for error.
 */
namespace ZaldeRio.Messages
{
    public class AutoRotationResult
    {
        public enum RotationRc
        {
            OkRotation = 0,
            ErrorRotation = 1
        }
    }
}
