/*
 * Carries the paths of two STL files, both null until set.
 */
namespace PJService.Data.Messages
{
    public class IsGingivaOrTheethRequest
    {
        public string FirstStlPath { get; set; }
        public string SecondStlPath { get; set; }
    }

}
