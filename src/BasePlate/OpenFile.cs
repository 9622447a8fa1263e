using System;
using System.IO;
using System.Web.UI;

namespace BasePlate
{
	/// <summary>
	/// Openfile/openfile2.aspx?url=..: hands a file under UpLoad/ (url relative to this page, as
	/// the pages redirect here) to the signed-in user's browser as a download. The url's folder
	/// names may differ from the disk's in case (../Upload/ for UpLoad/), as on Windows.
	/// </summary>
	public class OpenFile2 : Page
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			if (!ICheck.CheckOnline())
			{
				Response.Redirect("../Login.aspx");
				return;
			}
			string url = Request.QueryString["url"] ?? "";
			string app = Path.GetFullPath(Request.PhysicalApplicationPath);
			string path = url.Length == 0 ? "" : Path.GetFullPath(Server.MapPath(url));
			string upload = Path.Combine(app, "UpLoad") + Path.DirectorySeparatorChar;
			path = path.StartsWith(upload, StringComparison.OrdinalIgnoreCase) ? FindIgnoringCase(app, path.Substring(app.Length)) : null;
			if (path == null)
			{
				Response.StatusCode = 404;
				Response.Write("文件不存在。");
				Response.End();
				return;
			}
			Response.Clear();
			Response.ContentType = "application/octet-stream";
			Response.AddHeader("Content-Disposition", "attachment; filename=" + Uri.EscapeDataString(Path.GetFileName(path)));
			Response.BinaryWrite(File.ReadAllBytes(path));
			Response.End();
		}

		/// <summary>The file at the relative path under the folder, each name matched ignoring case; null if none.</summary>
		private static string FindIgnoringCase(string folder, string relative)
		{
			string[] names = relative.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
			string current = folder;
			for (int i = 0; i < names.Length; i++)
			{
				bool last = i == names.Length - 1;
				string found = null;
				if (Directory.Exists(current))
				{
					foreach (string entry in last ? Directory.GetFiles(current) : Directory.GetDirectories(current))
					{
						if (string.Equals(Path.GetFileName(entry), names[i], StringComparison.OrdinalIgnoreCase)) { found = entry; break; }
					}
				}
				if (found == null) return null;
				current = found;
			}
			return names.Length > 0 ? current : null;
		}
	}
}
