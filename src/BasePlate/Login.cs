/*
 * Checks the typed login id and password against the row p_sys_UserLogin returns. On a match it
 * stores the user in the session, records the login and goes to Default.aspx.
 */
using System;
using System.Data;
using System.Database;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BasePlate
{
	/// <summary>Signs a user in with login id and password, or out with ?Action=Logout.</summary>
	public class Login : Page
	{
		protected TextBox tbLoginID;
		protected TextBox tbPassWord;
		protected Button btnLogin;
		protected Label lbError;

		protected void Page_Load(object sender, EventArgs e)
		{
			// Only a first GET with Action=Logout ends the session, not a postback.
			if (!IsPostBack && Request.QueryString["Action"] == "Logout")
				Session.Abandon();
		}

		protected void btnLogin_Click(object sender, EventArgs e)
		{
			string loginID = tbLoginID.Text.Trim();
			if (loginID.Length == 0 || tbPassWord.Text.Length == 0)
			{
				lbError.Text = "请输入登录账号和密码。";
				return;
			}
			DataTable dt = Database.ExeProcDataTable("p_sys_UserLogin", new object[] { null, loginID });
			// The stored PassWord must equal the upper-case hex MD5 of the typed password,
			// compared case-sensitively. An unknown id and a wrong password get the same message.
			if (dt.Rows.Count == 0 || dt.Rows[0]["PassWord"].ToString() != ITool.MD5(tbPassWord.Text))
			{
				lbError.Text = "登录账号或密码不正确。";
				return;
			}
			ICurrent.SignIn(dt.Rows[0]);
			Database.ExeProcNonQuery("p_sys_UserLoginRecord", new object[] { null, ICurrent.User_ID });
			Response.Redirect("Default.aspx");
		}
	}
}
