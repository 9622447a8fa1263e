/*
 * Lists and maintains teacher-to-class assignments for the organisation given by the ID query
 * value, term by term. Page_Load reads MID and ID, sets IsUpdateRight from a right check and looks
 * up the current term for ID. On first load it builds the title, binds the term, grid, class,
 * department and user lists, and sets the radio list through CheckMain. On every request the add
 * table is shown only when the selected term equals CurSTermID. Grid deletes and adds write a log
 * entry, call eduRenke and redirect to the raw URL, so the page reloads from scratch.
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
    public class EduPlate_BanZhuRen : System.Web.UI.Page
    {
        #region 控件
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected DropDownList ddlSTermList;
        protected DataGrid dgBanZhuRenList;
        protected HtmlTable tableAdd;
        protected DropDownList ddlClassList;
        protected DropDownList ddlDeptList;
        protected DropDownList ddlUserList;
        protected LinkButton lbnAdd;
        protected RadioButtonList rblMain;
        #endregion

        #region 属性
        public int CheckMID = 223;
        private int MID = -1;
        private int ID = -1;

        /// <summary>
        /// Seeds lbnAdd.Enabled; InitDDLClass and InitDDLUser can only narrow it further.
        /// </summary>
        public bool IsUpdateRight = false;
        public int CurSTermID = 0;

        #endregion

        #region 页面
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }
            if (Request.QueryString["ID"] != null)
            {
                ID = int.Parse(Request.QueryString["ID"]);
            }
            IsUpdateRight = BasePlate.ICheck.CheckRight(CheckMID, 2, true);
            lbnAdd.Enabled = IsUpdateRight;
            // Computed on every request, before the postback check, because the visibility test at
            // the end of Page_Load compares against it.
            this.CurSTermID = eduTerm.CurSTermID_Get(this.ID);

            if (!IsPostBack)
            {
                string strModuleName = "";
                string ModuleName = BasePlate.Module.ModuleName_Get(MID);
                if (ModuleName != null) strModuleName = ModuleName;

                System.Data.SqlClient.SqlDataReader dr = BasePlate.Organization.OrgInfo_GetSingle(ID);
                if (dr.Read())
                {
                    strModuleName = strModuleName + "--" + dr["OrganizationName"].ToString();
                }
                dr.Close();

                lbTitle.Text = strModuleName;

                BasePlate.OperateLog.OperateLog_Add(false, 0, "查看了\"" + strModuleName + "\"的班主任列表");

                this.InitDDLSterm();
                // Starts the grid on the current term; InitDG below reads this selection.
                this.ddlSTermList.SelectedValue = this.CurSTermID.ToString();
                this.InitDG();
                // The class list must be bound before CheckMain, which filters by the selected
                // class, and the department list before InitDDLUser, which filters by the selected
                // department.
                this.InitDDLClass();
                if (ddlClassList.SelectedIndex >= 0)
                {
                    CheckMain();
                }
                this.InitDDLDept();
                this.InitDDLUser();
            }
            // The add table shows only for the current term, since lbnAdd_Click passes no term to
            // BanZhuRen_Add; any other selected term hides it.
            if (int.Parse(this.ddlSTermList.SelectedValue) != this.CurSTermID)
            {
                this.tableAdd.Visible = false;
            }
            else
            {
                this.tableAdd.Visible = true;
            }
        }
        private void InitDDLSterm()
        {
            this.ddlSTermList.DataSource = eduTerm.STerm_GetList(0);
            this.ddlSTermList.DataValueField = "STerm_ID";
            this.ddlSTermList.DataTextField = "STermName";
            ddlSTermList.DataBind();
        }
        private void InitDG()
        {
            this.dgBanZhuRenList.DataSource = eduRenke.BanZhuRen_GetList(this.ID, int.Parse( this.ddlSTermList.SelectedItem.Value ));
            // PagerMode true gives numeric page links, false gives previous/next links.
            dgBanZhuRenList.PagerStyle.Mode = BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev;
            dgBanZhuRenList.PageSize = BasePlate.IInterface.PageSize;
            this.dgBanZhuRenList.DataBind();
        }

        private void InitDDLClass()
        {
            this.ddlClassList.DataSource = IEdu.Class_GetList(this.ID);
            this.ddlClassList.DataValueField = "Organization_ID";
            this.ddlClassList.DataTextField = "OrganizationName";
            this.ddlClassList.DataBind();
            // The AND keeps a button disabled by the right check disabled; it stays enabled only
            // with the right granted and a class selected.
            lbnAdd.Enabled = lbnAdd.Enabled && (ddlClassList.SelectedIndex >= 0 ? true : false);
        }
        private void InitDDLDept()
        {
            this.ddlDeptList.DataSource = eduOrganization.DeptOrgIndent_GetList(BasePlate.ICurrent.Unit_ID);
            this.ddlDeptList.DataValueField = "Organization_ID";
            this.ddlDeptList.DataTextField = "OrganizationName";
            this.ddlDeptList.DataBind();
        }
        private void InitDDLUser()
        {
            // Lists online-mode users of the selected department in the current unit.
            this.ddlUserList.DataSource = BasePlate.Users.UserInfo_GetList(int.Parse(this.ddlDeptList.SelectedItem.Value), "", BasePlate.ICurrent.Unit_ID, false, BasePlate.IUsers.ActiveMode.OnlineUser);
            this.ddlUserList.DataValueField = "User_ID";
            this.ddlUserList.DataTextField = "UserName";
            this.ddlUserList.DataBind();
            // Enabled only if still allowed and both a user and a class are selected.
            lbnAdd.Enabled = lbnAdd.Enabled && (ddlUserList.SelectedIndex >= 0 && ddlClassList.SelectedIndex >=0 ? true : false);
        }
        #endregion

        #region 选择处理
        protected void ddlSTermList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.InitDG();
        }
        protected void ddlClassList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            CheckMain();
        }
        private void CheckMain( )
        {
            DataTable dtLC = eduRenke.LeaveClass_GetList(this.ID);
            // A class present in the LeaveClass list gets item 0 enabled and selected; otherwise
            // item 0 is disabled and item 1 selected. rblMain needs at least two items.
            DataRow[] drLC = dtLC.Select("Organization_ID=" + ddlClassList.SelectedValue);
            if (drLC.Length > 0)
            {
               rblMain.Items[0].Enabled = true;
               rblMain.Items[1].Selected = false;
               rblMain.Items[0].Selected = true;
            }
            else
            {
               rblMain.Items[0].Enabled = false;
               rblMain.Items[0].Selected = false;
               rblMain.Items[1].Selected = true;
            }
        }
        #endregion

        #region DataGrid1事件处理
        protected void dgBanZhuRenList_ItemCommand(object source, DataGridCommandEventArgs e)
        {

            switch (e.CommandName)
            {
                // Only "Delete" does work; any other command falls through to the redirect.
                case "Delete":
                    string strName = "";
                    string strClass = "";
                    string strSTerm = "";

                    // The display labels only feed the log text; a missing one leaves an empty
                    // string.
                    Label lbClassName = (Label)e.Item.FindControl("lbClassName");
                    if (lbClassName != null)
                    {
                        strClass = lbClassName.Text;
                    }
                    Label lbUserName = (Label)e.Item.FindControl("lbUserName");
                    if (lbUserName != null)
                    {
                        strName = lbUserName.Text;
                    }
                    Label lbSTermName = (Label)e.Item.FindControl("lbSTermName");
                    if (lbSTermName != null)
                    {
                        strSTerm = lbSTermName.Text;
                    }
                    BasePlate.OperateLog.OperateLog_Add(false, BasePlate.IAction.Delete, "删除了" + strClass + "的班主任" + strName + "职务(学期:" + strSTerm + ")");

                    int User_ID = -1;
                    int Organization_ID = -1;
                    int STerm_ID = -1;
                    // The ID labels form the delete key; a missing one leaves -1 in its place.
                    Label lbClass_ID = (Label)e.Item.FindControl("lbClass_ID");
                    if (lbClass_ID != null)
                    {
                        Organization_ID = int.Parse(lbClass_ID.Text);
                    }
                    Label lbUser_ID = (Label)e.Item.FindControl("lbUser_ID");
                    if (lbUser_ID != null)
                    {
                        User_ID = int.Parse(lbUser_ID.Text);
                    }
                    Label lbSTerm_ID = (Label)e.Item.FindControl("lbSTerm_ID");
                    if (lbSTerm_ID != null)
                    {
                        STerm_ID = int.Parse(lbSTerm_ID.Text);
                    }
                    eduRenke.BanZhuRen_Delete(Organization_ID, User_ID, STerm_ID);
                    break;
            }
            // Reloading the same URL rebinds the grid fresh and drops the posted state.
            Response.Redirect(Request.RawUrl);
        }
        #endregion

        #region 按钮事件处理
        protected void ddlDeptList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.InitDDLUser();
        }

        protected void lbnAdd_Click(object sender, System.EventArgs e)
        {
            // The log entry is written before BanZhuRen_Add is called.
            BasePlate.OperateLog.OperateLog_Add(false, BasePlate.IAction.Add, "添加了班主任(教师:" + this.ddlUserList.SelectedItem.Text + " 班级:" + this.ddlClassList.SelectedItem.Text + ")");

            // The radio list's selected value, set by CheckMain or the user, becomes the third
            // argument as an int.
            eduRenke.BanZhuRen_Add(int.Parse(ddlClassList.SelectedItem.Value), int.Parse(ddlUserList.SelectedItem.Value),int.Parse( rblMain.SelectedValue));

            Response.Redirect(Request.RawUrl);
        }

        #endregion

}
}
