/*
 * Shows one student's record in a read-only web form and navigates to related pages. Page_Load
 * reads MID, ID, Class_ID and Student_ID from the query string, checks them against the signed-in
 * user's type, and resolves a class and a student. On first load it fills the student dropdown and
 * calls InitInfo to fill the labels. When ID is positive, InitInfo overlays the pre-edit values
 * from one edit-log record and highlights every cell that differs; otherwise it binds the
 * student's related lists and XML blocks. Because a new page object handles each request, the int
 * fields below start at -1 on every request and are rebuilt by Page_Load before any click handler
 * reads them.
 */
namespace EduPlate.EduPlate
{

	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///		XJView 的摘要说明。
	/// </summary>
	/// <exclude/>
	public class XJView : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Label lbStudentNo;
		protected System.Web.UI.WebControls.Label lbXJNo;
		protected System.Web.UI.WebControls.Label lbClass;
		protected System.Web.UI.WebControls.Label lbJG;
		protected System.Web.UI.WebControls.Label lbIDNum;
		protected System.Web.UI.WebControls.Label lbAddress;
		protected System.Web.UI.WebControls.Label lbPostCode;
		protected System.Web.UI.WebControls.Label lbJD;
		protected System.Web.UI.WebControls.Label lbHJAddress;
		protected System.Web.UI.WebControls.Label lbHJPostCode;
		protected System.Web.UI.WebControls.Label lbHJJD;
		protected System.Web.UI.WebControls.Label lbTel1;
		protected System.Web.UI.WebControls.Label lbTel2;
		protected System.Web.UI.WebControls.Label lbTel3;
		protected System.Web.UI.WebControls.Label lbRTDate;
		protected System.Web.UI.WebControls.Label lbRTPlace;
		protected System.Web.UI.WebControls.Label lbTYNo;
		protected System.Web.UI.WebControls.Label lbMilitoryNo;
		protected System.Web.UI.WebControls.Label lbRemark1;
		protected System.Web.UI.WebControls.Label lbRemark2;
		protected System.Web.UI.WebControls.Label lbRemark3;
		protected System.Web.UI.WebControls.Label lbRemark4;
		protected System.Web.UI.WebControls.Label lbRemark5;
		protected System.Web.UI.WebControls.Label lbRemark;
		protected System.Web.UI.WebControls.Image imgPhoto;
		protected System.Web.UI.WebControls.Label lbIsJieDu;
		protected System.Web.UI.WebControls.Label lbIsJS;
		protected System.Web.UI.WebControls.Label lbSex;
		protected System.Web.UI.WebControls.Label lbIsCJ;
		protected System.Web.UI.WebControls.Label lbIsNY;
		protected System.Web.UI.WebControls.Label lbIsJW;
		protected System.Web.UI.WebControls.Label lbNation;
		protected System.Web.UI.WebControls.Label lbHKType;
		protected System.Web.UI.WebControls.Label lbZZMM;
		protected System.Web.UI.WebControls.Label lbHobby;
		protected System.Web.UI.WebControls.Label lbZW;
		protected System.Web.UI.WebControls.DropDownList ddlStudent;
		protected System.Web.UI.WebControls.DataList dlFM;
		protected System.Web.UI.WebControls.DataList dlRList;
		protected System.Web.UI.WebControls.DataList dlPList;
		protected System.Web.UI.WebControls.Xml xmlYD;
		protected System.Web.UI.WebControls.Xml xmlJS;
		protected System.Web.UI.WebControls.Xml xmlInInfo;
		protected System.Web.UI.WebControls.Xml xmlOutInfo;
		protected System.Web.UI.WebControls.LinkButton lbnEdit;
		protected System.Web.UI.WebControls.LinkButton lbnEditLog;
		protected System.Web.UI.HtmlControls.HtmlTable tbEdit;
		protected System.Web.UI.HtmlControls.HtmlTable tbEditLog;
		protected System.Web.UI.HtmlControls.HtmlTable tbBack;
		protected System.Web.UI.HtmlControls.HtmlGenericControl div1;
		protected System.Web.UI.WebControls.LinkButton lbnBack;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbOriginPath;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdStudentNo;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdXJNo;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdIsJieDu;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdIsJS;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdSex;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdNation;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdJG;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdIsJW;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdIsNY;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdHKType;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdIDNum;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdIsCJ;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdAddress;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdPostCode;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdJD;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdHJAddress;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdHJPostCode;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdHJJD;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdTel1;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdTel2;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdTel3;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdZZMM;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdRT;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdTYNo;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdMilitoryNo;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdHobby;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdZW;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdRemark;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdPhoto;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdRemark1;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdRemark2;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdRemark3;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdRemark4;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdRemark5;

		/// <summary>
		/// Request-scoped ids with -1 meaning "not supplied"; Page_Load sets them from the query
		/// string or the user's profile, and the handlers and InitInfo read them afterwards.
		/// </summary>
		int MID = -1;
		int Student_ID = -1;
		int SID = -1;
		int Class_ID = -1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面

			if (Request.QueryString["MID"] != null)
			{
				// int.Parse throws on a value that is not an integer, so only numeric MID values
				// get past this point; without the parameter, the module check below receives -1.
				MID = int.Parse(Request.QueryString["MID"].ToString());
			}
			BasePlate.ICheck.CheckModule(MID, true);

			// 修改记录ID
			if (Request.QueryString["ID"] != null)
			{
				// SID is the edit-log record id; any positive value switches the page into
				// edit-record view, both here (title and hidden tables) and in InitInfo (diff
				// highlighting).
				SID = int.Parse(Request.QueryString["ID"].ToString());
			}
			// 教学班级ID
			if (Request.QueryString["Class_ID"] != null)
			{
				Class_ID = int.Parse(Request.QueryString["Class_ID"].ToString());
			}

			// 学生ID
			if (Request.QueryString["Student_ID"] != null)
			{
				Student_ID = int.Parse(Request.QueryString["Student_ID"].ToString());
				// A Student_ID from the query string is accepted for user types 5 and 6 only when
				// it matches the student tied to the current user, or to that user's linked child;
				// on a mismatch Response.End stops the request before anything is bound.
				if ((BasePlate.ICurrent.UserType_ID == 5 && Student_ID != IEdu.StudentID_Get(BasePlate.ICurrent.User_ID)) ||
					(BasePlate.ICurrent.UserType_ID == 6 && Student_ID != IEdu.StudentID_Get(IEdu.ChildID_Get(BasePlate.ICurrent.User_ID))))
				{
					Response.Write("对不起！找不到您的学生信息！");
					Response.End();
				}
			}
			else
			{
				// Without Student_ID there is no page to go back to, so the back table is hidden
				// and the class has to be worked out from the current user.
				tbBack.Visible = false;
				if (BasePlate.ICurrent.UserType_ID == 3)
				{
					// For user type 3, the class is taken from the first row whose User_ID matches
					// the current user; with no match, Class_ID stays -1 and the class check
					// further down ends the request.
					DataTable dt = eduRenke.BanZhuRen_GetList();
					DataRow[] dr = dt.Select("User_ID=" + BasePlate.ICurrent.User_ID.ToString());
					if (dr.Length > 0)
					{
						Class_ID = int.Parse(dr[0]["Class_ID"].ToString());
					}
				}
				else
				{
					// Any user type other than 3, 5 or 6 reaches this branch with Student_ID still
					// -1, so the check below always ends the request for such users.
					if (BasePlate.ICurrent.UserType_ID == 5)
					{
						Student_ID = IEdu.StudentID_Get(BasePlate.ICurrent.User_ID);
					}
					else if (BasePlate.ICurrent.UserType_ID == 6)
					{
						Student_ID = IEdu.StudentID_Get(IEdu.ChildID_Get(BasePlate.ICurrent.User_ID));
					}
					if (Student_ID <= 0)
					{
						Response.Write("对不起！找不到您的学生信息！");
						Response.End();
					}

					// The student's class comes from this reader's first row; if there is no row,
					// Class_ID keeps its earlier value, which is -1 unless the query string
					// supplied one.
					SqlDataReader dr = IEdu.StudentInfo_Get(Student_ID);
					if (dr.Read())
					{
						Class_ID = int.Parse(dr["Class_ID"].ToString());
					}
					dr.Close();
				}
				if (Class_ID <= 0)
				{
					Response.Write("对不起！找不到您所在的班级！");
					Response.End();
				}

				// For this module the resolved student is dropped, so on first load the dropdown
				// stays enabled and its first item is selected instead of the user's own record.
				if (MID == 16641)
				{
					Student_ID = -1;
				}
			}

			// 在首次加载页面时执行
			if (!IsPostBack)
			{
				// 将前一个页面的地址保存到viewstate中
				this.ViewState["UrlRefer"] = Request.UrlReferrer;

				// The page title is built from the module name, then replaced with the edit-record
				// wording when SID is positive; the same text goes into the operation log entry
				// further down.
				string m_Name = BasePlate.Module.ModuleName_Get(MID);
				string pTitle = m_Name + " -- 学籍信息";
				// Edit-record view hides div1 and both action tables, so the edit and edit-log
				// buttons cannot be used while pre-edit values are displayed.
				if (SID > 0)	// 查看修改记录
				{
					div1.Visible = false;
					tbEdit.Visible = false;
					tbEditLog.Visible = false;
					pTitle = m_Name + " -- 个人基本信息修改记录";
				}
				lbTitle.Text = pTitle;

				// 设置修改和修改记录按钮显示或隐藏
				if (MID == 206 || MID == 226)
				{
					// For modules 206 and 226, the edit button depends on CheckRight with argument
					// 2; module 207 always disables it; every other module keeps the enabled state
					// set in the markup.
					lbnEdit.Enabled = BasePlate.ICheck.CheckRight(MID, 2, false);
				}
				if (MID == 207)
				{
					lbnEdit.Enabled = false;
				}

				// 将学生列表绑定到下拉框
				InitDDLStudent();
				// 设置当前学生
				if (Student_ID > 0)
				{
					// A known student locks the dropdown. The click handlers test Enabled to
					// decide whether to read the dropdown or the recomputed Student_ID field.
					ddlStudent.SelectedValue = Student_ID.ToString();
					ddlStudent.Enabled = false;
				}
				else if (ddlStudent.Items.Count > 0)
				{
					// After DataBind the dropdown selects its first item by default, so here
					// Student_ID becomes the first student of the class. With an empty list,
					// Student_ID stays -1 and InitInfo runs with -1.
					Student_ID = int.Parse(ddlStudent.SelectedValue);
				}

				// 初始化页面内容
				this.InitInfo();

				// 添加日志记录
				BasePlate.OperateLog.OperateLog_Add(false, 0, "查看了\"" + pTitle + "\"的信息");
			}
		}

		/// <summary>
		/// 将学生列表绑定到下拉框
		/// </summary>
		private void InitDDLStudent()
		{
			// The list contains the students of Class_ID; each item shows StudentName and carries
			// Student_ID as its value, which the handlers parse back with int.Parse.
			this.ddlStudent.DataSource = eduXJ.ZJStudent_GetList(Class_ID);
			this.ddlStudent.DataTextField = "StudentName";
			this.ddlStudent.DataValueField = "Student_ID";
			this.ddlStudent.DataBind();
		}

		/// <summary>
		/// 初始化页面内容
		/// </summary>
		private void InitInfo()
		{
			// Grade_ID stays 0 when the student reader returns no row; that 0 is then passed to
			// the grade lookup used for the remark columns in edit-record view.
			int Grade_ID = 0;
			// 获取学生的学期学籍信息
			SqlDataReader dr = eduXJ.XJStudent_GetSingle(Student_ID);
			// Only the first row is used. If there is no row, every label keeps its previous text,
			// which matters when the dropdown handler calls InitInfo again for another student.
			if (dr.Read())
			{
				this.lbStudentNo.Text = dr["StudentNo"].ToString();
				this.lbXJNo.Text = dr["XJNo"].ToString();
				Grade_ID = int.Parse(dr["Grade_ID"].ToString());
				this.lbClass.Text = IEdu.ClassName_Get(int.Parse(dr["Class_ID"].ToString()));
				this.lbJG.Text = dr["JG"].ToString();
				this.lbIDNum.Text = dr["IDNum"].ToString();
				this.lbAddress.Text = dr["Address"].ToString();
				this.lbPostCode.Text = dr["PostCode"].ToString();
				this.lbJD.Text = dr["JD"].ToString();
				this.lbHJAddress.Text = dr["HJAddress"].ToString();
				this.lbHJPostCode.Text = dr["HJPostCode"].ToString();
				this.lbHJJD.Text = dr["HJJD"].ToString();
				this.lbTel1.Text = dr["Tel"].ToString();
				this.lbTel2.Text = dr["Tel2"].ToString();
				this.lbTel3.Text = dr["Tel3"].ToString();
				this.lbRTDate.Text = dr["RTDate"].ToString();
				this.lbRTPlace.Text = dr["RTPlace"].ToString();
				this.lbTYNo.Text = dr["TYNo"].ToString();
				this.lbMilitoryNo.Text = dr["MilitoryNo"].ToString();
				this.lbHobby.Text = dr["Hobby"].ToString();
				this.lbZW.Text = dr["ZW"].ToString();
				this.lbRemark1.Text = dr["Remark1"].ToString();
				this.lbRemark2.Text = dr["Remark2"].ToString();
				this.lbRemark3.Text = dr["Remark3"].ToString();
				this.lbRemark4.Text = dr["Remark4"].ToString();
				this.lbRemark5.Text = dr["Remark5"].ToString();
				this.lbRemark.Text = dr["Remark"].ToString();
				// A bit column renders as "True" or "False" through ToString, and DBNull renders
				// as an empty string, so only a true value shows the yes label.
				this.lbIsCJ.Text = (dr["IsCJ"].ToString()=="True"?"是":"否");

				// 在校状态
				string sIsJieDu = "普通";
				// Values "1" and "2" pick the two specific labels; any other value, including an
				// empty one, keeps the default label set just above.
				if (dr["IsJieDu"].ToString() == "1") sIsJieDu = "本市借读";
				if (dr["IsJieDu"].ToString() == "2") sIsJieDu = "外省借读";
				this.lbIsJieDu.Text = sIsJieDu;
				this.lbIsJS.Text = (dr["IsJS"].ToString() == "True" ? "是" : "否");
				// 性别
				this.lbSex.Text = (dr["Sex"].ToString() == "2"?"女":"男");
				// 户口性质
				this.lbIsNY.Text = (dr["IsNY"].ToString() == "1"?"农业":"非农业");
				this.lbIsJW.Text = (dr["IsJW"].ToString() == "1"?"是":"否");

				// A NULL column renders as an empty string, so the name lookup and int.Parse run
				// only when an id is present; otherwise the label is left unchanged.
				if (dr["Nation_ID"].ToString().Length > 0)
				{
					// 民族
					this.lbNation.Text = eduXJ.NationName_Get(int.Parse(dr["Nation_ID"].ToString()));
				}
				if (dr["ZZMM_ID"].ToString().Length > 0)
				{
					// 政治面貌
					this.lbZZMM.Text = eduXJ.ZZMMName_Get(int.Parse(dr["ZZMM_ID"].ToString()));
				}
				if (dr["HKType_ID"].ToString().Length > 0)
				{
					// 户口类型
					this.lbHKType.Text = eduXJ.HKTypeName_Get(int.Parse(dr["HKType_ID"].ToString()));
				}

				// 学生照片
				if (dr["Photo"].ToString().Length > 0)
				{
					// ApplicationPath "/" becomes "" so the URL does not start with "//". For
					// example, with "/edu" and Photo "a.jpg" the image URL is
					// "/edu/UpLoad/StuPhoto/a.jpg" and the hidden field gets
					// "/edu/UpLoad/StuPhoto/_a.jpg".
					string sApp = Request.ApplicationPath;
					if (sApp == "/") sApp = "";
					this.imgPhoto.ImageUrl = sApp + "/UpLoad/StuPhoto/" + dr["Photo"].ToString();
					tbOriginPath.Value = sApp + "/UpLoad/StuPhoto/_" + dr["Photo"].ToString();
				}
				else
				{
					// With no photo, a placeholder image is shown and the hidden path is cleared.
					// The edit-record comparison below relies on an empty hidden path meaning "no
					// current photo".
					this.imgPhoto.ImageUrl = "../images/spacer.gif";
					tbOriginPath.Value = "";
				}

			}
			dr.Close();

			// Edit-record view: the labels already hold the current values, so each field is
			// compared with the stored pre-edit value; when they differ, the label gets the old
			// value and its cell gets the #ffffcc background.
			if (SID > 0)
			{
				dr = eduXJ.XJStuDetail_GetInfo(SID);
				// The record is applied only if it belongs to the displayed student. An ID whose
				// record belongs to another student leaves the current values shown with no
				// highlighting.
				if (dr.Read() && dr["Student_ID"].ToString() == Student_ID.ToString())
				{
					// 操作前的信息
					if (this.lbStudentNo.Text != dr["XJStudentNo"].ToString())
					{
						this.lbStudentNo.Text = dr["XJStudentNo"].ToString();
						tdStudentNo.BgColor = "#ffffcc";
					}
					if (this.lbXJNo.Text != dr["XJNo"].ToString())
					{
						this.lbXJNo.Text = dr["XJNo"].ToString();
						tdXJNo.BgColor = "#ffffcc";
					}
					if (this.lbJG.Text != dr["JG"].ToString())
					{
						this.lbJG.Text = dr["JG"].ToString();
						tdJG.BgColor = "#ffffcc";
					}
					if (this.lbIDNum.Text != dr["IDNum"].ToString())
					{
						this.lbIDNum.Text = dr["IDNum"].ToString();
						tdIDNum.BgColor = "#ffffcc";
					}
					if (this.lbAddress.Text != dr["Address"].ToString())
					{
						this.lbAddress.Text = dr["Address"].ToString();
						tdAddress.BgColor = "#ffffcc";
					}
					if (this.lbPostCode.Text != dr["PostCode"].ToString())
					{
						this.lbPostCode.Text = dr["PostCode"].ToString();
						tdPostCode.BgColor = "#ffffcc";
					}
					if (this.lbJD.Text != dr["JD"].ToString())
					{
						this.lbJD.Text = dr["JD"].ToString();
						tdJD.BgColor = "#ffffcc";
					}
					if (this.lbHJAddress.Text != dr["HJAddress"].ToString())
					{
						this.lbHJAddress.Text = dr["HJAddress"].ToString();
						tdHJAddress.BgColor = "#ffffcc";
					}
					if (this.lbHJPostCode.Text != dr["HJPostCode"].ToString())
					{
						this.lbHJPostCode.Text = dr["HJPostCode"].ToString();
						tdHJPostCode.BgColor = "#ffffcc";
					}
					if (this.lbHJJD.Text != dr["HJJD"].ToString())
					{
						this.lbHJJD.Text = dr["HJJD"].ToString();
						tdHJJD.BgColor = "#ffffcc";
					}
					if (this.lbTel1.Text != dr["Tel"].ToString())
					{
						this.lbTel1.Text = dr["Tel"].ToString();
						tdTel1.BgColor = "#ffffcc";
					}
					if (this.lbTel2.Text != dr["Tel2"].ToString())
					{
						this.lbTel2.Text = dr["Tel2"].ToString();
						tdTel2.BgColor = "#ffffcc";
					}
					if (this.lbTel3.Text != dr["Tel3"].ToString())
					{
						this.lbTel3.Text = dr["Tel3"].ToString();
						tdTel3.BgColor = "#ffffcc";
					}
					// RTDate and RTPlace both highlight the single tdRT cell, so a change in
					// either one marks the shared cell.
					if (this.lbRTDate.Text != dr["RTDate"].ToString())
					{
						this.lbRTDate.Text = dr["RTDate"].ToString();
						tdRT.BgColor = "#ffffcc";
					}
					if (this.lbRTPlace.Text != dr["RTPlace"].ToString())
					{
						this.lbRTPlace.Text = dr["RTPlace"].ToString();
						tdRT.BgColor = "#ffffcc";
					}
					if (this.lbTYNo.Text != dr["TYNo"].ToString())
					{
						this.lbTYNo.Text = dr["TYNo"].ToString();
						tdTYNo.BgColor = "#ffffcc";
					}
					if (this.lbMilitoryNo.Text != dr["MilitoryNo"].ToString())
					{
						this.lbMilitoryNo.Text = dr["MilitoryNo"].ToString();
						tdMilitoryNo.BgColor = "#ffffcc";
					}
					if (this.lbHobby.Text != dr["Hobby"].ToString())
					{
						this.lbHobby.Text = dr["Hobby"].ToString();
						tdHobby.BgColor = "#ffffcc";
					}
					if (this.lbZW.Text != dr["ZW"].ToString())
					{
						this.lbZW.Text = dr["ZW"].ToString();
						tdZW.BgColor = "#ffffcc";
					}
					if (this.lbRemark1.Text != dr["Remark1"].ToString())
					{
						this.lbRemark1.Text = dr["Remark1"].ToString();
						tdRemark1.BgColor = "#ffffcc";
					}
					if (this.lbRemark2.Text != dr["Remark2"].ToString())
					{
						this.lbRemark2.Text = dr["Remark2"].ToString();
						tdRemark2.BgColor = "#ffffcc";
					}
					if (this.lbRemark3.Text != dr["Remark3"].ToString())
					{
						this.lbRemark3.Text = dr["Remark3"].ToString();
						tdRemark3.BgColor = "#ffffcc";
					}
					if (this.lbRemark4.Text != dr["Remark4"].ToString())
					{
						this.lbRemark4.Text = dr["Remark4"].ToString();
						tdRemark4.BgColor = "#ffffcc";
					}
					if (this.lbRemark5.Text != dr["Remark5"].ToString())
					{
						this.lbRemark5.Text = dr["Remark5"].ToString();
						tdRemark5.BgColor = "#ffffcc";
					}
					if (this.lbRemark.Text != dr["Remark"].ToString())
					{
						this.lbRemark.Text = dr["Remark"].ToString();
						tdRemark.BgColor = "#ffffcc";
					}
					// 应届生
					if (this.lbIsCJ.Text != (dr["IsCJ"].ToString()=="True"?"是":"否"))
					{
						this.lbIsCJ.Text = (dr["IsCJ"].ToString()=="True"?"是":"否");
						tdIsCJ.BgColor = "#ffffcc";
					}

					// 在校状态
					string sIsJieDu = "普通";
					// This reads XJIsJieDu and XJSex rather than IsJieDu and Sex, and maps them
					// through the same tables as the current view.
					if (dr["XJIsJieDu"].ToString() == "1") sIsJieDu = "本市借读";
					if (dr["XJIsJieDu"].ToString() == "2") sIsJieDu = "外省借读";
					if (this.lbIsJieDu.Text != sIsJieDu)
					{
						this.lbIsJieDu.Text = sIsJieDu;
						tdIsJieDu.BgColor = "#ffffcc";
					}
					if (this.lbIsJS.Text != (dr["IsJS"].ToString() == "True" ? "是" : "否"))
					{
						this.lbIsJS.Text = (dr["IsJS"].ToString() == "True" ? "是" : "否");
						tdIsJS.BgColor = "#ffffcc";
					}
					// 性别
					if (this.lbSex.Text != (dr["XJSex"].ToString()=="2"?"女":"男"))
					{
						this.lbSex.Text = (dr["XJSex"].ToString()=="2"?"女":"男");
						tdSex.BgColor = "#ffffcc";
					}
					// 户口性质
					if (this.lbIsNY.Text != (dr["IsNY"].ToString()=="1"?"农业":"非农业"))
					{
						this.lbIsNY.Text = (dr["IsNY"].ToString()=="1"?"农业":"非农业");
						tdIsNY.BgColor = "#ffffcc";
					}
					if (this.lbIsJW.Text != (dr["IsJW"].ToString()=="1"?"是":"否"))
					{
						this.lbIsJW.Text = (dr["IsJW"].ToString()=="1"?"是":"否");
						tdIsJW.BgColor = "#ffffcc";
					}

					// 民族
					if (dr["Nation_ID"].ToString().Length > 0 && this.lbNation.Text != eduXJ.NationName_Get(int.Parse(dr["Nation_ID"].ToString())))
					{
						this.lbNation.Text = eduXJ.NationName_Get(int.Parse(dr["Nation_ID"].ToString()));
						tdNation.BgColor = "#ffffcc";
					}
					// 政治面貌
					if (dr["ZZMM_ID"].ToString().Length > 0 && this.lbZZMM.Text != eduXJ.ZZMMName_Get(int.Parse(dr["ZZMM_ID"].ToString())))
					{
						this.lbZZMM.Text = eduXJ.ZZMMName_Get(int.Parse(dr["ZZMM_ID"].ToString()));
						tdZZMM.BgColor = "#ffffcc";
					}
					// 户口类型
					if (dr["HKType_ID"].ToString().Length > 0 && this.lbHKType.Text != eduXJ.HKTypeName_Get(int.Parse(dr["HKType_ID"].ToString())))
					{
						this.lbHKType.Text = eduXJ.HKTypeName_Get(int.Parse(dr["HKType_ID"].ToString()));
						tdHKType.BgColor = "#ffffcc";
					}

					// 学生照片
					string sApp = Request.ApplicationPath;
					if (sApp == "/") sApp = "";
					if (dr["Photo"].ToString().Length > 0)
					{
						// The URL is compared before it is overwritten. Otherwise the comparison
						// would always match and a changed photo would never be highlighted.
						if (imgPhoto.ImageUrl != sApp + "/UpLoad/StuPhoto/" + dr["Photo"].ToString())
						{
							tdPhoto.BgColor = "#ffffcc";
						}
						this.imgPhoto.ImageUrl = sApp + "/UpLoad/StuPhoto/" + dr["Photo"].ToString();
						tbOriginPath.Value = sApp + "/UpLoad/StuPhoto/_" + dr["Photo"].ToString();
					}
					else
					{
						// An empty Photo in the record counts as a change only if a current photo
						// existed, which the hidden path shows as non-empty.
						if (tbOriginPath.Value.Length > 0)
						{
							tdPhoto.BgColor = "#ffffcc";
						}
						this.imgPhoto.ImageUrl = "../images/spacer.gif";
						tbOriginPath.Value = "";
					}

				}
				dr.Close();
				// 自定义列
				DataTable dtCols = eduXJ.RemarkCols_GetList(IEdu.GradeSGradeID_Get(Grade_ID));
				if (dtCols.Rows.Count > 0)
				{
					for (int i = 0; i < dtCols.Rows.Count; i ++)
					{
						System.Web.UI.Control ctrl = this.FindControl("trRemark" + dtCols.Rows[i]["Col_ID"].ToString());
						if (ctrl != null) ctrl.Visible = true;
					}
				}
			}
			else
			{
				// 入学登记表信息
				xmlInInfo.Document = eduXJ.SingleStudent_InInfoGet(Student_ID);
				// 离校登记表信息
				xmlOutInfo.Document = eduXJ.SingleStudent_OutInfoGet(Student_ID);
				// 家庭成员
				dlFM.DataSource = eduXJ.FamilyMember_GetList(Student_ID);
				// DataKeyField names the key column of each list. The reward and punishment lists
				// both key on RPLog_ID.
				dlFM.DataKeyField = "FM_ID";
				dlFM.DataBind();
				// 奖励
				dlRList.DataSource = eduXJ.RewardLog_GetList(Student_ID);
				dlRList.DataKeyField = "RPLog_ID";
				dlRList.DataBind();
				// 处分
				dlPList.DataSource = eduXJ.PunishmentLog_GetList(Student_ID);
				dlPList.DataKeyField = "RPLog_ID";
				dlPList.DataBind();
				// 干部任职
				xmlYD.Document = BasePlate.ITool.DtToXml(eduUsers.StudentClass_GetList(Student_ID));
				// 减免学费类型
				xmlJS.Document = eduXJ.JSInfo_GetList(Student_ID);
			}

		}
		protected void lbnEdit_Click(object sender, System.EventArgs e)
		{
			// On postback Page_Load does not read the dropdown, so when the user can pick a
			// student the selection is taken from it here; a locked dropdown means Student_ID was
			// already rebuilt from the query string.
			if (this.ddlStudent.Enabled)
			{
				Student_ID = int.Parse(ddlStudent.SelectedValue);
			}
			// The edit page gets MID, the chosen student and Class_ID so it can return to the same
			// context.
			Response.Redirect("XJEditStuDetail.aspx?MID=" + MID.ToString() + 
				"&Student_ID=" + Student_ID.ToString() + 
				"&Class_ID=" + Class_ID.ToString());
		}
		protected void lbnEditLog_Click(object sender, System.EventArgs e)
		{
			// The student is chosen in the same way as in lbnEdit_Click. Class_ID is not passed to
			// the log page.
			if (this.ddlStudent.Enabled)
			{
				Student_ID = int.Parse(ddlStudent.SelectedValue);
			}
			Response.Redirect("XJEditLog.aspx?MID=" + MID.ToString() + 
				"&Student_ID=" + Student_ID.ToString());
		}
		/// <summary>
		/// Shows another student's data without a full reload. SID still comes from the query
		/// string, and the title and operation log entry from the first load are not updated.
		/// </summary>
		protected void ddlStudent_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Student_ID = int.Parse(ddlStudent.SelectedValue);
			InitInfo();
		}
		protected void lbnBack_Click(object sender, System.EventArgs e)
		{
			// UrlRefer was saved to view state on first load from Request.UrlReferrer. It is used
			// only in edit-record view; if the first request had no referrer, the module-based
			// targets below apply.
			if (SID > 0 && this.ViewState["UrlRefer"] != null)
			{
				Response.Redirect(this.ViewState["UrlRefer"].ToString());
			}
			else
			{
				// Response.Redirect with one argument ends the response, so the first matching
				// branch wins: module 226 goes to the query page with Grade_ID and the URL-encoded
				// Keyword copied over, 207 goes to the history page, and any other module reaches
				// the last redirect.
				if (MID == 226)
				{
					Response.Redirect("XJQuery.aspx?MID=" + MID.ToString() + 
						(Request.QueryString["Grade_ID"] != null?"&Grade_ID=" + Request.QueryString["Grade_ID"].ToString():"") + 
						(Request.QueryString["Keyword"] != null?"&Keyword=" + Server.UrlEncode(Request.QueryString["Keyword"].ToString()):""));
				}
				if (MID == 207)
				{
					Response.Redirect("StudentHistory.aspx?MID=" + MID.ToString() + 
						"&Class_ID=" + Class_ID.ToString());
				}
				Response.Redirect("StudentSchool.aspx?MID=" + MID.ToString() + 
					"&ID=" + Class_ID.ToString());
			}
		}
	}
}
