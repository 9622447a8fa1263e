/*
 * Lists the teacher organizations of the current unit with row commands to edit, detach, delete
 * and reorder them, and lets the user choose a normal organization as their parent. Page_Load
 * checks module CheckMID and the update right on every request. The first load binds the grid
 * before the dropdown, because InitddlOrgNormal reads the grid's data keys. Row commands other
 * than Edit redirect back to the same URL, so each change is shown by a fresh first load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace EduPlate
{
    public class EduPlate_OrgTeacher : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected DropDownList ddlOrgNormalList;
        protected LinkButton lbnSetPOrg;
        protected DataGrid dgOrgList;
        protected LinkButton lbnAdd;

        public int CheckMID = 103;
        private int MID = -1;
        #region 权限
        public bool IsUpdateRight = false;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }
            // CheckModule is called with true and CheckRight with false; the right result decides
            // which buttons and commands act.
            BasePlate.ICheck.CheckModule(CheckMID, true);
            IsUpdateRight = BasePlate.ICheck.CheckRight(CheckMID, 2, false);
            lbnAdd.Enabled = IsUpdateRight;

            if (!IsPostBack)
            {
                string strTitle = "";
                string tempStr = BasePlate.Module.ModuleName_Get(MID);
                if (tempStr != null) strTitle = tempStr;
                lbTitle.Text = strTitle;
                BasePlate.OperateLog.OperateLog_Add(false,0, "查看了\""+strTitle +"\"的组织列表");
                InitDG();
                InitddlOrgNormal();
            }
        }
        private void InitddlOrgNormal()
        {

            // Finds the largest organization ID among the grid rows on the current page, e.g. keys
            // 4, 9 and 7 give 9; the keys must be int for the casts.
            int MaxOrg_ID = 0;

            for (int i = 0; i < dgOrgList.Items.Count; i++)
            {
                if ((int)dgOrgList.DataKeys[i] > MaxOrg_ID)
                {
                    MaxOrg_ID = (int)dgOrgList.DataKeys[i];
                }
            }

            DataTable tb = eduOrganization.NormalOrg_GetList(BasePlate.ICurrent.Unit_ID);
            // Backwards so removals skip no rows; with a maximum of 9, any normal organization
            // with an ID above 9 is left out, and with an empty grid only IDs of 0 or less remain.
            for (int i = tb.Rows.Count - 1; i >= 0; i--)
            {
                if ((int)tb.Rows[i]["Organization_ID"] > MaxOrg_ID)
                {
                    tb.Rows.RemoveAt(i);
                }
            }
            tb.AcceptChanges();

            ddlOrgNormalList.DataSource = tb;
            ddlOrgNormalList.DataValueField = "Organization_ID";
            ddlOrgNormalList.DataTextField = "OrganizationName";
            ddlOrgNormalList.DataBind();
            string strOrg = "基本组织";
            // An extra entry with value "0" heads the list.
            ListItem li = new ListItem(strOrg, "0");
            ddlOrgNormalList.Items.Insert(0, li);

            if (dgOrgList.Items.Count > 0)
            {
                lbnSetPOrg.Enabled = IsUpdateRight;

                // Setting SelectedValue to a value missing from the list throws, which the empty
                // catch absorbs, leaving the default selection.
                try
                {
                    ddlOrgNormalList.SelectedValue = eduOrganization.TeacherOrgPOrg_Get(BasePlate.ICurrent.Unit_ID).ToString();
                }
                catch { }
            }

            else
            {
                lbnSetPOrg.Enabled = false;
            }
        }
        private void InitDG()
        {
            dgOrgList.DataSource = eduOrganization.TeacherOrg_GetList("", BasePlate.ICurrent.Unit_ID);
            dgOrgList.DataKeyField = "Organization_ID";
            dgOrgList.PagerStyle.Mode = BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev;
            dgOrgList.PageSize = BasePlate.IInterface.PageSize;
            dgOrgList.DataBind();
        }



        protected void dgOrgList_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            // Header, footer and pager items have no data key.
            if (e.Item.ItemIndex < 0) return;
            int nOrg_ID = int.Parse(dgOrgList.DataKeys[e.Item.ItemIndex].ToString());
            string strOrg = "";
            Label lb = ((Label)e.Item.FindControl("lbOrgName"));
            if (lb != null) strOrg = lb.Text;
            // Without the update right only Edit proceeds; any other command reloads the page
            // before acting.
            if (!IsUpdateRight && e.CommandName != "Edit") Response.Redirect(Request.RawUrl);

            switch (e.CommandName)
            {
                case "Edit":
                    Response.Redirect("OrgTeacherEdit.aspx?MID=" + MID.ToString() + "&ID=" + nOrg_ID.ToString());
                    break;
                case "Detach"://分离
                    BasePlate.OperateLog.OperateLog_Add(false,5, "分离了组织\"" + strOrg + "\"");
                    BasePlate.Organization.Organization_Detach(nOrg_ID);
                    break;
                case "Delete":
                    BasePlate.OperateLog.OperateLog_Add(false,5, "删除了组织\"" + strOrg + "\"");
                    BasePlate.Organization.Organization_Delete(nOrg_ID);
                    break;
                case "MoveUp":
                    BasePlate.OperateLog.OperateLog_Add(false,4, "上移了组织\"" + strOrg + "\"");
                    // -1 moves the organization up and 1 moves it down within the current unit.
                    BasePlate.Organization.Organization_Move(nOrg_ID, -1, BasePlate.ICurrent.Unit_ID);
                    break;
                case "MoveDown":
                    BasePlate.OperateLog.OperateLog_Add(false,4, "下移了组织\"" + strOrg + "\"");
                    BasePlate.Organization.Organization_Move(nOrg_ID, 1, BasePlate.ICurrent.Unit_ID);
                    break;
            }
            // Reloading rebinds the grid and the dropdown through the first-load path.
            Response.Redirect(Request.RawUrl);
        }

        protected void dgOrgList_PreRender(object sender, EventArgs e)
        {
            // Disables MoveUp on the first row shown and MoveDown on the last.
            if (!(dgOrgList.Items.Count > 0)) return;
            LinkButton lb = (LinkButton)dgOrgList.Items[0].FindControl("lbnMoveUp");
            if (lb != null)
            {
                lb.Enabled = false;
            }
            LinkButton lb2 = (LinkButton)dgOrgList.Items[dgOrgList.Items.Count - 1].FindControl("lbnMoveDown");
            if (lb2 != null)
            {
                lb2.Enabled = false;
            }
        }

        protected void lbnAdd_Click(object sender, EventArgs e)
        {
            Response.Redirect("OrgTeacherEdit.aspx?MID=" + MID.ToString());
        }

        protected void lbnSetPOrg_Click(object sender, EventArgs e)
        {
            // Checked again here in addition to the button's Enabled state.
            if (!IsUpdateRight) return;
            // The page is not reloaded, so the dropdown keeps the chosen value.
            eduOrganization.TeacherOrgPOrg_Set(int.Parse(ddlOrgNormalList.SelectedItem.Value), BasePlate.ICurrent.Unit_ID);
        }
    }
}
