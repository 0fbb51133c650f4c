/*
 * Entry point. It sizes a fixed-border window from the 450×450 base size times the configured
 * display scale. It then creates the Display on that window, starting at the title scene, and runs
 * the SharpDX render loop, which calls MainLoop each iteration. Any exception thrown by setup or
 * the loop ends the program with its message shown in an error box.
 */
using System;
using System.Windows.Forms;

using SharpDX;
using SharpDX.Windows;

using WitchTravel.Resource;
using WitchTravel.GUI;
using WitchTravel.Config;

namespace WitchTravel.Game {
static class Program {
	internal const string Name = "魔法少女は旅に出る";
	internal const string Copyright = "(C) Sample Studio 2014";
	internal const int WindowWidth = 450;
	internal const int WindowHeight = 450;

	[STAThread]
	static void Main()
	{
		try {
			float displayScale = ConfigData.Instance.DisplayScale;
			// The cast truncates: a scale of 1.5 gives 675, and 1.33 gives 598.
			int width = (int)(WindowWidth * displayScale);
			int height = (int)(WindowHeight * displayScale);
			Form window = new Form();
            Display display = new Display(window.Handle, new Size2(width, height));
			display.Scene = new TitleScene();
			window.ClientSize = new System.Drawing.Size(width, height);
			window.MaximizeBox = false;
			window.Text = Name;
			window.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Reflection.Assembly.GetExecutingAssembly().Location);
			window.FormBorderStyle = FormBorderStyle.FixedSingle;
            RenderLoop.Run(window, delegate { display.MainLoop(); });
		} catch (Exception ex) {
			MessageBox.Show(ex.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
}
