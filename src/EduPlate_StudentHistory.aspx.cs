/*
 * Lists students who have left a class, found through a class id stored in a hidden field, with
 * keyword search and paging. For each student, InitDG adds the most recent leaving type and end
 * date from the student's class history and sets a "Can" flag. Row commands open view, move and
 * re-entry pages, or undo a departure in place by moving the student's user account, and any
 * parent account, into the class returned by the reset call.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace EduPlate
{
    public class EduPlate_StudentHistory : System.Web.UI.Page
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
        protected DataGrid dgUserList;
        /// <summary>
        /// Holds the class id between postbacks; InitDG and the row commands read it instead of
        /// looking it up again.
        /// </summary>
        protected HtmlInputHidden tbVClass_ID;

        private int MID = -1;
        private int ID = -1;
        public bool IsUpdateRight = false;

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

            if (Request.QueryString["Class_ID"] != null)
            {
                // When both ID and Class_ID are given, Class_ID wins, because it is applied last
                // and is converted to its grade id.
                ID = IEdu.ClassGradeID_Get(int.Parse(Request.QueryString["Class_ID"]));
            }


            if (!IsPostBack)
            {
                string sTitle = "";
                string Modules_Name = BasePlate.Module.ModuleName_Get(MID);
                string OrgName = IEdu.GradeName_Get(ID);
                // The title is set only when both names are found; otherwise it stays empty.
                if (Modules_Name != null && OrgName != null) sTitle = Modules_Name + "--" + OrgName;
                lbTitle.Text = sTitle;

                BasePlate.OperateLog.OperateLog_Add(
                    false, 0, "查看了\"" + sTitle + "\"的学生列表");

                int unitid = BasePlate.ICurrent.Unit_ID;
                // The class id is looked up once on first load and then kept in tbVClass_ID.
                int OldID = eduOrganization.VClassID_Get(ID, unitid);
                tbVClass_ID.Value = OldID.ToString();

                InitDG();

                if (!BasePlate.lcc.LCCheckSubPlate(65))//学校端批量操作(65)
                {
                    // Column 5 is hidden unless sub-plate 65 passes the check.
                    dgUserList.Columns[5].Visible = false;//批量操作
                }
            }
        }

        private void InitDG()
        {
            tbKeyWord.Text = tbKeyWord2.Value;
            int vclassid = int.Parse(tbVClass_ID.Value);

            DataTable HistoryStudents = eduUsers.StudentHistory_GetList(vclassid, tbKeyWord.Text.Replace(" ", "%"), BasePlate.ICurrent.Unit_ID);
            HistoryStudents.Columns.Add("Can", typeof(int));
            HistoryStudents.Columns.Add("OutClassType_ID", typeof(int));
            HistoryStudents.Columns.Add("OutClassTypeName", typeof(string));
            HistoryStudents.Columns.Add("EndDate", typeof(string));

            int usertype_id = BasePlate.ICurrent.UserType_ID;
            // For each student, the last row of the class history supplies the leaving type, name
            // and end date. Students with no history rows keep these added columns empty.
            for (int i = 0; i < HistoryStudents.Rows.Count; i++)
            {
                int can = 0;
                int student_id = int.Parse(HistoryStudents.Rows[i]["Student_ID"].ToString());
                DataTable sdslist = eduUsers.StudentClass_GetList(student_id);
                if (sdslist.Rows.Count > 0)
                {
                    HistoryStudents.Rows[i]["OutClassType_ID"]
                        = sdslist.Rows[sdslist.Rows.Count - 1]["OutClassType_ID"].ToString();

                    HistoryStudents.Rows[i]["OutClassTypeName"]
                        = sdslist.Rows[sdslist.Rows.Count - 1]["OutClassTypeName"].ToString();

                    DateTime enddate = DateTime.Parse(sdslist.Rows[sdslist.Rows.Count - 1]["EndDate"].ToString());
                    HistoryStudents.Rows[i]["EndDate"]
                        = enddate.ToString("yyyy-MM-dd");

                    TimeSpan span = DateTime.Now - enddate;
                    // Can is 1 only for user type 2 and fewer than 8 whole days since the end
                    // date. For example, 3 days gives 1 and 10 days gives 0.
                    if (usertype_id == 2 && span.Days < 8)
                    {
                        can = 1;
                    }
                    HistoryStudents.Rows[i]["Can"] = can.ToString();
                }
            }

            dgUserList.DataSource = HistoryStudents;
            dgUserList.DataKeyField = "Student_ID";
            dgUserList.PagerStyle.Mode 
                = BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev;
            dgUserList.PageSize = BasePlate.IInterface.PageSize;
            dgUserList.DataBind();
        }
        protected void lbnSearch_Click(object sender, EventArgs e)
        {
            string sKeyWord = tbKeyWord.Text;
            if (sKeyWord.Trim().Length > 0)
            {
                BasePlate.OperateLog.OperateLog_Add(
                    false, 1, "搜索了\"" + lbTitle.Text + "\"的学生列表(关键字:" + sKeyWord + ")");
            }
            tbKeyWord2.Value = tbKeyWord.Text;

            // Resets to the first page, because the filtered list may be shorter.
            dgUserList.CurrentPageIndex = 0;
            InitDG();
        }
        protected void dgUserList_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            dgUserList.CurrentPageIndex = e.NewPageIndex;
            InitDG();
        }
        protected void dgUserList_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            if (e.Item.ItemIndex < 0) return;

            // The stored class id, not the grade ID, is passed to the view, class-record and move
            // pages.
            int vclassid = int.Parse(tbVClass_ID.Value);
            int student_id = int.Parse(dgUserList.DataKeys[e.Item.ItemIndex].ToString());

            string sCommand = e.CommandName;

            switch (sCommand)
            {
                case "View":
                    Response.Redirect(
                        "StudentHistoryView.aspx?MID=" + MID.ToString() + "&OID=" + vclassid.ToString() + "&ID=" + student_id.ToString());
                    break;
                case "XJView":
                    Response.Redirect(
                        "XJView.aspx?MID=" + MID.ToString() + "&Class_ID=" + vclassid.ToString() + "&Student_ID=" + student_id.ToString());
                    break;
                case "Move":
                    Response.Redirect(
                        "StudentHistoryMove.aspx?MID=" + MID.ToString() + "&OID=" + vclassid.ToString() + "&ID=" + student_id.ToString());
                    break;
                case "ReSet":
                    string student_name = "";
                    int user_id = -1;
                    Label lbStudentName = (Label)e.Item.FindControl("lbStudentName");
                    Label lbUser_ID = (Label)e.Item.FindControl("lbUser_ID");
                    if (lbStudentName != null)
                    {
                        student_name = lbStudentName.Text ;
                    }
                    // An empty user-id label means no user account, so only the history record is
                    // reset.
                    if (lbUser_ID != null && lbUser_ID.Text.Length > 0)
                    {
                        user_id = int.Parse(lbUser_ID.Text);
                    }
                    // Undoes the departure and returns the class the student is placed back in.
                    int new_vclassid = eduUsers.StudentHistory_ReSet(student_id);
                    if (user_id > 0)
                    {
                        BasePlate.Users.User_ChangeOrg(user_id, new_vclassid);
                        // Starts at 1, so the state is changed only when a row is read and
                        // IsRelease is false.
                        int hasrelease = 1;
                        System.Data.SqlClient.SqlDataReader reader = BasePlate.Users.UserInfo_GetSingle(user_id);
                        if (reader.Read())
                        {
                            hasrelease = (bool)reader["IsRelease"] ? 1 : 0;
                        }
                        reader.Close();
                        if (hasrelease == 0)
                        {
                            BasePlate.Users.User_ChangeState(user_id);
                        }
                        // A linked parent account is moved to the same class and has its state
                        // updated by the same rule.
                        int parent_id = IEdu.ParentID_Get(user_id);
                        if (parent_id > 0)
                        {
                            BasePlate.Users.User_ChangeOrg(parent_id, new_vclassid);
                            reader = BasePlate.Users.UserInfo_GetSingle(parent_id);
                            if (reader.Read())
                            {
                                hasrelease = (bool)reader["IsRelease"] ? 1 : 0;
                            }
                            reader.Close();
                            if (hasrelease == 0)
                            {
                                BasePlate.Users.User_ChangeState(parent_id);
                            }
                        }
                    }

                    BasePlate.OperateLog.OperateLog_Add(
                        false, 4, "对学生\"" + student_name + "(ID:" + student_id.ToString() + ")\"撤销了离校操作");
                    break;
                case "ReIn":
                    int outclasstype_id = -1;
                    Label lbOutClassType_ID = (Label)e.Item.FindControl("lbOutClassType_ID");
                    if (lbOutClassType_ID != null)
                    {
                        outclasstype_id = int.Parse(lbOutClassType_ID.Text);
                    }
                    // Passes the grade ID as OID, unlike the other commands, and -1 for the
                    // leaving type when the label is missing.
                    Response.Redirect(
                        "StudentHistoryReIn.aspx?MID=" + MID.ToString() + "&ID=" + student_id.ToString() + "&OID=" + ID.ToString() + "&OutClassType_ID=" + outclasstype_id.ToString());
                    break;
                default:
                    break;
            }

            // Rebinds after ReSet so the student's row reflects the undone departure; the other
            // commands redirect before reaching this line.
            InitDG();
        }
    }
}
