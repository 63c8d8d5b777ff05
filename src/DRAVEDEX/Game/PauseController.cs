/*
 * Holds one process-wide pause flag in a static field that any code can read or set directly.
 */
namespace DRAVEDEX.Game
{
    public class PauseController
    {
        private static bool _isPaused = false;

        public static bool IsPaused
        {
            get
            {
                return _isPaused;
            }
            set
            {
                _isPaused = value;
            }
        }
    }
}
