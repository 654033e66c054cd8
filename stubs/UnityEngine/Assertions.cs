// Stand-in for UnityEngine.Assertions: only named in using lines, nothing from it is called; the one
// (internal) type makes the namespace exist in the built assembly.
namespace UnityEngine.Assertions
{
	internal static class Assert { }
}
