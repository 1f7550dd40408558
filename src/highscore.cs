using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace Homeless {
    class highscore {

       public bool Active;              // Is the highscore being displayed?
       public bool New;                 // Does the user have a new highscore?
       public bool Entered;             // Has the user entered their name yet?

       /// <summary>
       /// The three arrays always hold ten slots, so callers index 0 to 9 and the score entries
       /// start out null.
       /// </summary>
       public string[]   Display = new string[10];
       public float[]    Scale = new float[10];
       public score[]    Score = new score[10];
       public IAsyncResult Keyboard_Result;


       #region Class Stuffs


        public highscore(bool active) {
            Active = active;
        }


       #endregion

    }
}
