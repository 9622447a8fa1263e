/*
 * Edits a teacher's personnel record together with an optional sync to the teacher's user account.
 * On first load it binds the grade, subject and five lookup lists before InitInfo, because
 * InitInfo selects items inside those lists. InitInfo reads two rows: basic info, and details such
 * as nation and degree. It keeps Photo and Remark in ViewState because no control edits them. On
 * submit the ID-number and postcode lengths are checked first. When they pass, the basic info is
 * saved, the user account is optionally updated, the details are saved, the change is logged and
 * the page redirects to the teacher list.
 */
namespace EduPlate
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
	using System.Web.UI;
	
	using BasePlate;

	/// <summary>
	///		UserTeacherEdit 的摘要说明。
	/// </summary>
	public class EduPlate_UserTeacherEdit : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
        protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
		protected System.Web.UI.HtmlControls.HtmlLink textstyle;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		/// <summary>
		/// Holds the linked user account ID, which submit parses when cbEditUser is checked.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbUser_ID;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox tbTeacherNo;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfvTeacherNo;
		protected System.Web.UI.WebControls.TextBox tbTeacherName;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfvTeacherName;
		protected System.Web.UI.WebControls.RadioButtonList rblSex;
		protected System.Web.UI.WebControls.TextBox tbTitle;
		protected System.Web.UI.HtmlControls.HtmlSelect ddlSGradeList;
		protected System.Web.UI.WebControls.TextBox tbSGradeName;
		protected System.Web.UI.HtmlControls.HtmlSelect ddlSubjectList;
		protected System.Web.UI.WebControls.TextBox tbSubjectName;
		protected System.Web.UI.WebControls.CheckBox cbEditUser;
		protected System.Web.UI.WebControls.LinkButton lbnSubmit;
		protected System.Web.UI.WebControls.DropDownList ddlNation;
		protected System.Web.UI.WebControls.TextBox tbIDNum;
		protected System.Web.UI.WebControls.DropDownList ddlZZMM;
		protected System.Web.UI.WebControls.DropDownList ddlEduDegree;
		protected System.Web.UI.WebControls.DropDownList ddlXueWei;
		protected System.Web.UI.WebControls.DropDownList ddlTeacherRank;
		protected System.Web.UI.WebControls.TextBox tbMPhone;
		protected System.Web.UI.WebControls.TextBox tbTel;
		protected System.Web.UI.WebControls.TextBox tbAddress;
		protected System.Web.UI.WebControls.TextBox tbPostCode;
	
		public int CheckMID = 201;
		private int MID = -1;
		private int OID = -1;
		/// <summary>
		/// Teacher key from the query string; -1 when it is absent.
		/// </summary>
		public int ID = -1;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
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
			
			// The submit button is enabled only with the right for module 201 at level 2, and this
			// is rechecked on every request.
			lbnSubmit.Enabled = ICheck.CheckRight(CheckMID,2,true);

			if(!IsPostBack)
			{
				string Title = BasePlate.Module.ModuleName_Get(MID);
				if(Title != null)
					lbTitle.Text = Title + "--修改教师信息";

				// The lists must be bound before InitInfo, which selects items in them.
				InitDDLSGrade();
				InitDDLSubject();
				InitDDL();
				InitInfo();
			}		

		}
		
		#region 初始化列表
		private void InitDDLSGrade()
		{
			ddlSGradeList.DataSource = eduOrganization.SGrade_GetList(0);
			ddlSGradeList.DataValueField = "SGrade_ID";
			ddlSGradeList.DataTextField = "SGradeName";
			ddlSGradeList.DataBind();

			ListItem liDefa = new ListItem("","-1");
			// The blank first item with value -1 stands for no grade.
			ddlSGradeList.Items.Insert(0,liDefa);
		}

		private void InitDDLSubject()
		{
			ddlSubjectList.DataSource = eduCourse.Subject_GetList(ICurrent.Unit_ID);
			ddlSubjectList.DataValueField = "Subject_ID";
			ddlSubjectList.DataTextField = "SubjectName";
			ddlSubjectList.DataBind();

			ListItem liDefa = new ListItem("","-1");
			ddlSubjectList.Items.Insert(0,liDefa);
		}

		/// <summary>
		/// Each lookup list gets a blank first item with value -1, so submit parses -1 when nothing
		/// is chosen.
		/// </summary>
		private void InitDDL()
		{
			ddlNation.DataSource = eduUsers.Nation_GetList();
			ddlNation.DataTextField = "Name";
			ddlNation.DataValueField = "ID";
			ddlNation.DataBind();
			ddlNation.Items.Insert(0,new ListItem("","-1"));

			ddlZZMM.DataSource = eduUsers.ZZMM_GetList();
			ddlZZMM.DataTextField = "Name";
			ddlZZMM.DataValueField = "ID";
			ddlZZMM.DataBind();
			ddlZZMM.Items.Insert(0,new ListItem("","-1"));

			ddlEduDegree.DataSource = eduUsers.EduDegree_GetList();
			ddlEduDegree.DataTextField = "Name";
			ddlEduDegree.DataValueField = "ID";
			ddlEduDegree.DataBind();
			ddlEduDegree.Items.Insert(0,new ListItem("","-1"));

			ddlXueWei.DataSource = eduUsers.XueWei_GetList();
			ddlXueWei.DataTextField = "Name";
			ddlXueWei.DataValueField = "ID";
			ddlXueWei.DataBind();
			ddlXueWei.Items.Insert(0,new ListItem("","-1"));

			ddlTeacherRank.DataSource = eduUsers.TeacherRank_GetList();
			ddlTeacherRank.DataTextField = "Name";
			ddlTeacherRank.DataValueField = "ID";
			ddlTeacherRank.DataBind();
			ddlTeacherRank.Items.Insert(0,new ListItem("","-1"));
		}
		#endregion

		#region 取得人事信息
		private void InitInfo()
		{
			SqlDataReader dr = eduUsers.TeacherInfo_GetSingle(ID);
			if(dr.Read())
			{
				string TeacherName = dr["TeacherName"].ToString();
				string TeacherNo = dr["TeacherNo"].ToString();
				string Sex = dr["Sex"].ToString();

				tbTeacherName.Text = TeacherName;
				tbTeacherNo.Text = TeacherNo;
				// Blank sex is skipped because a SelectedValue that is not in the list throws.
				if(Sex.Trim().Length > 0)
					rblSex.SelectedValue = Sex;
				tbTitle.Text = dr["Title"].ToString();

				// Subject and grade are stored by name: the name fills the text box that submit
				// saves, and the select is matched by display text, with the first equal item
				// chosen.
				string SubjectName = dr["SubjectName"].ToString().Trim();
				if(SubjectName.Length > 0)
				{
					tbSubjectName.Text = SubjectName;

					for(int i=0; i<ddlSubjectList.Items.Count; i++)
					{
						if(ddlSubjectList.Items[i].Text == SubjectName)
						{
							ddlSubjectList.Items[i].Selected = true;
							break;
						}
					}
				}

				// Same name-based matching as the subject above.
				string SGradeName = dr["SGradeName"].ToString().Trim();
				if(SGradeName.Length > 0)
				{
					tbSGradeName.Text = SGradeName;

					for(int i=0; i<ddlSGradeList.Items.Count; i++)
					{
						if(ddlSGradeList.Items[i].Text == SGradeName)
						{
							ddlSGradeList.Items[i].Selected = true;
							break;
						}
					}
				}

				tbUser_ID.Value = dr["User_ID"].ToString();

				// The view is logged only when the teacher row exists.
				OperateLog.OperateLog_Add(false,2,"查看了教师\"" + TeacherName + "(ID:" + ID.ToString() + "编号:" + TeacherNo + ")\"的人事信息");
			}
			dr.Close();

			// The same reader variable is reused for the detail row after the first reader is
			// closed.
			dr = eduUsers.TeacherDetailInfo_GetSingle(ID);
			if(dr.Read())
			{
				// A DBNull column gives an empty string, so empty IDs leave the blank -1 item
				// selected.
				string Nation_ID = dr["Nation_ID"].ToString();
				if(Nation_ID.Length > 0)
					ddlNation.SelectedValue = Nation_ID;

				string ZZMM_ID = dr["ZZMM_ID"].ToString();
				if(ZZMM_ID.Length > 0)
					ddlZZMM.SelectedValue = ZZMM_ID;

				string EduDegree_ID = dr["EduDegree_ID"].ToString();
				if(EduDegree_ID.Length > 0)
					ddlEduDegree.SelectedValue = EduDegree_ID;

				string XueWei_ID = dr["XueWei_ID"].ToString();
				if(XueWei_ID.Length > 0)
					ddlXueWei.SelectedValue = XueWei_ID;

				string TeacherRank_ID = dr["TeacherRank_ID"].ToString();
				if(TeacherRank_ID.Length > 0)
					ddlTeacherRank.SelectedValue = TeacherRank_ID;

				tbIDNum.Text = dr["IDNum"].ToString();
				tbAddress.Text = dr["Address"].ToString();
				tbPostCode.Text = dr["PostCode"].ToString();
				tbMPhone.Text = dr["MPhone"].ToString();
				tbTel.Text = dr["Tel"].ToString();
				// Photo and Remark have no controls here; keeping them in ViewState lets submit
				// save them back unchanged instead of blank.
				this.ViewState["Photo"] = dr["Photo"].ToString();
				this.ViewState["ReMark"] = dr["Remark"].ToString();
			}
			dr.Close();
		}
		#endregion

		#region 保存人事信息
		protected void lbnSubmit_Click(object sender, System.EventArgs e)
		{
			string TeacherNo = this.tbTeacherNo.Text.Trim();
			string TeacherName = this.tbTeacherName.Text.Trim();
			// Requires a selected sex; SelectedItem is null otherwise.
			int Sex = int.Parse(rblSex.SelectedItem.Value);
			string Title = tbTitle.Text.Trim();
			string SubjectName = tbSubjectName.Text.Trim();
			string SGradeName = tbSGradeName.Text.Trim();

			// A blank lookup choice arrives as -1.
			int Nation_ID = int.Parse(ddlNation.SelectedValue);
			int ZZMM_ID = int.Parse(ddlZZMM.SelectedValue);
			int EduDegree_ID = int.Parse(ddlEduDegree.SelectedValue);
			int XueWei_ID = int.Parse(ddlXueWei.SelectedValue);
			int TeacherRank_ID = int.Parse(ddlTeacherRank.SelectedValue);

			string IDNum = tbIDNum.Text.Trim();
			// Accepts an empty ID number or one with 15 or 18 characters. For example, 16
			// characters writes an alert script into the response and saves nothing.
			if(IDNum.Length > 0 && IDNum.Length != 15 && IDNum.Length != 18)
			{
				Response.Write("<script>alert('请填入15或18位身份证号，也可置空！');</script>");
				tbIDNum.Focus();
			}
			else
			{
				string Address = tbAddress.Text.Trim();
				string PostCode = tbPostCode.Text.Trim();
				// Accepts an empty postcode or one with exactly 6 characters.
				if(PostCode.Length > 0 && PostCode.Length != 6)
				{
					Response.Write("<script>alert('请填入6位邮政编码，也可置空！');</script>");
					tbPostCode.Focus();
				}
				else
				{
					string MPhone = tbMPhone.Text.Trim();
					string Tel = tbTel.Text.Trim();

					// Basic info is saved before the optional account sync and the detail save.
					eduUsers.TeacherInfo_Save(ID,TeacherNo,TeacherName,Sex,Title,SubjectName,SGradeName);

					if(this.cbEditUser.Checked)
					{
						// Nick, QQ, MSN and Email are read back from the current account and
						// passed through unchanged, so only name, teacher number, sex and phones
						// come from this form. If the account row is missing, they are saved as
						// empty strings.
						int User_ID = int.Parse(tbUser_ID.Value);
						string Nick = "";
						string QQ = "";
						string MSN = "";
						string Email = "";

						SqlDataReader dr = Users.UserInfo_GetSingle(User_ID);
						if(dr.Read())
						{
							Nick = dr["Nick"].ToString();
							QQ = dr["QQ"].ToString();
							MSN = dr["MSN"].ToString();
							Email = dr["Email"].ToString();
						}
						dr.Close();

						Users.UserInfo_Save(User_ID,TeacherName,Nick,TeacherNo,Sex,QQ,MSN,Email,Tel,MPhone);
					}

					string Photo = "";
					// ViewState holds no entries when the detail row was absent, so Photo and
					// Remark fall back to empty strings.
					if(this.ViewState["Photo"] != null)
						Photo = this.ViewState["Photo"].ToString();

					string ReMark = "";
					if(this.ViewState["ReMark"] != null)
						ReMark = this.ViewState["ReMark"].ToString();

					eduUsers.TeacherDetail_Save(ID,Nation_ID,ZZMM_ID,EduDegree_ID,
						XueWei_ID,TeacherRank_ID,Address,PostCode,
						MPhone,Tel,IDNum,ReMark,Photo);

					OperateLog.OperateLog_Add(false,4,"修改了教师\"" + TeacherName + "(ID:" + ID.ToString() + "编号:" + TeacherNo + ")\"的人事信息");
					
					// Returns to the teacher list and passes OID as its ID parameter.
					Response.Redirect("UserTeacher.aspx?MID=" + MID.ToString() + "&ID=" + OID.ToString());
				}
			}
		}
		#endregion
	}
}
