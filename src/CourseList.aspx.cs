/*
 * Lists the courses of one subject for the current unit, with keyword search, paging, and per-row
 * edit and delete. Page_Load reads MID and ID from the query string and recomputes the update
 * right on every request. The title, the view log entry and the first binding happen only on the
 * first request. Every rebinding goes through InitDG, which filters by the hidden field tbKeyWord2
 * rather than the visible box, so a search copies the keyword into it first, and paging and row
 * commands then keep the last submitted search.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace EduPlate
{
    public class EduPlate_CourseList : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected TextBox tbKeyWord;
        protected HtmlInputHidden tbKeyWord2;
        protected LinkButton lbnSearch;
        protected DataGrid dgCourseList;
        protected LinkButton lbnAdd;

        public int CheckMID = 212;
        /// <summary>
        /// MID and ID stay -1 when absent from the query string; ID is the subject, used for the
        /// title, the course query and the SubjectID passed to the add and edit pages.
        /// </summary>
        private int MID = -1;
        private int ID = -1;
        #region 权限
        public bool IsUpdateRight = false;
        #endregion

        public bool IsCenter = false;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }
            if (Request.QueryString["ID"] != null)
            {
                ID = int.Parse(Request.QueryString["ID"]);
            }
            // Runs on postbacks too, so lbnAdd is enabled only while the right check on CheckMID
            // with argument 2 passes.
            IsUpdateRight = BasePlate.ICheck.CheckRight(CheckMID, 2, true);
            lbnAdd.Enabled = IsUpdateRight;
            if (BasePlate.ICurrent.Unit_ID == BasePlate.Center.CenterUnit_ID)
            {
                IsCenter = true;
            }
            if (!IsPostBack)
            {
                string strTitle = "";
                string tempStr = BasePlate.Module.ModuleName_Get(MID);
                if (tempStr != null) strTitle = tempStr;
                // The title becomes the module name, a hyphen and the subject name, e.g. "Courses"
                // and "Maths" give "Courses-Maths"; with no subject row it stays the module name
                // alone.
                SqlDataReader dr = eduCourse.Subject_GetSingle(ID);
                if (dr.Read())
                {
                    strTitle = strTitle +"-"+ dr["SubjectName"].ToString();
                }
                dr.Close();
                lbTitle.Text = strTitle;
                BasePlate.OperateLog.OperateLog_Add(false,0, "查看了\"" + strTitle + "\"的课程列表");
                InitDG();
            }
        }
        private void InitDG()
        {
            // Restoring the box from the hidden field means text typed but never searched is
            // discarded on paging or row commands.
            tbKeyWord.Text = tbKeyWord2.Value;
            // Every space becomes %, so the keyword "intro algebra" is passed as "intro%algebra".
            dgCourseList.DataSource = eduCourse.Course_GetList(ID, tbKeyWord.Text.Replace(" ", "%"),BasePlate.ICurrent.Unit_ID);
            dgCourseList.DataKeyField = "Course_ID";
            dgCourseList.PagerStyle.Mode = BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev;
            dgCourseList.PageSize = BasePlate.IInterface.PageSize;
            dgCourseList.DataBind();
        }


        protected void lbnSearch_Click(object sender, EventArgs e)
        {
            string Keyword = tbKeyWord.Text;
            if (Keyword.Trim().Length > 0)
            {
                BasePlate.OperateLog.OperateLog_Add(false,1, "搜索了\"" + lbTitle.Text + "\"的课程列表(关键字:" + Keyword + ")");
            }

            tbKeyWord2.Value = tbKeyWord.Text;
            // Back to page 0, since the filtered list may have fewer pages than the current index.
            dgCourseList.CurrentPageIndex = 0;
            InitDG();
        }
        protected void dgCourseList_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            // Header, footer and pager items have a negative ItemIndex and no data key.
            if (e.Item.ItemIndex < 0) return;
            int nCourse_ID = int.Parse(dgCourseList.DataKeys[e.Item.ItemIndex].ToString());
            string strCourse = "";
            switch (e.CommandName)
            {
                case "Edit":
                    Response.Redirect("CourseEdit.aspx?MID=" + MID.ToString() + "&SubjectID=" + ID.ToString() + "&ID=" + nCourse_ID.ToString());
                    break;
                case "Delete":
                    strCourse = "";
                    Label lb = ((Label)e.Item.FindControl("lbCourseName"));
                    if (lb != null) strCourse = lb.Text;
                    BasePlate.OperateLog.OperateLog_Add(false,5, "删除了课程\"" + strCourse + "\"");
                    eduCourse.Course_Delete(nCourse_ID);
                    break;
            }
            // Rebinds after a delete; the Edit redirect ends the response before reaching this
            // line.
            InitDG();
        }
        protected void dgCourseList_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            dgCourseList.CurrentPageIndex = e.NewPageIndex;
            InitDG();
        }
        protected void lbnAdd_Click(object sender, EventArgs e)
        {
            Response.Redirect("CourseAdd.aspx?MID=" + MID.ToString() + "&SubjectID=" + ID.ToString());
        }
    }
}
