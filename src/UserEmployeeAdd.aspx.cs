/*
 * Adds an employee to the organization given by OID and can first create a login user and link it.
 * The login must pass IsLoginID after the unit's "UnitID_" prefix is stripped. A failed user
 * creation shows an error and stops before any employee is stored. On success the employee is
 * placed in the organization with the chosen type, and the page returns to the employee list.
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
    public class EduPlate_UserEmployeeAdd : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected TextBox tbEmployeeNo;
        protected RequiredFieldValidator rfvEmployeeNo;
        protected TextBox tbEmployeeName;
        protected RequiredFieldValidator rfvEmployeeName;
        protected RadioButtonList rblSex;
        protected DropDownList ddlInOrgType;
        protected CheckBox cbAddUser;
        protected HtmlGenericControl divAddUser;
        protected TextBox tbLoginID;
        protected Label lbError;
        protected RequiredFieldValidator rfvLoginID;
        protected LinkButton lbnSubmit;

        public int CheckMID = 202;
        private int MID = -1;
        private int OID = -1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = Int32.Parse(Request.QueryString["MID"]);
            }
            if (Request.QueryString["OID"] != null)
            {
                OID = Int32.Parse(Request.QueryString["OID"]);
            }
            // Submit is enabled by the update right on module 202 and is rechecked on each
            // request.
            lbnSubmit.Enabled = BasePlate.ICheck.CheckRight(CheckMID, BasePlate.ERight.Update, true);
            if (!IsPostBack)
            {
                string ModuleTitle = BasePlate.Module.ModuleName_Get(MID);
                if (ModuleTitle != null)
                    lbTitle.Text = ModuleTitle + "--添加";

                InitInOrgType();

                // The login box is pre-filled with the unit prefix that lbnSubmit_Click strips
                // before validation.
                tbLoginID.Text = BasePlate.Units.UnitID + "_";
            }
        }

        private void InitInOrgType()
        {
            ddlInOrgType.DataSource = eduUsers.InOrgType_GetList();
            ddlInOrgType.DataValueField = "InOrgType_ID";
            ddlInOrgType.DataTextField = "InOrgTypeName";
            ddlInOrgType.DataBind();
        }

        protected void lbnSubmit_Click(object sender, EventArgs e)
        {
            if (!Page.IsValid) return;
            string EmployeeNo = tbEmployeeNo.Text.Trim();
            string UserName = tbEmployeeName.Text.Trim();
            // The sex value is read from the selected radio item, so a selection is expected here.
            int Sex = int.Parse(rblSex.SelectedItem.Value);

            int User_ID = -1;

            int CurrentUnit_ID = BasePlate.ICurrent.Unit_ID;

            if (cbAddUser.Checked)
            {
                string LoginID = tbLoginID.Text.Trim();
                string LoginIDPrefix = BasePlate.Units.UnitID + "_";

                string testid = LoginID;
                // The prefix is removed only when it begins the text, so "U_abc" is checked as
                // "abc". The full text, prefix included, is what User_Add receives.
                if (testid.IndexOf(LoginIDPrefix) == 0)
                {
                    testid = testid.Substring(LoginIDPrefix.Length);
                }
                if (!BasePlate.ITool.IsLoginID(testid))
                {
                    lbError.Text = "格式不正确！";
                    lbError.Visible = true;

                    return;
                }

                User_ID = BasePlate.Users.User_Add(LoginID, UserName, EmployeeNo, 4, 1, 1, OID, CurrentUnit_ID);

                // A non-positive User_ID shows message 1053 and returns, so no employee is created
                // for a failed account.
                if (User_ID <= 0)
                {
                    lbError.Text = BasePlate.DefaultConfig.GetMessage(1053);
                    lbError.Visible = true;

                    return;
                }
            }
            
            // Without an account, the employee is stored with User_ID -1.
            if(!cbAddUser.Checked || User_ID>0)
            {
                int InOrgType_ID = int.Parse(ddlInOrgType.SelectedItem.Value);
                int newEmployee_ID = eduUsers.Employee_Add(EmployeeNo, UserName, Sex, OID, User_ID, CurrentUnit_ID);
                // The new employee ID is used at once to place the employee in OID with the
                // selected organization type.
                eduUsers.Employee_InOrg(newEmployee_ID, EmployeeNo, OID, InOrgType_ID, "");

                BasePlate.OperateLog.OperateLog_Add(false, 3, "添加了职工用户\"" + UserName + "(编号:" + EmployeeNo + ")\"");
            }
           
            Response.Redirect("UserEmployee.aspx?MID=" + MID.ToString() + "&ID=" + OID.ToString());
        }

        /// <summary>
        /// Shows the login section and turns on its required validator together, so a login is
        /// demanded only when an account is being created.
        /// </summary>
        protected void cbAddUser_CheckedChanged(object sender, EventArgs e)
        {
            bool IsVisible = cbAddUser.Checked;
            divAddUser.Visible = IsVisible;
            rfvLoginID.Enabled = IsVisible;
        }
    }
}
