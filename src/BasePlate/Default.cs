using System;
using System.Data;
using System.Database;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BasePlate
{
	/// <summary>The modules that the signed-in user may open, each a link with its MID.</summary>
	public class Default : Page
	{
		protected Label lbUserName;
		protected Repeater rpModules;

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!ICheck.CheckOnline())
			{
				Response.Redirect("Login.aspx");
				return;
			}
			lbUserName.Text = ICurrent.UserName + "（" + ICurrent.UnitName + "）";
			object[] myparam = { null, ICurrent.User_ID, ICurrent.UserType_ID, ICurrent.Unit_ID };
			rpModules.DataSource = Database.ExeProcDataTable("p_sys_UserModuleGetList", myparam);
			rpModules.DataBind();
		}
	}
}
