/*
 * Builds the signed-in user's start page as an HTML list of module links, or redirects to
 * Login.aspx when no user is in the session. The modules come from p_sys_UserModuleGetList for the
 * current user, user type and unit. A row with an empty OrgTree becomes a single link. Any other
 * row becomes a heading over one link per tree node, and OrgTree_Get picks which tree to fetch for
 * the current unit.
 */
using System;
using System.Data;
using System.Database;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using EduPlate;

namespace BasePlate
{
	/// <summary>
	/// The modules that the signed-in user may open, each a link with its MID; for a module whose
	/// page takes an organisation id, the nodes of its tree as links with &amp;ID=.
	/// </summary>
	public class Default : Page
	{
		protected Label lbUserName;
		protected Literal ltModules;

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!ICheck.CheckOnline())
			{
				Response.Redirect("Login.aspx");
				return;
			}
			lbUserName.Text = HttpUtility.HtmlEncode(ICurrent.UserName + "（" + ICurrent.UnitName + "）");
			// Slot 0 stands for the procedure's return value, and slots 1 to 3 are bound by
			// position.
			object[] myparam = { null, ICurrent.User_ID, ICurrent.UserType_ID, ICurrent.Unit_ID };
			DataTable dt = Database.ExeProcDataTable("p_sys_UserModuleGetList", myparam);
			StringBuilder sb = new StringBuilder("<ul>");
			foreach (DataRow dr in dt.Rows)
			{
				string href = "EduPlate/" + dr["Url"] + "?MID=" + dr["Module_ID"];
				string tree = dr["OrgTree"].ToString();
				// A null OrgTree column also lands here, because DBNull.ToString() gives an empty
				// string.
				if (tree.Length == 0)
				{
					sb.AppendFormat("<li><a href=\"{0}\">{1}</a></li>", href, HttpUtility.HtmlEncode(dr["ModuleName"].ToString()));
					continue;
				}
				sb.AppendFormat("<li>{0}<ul>", HttpUtility.HtmlEncode(dr["ModuleName"].ToString()));
				XmlDocument xd = OrgTree_Get(tree);
				XmlElement root = xd.DocumentElement;
				// The tree's root may name which attributes hold each node's id and name;
				// otherwise "ID" and "NAME" are read.
				string idAttr = root.HasAttribute("ID") ? root.GetAttribute("ID") : "ID";
				string nameAttr = root.HasAttribute("NAME") ? root.GetAttribute("NAME") : "NAME";
				// "//Record" matches Record elements at any depth in document order, so a nested
				// tree comes out as one flat list.
				foreach (XmlElement xe in root.SelectNodes("//Record"))
				{
					sb.AppendFormat("<li><a href=\"{0}&amp;ID={1}\">{2}</a></li>", href, xe.GetAttribute(idAttr),
						HttpUtility.HtmlEncode(xe.GetAttribute(nameAttr)));
				}
				sb.Append("</ul></li>");
			}
			ltModules.Text = sb.Append("</ul>").ToString();
		}

		/// <summary>
		/// Any value other than the four named ones, including a misspelt one, falls through to the
		/// department tree.
		/// </summary>
		private static XmlDocument OrgTree_Get(string tree)
		{
			switch (tree)
			{
				case "normal": return eduOrganization.NormalOrgTree_Get(ICurrent.Unit_ID);
				case "grade": return eduOrganization.GradeOrgTree_Get(ICurrent.Unit_ID);
				case "class": return eduOrganization.ClassOrgTree_Get(ICurrent.Unit_ID);
				case "subject": return eduCourse.SubjectTree_Get(ICurrent.Unit_ID);
				default: return eduOrganization.DeptOrgTree_Get(ICurrent.Unit_ID);
			}
		}
	}
}
