using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Homeless {
    class person {

        #region Class Global Variables
        #region Bools..
        public bool Special;   // Is this man special?
        public bool Gave;      // Did we already give this man any money?
        public bool No_Money;  // Did we not give this man any money?
        public bool Is_Giving; // Is the society giving this man money right now?
        #endregion

        #region Integers..
        public int Image,               // Which man are we using?
                   Give_Delay;          // How many more updates until the giving focelings appear begind the man?
        #endregion

        #region Floats..
        public float X,             // Where we at?
                     Speed,         // How fast are we movin'?
					 Money,		    // How much money could he possibly have?
                     Money_Y,       // How high did the money go so far?
                     Give_Fade,     // How visible are the giving focelings for this man?
                     Give_Fade_Max = 30;    // What is the maximum, base value that the giving focelings visisble can be?
        #endregion

        #region SpriteEffects..
        public SpriteEffects Flip;    // Do we need to flip horizontally?
        #endregion

        #region Strings..
        public string Money_Display;   // How much money was he actually given?
        #endregion

        #endregion

        #region Class Constructors
        // Main, normal constructor.
        public person(int schance, int nmin, int nmax, int smin, int smax) {
            // A chance of one in schance; schance of 1 makes every person special.
            if (MyMath.GetRandomInteger(1, schance) == 1) { // Is he special?
                Special = true;
                // Special people use five images and the smin to smax range, others thirty images
                // and nmin to nmax.
                Image = MyMath.GetRandomInteger(0, 4);
				Money = MyMath.GetRandomInteger(smin, smax);
            } else {
                Special = false;
                Image = MyMath.GetRandomInteger(0, 29);
				Money = MyMath.GetRandomInteger(nmin, nmax);
            }

			// used to do a bunch of different money stuffs..
			float decimalTest = Money / 10f - (int)(Money / 10f);

			// Apply correct display version of the money value..
			Money_Display = "$" + (Money / 100f).ToString();

			// Do extra layers..
			if (decimalTest == 0 && Money / 10f == (int)(Money / 10f) && Money / 100f == (int)(Money / 100f))
				Money_Display += ".00";
			else if (decimalTest == 0)
				Money_Display += "0";


			// figure out which direction is going to spawn from and where they at and where they going..
            if (MyMath.GetRandomInteger(0, 1) == 0) { // Go right.
                // Both starts lie off a 1280-wide screen, so people walk in from the edge.
                X = -40;  // Start at the left side offscreen..
				Speed = MyMath.GetRandomFloat(1, 3);
            } else { // Go left
                X = 1320; // Start at the right side offscreen..
				Speed = MyMath.GetRandomFloat(-3, -1);

                // Only leftward walkers are flipped; the default leaves sprites facing right.
                Flip = SpriteEffects.FlipHorizontally; // Flip backwards so she looks where she going.
            }
        }
        #endregion
    }
}
