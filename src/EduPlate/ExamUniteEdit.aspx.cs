/*
 * Edits an exam in one of two modes set by the Grade_ID query value: above 0, ID is one grade's
 * exam; at 0, ID is a unified exam spanning grades. The first request binds exam types, loads the
 * record and calls InitDL, which builds one row per grade holding its exam ID and sub-term;
 * binding each row fills its course list and ticks the CA and OM boxes from stored InCA bits.
 * Submitting walks the same rows, adding or updating each checked grade's exam and syncing its
 * courses, deleting the exam of each unchecked grade that has one, then reloads.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace EduPlate.EduPlate
{
    public class ExamUniteEdit : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected TextBox tbExamName;
        protected DropDownList ddlExamTypeList;
        protected HtmlInputText tbExamDate;
        protected DataList dlGradeList;
        protected LinkButton lbnSubmit;
        protected LinkButton lbnBack;
        protected HtmlImage tbExamDate_pic;

        private int MID = -1;
        private int ID = -1;
        /// <summary>
        /// Each is 1 or 0 from the sub-plate checks; a 0 disables the matching OM or CA checkbox on
        /// every course row.
        /// </summary>
        private int IsOM = 0;
        private int IsCA = 0;
        private int Grade_ID = 0;
        /// <summary>
        /// The current unit, or 0 when it is the center unit; only Exams_Add receives it.
        /// </summary>
        private int nUnit_ID = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }
            BasePlate.ICheck.CheckModule(MID, true);
            if (Request.QueryString["ID"] != null)
            {
                ID = int.Parse(Request.QueryString["ID"]);
            }
            if (Request.QueryString["Grade_ID"] != null)
            {
                Grade_ID = int.Parse(Request.QueryString["Grade_ID"]);
            }
            nUnit_ID = BasePlate.ICurrent.Unit_ID;
            if(nUnit_ID == BasePlate.Center.CenterUnit_ID)
            {
                nUnit_ID = 0;
            }
            IsOM = BasePlate.lcc.LCCheckSubPlate(67) ? 1 : 0;
            IsCA = BasePlate.lcc.LCCheckSubPlate(13) ? 1 : 0;

            if (!IsPostBack)
            {
                tbExamDate.Value = DateTime.Now.ToString("yyyy-MM-dd");
                // InitDDL must bind the exam types before InitInfo sets SelectedValue to the
                // stored type; the default date of today is overwritten when the record is found.
                InitDDL();
                InitInfo();
                // Logged after InitInfo so the entry carries the loaded exam name.
                BasePlate.OperateLog.OperateLog_Add(false,2, "查看了\"" + tbExamName.Text + "\"的信息");
            }

        }
        private void InitDDL()
        {
            ddlExamTypeList.DataSource = eduExam.ExamType_GetList(BasePlate.ICurrent.Unit_ID);
            ddlExamTypeList.DataValueField = "ExamType_ID";
            ddlExamTypeList.DataTextField = "ExamTypeName";
            ddlExamTypeList.DataBind();
        }
        private void InitInfo()
        {
            if (Grade_ID > 0)
            {
                SqlDataReader dr = eduExam.Exams_GetSingle(ID);
                try {
                if (dr.Read())
                {
                    tbExamName.Text = dr["ExamName"].ToString();
                    tbExamDate.Value = ((DateTime)dr["ExamDate"]).ToString("yyyy-MM-dd");
                    ddlExamTypeList.SelectedValue = dr["ExamType_ID"].ToString();
                    // A single-grade exam with a positive UExams_ID belongs to a unified exam, so
                    // its name, type and date inputs are locked.
                    int nUExams_ID = int.Parse(dr["UExams_ID"].ToString());
                    if (nUExams_ID > 0)
                    {
                        tbExamName.Enabled = false;
                        ddlExamTypeList.Enabled = false;
                        tbExamDate_pic.Visible = false;
                        tbExamDate.Disabled = true;
                    }
                    // In this mode the value passed is already the grade's sub-term, which InitDL
                    // only stores on the surviving row.
                    InitDL(int.Parse(dr["STerm_ID"].ToString()));

                }
                } finally { dr.Close(); }
            }

            else
            {
                SqlDataReader dr = eduExam.UExams_GetSingle(ID);
                try {
                if (dr.Read())
                {
                    tbExamName.Text = dr["ExamName"].ToString();
                    tbExamDate.Value = ((DateTime)dr["ExamDate"]).ToString("yyyy-MM-dd");
                    ddlExamTypeList.SelectedValue = dr["ExamType_ID"].ToString();
                    // Here the unified record's Term_ID is passed, and InitDL maps it to each
                    // grade's own sub-term.
                    InitDL(int.Parse(dr["Term_ID"].ToString()));
                }
                } finally { dr.Close(); }
            }
        }
        private void InitDL(int Term_ID)
        {
            DataTable tbGradeOrg = new DataTable();

            // With a center unit configured, grades come from the unit grade list, and its
            // Grade_ID column is renamed so both sources expose Organization_ID, which the filters
            // below and the DataKeyField rely on.
            if (BasePlate.Center.CenterUnit_ID > 0)
            {
                tbGradeOrg = eduCenter.UnitGrade_GetListByUnitID(BasePlate.ICurrent.Unit_ID);
                tbGradeOrg.Columns["Grade_ID"].ColumnName = "Organization_ID";
            }
            else
            {
                tbGradeOrg = eduOrganization.AllGradeOrg_GetList(BasePlate.ICurrent.Unit_ID);
            }
            
            // Per-row values filled below: the grade's exam ID (0 when it has none yet), its
            // sub-term and that sub-term's MinGradeName.
            tbGradeOrg.Columns.Add("Exams_ID", typeof(int));
            tbGradeOrg.Columns.Add("STerm_ID2", typeof(int));
            tbGradeOrg.Columns.Add("MinGradeName", typeof(string));

            DataTable tbSTerm = eduTerm.STerm_GetList(0);

            if (Grade_ID > 0)
            {
                // Loops backwards so RemoveAt does not shift rows still to be visited; in this
                // mode only the row of Grade_ID survives, given ID and Term_ID.
                for (int i = tbGradeOrg.Rows.Count - 1; i >= 0; i--)
                {
                    if (tbGradeOrg.Rows[i]["Organization_ID"].ToString() == Grade_ID.ToString())
                    {
                        tbGradeOrg.Rows[i]["Exams_ID"] = ID.ToString();
                        tbGradeOrg.Rows[i]["STerm_ID2"] = Term_ID.ToString();
                        DataRow[] drs = tbSTerm.Select("STerm_ID=" + Term_ID.ToString());
                        if (drs.Length > 0)
                            tbGradeOrg.Rows[i]["MinGradeName"] = drs[0]["MinGradeName"].ToString();
                    }
                    else
                    {
                        tbGradeOrg.Rows.RemoveAt(i);
                        tbGradeOrg.AcceptChanges();
                    }
                }
            }
            else
            {
                // Existing exams under this unified exam, looked up by grade below.
                DataTable tb = eduExam.Exams_GetListByUExams(ID);
                for (int i = tbGradeOrg.Rows.Count - 1; i >= 0; i--)
                {
                    int nGrade_ID = int.Parse(tbGradeOrg.Rows[i]["Organization_ID"].ToString());
                    int Exams_ID = 0;
                    int STerm_ID = 0;
                    // A grade with an existing exam takes its exam ID and sub-term from it; a
                    // grade without one keeps exam ID 0 and gets the sub-term matching Term_ID.
                    DataRow[] drs = tb.Select("Grade_ID=" + nGrade_ID.ToString());
                    if (drs.Length > 0)
                    {
                        Exams_ID = int.Parse(drs[0]["Exams_ID"].ToString());
                        STerm_ID = int.Parse(drs[0]["STerm_ID"].ToString());
                    }
                    else
                    {
                        STerm_ID = eduTerm.STermID_GetByTermID(nGrade_ID, Term_ID);
                    }
                    // Grades with no sub-term are dropped; e.g. a grade lacking an exam for which
                    // STermID_GetByTermID returns 0 gets no row.
                    if (STerm_ID <= 0)
                    {
                        tbGradeOrg.Rows.RemoveAt(i);
                        tbGradeOrg.AcceptChanges();
                    }
                    else
                    {
                        tbGradeOrg.Rows[i]["Exams_ID"] = Exams_ID.ToString();
                        tbGradeOrg.Rows[i]["STerm_ID2"] = STerm_ID.ToString();
                        // MinGradeName stays unset when the sub-term is not in the full sub-term
                        // list.
                        drs = tbSTerm.Select("STerm_ID=" + STerm_ID.ToString());
                        if (drs.Length > 0)
                            tbGradeOrg.Rows[i]["MinGradeName"] = drs[0]["MinGradeName"].ToString();
                    }
                }
            }


            dlGradeList.DataSource = tbGradeOrg;
            // The grade ID becomes the data key that lbnSubmit_Click reads back as nGrade_ID.
            dlGradeList.DataKeyField = "Organization_ID";
            dlGradeList.DataBind();
        }
        protected void dlGradeList_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            TextBox tbExams_ID = (TextBox)e.Item.FindControl("tbExams_ID");
            TextBox tbSTerm_ID = (TextBox)e.Item.FindControl("tbSTerm_ID");
            DataList dl = (DataList)e.Item.FindControl("dlCourseList");
            // In single-grade mode the grade checkbox is disabled.
            if(Grade_ID > 0)
            {
                HtmlInputCheckBox cb = (HtmlInputCheckBox)e.Item.FindControl("cbGrade");       
                if(cb != null)cb.Disabled = true;
            }

            // Items without these controls are skipped; the two text boxes must hold integers or
            // the parse throws.
            if (tbSTerm_ID != null && dl != null && tbExams_ID != null)
            {
                int STerm_ID = int.Parse(tbSTerm_ID.Text);
                int Exams_ID = int.Parse(tbExams_ID.Text);
                dl.DataSource = eduCourse.Course_GetList(STerm_ID, BasePlate.ICurrent.Unit_ID);
                dl.DataKeyField = "Course_ID";
                dl.DataBind();

                // Stored course links of this grade's exam, matched to each course row by
                // Course_ID.
                DataTable tb = eduExam.ECCCourse_GetList(Exams_ID, -1);
                for (int i = 0; i < dl.Items.Count; i++)
                {

                    CheckBox cbCA = (CheckBox)dl.Items[i].FindControl("cbCA");
                    CheckBox cbOM = (CheckBox)dl.Items[i].FindControl("cbOM");
                    if (cbCA != null && cbOM != null)
                    {
                        // Disabling does not clear the box, so a stored flag still shows as
                        // checked.
                        if (IsOM == 0)
                            cbOM.Enabled = false;
                        if (IsCA == 0)
                            cbCA.Enabled = false;

                        int nCourse_ID = int.Parse(dl.DataKeys[i].ToString());
                        DataRow[] drs = tb.Select("Course_ID=" + nCourse_ID.ToString());
                        if (drs.Length > 0)
                        {
                            // InCA is a bit set: 1 marks CA and 2 marks OM, so 3 ticks both boxes
                            // and 2 ticks only OM.
                            int InCA = int.Parse(drs[0]["InCA"].ToString());
                            if ((InCA & 1) > 0)
                            {
                                cbCA.Checked = true;
                                // If any entry for this course and exam has IsInputed true, the CA
                                // label turns red; true.ToString() yields "True" for the filter.
                                DataTable tb2 = eduExam.ECC_GetList(-1, nCourse_ID, Exams_ID);
                                if (tb2.Select("IsInputed=" + true.ToString()).Length > 0)
                                {
                                    cbCA.ForeColor = System.Drawing.Color.Red;
                                }
                            }
                            else
                            {
                                cbCA.Checked = false;
                            }
                            if ((InCA & 2) > 0)
                            {
                                cbOM.Checked = true;
                            }
                            else
                            {
                                cbOM.Checked = false;
                            }
                        }
                        else
                        {
                            // A course with no stored link starts with both boxes clear.
                            cbOM.Checked = false;
                            cbCA.Checked = false;
                        }
                    }
                }
            }

        }
        protected void lbnSubmit_Click(object sender, EventArgs e)
        {
            string strExamName = tbExamName.Text.Trim();
            // Every grade row below shares this name, type and date; an invalid date text makes
            // the parse throw before anything is saved.
            int nExamType_ID = int.Parse(ddlExamTypeList.SelectedItem.Value);
            DateTime dExamDate = DateTime.Parse(tbExamDate.Value);

            for (int i = 0; i < dlGradeList.Items.Count; i++)
            {
                TextBox tbExams_ID = (TextBox)dlGradeList.Items[i].FindControl("tbExams_ID");
                TextBox tbSTerm_ID = (TextBox)dlGradeList.Items[i].FindControl("tbSTerm_ID");
                DataList dl = (DataList)dlGradeList.Items[i].FindControl("dlCourseList");
                HtmlInputCheckBox cbGrade = (HtmlInputCheckBox)dlGradeList.Items[i].FindControl("cbGrade");
                int nGrade_ID = int.Parse( dlGradeList.DataKeys[i].ToString());

                // An exam ID of 0 means this grade has no exam yet.
                int nExams_ID = int.Parse(tbExams_ID.Text);
                int nSTerm_ID = int.Parse(tbSTerm_ID.Text);
                if (cbGrade.Checked)
                {
                    if (nExams_ID == 0)
                    {
                        // New exams are linked to the unified exam only in unified mode; in
                        // single-grade mode the link is 0.
                        int nUExams_ID = this.Grade_ID == 0 ? ID : 0;
                        nExams_ID = eduExam.Exams_Add(strExamName, nExamType_ID, nGrade_ID, nSTerm_ID, dExamDate,nUnit_ID,nUExams_ID);
                        // A failed add skips the course sync for this grade.
                        if (nExams_ID <= 0) continue;
                        BasePlate.OperateLog.OperateLog_Add(false,3,"添加了考试\"" + strExamName + "(Exams_ID=" + nExams_ID.ToString() + ")\"");
                    }
                    else
                    {
                        eduExam.Exams_Update(nExams_ID, strExamName, nExamType_ID, dExamDate);
                    }

                    bool bCreateMarkTable = false;

                    // Each course is synced on its own: any ticked box writes an entry whose InCA
                    // is built from the bits, e.g. CA and OM give 1|2 = 3, while no tick removes
                    // the entry; the OM link below is kept separately.
                    for (int j = 0; j < dl.Items.Count; j++)
                    {
                        int nCourse_ID = int.Parse(dl.DataKeys[j].ToString());
                        CheckBox cbCA = (CheckBox)dl.Items[j].FindControl("cbCA");
                        CheckBox cbOM = (CheckBox)dl.Items[j].FindControl("cbOM");
                        if (cbCA.Checked || cbOM.Checked)
                        {
                            int nInCA = (cbCA.Checked ? 1 : 0) | (cbOM.Checked ? 2 : 0);
                            eduExam.ECC_Add(nExams_ID, nCourse_ID, nGrade_ID, 1, 1, nInCA);
                            if (cbCA.Checked) bCreateMarkTable = true;
                        }
                        else
                        {
                            eduExam.ECC_Delete(nExams_ID, nCourse_ID);
                        }

                        if (cbOM.Checked)
                        {
                            eduExam.omExamCourse_Add(nExams_ID, nCourse_ID);
                        }
                        else
                        {
                            eduExam.omExamCourse_Delete(nExams_ID, nCourse_ID);
                        }

                    }
                    // The mark table is created once per grade, after all its courses, and only if
                    // at least one course has CA ticked.
                    if (bCreateMarkTable)
                    {
                        eduExam.Exams_CreateMarkTableAndProc(nExams_ID);
                    }

                }
                else
                {
                    // An unchecked grade with exam ID 0 needs no action.
                    if (nExams_ID > 0)
                    {
                        eduExam.Exams_Delete(nExams_ID);
                    }
                }
            }

            // Only unified mode updates the unified record's own name, type and date.
            if (Grade_ID == 0)
            {
                eduExam.UExams_Update(ID, strExamName, nExamType_ID, dExamDate);
            }

            BasePlate.OperateLog.OperateLog_Add(false,4, "修改了\"" + strExamName + "\"的信息");
            // Redirecting to the same URL reloads with a GET, so every list rebinds from the
            // stored data.
            Response.Redirect(Request.RawUrl);
        }
        protected void lbnBack_Click(object sender, EventArgs e)
        {
            // Passes Term_ID and IsHistory through from the current query string.
            Response.Redirect("ExamUnite.aspx?MID=" + MID.ToString() + "&Grade_ID=" + Grade_ID.ToString() + "&Term_ID=" + Request.QueryString["Term_ID"].ToString() + "&IsHistory=" + Request.QueryString["IsHistory"].ToString());
        }
    }

    }
