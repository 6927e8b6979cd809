// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage, which MonoGame does not have.
using System;

namespace Microsoft.Xna.Framework.Storage
{
    public static class StorageContainer
    {
        /// <summary>The folder the game runs from.</summary>
        public static string TitleLocation { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
    }
}
