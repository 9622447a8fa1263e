/*
 * Edits one student's record and the accounts linked to it. The query string gives MID (module for
 * rights and back links), OID (the class) and ID (the student). On first load the class row
 * supplies the grade (its parent organization) and the unit, both kept in ViewState because
 * postbacks need them for the duplicate-number check and list queries; a locked grade disables
 * saving. InitInfo fills the form, then InitUserInfo shows either the linked student account with
 * its parent link, or dropdowns for choosing them. The submit, unlink-parent and reset-account
 * handlers change these links and re-render the matching controls.
 */
using BasePlate;
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Welsara.Tools;

namespace EduPlate
{
    public partial class EduPlate_StudentEdit : System.Web.UI.Page
    {
        private int MID = -1;//模块ID
        private int OID = -1;//班级ID
        public int ID = -1;//学生ID
        private bool HasXJ = false;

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
            if (Request.QueryString["ID"] != null)
            {
                ID = int.Parse(Request.QueryString["ID"]);
            }

            //根据权限控制显示内容
            bool IsUpdateRight = ICheck.CheckRight(MID, 2, true);//判断修改权限

            if (!IsPostBack)
            {
                //检查学生子平台是否激活
                bool IsXJStationActive = lcc.LCCheckSubPlate(65);
                if (!IsXJStationActive)
                {
                    //如果学生子平台未激活，则隐藏学生转籍选项
                    trZJ.Visible = false;
                }

                //权限控制
                lbnSubmit.Enabled = IsUpdateRight;
                lbnDeleteRelate.Enabled = IsUpdateRight;
                lbnReSet.Enabled = IsUpdateRight;

                // The referrer is stored on first load only, because on postbacks it would be this
                // page; lbnBack_Click uses it to choose where to return.
                ViewState["UrlRefer"] = Request.UrlReferrer == null ? "" : Request.UrlReferrer.ToString();
                // These empty defaults remain if the class is not found, and InitDDL, InitDDLUser
                // and submit later parse the values as integers.
                ViewState["Grade_ID"] = "";
                ViewState["Unit_ID"] = "";

                //年级锁定控制，班级锁定不控制学生基础信息
                SqlDataReader myReader = Organization.OrgInfo_GetSingle(OID);//班级详细信息
                if (myReader.Read())
                {
                    // The class's parent organization is taken as its grade; the cast needs a
                    // non-null int column.
                    int GradeID = (int)myReader["POrganization_ID"];//父级组织ID，即年级
                    bool IsLocked = eduOrganization.GradeOrgIsLocked_Get(GradeID);//年级是否锁定
                    // Saving needs both the update right and an unlocked grade.
                    lbnSubmit.Enabled = lbnSubmit.Enabled && !IsLocked;

                    ViewState["Grade_ID"] = GradeID.ToString();
                    ViewState["Unit_ID"] = myReader["Unit_ID"].ToString();
                }
                myReader.Close();

                // This runs after Grade_ID and Unit_ID are stored, since the account and parent
                // lists parse Unit_ID.
                InitInfo();
            }
        }

        /// <summary>
        /// Loads the student, fills the form and logs the view, then passes the linked account ID,
        /// held in the hidden field tbUser_ID, to InitUserInfo. An unknown student leaves the form
        /// as it is but still refreshes the account controls.
        /// </summary>
        private void InitInfo()
        {
            SqlDataReader myReader = eduUsers.StudentInfo_GetSingle(ID);
            if (myReader.Read())
            {
                string StudentNo = myReader["StudentNo"].ToString();
                string StudentName = myReader["StudentName"].ToString();

                tbStudentNo.Text = StudentNo;
                tbStudentName.Text = StudentName;
                tbTYBH.Text = myReader["TYBH"].ToString();
                rblSex.SelectedValue = myReader["Sex"].ToString();
                tbBirthday.Text = myReader["Birthday"].ToString();
                rblIsJieDu.SelectedValue = myReader["IsJieDu"].ToString();
                rblIsZJ.SelectedValue = myReader["IsZJ"].ToString();
                // This hidden field carries the linked account across postbacks, and an empty
                // value means no account is linked.
                tbUser_ID.Value = myReader["User_ID"].ToString();

                //记录日志
                bool CheckAdmin = false;
                int Operate_SortID = EnumOperate_Sort.查.GetHashCode();
                OperateLog.OperateLog_Add(CheckAdmin, Operate_SortID, "查看了学生\"" + StudentName + "(ID:" + ID.ToString() + "学号:" + StudentNo + ")\"的学籍信息");
            }
            myReader.Close();

            InitUserInfo();
        }

        /// <summary>
        /// Two display modes are driven by tbUser_ID. With a valid linked account it shows the
        /// account's name and phone, enables reset and the edit-account checkbox, and shows the
        /// parent either as a label with an unlink button or as a parent dropdown. Otherwise it
        /// shows the account dropdown. An ID that no longer finds a user is cleared, so the second
        /// block runs too.
        /// </summary>
        private void InitUserInfo()
        {
            if (tbUser_ID.Value.Length > 0)
            {
                SqlDataReader myReader = Users.UserInfo_GetSingle(int.Parse(tbUser_ID.Value));
                if (myReader.Read())
                {
                    lbChildLoginID.Text = myReader["UserName"].ToString() + "(帐号:" + myReader["LoginID"].ToString() + ")";
                    lbChildMP.Text = myReader["MPhone"].ToString();
                    lbChildLoginID.Visible = true;
                    lbnReSet.Visible = true;
                    ddlUserList.Visible = false;
                    cbEditUser.Enabled = true;

                    //如果已被关联家长账户，则显示已关联的家长账户
                    int ParentUserID = eduUsers.Parent_Get(int.Parse(tbUser_ID.Value));
                    if (ParentUserID > 0)
                    {
                        lbParentLoginID.Visible = true;
                        lbnDeleteRelate.Visible = true;
                        ddlParent.Visible = false;
                        // Closes the account reader before the variable is reused for the parent
                        // lookup.
                        myReader.Close();
                        myReader = Users.UserInfo_GetSingle(ParentUserID);
                        if (myReader.Read())
                        {
                            lbParentLoginID.Text = myReader["UserName"].ToString() + "(帐号:" + myReader["LoginID"].ToString() + ")";
                            lbParentMP.Text = myReader["MPhone"].ToString();
                        }
                        myReader.Close();
                    }
                    //未被关联家长帐户，则显示家长账户下拉框
                    else
                    {
                        lbParentLoginID.Visible = false;
                        lbnDeleteRelate.Visible = false;
                        ddlParent.Visible = true;
                        lbParentMP.Text = "";
                        InitDDL();
                    }
                }
                else
                {
                    tbUser_ID.Value = "";
                }
                myReader.Close();
            }

            // This is a separate check, not an else, so an ID cleared above also reaches this
            // block.
            if (tbUser_ID.Value.Length <= 0)
            {
                lbChildLoginID.Visible = false;
                lbnReSet.Visible = false;
                ddlUserList.Visible = true;
                lbChildMP.Text = "";
                lbnDeleteRelate.Visible = false;
                cbEditUser.Enabled = false;

                //所学生户账户下拉框
                InitDDLUser();
            }
        }

        /// <summary>
        /// Binds the parent dropdown to rows from LeaveParent_GetList for the class and unit, each
        /// labelled with name and login ID. A placeholder with value -1 is inserted first, and
        /// submit only links values above 0, so no parent is linked by default.
        /// </summary>
        private void InitDDL()
        {
            DataTable myTable = eduUsers.LeaveParent_GetList(OID, int.Parse(ViewState["Unit_ID"].ToString()));//OID，即班级ID
            myTable.Columns.Add("Text", typeof(string));
            for (int i = 0; i < myTable.Rows.Count; i++)
            {
                myTable.Rows[i]["Text"] = myTable.Rows[i]["UserName"].ToString() + "(帐号:" + myTable.Rows[i]["LoginID"].ToString() + ")";
            }
            ddlParent.DataSource = myTable;
            ddlParent.DataValueField = "User_ID";
            ddlParent.DataTextField = "Text";
            ddlParent.DataBind();
            ListItem myItem = new ListItem("暂无", "-1");
            ddlParent.Items.Insert(0, myItem);
        }

        /// <summary>
        /// Binds the account dropdown to the users returned for the class ID and unit, keeping only
        /// those for which IEdu.StudentID_Get returns 0 or less, so accounts already tied to a
        /// student are dropped. A placeholder with value 0 goes first.
        /// </summary>
        private void InitDDLUser()
        {
            DataTable myTable = Users.UserInfo_GetList(OID, "", int.Parse(ViewState["Unit_ID"].ToString()), false);
            //绑定年级学生姓名、学号下拉框
            myTable.Columns.Add("Text", typeof(string));

            // Walking backwards keeps RemoveAt from shifting rows not yet visited; for example,
            // removing row 3 of 5 leaves rows 0 to 2, still to check, at unchanged indexes.
            for (int j = myTable.Rows.Count - 1; j >= 0; j--)
            {
                if (IEdu.StudentID_Get(int.Parse(myTable.Rows[j]["User_ID"].ToString())) <= 0)
                {
                    myTable.Rows[j]["Text"] = myTable.Rows[j]["UserName"].ToString() + "(帐号:" + myTable.Rows[j]["LoginID"].ToString() + ")";
                }
                else
                {
                    myTable.Rows.RemoveAt(j);
                    myTable.AcceptChanges();
                }
            }

            ddlUserList.DataSource = myTable;
            ddlUserList.DataValueField = "User_ID";
            ddlUserList.DataTextField = "Text";
            ddlUserList.DataBind();
            ListItem myItem = new ListItem("暂无", "0");
            ddlUserList.Items.Insert(0, myItem);
        }

        /// <summary>
        /// The order matters here. A chosen account is linked first, so tbUser_ID holds it before
        /// the parent link and InitInfo use it. The student number is then checked within the grade
        /// and unit before the record is saved.
        /// </summary>
        protected void lbnSubmit_Click(object sender, EventArgs e)
        {
            bool Succeed;
            // This only applies while the account dropdown is showing, that is, when no account
            // was linked; the placeholder passes 0 to WebUser_SaveS.
            if (ddlUserList.Items.Count > 0 && ddlUserList.Visible)
            {
                Succeed = eduUsers.WebUser_SaveS(ID, int.Parse(ddlUserList.SelectedValue));
                if (Succeed)
                {
                    tbUser_ID.Value = ddlUserList.SelectedValue;
                }
            }

            string StudentNo = tbStudentNo.Text.Trim();
            string StudentName = tbStudentName.Text.Trim();
            string TYBH = tbTYBH.Text.Trim();
            int SEX = int.Parse(rblSex.SelectedItem.Value);
            string BIRTHDAY = tbBirthday.Text.Trim();
            int ISJIEDU = int.Parse(rblIsJieDu.SelectedItem.Value);
            int IsZJ = int.Parse(rblIsZJ.SelectedValue);

            //查看学号对应的学生ID(以便排除自身)
            int iID = ID;
            SqlDataReader myReader = eduUsers.StudentInfo_GetSingle(int.Parse(ViewState["Grade_ID"].ToString()), StudentNo, int.Parse(ViewState["Unit_ID"].ToString()));
            if (myReader.Read())
            {
                iID = (int)myReader["Student_ID"];
            }
            myReader.Close();

            if (iID != ID)
            {
                lbMessage.Text = "该学号在本年级已被其他同学使用了!";
            }
            else
            {
                eduUsers.StudentInfo_Save(ID, StudentNo, StudentName, TYBH, SEX, BIRTHDAY, ISJIEDU);
                eduUsers.Student_SetIsZJ(ID, IsZJ);

                int WebUser_ID;
                string Nick;
                string QQ;
                string MSN;
                string Email;
                // The name and number are copied into the linked account only when the box is
                // ticked and enabled, and it is enabled only while an account is linked. The
                // account's other fields are read first so the save keeps them.
                if (cbEditUser.Checked && cbEditUser.Enabled)
                {
                    WebUser_ID = int.Parse(tbUser_ID.Value);
                    Nick = "";
                    QQ = "";
                    MSN = "";
                    Email = "";

                    myReader = Users.UserInfo_GetSingle(WebUser_ID);
                    if (myReader.Read())
                    {
                        Nick = myReader["Nick"].ToString();
                        QQ = myReader["QQ"].ToString();
                        MSN = myReader["MSN"].ToString();
                        Email = myReader["Email"].ToString();
                    }
                    myReader.Close();

                    Users.UserInfo_Save(WebUser_ID, StudentName, Nick, StudentNo, SEX, QQ, MSN, Email);
                }

                //记录日志
                bool CheckAdmin = false;
                int Operate_SortID = EnumOperate_Sort.改.GetHashCode();
                OperateLog.OperateLog_Add(CheckAdmin, Operate_SortID, "修改了学生\"" + StudentName + "(ID:" + ID.ToString() + "学号:" + StudentNo + ")\"的学籍信息");

                int ParentUserID;
                // The parent dropdown only shows when the account has no parent, and the
                // placeholder -1 saves nothing.
                if (ddlParent.Visible && ddlParent.Items.Count > 0)
                {
                    ParentUserID = int.Parse(ddlParent.SelectedValue);
                    if (ParentUserID > 0)
                    {
                        eduUsers.ParentChild_Save(ParentUserID, int.Parse(tbUser_ID.Value));
                        //记录日志
                        CheckAdmin = false;
                        Operate_SortID = EnumOperate_Sort.增.GetHashCode();
                        OperateLog.OperateLog_Add(CheckAdmin, Operate_SortID, "添加了学生\"" + StudentName + "\"和家长\"" + ddlParent.SelectedItem.Text + "\"的关系");
                    }
                }

                // Reloads the form and account controls so they show the saved links.
                InitInfo();
            }
        }

        /// <summary>
        /// Removes the parent link of the student's account, taking the stored account or else the
        /// one selected in the account dropdown. It logs both names, deletes the link, and switches
        /// the display back to the parent dropdown. The display is reset even when no account is
        /// found.
        /// </summary>
        protected void lbnDeleteRelate_Click(object sender, EventArgs e)
        {
            string StudentName = "";
            string ParentName = "";
            int ChildUser_ID = 0;

            //查看学生姓名
            SqlDataReader myReader = eduUsers.StudentInfo_GetSingle(ID);
            if (myReader.Read())
            {
                StudentName = myReader["StudentName"].ToString();
                if (myReader["User_ID"].ToString().Length > 0)
                {
                    ChildUser_ID = int.Parse(myReader["User_ID"].ToString());
                }
                else if (ddlUserList.Visible && ddlUserList.Items.Count > 0)
                {
                    ChildUser_ID = int.Parse(ddlUserList.SelectedValue);
                }
            }
            myReader.Close();

            if (ChildUser_ID > 0)
            {
                //查看家长姓名
                myReader = Users.UserInfo_GetSingle(eduUsers.Parent_Get(ChildUser_ID));
                if (myReader.Read())
                {
                    ParentName = myReader["UserName"].ToString();
                }
                myReader.Close();

                //记录日志
                bool CheckAdmin = false;
                int Operate_SortID = EnumOperate_Sort.删.GetHashCode();
                OperateLog.OperateLog_Add(CheckAdmin, Operate_SortID, "删除了学生\"" + StudentName + "\"和家长\"" + ParentName + "\"的关系");

                // The link is deleted after logging, because the parent-name lookup above needs it
                // to still exist.
                eduUsers.ParentChild_Delete(ChildUser_ID);
            }
            InitDDL();
            ddlParent.Visible = true;
            lbParentLoginID.Visible = false;
            lbnDeleteRelate.Visible = false;
            lbParentMP.Text = "";
        }

        /// <summary>
        /// Unlinks the account by saving -1 for the student, then shows the refreshed account
        /// dropdown. tbUser_ID is not cleared, so the old account ID is used to preselect an entry.
        /// </summary>
        protected void lbnReSet_Click(object sender, EventArgs e)
        {
            bool Succeed = eduUsers.WebUser_SaveS(ID, -1);
            lbChildLoginID.Visible = false;
            lbnReSet.Visible = false;
            lbChildMP.Text = "";
            ddlUserList.Visible = true;
            InitDDLUser();
            if (ddlUserList.Items.Count > 0 && tbUser_ID.Value.Length > 0)
            {
                ddlUserList.SelectedValue = tbUser_ID.Value;
            }
        }

        /// <summary>
        /// Previews the parent of the account picked in the dropdown: a label with the unlink
        /// button if there is one, the parent dropdown if not, and neither for the placeholder 0.
        /// </summary>
        protected void ddlUserList_SelectedIndexChanged(object sender, EventArgs e)
        {
            int SelectedUser = int.Parse(ddlUserList.SelectedValue);
            if (SelectedUser > 0)
            {
                //查看家长姓名
                int ParentUserID = eduUsers.Parent_Get(SelectedUser);
                if (ParentUserID > 0)
                {
                    lbParentLoginID.Visible = true;
                    lbnDeleteRelate.Visible = true;
                    ddlParent.Visible = false;
                    SqlDataReader myReader = Users.UserInfo_GetSingle(ParentUserID);
                    if (myReader.Read())
                    {
                        lbParentLoginID.Text = myReader["UserName"].ToString() + "(帐号:" + myReader["LoginID"].ToString() + ")";
                        lbParentMP.Text = myReader["MPhone"].ToString();
                    }
                    myReader.Close();
                }
                else
                {
                    lbParentLoginID.Visible = false;
                    lbnDeleteRelate.Visible = false;
                    ddlParent.Visible = true;
                    lbParentMP.Text = "";
                    InitDDL();
                }
            }
            else
            {
                lbParentLoginID.Visible = false;
                lbnDeleteRelate.Visible = false;
                ddlParent.Visible = false;
                lbParentMP.Text = "";
            }
        }

        /// <summary>
        /// Each Response.Redirect here ends the response, so the first matching referrer wins and
        /// the class's student list is the fallback.
        /// </summary>
        protected void lbnBack_Click(object sender, EventArgs e)
        {
            if (ViewState["UrlRefer"].ToString().IndexOf("CenterStudentSchool.aspx") >= 0)
            {
                Response.Redirect("CenterStudentSchool.aspx?MID=" + MID.ToString() + "&ID=" + ViewState["Grade_ID"].ToString() + "&UID=" + ViewState["Unit_ID"].ToString());//CenterStudentSchool.aspx?ID=71&UID=1
            }
            if (ViewState["UrlRefer"].ToString().IndexOf("XJQuery.aspx") >= 0)
            {
                // Passes the Grade_ID and Keyword from this page's own query string back to the
                // search page.
                Response.Redirect("XJQuery.aspx?MID=" + MID.ToString() + "&Grade_ID=" + Request.QueryString["Grade_ID"].ToString() + "&Keyword=" + Request.QueryString["Keyword"].ToString());//XJQuery.aspx?MID=&Grade_ID=-1&Keyword=enjenjn
            }
            Response.Redirect("StudentSchool.aspx?MID=" + MID.ToString() + "&ID=" + OID.ToString());//StudentSchool.aspx?ID=145
        }
    }
}
