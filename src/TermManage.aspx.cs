/*
 * Lists the current unit's terms in a paged DataGrid, lets the user delete a term from the grid,
 * and adds a new term from a term template with a name and begin and end dates. The template list
 * offers only templates whose ID does not equal the data key of a grid row bound on the current
 * page, so InitDG must run before InitDDL. Adding is enabled by a right check made on every
 * request, and a successful add reloads the page by its URL.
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
    public class EduPlate_TermManage : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected DataGrid dgTermList;
        protected DropDownList ddlTermTempletList;
        protected TextBox tbTermName;
        protected TextBox tbBeginDate;
        protected TextBox tbEndDate;
        protected LinkButton lbnAdd;

        public int CheckMID = 217;
        private int MID = -1;
        /// <summary>
        /// Recomputed on every request; it also sets lbnAdd.Enabled.
        /// </summary>
        public bool IsUpdateRight = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }

            IsUpdateRight = BasePlate.ICheck.CheckRight(CheckMID, 2, true);
            lbnAdd.Enabled = IsUpdateRight;

            if (!IsPostBack)
            {
                // On first load both dates default to today in yyyy-MM-dd form.
                tbBeginDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
                tbEndDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd");

                string pageTitle = "";
                string moduleName = BasePlate.Module.ModuleName_Get(MID);
                if (moduleName != null)
                    pageTitle = moduleName;

                lbTitle.Text = pageTitle;

                // The view entry is logged only on the first load, not on postbacks.
                BasePlate.OperateLog.OperateLog_Add(false, 0, "查看了\"" + pageTitle + "\"的学期列表");

                InitDG();
                InitDDL();
            }
        }

        private void InitDG()
        {
            dgTermList.DataSource = eduTerm.Term_GetList(BasePlate.ICurrent.Unit_ID);
            dgTermList.DataKeyField = "Term_ID";

            // Pager style and page size come from BasePlate.IInterface; PagerMode true gives
            // numeric pages, false gives next/previous links.
            dgTermList.PagerStyle.Mode = (BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev);
            dgTermList.PageSize = BasePlate.IInterface.PageSize;

            dgTermList.DataBind();
        }

        private void InitDDL()
        {
            DataTable dt = eduTerm.TermTemplet_GetList();
            // Removes each template whose ID equals a grid row's Term_ID key. Equals on boxed
            // values needs the same type as well as the same value, and only the rows on the
            // current page are compared. The break removes at most one template per grid row.
            for (int i = 0; i < dgTermList.Items.Count; i++)
            {
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    if (dgTermList.DataKeys[i].Equals(dt.Rows[j]["ID"]))
                    {
                        dt.Rows.RemoveAt(j);
                        break;
                    }
                }
            }
            dt.AcceptChanges();

            ddlTermTempletList.DataSource = dt;
            ddlTermTempletList.DataValueField = "ID";
            ddlTermTempletList.DataTextField = "Name";
            ddlTermTempletList.DataBind();

            // Selects the first remaining template flagged Selected. Index i matches the item
            // index because each row left in dt becomes one item, in order.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if ((bool)dt.Rows[i]["Selected"])
                {
                    ddlTermTempletList.Items[i].Selected = true;
                    break;
                }
            }

            // If no template is left the name box stays empty, and adding is refused while no
            // template is selected or the trimmed name is empty.
            if (ddlTermTempletList.SelectedIndex >= 0)
            {
                tbTermName.Text = ddlTermTempletList.SelectedItem.Text;
            }
        }

        protected void dgTermList_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Delete":
                    {
                        // The key comes from the clicked item's index, and the name from that
                        // row's lbTermName label; the name stays empty when the label is absent.
                        int Term_ID = int.Parse(dgTermList.DataKeys[e.Item.ItemIndex].ToString());

                        string TermName = "";
                        Label lbTermName = (Label)e.Item.FindControl("lbTermName");
                        if (lbTermName != null)
                        {
                            TermName = lbTermName.Text;
                        }

                        BasePlate.OperateLog.OperateLog_Add(false, 5, "删除了学期" + TermName + "(ID=" + Term_ID.ToString() + ")");

                        eduTerm.Term_Delete(Term_ID);
                    }
                    break;
            }

            // Every command rebinds the grid; the template list is not rebuilt here.
            InitDG();
        }

        protected void lbnAdd_Click(object sender, EventArgs e)
        {
            string sName = tbTermName.Text.Trim();
            if (sName.Length > 0 && ddlTermTempletList.SelectedItem != null)
            {

                // DateTime.Parse reads the boxes with the current culture and throws on text it
                // cannot read.
                DateTime beginDate = System.DateTime.Parse(tbBeginDate.Text);
                DateTime endDate = System.DateTime.Parse(tbEndDate.Text);

                BasePlate.OperateLog.OperateLog_Add(false, 3, "添加了学期\"" + sName + "\"");

                eduTerm.Term_Add(
                    int.Parse(ddlTermTempletList.SelectedItem.Value),
                    sName,
                    beginDate,
                    endDate,
                    BasePlate.ICurrent.Unit_ID
                    );

                // Redirecting to the same URL makes the next request a fresh first load, so the
                // grid and the template list are both rebuilt.
                Response.Redirect(Request.RawUrl);
            }
        }
    }
}
