/*
 * Manages the course-and-teacher entries of one class for a chosen semester. The class comes from
 * the ID query value and must be an organization of type 12, otherwise the browser is sent back.
 * On first load the semester list is bound and set to the current semester before the grid is
 * bound. The course, department and teacher lists are filled next, with the teacher list following
 * the selected department. The add panel shows only while the current semester is selected.
 * Deleting a row or adding an entry reloads the page by redirect.
 */
using BasePlate;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Welsara.Tools;

namespace EduPlate
{
    public partial class EduPlate_RenkeClass : System.Web.UI.Page
    {
        /// <summary>
        /// Rights are checked against this fixed module ID; the MID from the query string only
        /// feeds the title.
        /// </summary>
        public int CheckMID = 222;//权限模块ID
        private int MID = -1;
        private int ID = -1;//班级ID(即当前班级上下文)
        public bool IsUpdateRight = false;//是否具有更新权限
        /// <summary>
        /// Holds the class's current semester; it is compared with the selected semester to decide
        /// whether the add panel shows.
        /// </summary>
        public int CurSTermID = 0;//当前学期

        protected void Page_Load(object sender, EventArgs e)
        {
            //权限验证
            IsUpdateRight = ICheck.CheckRight(CheckMID, 2, true);
            // This is computed before the dropdowns are bound. On first load it depends only on
            // the right, and InitDDLCourse and InitDDLUser narrow it afterwards; on postback it
            // also needs a course already selected.
            lbnAdd.Enabled = IsUpdateRight && (!IsPostBack || ddlCourseList.SelectedIndex >= 0);
            
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }
            //初始化班级列表
            if (Request.QueryString["ID"] != null)
            {
                ID = int.Parse(Request.QueryString["ID"]);
                //如果传入的ID不是班级，则返回
                SqlDataReader myReader = Organization.OrgInfo_GetSingle(ID);
                // The default of 12 lets an ID with no matching row pass; only a found row of
                // another type sends the user back.
                int NodeOrgType_ID = 12;
                if (myReader.Read())
                {
                    NodeOrgType_ID = int.Parse(myReader["OrgType_ID"].ToString());
                }
                myReader.Close();
                if (NodeOrgType_ID != 12)
                {
                    Response.Write("<script>history.back();</script>");
                    // Stops processing so nothing below runs for an ID that is not a class.
                    Response.End();
                }
            }
            // This is computed on every request, because the panel check below needs it on
            // postbacks too.
            CurSTermID = eduTerm.CurSTermID_Get(ID);

            if (!IsPostBack)
            {
                //初始化标题
                string PageTitle = "";
                string Module_Name = Module.ModuleName_Get(MID);
                string FullClassName = eduOrganization.FullClassName_Get(ID);
                lbFullClassName.Text = FullClassName;
                if (Module_Name != null && FullClassName != null)
                    PageTitle = Module_Name + "--" + FullClassName;
                lbTitle.Text = PageTitle;
                //记录日志
                bool CheckAdmin = false;
                int Operate_SortID = 0;
                OperateLog.OperateLog_Add(CheckAdmin, Operate_SortID, "查看了\"" + PageTitle + "\"的任课列表");

                //初始化表格
                InitDDLSterm();
                // The semester must be selected before InitDG, which reads the selected item to
                // choose which semester's rows to bind.
                ddlSTermList.SelectedValue = CurSTermID.ToString();
                InitDG();

                //初始化添加任课
                //初始化课程
                InitDDLCourse();

                //初始化教师
                InitDDLDept();
                // This runs after InitDDLDept because the teacher list is filtered by the selected
                // department.
                InitDDLUser();
            }
            //如果非当前学期，则隐藏增添班级
            if (int.Parse(ddlSTermList.SelectedValue) == CurSTermID)
            {
                tableAdd.Visible = true;
            }
            else
            {
                tableAdd.Visible = false;
            }
        }

        private void InitDDLSterm()
        {
            ddlSTermList.DataSource = eduTerm.STerm_GetList(0);
            ddlSTermList.DataValueField = "STerm_ID";
            ddlSTermList.DataTextField = "STermName";
            ddlSTermList.DataBind();
        }

        private void InitDG()
        {
            dgCCTList.DataSource = eduRenke.ClassRenke_GetList(ID, int.Parse(ddlSTermList.SelectedItem.Value));
            // Pager mode and page size come from the global IInterface settings on each bind.
            dgCCTList.PagerStyle.Mode = IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev;
            dgCCTList.PageSize = IInterface.PageSize;
            dgCCTList.DataBind();
        }

        //初始化添加任课功能
        private void InitDDLCourse()
        {
            // An empty course list disables the add button on the next line.
            ddlCourseList.DataSource = eduRenke.LeaveCourse_GetList(ID);
            ddlCourseList.DataValueField = "Course_ID";
            ddlCourseList.DataTextField = "CourseName";
            ddlCourseList.DataBind();
            lbnAdd.Enabled = lbnAdd.Enabled && (ddlCourseList.SelectedIndex < 0 ? false : true);
        }

        private void InitDDLDept()
        {
            ddlDeptList.DataSource = eduOrganization.DeptOrgIndent_GetList(BasePlate.ICurrent.Unit_ID);
            ddlDeptList.DataValueField = "Organization_ID";
            ddlDeptList.DataTextField = "OrganizationName";
            ddlDeptList.DataBind();
        }

        private void InitDDLUser()
        {
            // Lists users of the selected department within the current unit.
            ddlUserList.DataSource = BasePlate.Users.UserInfo_GetList(int.Parse(ddlDeptList.SelectedItem.Value), "", BasePlate.ICurrent.Unit_ID, false,1);
            ddlUserList.DataValueField = "User_ID";
            ddlUserList.DataTextField = "UserName";
            ddlUserList.DataBind();
            // The add button stays enabled only if both a teacher and a course are selected.
            lbnAdd.Enabled = lbnAdd.Enabled && (ddlUserList.SelectedIndex < 0 || ddlCourseList.SelectedIndex < 0 ? false : true);
        }

        //切换学期，重绑定任课列表
        protected void ddlSTermList_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitDG();
        }

        //控制任课表项命令
        protected void dgCCTList_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            //当按钮命令不是来自于复选项和翻页键(而是编辑、删除)时，才进行主体操作
            if (e.Item.ItemIndex >= 0)
            {
                switch (e.CommandName)
                {
                    case "Delete":
                        //将要删除项的信息记录进日志
                        string DelUserName = "";
                        string DelCourseName = "";
                        // Names are read from labels in the row only for the log message; a
                        // missing label leaves its name empty.
                        Label lbUserName = (Label)e.Item.FindControl("lbUserName");
                        if (lbUserName != null)
                        {
                            DelUserName = lbUserName.Text;
                        }
                        Label lbCourseName = (Label)e.Item.FindControl("lbCourseName");
                        if (lbCourseName != null)
                        {
                            DelCourseName = lbCourseName.Text;
                        }
                        //记录日志
                        bool CheckAdmin = false;
                        int Operate_SortID = EnumOperate_Sort.删.GetHashCode();
                        OperateLog.OperateLog_Add(CheckAdmin, Operate_SortID, "删除了" + lbFullClassName.Text + "的任课(教师:" + DelUserName + " 课程:" + DelCourseName + ")");

                        // An ID stays -1 if its label is missing; the delete is keyed by class,
                        // course and user together.
                        int User_ID = -1;
                        int Course_ID = -1;
                        Label lbUser_ID = (Label)e.Item.FindControl("lbUser_ID");
                        if (lbUser_ID != null)
                        {
                            User_ID = int.Parse(lbUser_ID.Text);
                        }
                        Label lbCourse_ID = (Label)e.Item.FindControl("lbCourse_ID");
                        if (lbCourse_ID != null)
                        {
                            Course_ID = int.Parse(lbCourse_ID.Text);
                        }
                        eduRenke.CCT_Delete(ID, Course_ID, User_ID);
                        break;
                    default:
                        break;
                }
                // Redirecting to the same URL rebuilds the grid and lists after any row command,
                // not only Delete.
                Response.Redirect(Request.RawUrl);
            }
        }

        protected void ddlDeptList_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitDDLUser();
        }

        protected void dgCCTList_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // DataGrid paging needs the new index set and the data rebound.
            dgCCTList.CurrentPageIndex = e.NewPageIndex;
            this.InitDG();
        }

        protected void lbnAdd_Click(object sender, EventArgs e)
        {
            int Course_ID = int.Parse(ddlCourseList.SelectedItem.Value);
            int User_ID = int.Parse(ddlUserList.SelectedItem.Value);
            eduRenke.CCT_Add(ID, Course_ID, User_ID);

            //记录日志
            bool CheckAdmin = false;
            int Operate_SortID = EnumOperate_Sort.增.GetHashCode();
            OperateLog.OperateLog_Add(CheckAdmin, Operate_SortID, "为" + lbFullClassName.Text + "添加了任课(教师:" + ddlUserList.SelectedItem.Text + " 课程:" + ddlCourseList.SelectedItem.Text + ")");

            // The redirect triggers a fresh first load, so every list and the grid are rebound.
            Response.Redirect(Request.RawUrl);
        }
    }
}
