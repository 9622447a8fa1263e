/*
 * Adds or edits a grade: with no ID in the query string the form creates a grade and optionally
 * numbered classes under it, and with an ID it loads the grade for editing and manages its main
 * and deputy leaders. Page_Load binds the lists and calls InitInfo only on first load. InitInfo
 * stores the grade name and the current leader IDs in ViewState, which the submit, leader-picker
 * and add handlers read later. Leader changes redirect back to this page so the first-load path
 * rebuilds the labels.
 */
using System;
using System.Data;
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
	public class EduPlate_OrgGradeEdit : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
		protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
		protected System.Web.UI.HtmlControls.HtmlLink textstyle;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox tbRXNF;
		protected System.Web.UI.WebControls.TextBox tbGradeName;
		protected System.Web.UI.WebControls.DropDownList ddlOrgTypeList;
		protected System.Web.UI.WebControls.DropDownList ddlSTermList;
		protected System.Web.UI.WebControls.TextBox tbXZ;
		protected System.Web.UI.HtmlControls.HtmlTableRow trClassCount;
		protected System.Web.UI.WebControls.TextBox tbClassCount;
		protected System.Web.UI.HtmlControls.HtmlTableRow trLeader;
		protected System.Web.UI.WebControls.Label lbLeaderName;
		protected System.Web.UI.WebControls.LinkButton lbnSetLeader;
		protected System.Web.UI.WebControls.LinkButton lbnLeave;
		protected System.Web.UI.WebControls.Label lbLeaderName2;
		protected System.Web.UI.WebControls.LinkButton lbnSetLeader2;
		protected System.Web.UI.WebControls.LinkButton lbnLeave2;
		protected System.Web.UI.WebControls.LinkButton lbnSubmit;
		protected System.Web.UI.WebControls.LinkButton lbnBack;
		protected System.Web.UI.HtmlControls.HtmlTable tableAdd;
		protected System.Web.UI.WebControls.DropDownList ddlDeptList;
		protected System.Web.UI.WebControls.DropDownList ddlUserList;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdIsMain;
		protected System.Web.UI.WebControls.LinkButton lbnAdd;

		public int CheckMID = 104;

		/// <summary>
		/// Both default to -1, and ID also decides add versus edit mode in InitInfo and
		/// lbnSubmit_Click.
		/// </summary>
		private int MID = -1;
		private int ID = -1;
		private string Title = "添加年级";
		private int IsAdmin = 0;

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
				Title = "编辑年级";
			}

			// Rights are rechecked on every request, postbacks included, because IsAdmin is a
			// plain field that is not kept between requests.
			ICheck.CheckModule(CheckMID,true);
			IsAdmin = (ICheck.CheckRight(CheckMID,2,false)?1:0);

			if (!IsPostBack)
			{
				InitDDL();
				InitDDLSTerm();
				InitInfo();
				lbTitle.Text = Title;
			}
		}

		private void InitDDL()
		{
			ddlOrgTypeList.DataSource = eduOrganization.GradeOrgType_GetList();
			ddlOrgTypeList.DataValueField = "OrgType_ID";
			ddlOrgTypeList.DataTextField = "OrgTypeName";
			ddlOrgTypeList.DataBind();
		}

		private void InitDDLSTerm()
		{
			ddlSTermList.DataSource = eduTerm.STerm_GetList(0);
			ddlSTermList.DataValueField = "STerm_ID";
			ddlSTermList.DataTextField = "STermName";
			ddlSTermList.DataBind();
		}

		private void InitInfo()
		{
			if (ID > 0)
			{
				trClassCount.Visible = false;
				trLeader.Visible = true;

				// The grade row fills the form fields, and the finally block closes the reader
				// even if a field access throws.
				SqlDataReader OrgInfo_Reader = eduOrganization.GradeOrgInfo_GetSingle(ID);
				try {
				if (OrgInfo_Reader.Read())
				{
					// The loaded name is kept so lbnSubmit_Click can detect a rename and
					// lbnAdd_Click can build the leader title from it.
					ViewState.Add("GradeName", OrgInfo_Reader["OrganizationName"].ToString());
					tbGradeName.Text = OrgInfo_Reader["OrganizationName"].ToString();
					ddlOrgTypeList.SelectedValue = OrgInfo_Reader["OrgType_ID"].ToString();
					ddlSTermList.SelectedValue = OrgInfo_Reader["STerm_ID"].ToString();
					tbRXNF.Text = OrgInfo_Reader["RXNF"].ToString();
					tbXZ.Text = OrgInfo_Reader["XZ"].ToString();

					// The term cannot be changed once the grade exists. Saving needs both the
					// admin right and an unlocked record, and InitDDLUser copies lbnSubmit.Enabled
					// onto lbnAdd.
					ddlSTermList.Enabled = false;
					lbnSubmit.Enabled = (IsAdmin==1 && (!(bool)OrgInfo_Reader["IsLocked"]));

					string LeaderIDs = "";
					string LeaderNames = "";
					string DeputyLeaderNames = "";
					// Each leader ID is appended with a leading comma. For users 5 (main) and 9
					// (deputy), LeaderIDs becomes ",5,9" and is stored as ",5,9,", so InitDDLUser
					// can match ",9," without also matching 19 or 95.
					DataTable LeaderData = Organization.OrgLeader_ListGet(ID,72,true);
					for (int i=0;i<LeaderData.Rows.Count;i++)
					{
						LeaderIDs = LeaderIDs + "," + LeaderData.Rows[i]["User_ID"].ToString();
						if (LeaderData.Rows[i]["IsMain"].ToString()=="1")
							LeaderNames = LeaderNames + "," + LeaderData.Rows[i]["UserName"].ToString();
						else
							DeputyLeaderNames = DeputyLeaderNames + "," + LeaderData.Rows[i]["UserName"].ToString();
					}
					ViewState.Add("LeaderIDs", LeaderIDs+",");

					// Substring(1) drops the leading comma, and a placeholder is shown when no
					// leader of that kind exists.
					lbLeaderName.Text = LeaderNames.Length>0?LeaderNames.Substring(1):"暂无";
					lbLeaderName2.Text = DeputyLeaderNames.Length>0?DeputyLeaderNames.Substring(1):"暂无";

					lbnLeave.Visible = LeaderNames.Length>0;
					lbnLeave2.Visible = DeputyLeaderNames.Length>0;

					OperateLog.OperateLog_Add(false,2,"查看了年级\"" + tbGradeName.Text + "\"的信息");
				}
				} finally { OrgInfo_Reader.Close(); }
			}
			else
			{
				// A new grade has no leaders yet, so only the class count row is shown.
				trClassCount.Visible = true;
				trLeader.Visible = false;
			}
		}

		protected void lbnSubmit_Click(object sender, System.EventArgs e)
		{
			// 在此处添加事件处理程序。
			string GradeName = tbGradeName.Text.Trim();
			int OrgType_ID = (int)Organization_Types.年级;
			int STerm_ID = int.Parse(ddlSTermList.SelectedItem.Value);
			string RXNF = tbRXNF.Text;
			// XZ must be numeric, so an empty or non-numeric box makes int.Parse throw, while an
			// empty class count simply means zero classes.
			int XZ = int.Parse(tbXZ.Text);

			int ClassCount = 0;
			if (tbClassCount.Text.Trim().Length > 0) 
			{
				ClassCount = int.Parse(tbClassCount.Text);
			}

			int Unit_ID = ICurrent.Unit_ID;
			// A user of the center unit saves with unit 0.
			if (Unit_ID == Center.CenterUnit_ID) 
			{
				Unit_ID = 0;
			}

			if (ID < 0)
			{
				int POrg_ID = eduOrganization.GradeOrgPOrg_Get(Unit_ID);

				// The generic organization record is created first, and its returned ID is reused
				// as the grade's key.
				int Grade_ID = Organization.Organization_Add(POrg_ID,OrgType_ID,GradeName,Unit_ID,0);
				eduOrganization.GradeOrg_Add(Grade_ID,GradeName,STerm_ID,RXNF,XZ,Unit_ID);

				OperateLog.OperateLog_Add(false,3,"添加了年级\"" + GradeName + "(ID:" + Grade_ID.ToString() + ")\"");

				// Classes are generated only for a non-center unit. With a count of 3 they are
				// named 1班, 2班 and 3班 with codes 01, 02 and 03, and PadLeft leaves numbers of two
				// or more digits unchanged.
				if (Unit_ID > 0)
				{
					for (int n=1;n<=ClassCount;n++)
					{
						string ClassName = n.ToString() + "班";
						int Class_ID = Organization.Organization_Add(Grade_ID,(int)Organization_Types.班级,ClassName,Unit_ID,0);
						eduOrganization.ClassOrg_Add(Class_ID,Grade_ID,ClassName,n.ToString().PadLeft(2,'0'),Unit_ID);
						OperateLog.OperateLog_Add(false,3,"添加了班级\"" + ClassName + "(ID:" + Class_ID.ToString() + ")\"");
					}
				}
			}
			else
			{
				Organization.Organization_Save(ID,OrgType_ID,GradeName,Unit_ID,0);
				eduOrganization.GradeOrg_Save(ID,GradeName,STerm_ID,RXNF,XZ,Unit_ID);
				OperateLog.OperateLog_Add(false,4,"保存或修改了组织\"" + GradeName + "(ID:" + ID.ToString() + ")\"");

				// When the name has changed and leaders exist, their titles are rewritten with the
				// new name.
				if (ViewState["GradeName"].ToString()!=GradeName)
				{
					if (ViewState["LeaderIDs"].ToString().Length > 0) Organization.OrgLeader_UpdateTitleName(ID,GradeName);
				}
			}

			Response.Redirect("OrgGradeClass.aspx?MID="+MID.ToString());
		}

		protected void lbnBack_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("OrgGradeClass.aspx?MID="+MID.ToString());
		}

		/// <summary>
		/// hdIsMain records which kind of leader the picker is for, 1 for main and 0 for deputy.
		/// Departments are bound before users because InitDDLUser reads the selected department.
		/// </summary>
		protected void lbnSetLeader_Click(object sender, System.EventArgs e)
		{
			tableAdd.Visible = true;
			InitDDLDept();
			InitDDLUser();
			hdIsMain.Value = "1";
			lbnAdd.Text = "正职组长设定";
		}

		protected void lbnSetLeader2_Click(object sender, System.EventArgs e)
		{
			tableAdd.Visible = true;
			InitDDLDept();
			InitDDLUser();
			hdIsMain.Value = "0";
			lbnAdd.Text = "副职组长设定";
		}

		/// <summary>
		/// Reloads the current leaders instead of using ViewState, filters them with a DataTable
		/// expression such as IsMain=1, and releases each matching user from this grade.
		/// </summary>
		private void OrgLeaderLeave(int IsMain)
		{
			DataTable LeaderData = Organization.OrgLeader_ListGet(ID,72,true);
			DataRow[] ChangeRows = LeaderData.Select("IsMain=" + IsMain.ToString());
			for (int i=0;i<ChangeRows.Length;i++)
			{
				Organization.OrgLeader_Leave(int.Parse(ChangeRows[i]["User_ID"].ToString()),ID,72);
			}
		}

		protected void lbnLeave_Click(object sender, System.EventArgs e)
		{
			OrgLeaderLeave(1);

			Random r = new Random();
			// Redirecting to this page as a new GET runs the first-load path, so InitInfo rebuilds
			// the labels and LeaderIDs, and RD only varies the URL.
			Response.Redirect("OrgGradeEdit.aspx?MID="+MID.ToString()+"&ID="+ ID.ToString()+"&RD="+r.Next().ToString());
		}

		protected void lbnLeave2_Click(object sender, System.EventArgs e)
		{
			OrgLeaderLeave(0);

			Random r = new Random();
			Response.Redirect("OrgGradeEdit.aspx?MID="+MID.ToString()+"&ID="+ ID.ToString()+"&RD="+r.Next().ToString());
		}

		private void InitDDLDept()
		{
			ddlDeptList.DataSource = eduOrganization.DeptOrgIndent_GetList(ICurrent.Unit_ID);
			ddlDeptList.DataValueField = "Organization_ID";
			ddlDeptList.DataTextField = "OrganizationName";
			ddlDeptList.DataBind();
		}

		private void InitDDLUser()
		{
			int CurrentID = -1;
			if (ddlDeptList.Items.Count > 0)
				CurrentID = int.Parse(ddlDeptList.SelectedItem.Value);

			ddlUserList.DataSource = Users.UserInfo_GetList(CurrentID, "", ICurrent.Unit_ID, false, 1);
			ddlUserList.DataValueField = "User_ID";
			ddlUserList.DataTextField = "UserName";
			ddlUserList.DataBind();

			// Current leaders are removed from the choices, walking backwards so RemoveAt does not
			// shift items not yet checked.
			if (ViewState["LeaderIDs"] != null)
			{
				string DelIDs = (string)ViewState["LeaderIDs"];
				for (int i=ddlUserList.Items.Count-1;i>=0;i--)
				{
					if (DelIDs.IndexOf("," + ddlUserList.Items[i].Value + ",") >= 0)
						ddlUserList.Items.RemoveAt(i);
				}
			}

			// Adding needs the same right as saving, plus at least one remaining candidate.
			lbnAdd.Enabled = lbnSubmit.Enabled && (ddlUserList.Items.Count > 0);
		}

		protected void ddlDeptList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			InitDDLUser();
		}

		protected void lbnAdd_Click(object sender, System.EventArgs e)
		{
			int IsMain = int.Parse(hdIsMain.Value);
			string LeaderName = (IsMain==1?lbLeaderName.Text:lbLeaderName2.Text);
			// After InitInfo the label holds either names or the placeholder, so it is never
			// empty. Existing leaders of the same kind are therefore released first, and the new
			// leader replaces them.
			if (LeaderName.Length > 0) OrgLeaderLeave(IsMain);

			int OrgType_ID = 72;
			string OrgName = ViewState["GradeName"].ToString();
			string TitleName = "年级组长";

			Organization.OrgLeader_Assume(int.Parse(ddlUserList.SelectedValue),ID,OrgType_ID,(OrgName + TitleName),ddlUserList.SelectedItem.Text,IsMain,DateTime.Now);
			OperateLog.OperateLog_Add(false,4,"设置了" + OrgName + TitleName + "(教师:" + ddlUserList.SelectedItem.Text + ")" );

			Random r = new Random();
			Response.Redirect("OrgGradeEdit.aspx?MID="+MID.ToString()+"&ID="+ ID.ToString()+"&RD="+r.Next().ToString());
		}
	}
}
