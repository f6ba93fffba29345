/*
 * Serves theme-coloured stylesheets and scripts. Each action reads one static file from the site's
 * Content folder, swaps ten fixed placeholder hex colours for the current theme's colours, and
 * returns the text as CSS or JavaScript. The theme comes from TemaCache.GetTemaAspectoVisual as
 * one comma-separated string. Its first ten entries map by position onto the ten placeholders.
 * When it splits into fewer than ten entries, the action uses a built-in ten-colour palette
 * instead. This controller caches nothing, so each request reads the file from disk and runs all
 * ten replacements again.
 */
using GestionCFE.Utils;
using System;
using System.Web;
using System.Web.Mvc;

namespace GestionCFE.Controllers
{
	/// <summary>
	/// Both filters sit on the class, so MVC applies them to all twelve actions below. Every action
	/// repeats the same read, replace and return steps. A change to the default palette, the
	/// placeholder list or their order must be made in each of them, or the files will be coloured
	/// differently.
	/// </summary>
	[SessionExpireFilter]
	[ExceptionHandling]
	public class ContentController : Controller
	{

		/// <summary>
		/// Parameterless, so MVC's default controller factory can create the controller for each
		/// request.
		/// </summary>
		public ContentController()
		{
		}
		/// <summary>
		/// Returns homePanel.js with the theme colours in place. A string return value becomes the
		/// response body, and the content type comes from the Response setting made on the first
		/// line.
		/// </summary>
		public string homePanel()
		{
			// Set on Response because a plain string result carries no content type of its own.
			// Without it, the script would go out under the default type.
			Response.ContentType = "application/javascript";
			// Entries are used as they stand: they are neither trimmed nor checked. For example, a
			// theme written as "#111111, #222222" puts " #222222", leading space included, into
			// the output. Only indexes 0 to 9 are read, and any entries past the tenth are
			// ignored.
			var temaAspectoVisual = TemaCache.GetTemaAspectoVisual().Split(',');

			// The whole theme is dropped, not padded. A theme of nine entries loses all nine, and
			// every placeholder gets the default palette. With ten or more entries, every index
			// read below is in range.
			if (temaAspectoVisual.Length < 10)
			{
				// The default palette is written with its leading '#', as the placeholders are.
				// Position 8 repeats position 0, and position 5 is the same colour as its own
				// placeholder.
				temaAspectoVisual = new string[10];
				temaAspectoVisual[0] = "#f5359a";
				temaAspectoVisual[1] = "#b3045d";
				temaAspectoVisual[2] = "#7eb3fc";
				temaAspectoVisual[3] = "#136ae5";
				temaAspectoVisual[4] = "#4c9e5a";
				temaAspectoVisual[5] = "#038C31";
				temaAspectoVisual[6] = "#0b6eb7";
				temaAspectoVisual[7] = "#18558c";
				temaAspectoVisual[8] = "#f5359a";
				temaAspectoVisual[9] = "#74117f";
			}

			// Server.MapPath turns the app-relative path into a disk path. File.ReadAllText reads
			// the whole file on every request and throws if the file is missing or unreadable.
			string content = System.IO.File.ReadAllText(Server.MapPath("~/Content/homePanel/homePanel.js"));
			// Replace is ordinal and case-sensitive. A placeholder only matches with this exact
			// casing, and each step works on the output of the step before. If a theme colour
			// equals a later placeholder, that later step replaces it again. For example, if
			// position 0 were "#0f86aa", the next line would turn it into position 1's colour. The
			// default position 0 matches the "#f5359a" placeholder, which position 8 replaces with
			// the same colour.
			content = content.Replace("#1BCE95", temaAspectoVisual[0]);
			content = content.Replace("#0f86aa", temaAspectoVisual[1]);
			content = content.Replace("#BD00CC", temaAspectoVisual[2]);
			content = content.Replace("#004B22", temaAspectoVisual[3]);
			content = content.Replace("#865C00", temaAspectoVisual[4]);
			content = content.Replace("#038C31", temaAspectoVisual[5]);
			content = content.Replace("#0000CC", temaAspectoVisual[6]);
			// The upper-case placeholder is replaced first. So a position 7 theme colour written
			// as "#f5359a" in lower case is caught by the next line and becomes position 8's
			// colour.
			content = content.Replace("#F5359A", temaAspectoVisual[7]);
			content = content.Replace("#f5359a", temaAspectoVisual[8]);
			content = content.Replace("#74117f", temaAspectoVisual[9]);


			// The result may still hold placeholders in other spellings, such as lower-case
			// "#1bce95", because only the exact strings above are matched.
			return content;
		}

		/// <summary>
		/// Same steps as homePanel, but for Content/AltaCfe/altacfe.js, also served as JavaScript.
		/// </summary>
		public string altacfe()
		{
			Response.ContentType = "application/javascript";
			// Each call fetches and splits the theme again. No palette is shared between actions
			// or requests inside this controller.
			var temaAspectoVisual = TemaCache.GetTemaAspectoVisual().Split(',');

			if (temaAspectoVisual.Length < 10)
			{
				// A fresh array is built rather than the split one being patched. The split result
				// may be shorter than ten, and indexes 0 to 9 are all written next.
				temaAspectoVisual = new string[10];
				temaAspectoVisual[0] = "#f5359a";
				temaAspectoVisual[1] = "#b3045d";
				temaAspectoVisual[2] = "#7eb3fc";
				temaAspectoVisual[3] = "#136ae5";
				temaAspectoVisual[4] = "#4c9e5a";
				temaAspectoVisual[5] = "#038C31";
				temaAspectoVisual[6] = "#0b6eb7";
				temaAspectoVisual[7] = "#18558c";
				temaAspectoVisual[8] = "#f5359a";
				temaAspectoVisual[9] = "#74117f";
			}

			// Only this action and homePanel read outside Content/css. All the others take their
			// file from that folder.
			string content = System.IO.File.ReadAllText(Server.MapPath("~/Content/AltaCfe/altacfe.js"));
			content = content.Replace("#1BCE95", temaAspectoVisual[0]);
			content = content.Replace("#0f86aa", temaAspectoVisual[1]);
			content = content.Replace("#BD00CC", temaAspectoVisual[2]);
			content = content.Replace("#004B22", temaAspectoVisual[3]);
			content = content.Replace("#865C00", temaAspectoVisual[4]);
			content = content.Replace("#038C31", temaAspectoVisual[5]);
			content = content.Replace("#0000CC", temaAspectoVisual[6]);
			content = content.Replace("#F5359A", temaAspectoVisual[7]);
			content = content.Replace("#f5359a", temaAspectoVisual[8]);
			content = content.Replace("#74117f", temaAspectoVisual[9]);


			return content;
		}

		/// <summary>
		/// From here on, each action sets text/css and differs only in which file under Content/css
		/// it reads.
		/// </summary>
		public string EstilosTemas()
		{
			// Browsers in standards mode ignore a linked stylesheet served with another type, so
			// this line is needed for the page to pick up the themed CSS at all.
			Response.ContentType = "text/css";
			var temaAspectoVisual = TemaCache.GetTemaAspectoVisual().Split(',');

			if (temaAspectoVisual.Length < 10)
			{
				temaAspectoVisual = new string[10];
				temaAspectoVisual[0] = "#f5359a";
				temaAspectoVisual[1] = "#b3045d";
				temaAspectoVisual[2] = "#7eb3fc";
				temaAspectoVisual[3] = "#136ae5";
				temaAspectoVisual[4] = "#4c9e5a";
				temaAspectoVisual[5] = "#038C31";
				temaAspectoVisual[6] = "#0b6eb7";
				temaAspectoVisual[7] = "#18558c";
				temaAspectoVisual[8] = "#f5359a";
				temaAspectoVisual[9] = "#74117f";
			}

			// Placeholders are matched anywhere in the text, not only in colour properties. One
			// that appears inside a CSS comment or a URL is replaced as well.
			string content = System.IO.File.ReadAllText(Server.MapPath("~/Content/css/estilosTemas.css"));
			content = content.Replace("#1BCE95", temaAspectoVisual[0]);
			content = content.Replace("#0f86aa", temaAspectoVisual[1]);
			content = content.Replace("#BD00CC", temaAspectoVisual[2]);
			content = content.Replace("#004B22", temaAspectoVisual[3]);
			content = content.Replace("#865C00", temaAspectoVisual[4]);
			content = content.Replace("#038C31", temaAspectoVisual[5]);
			content = content.Replace("#0000CC", temaAspectoVisual[6]);
			content = content.Replace("#F5359A", temaAspectoVisual[7]);
			content = content.Replace("#f5359a", temaAspectoVisual[8]);
			content = content.Replace("#74117f", temaAspectoVisual[9]);

			return content;
		}

		/// <summary>
		/// Themes style.css.
		/// </summary>
		public string style()
		{
			Response.ContentType = "text/css";
			var temaAspectoVisual = TemaCache.GetTemaAspectoVisual().Split(',');

			if (temaAspectoVisual.Length < 10)
			{
				temaAspectoVisual = new string[10];
				temaAspectoVisual[0] = "#f5359a";
				temaAspectoVisual[1] = "#b3045d";
				temaAspectoVisual[2] = "#7eb3fc";
				temaAspectoVisual[3] = "#136ae5";
				temaAspectoVisual[4] = "#4c9e5a";
				temaAspectoVisual[5] = "#038C31";
				temaAspectoVisual[6] = "#0b6eb7";
				temaAspectoVisual[7] = "#18558c";
				temaAspectoVisual[8] = "#f5359a";
				temaAspectoVisual[9] = "#74117f";
			}

			// A three-digit, rgb() or named form of a placeholder colour is not matched and keeps
			// its original value. Only the seven-character strings below are replaced.
			string content = System.IO.File.ReadAllText(Server.MapPath("~/Content/css/style.css"));
			content = content.Replace("#1BCE95", temaAspectoVisual[0]);
			content = content.Replace("#0f86aa", temaAspectoVisual[1]);
			content = content.Replace("#BD00CC", temaAspectoVisual[2]);
			content = content.Replace("#004B22", temaAspectoVisual[3]);
			content = content.Replace("#865C00", temaAspectoVisual[4]);
			content = content.Replace("#038C31", temaAspectoVisual[5]);
			content = content.Replace("#0000CC", temaAspectoVisual[6]);
			content = content.Replace("#F5359A", temaAspectoVisual[7]);
			content = content.Replace("#f5359a", temaAspectoVisual[8]);
			content = content.Replace("#74117f", temaAspectoVisual[9]);

			return content;
		}
		/// <summary>
		/// Themes extraJqgridStyle.css in the same way.
		/// </summary>
		public string extraJqgridStyle()
		{
			Response.ContentType = "text/css";
			var temaAspectoVisual = TemaCache.GetTemaAspectoVisual().Split(',');

			if (temaAspectoVisual.Length < 10)
			{
				temaAspectoVisual = new string[10];
				temaAspectoVisual[0] = "#f5359a";
				temaAspectoVisual[1] = "#b3045d";
				temaAspectoVisual[2] = "#7eb3fc";
				temaAspectoVisual[3] = "#136ae5";
				temaAspectoVisual[4] = "#4c9e5a";
				temaAspectoVisual[5] = "#038C31";
				temaAspectoVisual[6] = "#0b6eb7";
				temaAspectoVisual[7] = "#18558c";
				temaAspectoVisual[8] = "#f5359a";
				temaAspectoVisual[9] = "#74117f";
			}

			// If the file holds none of the placeholders, the ten replacements leave it unchanged
			// and it is returned as read.
			string content = System.IO.File.ReadAllText(Server.MapPath("~/Content/css/extraJqgridStyle.css"));
			content = content.Replace("#1BCE95", temaAspectoVisual[0]);
			content = content.Replace("#0f86aa", temaAspectoVisual[1]);
			content = content.Replace("#BD00CC", temaAspectoVisual[2]);
			content = content.Replace("#004B22", temaAspectoVisual[3]);
			content = content.Replace("#865C00", temaAspectoVisual[4]);
			content = content.Replace("#038C31", temaAspectoVisual[5]);
			content = content.Replace("#0000CC", temaAspectoVisual[6]);
			content = content.Replace("#F5359A", temaAspectoVisual[7]);
			content = content.Replace("#f5359a", temaAspectoVisual[8]);
			content = content.Replace("#74117f", temaAspectoVisual[9]);

			return content;
		}

		/// <summary>
		/// Themes the minified jquery-ui-theme.min.css.
		/// </summary>
		public string jqueryuithememin()
		{
			Response.ContentType = "text/css";
			var temaAspectoVisual = TemaCache.GetTemaAspectoVisual().Split(',');

			if (temaAspectoVisual.Length < 10)
			{
				temaAspectoVisual = new string[10];
				temaAspectoVisual[0] = "#f5359a";
				temaAspectoVisual[1] = "#b3045d";
				temaAspectoVisual[2] = "#7eb3fc";
				temaAspectoVisual[3] = "#136ae5";
				temaAspectoVisual[4] = "#4c9e5a";
				temaAspectoVisual[5] = "#038C31";
				temaAspectoVisual[6] = "#0b6eb7";
				temaAspectoVisual[7] = "#18558c";
				temaAspectoVisual[8] = "#f5359a";
				temaAspectoVisual[9] = "#74117f";
			}

			// Minified text needs no special handling because matching is plain substring search.
			// A theme entry of a different length, such as a named colour, is inserted verbatim
			// and just changes the output length.
			string content = System.IO.File.ReadAllText(Server.MapPath("~/Content/css/jquery-ui-theme.min.css"));
			content = content.Replace("#1BCE95", temaAspectoVisual[0]);
			content = content.Replace("#0f86aa", temaAspectoVisual[1]);
			content = content.Replace("#BD00CC", temaAspectoVisual[2]);
			content = content.Replace("#004B22", temaAspectoVisual[3]);
			content = content.Replace("#865C00", temaAspectoVisual[4]);
			content = content.Replace("#038C31", temaAspectoVisual[5]);
			content = content.Replace("#0000CC", temaAspectoVisual[6]);
			content = content.Replace("#F5359A", temaAspectoVisual[7]);
			content = content.Replace("#f5359a", temaAspectoVisual[8]);
			content = content.Replace("#74117f", temaAspectoVisual[9]);

			return content;
		}

		/// <summary>
		/// Themes jquery-ui-1.9.2.custom.css.
		/// </summary>
		public string jqueryui192custom()
		{
			Response.ContentType = "text/css";
			var temaAspectoVisual = TemaCache.GetTemaAspectoVisual().Split(',');

			if (temaAspectoVisual.Length < 10)
			{
				temaAspectoVisual = new string[10];
				temaAspectoVisual[0] = "#f5359a";
				temaAspectoVisual[1] = "#b3045d";
				temaAspectoVisual[2] = "#7eb3fc";
				temaAspectoVisual[3] = "#136ae5";
				temaAspectoVisual[4] = "#4c9e5a";
				temaAspectoVisual[5] = "#038C31";
				temaAspectoVisual[6] = "#0b6eb7";
				temaAspectoVisual[7] = "#18558c";
				temaAspectoVisual[8] = "#f5359a";
				temaAspectoVisual[9] = "#74117f";
			}

			// This file and the minified theme above are themed independently. If a page links
			// both, the later one wins wherever their rules overlap.
			string content = System.IO.File.ReadAllText(Server.MapPath("~/Content/css/jquery-ui-1.9.2.custom.css"));
			content = content.Replace("#1BCE95", temaAspectoVisual[0]);
			content = content.Replace("#0f86aa", temaAspectoVisual[1]);
			content = content.Replace("#BD00CC", temaAspectoVisual[2]);
			content = content.Replace("#004B22", temaAspectoVisual[3]);
			content = content.Replace("#865C00", temaAspectoVisual[4]);
			content = content.Replace("#038C31", temaAspectoVisual[5]);
			content = content.Replace("#0000CC", temaAspectoVisual[6]);
			content = content.Replace("#F5359A", temaAspectoVisual[7]);
			content = content.Replace("#f5359a", temaAspectoVisual[8]);
			content = content.Replace("#74117f", temaAspectoVisual[9]);

			return content;
		}

		/// <summary>
		/// Reads bootstrap.css, whatever the action's name suggests. Changing the path here changes
		/// only this action's output.
		/// </summary>
		public string bootstrapwfontawesome()
		{
			Response.ContentType = "text/css";
			var temaAspectoVisual = TemaCache.GetTemaAspectoVisual().Split(',');

			if (temaAspectoVisual.Length < 10)
			{
				temaAspectoVisual = new string[10];
				temaAspectoVisual[0] = "#f5359a";
				temaAspectoVisual[1] = "#b3045d";
				temaAspectoVisual[2] = "#7eb3fc";
				temaAspectoVisual[3] = "#136ae5";
				temaAspectoVisual[4] = "#4c9e5a";
				temaAspectoVisual[5] = "#038C31";
				temaAspectoVisual[6] = "#0b6eb7";
				temaAspectoVisual[7] = "#18558c";
				temaAspectoVisual[8] = "#f5359a";
				temaAspectoVisual[9] = "#74117f";
			}

			// The full stylesheet is loaded into memory and scanned ten times, once per Replace
			// call. Each call builds a new string, so cost grows with file size on every request.
			string content = System.IO.File.ReadAllText(Server.MapPath("~/Content/css/bootstrap.css"));
			content = content.Replace("#1BCE95", temaAspectoVisual[0]);
			content = content.Replace("#0f86aa", temaAspectoVisual[1]);
			content = content.Replace("#BD00CC", temaAspectoVisual[2]);
			content = content.Replace("#004B22", temaAspectoVisual[3]);
			content = content.Replace("#865C00", temaAspectoVisual[4]);
			content = content.Replace("#038C31", temaAspectoVisual[5]);
			content = content.Replace("#0000CC", temaAspectoVisual[6]);
			content = content.Replace("#F5359A", temaAspectoVisual[7]);
			content = content.Replace("#f5359a", temaAspectoVisual[8]);
			content = content.Replace("#74117f", temaAspectoVisual[9]);

			return content;
		}

		/// <summary>
		/// Themes notifier.css.
		/// </summary>
		public string notifier()
		{
			Response.ContentType = "text/css";
			var temaAspectoVisual = TemaCache.GetTemaAspectoVisual().Split(',');

			if (temaAspectoVisual.Length < 10)
			{
				temaAspectoVisual = new string[10];
				temaAspectoVisual[0] = "#f5359a";
				temaAspectoVisual[1] = "#b3045d";
				temaAspectoVisual[2] = "#7eb3fc";
				temaAspectoVisual[3] = "#136ae5";
				temaAspectoVisual[4] = "#4c9e5a";
				temaAspectoVisual[5] = "#038C31";
				temaAspectoVisual[6] = "#0b6eb7";
				temaAspectoVisual[7] = "#18558c";
				temaAspectoVisual[8] = "#f5359a";
				temaAspectoVisual[9] = "#74117f";
			}

			// As in every action here, a missing file throws from ReadAllText before any
			// replacement runs.
			string content = System.IO.File.ReadAllText(Server.MapPath("~/Content/css/notifier.css"));
			content = content.Replace("#1BCE95", temaAspectoVisual[0]);
			content = content.Replace("#0f86aa", temaAspectoVisual[1]);
			content = content.Replace("#BD00CC", temaAspectoVisual[2]);
			content = content.Replace("#004B22", temaAspectoVisual[3]);
			content = content.Replace("#865C00", temaAspectoVisual[4]);
			content = content.Replace("#038C31", temaAspectoVisual[5]);
			content = content.Replace("#0000CC", temaAspectoVisual[6]);
			content = content.Replace("#F5359A", temaAspectoVisual[7]);
			content = content.Replace("#f5359a", temaAspectoVisual[8]);
			content = content.Replace("#74117f", temaAspectoVisual[9]);

			return content;
		}

		/// <summary>
		/// Themes StyleSheet3.css.
		/// </summary>
		public string StyleSheet3()
		{
			Response.ContentType = "text/css";
			// The split uses a comma only. A theme separated by semicolons or spaces yields a
			// single entry, so the default palette is used.
			var temaAspectoVisual = TemaCache.GetTemaAspectoVisual().Split(',');

			if (temaAspectoVisual.Length < 10)
			{
				temaAspectoVisual = new string[10];
				temaAspectoVisual[0] = "#f5359a";
				temaAspectoVisual[1] = "#b3045d";
				temaAspectoVisual[2] = "#7eb3fc";
				temaAspectoVisual[3] = "#136ae5";
				temaAspectoVisual[4] = "#4c9e5a";
				temaAspectoVisual[5] = "#038C31";
				temaAspectoVisual[6] = "#0b6eb7";
				temaAspectoVisual[7] = "#18558c";
				temaAspectoVisual[8] = "#f5359a";
				temaAspectoVisual[9] = "#74117f";
			}

			string content = System.IO.File.ReadAllText(Server.MapPath("~/Content/css/StyleSheet3.css"));
			content = content.Replace("#1BCE95", temaAspectoVisual[0]);
			content = content.Replace("#0f86aa", temaAspectoVisual[1]);
			content = content.Replace("#BD00CC", temaAspectoVisual[2]);
			content = content.Replace("#004B22", temaAspectoVisual[3]);
			content = content.Replace("#865C00", temaAspectoVisual[4]);
			content = content.Replace("#038C31", temaAspectoVisual[5]);
			content = content.Replace("#0000CC", temaAspectoVisual[6]);
			content = content.Replace("#F5359A", temaAspectoVisual[7]);
			content = content.Replace("#f5359a", temaAspectoVisual[8]);
			content = content.Replace("#74117f", temaAspectoVisual[9]);

			return content;
		}

		/// <summary>
		/// Themes liteaccordion.css.
		/// </summary>
		public string liteaccordion()
		{
			Response.ContentType = "text/css";
			var temaAspectoVisual = TemaCache.GetTemaAspectoVisual().Split(',');

			if (temaAspectoVisual.Length < 10)
			{
				temaAspectoVisual = new string[10];
				temaAspectoVisual[0] = "#f5359a";
				temaAspectoVisual[1] = "#b3045d";
				temaAspectoVisual[2] = "#7eb3fc";
				temaAspectoVisual[3] = "#136ae5";
				temaAspectoVisual[4] = "#4c9e5a";
				temaAspectoVisual[5] = "#038C31";
				temaAspectoVisual[6] = "#0b6eb7";
				temaAspectoVisual[7] = "#18558c";
				temaAspectoVisual[8] = "#f5359a";
				temaAspectoVisual[9] = "#74117f";
			}

			// Placeholder order matters here as everywhere in this class. Each Replace runs on the
			// previous call's output, so moving a line can change which colour a repeated value
			// ends up with.
			string content = System.IO.File.ReadAllText(Server.MapPath("~/Content/css/liteaccordion.css"));
			content = content.Replace("#1BCE95", temaAspectoVisual[0]);
			content = content.Replace("#0f86aa", temaAspectoVisual[1]);
			content = content.Replace("#BD00CC", temaAspectoVisual[2]);
			content = content.Replace("#004B22", temaAspectoVisual[3]);
			content = content.Replace("#865C00", temaAspectoVisual[4]);
			content = content.Replace("#038C31", temaAspectoVisual[5]);
			content = content.Replace("#0000CC", temaAspectoVisual[6]);
			content = content.Replace("#F5359A", temaAspectoVisual[7]);
			content = content.Replace("#f5359a", temaAspectoVisual[8]);
			content = content.Replace("#74117f", temaAspectoVisual[9]);

			return content;
		}

		/// <summary>
		/// Themes StepsHomolagacion.css, the last of the stylesheet actions.
		/// </summary>
		public string StepsHomolagacion()
		{
			Response.ContentType = "text/css";
			var temaAspectoVisual = TemaCache.GetTemaAspectoVisual().Split(',');

			if (temaAspectoVisual.Length < 10)
			{
				temaAspectoVisual = new string[10];
				temaAspectoVisual[0] = "#f5359a";
				temaAspectoVisual[1] = "#b3045d";
				temaAspectoVisual[2] = "#7eb3fc";
				temaAspectoVisual[3] = "#136ae5";
				temaAspectoVisual[4] = "#4c9e5a";
				temaAspectoVisual[5] = "#038C31";
				temaAspectoVisual[6] = "#0b6eb7";
				temaAspectoVisual[7] = "#18558c";
				temaAspectoVisual[8] = "#f5359a";
				temaAspectoVisual[9] = "#74117f";
			}

			// To add another themed file, copy this action's steps and change only the path. The
			// defaults and the placeholder order must stay identical to keep the palette
			// consistent across files.
			string content = System.IO.File.ReadAllText(Server.MapPath("~/Content/css/StepsHomolagacion.css"));
			content = content.Replace("#1BCE95", temaAspectoVisual[0]);
			content = content.Replace("#0f86aa", temaAspectoVisual[1]);
			content = content.Replace("#BD00CC", temaAspectoVisual[2]);
			content = content.Replace("#004B22", temaAspectoVisual[3]);
			content = content.Replace("#865C00", temaAspectoVisual[4]);
			content = content.Replace("#038C31", temaAspectoVisual[5]);
			content = content.Replace("#0000CC", temaAspectoVisual[6]);
			content = content.Replace("#F5359A", temaAspectoVisual[7]);
			content = content.Replace("#f5359a", temaAspectoVisual[8]);
			content = content.Replace("#74117f", temaAspectoVisual[9]);

			// The themed text is returned under the text/css type set at the top of the action.
			return content;
		}
	}
}
