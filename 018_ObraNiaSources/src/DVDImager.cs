using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using Integral.ErrorHandler;

namespace ObraNia.Sources
{
	/// <summary>
	/// Static helpers that drive external command-line tools (mplex, GraphicsMagick, spumux,
	/// dvdauthor) to turn video files into a DVD image with a one-page button menu.
	/// </summary>
	public class DVDImager
	{
		/// <summary>
		/// Multiplexes a video stream and an optional audio stream into one VOB with mplex. Returns
		/// false when an existing output file cannot be deleted or mplex exits with an error.
		/// </summary>
		static public bool CreateVOB(string VideoFile, string AudioFile, string VOBFileName)
		{
			// Built but never passed to mplex, so nothing is logged to this path.
			string LogFile = "\"" + Path.GetDirectoryName(VOBFileName) + "\\mplex.log\"";
			string Parameters = "-f 8 -o \"" + VOBFileName + "\" \"" + VideoFile + "\" ";
			// A null AudioFile produces a video-only VOB; an empty string would still be appended
			// as a quoted empty argument.
			if (AudioFile != null)
			{
				Parameters = Parameters + "\"" + AudioFile + "\"";
			}

			// The old output is removed first so a stale VOB cannot be mistaken for fresh output
			// if mplex fails.
			if (System.IO.File.Exists(VOBFileName))
			{
				try
				{
					System.IO.File.Delete(VOBFileName);
				}
				catch (System.Exception)
				{
					return false;
				}
			}

			ProcessStartInfo psi = new ProcessStartInfo();
			psi.FileName = "mplex.exe";
			psi.Arguments = Parameters;
			psi.ErrorDialog = true;
			psi.CreateNoWindow = true;
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			// mplex.exe is found through the process working directory and PATH, since
			// UseShellExecute is false and no full path is given.
			Process p = Process.Start(psi);
			// Standard output is drained before WaitForExit; waiting first could block if the tool
			// fills the redirected pipe.
			string s = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return p.ExitCode == 0;
		}
		
		/// <summary>
		/// Builds the DVD file structure in ImageDirectory from the given VOBs. Returns false only
		/// for an empty array, more VOBs than the menu's five buttons, or when spumux or dvdauthor
		/// exits with an error. Changes the process-wide current directory while it runs.
		/// </summary>
		static public bool CreateDVDImage(string[] VOBFileNames, string ImageDirectory)
		{
			// The one-page menu holds five buttons (see CreateMenu); a sixth would be drawn past the
			// 480-line canvas, and spumux would find fewer buttons than dvdauthor.xml declares.
			if (VOBFileNames.Length > 0 && VOBFileNames.Length <= 5)
			{
				// First create a menu image and render a .vob file out of it.

				// Now create a .xml file for DVDauthor
				// Next run SpuMux to add the menu
				// Next run DVDAuthor

				// create the menu

				// For Backup purposes remember the current directory
				string PrevDirectory = Directory.GetCurrentDirectory();
				// The relative file names passed to spumux and GraphicsMagick resolve against this
				// directory. If any step throws, the previous directory is not restored.
				Directory.SetCurrentDirectory(ImageDirectory);

				// Order matters: the PNG overlays must exist before spumux.xml is used, and spumux
				// must write menu.mpg before dvdauthor reads dvdauthor.xml, which references
				// menu.mpg.
				CreateDVDAuthorXML(VOBFileNames, ImageDirectory);
				CreateMenuBackground(VOBFileNames, ImageDirectory);
				CreateMenu(VOBFileNames, ImageDirectory);
				CreateSpuMuxXML(VOBFileNames, ImageDirectory);

				ProcessStartInfo psi = new ProcessStartInfo();
				psi.FileName = "spumux.exe";
				// IntegralLogo.vob must already be present in ImageDirectory; this method does not
				// create it.
				psi.Arguments = "-P -i IntegralLogo.vob -o menu.mpg spumux.xml";
				psi.ErrorDialog = true;
				psi.CreateNoWindow = false;
				psi.UseShellExecute = false;
				psi.WorkingDirectory = ImageDirectory;
				psi.RedirectStandardOutput = true;

				Process p1 = Process.Start(psi);
				// The handler is attached after Start, so any output written before this line may
				// be missed; BeginOutputReadLine must follow the subscription.
				p1.OutputDataReceived += new DataReceivedEventHandler(SPUMux_OutputDataReceived);
				p1.BeginOutputReadLine();
				p1.WaitForExit();
				p1.OutputDataReceived -= new DataReceivedEventHandler(SPUMux_OutputDataReceived);
				psi = new ProcessStartInfo();
				psi.FileName = "dvdauthor.exe";
				psi.Arguments = "-o \"" + ImageDirectory + "\" -x \"" + ImageDirectory + "\\dvdauthor.xml\"";
				psi.ErrorDialog = true;
				psi.CreateNoWindow = false;
				psi.UseShellExecute = false;
				psi.WorkingDirectory = ImageDirectory;

				psi.RedirectStandardOutput = true;

				Process p2 = Process.Start(psi);
				string s = p2.StandardOutput.ReadToEnd();
				p2.WaitForExit();

				// Restores the directory saved above; reached only when no step throws.
				Directory.SetCurrentDirectory(PrevDirectory);
				return p1.ExitCode == 0 && p2.ExitCode == 0;
			}

			return false;
		}

		
		/// <summary>
		/// These empty handlers are not referenced anywhere in this class.
		/// </summary>
		static private void cd_Progress(int Step, int PercentComplete)
		{
		}

		static private void cd_HasUserCancelled(out int Cancel)
		{
			Cancel = 0;
		}

		private static void SPUMux_OutputDataReceived(object sendingProcess, System.Diagnostics.DataReceivedEventArgs outLine)
		{
		}

		/// <summary>
		/// Empty; the menu background comes from IntegralLogo.vob, not from a generated image.
		/// </summary>
		static private void CreateMenuBackground(string[] VOBFileNames, string ImageDirectory)
		{
		}

		/// <summary>
		/// Runs gm.exe synchronously in ImageDirectory with the given argument string. Stderr is
		/// redirected but never read, so heavy error output could stall the tool.
		/// </summary>
		static private void RunGraphicsMagick(string parameters, string ImageDirectory)
		{
			ProcessStartInfo psi = new ProcessStartInfo();
			psi.FileName = "gm.exe";
			psi.Arguments = parameters;
			psi.CreateNoWindow = true;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			psi.UseShellExecute = false;
			psi.WorkingDirectory = ImageDirectory;

			Process p2 = Process.Start(psi);
			string s = p2.StandardOutput.ReadToEnd();
			p2.WaitForExit();
		}
		/// <summary>
		/// Draws three 720x480 subpicture layers, highlight (blue), select (red) and image (green),
		/// with one rounded button per VOB. Each button is 300x40 and stacked 50 px apart starting
		/// at y=200: the first spans 60,200–360,240, the second 60,250–360,290. Five buttons fit:
		/// the fifth ends at y=440, a sixth would end at 490, past the 480-line canvas.
		/// </summary>
		static private void CreateMenu(string[] VOBFileNames, string ImageDirectory)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("convert ");
			sb.Append("-size ");
			sb.Append("720x480 ");
			// #010101 is the fill used as the placeholder background; the final step turns every
			// pixel of this colour transparent, so it must not be used for visible drawing.
			sb.Append("null:#010101 ");
			sb.Append("highlight.png ");
			RunGraphicsMagick(sb.ToString(), ImageDirectory);

			sb = new System.Text.StringBuilder();
			sb.Append("convert ");
			sb.Append("-size ");
			sb.Append("720x480 ");
			sb.Append("null:#010101 ");
			sb.Append("select.png ");
			RunGraphicsMagick(sb.ToString(), ImageDirectory);

			sb = new System.Text.StringBuilder();
			sb.Append("convert ");
			sb.Append("-size ");
			sb.Append("720x480 ");
			sb.Append("null:#010101 ");
			sb.Append("image.png ");
			RunGraphicsMagick(sb.ToString(), ImageDirectory);

			int CurMenuX = 60;
			int CurMenuY = 200;
			int MenuWidth = 300;
			int MenuHeight = 40;
			// "rectangle 60,200 360,240"
			int RectOffset = 4;

			int TextXOffset = 8;
			int TextYOffset = 5;

			foreach (string strCur in VOBFileNames)
			{
		
				sb = new System.Text.StringBuilder();
				sb.Append("mogrify ");
				// Antialiasing is off so that only the exact layer colours appear, keeping #010101
				// and the button colours distinct for the transparency step and for spumux.
				sb.Append("+antialias ");
				sb.Append("-fill ");
				sb.Append("blue ");
				sb.Append("-draw ");
				sb.Append("\"roundrectangle ");
				sb.Append(CurMenuX.ToString());
				sb.Append(",");
				sb.Append(CurMenuY.ToString());
				sb.Append(" ");

				sb.Append((CurMenuX+MenuWidth).ToString());
				sb.Append(",");
				sb.Append((CurMenuY+MenuHeight).ToString());
				sb.Append(" 2,3\" ");
				sb.Append("highlight.png ");
				RunGraphicsMagick(sb.ToString(), ImageDirectory);

				sb = new System.Text.StringBuilder();
				sb.Append("mogrify ");
				sb.Append("+antialias ");
				sb.Append("-fill ");
				sb.Append("#010101 ");
				sb.Append("-draw ");
				sb.Append("\"roundrectangle ");
				sb.Append((CurMenuX+RectOffset).ToString());
				sb.Append(",");
				sb.Append((CurMenuY+RectOffset).ToString());
				sb.Append(" ");
				sb.Append((CurMenuX+MenuWidth-RectOffset).ToString());
				sb.Append(",");
				sb.Append((CurMenuY+MenuHeight-RectOffset).ToString());
				sb.Append(" 2,3\" ");
				sb.Append("highlight.png ");
				RunGraphicsMagick(sb.ToString(), ImageDirectory);

				sb = new System.Text.StringBuilder();
				sb.Append("convert ");
				sb.Append("+antialias ");
				sb.Append("-font arial ");
				sb.Append("-pointsize 24 ");
				sb.Append("-fill ");
				sb.Append("blue ");
				sb.Append("-draw ");
				sb.Append("\"text ");
				sb.Append((CurMenuX+TextXOffset).ToString());
				sb.Append(",");
				// Text baseline is y - 4 - 5 + 40, which gives 231 for the first button, near the
				// bottom of the inner box.
				sb.Append((CurMenuY-RectOffset-TextYOffset+MenuHeight).ToString());
				sb.Append(" '");
				// The button label is the VOB file name without extension, placed inside single
				// quotes with any single quote escaped; a name containing a double quote would
				// break the draw argument.
				sb.Append(Path.GetFileNameWithoutExtension(strCur).Replace("'", "\\'"));
				sb.Append("'\" ");
				sb.Append("highlight.png ");
				sb.Append("highlight.png ");
				RunGraphicsMagick(sb.ToString(), ImageDirectory);

				// fill the select.png file
				sb = new System.Text.StringBuilder();
				sb.Append("mogrify ");
				sb.Append("+antialias ");
				sb.Append("-fill ");
				sb.Append("red ");
				sb.Append("-draw ");
				sb.Append("\"roundrectangle ");
				sb.Append(CurMenuX.ToString());
				sb.Append(",");
				sb.Append(CurMenuY.ToString());
				sb.Append(" ");
				sb.Append((CurMenuX+MenuWidth).ToString());
				sb.Append(",");
				sb.Append((CurMenuY+MenuHeight).ToString());
				sb.Append(" 2,3\" ");
				sb.Append("select.png ");
				RunGraphicsMagick(sb.ToString(), ImageDirectory);

				sb = new System.Text.StringBuilder();
				sb.Append("mogrify ");
				sb.Append("+antialias ");
				sb.Append("-fill ");
				sb.Append("#010101 ");
				sb.Append("-draw ");
				sb.Append("\"roundrectangle ");
				sb.Append((CurMenuX+RectOffset).ToString());
				sb.Append(",");
				sb.Append((CurMenuY+RectOffset).ToString());
				sb.Append(" ");
				sb.Append((CurMenuX+MenuWidth-RectOffset).ToString());
				sb.Append(",");
				sb.Append((CurMenuY+MenuHeight-RectOffset).ToString());
				sb.Append(" 2,3\" ");
				sb.Append("select.png ");
				RunGraphicsMagick(sb.ToString(), ImageDirectory);

				sb = new System.Text.StringBuilder();
				sb.Append("convert ");
				sb.Append("+antialias ");
				sb.Append("-font arial ");
				sb.Append("-pointsize 24 ");
				sb.Append("-fill ");
				sb.Append("red ");
				sb.Append("-draw ");
				sb.Append("\"text ");
				sb.Append((CurMenuX+TextXOffset).ToString());
				sb.Append(",");
				sb.Append((CurMenuY-RectOffset-TextYOffset+MenuHeight).ToString());
				sb.Append(" '");
				sb.Append(Path.GetFileNameWithoutExtension(strCur).Replace("'", "\\'"));
				sb.Append("'\" ");
				sb.Append("select.png ");
				sb.Append("select.png ");
				RunGraphicsMagick(sb.ToString(), ImageDirectory);



				// fill the first image.png file
				sb = new System.Text.StringBuilder();
				sb.Append("mogrify ");
				sb.Append("+antialias ");
				sb.Append("-fill ");
				sb.Append("green ");
				sb.Append("-draw ");
				sb.Append("\"roundrectangle ");
				sb.Append(CurMenuX.ToString());
				sb.Append(",");
				sb.Append(CurMenuY.ToString());
				sb.Append(" ");
				sb.Append((CurMenuX+MenuWidth).ToString());
				sb.Append(",");
				sb.Append((CurMenuY+MenuHeight).ToString());
				sb.Append(" 2,3\" ");
				sb.Append("image.png ");
				RunGraphicsMagick(sb.ToString(), ImageDirectory);

				sb = new System.Text.StringBuilder();
				sb.Append("mogrify ");
				sb.Append("+antialias ");
				sb.Append("-fill ");
				sb.Append("#010101 ");
				sb.Append("-draw ");
				sb.Append("\"roundrectangle ");
				sb.Append((CurMenuX+RectOffset).ToString());
				sb.Append(",");
				sb.Append((CurMenuY+RectOffset).ToString());
				sb.Append(" ");
				sb.Append((CurMenuX+MenuWidth-RectOffset).ToString());
				sb.Append(",");
				sb.Append((CurMenuY+MenuHeight-RectOffset).ToString());
				sb.Append(" 2,3\" ");
				sb.Append("image.png ");
				RunGraphicsMagick(sb.ToString(), ImageDirectory);

				sb = new System.Text.StringBuilder();
				sb.Append("convert ");
				sb.Append("+antialias ");
				sb.Append("-font arial ");
				sb.Append("-pointsize 24 ");
				sb.Append("-fill ");
				sb.Append("green ");
				sb.Append("-draw ");
				sb.Append("\"text ");
				sb.Append((CurMenuX+TextXOffset).ToString());
				sb.Append(",");
				sb.Append((CurMenuY-RectOffset-TextYOffset+MenuHeight).ToString());
				sb.Append(" '");
				sb.Append(Path.GetFileNameWithoutExtension(strCur).Replace("'", "\\'"));
				sb.Append("'\" ");
				sb.Append("image.png ");
				sb.Append("image.png ");
				RunGraphicsMagick(sb.ToString(), ImageDirectory);

				CurMenuY+=50;
			}
			// Runs after all buttons are drawn so every remaining #010101 pixel, including the
			// inner fills, becomes transparent.
			sb = new System.Text.StringBuilder();
			sb.Append("mogrify ");
			sb.Append("-transparent ");
			sb.Append("#010101 ");
			sb.Append("highlight.png ");
			RunGraphicsMagick(sb.ToString(), ImageDirectory);

			sb = new System.Text.StringBuilder();
			sb.Append("mogrify ");
			sb.Append("-transparent ");
			sb.Append("#010101 ");
			sb.Append("select.png ");
			RunGraphicsMagick(sb.ToString(), ImageDirectory);

			sb = new System.Text.StringBuilder();
			sb.Append("mogrify ");
			sb.Append("-transparent ");
			sb.Append("#010101 ");
			sb.Append("image.png ");
			RunGraphicsMagick(sb.ToString(), ImageDirectory);
		}

		/// <summary>
		/// Writes spumux.xml, which overlays the three PNG layers on the menu stream. Buttons are
		/// not listed; spumux infers them from the drawn outlines, ordered by rows.
		/// </summary>
		static private void CreateSpuMuxXML(string[] VOBFileNames, string ImageDirectory)
		{
			XmlDocument myDom = new XmlDocument();
			XmlElement subpictures = myDom.CreateElement("subpictures");
			myDom.AppendChild(subpictures);
			XmlElement stream = myDom.CreateElement("stream");
			// This is the only child at this point, so PrependChild has the same effect as
			// AppendChild.
			myDom.DocumentElement.PrependChild(stream);
			XmlElement spu = myDom.CreateElement("spu");
			spu.SetAttribute("force", "yes");
			spu.SetAttribute("highlight", ImageDirectory + "\\highlight.png");
			spu.SetAttribute("select", ImageDirectory + "\\select.png");
			spu.SetAttribute("image", ImageDirectory + "\\image.png");
			spu.SetAttribute("start", "00:00:00.0");
			// start and end are both zero, together with force="yes", so the subpicture is shown
			// from the start of the menu.
			spu.SetAttribute("end", "00:00:00.0");
			spu.SetAttribute("autooutline", "infer");
			spu.SetAttribute("autoorder", "rows");
			stream.AppendChild(spu);
			myDom.Save(ImageDirectory + "\\spumux.xml");
		}

		/// <summary>
		/// Creates a file based on the menu.
		/// This really does not need much to be customizable.
		/// There should be a menu and each item navigates to that item.  That's it.
		/// Only customization needed would be the destination directory and format.
		/// Items will all have the same options.
		/// </summary>
		static private void CreateDVDAuthorXML(string[] VOBFileNames, string ImageDirectory)
		{
			// The same dvdauthor.xml file is overwritten on every call.
			XmlDocument myDom = new XmlDocument();

			// dvdauthor
			XmlElement dvdauthor = myDom.CreateElement("dvdauthor");
			myDom.AppendChild(dvdauthor);
		
			// vmgm
			XmlElement vmgm = myDom.CreateElement("vmgm");
			// vmgm is left empty, so the disc starts in the titleset root menu defined below.
			myDom.DocumentElement.PrependChild(vmgm);

			// titleset
			XmlElement titleset = myDom.CreateElement("titleset");

			// menus
			XmlElement menus = myDom.CreateElement("menus");

			// pgc
			XmlElement pgc = myDom.CreateElement("pgc");
			pgc.SetAttribute("entry", "root");
			XmlElement menuvob = myDom.CreateElement("vob");
			menuvob.SetAttribute("file", ImageDirectory+"\\menu.mpg");
			// pause="inf" holds the menu on its last frame until a button is chosen.
			menuvob.SetAttribute("pause", "inf");

			// line up the menus
			XmlElement titles = myDom.CreateElement("titles");


			// dvdauthor numbers titles from 1, in the order the PGCs are appended to titles, so
			// button N jumps to the Nth VOB in the array.
			int currentTitle = 1;
			foreach (string strCurVOBFileName in VOBFileNames)
			{
				//<pgc>
				// A file to play
				XmlElement videopgc = myDom.CreateElement("pgc");

				// <vob>
				XmlElement file = myDom.CreateElement("vob");
				// The VOB path is written exactly as given; relative paths resolve against the
				// current directory set by CreateDVDImage.
				file.SetAttribute("file", strCurVOBFileName);
				videopgc.AppendChild(file);

				titles.AppendChild(videopgc);

				//<!-- Menu item -->
				XmlElement menuitem = myDom.CreateElement("button");
				XmlText referencetitle = myDom.CreateTextNode(" jump title " + currentTitle + "; ");
				menuitem.AppendChild(referencetitle);
				pgc.AppendChild(menuitem);
				currentTitle++;
			}

			// The vob element is added after the buttons, so the menu PGC's buttons come before
			// its vob.
			pgc.AppendChild(menuvob);
			menus.AppendChild(pgc);

			/* Add titles */
			titleset.AppendChild(menus);

			/* Add all the PGCs ('chapters') */
			titleset.AppendChild(titles);

			dvdauthor.AppendChild(titleset);

			myDom.Save(ImageDirectory+"\\dvdauthor.xml");
		}
	}
}
