/*
 * Holds a name and two integer values in public fields, with no methods.
 */
using System;

namespace Homeless
{
    public class score
    {
        public String Name;
        public int Score1;
        public int Score2;
    }
}
