/*
 * Lets a user set up an exam paper for each course: full mark, number of major questions, how
 * scores are entered and output, which classes take it, and the major-question layout shown in
 * Xml1. With Grade_ID > 0, ID is one exam; otherwise ID is a joint exam whose per-grade exams fill
 * ddlGrade. Every handler works out the current Exams_ID the same way. InitDDL, InitInfo and
 * InitXML run in that order because each reads controls the one before it filled. The XmlDocument
 * in xd lasts for one request and is reloaded from eduExam.DXT_GetList whenever it is null.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using BasePlate;
using System.Data.SqlClient;

namespace EduPlate.EduPlate
{
    public partial class ExamUniteSet : System.Web.UI.Page
    {
        /// <summary>
        /// Taken from the query string, checked by ICheck.CheckModule on every request, and passed
        /// back on the return link; stays -1 when absent.
        /// </summary>
        private int MID = -1;
        /// <summary>
        /// Used directly as Exams_ID when Grade_ID &gt; 0; otherwise it keys the list of per-grade
        /// exams in the joint exam.
        /// </summary>
        private int ID = -1;                                 //班号(UExams_ID)
        
        private bool IsOM = false;
        private bool IsCA = false;
        /// <summary>
        /// Any value &gt; 0 selects single-exam mode; 0 or an absent value selects joint-exam mode
        /// with the ddlGrade picker.
        /// </summary>
        private int nGrade_ID = 0;
        /// <summary>
        /// Major-question XML for the current exam and course. As a page field it starts null on
        /// each request, so InitXML reloads it then; InitInfo and lbnSubmit_Click set it to null to
        /// force a reload.
        /// </summary>
        private XmlDocument xd;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }
            // Needs MID parsed first; with MID absent, -1 is checked.
            ICheck.CheckModule(MID, true);
            if (Request.QueryString["ID"] != null)
            {
                ID = int.Parse(Request.QueryString["ID"]);
            }
            if (Request.QueryString["Grade_ID"] != null)
            {
                nGrade_ID = int.Parse(Request.QueryString["Grade_ID"]);
            }            
            IsOM = lcc.LCCheckSubPlate(67);
            IsCA = lcc.LCCheckSubPlate(13);

            // Controls keep their state across postbacks, so the lists and settings are built only
            // on the first request and later changes come through the handlers below.
            if (!IsPostBack)
            {
                InitDDLGrade();//初始化试卷下拉菜单

                InitInfo();
                // 初始化资源
                InitXML();

                // Logged after InitDDLGrade so lbTitle already holds the exam name.
                OperateLog.OperateLog_Add(false, 2, "查看了\"" + lbTitle.Text + "\"的信息");

            }
        }

        protected void ddlGrade_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Courses are rebound for the newly chosen grade exam first. InitInfo reads the
            // selected course, and InitXML reads tbDTS and tbFullMark, which InitInfo fills.
            InitDDL();
            InitInfo();
            InitXML();
        }

        protected void ddlCourseList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The course list stays as it is; only the settings and question layout for the chosen
            // course reload.
            InitInfo();
            InitXML();
        }

        /***********************INIT***********************************/
        #region 初始化试卷菜单 InitDDLGrade()
        private void InitDDLGrade()
        {
            // Single exam: the title and grade label come from the exam row, and the grade picker
            // is hidden.
            if (nGrade_ID > 0)//年级下的考试
            {
                SqlDataReader reader = eduExam.Exams_GetSingle(ID);
                if (reader.Read())
                {
                    lbTitle.Text = "试卷设置--" + reader["ExamName"].ToString();
                    ddlGrade.Visible = false;
                    int Grade_ID = int.Parse(reader["Grade_ID"].ToString());
                    int STerm_ID = int.Parse(reader["STerm_ID"].ToString());
                    // STerm_ID / 10 is integer division, so 23 gives 2, and that is the value
                    // passed to IEdu.SGradeMinName_Get.
                    lbGradeName.Text = IEdu.GradeName_Get(Grade_ID) + "（" + IEdu.SGradeMinName_Get(STerm_ID / 10) + "）";
                    lbGradeName.Visible = true;
                }
                reader.Close();
            }
            else//选择联考考试
            {
                // Joint exam: each row is one grade's exam. The picker shows FullGradeName and
                // carries that grade's Exams_ID, which later handlers read as SelectedValue.
                DataTable dtUExams = eduExam.Exams_GetListByUExams(ID);
                if (dtUExams.Rows.Count > 0)
                    lbTitle.Text = "试卷设置--" + dtUExams.Rows[0]["ExamName"].ToString();
                ddlGrade.DataSource = dtUExams;
                ddlGrade.DataTextField = "FullGradeName";
                ddlGrade.DataValueField = "Exams_ID";
                ddlGrade.DataBind();
                ddlGrade.Visible = true;
                lbGradeName.Visible = false;
            }
            // The title is set above only when an exam row is found, so a non-empty title is what
            // lets courses load.
            if (lbTitle.Text.Length > 0)
                InitDDL();
        }
        #endregion

        #region  初始化课程 InitDDL()
        /// <summary>
        /// 初始化课程
        /// </summary>
        private void InitDDL()
        {
            // Stays 0 when the joint-exam picker has no items, so the course query then runs with
            // Exams_ID 0.
            int Exams_ID = 0;
            if (nGrade_ID > 0)//年级下的考试
            {
                Exams_ID = ID;
            }
            else//选择联考考试
            {
                if (ddlGrade.Items.Count > 0)
                {
                    Exams_ID = int.Parse(ddlGrade.SelectedValue);
                }
            }

            ddlCourseList.DataSource = eduExam.ECCCourse_GetList(Exams_ID, -1);
            ddlCourseList.DataValueField = "Course_ID";
            ddlCourseList.DataTextField = "CourseName";
            ddlCourseList.DataBind();
            // With no courses, Set is disabled and both required-field validators are switched
            // off, and the message sends the user back to add courses.
            if (!(ddlCourseList.Items.Count > 0))
            {
                RequiredFieldValidator1.Enabled = false;
                RequiredFieldValidator2.Enabled = false;
                lbnSet.Enabled = false;
                lbMessage.Text = "对不起，本年级尚未设置任何考试课程！<br/>请返回上页点击【编辑】设置考试课程！";
            }
            else
            {
                RequiredFieldValidator1.Enabled = true;
                RequiredFieldValidator2.Enabled = true;
                lbnSet.Enabled = true;
                lbMessage.Text = "* 如果不希望按大题(小题)录入成绩，请不要输入大题数(小题数)。<br />* 点击【设置】按钮，设置大题数和试卷满分。如果大题数大于0，则开始设置大小题信息。<br />* 点击【提交】按钮，将大小题信息提交到系统。";
            }
        }
        #endregion

        #region 初始化 试卷信息 InitInfo()
        private void InitInfo()
        {
            // No course: fall back to input type 1, output type 1, 0 major questions and full mark
            // 100.
            if (!(ddlCourseList.Items.Count > 0))//没有课程
            {
                cbInput1.Checked = true;
                cbInput2.Checked = false;
                cbOut1.Checked = true;
                cbOut2.Checked = false;
                cbOut3.Checked = false;
                tbDTS.Text = "0";
                tbFullMark.Text = "100";
            }
            else
            {
                // Cleared so InitXML rebuilds from the database for the course now selected.
                xd = null;
                int Exams_ID = 0;
                if (nGrade_ID > 0)//年级下的考试
                {
                    Exams_ID = ID;
                }
                else
                {
                    if (ddlGrade.Items.Count > 0)
                    {
                        Exams_ID = int.Parse(ddlGrade.SelectedValue);
                    }
                }
                int Course_ID = int.Parse(ddlCourseList.SelectedItem.Value);
                SqlDataReader reader = eduExam.ECC_GetSingle(Exams_ID, -1, Course_ID);
                if (reader.Read())
                {
                    // InputType 1 checks cbInput1. OutType 3 maps to cbOut3, 1 to cbOut1 and any
                    // other value to cbOut2, the same mapping lbnSet_Click writes back. Any other
                    // input type checks cbInput2 and leaves the output boxes unchanged.
                    if (int.Parse(reader["InputType"].ToString()) == 1)
                    {
                        cbInput1.Checked = true;
                        cbInput2.Checked = false;
                        if (int.Parse(reader["OutType"].ToString()) == 3)
                        {
                            cbOut1.Checked = false;
                            cbOut2.Checked = false;
                            cbOut3.Checked = true;
                        }
                        else
                        {
                            if (int.Parse(reader["OutType"].ToString()) == 1)
                            {
                                cbOut1.Checked = true;
                                cbOut2.Checked = false;
                                cbOut3.Checked = false;
                            }

                            else
                            {
                                cbOut1.Checked = false;
                                cbOut2.Checked = true;
                                cbOut3.Checked = false;
                            }
                        }
                    }
                    else
                    {
                        cbInput1.Checked = false;
                        cbInput2.Checked = true;
                    }
                    // These two values feed InitXML, which parses them back with int.Parse.
                    tbDTS.Text = reader["DTS"].ToString();
                    tbFullMark.Text = reader["FullMark"].ToString();
                }
                reader.Close();

                //参考班级设置
                DataTable dtECCClass = eduExam.ECC_GetList(-1, Course_ID, Exams_ID);

                //已经录入的无法设置
                if (dtECCClass.Select("IsInputed=" + true.ToString()).Length > 0)
                {
                    // The filter string is IsInputed=True: once any class has scores entered for
                    // this course, both Set and Submit are locked.
                    lbnSet.Enabled = false;
                    lbnSubmit.Enabled = false;
                }
                else
                {
                    lbnSubmit.Enabled = true;
                    lbnSet.Enabled = true;
                }
                reader = eduExam.Exams_GetSingle(Exams_ID);
                if (reader.Read())
                {
                    int Grade_ID = int.Parse(reader["Grade_ID"].ToString());
                    int Unit_ID = int.Parse(reader["Unit_ID"].ToString());
                    // With Unit_ID > 0 the exam's classes are offered as a checklist; otherwise
                    // the class row is hidden.
                    if (Unit_ID > 0)
                    {
                        cblClassList.DataSource = eduOrganization.ClassOrg_GetList(Grade_ID, Unit_ID);
                        cblClassList.DataTextField = "OrganizationName";
                        cblClassList.DataValueField = "Organization_ID";
                        cblClassList.DataBind();
                        // Each class that already has an ECC row is ticked. A class whose scores
                        // are entered is also disabled so it cannot be unticked.
                        for (int i = 0; i < cblClassList.Items.Count; i++)
                        {
                            int Class_ID = int.Parse(cblClassList.Items[i].Value);
                            DataRow[] drTemp = dtECCClass.Select("Class_ID=" + Class_ID.ToString());
                            if (drTemp.Length > 0)
                            {
                                cblClassList.Items[i].Selected = true;
                                if (drTemp[0]["IsInputed"].ToString() == true.ToString())
                                    cblClassList.Items[i].Enabled = false;
                            }
                        }
                    }
                    else//年内考试，不存在
                    {
                        trClassList.Visible = false;
                    }
                }
                reader.Close();
            }
        }


        #endregion

        protected void lbnSet_Click(object sender, EventArgs e)
        {
            // The defaults of 2 apply when cbInput2 is chosen, and the output type then is always
            // 2. Under cbInput1, cbOut3 wins over cbOut1, and when neither is checked the output
            // type is 2.
            int nInputType = 2;
            int nOutType = 2;
            if (cbInput1.Checked)
            {
                nInputType = 1;
                if (cbOut3.Checked)
                {
                    nOutType = 3;
                }
                else
                {
                    nOutType = cbOut1.Checked ? 1 : 2;
                }
            }

            int Exams_ID = 0;
            if (nGrade_ID > 0)//年级下的考试
            {
                Exams_ID = ID;
            }
            else
            {
                if (ddlGrade.Items.Count > 0)
                {
                    Exams_ID = int.Parse(ddlGrade.SelectedValue);
                }
            }
            // Saves the settings for this exam and course. xd is null on this fresh request, so
            // InitXML reloads the layout and applies the new question count.
            eduExam.ECC_Set(Exams_ID, int.Parse(ddlCourseList.SelectedItem.Value), int.Parse(tbFullMark.Text),
                int.Parse(tbDTS.Text), nInputType, nOutType);
            InitXML();

            OperateLog.OperateLog_Add(false, 4, "设置了\"" + lbTitle.Text + "\"的信息");
        }

        protected void lbnSubmit_Click(object sender, EventArgs e)
        {
            // Forces a fresh read from DXT_GetList, so the displayed layout is the stored data
            // padded or trimmed to the current DTS.
            xd = null;
            InitXML();

            OperateLog.OperateLog_Add(false, 4, "设置了\"" + lbTitle.Text + "\"的信息");
        }

        protected void lbnBack_Click(object sender, EventArgs e)
        {
            // Term_ID and IsHistory are copied from this page's own query string to the list page.
            Response.Redirect("ExamUnite.aspx?MID=" + MID.ToString() + "&Grade_ID=" + nGrade_ID.ToString() + "&Term_ID="
                + Request.QueryString["Term_ID"].ToString() + "&IsHistory=" + Request.QueryString["IsHistory"].ToString());
        }

        protected void lbnClassSet_Click(object sender, EventArgs e)
        {
            int Exams_ID = 0;
            if (nGrade_ID > 0)//年级下的考试
            {
                Exams_ID = ID;
            }
            else
            {
                if (ddlGrade.Items.Count > 0)
                {
                    Exams_ID = int.Parse(ddlGrade.SelectedValue);
                }
            }
            int Course_ID = int.Parse(ddlCourseList.SelectedItem.Value);
            DataTable dtECC = eduExam.ECC_GetList(-1, Course_ID, Exams_ID);
            // Runs only when the course already has ECC rows. Newly ticked classes copy InputType,
            // OutType, FullMark, DTS, ExamDate, Unit_ID and InCA from the first row. With no rows,
            // nothing is added or deleted.
            if (dtECC.Rows.Count > 0)
            {
                for (int i = 0; i < cblClassList.Items.Count; i++)
                {
                    int Class_ID = int.Parse(cblClassList.Items[i].Value);
                    DataRow[] drTemp = dtECC.Select("Class_ID=" + Class_ID.ToString());
                    // Ticked and missing leads to ECC_Add2; unticked and present leads to
                    // ECC_Delete2; any other case is left alone, so repeating the click changes
                    // nothing further.
                    if (cblClassList.Items[i].Selected)//增加
                    {
                        if (!(drTemp.Length > 0))
                        {
                            eduExam.ECC_Add2(Exams_ID, Course_ID, Class_ID,
                                int.Parse(dtECC.Rows[0]["InputType"].ToString()),
                                int.Parse(dtECC.Rows[0]["OutType"].ToString()),
                                int.Parse(dtECC.Rows[0]["FullMark"].ToString()),
                                int.Parse(dtECC.Rows[0]["DTS"].ToString()),
                                DateTime.Parse(dtECC.Rows[0]["ExamDate"].ToString()),
                                int.Parse(dtECC.Rows[0]["Unit_ID"].ToString()),
                                int.Parse(dtECC.Rows[0]["InCA"].ToString()));
                        }
                    }
                    else//删除
                    {
                        if (drTemp.Length > 0)
                        {
                            eduExam.ECC_Delete2(Exams_ID, Course_ID, Class_ID);
                        }
                    }
                }
            }
            InitXML();
            OperateLog.OperateLog_Add(false, 4, "设置了\"" + lbTitle.Text + "\"的参考班级信息");
        }

        /// <summary>
        /// Builds the major-question XML shown in Xml1: the root's DTS and FullMark attributes come
        /// from the text boxes, and the DT children are padded or trimmed to exactly DTS entries.
        /// </summary>
        private void InitXML()
        {
            // Nothing is loaded without a course, and Xml1 keeps what it had.
            if (!(ddlCourseList.Items.Count > 0))//没有课程
            {
                return;
            }
            int Exams_ID = 0;
            if (nGrade_ID > 0)//年级下的考试
            {
                Exams_ID = ID;
            }
            else
            {
                if (ddlGrade.Items.Count > 0)
                {
                    Exams_ID = int.Parse(ddlGrade.SelectedValue);
                }
            }
            // A document already loaded in this request is reused; only a null one triggers a
            // database read.
            if (xd == null)//第一次读取时生成XML
            {
                xd = eduExam.DXT_GetList(Exams_ID,
                    int.Parse(ddlCourseList.SelectedItem.Value));
            }

            // The DT list is taken before any change, so its Count is the stored number of major
            // questions.
            XmlNodeList nlDT = xd.SelectNodes("Welsara/DT");
            XmlElement xeDT;
            XmlAttribute xa;

            int nDTS = int.Parse(tbDTS.Text);
            int nFullMark = int.Parse(tbFullMark.Text);
            // Appending a same-named attribute replaces the root's existing DTS or FullMark
            // instead of adding a second one.
            xa = xd.CreateAttribute("DTS");
            xa.Value = nDTS.ToString();
            xd.DocumentElement.Attributes.Append(xa);

            xa = xd.CreateAttribute("FullMark");
            xa.Value = nFullMark.ToString();
            xd.DocumentElement.Attributes.Append(xa);

            // Padding example: 2 stored and DTS 4 give new DT entries numbered 3 and 4, each with
            // FullMark 0, XTS 0 and labels built from ITool.NumToCh(i).
            if (nDTS > nlDT.Count)
            {
                for (int i = nlDT.Count + 1; i <= nDTS; i++)
                {
                    xeDT = xd.CreateElement("DT");

                    xa = xd.CreateAttribute("DTH");
                    xa.Value = i.ToString();
                    xeDT.Attributes.Append(xa);

                    xa = xd.CreateAttribute("DTH2");
                    xa.Value = ITool.NumToCh(i) + "、";
                    xeDT.Attributes.Append(xa);

                    xa = xd.CreateAttribute("DTName");
                    xa.Value = "第" + ITool.NumToCh(i) + "大题";
                    xeDT.Attributes.Append(xa);

                    xa = xd.CreateAttribute("FullMark");
                    xa.Value = "0";
                    xeDT.Attributes.Append(xa);

                    xa = xd.CreateAttribute("XTS");
                    xa.Value = "0";
                    xeDT.Attributes.Append(xa);

                    xd.DocumentElement.AppendChild(xeDT);
                }
            }
            else
                if (nDTS < nlDT.Count)
                {
                    // Trimming example: 5 stored and DTS 3 remove indexes 4 and then 3, keeping
                    // the first three; working backwards leaves the lower indexes in place.
                    for (int i = nlDT.Count - 1; i >= nDTS; i--)
                    {
                        xd.DocumentElement.RemoveChild(nlDT[i]);
                    }
                }
            Xml1.Document = xd;
            Xml1.DataBind();
        }

    }
}
