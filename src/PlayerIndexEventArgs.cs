using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameStateManagement
{

    /// <summary>
    /// Custom EventArgs which includes the player which triggered the event.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="playerIndex">The player who triggered the event.</param>
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            // The player index is fixed at construction and exposed read-only.
            this.playerIndex = playerIndex;
        }


        /// <summary>
        /// Gets the player who triggered this event.
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
        PlayerIndex playerIndex;
    }
}
