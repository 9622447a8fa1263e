/*
 * Shows the exams of one term for the current unit, either the current term or, in history mode, a
 * term picked from a list. The grade radio list always starts with a "不分年级" entry of value 0,
 * which shows unified exams instead of one grade's exams. Page_Load reads MID and IsHistory from
 * the query string, builds the term list, then calls InitRBL and then InitDG; InitDG needs the
 * term and grade selections made before it. Row commands delete an exam in place or redirect to
 * the edit and set pages, carrying MID, term, grade and mode in the query string so the next page
 * has the same context.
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
    public class ExamUnite : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected RadioButtonList rblGradeList;
        protected DataGrid dgExamList;
        protected LinkButton lbnAdd;
        protected LinkButton lbnHistory;
        protected DropDownList ddlTerm;
        protected Label lbMessage;

        /// <summary>
        /// Module id from the query string; -1 when absent.
        /// </summary>
        private int MID = -1;
        /// <summary>
        /// 0 means the center unit; otherwise the current unit's id.
        /// </summary>
        protected int nUnitID = -1;
        /// <summary>
        /// 0 shows the current term, 1 shows past terms; lbnHistory_Click switches between the two.
        /// </summary>
        private int IsHistory = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }
            // The module check runs before anything else, on every request, postbacks included.
            BasePlate.ICheck.CheckModule(MID, true);

            if (Request.QueryString["IsHistory"] != null)
            {
                IsHistory = int.Parse(Request.QueryString["IsHistory"]);
            }

            nUnitID = BasePlate.ICurrent.Unit_ID;
            // The center unit is mapped to 0, and InitRBL uses that 0 to choose its grade source.
            if (nUnitID == BasePlate.Center.CenterUnit_ID)
            {
                nUnitID = 0;
            }

            if (!IsPostBack)
            {
                // In current-term mode the term list gets at most one item and stays hidden; it is
                // only used to carry the term id.
                if (IsHistory == 0)//非历史考试,不显示历史考试列表
                {
                    ddlTerm.Visible = false;
                    DataTable gradelist = eduOrganization.GradeOrg_GetList(nUnitID);
                    if (gradelist.Rows.Count > 0)
                    {
                        // The term is worked out from the first grade organisation's row only.
                        int Organization_ID = int.Parse(gradelist.Rows[0]["Organization_ID"].ToString());
                        int Sterm_ID = int.Parse(gradelist.Rows[0]["STerm_ID"].ToString());
                        int Term_ID = eduTerm.TermID_GetBySTermID(Organization_ID, Sterm_ID);
                        // Term_ID keeps the term number in its last digit and the year part in the
                        // digits before it. For example, 53 gives "5学年第" + NumToCh(3) + "学期".
                        string strTerm = BasePlate.ITool.NumToCh(Term_ID % 10);
                        ddlTerm.Items.Add(
                            new ListItem((Term_ID / 10).ToString() + "学年第" + strTerm + "学期", Term_ID.ToString()));
                    }
                    else
                    {
                        lbMessage.Text = "对不起，当前找不到年级组织！<br/>请返回【教务管理】-- 【年级班级】创建！";
                        lbMessage.Visible = true;
                    }

                    // The link to past exams only appears when the unit has any exams.
                    lbnHistory.Visible = eduExam.Unit_HasExams(nUnitID);
                }
                else//历史考试,显示学期
                {
                    ddlTerm.Visible = true;
                    ddlTerm.DataSource = eduExam.ExamTerm_GetList(nUnitID);
                    ddlTerm.DataTextField = "TermName";
                    ddlTerm.DataValueField = "Term_ID";
                    ddlTerm.DataBind();

                    lbnHistory.Text = "本学期考试";
                }

                // With no term item, neither the grade list nor the exam grid is bound, and the
                // title stays unset.
                if (ddlTerm.Items.Count > 0)
                {
                    if (Request.QueryString["Term_ID"] != null)
                    {
                        ddlTerm.SelectedValue = Request.QueryString["Term_ID"].ToString();
                    }

                    string sTitle = "统一考试";
                    string Modules_Name = BasePlate.Module.ModuleName_Get(MID);
                    if (Modules_Name != null) sTitle = Modules_Name;
                    lbTitle.Text = ddlTerm.SelectedItem.Text + sTitle;

                    BasePlate.OperateLog.OperateLog_Add(
                        false, 0, "查看了\"" + sTitle + "\"的考试列表");

                    // InitRBL must run before the grade selection below, because it binds the
                    // items being selected and inserts the value-0 entry.
                    InitRBL();

                    if (Request.QueryString["Grade_ID"] != null)
                    {
                        rblGradeList.SelectedValue = Request.QueryString["Grade_ID"].ToString();
                    }
                    else
                    {
                        // Index 0 is the inserted "不分年级" entry, so by default the page shows
                        // unified exams.
                        rblGradeList.SelectedIndex = 0;
                    }

                    InitDG();
                }
            }
        }
        /// <summary>
        /// Fills the grade radio list for the selected term and enables adding only when at least
        /// one real grade exists.
        /// </summary>
        private void InitRBL()
        {
            int Term_ID = int.Parse(ddlTerm.SelectedValue);
            // The center lists its grades by the real Unit_ID with Grade_ID values; other units
            // list the term's grade organisations with Organization_ID values. InitDG treats both
            // kinds of value as Grade_ID.
            if (nUnitID == 0)//Center
            {
                rblGradeList.DataSource = eduCenter.UnitGrade_GetListByUnitID(BasePlate.ICurrent.Unit_ID);
                rblGradeList.DataValueField = "Grade_ID";
                rblGradeList.DataTextField = "FullGradeName";
                rblGradeList.DataBind();
            }
            else
            {
                rblGradeList.DataSource = eduOrganization.HistoryGrade_GetList(Term_ID, nUnitID);
                rblGradeList.DataValueField = "Organization_ID";
                rblGradeList.DataTextField = "OrganizationName";
                rblGradeList.DataBind();
            }

            // This check runs before the "不分年级" entry is inserted, so that entry does not count.
            if (!(rblGradeList.Items.Count > 0))
            {
                lbnAdd.Enabled = false;
            }
            else
            {
                lbnAdd.Enabled = true;
            }

            // The entry is inserted after DataBind, because binding replaces the items.
            rblGradeList.Items.Insert(0, new ListItem("不分年级", "0"));
        }
        /// <summary>
        /// Binds the exam grid from the selected term and grade. A grade id above 0 lists that
        /// grade's exams, and 0 lists unified exams.
        /// </summary>
        private void InitDG()
        {
            int Term_ID = int.Parse(ddlTerm.SelectedValue);
            int Grade_ID = int.Parse(rblGradeList.SelectedItem.Value);

            if (Grade_ID > 0)
            {
                // The term id is converted into a per-grade STerm id before the per-grade lookup.
                dgExamList.DataSource = eduExam.ExamsTotal_GetList(Grade_ID,
                                        eduTerm.STermID_GetByTermID(Grade_ID, Term_ID), nUnitID);
                dgExamList.DataKeyField = "Exams_ID";
                dgExamList.DataBind();

                // Column 1 is visible for per-grade lists and hidden for unified lists.
                dgExamList.Columns[1].Visible = true;
            }
            else
            {
                dgExamList.DataSource = eduExam.UExams_GetList(Term_ID, nUnitID);
                dgExamList.DataKeyField = "Exams_ID";
                dgExamList.DataBind();

                dgExamList.Columns[1].Visible = false;
            }
        }
        protected void ddlTerm_SelectedIndexChanged(object sender, EventArgs e)
        {
            string sTitle = "统一考试";
            string Modules_Name = BasePlate.Module.ModuleName_Get(MID);
            if (Modules_Name != null) sTitle = Modules_Name;
            lbTitle.Text = ddlTerm.SelectedItem.Text + sTitle;

            // The grade list depends on the term, so it is rebuilt. The selection is then reset to
            // index 0, because the old grade may not exist in the new term.
            InitRBL();
            rblGradeList.SelectedIndex = 0;
            InitDG();
        }
        protected void rblGradeList_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitDG();
        }
        protected void dgExamList_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            // Header and footer items have negative indexes and carry no data key.
            if (e.Item.ItemIndex < 0) return;

            int Grade_ID = int.Parse(rblGradeList.SelectedValue);
            int Exams_ID = int.Parse(dgExamList.DataKeys[e.Item.ItemIndex].ToString());

            string sCommand = e.CommandName;

            switch (sCommand)
            {
                case "Delete":
                    string sRecName = "";
                    Label lbExamName = (Label)e.Item.FindControl("lbExamName");
                    if (lbExamName != null)
                    {
                        sRecName = lbExamName.Text;
                    }

                    // The log entry is written before the delete. Grade 0 marks the exam as "统一"
                    // and chooses the unified-delete call.
                    BasePlate.OperateLog.OperateLog_Add(
                        false, 5, "删除了" + (Grade_ID == 0 ? "统一" : "") + "考试" + sRecName + "(ID=" + Exams_ID.ToString() + ")");

                    if (Grade_ID == 0) eduExam.UExams_Delete(Exams_ID);
                    else eduExam.Exams_Delete(Exams_ID);

                    // Redirecting to RawUrl keeps the same query string, so the page rebuilds
                    // through the !IsPostBack path.
                    Response.Redirect(Request.RawUrl);//刷新以便实时统计考试数
                    break;
                case "Edit":
                    Response.Redirect(
                        "ExamUniteEdit.aspx?MID=" + MID.ToString() + "&ID=" + Exams_ID.ToString() + "&Grade_ID=" + rblGradeList.SelectedValue + "&Term_ID=" + ddlTerm.SelectedValue + "&IsHistory=" + IsHistory.ToString());
                    break;
                case "Set":
                    Response.Redirect(
                        "ExamUniteSet.aspx?MID=" + MID.ToString() + "&ID=" + Exams_ID.ToString() + "&Grade_ID=" + rblGradeList.SelectedValue + "&Term_ID=" + ddlTerm.SelectedValue + "&IsHistory=" + IsHistory.ToString());
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Passes the selected grade, which may be 0, so the add page knows whether a grade or a
        /// unified exam is being added.
        /// </summary>
        protected void lbnAdd_Click(object sender, EventArgs e)
        {
            Response.Redirect(
                "ExamUniteAdd.aspx?MID=" + MID.ToString()
                + "&Grade_ID=" + rblGradeList.SelectedItem.Value + "&Term_ID=" + ddlTerm.SelectedValue + "&IsHistory=" + IsHistory.ToString());
        }
        protected void lbnHistory_Click(object sender, EventArgs e)
        {
            // 1 - IsHistory flips 0 and 1. Term_ID and Grade_ID are dropped, so the other mode
            // opens with its default selections.
            Response.Redirect("ExamUnite.aspx?MID=" + MID.ToString() + "&IsHistory=" + (1 - IsHistory).ToString());
        }
    }
}
