/*
 * Moves an employee out of the organization given by OID: the page shows the employee's number and
 * name, their organization history, the out-move types and the unit's departments, leaving out the
 * current one. On submit it records the out-move with the chosen type and remark, then either adds
 * the employee to the chosen department, when the department block is visible, or marks them as
 * out. It writes an operation log entry and returns to the employee list for OID.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BasePlate;
using System.Data.SqlClient;
using EduPlate;

namespace EduPlate
{
    public class EduPlate_UserEmployeeMove : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
        protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
        protected System.Web.UI.HtmlControls.HtmlLink textstyle;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.Label lbEmployeeNo;
        protected System.Web.UI.WebControls.TextBox tbEmployeeNo;
        protected System.Web.UI.WebControls.Label lbEmployeeName;
        protected System.Web.UI.WebControls.TextBox tbEmployeeName;
        protected System.Web.UI.WebControls.DataGrid dgEmployeeOrgList;
        protected System.Web.UI.WebControls.DropDownList ddlOutOrgTypeList;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divDept;
        protected System.Web.UI.WebControls.DropDownList ddlOrganizationList;
        protected System.Web.UI.WebControls.TextBox tbRemark;
        protected System.Web.UI.WebControls.LinkButton lbnSubmit;

        /// <summary>
        /// Fixed module ID used for the right check, separate from the MID read from the query
        /// string.
        /// </summary>
        public int CheckMID = 202;
        private int MID = -1;
        /// <summary>
        /// OID is the employee's current organization; it is left out of the target list and used
        /// in the redirect.
        /// </summary>
        private int OID = -1;
        public int ID = -1;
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
            // Evaluated on every request, so the submit link's state follows the current right
            // even on postbacks.
            lbnSubmit.Enabled = BasePlate.ICheck.CheckRight(CheckMID, 2, true);
            if (!IsPostBack)
            {
                string TitleName = BasePlate.Module.ModuleName_Get(MID);
                // A null module name leaves the title label as it is.
                if (TitleName != null)
                    lbTitle.Text = TitleName + "--调动";
                InitOrganization();
                InitOutOrgType();
                InitInfo();
                InitDG();
            }
        }

        private void InitInfo()
        {
            SqlDataReader SR = eduUsers.EmployeeInfo_GetSingle(ID);
            if (SR.Read())
            {
                // The number goes both into a text box, which lbnSubmit_Click reads as EmployeeNo,
                // and into a display label.
                tbEmployeeNo.Text = SR["EmployeeNo"].ToString();
                tbEmployeeName.Text = SR["EmployeeName"].ToString();
                lbEmployeeNo.Text = "编 号：" + SR["EmployeeNo"].ToString();
                lbEmployeeName.Text = "姓 名：" + SR["EmployeeName"].ToString();
            }
            SR.Close();
        }

        private void InitOutOrgType()
        {
            ddlOutOrgTypeList.DataSource = eduUsers.OutOrgType_GetList();
            ddlOutOrgTypeList.DataValueField = "OutOrgType_ID";
            ddlOutOrgTypeList.DataTextField = "OutOrgTypeName";
            ddlOutOrgTypeList.DataBind();
        }

        private void InitOrganization()
        {
            ddlOrganizationList.DataSource = eduOrganization.DeptOrgIndent_GetList(BasePlate.ICurrent.Unit_ID);
            ddlOrganizationList.DataValueField = "Organization_ID";
            ddlOrganizationList.DataTextField = "OrganizationName";
            ddlOrganizationList.DataBind();
            // Removes only the first item whose value equals OID, so the employee cannot be moved
            // into the organization they are leaving.
            for (int i = 0; i < ddlOrganizationList.Items.Count; i++)
            {
                if (int.Parse(ddlOrganizationList.Items[i].Value) == OID)
                {
                    ddlOrganizationList.Items.RemoveAt(i);
                    break;
                }
            }
        }

        private void InitDG()
        {
            dgEmployeeOrgList.DataSource=eduUsers.EmployeeOrg_GetList(ID);
            dgEmployeeOrgList.DataKeyField = "ID";
            // Paging mode and page size come from shared interface settings.
            dgEmployeeOrgList.PagerStyle.Mode = BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev;
            dgEmployeeOrgList.PageSize = BasePlate.IInterface.PageSize;
            dgEmployeeOrgList.DataBind();
        }

        protected void lbnSubmit_Click(object sender, EventArgs e)
        {
            int OutOrgType_ID = int.Parse(ddlOutOrgTypeList.SelectedItem.Value);
            string OutOrgRemark = tbRemark.Text;
            // The out-move is recorded first, whether or not a new department follows.
            eduUsers.Employee_OutOrg(ID, OutOrgType_ID, OutOrgRemark);

            // divDept is shown only when ddlOutOrgTypeList_SelectedIndexChanged saw type 1.
            if (divDept.Visible)
            {
                string EmployeeNo = tbEmployeeNo.Text.Trim();
                int NewOID = int.Parse(ddlOrganizationList.SelectedItem.Value);
                // Adds the employee to the selected department under the trimmed number from the
                // text box.
                eduUsers.Employee_InOrg(ID, EmployeeNo, NewOID, 1, "");
            }
            else
            {
                eduUsers.Employee_SetIsOut(ID);
            }

            BasePlate.OperateLog.OperateLog_Add(false, 4, "异动了用户\"" + tbEmployeeName.Text + "(ID:" + ID.ToString() + "编号:" + tbEmployeeNo.Text + ")\"");
            // Returns to the list for the organization the employee left.
            Response.Redirect("UserEmployee.aspx?MID=" + MID.ToString() + "&ID=" + OID.ToString());
        }

        protected void ddlOutOrgTypeList_SelectedIndexChanged(object sender, EventArgs e)
        {
            int OutOrgType_ID = int.Parse(ddlOutOrgTypeList.SelectedItem.Value);
            // Only OutOrgType_ID 1 shows the department choice, and that makes submit also add the
            // employee to the selected department.
            divDept.Visible = (OutOrgType_ID == 1);
        }

    }
}
