/*
 * Shows one teacher's class-and-course teaching assignments within an organization and lets a user
 * add or delete them. Page_Load reads the module (MID), teacher user (ID) and organization (OID)
 * from the query string and checks the edit right. On first load it then fills the teacher's
 * details, the assignment grid and three chained drop-down lists: grade, then class, then course.
 * The teacher's default subject and grade, read once in InitInfo, preselect the grade and course
 * lists. Adding or deleting writes an operation-log entry and redirects to the same URL, so the
 * next request is a fresh first load that rebuilds everything.
 */
namespace EduPlate
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
	using System.Web.UI;
	
	using BasePlate;

	/// <summary>
	///		RenkeTeacherEdit 的摘要说明。
	/// </summary>
	public class EduPlate_RenkeTeacherEdit : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
        protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
		protected System.Web.UI.HtmlControls.HtmlLink textstyle;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Label lbLoginID;
		protected System.Web.UI.WebControls.TextBox tbLoginID;
		protected System.Web.UI.WebControls.Label lbUserName;
		protected System.Web.UI.WebControls.TextBox tbUserName;
		protected System.Web.UI.WebControls.DataGrid dgCCTList;
		protected System.Web.UI.WebControls.DropDownList ddlGradeList;
		protected System.Web.UI.WebControls.DropDownList ddlClassList;
		protected System.Web.UI.WebControls.DropDownList ddlCourseList;
		protected System.Web.UI.WebControls.LinkButton lbnAdd;
		protected System.Web.UI.WebControls.LinkButton lbnBack;

		/// <summary>
		/// Module number passed to ICheck.CheckRight together with 2; the result gates the Add
		/// button.
		/// </summary>
		public int CheckMID = 221;
		/// <summary>
		/// MID, ID and OID stay -1 unless the query string supplies them.
		/// </summary>
		private int MID = -1;
		private int ID = -1;
		private int OID = -1;
		public bool IsUpdateRight = false;
		/// <summary>
		/// Filled only by InitInfo, which runs only on first load, so on postbacks both keep their
		/// empty defaults.
		/// </summary>
		private string Subject_ID = "";
		private string SGrade_ID = "";
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(Request.QueryString["MID"] != null)
			{
				// int.Parse throws FormatException for a non-numeric query value.
				MID = int.Parse(Request.QueryString["MID"]);
			}			

			if(Request.QueryString["ID"] != null)
			{
				ID = int.Parse(Request.QueryString["ID"]);
			}

			if(Request.QueryString["OID"] != null)
			{
				OID = int.Parse(Request.QueryString["OID"]);
			}
			
			IsUpdateRight = ICheck.CheckRight(CheckMID,2,true);
			// Reset on every request from the right check; InitDDLCourse may then turn it off
			// again when no course can be chosen.
			lbnAdd.Enabled = IsUpdateRight;

			if(!IsPostBack)
			{
				string Title = "";
				string ModuleName = BasePlate.Module.ModuleName_Get(MID);
				if(ModuleName != null)
					Title = ModuleName;

                // If the organization row is missing, the title is just the module name.
                SqlDataReader dr = Organization.OrgInfo_GetSingle(OID);
                if (dr.Read())
                {
                    Title += "--" + dr["OrganizationName"].ToString();
                }
                dr.Close();

				lbTitle.Text = Title;

				InitInfo();

				// Logged after InitInfo so that tbUserName already holds the teacher's name.
				OperateLog.OperateLog_Add(false,0,"查看了\"" + tbUserName.Text + "\"的任课列表");

				InitDG();
				// The order matters: the selected grade decides the class list, and the selected
				// class decides the course list.
				InitDDLGrade();
				InitDDLClass();
				InitDDLCourse();
			}		

		}

		#region 初始化教师相关信息
		/// <summary>
		/// Loads the login ID and name into hidden-style text boxes and labels, then reads the
		/// organization's default subject and grade keys used to preselect the lists.
		/// </summary>
		private void InitInfo()
		{
			SqlDataReader dr;
			dr = Users.UserInfo_GetSingle(ID);
			if(dr.Read())
			{
				tbLoginID.Text = dr["LoginID"].ToString();
				tbUserName.Text = dr["UserName"].ToString();
				lbLoginID.Text = "帐 号：" + dr["LoginID"].ToString();
				lbUserName.Text = "姓 名：" + dr["UserName"].ToString();
			}
			dr.Close();

			// Empty column values are skipped, so the defaults stay as empty strings.
			dr = eduOrganization.TeacherOrgInfo_GetSingle(this.OID);
			if(dr.Read())
			{
				if(dr["Subject_ID"].ToString().Length > 0)
				{
					this.Subject_ID = dr["Subject_ID"].ToString();
				}

				if(dr["SGrade_ID"].ToString().Length > 0)
				{
					this.SGrade_ID = dr["SGrade_ID"].ToString();
				}
			}
			dr.Close();
		}
		#endregion

		#region 初始化任课列表
		private void InitDG()
		{
			dgCCTList.DataSource = eduRenke.TeacherRenke_GetList(ID,-1);
			// True selects numbered page links, false selects previous/next links.
			dgCCTList.PagerStyle.Mode = IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev;
			dgCCTList.PageSize = IInterface.PageSize;
			dgCCTList.DataBind();
		}
		#endregion

		#region 初始化年级列表
		private void InitDDLGrade()
		{
			DataTable dtGrade = eduOrganization.GradeOrg_GetList(BasePlate.ICurrent.Unit_ID);
			this.ddlGradeList.DataSource = dtGrade;
			this.ddlGradeList.DataValueField = "Organization_ID";
			this.ddlGradeList.DataTextField = "OrganizationName";
			this.ddlGradeList.DataBind();

			// Selects the first grade whose SGrade_ID matches the teacher's and stops; with no
			// match the list keeps its default selection.
			for(int i = 0; i<dtGrade.Rows.Count; i++)
				
			{
				if(dtGrade.Rows[i]["SGrade_ID"].ToString() == this.SGrade_ID)
				{
					this.ddlGradeList.SelectedIndex = i;
					return;
				}
			}
		}
		#endregion

		#region 初始化班级列表
		private void InitDDLClass()
		{
			int Grade_ID = -1;
			// A DropDownList reports index 0 whenever it has items, so Grade_ID stays -1 only when
			// the grade list is empty.
			if(this.ddlGradeList.SelectedIndex >= 0)
			{
				Grade_ID = int.Parse(this.ddlGradeList.SelectedItem.Value);
			}
			this.ddlClassList.DataSource = IEdu.AllClass_GetList(Grade_ID,BasePlate.ICurrent.Unit_ID);
			this.ddlClassList.DataValueField = "Organization_ID";
			this.ddlClassList.DataTextField = "OrganizationName";
			this.ddlClassList.DataBind();

			// The course list depends on the class, so it is rebuilt whenever the classes are.
			InitDDLCourse();
		}
		#endregion

		#region 初始化课程列表
		private void InitDDLCourse()
		{
			int iClsId = -1;
			if(this.ddlClassList.SelectedIndex >= 0)
			{
				iClsId = int.Parse(this.ddlClassList.SelectedItem.Value);
			}

			DataTable dtCourse = eduRenke.LeaveCourse_GetList(iClsId);
			this.ddlCourseList.DataSource = dtCourse;
			this.ddlCourseList.DataValueField = "Course_ID";
			this.ddlCourseList.DataTextField = "CourseName";
			this.ddlCourseList.DataBind();

			for(int i = 0; i < dtCourse.Rows.Count; i++)
			{
				if(dtCourse.Rows[i]["Subject_ID"].ToString() == this.Subject_ID)
				{
					this.ddlCourseList.SelectedIndex = i;
					break;
				}
			}

			// Binary & on bools, with >= binding first: Add stays enabled only if it already was
			// and the course list has an item. For example, right granted and zero courses gives
			// true & false = false.
			this.lbnAdd.Enabled = this.lbnAdd.Enabled & this.ddlCourseList.SelectedIndex>=0;
		}
		#endregion

		#region 年级列表改变时事件
		protected void ddlGradeList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			InitDDLClass();
		}
		#endregion

		#region 班级列表改变时事件
		protected void ddlClassList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			InitDDLCourse();
		}
		#endregion

		#region 任课列表内操作
		/// <summary>
		/// Handles grid row commands; only Delete changes data, but every command on a data row
		/// reloads the page.
		/// </summary>
		protected void dgCCTList_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Header, footer and pager rows have ItemIndex -1 and are ignored.
			if(e.Item.ItemIndex >= 0)
			{
				switch(e.CommandName)
				{
					case "Delete":
						string ClassName = "";
						string CourseName = "";
						Label lbClassName = (Label)e.Item.FindControl("lbClassName");
						if(lbClassName != null)
						{
							ClassName = lbClassName.Text;
						}
						Label lbCourseName = (Label)e.Item.FindControl("lbCourseName");
						if(lbCourseName != null)
						{
							CourseName = lbCourseName.Text;
						}
						// The log entry uses the row's displayed class and course names and is
						// written before the delete.
						BasePlate.OperateLog.OperateLog_Add(false,5,"删除了" + tbUserName.Text + "的任课(班级:" + ClassName + " 课程:" + CourseName + ")");
				
						int Class_ID = -1;
						int Course_ID = -1;
						Label lbClass_ID = (Label)e.Item.FindControl("lbClass_ID");
						if(lbClass_ID != null)
						{
							// An ID label that is missing leaves -1 for that ID.
							Class_ID = int.Parse(lbClass_ID.Text);
						}
						Label lbCourse_ID = (Label)e.Item.FindControl("lbCourse_ID");
						if(lbCourse_ID != null)
						{
							Course_ID = int.Parse(lbCourse_ID.Text);
						}

						eduRenke.CCT_Delete(Class_ID,Course_ID,ID);
						break;
					default:
						break;
				}
				// Redirecting to the raw URL turns the next request into a first load, so the grid
				// and lists are rebuilt.
				Response.Redirect(Request.RawUrl);
			}
		}

		protected void dgCCTList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// Changing the page only takes effect when the grid is bound again.
			dgCCTList.CurrentPageIndex = e.NewPageIndex;
			InitDG();
		}
		#endregion

		#region 添加新任课
		protected void lbnAdd_Click(object sender, System.EventArgs e)
		{
			// Both lists need a selected item here; SelectedItem is null when a list is empty.
			int Class_ID = int.Parse(this.ddlClassList.SelectedItem.Value);
			int Course_ID = int.Parse(this.ddlCourseList.SelectedItem.Value);
			eduRenke.CCT_Add(Class_ID,Course_ID,ID);

			// The class is logged as the grade text joined to the class text.
			OperateLog.OperateLog_Add(false,3,"为" + tbUserName.Text + "添加了任课(班级:" + this.ddlGradeList.SelectedItem.Text + this.ddlClassList.SelectedItem.Text + " 课程:" + this.ddlCourseList.SelectedItem.Text + ")");
			Response.Redirect(Request.RawUrl);
		}
		#endregion

		#region 点击后退按钮
		protected void lbnBack_Click(object sender, System.EventArgs e)
		{
			// Returns to the list page and passes OID there as ID.
			Response.Redirect("RenkeTeacher.aspx?MID=" + MID.ToString() + "&ID=" + OID.ToString());
		}
		#endregion
	}
}
