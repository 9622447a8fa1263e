/*
 * Re-admits a student who has left, identified by the ID query value. The first load fills the
 * grade and class lists and the student's saved details, and submit writes the student back into
 * the chosen class. Choosing a grade rebuilds the class list. CheckStudentNo tests the student
 * number against the chosen grade and current unit, both from the check button and again inside
 * submit, so submit goes ahead only when no match is found. After saving the record and clearing
 * the out flag, submit can also move the linked user account and its parent account to the new
 * class, changing the state of any account not released, and then returns to the StudentHistory
 * page for OID.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace EduPlate.EduPlate
{
    public class StudentHistoryReIn : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected HtmlInputHidden tbUser_ID;
        protected Label lbTitle;
        protected TextBox tbStudentNo;
        protected Label lbMessage;
        protected TextBox tbStudentName;
        protected TextBox tbTYBH;
        protected RadioButtonList rblSex;
        protected TextBox tbBirthday;
        protected RadioButtonList rblIsJieDu;
        protected DropDownList ddlGrade;
        protected DropDownList ddlClass;
        protected CheckBox cbEditUser;
        protected LinkButton lbnCheck;
        protected LinkButton lbnSubmit;
        protected LinkButton lbnBack;

        /// <summary>
        /// Query-string values, each left at -1 when its key is absent; a present but non-numeric
        /// value makes int.Parse throw. Fields do not survive between requests, so Page_Load reads
        /// them again on every request, including postbacks.
        /// </summary>
        private int MID = -1;
        private int ID = -1;
        private int OID = -1;
        int OutClassType_ID = -1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }

            // Called on every request, before the remaining parameters are read or any control is
            // filled.
            BasePlate.ICheck.CheckModule(MID, true);

            if (Request.QueryString["ID"] != null)
            {
                ID = int.Parse(Request.QueryString["ID"]);
            }
            if (Request.QueryString["OID"] != null)
            {
                OID = int.Parse(Request.QueryString["OID"]);
            }
            if (Request.QueryString["OutClassType_ID"] != null)
            {
                OutClassType_ID = int.Parse(Request.QueryString["OutClassType_ID"]);
            }

            if (!IsPostBack)
            {
                // The title is set only when the module lookup returns a name; otherwise lbTitle
                // keeps its markup text.
                string sPageTitle = BasePlate.Module.ModuleName_Get(MID);
                if (sPageTitle != null)
                    lbTitle.Text = sPageTitle + " -- 重新入校";

                InitDDLGrade();

                // Preselects the grade passed as OID, which must match one of the bound
                // Organization_ID values. This has to happen before InitDDLClass, which reads
                // ddlGrade.SelectedValue.
                if (OID > 0)
                {
                    ddlGrade.SelectedValue = OID.ToString();
                }

                InitDDLClass();

                InitInfo();

                // With no grade or no class to choose, both actions are disabled; otherwise the
                // stored student number is checked at once, so lbMessage shows its status on first
                // view.
                if (ddlGrade.Items.Count <= 0 || ddlClass.Items.Count <= 0)
                {
                    lbnCheck.Enabled = false;
                    lbnSubmit.Enabled = false;
                }
                else
                {
                    CheckStudentNo();
                }
            }
        }

        private void InitDDLGrade()
        {
            ddlGrade.DataSource = IEdu.Grade_GetList();
            ddlGrade.DataTextField = "FullGradeName";
            ddlGrade.DataValueField = "Organization_ID";
            ddlGrade.DataBind();
        }

        /// <summary>
        /// Binds the classes of the selected grade, asking for grade -1 when the grade list is
        /// empty. Also called when the grade changes, so the class list follows the current grade.
        /// </summary>
        private void InitDDLClass()
        {
            int gradeID = -1;
            if (ddlGrade.Items.Count > 0)
            {
                gradeID = int.Parse(ddlGrade.SelectedValue);
            }
            ddlClass.DataSource = IEdu.Class_GetList(gradeID);
            ddlClass.DataValueField = "Organization_ID";
            ddlClass.DataTextField = "OrganizationName";
            ddlClass.DataBind();
        }

        private void InitInfo()
        {
            // Fills the form from the student record for ID; when no row is found the fields keep
            // their markup values. The finally block closes the reader even if a column read
            // throws.
            SqlDataReader dr = eduUsers.StudentInfo_GetSingle(ID);
            try {
            if (dr.Read())
            {
                string StudentNo = dr["StudentNo"].ToString();
                string StudentName = dr["StudentName"].ToString();

                tbStudentNo.Text = StudentNo;
                tbStudentName.Text = StudentName;
                tbTYBH.Text = dr["TYBH"].ToString();

                // An empty Sex column falls back to "1", so the radio list always gets a value;
                // e.g. a null Sex reads as "" and selects "1".
                string Sex = "1";
                if (dr["Sex"].ToString().Length > 0)
                {
                    Sex = dr["Sex"].ToString();
                }
                rblSex.SelectedValue = Sex;
                tbBirthday.Text = dr["Birthday"].ToString();
                rblIsJieDu.SelectedValue = dr["IsJieDu"].ToString();

                // Kept in a hidden field; the submit handler does not use it and rereads User_ID
                // from the database instead.
                tbUser_ID.Value = dr["User_ID"].ToString();
            }
            } finally { dr.Close(); }
        }

        protected void ddlGrade_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitDDLClass();
        }

        protected void lbnCheck_Click(object sender, EventArgs e)
        {
            CheckStudentNo();
        }

        /// <summary>
        /// Returns true only when the trimmed number is non-empty and IEdu.StudentInfo_Get finds no
        /// row for it in the selected grade and current unit; every path writes a status text to
        /// lbMessage. It runs on first load, from the check button and again in submit, so a number
        /// taken between the check and the submit is still caught.
        /// </summary>
        private bool CheckStudentNo()
        {
            bool canUse = false;
            string studentNo = tbStudentNo.Text.Trim();

            int gradeID = -1;
            if (ddlGrade.Items.Count > 0)
            {
                gradeID = int.Parse(ddlGrade.SelectedValue);
            }

            if (studentNo.Length > 0)
            {
                SqlDataReader dr = IEdu.StudentInfo_Get(gradeID, studentNo, BasePlate.ICurrent.Unit_ID);
                if (dr.Read())
                {
                    lbMessage.Text = "与已有学号重复！";
                }
                else
                {
                    lbMessage.Text = "可以使用！";
                    canUse = true;
                }
                dr.Close();
            }
            else
            {
                lbMessage.Text = "请填入学号！";
            }
            return canUse;
        }

        protected void lbnSubmit_Click(object sender, EventArgs e)
        {
            // Submit goes ahead only if the number check passes again at this moment.
            if (CheckStudentNo())
            {
                string studentNo = tbStudentNo.Text.Trim();
                string tybh = tbTYBH.Text.Trim();
                int gradeID = int.Parse(ddlGrade.SelectedValue);
                int classID = int.Parse(ddlClass.SelectedValue);
                int isJieDu = int.Parse(rblIsJieDu.SelectedValue);

                string studentName = tbStudentName.Text;
                int studentSex = int.Parse(rblSex.SelectedValue);

                // Entry type for Student_InClass is 3 by default and 2 when OutClassType_ID was 4;
                // e.g. OutClassType_ID=4 gives 2, while an absent value (-1) gives 3.
                int inClassType = 3;
                if (OutClassType_ID == 4)
                {
                    inClassType = 2;
                }

                // The student is placed in the class first; then the personal details are saved
                // and the out flag is set to 0, in that order.
                eduUsers.Student_InClass(ID, studentNo, classID, inClassType, "");

                eduUsers.StudentInfo_Save(ID, studentNo, studentName, tybh, studentSex, tbBirthday.Text, isJieDu);
                eduUsers.Student_SetIsOut(ID, 0);

                BasePlate.OperateLog.OperateLog_Add(false, 4, "离校学生" + studentName + "(ID:" + ID.ToString() + ")重新入学，就读于" + IEdu.ClassName_Get(classID));

                if (cbEditUser.Checked)
                {
                    // userID stays -1 when no row or an empty User_ID is found, and int.TryParse
                    // sets it to 0 for a non-numeric value; either way the userID > 0 test below
                    // skips every account change.
                    int userID = -1;
                    SqlDataReader drStudent = eduUsers.StudentInfo_GetSingle(ID);
                    if (drStudent.Read())
                    {
                        string storedUserID = drStudent["User_ID"].ToString().Trim();
                        if (storedUserID.Length > 0)
                        {
                            int.TryParse(storedUserID, out userID);
                        }
                    }
                    drStudent.Close();

                    if (userID > 0)
                    {
                        BasePlate.Users.User_ChangeOrg(userID, classID);

                        // Starts at 1 so that a missing user row leads to no state change;
                        // User_ChangeState is called only when the row reports IsRelease false.
                        int isRelease = 1;
                        SqlDataReader drUser = BasePlate.Users.UserInfo_GetSingle(userID);
                        if (drUser.Read())
                        {
                            isRelease = ((bool)drUser["IsRelease"]) ? 1 : 0;
                        }
                        drUser.Close();
                        if (isRelease == 0)
                        {
                            BasePlate.Users.User_ChangeState(userID);
                        }

                        int parentID = IEdu.ParentID_Get(userID);
                        if (parentID > 0)
                        {
                            BasePlate.Users.User_ChangeOrg(parentID, classID);

                            // The parent lookup reuses isRelease, so if the parent row is not
                            // found, the student's value decides whether the parent's state is
                            // changed.
                            drUser = BasePlate.Users.UserInfo_GetSingle(parentID);
                            if (drUser.Read())
                            {
                                isRelease = ((bool)drUser["IsRelease"]) ? 1 : 0;
                            }
                            drUser.Close();
                            if (isRelease == 0)
                            {
                                BasePlate.Users.User_ChangeState(parentID);
                            }
                        }
                    }
                }

                // Returns to the history list, passing OID as its ID rather than the student's ID.
                Response.Redirect("StudentHistory.aspx?MID=" + MID.ToString() + "&ID=" + OID.ToString());
            }
            else
            {
                // A failed check does not redirect: an alert script is written into the response
                // and the form is shown again.
                Response.Write("<script>alert('学号与本年级已有学号重复！');</script>");
            }
        }

        protected void lbnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("StudentHistory.aspx?MID=" + MID.ToString() + "&ID=" + OID.ToString());
        }
    }
}
