/*
 * Moves a teacher out of their organization, either into another department of the same unit or
 * out of the unit altogether. On first load it fills the department list without the current
 * organization OID, the move-type list, the teacher's number and name, and the teacher's
 * organization grid. Submit always records the move out first, then reads the teacher's linked
 * user ID. It then either moves the teacher and user into the chosen department or marks the
 * teacher out and changes the user's state. It finishes by returning to the teacher list for OID.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace EduPlate
{
	/// <summary>
	/// EduPlate_UserTeacherMove 的摘要说明。
	/// </summary>
	public class EduPlate_UserTeacherMove : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
		protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
		protected System.Web.UI.HtmlControls.HtmlLink textstyle;
		protected System.Web.UI.HtmlControls.HtmlForm form1;

		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Label lbTeacherNo;
		protected System.Web.UI.WebControls.TextBox tbTeacherNo;
		protected System.Web.UI.WebControls.Label lbTeacherName;
		protected System.Web.UI.WebControls.TextBox tbTeacherName;
		protected System.Web.UI.WebControls.DataGrid dgTeacherOrgList;
		protected System.Web.UI.WebControls.DropDownList ddlOutTRGroupTypeList;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divDept;
		protected System.Web.UI.WebControls.DropDownList ddlOrganizationList;
		protected System.Web.UI.WebControls.TextBox tbRemark;
		protected System.Web.UI.WebControls.LinkButton lbnSubmit;
		

		#region 页面参数
		public int CheckMID = 201;			//权限ID
		
		private int MID = -1;	//模块ID
		private int OID = -1;	//父ID
		public int ID = -1;		//系统ID
		#endregion

		#region Page_Load
		protected void Page_Load(object sender, System.EventArgs e)
		{
			//权限判断
			if(Request.QueryString["MID"] != null)
			{
				MID = int.Parse(Request.QueryString["MID"]);
			}
			if(Request.QueryString["OID"] != null)
			{
				OID = int.Parse(Request.QueryString["OID"]);
			}
			if(Request.QueryString["ID"] != null)
			{
				ID = int.Parse(Request.QueryString["ID"]);
			}
			// Without the right the page still loads, but the submit button is disabled.
			lbnSubmit.Enabled = BasePlate.ICheck.CheckRight(CheckMID,2,true);
			if(!IsPostBack)
			{
				//取得标题
				string Hint = BasePlate.Module.ModuleName_Get(MID);
				if(Hint!=null)
					lbTitle.Text = Hint + "--异动";
				InitOrganization();
				InitOutTRGroupType();
				InitInfo();
				InitDG();
			}

		}
		#endregion

		#region 初始化信息
		private void InitInfo()
		{
			SqlDataReader dr = eduUsers.TeacherInfo_GetSingle(ID);
			if(dr.Read())
			{
				tbTeacherNo.Text = dr["TeacherNo"].ToString();
				tbTeacherName.Text = dr["TeacherName"].ToString();
				lbTeacherNo.Text = "编 号：" + dr["TeacherNo"].ToString();
				lbTeacherName.Text = "姓 名：" + dr["TeacherName"].ToString();
			}
			dr.Close();

		}
		#endregion

		#region 初始化去向类型
		private void InitOutTRGroupType()
		{
			ddlOutTRGroupTypeList.DataSource = eduUsers.OutTRGroupType_GetList();
			ddlOutTRGroupTypeList.DataValueField = "OutTRGroupType_ID";
			ddlOutTRGroupTypeList.DataTextField = "OutTRGroupTypeName";
			ddlOutTRGroupTypeList.DataBind();
		}
		#endregion

		#region 初始化部门
		private void InitOrganization()
		{
			ddlOrganizationList.DataSource = eduOrganization.DeptOrgIndent_GetList(BasePlate.ICurrent.Unit_ID);
			ddlOrganizationList.DataValueField = "Organization_ID";
			ddlOrganizationList.DataTextField = "OrganizationName";
			ddlOrganizationList.DataBind();
			for(int i=0;i<ddlOrganizationList.Items.Count;i++)
			{
				// Removes only the first item whose value equals OID, so a teacher cannot be moved
				// into the organization they are leaving.
				if(int.Parse(ddlOrganizationList.Items[i].Value)==OID)
				{
					ddlOrganizationList.Items.RemoveAt(i);
					return;
				}
			}			
		}
		#endregion

		#region 初始化DataGrid
		private void InitDG()
		{
			dgTeacherOrgList.DataSource = eduUsers.TeacherOrg_GetList(ID);
			dgTeacherOrgList.DataKeyField = "ID";
			dgTeacherOrgList.PagerStyle.Mode = BasePlate.IInterface.PagerMode?PagerMode.NumericPages:PagerMode.NextPrev;
			dgTeacherOrgList.PageSize = BasePlate.IInterface.PageSize;
			dgTeacherOrgList.DataBind();
		}
		#endregion

		#region 去向类型选择更改时
		protected void ddlOutTRGroupTypeList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int OutTRGroupType_ID = int.Parse(ddlOutTRGroupTypeList.SelectedItem.Value);
			// Submit chooses its branch from divDept.Visible, which this handler sets, so the
			// department list shows only for type 1.
			if(OutTRGroupType_ID == 1)
			{
				//内部调入
				divDept.Visible = true;
			}
			else
			{
				divDept.Visible = false;
			}
		}
		#endregion

		#region 提交
		protected void lbnSubmit_Click(object sender, System.EventArgs e)
		{
			//去向操作
			int OutTRGroupType_ID = int.Parse(ddlOutTRGroupTypeList.SelectedItem.Value);
			string Remark = tbRemark.Text;
			// The move out is recorded before either branch, whichever destination is chosen.
			eduUsers.Teacher_OutOrg(ID,OutTRGroupType_ID,Remark);

			//查询出用户ID(如果已经匹配用户)
			int User_ID = 0;
			SqlDataReader dr = eduUsers.TeacherInfo_GetSingle(ID);
			if(dr.Read())
			{
				// An empty User_ID leaves 0, so no user account is changed in either branch.
				if(dr["User_ID"].ToString().Length>0)
				{
					User_ID = int.Parse(dr["User_ID"].ToString());
				}
			}
			dr.Close();


			if(divDept.Visible)
			{
				//内部调入
				string TeacherNo = tbTeacherNo.Text.Trim();
				int Organization_ID = int.Parse(ddlOrganizationList.SelectedItem.Value);
				// The teacher number is taken from the text box, so an edited number is what gets
				// stored with the new department.
				eduUsers.Teacher_InOrg(ID,TeacherNo,Organization_ID,(int)eduUsers.cInOrgType.SelfIn,"");

				//修改用户的所属部门
				if(User_ID>0)
					BasePlate.Users.User_ChangeOrg(User_ID,Organization_ID);
			}
			else
			{
				eduUsers.Teacher_SetIsOut(ID);
				//修改用户为不启用
				if(User_ID>0)
					BasePlate.Users.User_ChangeState(User_ID);
			}
			BasePlate.OperateLog.OperateLog_Add(false,4,"异动了用户\"" + tbTeacherName.Text + "(ID:" + ID.ToString() + "编号:" + tbTeacherNo.Text + ")\"");
			// OID is passed back as ID so the list reopens at the organization the teacher left.
			Response.Redirect("UserTeacher.aspx?MID=" + MID.ToString() + "&ID=" + OID.ToString());
		}
		#endregion

	}
}
