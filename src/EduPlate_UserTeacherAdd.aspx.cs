/*
 * Adds a teacher to the organization given by OID and can create a login account for that teacher
 * at the same time. First load fills the group-type, grade and subject lists, then InitInfo
 * preselects the organization's grade and subject, which only works once the lists exist. On
 * submit, an optional account is validated and created first, and its user ID is stored on the
 * teacher record. A failed account stops the submit before any teacher is added.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BasePlate;

namespace EduPlate
{
	/// <summary>
	/// EduPlate_UserTeacherAdd 的摘要说明。
	/// </summary>
	public class EduPlate_UserTeacherAdd : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
		protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
		protected System.Web.UI.HtmlControls.HtmlLink textstyle;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox tbTeacherNo;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfvTeacherNo;
		protected System.Web.UI.WebControls.TextBox tbTeacherName;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfvTeacherName;
		protected System.Web.UI.WebControls.RadioButtonList rblSex;
		protected System.Web.UI.WebControls.TextBox tbTitle;
		protected System.Web.UI.WebControls.DropDownList ddlInTRGroupType;
		protected System.Web.UI.HtmlControls.HtmlSelect ddlSGradeList;
		protected System.Web.UI.WebControls.TextBox tbSGradeName;
		protected System.Web.UI.HtmlControls.HtmlSelect ddlSubjectList;
		protected System.Web.UI.WebControls.TextBox tbSubjectName;
		protected System.Web.UI.WebControls.CheckBox cbAddUser;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divAddUser;
		protected System.Web.UI.WebControls.TextBox tbLoginID;
		protected System.Web.UI.WebControls.Label lbError;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfvLoginID;
		protected System.Web.UI.WebControls.LinkButton lbnSubmit;
		/// <summary>
		/// Module ID used for the right check on the submit button, separate from the MID query
		/// value used for the title and redirect.
		/// </summary>
		public int CheckMID = 201;
		private int MID = -1;
		private int OID = -1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(Request.QueryString["MID"] != null){
				MID = int.Parse(Request.QueryString["MID"]);
			}
			if(Request.QueryString["OID"] != null){
				OID = int.Parse(Request.QueryString["OID"]);
			}

			// The right is rechecked on every request, postbacks included.
			lbnSubmit.Enabled = ICheck.CheckRight(CheckMID,2,true);
			if(!IsPostBack){
				//============================//
				string strTitle = Module.ModuleName_Get(MID);
				if(strTitle!=null)
					lbTitle.Text = strTitle + "--添加";
				InitInTRGroupType();
				InitDDLSGrade();
				InitDDLSubject();
				InitInfo();	
				// Login IDs are prefilled with the unit prefix, which the submit handler strips
				// again before validating.
				tbLoginID.Text = Units.UnitID + "_";
				//============================//
			}
		}

		private void InitInTRGroupType()
		{
			ddlInTRGroupType.DataSource = eduUsers.InTRGroupType_GetList();
			ddlInTRGroupType.DataValueField = "InTRGroupType_ID";
			ddlInTRGroupType.DataTextField = "InTRGroupTypeName";
			ddlInTRGroupType.DataBind() ;
		}

		private void InitDDLSGrade()
		{
			ddlSGradeList.DataSource = eduOrganization.SGrade_GetList(0);
			ddlSGradeList.DataValueField = "SGrade_ID";
			ddlSGradeList.DataTextField = "SGradeName";
			ddlSGradeList.DataBind();
			// The blank item with value -1 gives a no-choice entry and keeps every item value
			// parseable as an integer for InitInfo's search.
			ListItem li = new ListItem("","-1");
			ddlSGradeList.Items.Insert(0,li);
		}

		private void InitDDLSubject()
		{
			ddlSubjectList.DataSource = eduCourse.Subject_GetList(ICurrent.Unit_ID);
			ddlSubjectList.DataValueField = "Subject_ID";
			ddlSubjectList.DataTextField = "SubjectName";
			ddlSubjectList.DataBind();
			ListItem li = new ListItem("","-1");
			ddlSubjectList.Items.Insert(0,li);
		}

		private void InitInfo()
		{
			System.Data.SqlClient.SqlDataReader dr = eduOrganization.TeacherOrgInfo_GetSingle(OID);
			if(dr.Read()){
				// An empty Subject_ID or SGrade_ID column leaves the list on its blank first item.
				// Otherwise the matching item is selected and its text is copied into the name
				// box, which is what the submit stores.
				if(dr["Subject_ID"].ToString().Length > 0){
					int Subject_ID = int.Parse(dr["Subject_ID"].ToString());
					for(int i=0;i<ddlSubjectList.Items.Count;i++){
						if(int.Parse(ddlSubjectList.Items[i].Value) == Subject_ID){
							ddlSubjectList.Items[i].Selected = true;
							tbSubjectName.Text = ddlSubjectList.Items[i].Text;
							break;
						}
					}
				}
				if(dr["SGrade_ID"].ToString().Length > 0){
					int SGrade_ID = int.Parse(dr["SGrade_ID"].ToString());
					for(int i=0;i<ddlSGradeList.Items.Count;i++){
						if(int.Parse(ddlSGradeList.Items[i].Value) == SGrade_ID){
							ddlSGradeList.Items[i].Selected = true;
							tbSGradeName.Text = ddlSGradeList.Items[i].Text;
							break;
						}
					}
				}
			}
			dr.Close();
		}

		protected void lbnSubmit_Click(object sender, System.EventArgs e)
		{
			string strTeacherName = tbTeacherName.Text.Trim();
			string strTeacherNo = tbTeacherNo.Text.Trim();
			int Sex = int.Parse(rblSex.SelectedItem.Value);
			string strTitle = tbTitle.Text.Trim();

			int User_ID = -1;
			int Unit_ID = ICurrent.Unit_ID;

			if(cbAddUser.Checked){
				string strLoginID = tbLoginID.Text.Trim();
				#region 验证合法性
				string tmpUnitID = Units.UnitID + "_";
				string tmpLoginID = strLoginID;
				// The prefix is removed only when it starts the login: with prefix U1_ and login
				// U1_li, the value validated is li. The unstripped login is still what User_Add
				// receives.
				if (tmpLoginID.IndexOf(tmpUnitID)==0) 
				{
					tmpLoginID = tmpLoginID.Substring(tmpUnitID.Length);
				}
				if(!ITool.IsLoginID(tmpLoginID)){
					lbError.Text = "格式不正确！";
					lbError.Visible = true;
					return;
				}
				#endregion
				
				// User type 3 is used for teachers. A result of 0 or less is treated as failure
				// and shows configured message 1053.
				User_ID = Users.User_Add(strLoginID,strTeacherName,strTeacherNo,3,1,1,OID,Unit_ID);
				if(User_ID <= 0){
					lbError.Text = DefaultConfig.GetMessage(1053);
					lbError.Visible = true;
					return;
				}
			}
			
			// Reached only when no account was requested or a new account was created; in the
			// first case User_ID stays -1.
			if(!cbAddUser.Checked || User_ID > 0){
				int InTRGroupType_ID = int.Parse(ddlInTRGroupType.SelectedItem.Value);
				string SubjectName = tbSubjectName.Text;
				string SGradeName = tbSGradeName.Text;
				int Teacher_ID = eduUsers.Teacher_Add(strTeacherNo,strTeacherName,Sex,strTitle,SubjectName,SGradeName,OID,User_ID,Unit_ID);
				// Places the new teacher in the organization with the chosen group type.
				eduUsers.Teacher_InOrg(Teacher_ID,strTeacherNo,OID,InTRGroupType_ID,"");
				OperateLog.OperateLog_Add(false,3,"添加了教师用户\"" + strTeacherName + "(编号:"+ strTeacherNo+")\"");
			}
			// Returns to the teacher list, passing OID as its ID parameter.
			Response.Redirect("UserTeacher.aspx?MID=" + MID.ToString() + "&ID=" + OID.ToString()) ;
		}

		protected void cbAddUser_CheckedChanged(object sender, System.EventArgs e)
		{
			bool blnChecked = cbAddUser.Checked;
			// Hiding the login section also disables its required validator, so an empty hidden
			// field does not block submit.
			divAddUser.Visible = blnChecked;
			rfvLoginID.Enabled = blnChecked;
		}
	}
}
