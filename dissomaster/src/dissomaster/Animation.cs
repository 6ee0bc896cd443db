/*
 * Wraps the Win32 AnimateWindow call to slide or fade a control's window. SlideDown and SlideUp go
 * through animate, which drops the animation when the native library or entry point is missing.
 * They then set Visible themselves, so the control ends up shown or hidden either way. FadeIn and
 * FadeOut call the native function directly, so a load failure there reaches the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace dissomaster
{
    public class Animation
    {
        [DllImport("user32.dll")]
        static extern bool AnimateWindow(IntPtr hWnd, int time, AnimateWindowFlags flags);

        /// <summary>
        /// Values combine with bitwise OR: the slide calls pair a vertical direction with AW_SLIDE,
        /// and hiding adds AW_HIDE.
        /// </summary>
        [Flags]
        enum AnimateWindowFlags
        {
            AW_HOR_POSITIVE = 0x0001,
            AW_HOR_NEGATIVE = 0x0002,
            AW_VER_POSITIVE = 0x0004,
            AW_VER_NEGATIVE = 0x0008,
            AW_CENTER = 0x0010,
            AW_HIDE = 0x10000,
            AW_ACTIVATE = 0x20000,
            AW_SLIDE = 0x40000,
            AW_BLEND = 0x80000
        }

        /// <summary>
        /// Where user32 is missing (Mono on Linux) the panel is shown or hidden at once, without
        /// the slide.
        /// </summary>
        static void animate(Control f, int t, AnimateWindowFlags flags)
        {
            // Only these two load failures are swallowed, so SlideDown and SlideUp still go on to
            // set Visible; any other exception propagates.
            try
            {
                AnimateWindow(f.Handle, t, flags);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }

        public static void FadeIn(Control f, int t)
        {
            AnimateWindow(f.Handle, t, AnimateWindowFlags.AW_BLEND);
        }
        public static void FadeOut(Control f, int t)
        {
            AnimateWindow(f.Handle, t, (AnimateWindowFlags.AW_HIDE | AnimateWindowFlags.AW_BLEND));
        }
        public static void SlideDown(Control f, int t)
        {
            animate(f, t, AnimateWindowFlags.AW_VER_POSITIVE | AnimateWindowFlags.AW_SLIDE);
            f.Visible = true;
        }
        public static void SlideUp(Control f, int t)
        {
            animate(f, t, AnimateWindowFlags.AW_VER_NEGATIVE | AnimateWindowFlags.AW_HIDE | AnimateWindowFlags.AW_SLIDE);
            f.Visible = false;
        }
    }
}
