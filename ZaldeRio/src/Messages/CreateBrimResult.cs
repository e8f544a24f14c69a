/*
 * Brim outcome; status and per-item geometry paths come from CreateFoundationResult.
 */
namespace ZaldeRio.Messages
{
    public class CreateBrimResult : CreateFoundationResult
    {
    }
}
