// Stands in for the UnityEngine.Assertions namespace: a script imports it without calling
// anything in it, so Assert has no members here.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
