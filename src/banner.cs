namespace Homeless {
    class banner {

        public bool Trans;      // Is the text transitioning?
        public int Num;         // What number sentences is this?
        /// <summary>
        /// Nothing here sets or advances these; the owning code must keep Timer against Wait.
        /// </summary>
        public int Timer;       // How long has this particular sentence been up?
        public int Wait;        // How long until the end?

    }
}
