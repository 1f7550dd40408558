using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;


namespace Homeless
{
    class ZoomPanner {

        #region Class Global Variables
        #region Booleans..
        public bool Is_Zoomed;  // Is the image zoomed?
        #endregion

        #region Integers..
        /// <summary>
        /// Move_Duration and Move_Amount at 0 mean the image does not move.
        /// </summary>
        public int Move_Speed,      // How fast should the image be?
                   Image,           // Which image number are we working with?
                   Move_Duration,   // How long should the image move in one direction for 0 being no movement?
                   Move_Amount;     // How much should the image move as an average X speed number? (This will be randomized) 0 for no movement.
        #endregion

        #region Floats..
        /// <summary>
        /// Zoom_Timer counts in seconds, not updates.
        /// </summary>
        public float Zoom_Timer,    // When is the next zoom event occuring in seconds?
                     Scale,         // How big is the image now?
                     Width;         // How wide is the image?
        #endregion

        #region Global Constants..
        /// <summary>
        /// These are instance fields, not constants, so each panner can change its own limits.
        /// </summary>
        public int Duration_Max = 50;            // The maximum ammount of seconds for a new duration.
        /// <summary>
        /// Stick movement is twice the D-pad speed.
        /// </summary>
        public int Speed_Dpad = 5,               // How fast movements should be with the D-pad..
                   Speed_LS = 10;                // With the left stick..
        public float Zoom_Timer_Max = 20;        // The maximum ammount of seconds for a new zoom event time.
        #endregion
        #endregion

    }
}
