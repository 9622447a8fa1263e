/*
 * Static helpers shared by the pages. They cover the application's folder, turning a DataTable
 * into XML or into an indented tree, CSV export, input checks, MD5 hashing, Chinese numerals,
 * sub-question numbers and zipping. Each CSV export builds its text, then WriteCsv replaces the
 * current response with it and ends the request.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace BasePlate
{
	public class ITool
	{
		/// <summary>The application's folder, with a separator at the end.</summary>
		public static string PathApplicationFull_
		{
			get
			{
				string p = HttpRuntime.AppDomainAppPath;
				// Either separator is accepted, and "/" is appended only when neither is already
				// there.
				return p.EndsWith("/") || p.EndsWith("\\") ? p : p + "/";
			}
		}

		/// <summary>One Record element per row under a Goodo root, each column an attribute.</summary>
		public static XmlDocument DtToXml(DataTable dt)
		{
			// Convert.ToString turns DBNull into "". Column names must be valid XML names, or
			// SetAttribute throws.
			XmlDocument xd = new XmlDocument();
			xd.AppendChild(xd.CreateElement("Goodo"));
			foreach (DataRow dr in dt.Rows)
			{
				XmlElement xe = xd.CreateElement("Record");
				foreach (DataColumn dc in dt.Columns)
					xe.SetAttribute(dc.ColumnName, Convert.ToString(dr[dc]));
				xd.DocumentElement.AppendChild(xe);
			}
			return xd;
		}

		/// <summary>The rows of a parent-child table in tree order, the text indented by depth.</summary>
		public static DataTable ToIndent(DataTable dt, string IDField, string PIDField, string TextField)
		{
			// Clone copies only the schema, so result starts empty. That matters because a
			// column's DataType can be changed only while the table has no rows.
			DataTable result = dt.Clone();
			// The text column becomes a string so the indentation can be prefixed even to a
			// numeric column.
			result.Columns[TextField].DataType = typeof(string);
			foreach (DataRow dr in dt.Rows)
			{
				// A row is a root when no row has its parent id. Example: with A (ID 1, PID 0) and
				// B (ID 2, PID 1), the filter "ID=0" finds nothing, so A is added with depth 0.
				// The filter "ID=1" finds A, so B comes in only through A's recursion.
				if (dt.Select(IDField + "=" + dr[PIDField]).Length == 0)
					AddIndented(dt, result, dr, IDField, PIDField, TextField, 0);
			}
			return result;
		}

		private static void AddIndented(DataTable dt, DataTable result, DataRow dr, string IDField, string PIDField, string TextField, int depth)
		{
			DataRow nr = result.Rows.Add(dr.ItemArray);
			// Each depth level adds one full-width space, so depth 2 puts two before the text.
			nr[TextField] = new string('　', depth) + dr[TextField];
			foreach (DataRow child in dt.Select(PIDField + "=" + dr[IDField]))
				AddIndented(dt, result, child, IDField, PIDField, TextField, depth + 1);
		}

		public static void OutCsv(DataTable dt)
		{
			StringBuilder sb = new StringBuilder();
			// One array is reused for the header line and then for every row.
			string[] cells = new string[dt.Columns.Count];
			for (int i = 0; i < cells.Length; i++) cells[i] = dt.Columns[i].ColumnName;
			AppendCsvLine(sb, cells);
			foreach (DataRow dr in dt.Rows)
			{
				for (int i = 0; i < cells.Length; i++) cells[i] = Convert.ToString(dr[i]);
				AppendCsvLine(sb, cells);
			}
			WriteCsv(sb.ToString());
		}

		/// <summary>One line per element under the root, its attribute values in order.</summary>
		public static void OutCsv(XmlDocument xd)
		{
			StringBuilder sb = new StringBuilder();
			foreach (XmlNode xn in xd.DocumentElement.ChildNodes)
			{
				// Non-element children such as text or comments have no Attributes and are
				// skipped. Each element's line has as many cells as it has attributes.
				if (xn.Attributes == null) continue;
				string[] cells = new string[xn.Attributes.Count];
				for (int i = 0; i < cells.Length; i++) cells[i] = xn.Attributes[i].Value;
				AppendCsvLine(sb, cells);
			}
			WriteCsv(sb.ToString());
		}

		/// <summary>The table that the page's XSLT makes of the document, a line per row; a cell spanning
		/// columns or rows leaves the cells it covers empty.</summary>
		public static void OutCsv(XmlDocument xd, string XsltPath)
		{
			System.Xml.Xsl.XslCompiledTransform xsl = new System.Xml.Xsl.XslCompiledTransform();
			xsl.Load(XsltPath);
			XmlDocument table = new XmlDocument();
			// The XSLT output is written into an in-memory document so its tr, th and td elements
			// can be walked. This requires the output to be well-formed XML.
			using (XmlWriter xw = table.CreateNavigator().AppendChild()) xsl.Transform(xd, xw);
			StringBuilder sb = new StringBuilder();
			// below[c] is how many more rows column c stays covered by a rowspan from a row above.
			System.Collections.Generic.List<int> below = new System.Collections.Generic.List<int>();
			foreach (XmlElement tr in table.SelectNodes("//tr"))
			{
				System.Collections.Generic.List<string> cells = new System.Collections.Generic.List<string>();
				foreach (XmlElement td in tr.SelectNodes("th|td"))
				{
					// Before a cell is placed, each column still covered from above gets an empty
					// cell and its count drops by one. Example: after a rowspan="2" cell in column
					// 0, below[0] is 1. The next row's first td then finds column 0 covered, adds
					// "", sets below[0] to 0, and lands in column 1.
					for (; cells.Count < below.Count && below[cells.Count] > 0; cells.Add("")) below[cells.Count]--;
					int colspan, rowspan;
					if (!int.TryParse(td.GetAttribute("colspan"), out colspan)) colspan = 1;
					if (!int.TryParse(td.GetAttribute("rowspan"), out rowspan)) rowspan = 1;
					for (int i = 0; i < colspan; i++)
					{
						if (cells.Count == below.Count) below.Add(0);
						// Every column a colspan covers carries the same rowspan, and only the
						// first of them gets the text.
						below[cells.Count] = rowspan - 1;
						cells.Add(i == 0 ? td.InnerText : "");
					}
				}
				// Covered columns to the right of the row's last cell are filled too, so the line
				// keeps its full width.
				for (; cells.Count < below.Count && below[cells.Count] > 0; cells.Add("")) below[cells.Count]--;
				AppendCsvLine(sb, cells.ToArray());
			}
			WriteCsv(sb.ToString());
		}

		private static void AppendCsvLine(StringBuilder sb, string[] cells)
		{
			for (int i = 0; i < cells.Length; i++)
			{
				if (i > 0) sb.Append(',');
				// Every cell is quoted and inner quotes are doubled, so a"b becomes "a""b".
				sb.Append('"').Append(cells[i].Replace("\"", "\"\"")).Append('"');
			}
			sb.Append("\r\n");
		}

		private static void WriteCsv(string text)
		{
			HttpResponse res = HttpContext.Current.Response;
			res.Clear();
			res.ContentType = "text/csv";
			res.ContentEncoding = Encoding.UTF8;
			// The file name is the server's local time to the second.
			res.AddHeader("Content-Disposition", "attachment; filename=" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv");
			// The UTF-8 byte-order mark goes first, so the file's encoding can be told from its
			// bytes.
			res.BinaryWrite(Encoding.UTF8.GetPreamble());
			res.Write(text);
			// Response.End stops the request, so nothing after a call to OutCsv runs.
			res.End();
		}

		public static bool IsLoginID(string s)
		{
			// The "+" makes an empty string fail, as well as any character outside letters, digits
			// and underscore.
			return s != null && Regex.IsMatch(s, "^[A-Za-z0-9_]+$");
		}

		public static bool IsNumber(string s)
		{
			return s != null && Regex.IsMatch(s, "^[0-9]+$");
		}

		/// <summary>The MD5 of the UTF-8 text, as upper-case hex.</summary>
		public static string MD5(string s)
		{
			byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s));
			// BitConverter gives pairs such as "AB-CD"; removing the dashes leaves 32 upper-case
			// hex characters.
			return BitConverter.ToString(hash).Replace("-", "");
		}

		private const string ChDigits = "零一二三四五六七八九";

		/// <summary>A number under a hundred in Chinese numerals.</summary>
		public static string NumToCh(int n)
		{
			// Example: 25 gives digit 2, then "十", then digit 5. A number from 10 to 19 drops the
			// leading digit, and a multiple of ten drops the trailing one.
			if (n < 10) return ChDigits[n].ToString();
			return (n >= 20 ? ChDigits[n / 10].ToString() : "") + "十" + (n % 10 == 0 ? "" : ChDigits[n % 10].ToString());
		}

		/// <summary>A sub-question number as shown: (1), (2) ...</summary>
		public static string Int2TH(uint n)
		{
			return "(" + n + ")";
		}

		public static int TH2Int(string s)
		{
			// Both ASCII and full-width parentheses are trimmed, so "（3）" gives 3. Anything else
			// left over makes int.Parse throw.
			return int.Parse(s.Trim().Trim('(', ')', '（', '）'));
		}

		/// <summary>Zips a folder into one file.</summary>
		public static void Compress(string SourcePath, string ZipFile)
		{
			// CreateFromDirectory throws when the zip file already exists, so an old one is
			// deleted first.
			if (File.Exists(ZipFile)) File.Delete(ZipFile);
			System.IO.Compression.ZipFile.CreateFromDirectory(SourcePath, ZipFile);
		}
	}
}
