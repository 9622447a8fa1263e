/*
 * Edits a course's name, subject and term. On first load it fills the subject and term drop-downs,
 * then either loads the course named by the ID query value into the form or preselects the subject
 * passed as SubjectID. Submit sends the same ID to eduCourse.Course_Save with the form values,
 * logs the save and returns to the course list for that subject.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BasePlate;

namespace EduPlate
{
    public class EduPlate_CourseEdit : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected TextBox tbCourseName;
        protected RequiredFieldValidator rfvCourseName;
        protected DropDownList ddlSubjectList;
        protected DropDownList ddlSTermList;
        protected LinkButton lbnSubmit;

        /// <summary>
        /// Module id handed to ICheck.CheckRight to decide whether the submit button is usable.
        /// </summary>
        public int CheckMID = 212;

        /// <summary>
        /// These fields start at -1, or "-1" for SubjectID, when the query string lacks them. They
        /// are re-read on every request, postbacks included, because page fields do not survive
        /// between requests.
        /// </summary>
        private int MID = -1;
        private int ID = -1;
        private string SubjectID = "-1";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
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

            // Evaluated on every request, so the button stays disabled on postbacks too when the
            // right check fails.
            lbnSubmit.Enabled = ICheck.CheckRight(CheckMID, 2, true);

            // Both lists must be bound before InitInfo runs, because InitInfo sets SelectedValue
            // on them.
            if (!IsPostBack)
            {
                // 生成科目列表
                InitDDLSubject();

                //生成学期列表
                InitDDLSTerm();

                InitInfo();
            }
        }

        private void InitInfo()
        {
            // Only a positive ID loads a course; the default -1 falls through to preselecting the
            // subject.
            if (ID > 0)
            {
                System.Data.SqlClient.SqlDataReader dr = eduCourse.Course_GetSingle(ID);
                // The finally block closes the reader even if a column read or a SelectedValue
                // assignment throws.
                try {
                if (dr.Read())
                {
                    tbCourseName.Text = dr["CourseName"].ToString();
                    ddlSubjectList.SelectedValue = dr["Subject_ID"].ToString();
                    ddlSTermList.SelectedValue = dr["STerm_ID"].ToString();
                    // For an existing course the subject is locked; only the name and term can be
                    // changed.
                    ddlSubjectList.Enabled = false;

                    OperateLog.OperateLog_Add(false, 2, "查看了课程\"" + tbCourseName.Text + "\"的信息");
                }
                } finally { dr.Close(); }
            }
            else
            {
                // The preselected value must match one of the subject ids bound by InitDDLSubject.
                ddlSubjectList.SelectedValue = SubjectID;
            }
        }

        private void InitDDLSubject()
        {
            ddlSubjectList.DataSource = eduCourse.Subject_GetList(ICurrent.Unit_ID);
            ddlSubjectList.DataValueField = "Subject_ID";
            ddlSubjectList.DataTextField = "SubjectName";

            ddlSubjectList.DataBind();
        }

        private void InitDDLSTerm()
        {
            ddlSTermList.DataSource = eduTerm.STerm_GetList(0);
            ddlSTermList.DataValueField = "STerm_ID";
            ddlSTermList.DataTextField = "STermName";

            ddlSTermList.DataBind();
        }

        protected void lbnSubmit_Click(object sender, System.EventArgs e)
        {
            string szCourseName = tbCourseName.Text.Trim();
            // Selected values are the Subject_ID and STerm_ID strings bound as DataValueField, so
            // they parse as ints.
            int iSubject_ID = int.Parse(ddlSubjectList.SelectedItem.Value);
            int iSTerm_ID = int.Parse(ddlSTermList.SelectedItem.Value);

            // ID is passed unchanged, so a page opened without an ID sends -1.
            eduCourse.Course_Save(ID, szCourseName, iSubject_ID, iSTerm_ID);
            OperateLog.OperateLog_Add(false, 4, "保存或修改了课程\"" + szCourseName + "(ID:" + ID.ToString() + ")\"");

            // SubjectID goes back as the list page's ID parameter, returning the user to the
            // subject they came from.
            Response.Redirect("CourseList.aspx?MID=" + MID.ToString() + "&ID=" + SubjectID);
        }
    }
}
