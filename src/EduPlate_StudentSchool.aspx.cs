/*
 * Lists the students of one class with search and paging, and offers edit, move, record view, add,
 * CSV export and bulk delete. Page_Load checks the update right and sends back any ID that is not
 * a class organization. On first load it sets the title, the grade-lock state and the grid. InitDG
 * is where the grid is bound; it reads the keyword from the hidden tbKeyWord2, which
 * lbnSearch_Click sets, so paging and deletes keep the last search. Bulk delete can also remove
 * each student's linked child and parent user accounts.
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
using BasePlate;

namespace EduPlate
{
    /// <summary>
    /// 班级的学生列表
    /// </summary>
    public partial class EduPlate_StudentSchool : System.Web.UI.Page
    {
        /// <summary>
        /// Module used for the right check; it is fixed in code and not taken from the query
        /// string.
        /// </summary>
        public int CheckMID = 206;  //班级用户管理
        private int MID = -1;
        private int ID = -1;   //班级ID
        public bool IsUpdateRight = false;
        public bool IsLocked = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Right level 2 on module 206. ANDing with lbnAdd.Enabled keeps any disable already
            // applied.
            IsUpdateRight = ICheck.CheckRight(CheckMID, 2, true);
            lbnAdd.Enabled = IsUpdateRight && lbnAdd.Enabled;//添加

            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }
            if (Request.QueryString["ID"] != null)
            {
                ID = int.Parse(Request.QueryString["ID"]);
                SqlDataReader tempReader = Organization.OrgInfo_GetSingle(ID);
                // Defaults to 12, the class type, so an ID with no organization row passes this
                // check.
                int OrgType_ID = 12;
                if (tempReader.Read())
                {
                    OrgType_ID = int.Parse(tempReader["OrgType_ID"].ToString());
                }
                tempReader.Close();

                // Any type other than 12 sends the browser back and ends the response before the
                // grid is built.
                if (OrgType_ID != 12)//是否是班级
                {
                    Response.Write("<script>history.back();</script>");
                    Response.End();
                }
            }

            if (!IsPostBack)
            {

                string strTitle = "";
                string strModuleName = Module.ModuleName_Get(MID);
                string strFullName = eduOrganization.FullClassName_Get(ID);
                // The title stays empty unless both names resolve.
                if (strModuleName != null && strFullName != null)
                    strTitle = strModuleName + "--" + strFullName;

                SqlDataReader reader = Organization.OrgInfo_GetSingle(ID);
                if (reader.Read())
                {
                    // The class's parent organization is checked for a lock, and a locked parent
                    // disables adding students.
                    int POrganization_ID = (int)reader["POrganization_ID"];
                    IsLocked = eduOrganization.GradeOrgIsLocked_Get(POrganization_ID);
                    lbnAdd.Enabled = lbnAdd.Enabled && !IsLocked;
                }
                reader.Close();

                lbTitle.Text = strTitle;
                OperateLog.OperateLog_Add(false, 0, "查看了\"" + strTitle + "\"的学生列表");
                InitDG();

                // Grid column 8 is shown only when sub-plate 65 passes.
                if (!lcc.LCCheckSubPlate(65))
                {
                    dgUserList.Columns[8].Visible = false;
                }


            }
            // Added on every request so the client-side deletePerson() confirm runs before the
            // delete postback.
            lbnDelete.Attributes.Add("onclick", "return deletePerson();");
        }

        private void InitDG()
        {
            // The hidden field holds the last searched keyword. Copying it back means the grid
            // reflects the searched term, not text typed since.
            tbKeyWord.Text = tbKeyWord2.Value;
            DataTable dtTemp = eduUsers.Student_GetList(ID, tbKeyWord.Text.Replace(" ", "%"), BasePlate.ICurrent.Unit_ID);
            int PageSize = IInterface.PageSize;
            // Ceiling of rows / PageSize: 45 rows at 20 per page give 2 with remainder 5, so 3
            // pages.
            int PageCount = dtTemp.Rows.Count % PageSize > 0 ? dtTemp.Rows.Count / PageSize + 1 : dtTemp.Rows.Count / PageSize;
            // Steps back one page when deletes have emptied the last one: 40 rows at 20 give 2
            // pages, so index 2 becomes 1. It steps back only once, and index 0 is kept even with
            // 0 rows.
            if (dgUserList.CurrentPageIndex > PageCount - 1 && dgUserList.CurrentPageIndex > 0)
            {
                dgUserList.CurrentPageIndex -= 1;
            }

            dgUserList.DataSource = dtTemp;
            dgUserList.DataKeyField = "Student_ID";
            dgUserList.PagerStyle.Mode = IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev;
            dgUserList.PageSize = PageSize;
            dgUserList.DataBind();
            // Move and Delete need at least one row on the current page.
            lbnMove.Enabled = dgUserList.Items.Count > 0;
            lbnDelete.Enabled = dgUserList.Items.Count > 0;
        }

        protected void lbnSearch_Click(object sender, EventArgs e)
        {
            string KeyWord = tbKeyWord.Text;
            // Blank searches are not logged but still reset the list.
            if (KeyWord.Trim().Length > 0)
                OperateLog.OperateLog_Add(false, 1, "搜索了\"" + lbTitle.Text + "\"的学生列表(关键字:" + KeyWord + ")");

            tbKeyWord2.Value = tbKeyWord.Text;
            // Returns to page 0 so a smaller result cannot leave the index past the last page.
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
            // Header, footer and pager items have a negative ItemIndex and carry no key.
            if (e.Item.ItemIndex < 0)
                return;
            int Student_ID = int.Parse(dgUserList.DataKeys[e.Item.ItemIndex].ToString());
            switch (e.CommandName)
            {
                // Response.Redirect ends the response by default, so the InitDG call below runs
                // only for other command names.
                case "Edit":
                    Response.Redirect("StudentEdit.aspx?MID=" + MID.ToString() + "&OID=" + ID.ToString() + "&ID=" + Student_ID.ToString());
                    break;

                case "Move":
                    Response.Redirect("StudentMoveLog.aspx?MID=" + MID.ToString() + "&OID=" + ID.ToString() + "&ID=" + Student_ID.ToString());
                    break;

                case "XJView":
                    Response.Redirect("XJView.aspx?MID=" + MID.ToString() + "&Class_ID=" + ID.ToString() + "&Student_ID=" + Student_ID.ToString());
                    break;

            }

            InitDG();
        }


        protected void lbnMove_Click(object sender, EventArgs e)
        {
            Response.Redirect("StudentMove.aspx?MID=" + MID.ToString() + "&OID=" + ID.ToString());
        }

        protected void lbnAdd_Click(object sender, EventArgs e)
        {
            Response.Redirect("StudentAdd.aspx?MID=" + MID.ToString() + "&OID=" + ID.ToString()
                + "&Grade_ID=" + IEdu.ClassGradeID_Get(ID));
        }

        protected void lbnOut_Click(object sender, EventArgs e)
        {
            // Only these five columns are kept, and then a ClassName column is added.
            string[] strColumns = { "StudentNo", "ChildLoginID", "StudentName", "ParentLoginID", "ParentName" };

            DataTable dtReturn = eduUsers.Student_GetList(ID, tbKeyWord.Text.Replace(" ", "%"), BasePlate.ICurrent.Unit_ID);
            // Runs backwards so RemoveAt does not shift columns that have not been checked yet.
            for (int i = dtReturn.Columns.Count - 1; i >= 0; i--)
            {
                bool IsRemove = true;
                string strColumn = dtReturn.Columns[i].ColumnName;
                foreach (string strTemp in strColumns)
                {
                    if (strColumn == strTemp)
                    {
                        IsRemove = false;
                        break;
                    }
                }
                if (IsRemove)
                {
                    dtReturn.Columns.RemoveAt(i);
                }

            }
            string ClassName = eduOrganization.FullClassName_Get(ID);
            //给DT增加年级、班级字段
            dtReturn.Columns.Add("ClassName", typeof(string));
            for (int ki = 0; ki < dtReturn.Rows.Count; ki++)
            {
                dtReturn.Rows[ki]["ClassName"] = ClassName;
            }
            BasePlate.ITool.OutCsv(dtReturn);
            // Hides the page so its markup is not rendered after the CSV written by OutCsv.
            Page.Visible = false;

        }

        protected void lbnDelete_Click(object sender, EventArgs e)
        {
            //是否删除本班用户
            bool IsDeleteUser = cbDeleteUser.Checked;

            // Rows without an enabled, checked cbDel are skipped; DataKeys[i] matches item i on
            // the current page.
            for (int i = dgUserList.Items.Count - 1; i >= 0; i--)
            {
                CheckBox cbDel = (CheckBox)dgUserList.Items[i].FindControl("cbDel");
                if (cbDel == null) continue;
                if (!cbDel.Enabled || !cbDel.Checked) continue;

                int Student_ID = int.Parse(dgUserList.DataKeys[i].ToString());

                string StudentNo = "";
                string StudentName = "";

                Label lbStudentNo = (Label)dgUserList.Items[i].FindControl("lbStudentNo");
                if (lbStudentNo != null) StudentNo = lbStudentNo.Text;

                Label lbStudentName = (Label)dgUserList.Items[i].FindControl("lbStudentName");
                if (lbStudentName != null) StudentName = lbStudentName.Text;

                // Logged before deletion, using the labels on the grid row.
                OperateLog.OperateLog_Add(false, 5, "删除了学生\"" + StudentName + "(ID:" + Student_ID.ToString() + "编号:" + StudentNo + ")\"");


                eduUsers.Student_Delete(Student_ID);

                // With cbDeleteUser ticked, the linked accounts are deleted too. lbUser_ID holds
                // the child user ID, and a blank label skips this step.
                if (IsDeleteUser)
                {
                    Label lbUser_ID = (Label)dgUserList.Items[i].FindControl("lbUser_ID");
                    if (lbUser_ID != null)
                    {
                        if (lbUser_ID.Text.Trim().Length > 0)
                        {
                            int ChildUser_ID = int.Parse(lbUser_ID.Text);

                            //家长账号
                            int Parent_ID = eduUsers.Parent_Get(ChildUser_ID);

                            string UserName = "";
                            string LoginID = "";
                            // A parent account is deleted first, when Parent_Get returns > 0.
                            // Names are read before each delete so the log can include them.
                            if (Parent_ID > 0)
                            {
                                SqlDataReader reader = Users.UserInfo_GetSingle(Parent_ID);
                                if (reader.Read())
                                {
                                    UserName = reader["UserName"].ToString();
                                    LoginID = reader["LoginID"].ToString();
                                }
                                reader.Close();

                                Users.User_Delete(Parent_ID);
                                OperateLog.OperateLog_Add(false, 5, "删除了用户\"" + UserName + "(ID:" + Parent_ID + "账号:" + LoginID + ")\"");
                            }

                            SqlDataReader reader2 = Users.UserInfo_GetSingle(ChildUser_ID);
                            if (reader2.Read())
                            {
                                UserName = reader2["UserName"].ToString();
                                LoginID = reader2["LoginID"].ToString();
                            }
                            reader2.Close();

                            Users.User_Delete(ChildUser_ID);
                            BasePlate.OperateLog.OperateLog_Add(false, 5, "删除了用户\"" + UserName + "(ID:" + ChildUser_ID + "账号:" + LoginID + ")\"");


                        }
                    }
                }

            }

            // Rebinds after the deletes; InitDG steps back a page if the current one is now empty.
            InitDG();
        }


    }
}
