// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Net: the game names the namespace and uses nothing in it.
namespace Microsoft.Xna.Framework.Net
{
}
