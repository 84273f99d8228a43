// Stand-in for esLibs.esCrypto, with which the game hides its own text resources (common text,
// stories, draw tables, nickname filter, profiles). No decoder is written: decrypt throws
// NotSupportedException. Those resources are not in the repo either. Also declares the
// library family's namespaces that src only imports (esLibrary, esloader.resource).

using System;

namespace esLibs
{
    public static class esCrypto
    {
        public static string decrypt(byte[] data, string key)
        {
            throw new NotSupportedException("esLibs.esCrypto.decrypt: the game's hidden resources are not decoded here");
        }
    }
}

namespace esLibrary
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}

namespace esloader.resource
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}
