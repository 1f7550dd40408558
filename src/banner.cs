namespace Homeless {
    class banner {

        public bool Trans;      // Is a transition image showing instead of a bill?
        public int Num;         // Which bill is this?
        /// <summary>
        /// Nothing here sets or advances these; the owning code must advance Trans_Num and Num as
        /// Wait runs up.
        /// </summary>
        public int Trans_Num;   // Which transition image is this?
        public int Wait;        // How long has the current image been up?

    }
}
