/*
 * Lists the child organizations of the organization given by ID, filtered by a keyword, and lets
 * the user edit, add, detach, delete or reorder them. The update right is read on each request and
 * gates both the add button and every grid command that changes data. The last searched keyword
 * lives in a hidden field so each rebind reuses it, and every grid command ends by reloading the
 * page.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BasePlate;

namespace EduPlate
{
	public class EduPlate_OrgNormal : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
		protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
		protected System.Web.UI.HtmlControls.HtmlLink textstyle;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox tbKeyWord;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbKeyWord2;
		protected System.Web.UI.WebControls.LinkButton lbnSearch;
		protected System.Web.UI.WebControls.LinkButton lbnAdd;
		protected System.Web.UI.WebControls.DataGrid dgOrgList;

		public int CheckMID = 102;

		private int MID = -1;
		private int ID = -1;
		public bool IsUpdateRight = false;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			
			if (Request.QueryString["MID"]!=null)
			{
				MID = int.Parse(Request.QueryString["MID"]);
			}
			
			if (Request.QueryString["ID"]!=null)
			{
				ID = int.Parse(Request.QueryString["ID"]);
			}
			// Computed on every request, postbacks included, because dgOrgList_ItemCommand checks
			// it again before any change.
			IsUpdateRight = ICheck.CheckRight(CheckMID,2,true);
			lbnAdd.Enabled = IsUpdateRight;

			if (!IsPostBack)
			{
				string strTitle = "";

				// The title is the module name, or empty, followed by the organization name when
				// that record exists.
				string strThisTitle = Module.ModuleName_Get(MID);
				if (strThisTitle!=null) strTitle = strThisTitle;

				SqlDataReader OrgInfo_Reader = Organization.OrgInfo_GetSingle(ID);
				if (OrgInfo_Reader.Read())
				{
					strTitle = strTitle + "--" + OrgInfo_Reader["OrganizationName"].ToString();
				}
				OrgInfo_Reader.Close();

				lbTitle.Text = strTitle;
				OperateLog.OperateLog_Add(false,0,"查看了\"" + strTitle + "\"的组织列表");
				
				InitDG();
			}

		}

		private void InitDG()
		{
			// The grid always searches with the keyword last confirmed by lbnSearch_Click, not any
			// unsubmitted text. Spaces become %, so "grade one" is sent as "grade%one".
			tbKeyWord.Text = tbKeyWord2.Value;
			dgOrgList.DataSource = eduOrganization.NormalOrgChild_GetList(ID,tbKeyWord.Text.Replace(" ","%"),ICurrent.Unit_ID);
			dgOrgList.DataKeyField = "Organization_ID";
			dgOrgList.PagerStyle.Mode = (IInterface.PagerMode?PagerMode.NumericPages:PagerMode.NextPrev);
			dgOrgList.PageSize = IInterface.PageSize;
			dgOrgList.DataBind();
		}

		protected void lbnSearch_Click(object sender, System.EventArgs e)
		{
			string strKeyWord = tbKeyWord.Text;
			if (strKeyWord.Trim().Length > 0)
			{
				OperateLog.OperateLog_Add(false,1,"搜索了\"" + lbTitle.Text + "\"的组织列表(关键字:" + strKeyWord + ")");
			}
			// Storing the keyword in the hidden field makes later binds repeat this search.
			tbKeyWord2.Value = tbKeyWord.Text;

			InitDG();
		}

		protected void dgOrgList_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Header, footer and pager rows have a negative index and carry no data key.
			if (e.Item.ItemIndex < 0) return;
			string strOrgName = "";

			Label lbOrgName = (Label)e.Item.FindControl("lbOrgName");
			if (lbOrgName!=null) strOrgName = lbOrgName.Text;

			switch (e.CommandName)
			{
				case "Edit":
					// Redirect ends the response here, so the reload below is not reached for
					// Edit.
					Response.Redirect("OrgNormalEdit.aspx?MID="+MID.ToString()+"&PID="+ID.ToString()+"&ID="+ dgOrgList.DataKeys[e.Item.ItemIndex].ToString());
					break;
				case "Detach":
					if (!IsUpdateRight) break;
					OperateLog.OperateLog_Add(false,5,"分离了组织\"" + strOrgName + "\"");
					Organization.Organization_Detach(int.Parse(dgOrgList.DataKeys[e.Item.ItemIndex].ToString()));
					break;
				case "Delete":
					if (!IsUpdateRight) break;
					OperateLog.OperateLog_Add(false,5,"删除了组织\"" + strOrgName + "\"");
					Organization.Organization_Delete(int.Parse(dgOrgList.DataKeys[e.Item.ItemIndex].ToString()));
					break;
				case "MoveUp":
					if (!IsUpdateRight) break;
					OperateLog.OperateLog_Add(false,4,"上移了组织\"" + strOrgName + "\"");
					// -1 moves the row up and 1 moves it down within the current unit.
					Organization.Organization_Move(int.Parse(dgOrgList.DataKeys[e.Item.ItemIndex].ToString()), -1, ICurrent.Unit_ID);
					break;
				case "MoveDown":
					if (!IsUpdateRight) break;
					OperateLog.OperateLog_Add(false,4,"下移了组织\"" + strOrgName + "\"");
					Organization.Organization_Move(int.Parse(dgOrgList.DataKeys[e.Item.ItemIndex].ToString()), 1, ICurrent.Unit_ID);
					break;
			}

			// Reloading the same URL rebinds the grid from the database after the change, and
			// unmatched commands or a missing right also just reload.
			Response.Redirect(Request.RawUrl);

		}

		protected void dgOrgList_PreRender(object sender, System.EventArgs e)
		{
			// The first row on the current page cannot move up and the last cannot move down.
			if (dgOrgList.Items.Count > 0)
			{
				LinkButton lbnMoveUp = (LinkButton)dgOrgList.Items[0].FindControl("lbnMoveUp");
				if (lbnMoveUp!=null)
				{
					lbnMoveUp.Enabled = false;
				}

				LinkButton lbnMoveDown = (LinkButton)dgOrgList.Items[dgOrgList.Items.Count - 1].FindControl("lbnMoveDown");
				if (lbnMoveDown!=null)
				{
					lbnMoveDown.Enabled = false;
				}
			}
		}

		protected void lbnAdd_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("OrgNormalEdit.aspx?MID="+MID.ToString()+"&PID="+ID.ToString());
		}
	}
}
