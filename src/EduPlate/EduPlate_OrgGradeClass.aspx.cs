/*
 * Lists the current unit's grade organisations in a DataList, each with a nested grid of its
 * classes, and lets users pick a parent organisation for the grades. Edit and delete rights come
 * from the fixed module id in CheckMID, not from the MID in the query string. On first load InitDL
 * runs before InitddlOrgNormal, because the second reads the grade keys bound by the first. Grade
 * and class commands redirect to edit pages, or delete and then rebind the list.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace EduPlate.EduPlate
{
    public class OrgGradeClass : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected DropDownList ddlOrgNormalList;
        protected LinkButton lbnSetPOrg;
        protected DataList dlGradeList;
        protected LinkButton lbnAdd;

        /// <summary>
        /// Module id used for the rights check; MID is used only for titles and links.
        /// </summary>
        public int CheckMID = 104;
        private int MID = -1;
        /// <summary>
        /// Right level 2 is read on every request and gates the add, set-parent and delete actions.
        /// </summary>
        public bool IsUpdateRight = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }

            // lbnAdd is enabled or disabled on every request, including postbacks.
            IsUpdateRight = BasePlate.ICheck.CheckRight(CheckMID, 2, false);//编辑权限
            lbnAdd.Enabled = IsUpdateRight;

            if (!IsPostBack)
            {
                string sTitle = "";
                string Modules_Name = BasePlate.Module.ModuleName_Get(MID);
                if (Modules_Name != null) sTitle = Modules_Name;
                lbTitle.Text = sTitle;

                BasePlate.OperateLog.OperateLog_Add(
                    false, 0, "查看了\"" + sTitle + "\"的组织列表");

                InitDL();
                InitddlOrgNormal();
            }
        }
        /// <summary>
        /// Builds the parent-organisation drop-down from normal organisations whose id does not
        /// exceed the largest grade organisation id. For example, grade ids 12 and 30 give a
        /// maximum of 30; normal ids 5, 28 and 41 then keep 5 and 28.
        /// </summary>
        private void InitddlOrgNormal()
        {
            int GradeOrgMax = 0;
            for (int i = 0; i < dlGradeList.Items.Count; i++)
            {
                if ((int)dlGradeList.DataKeys[i] > GradeOrgMax)
                {
                    GradeOrgMax = (int)dlGradeList.DataKeys[i];
                }
            }

            DataTable NormalList = eduOrganization.NormalOrg_GetList(BasePlate.ICurrent.Unit_ID);
            // The loop runs backwards so that RemoveAt does not shift rows that have not yet been
            // checked.
            for (int i = NormalList.Rows.Count - 1; i >= 0; i--)
            {
                if ((int)NormalList.Rows[i]["Organization_ID"] > GradeOrgMax)
                {
                    NormalList.Rows.RemoveAt(i);
                }
            }
            // Commits the table's pending changes before it is bound.
            NormalList.AcceptChanges();

            ddlOrgNormalList.DataSource = NormalList;
            ddlOrgNormalList.DataValueField = "Organization_ID";
            ddlOrgNormalList.DataTextField = "OrganizationName";
            ddlOrgNormalList.DataBind();

            string basename = "基本组织";
            ListItem basetext = new ListItem(basename, "0");
            // The "基本组织" entry with value 0 is inserted after DataBind, because binding replaces
            // the items.
            ddlOrgNormalList.Items.Insert(0, basetext);

            if (dlGradeList.Items.Count > 0)
            {
                lbnSetPOrg.Enabled = IsUpdateRight;
                // If the stored parent id is not among the items, the assignment throws; the empty
                // catch keeps the default selection, which is the value-0 entry.
                try
                {
                    ddlOrgNormalList.SelectedValue
                    = eduOrganization.GradeOrgPOrg_Get(BasePlate.ICurrent.Unit_ID).ToString();
                }
                catch
                {
                }
            }
            else
            {
                // With no grades there is nothing to attach a parent to.
                lbnSetPOrg.Enabled = false;
            }
        }
        /// <summary>
        /// Binds the grade list and adds to each row a display column naming its grade leaders.
        /// </summary>
        private void InitDL()
        {
            DataTable gradelist = eduOrganization.GradeOrg_GetList("", BasePlate.ICurrent.Unit_ID);
            gradelist.Columns.Add("LeaderNames", typeof(string));

            for (int i = 0; i < gradelist.Rows.Count; i++)
            { 
                string LeaderNames = "";
                DataTable LeaderList = BasePlate.Organization.OrgLeader_ListGet(
                        int.Parse(gradelist.Rows[i]["Organization_ID"].ToString()), 72, true);
                // Each name is prefixed with "、". For example, leaders A and B give "、A、B", which
                // the next step trims to "(年级组长：A、B)".
                for (int j = 0; j < LeaderList.Rows.Count; j++) LeaderNames += "、"
                     + LeaderList.Rows[j]["UserName"].ToString();

                // Substring(1) drops the leading separator; a grade with no leaders keeps an empty
                // string.
                if (LeaderNames.Length > 0) LeaderNames = "(年级组长：" + LeaderNames.Substring(1) + ")";

                gradelist.Rows[i]["LeaderNames"] = LeaderNames;
            }
            dlGradeList.DataSource = gradelist;
            dlGradeList.DataKeyField = "Organization_ID";
            dlGradeList.DataBind();
        }
        /// <summary>
        /// Runs for each item as the DataList binds and binds that grade's nested class grid. Items
        /// without the grid, such as the header, are skipped by the null check.
        /// </summary>
        protected void dlGradeList_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            DataGrid dgClassList = (DataGrid)e.Item.FindControl("dgClassList");
            if (dgClassList != null)
            {
                int grade_id = int.Parse(dlGradeList.DataKeys[e.Item.ItemIndex].ToString());
                dgClassList.DataSource = eduOrganization.AllClassOrg_GetList(grade_id, "", BasePlate.ICurrent.Unit_ID);
                dgClassList.DataKeyField = "Organization_ID";
                dgClassList.PagerStyle.Mode
                    = BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev;
                dgClassList.PageSize = BasePlate.IInterface.PageSize;
                dgClassList.DataBind();
            }
        }
        protected void dlGradeList_ItemCommand(object source, DataListCommandEventArgs e)
        {
            int ID = -1;

            // ID stays -1 for header and footer commands.
            if (e.Item.ItemIndex >= 0)
            {
                ID = System.Convert.ToInt32(dlGradeList.DataKeys[e.Item.ItemIndex]);
            }
            string sCommand = e.CommandName;

            switch (sCommand)
            {
                case "EditGrade":
                    // Editing a grade does not check IsUpdateRight here.
                    Response.Redirect(
                        "OrgGradeEdit.aspx?MID=" + MID.ToString() + "&ID=" + ID.ToString());
                    break;
                case "DeleteGrade":
                    if (!IsUpdateRight) break;
                    LinkButton lbnGradeName = (LinkButton)e.Item.FindControl("lbnGradeName");
                    BasePlate.OperateLog.OperateLog_Add(
                    false, 5, "删除了年级\"" + lbnGradeName.Text + "\"");

                    // On the center unit, the grade's child classes are deleted in every unit from
                    // the center list, and then the grade itself is deleted.
                    if (BasePlate.ICurrent.Unit_ID == BasePlate.Center.CenterUnit_ID)//中央控制平台
                    {
                        DataTable AllUnitList = BasePlate.Center.CenterUnit_GetList("");
                        foreach (DataRow dr in AllUnitList.Rows)
                        {
                            int UnitID = System.Convert.ToInt32(dr["Unit_ID"]);

                            DataTable dtClass = BasePlate.Organization.ChildOrg_GetList(ID, "", UnitID);
                            for (int i = 0; i < dtClass.Rows.Count; i++)
                            {
                                int childid = System.Convert.ToInt32(dtClass.Rows[i]["Organization_ID"]);
                                BasePlate.Organization.Organization_Delete(childid);
                            }
                        }
                        BasePlate.Organization.Organization_Delete(ID);
                    }
                    else
                    {
                        int UnitID = BasePlate.ICurrent.Unit_ID;
                        // Outside the center, child classes are deleted only within the current
                        // unit.
                        DataTable dtClass = BasePlate.Organization.ChildOrg_GetList(ID, "", UnitID);
                        for (int i = 0; i < dtClass.Rows.Count; i++)
                        {
                            int childid = System.Convert.ToInt32(dtClass.Rows[i]["Organization_ID"]);
                            BasePlate.Organization.Organization_Delete(childid);
                        }

                        SqlDataReader reader = eduOrganization.GradeOrgInfo_GetSingle(ID);
                        if (reader.Read())//被修饰过的年级直接取消，原始年级从组织中删除
                        {
                            // The grade row is deleted only when it belongs to the current unit.
                            // If the lookup returns no row, the grade is left in place.
                            if (BasePlate.ICurrent.Unit_ID == System.Convert.ToInt32(reader["Unit_ID"]))
                            {
                                BasePlate.Organization.Organization_Delete(ID);
                            }
                        }
                        reader.Close();
                    }
                    break;
                case "AddClass":
                    Response.Redirect(
                        "OrgClassEdit.aspx?MID=" + MID.ToString() + "&PID=" + ID.ToString());
                    break;
                default:
                    break;
            }
            // Rebinds so deletions show; redirected commands end the response before reaching this
            // line.
            InitDL();
        }
        protected void dgClassList_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            int ID = -1;

            // Each grade has its own class grid, so the keys are read from the grid that raised
            // the event.
            DataGrid thisGrid = (DataGrid)source;
            if (e.Item.ItemIndex >= 0)
            {
                ID = System.Convert.ToInt32(thisGrid.DataKeys[e.Item.ItemIndex]);
            }
            string sCommand = e.CommandName;

            switch (sCommand)
            {
                case "EditClass":
                    int PID = -1;
                    SqlDataReader reader = BasePlate.Organization.OrgInfo_GetSingle(ID);
                    if (reader.Read())
                    {
                        // The parent organisation id lets the edit page open under the right
                        // grade; it stays -1 if no row is found.
                        PID = (int)reader["POrganization_ID"];
                    }
                    reader.Close();

                    Response.Redirect(
                        "OrgClassEdit.aspx?MID=" + MID.ToString() + "&PID=" + PID.ToString() + "&ID=" + ID.ToString());
                    break;
                case "DeleteClass":
                    if (!IsUpdateRight) break;
                    Label lbClassName = (Label)e.Item.FindControl("lbClassName");
                    BasePlate.OperateLog.OperateLog_Add(
                    false, 5, "删除了班级\"" + lbClassName.Text + "\"");

                    BasePlate.Organization.Organization_Delete(ID);
                    break;
                default:
                    break;
            }
            // Rebinding the grade list also rebinds every nested class grid through ItemDataBound.
            InitDL();
        }
        protected void lbnGradeName_Click(object sender, EventArgs e)
        {

            // Writes the selected item's index straight into the response.
            Response.Write(dlGradeList.SelectedItem.ItemIndex.ToString());
        }
        protected void lbnAdd_Click(object sender, EventArgs e)
        {
            Response.Redirect(
                "OrgGradeEdit.aspx?MID=" + MID.ToString());
        }
        protected void lbnSetPOrg_Click(object sender, EventArgs e)
        {
            if (!IsUpdateRight) return;
            // Stores the chosen parent, where 0 is the base entry, for the current unit's grades.
            eduOrganization.GradeOrgPOrg_Set(
                int.Parse(ddlOrgNormalList.SelectedItem.Value), BasePlate.ICurrent.Unit_ID);
        }
    }
}
