// Stand-in for the native scene engine (STR_Scene): its scene manager object, which SceneCLR's
// handle points at and never looks into.
namespace STR_Scene
{
    public struct STR_SceneManager
    {
    }
}
