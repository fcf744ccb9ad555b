// Stands in for the FingerGestures input plug-in (namespace OldFingerGestures) and its native pen input; they answer from
// UnityEngine.Input, which the host sets.
using UnityEngine;

namespace OldFingerGestures
{
    public abstract class FingerGestures : MonoBehaviour
    {
        static FingerGestures _instance;

        /// The scene's gesture component, null when there is none.
        public static FingerGestures Instance
        {
            get { return _instance; }
        }

        protected virtual void Awake()
        {
            _instance = this;
        }
    }

    public class TouchScreenGesturesWithNativeInput : FingerGestures
    {
        public bool useNativeInput;
    }

    public static class NativeInput
    {
        /// The pen touches the screen: native pen contact arrives as the primary mouse button.
        public static bool IsPenDown()
        {
            return Input.GetMouseButton(0);
        }
    }
}
