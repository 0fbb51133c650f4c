// Stand-in for SharpDX.Desktop's RenderLoop, which is not served as a package.
using System.Windows.Forms;

namespace SharpDX.Windows
{
    public static class RenderLoop
    {
        public delegate void RenderCallback();

        /// <summary>
        /// Shows the form, then handles its messages and calls the callback once a loop until the
        /// window closes.
        /// </summary>
        public static void Run(Control form, RenderCallback renderCallback)
        {
            bool closed = false;
            form.HandleDestroyed += (sender, e) => closed = true;
            form.Show();
            while (!closed)
            {
                Application.DoEvents();
                if (!closed) renderCallback();
            }
        }
    }
}
