// Stand-in for the namespaces dsc and com.ootii.Messages: the game only names them in using lines.
// A namespace reaches another assembly only through a type in it, so each holds one internal marker.

namespace dsc
{
	internal static class NamespaceMarker
	{
	}
}

namespace com.ootii.Messages
{
	internal static class NamespaceMarker
	{
	}
}
