// Stand-in for namespaces that the game's files only import and use nothing from
// (THIRDPARTY.md 1.5, GAPS.md 11): an older network engine (NetWorkEngine.*, Async.Contents,
// Net, Network_define, MessageType, Stage), the maker's ESGame library, and the JSON kits
// SimpleJSON and MiniJSON. Empty declarations, so the using lines resolve.

namespace NetWorkEngine.NetWork
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}

namespace NetWorkEngine.Single
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}

namespace NetWorkEngine.Contents.Common
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}

namespace NetWorkEngine.Async.Msg
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}

namespace Async.Contents
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}

namespace Net
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}

namespace Network_define
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}

namespace MessageType
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}

namespace Stage
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}

namespace ESGame
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}

namespace SimpleJSON
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}

namespace MiniJSON
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}
