/*
 * Adds one course per checked school term for a chosen subject, then returns to the course list.
 * Page_Load reads MID, SubjectID and ID from the query string on every request and enables the
 * submit button from a right check on CheckMID. On first load it binds the subject drop-down and
 * the term check list. lbnSubmit_Click either uses the typed name or builds a name from a term
 * column plus the subject text. For each checked term it calls eduCourse.Course_Add and writes a
 * log entry.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace EduPlate.EduPlate
{
    public class CourseAdd : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected DropDownList ddlSubjectList;
        protected HtmlInputRadioButton cb1;
        protected HtmlInputRadioButton cb2;
        protected HtmlInputRadioButton cb3;
        protected TextBox tbCourseName;
        protected RequiredFieldValidator rfvCourseName;
        protected CheckBoxList cblSTermList;
        protected LinkButton lbnSubmit;

        /// <summary>
        /// Module number passed to CheckRight in Page_Load; lbnSubmit is enabled only when level 2
        /// is granted for it.
        /// </summary>
        public int CheckMID = 212;
        private int MID = -1;
        private int ID = -1;
        /// <summary>
        /// Kept as a string because it goes straight into SelectedValue and into the redirect URL;
        /// "-1" stays when the query string has no SubjectID.
        /// </summary>
        private string SubjectID = "-1";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                // int.Parse throws on a non-numeric value, so a malformed MID fails the request
                // here.
                MID = int.Parse(Request.QueryString["MID"]);
            }
            if (Request.QueryString["SubjectID"] != null)
            {
                SubjectID = Request.QueryString["SubjectID"];
            }
            if (Request.QueryString["ID"] != null)
            {
                ID = int.Parse(Request.QueryString["ID"]);
            }
            lbnSubmit.Enabled = BasePlate.ICheck.CheckRight(CheckMID, 2, true);
            // Binding only on the first load keeps the user's selections across postbacks;
            // rebinding here would reset them before lbnSubmit_Click reads them.
            if (!IsPostBack)
            {
                this.InitDDLSubject();
                this.InitCBLSTerm();
            }
        }
        private void InitDDLSubject()
        {
            this.ddlSubjectList.DataSource = eduCourse.Subject_GetList(BasePlate.ICurrent.Unit_ID);
            this.ddlSubjectList.DataValueField = "Subject_ID";
            this.ddlSubjectList.DataTextField = "SubjectName";
            this.ddlSubjectList.DataBind();
            // Preselects the subject passed in the query string among the bound Subject_ID values.
            this.ddlSubjectList.SelectedValue = SubjectID;
        }
        private void InitCBLSTerm()
        {
            this.cblSTermList.DataSource = eduTerm.STerm_GetList(0);
            this.cblSTermList.DataValueField = "STerm_ID";
            this.cblSTermList.DataTextField = "STermName";
            this.cblSTermList.DataBind();
        }

        protected void lbnSubmit_Click(object sender, System.EventArgs e)
        {
            int Subject_ID = int.Parse(this.ddlSubjectList.SelectedItem.Value);
            int Unit_ID = BasePlate.ICurrent.Unit_ID;
            // A center unit is stored as unit 0 on the new courses; any other unit keeps its own
            // ID.
            if (Unit_ID == BasePlate.Center.CenterUnit_ID)
            {
                Unit_ID = 0;
            }

            // Counts added courses; with no term checked it stays 0 and the page simply posts back
            // without redirecting.
            int Courses = 0;
            if (this.cb3.Checked)       // 自定义课程名
            {
                string CourseName = this.tbCourseName.Text.Trim();
                for (int i = 0; i < this.cblSTermList.Items.Count; i++)
                {
                    if (this.cblSTermList.Items[i].Selected)
                    {
                        int STerm_ID = int.Parse(this.cblSTermList.Items[i].Value);
                        int Course_ID = eduCourse.Course_Add(CourseName, Subject_ID, STerm_ID, Unit_ID);

                        BasePlate.OperateLog.OperateLog_Add(false, BasePlate.IAction.Add, "添加了课程\"" + CourseName + "(ID:" + Course_ID + ")\"");

                        Courses++;
                    }
                }
            }
            else            // 自动生成课程名（学期名+学科名）
            {
                // Re-reads the same STerm_GetList(0) that filled cblSTermList, so row i pairs with
                // check item i only while that list returns the same rows in the same order.
                DataTable dt = eduTerm.STerm_GetList(0);
                // cb1 picks the MinGradeName column, otherwise MinTermName; a column value "A"
                // with subject text "B" yields the course name "AB".
                string fieldstrcol = this.cb1.Checked ? "MinGradeName" : "MinTermName";
                for (int i = 0; i < this.cblSTermList.Items.Count; i++)
                {
                    if (this.cblSTermList.Items[i].Selected)
                    {
                        string CourseName = dt.Rows[i][fieldstrcol].ToString() + this.ddlSubjectList.SelectedItem.Text;
                        int STerm_ID = int.Parse(this.cblSTermList.Items[i].Value);
                        int Course_ID = eduCourse.Course_Add(CourseName, Subject_ID, STerm_ID, Unit_ID);

                        BasePlate.OperateLog.OperateLog_Add(false, BasePlate.IAction.Add, "添加了课程\"" + CourseName + "(ID:" + Course_ID + ")\"");
                        Courses++;
                    }
                }
            }
            if (Courses > 0)
            {
                // The redirect carries the SubjectID from the query string, not the subject picked
                // in the drop-down.
                Response.Redirect("CourseList.aspx?MID=" + MID.ToString() + "&ID=" + this.SubjectID);
            }
        }
    }
}
