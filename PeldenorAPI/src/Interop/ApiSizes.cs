/*
 * Groups four internal integer constants giving fixed sizes for path, comment, CmbInfo and message
 * data.
 */
namespace PeldenorAPI.Interop
{
    public class ApiSizes
    {
        internal const int PathLen                  = 4096;
        internal const int CommentLen               = 500;
        internal const int CmbInfoLen               = 100;
        internal const int MessageLen               = 512;
    }

}
