/*
 * Holds Win32 mouse-activation message and reply values as constants; the private constructor
 * keeps the class from being instantiated.
 */
namespace VELLENEX
{
    sealed class NativeConstants
    {
        internal const uint WM_MOUSEACTIVATE = 0x21;
        internal const uint MA_ACTIVATE = 1;
        internal const uint MA_ACTIVATEANDEAT = 2;
        internal const uint MA_NOACTIVATE = 3;
        internal const uint MA_NOACTIVATEANDEAT = 4;

        // アクセス防止
        private NativeConstants() { }
    }
}
