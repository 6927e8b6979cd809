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
    /// Screen enforcing a xbox live signed in profile. While the game runs in trial mode,
    /// it waits for a signed in profile that may purchase content before it exits.
    /// </summary>
    class ProfileSignInScreen : GameScreen
    {
        #region Events

        /// <summary>
        /// Fired when a valid profile has been signed in and this screen has exited.
        /// </summary>
        public event EventHandler<EventArgs> ProfileSignedIn;

        #endregion


        #region Initialization Methods

        /// <summary>
        /// Constructor.
        /// </summary>
        public ProfileSignInScreen()
        {
            // Marked as a popup so the screens beneath it stay drawn while it waits for a profile.
            IsPopup = true;
        }

        #endregion


        #region Update & Draw Methods

        /// <summary>
        /// Updates the profile sign in screen. If a valid profile is signed in, then this
        /// screen is exited and <see cref="ProfileSignedIn"/> is fired so that the
        /// input layers screen can finish processing the input.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Outside trial mode this Update does nothing else, so the screen never exits and
            // ProfileSignedIn is never raised.
            if (Guide.IsTrialMode)
            {
                // Check to see if the signed in profile is valid yet.
                if (ValidProfileSignedIn())
                {
                    // Fire ProfileSignedIn so that the input layer
                    // screen knows it's ok to finish processing input.
                    if (ProfileSignedIn != null)
                        ProfileSignedIn(this, EventArgs.Empty);
                    ExitScreen();
                }
                else if (IsActive && !Guide.IsVisible)
                {
                    // On the first active frame with the Guide closed, only the flag is set and
                    // the screen stays. On any later such frame, or once the marketplace flag is
                    // set, it exits without a valid profile.
                    if (!GG.haveShownGuide && !GG.haveShownMarketplace)
                    {
                        GG.haveShownGuide = true;
                    }
                    else
                    {
                        // Fire ProfileSignedIn so that the input layer
                        // screen knows it's ok to finish processing input.
                        if (ProfileSignedIn != null)
                            ProfileSignedIn(this, EventArgs.Empty);
                        ExitScreen();
                    }
                }
            }
        }

        /// <summary>
        /// Validates the currently signed in profile to make sure it meets the criteria.
        /// </summary>
        private bool ValidProfileSignedIn()
        {
            // ControllingPlayer must be set before Update runs, because casting a null nullable to
            // PlayerIndex throws.
            SignedInGamer gamer = Gamer.SignedInGamers[(PlayerIndex)ControllingPlayer];

            if (gamer == null)
                return false;

            if (!gamer.IsSignedInToLive)
                return false;

            // A Live profile is not enough here; it must also be allowed to buy content.
            if (!gamer.Privileges.AllowPurchaseContent)
                return false;

            return true;
        }

        /// <summary>
        /// Determines if the profile is signed in.
        /// </summary>
        private bool IsProfileSignedIn()
        {
            // Same as ValidProfileSignedIn, but without the purchase privilege check.
            SignedInGamer gamer = Gamer.SignedInGamers[(PlayerIndex)ControllingPlayer];

            if (gamer == null)
                return false;

            if (!gamer.IsSignedInToLive)
                return false;

            return true;
        }

        /// <summary>
        /// Displays the marketplace for the player.
        /// </summary>
        void ShowMarketplace()
        {
            Guide.ShowMarketplace((PlayerIndex)ControllingPlayer);
        }

        #endregion
    }
}
