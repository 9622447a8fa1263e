/*
 * Lists the users of the organisation given by the query-string ID, with keyword search and
 * paging, and redirects to an edit page for one user. The hidden field tbKeyWord2 holds the
 * keyword of the last search; InitDG copies it back into the text box each time, so paging and
 * rebinding use that keyword and not text typed but never searched.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace EduPlate
{
    public class EduPlate_RenkeTeacher : System.Web.UI.Page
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
        /// Fixed module id for the rights check.
        /// </summary>
        public int CheckMID = 221;
        private int MID = -1;
        /// <summary>
        /// Organisation whose users are listed; -1 when absent.
        /// </summary>
        private int ID = -1;
        public bool IsUpdateRight = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }
            if (Request.QueryString["ID"] != null)
            {
                ID = int.Parse(Request.QueryString["ID"]);
            }

            IsUpdateRight = BasePlate.ICheck.CheckRight(CheckMID, 2, true);//编辑权限

            if (!IsPostBack)
            {
                string sTitle = "";
                string Modules_Name = BasePlate.Module.ModuleName_Get(MID);
                if (Modules_Name != null) sTitle = Modules_Name;
                System.Data.SqlClient.SqlDataReader dr = BasePlate.Organization.OrgInfo_GetSingle(ID);
                if (dr.Read())
                {
                    // The organisation name is appended only when a row is found.
                    sTitle = sTitle + "--" + dr["OrganizationName"].ToString();
                }
                dr.Close();
                lbTitle.Text = sTitle;

                BasePlate.OperateLog.OperateLog_Add(
                    false, 0, "查看了\"" + sTitle + "\"的用户列表");

                InitDG();
            }
        }

        /// <summary>
        /// Restores the last searched keyword and rebinds the grid. Spaces become "%", so "ab cd"
        /// is passed as "ab%cd".
        /// </summary>
        private void InitDG()
        {
            tbKeyWord.Text = tbKeyWord2.Value;

            dgUserList.DataSource = BasePlate.Users.UserInfo_GetList(
                 ID, tbKeyWord.Text.Replace(" ", "%"), BasePlate.ICurrent.Unit_ID, false, 1);
            dgUserList.DataKeyField = "User_ID";
            dgUserList.PagerStyle.Mode 
                = BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev;
            dgUserList.PageSize = BasePlate.IInterface.PageSize;
            dgUserList.DataBind();
        }
        protected void lbnSearch_Click(object sender, EventArgs e)
        {
            string sKeyWord = tbKeyWord.Text;
            // Only keywords that are not blank are logged, but a blank search still clears the
            // filter.
            if (sKeyWord.Trim().Length > 0)
            {
                BasePlate.OperateLog.OperateLog_Add(
                    false, 1, "搜索了\"" + lbTitle.Text + "\"的用户列表(关键字:" + sKeyWord + ")");
            }
            tbKeyWord2.Value = tbKeyWord.Text;

            // Resets to the first page, because a new result set may have fewer pages than the
            // current index.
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

            int user_id = int.Parse(dgUserList.DataKeys[e.Item.ItemIndex].ToString());

            string sCommand = e.CommandName;

            switch (sCommand)
            {
                case "Edit":
                    Response.Redirect(
                        "RenkeTeacherEdit.aspx?MID=" + MID.ToString() + "&OID=" + ID.ToString() + "&ID=" + user_id.ToString());
                    break;
                default:
                    break;
            }

            // Reached only for commands that do not redirect.
            InitDG();
        }
    }
}
