/*
 * Takes the checked students of class OID out of that class. With type 1 in ddlTypeList they move
 * into another class of a chosen grade; any other type records that leaving type, flags them as
 * out and places them in the grade's virtual class when one exists. The first load resolves the
 * class's parent grade and keeps it in view state; it preselects the grade list and, at submit, is
 * used to find the virtual class. The class list is rebuilt whenever the grade changes and never
 * contains OID itself. Optional check boxes also set IsZJ to 0 for each student and carry the
 * linked user and guardian accounts along.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace EduPlate
{
    public class EduPlate_StudentMove : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected DropDownList ddlTypeList;
        protected HtmlGenericControl spanClassList;
        protected DropDownList ddlClassList;
        protected CheckBoxList cblStudentList;
        protected CheckBox cbEditUser;
        protected TextBox tbRemark;
        protected LinkButton lbnSubmit;
        protected LinkButton lbnBack;
        protected DropDownList ddlGrade;
        protected HtmlTableRow trZJ;
        protected CheckBox cbZJ;

        public int CheckMID = 206;
        private int MID = -1;
        private int OID = -1;
        /// <summary>
        /// Parent organization of OID, read on first load. Only its view-state copy reaches
        /// postbacks, and lbnSubmit_Click declares a local of the same name that hides this field.
        /// </summary>
        private int POrganization_ID = -1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }
            if (Request.QueryString["OID"] != null)
            {
                OID = int.Parse(Request.QueryString["OID"]);
            }

            // The submit right is checked on every request; on the first load it is further
            // disabled when the parent grade is locked, and a postback keeps it disabled.
            lbnSubmit.Enabled = BasePlate.ICheck.CheckRight(CheckMID, 2, true) && lbnSubmit.Enabled;

            if (!IsPostBack)
            {
                // On first load the row's visibility comes from LCCheckSubPlate(65);
                // ddlTypeList_SelectedIndexChanged re-evaluates it later.
                trZJ.Visible = BasePlate.lcc.LCCheckSubPlate(65);

                // Stays empty when OID has no organization row, and in that case the grade
                // preselection below is skipped.
                ViewState["POrganization_ID"] = "";
                SqlDataReader dr = BasePlate.Organization.OrgInfo_GetSingle(OID);
                if (dr.Read())
                {
                    POrganization_ID = (int)dr["POrganization_ID"];
                    bool isLocked = eduOrganization.GradeOrgIsLocked_Get(POrganization_ID);
                    lbnSubmit.Enabled = lbnSubmit.Enabled && (!isLocked);

                    ViewState["POrganization_ID"] = POrganization_ID.ToString();
                }
                dr.Close();

                // The grade list must be bound before the preselection, and InitClass must follow
                // it because it reads ddlGrade.SelectedValue.
                InitDDLTypeList();
                InitDDLGrade();

                if (ViewState["POrganization_ID"].ToString().Length > 0)
                {
                    ddlGrade.SelectedValue = ViewState["POrganization_ID"].ToString();
                }

                InitClass();

                InitCBLStudentList();
            }
        }

        private void InitDDLTypeList()
        {
            ddlTypeList.DataSource = eduUsers.OutClassType_GetList();
            ddlTypeList.DataValueField = "OutClassType_ID";
            ddlTypeList.DataTextField = "OutClassTypeName";
            ddlTypeList.DataBind();
        }

        private void InitDDLGrade()
        {
            ddlGrade.DataSource = eduOrganization.GradeOrg_GetList(BasePlate.ICurrent.Unit_ID);
            ddlGrade.DataTextField = "FullGradeName";
            ddlGrade.DataValueField = "Organization_ID";
            ddlGrade.DataBind();
        }

        /// <summary>
        /// Binds the classes of the selected grade (grade -1 when the list is empty), then drops
        /// the entry equal to OID so a student cannot be moved into the class it is leaving; only
        /// the first match is removed.
        /// </summary>
        private void InitClass()
        {
            int gradeID = -1;
            if (ddlGrade.Items.Count > 0)
            {
                gradeID = int.Parse(ddlGrade.SelectedValue);
            }
            ddlClassList.DataSource = eduOrganization.ClassOrg_GetList(gradeID, BasePlate.ICurrent.Unit_ID);
            ddlClassList.DataValueField = "Organization_ID";
            ddlClassList.DataTextField = "OrganizationName";
            ddlClassList.DataBind();

            for (int i = 0; i < ddlClassList.Items.Count; i++)
            {
                if (int.Parse(ddlClassList.Items[i].Value) == OID)
                {
                    ddlClassList.Items.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Lists the students currently in OID, with Student_ID as each item's value.
        /// </summary>
        private void InitCBLStudentList()
        {
            cblStudentList.DataSource = eduUsers.Student_GetList(OID, "", BasePlate.ICurrent.Unit_ID);
            cblStudentList.DataValueField = "Student_ID";
            cblStudentList.DataTextField = "StudentName";
            cblStudentList.DataBind();
        }

        /// <summary>
        /// Type 1 needs a target class, so the class list is shown and the trZJ row hidden; any
        /// other type hides the class list and shows trZJ only when LCCheckSubPlate(65) allows.
        /// </summary>
        protected void ddlTypeList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (int.Parse(ddlTypeList.SelectedItem.Value) == 1)
            {
                spanClassList.Visible = true;
                trZJ.Visible = false;
            }
            else
            {
                spanClassList.Visible = false;
                trZJ.Visible = BasePlate.lcc.LCCheckSubPlate(65);
            }
        }

        protected void ddlGrade_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitClass();
        }

        protected void lbnSubmit_Click(object sender, EventArgs e)
        {
            // Reloads the class's students to look up each checked student's number and User_ID. A
            // checked student no longer in this table is skipped and not counted.
            DataTable dtStudent = eduUsers.Student_GetList(OID, "", BasePlate.ICurrent.Unit_ID);

            int iCount = 0;
            string strRemark = tbRemark.Text;
            int outClassType_ID = int.Parse(ddlTypeList.SelectedItem.Value);
            // A transfer with no target class moves no one.
            if (outClassType_ID == 1 && ddlClassList.SelectedItem == null) return;
            bool isEditUserWithStudent = cbEditUser.Checked;
            bool isZJWithStudent = cbZJ.Checked;
            // Parses the grade kept by the first load. VClassID is looked up once for the whole
            // submit and is used only for non-transfer types.
            int POrganization_ID = int.Parse(ViewState["POrganization_ID"].ToString());

            int VClassID = eduOrganization.VClassID_Get(POrganization_ID, BasePlate.ICurrent.Unit_ID);

            for (int i = 0; i < cblStudentList.Items.Count; i++)
            {
                if (cblStudentList.Items[i].Selected)
                {
                    int Student_ID = int.Parse(cblStudentList.Items[i].Value);

                    DataRow[] dr = dtStudent.Select("Student_ID=" + Student_ID.ToString());
                    if (dr.Length <= 0) continue;

                    string StudentNo = dr[0]["StudentNo"].ToString();

                    // When cbZJ is checked, runs before Student_OutClass for every checked
                    // student, whatever the type.
                    if (isZJWithStudent)
                    {
                        eduUsers.Student_SetIsZJ(Student_ID, 0);
                    }

                    eduUsers.Student_OutClass(Student_ID, OID, outClassType_ID, strRemark);
                    BasePlate.OperateLog.OperateLog_Add(false, 4, "对学生\"" + cblStudentList.Items[i].Text + "(ID:" + Student_ID.ToString() + "学号:" + StudentNo + ")" + "\"执行了" + ddlTypeList.SelectedItem.Text + "操作");

                    int userID = -1;
                    // An empty or non-numeric User_ID makes int.TryParse give 0.
                    int.TryParse(dr[0]["User_ID"].ToString(), out userID);

                    if (outClassType_ID == 1)
                    {
                        // Transfer: the student enters the chosen class with entry type 1 and
                        // keeps the same StudentNo. With cbEditUser checked, the user is moved to
                        // that class, and so is the guardian when IEdu.ParentID_Get returns a
                        // positive id; then one log entry is written.
                        int toOrg = int.Parse(ddlClassList.SelectedItem.Value);

                        eduUsers.Student_InClass(Student_ID, StudentNo, toOrg, 1, "");
                        if (isEditUserWithStudent)
                        {
                            BasePlate.Users.User_ChangeOrg(userID, toOrg);

                            int guardianID = IEdu.ParentID_Get(userID);
                            if (guardianID > 0)
                            {
                                BasePlate.Users.User_ChangeOrg(guardianID, toOrg);
                            }

                            BasePlate.OperateLog.OperateLog_Add(false, 4, "修改了用户" + cblStudentList.Items[i].Text + "的隶属组织");
                        }
                    }
                    else
                    {
                        // For other types the out flag is set to the type id itself; e.g. type 3
                        // stores 3.
                        eduUsers.Student_SetIsOut(Student_ID, outClassType_ID);

                        if (VClassID > 0)
                        {
                            // Called only when the grade has a virtual class (VClassID > 0); the
                            // stored procedure receives null, the student and the virtual class.
                            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_StudentInVClass", new object[] { null, Student_ID, VClassID });
                        }

                        if (isEditUserWithStudent)
                        {
                            // The state is changed before the move to VClassID, first for the user
                            // and then for the guardian; unlike the transfer branch, no log entry
                            // is written here.
                            BasePlate.Users.User_ChangeState(userID);
                            BasePlate.Users.User_ChangeOrg(userID, VClassID);

                            int guardianID = IEdu.ParentID_Get(userID);
                            if (guardianID > 0)
                            {
                                BasePlate.Users.User_ChangeState(guardianID);
                                BasePlate.Users.User_ChangeOrg(guardianID, VClassID);
                            }
                        }
                    }

                    iCount++;
                }
            }

            // Redirects only after at least one student was processed; with none checked, the page
            // simply re-renders.
            if (iCount > 0)
            {
                Response.Redirect("StudentSchool.aspx?MID=" + MID.ToString() + "&ID=" + OID.ToString());
            }
        }

        protected void lbnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("StudentSchool.aspx?MID=" + MID.ToString() + "&ID=" + OID.ToString());
        }
    }
}
