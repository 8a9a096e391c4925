/*
 * Event data that carries the PlayerIndex of the player whose input raised a menu or screen event,
 * read back through a read-only property.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement
{
    class PlayerIndexEventArgs : EventArgs
    {
        PlayerIndex playerIndex;
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
