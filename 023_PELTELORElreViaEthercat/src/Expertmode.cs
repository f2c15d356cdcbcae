namespace PELTELOR.ElreVia.Ethercat {
    public class Expertmode {
        /// <summary>
        /// Static field, so every instance reads and writes the same single flag.
        /// </summary>
        static private bool bstate;

        /// <summary>
        /// Expert mode state, shared by all instances
        /// </summary>
        public bool bExpertstate {
            get {
                return bstate;
            }
            set {
                bstate = value;
            }
        }
    }
}
