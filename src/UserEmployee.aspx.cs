/*
 * Lists employees of the organization given by the ID query value, paged and filtered by keyword
 * and by a flag that includes child organizations. The keyword and flag are mirrored into the
 * hidden tbKeyWord2 and cbListChild2 when a search runs, and InitDG restores the visible controls
 * from them. Paging and rebinding after a delete therefore reuse the last searched values, not
 * text typed since. Row commands redirect to the edit or move pages or delete the employee and,
 * optionally, its user account. The update right on module 202 gates adding.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welsara;

namespace EduPlate
{
    public class EduPlate_UserEmployee : System.Web.UI.Page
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
        protected LinkButton lbnAdd;
        protected CheckBox cbListChild;
        protected CheckBox cbListChild2;

        public int CheckMID = 202;
        private int MID = -1;
        private int ID = -1;
        public bool IsUpdateRight = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"]!=null)
            {
                MID = Int32.Parse(Request.QueryString["MID"]);
            }
            if (Request.QueryString["ID"]!=null)
            {
                ID = Int32.Parse(Request.QueryString["ID"]);
            }
            // The update right is checked on every request, and the add button follows it.
            IsUpdateRight = BasePlate.ICheck.CheckRight(CheckMID, BasePlate.ERight.Update, true);

            //添加按钮
            lbnAdd.Enabled = IsUpdateRight;

            if (!IsPostBack)
            {
                string OName = "";
                string ModuleTitle = BasePlate.Module.ModuleName_Get(MID);
                if (ModuleTitle != null)
                    OName = ModuleTitle;

                // The finally block closes the reader even if Read throws.
                System.Data.SqlClient.SqlDataReader dr = BasePlate.Organization.OrgInfo_GetSingle(ID);
                try {
                if (dr.Read())
                {
                    // The title is the module name followed by "--" and the organization name.
                    // When the module name is null, it starts with "--".
                    OName = OName + "--" + dr["OrganizationName"].ToString();
                }
                } finally { dr.Close(); }

                lbTitle.Text = OName;

                BasePlate.OperateLog.OperateLog_Add(false, 0, "查看了\"" + OName + "\"的职工列表");

                InitDG();
            }
        }

        private void InitDG()
        {
            // Restoring the visible controls from the hidden copies means an unsearched edit to
            // the keyword box is overwritten on page change or delete.
            tbKeyWord.Text = tbKeyWord2.Value;
            cbListChild.Checked = cbListChild2.Checked;

            //加载数据
            dgUserList.DataSource = eduUsers.Employee_GetList(ID, tbKeyWord.Text.Replace(" ", "%"), BasePlate.ICurrent.Unit_ID, cbListChild.Checked?1:0);

            dgUserList.DataKeyField = "Employee_ID";
            dgUserList.PagerStyle.Mode = (BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev);
            dgUserList.PageSize = BasePlate.IInterface.PageSize;
            dgUserList.DataBind();
        }

        protected void lbnSearch_Click(object sender, EventArgs e)
        {
            string KeyWords = tbKeyWord.Text;
            if (KeyWords.Trim().Length > 0)
            {
                // A blank keyword is not logged, but the search still runs and clears the filter.
                BasePlate.OperateLog.OperateLog_Add(false, 1, "搜索了\"" + lbTitle.Text + "\"的职工列表(关键字:" + KeyWords + ")");
            }
            // The hidden copies are updated before rebinding, and the page resets to 0 so a
            // narrower result never opens past its last page.
            tbKeyWord2.Value = tbKeyWord.Text;
            cbListChild2.Checked = cbListChild.Checked;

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
            if (e.Item.ItemIndex < 0)
                return;
            int MyID = int.Parse(dgUserList.DataKeys[e.Item.ItemIndex].ToString());
            switch (e.CommandName)
            {
                case "Edit":	//编辑用户
                    Response.Redirect("UserEmployeeEdit.aspx?MID=" + MID.ToString() + "&OID=" + ID.ToString() + "&ID=" + MyID.ToString());
                    break;
                case "Move":	//职工调动
                    Response.Redirect("UserEmployeeMove.aspx?MID=" + MID.ToString() + "&OID=" + ID.ToString() + "&ID=" + MyID.ToString());
                    break;
                case "Delete":	//删除
                    string LoginID = "";
                    string UserName = "";
                    Label lbLoginID = (Label)e.Item.FindControl("lbLoginID");
                    if (lbLoginID != null)
                        LoginID = lbLoginID.Text;
                    Label lbUserName = (Label)e.Item.FindControl("lbUserName");
                    if (lbUserName != null)
                        UserName = lbUserName.Text;

                    // The log entry is written before the delete call.
                    BasePlate.OperateLog.OperateLog_Add(false, 5, "删除了职工\"" + UserName + "(ID:" + MyID.ToString() + "账号:" + LoginID + ")\"");

                    bool IsMove = false;
                    // When the last page, other than the first, holds only the row being deleted,
                    // the grid steps back one page first. With page size 10 and 21 rows, page
                    // index 2 holds one row, so deleting it moves to index 1.
                    if (dgUserList.CurrentPageIndex > 0 && dgUserList.CurrentPageIndex == dgUserList.PageCount - 1)
                    {
                        IsMove = true;
                    }
                    if (IsMove && e.Item.ItemIndex == 0 && e.Item.ItemIndex == dgUserList.Items.Count - 1)
                    {
                        dgUserList.CurrentPageIndex = dgUserList.CurrentPageIndex - 1;
                    }
                    eduUsers.Employee_Delete(MyID);


                    // The linked user account is also deleted only when the row's cbDelUser is
                    // checked and lbUser_ID has non-blank text.
                    CheckBox cbDelUser = (CheckBox)e.Item.FindControl("cbDelUser");
                    if (cbDelUser != null)
                    {
                        if (cbDelUser.Checked)
                        {
                            Label lbUser_ID = (Label)e.Item.FindControl("lbUser_ID");
                            if (lbUser_ID != null)
                            {
                                if (lbUser_ID.Text.Trim().Length > 0)
                                {
                                    BasePlate.Users.User_Delete(int.Parse(lbUser_ID.Text));
                                }
                            }
                        }
                    }

                    break;
            }
            // Response.Redirect ends the request, so this rebind takes effect only after Delete or
            // an unmatched command.
            InitDG();
        }

        protected void lbnAdd_Click(object sender, EventArgs e)
        {
            Response.Redirect("UserEmployeeAdd.aspx?MID=" + MID.ToString() + "&OID=" + ID.ToString());
        }
    }
}
