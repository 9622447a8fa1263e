// STAND-IN for the Excel import control of the platform's tool library (Welsara.Tools.Import,
// also Goodo.Tools.Import), which can't be had here. It does the work its callers rely on:
// the user uploads an Excel file (.xls or .xlsx, read with the ExcelDataReader package); the first
// sheet's first row holds the column titles, and each SelectCol of xdConfig
// (<... ><SelectCol ColumnName="StudentName" Text="姓名" />...) takes the column whose title is
// its Text. XDImport then holds one ColHead per SelectCol (Value = ColumnName, Text, OriginText =
// the title found, or "") and one Record per data row, with an attribute per ColumnName.
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;
using ExcelDataReader;

namespace Welsara.Tools
{
	public class Import : CompositeControl
	{
		private FileUpload fuFile;
		private Button btnUpload;
		private Label lbInfo;

		public XmlDocument xdConfig
		{
			get { return Load((string)ViewState["Config"]); }
			set { ViewState["Config"] = value.OuterXml; }
		}

		/// <summary>1: the preview shows every column of the file's config; 0: only those found.</summary>
		public int ShowAllCol
		{
			get { return ViewState["ShowAllCol"] == null ? 1 : (int)ViewState["ShowAllCol"]; }
			set { ViewState["ShowAllCol"] = value; }
		}

		public string StyleLeftPad
		{
			get { return (string)ViewState["StyleLeftPad"] ?? ""; }
			set { ViewState["StyleLeftPad"] = value; }
		}

		/// <summary>The Excel file users fill in; offered as a download where it exists.</summary>
		public string ExcelTemplatePath
		{
			get { return (string)ViewState["ExcelTemplatePath"] ?? ""; }
			set { ViewState["ExcelTemplatePath"] = value; }
		}

		public string XmlTemplatePath
		{
			get { return (string)ViewState["XmlTemplatePath"] ?? ""; }
			set { ViewState["XmlTemplatePath"] = value; }
		}

		/// <summary>What the last upload read; an empty Import root before any.</summary>
		public XmlDocument XDImport
		{
			get { return Load((string)ViewState["Import"] ?? "<Import/>"); }
		}

		public void ReInitImport()
		{
			ViewState.Remove("Import");
		}

		protected override void CreateChildControls()
		{
			fuFile = new FileUpload { ID = "fuFile" };
			btnUpload = new Button { ID = "btnUpload", Text = "读取文件" };
			btnUpload.Click += btnUpload_Click;
			lbInfo = new Label { ID = "lbInfo", ForeColor = System.Drawing.Color.Red };
			Controls.Add(fuFile);
			Controls.Add(btnUpload);
			Controls.Add(lbInfo);
		}

		private void btnUpload_Click(object sender, EventArgs e)
		{
			if (!fuFile.HasFile)
			{
				lbInfo.Text = "请选择要导入的Excel文件。";
				return;
			}
			try
			{
				ViewState["Import"] = Read(fuFile.PostedFile.InputStream).OuterXml;
				lbInfo.Text = "";
			}
			catch (Exception ex)
			{
				lbInfo.Text = "无法读取该文件：" + HttpUtility.HtmlEncode(ex.Message);
			}
		}

		private XmlDocument Read(Stream stream)
		{
			DataTable sheet = new DataTable();
			using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
			{
				for (int i = 0; i < reader.FieldCount; i++) sheet.Columns.Add();
				while (reader.Read())
				{
					DataRow dr = sheet.NewRow();
					for (int i = 0; i < reader.FieldCount; i++) dr[i] = Cell(reader.GetValue(i));
					sheet.Rows.Add(dr);
				}
			}
			XmlDocument xd = Load("<Import/>");
			XmlNodeList cols = xdConfig.SelectNodes("//SelectCol");
			int[] index = new int[cols.Count];
			for (int c = 0; c < cols.Count; c++)
			{
				XmlElement col = (XmlElement)cols[c];
				index[c] = -1;
				for (int i = 0; sheet.Rows.Count > 0 && i < sheet.Columns.Count; i++)
				{
					if (sheet.Rows[0][i].ToString().Trim() == col.GetAttribute("Text")) { index[c] = i; break; }
				}
				XmlElement head = xd.CreateElement("ColHead");
				head.SetAttribute("Value", col.GetAttribute("ColumnName"));
				head.SetAttribute("Text", col.GetAttribute("Text"));
				head.SetAttribute("OriginText", index[c] < 0 ? "" : col.GetAttribute("Text"));
				xd.DocumentElement.AppendChild(head);
			}
			for (int r = 1; r < sheet.Rows.Count; r++)
			{
				if (string.Join("", sheet.Rows[r].ItemArray).Trim().Length == 0) continue;
				XmlElement rec = xd.CreateElement("Record");
				for (int c = 0; c < cols.Count; c++)
				{
					rec.SetAttribute(((XmlElement)cols[c]).GetAttribute("ColumnName"), index[c] < 0 ? "" : sheet.Rows[r][index[c]].ToString().Trim());
				}
				xd.DocumentElement.AppendChild(rec);
			}
			return xd;
		}

		private static string Cell(object v)
		{
			if (v == null) return "";
			if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd");
			return Convert.ToString(v);
		}

		private static XmlDocument Load(string xml)
		{
			XmlDocument xd = new XmlDocument();
			if (xml != null) xd.LoadXml(xml);
			return xd;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			EnsureChildControls();
			writer.Write("<div style=\"padding-left:" + HttpUtility.HtmlAttributeEncode(StyleLeftPad) + "\">");
			string appPath = HttpRuntime.AppDomainAppPath;
			if (ExcelTemplatePath.Length > 0 && File.Exists(ExcelTemplatePath) && ExcelTemplatePath.StartsWith(appPath))
			{
				string url = Page.ResolveUrl("~/" + ExcelTemplatePath.Substring(appPath.Length).Replace('\\', '/'));
				writer.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\">下载Excel模板</a> ");
			}
			fuFile.RenderControl(writer);
			btnUpload.RenderControl(writer);
			lbInfo.RenderControl(writer);
			XmlDocument xd = XDImport;
			XmlNodeList heads = xd.SelectNodes(ShowAllCol == 0 ? "//ColHead[@OriginText!='']" : "//ColHead");
			if (xd.SelectNodes("//Record").Count > 0)
			{
				writer.Write("<table border=\"1\" cellspacing=\"0\"><tr>");
				foreach (XmlElement h in heads) writer.Write("<th>" + HttpUtility.HtmlEncode(h.GetAttribute("Text")) + "</th>");
				writer.Write("</tr>");
				foreach (XmlElement rec in xd.SelectNodes("//Record"))
				{
					writer.Write("<tr>");
					foreach (XmlElement h in heads) writer.Write("<td>" + HttpUtility.HtmlEncode(rec.GetAttribute(h.GetAttribute("Value"))) + "</td>");
					writer.Write("</tr>");
				}
				writer.Write("</table>");
			}
			writer.Write("</div>");
		}
	}
}


namespace Goodo.Tools
{
	/// <summary>The same control under the name the class-split page imports.</summary>
	public class Import : Welsara.Tools.Import
	{
	}
}
