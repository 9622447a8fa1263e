/*
 * Creates one combined exam and, under it, one exam per checked grade with selected courses
 * attached. Page_Load checks module access, maps the center unit to 0 in nUnit_ID and reads the
 * HasOM and HasCA sub-plate flags that govern the two per-course checkboxes. On first load it
 * binds the exam-type list and the grade DataList, and each grade row binds its own course list in
 * dlGradeList_ItemDataBound. lbnSubmit_Click derives a term from the first grade, adds the
 * combined exam, then walks grades and courses to add exams, course links and mark tables before
 * redirecting.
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
    public class ExamUniteAdd : System.Web.UI.Page
    {
        #region 控件
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected TextBox tbExamName;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected DropDownList ddlExamTypeList;
        protected HtmlInputText tbExamDate;
        protected HtmlInputRadioButton cbInput2;
        protected HtmlInputRadioButton cbInput1;
        protected HtmlInputRadioButton cbOut1;
        protected HtmlInputRadioButton cbOut2;
        protected HtmlInputRadioButton cbOut3;
        protected DataList dlGradeList;
        protected LinkButton lbnSubmit;
        #endregion

        #region 属性
        int MID = -1;

        /// <summary>
        /// Current unit, or 0 for the center unit; passed to both UExams_Add and Exams_Add.
        /// </summary>
        protected int nUnit_ID = -1;
        bool HasOM = false;
        bool HasCA = false;
        #endregion

        #region 页面
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }
            BasePlate.ICheck.CheckModule(MID, true);

            nUnit_ID = BasePlate.ICurrent.Unit_ID;
            if (nUnit_ID == BasePlate.Center.CenterUnit_ID)
            {
                nUnit_ID = 0;
            }
            // Set before InitDL runs, because dlGradeList_ItemDataBound, fired during that
            // DataBind, reads both flags.
            HasOM = BasePlate.lcc.LCCheckSubPlate(67);
            HasCA = BasePlate.lcc.LCCheckSubPlate(13);
            if (!IsPostBack)
            {
                // Defaults to today in yyyy-MM-dd, a form DateTime.Parse in lbnSubmit_Click
                // accepts.
                tbExamDate.Value = DateTime.Now.ToString("yyyy-MM-dd");
                InitDDL();
                InitDL();
                
            }
        }
        private void InitDDL()
        {
            this.ddlExamTypeList.DataSource = eduExam.ExamType_GetList(BasePlate.ICurrent.Unit_ID);
            this.ddlExamTypeList.DataValueField = "ExamType_ID";
            this.ddlExamTypeList.DataTextField = "ExamTypeName";
            this.ddlExamTypeList.DataBind();
        }
        private void InitDL()
        {
            DataTable dt = new DataTable();
            // With a positive CenterUnit_ID the center's grade list is used and its Grade_ID
            // column is renamed, so both branches expose Organization_ID for DataKeyField.
            if (BasePlate.Center.CenterUnit_ID > 0)
            {
                dt = eduCenter.UnitGrade_GetListByUnitID(BasePlate.ICurrent.Unit_ID);
                dt.Columns["Grade_ID"].ColumnName = "Organization_ID";
            }
            else
            {
                dt = eduOrganization.GradeOrg_GetList("", BasePlate.ICurrent.Unit_ID);
            }
            this.dlGradeList.DataSource = dt;
            this.dlGradeList.DataKeyField = "Organization_ID";
            this.dlGradeList.DataBind();
            // No grade rows means nothing to submit; lbnSubmit_Click also reads DataKeys[0], which
            // needs at least one row.
            if (dlGradeList.Items.Count <= 0)
                this.lbnSubmit.Enabled = false;
        }
        protected void dlGradeList_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            DataList dlCourseList = (DataList)e.Item.FindControl("dlCourseList");
            if (dlCourseList != null)
            {
                TextBox tbSTerm_ID = (TextBox)e.Item.FindControl("tbSTerm_ID");
                if (tbSTerm_ID != null)
                {
                    // Each grade row's template carries its term ID in a textbox; int.Parse throws
                    // if it is empty.
                    int nSTerm_ID = int.Parse(tbSTerm_ID.Text);
                    DataTable dt = eduCourse.Course_GetList(nSTerm_ID, BasePlate.ICurrent.Unit_ID);
                    dlCourseList.DataSource = dt;
                    dlCourseList.DataKeyField = "Course_ID";
                    dlCourseList.DataBind();

                    // Pairs dlCourseList.Items[i] with dt.Rows[i], relying on one list item per
                    // row in the same order.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        bool IsMain = (bool)dt.Rows[i]["IsMain"];
                        CheckBox cbOM = (CheckBox)dlCourseList.Items[i].FindControl("cbOM");
                        // A box starts checked only if its flag is set and the course is IsMain;
                        // without the flag it is unchecked and disabled.
                        cbOM.Checked = HasOM ? IsMain : false;

                        CheckBox cbCA = (CheckBox)dlCourseList.Items[i].FindControl("cbCA");
                        cbCA.Checked = HasCA ? IsMain : false;

                        if (!HasOM) cbOM.Enabled = false;
                        if (!HasCA) cbCA.Enabled = false;
                    }
                }
            }
        }
        #endregion

        #region 按钮处理
        protected void lbnSubmit_Click(object sender, System.EventArgs e)
        {
            string ExamName = tbExamName.Text.Trim();
            int ExamType_ID = int.Parse(ddlExamTypeList.SelectedItem.Value);
            DateTime ExamDate = DateTime.Parse(tbExamDate.Value);
            int Term_ID = 0;
            // The term is taken from the first grade row only and applies to the combined exam
            // whichever grades are checked.
            int nOrg_ID = int.Parse(dlGradeList.DataKeys[0].ToString());
            System.Data.SqlClient.SqlDataReader dr = eduOrganization.GradeOrgInfo_GetSingle( nOrg_ID );
            int nSterm_ID;
            // With no row read, Term_ID stays 0 and the method returns at the next check without
            // adding anything.
            if (dr.Read())
            {
                nSterm_ID = int.Parse(dr["STerm_ID"].ToString());

                Term_ID = eduTerm.TermID_GetBySTermID(nOrg_ID, nSterm_ID);
            }
            dr.Close();

            if (Term_ID <= 0) return;

            int UExam_ID = eduExam.UExams_Add(ExamName, ExamType_ID, ExamDate, Term_ID, nUnit_ID);
            if (UExam_ID <= 0) return;

            // Both default to 2; only with cbInput1 is InputType 1 and OutType 3 if cbOut3, else 1
            // if cbOut1, else 2. E.g. cbInput1 with cbOut1 gives 1/1; cbInput2 gives 2/2 whatever
            // the out boxes say.
            int InputType = 2;
            int OutType = 2;
            if (cbInput1.Checked)
            {
                InputType = 1;
                if (cbOut3.Checked)
                {
                    OutType = 3;
                }
                else
                {
                    OutType = (cbOut1.Checked) ? 1 : 2;
                }
            }
            for (int i = 0; i < dlGradeList.Items.Count; i++)
            {
                HtmlInputCheckBox cbGrade = (HtmlInputCheckBox)dlGradeList.Items[i].FindControl("cbGrade");
                if (!cbGrade.Checked)
                {
                    continue;
                }
                // Unboxing cast: the key must be a boxed int, otherwise InvalidCastException is
                // thrown.
                int Grade_ID = (int)dlGradeList.DataKeys[i];

                int Exam_ID = eduExam.Exams_Add(ExamName, ExamType_ID, Grade_ID, -1 , ExamDate, nUnit_ID, UExam_ID);
                // Returning here skips the redirect; the combined exam and exams added for earlier
                // grades remain.
                if (Exam_ID <= 0) return;

                BasePlate.OperateLog.OperateLog_Add(false, BasePlate.IAction.Add, "添加了考试\"" + ExamName + "(ID=" + Exam_ID + ")\"");

                DataList dlCourseList = (DataList)dlGradeList.Items[i].FindControl("dlCourseList");
                bool markchange = false;
                if (dlCourseList != null)
                {
                    
                    
                    for (int j = 0; j < dlCourseList.Items.Count; j++)
                    {
                        CheckBox cbCA = (CheckBox)dlCourseList.Items[j].FindControl("cbCA");
                        CheckBox cbOM = (CheckBox)dlCourseList.Items[j].FindControl("cbOM");

                        if (cbCA.Checked || cbOM.Checked)
                        {
                            int Course_ID = int.Parse(dlCourseList.DataKeys[j].ToString());
                            // Bit flags: cbCA adds 1 and cbOM adds 2, so both checked gives 3 and
                            // only cbOM gives 2.
                            int InCA = (cbCA.Checked ? 1 : 0) | ( cbOM.Checked ? 2 : 0);

                            eduExam.ECC_Add(Exam_ID, Course_ID, Grade_ID, InputType, OutType, InCA);
                            if( cbOM.Checked )
                            {
                                eduExam.omExamCourse_Add(Exam_ID,Course_ID);
                            }
                            if( cbCA.Checked )
                                markchange = true;
                        }
                    }
                }
                // Mark table is created once per exam, and only if at least one of its courses had
                // cbCA checked.
                if (markchange)
                {
                    eduExam.Exams_CreateMarkTableAndProc(Exam_ID);
                }
            }
            // Returns to the list with the whole incoming query string unchanged.
            Response.Redirect("ExamUnite.aspx?" + Request.QueryString.ToString());
        }
        #endregion

    }
}
