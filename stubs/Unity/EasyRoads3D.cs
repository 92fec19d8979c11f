// Stand-in for the EasyRoads3D road tool: the scripts only import its namespace and call nothing of it.
namespace EasyRoads3D
{
    internal static class NothingCalled { }
}
