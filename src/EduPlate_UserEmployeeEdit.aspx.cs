/*
 * Edits one employee's number, name and sex, and can copy the same values into the linked user
 * account. The form is filled once, on first load, from EmployeeInfo_GetSingle. On save the
 * employee row is written; if cbEditUser is ticked, the user record is then rewritten with its
 * other fields re-read from the database. The browser then returns to the employee list for OID.
 */
using System;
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
    /// 修改职工信息
    /// </summary>
    public partial class EduPlate_UserEmployeeEdit : System.Web.UI.Page
    {
        /// <summary>
        /// Right level 2 on this module decides whether Save is enabled.
        /// </summary>
        public int CheckMID = 202;
        private int MID = -1;
        private int OID = -1;

        /// <summary>
        /// Taken from the query string; stays -1 when absent.
        /// </summary>
        public int ID = -1;  //EmployeeID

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

            lbnSubmit.Enabled = ICheck.CheckRight(CheckMID, 2, true);//保存                       

            if (!IsPostBack)
            {
                string strModuleName = Module.ModuleName_Get(MID);
                if (strModuleName != null)
                    lbTitle.Text = strModuleName + "--修改用户信息";

                InitInfo();
            }
        }

        private void InitInfo()
        {
            SqlDataReader reader = eduUsers.EmployeeInfo_GetSingle(ID);
            if (reader.Read())
            {
                string EmployeeName = reader["EmployeeName"].ToString();
                string EmployeeNo = reader["EmployeeNo"].ToString();
                string Sex = reader["Sex"].ToString();

                tbEmployeeName.Text = EmployeeName;
                tbEmployeeNo.Text = EmployeeNo;
                // A blank Sex leaves rblSex at its default selection.
                if (Sex.Trim().Length > 0)
                    rblSex.SelectedValue = Sex;

                // Kept in a hidden field; the save path reads User_ID from the database instead.
                tbUser_ID.Value = reader["User_ID"].ToString();

                BasePlate.OperateLog.OperateLog_Add(false, 2, "查看了职工\"" + EmployeeName + "(ID:" + ID.ToString() + "编号:" + EmployeeNo + ")\"的信息");

            }
            reader.Close();
        }

        protected void lbnSubmit_Click(object sender, EventArgs e)
        {
            string EmployeeNo = tbEmployeeNo.Text.Trim();
            string EmployeeName = tbEmployeeName.Text.Trim();
            // The selected rblSex value is parsed into the integer passed to both saves.
            int Sex = int.Parse(rblSex.SelectedItem.Value);

            eduUsers.EmployeeInfo_Save(ID, EmployeeNo, EmployeeName, Sex);

            // Re-reads the employee row after saving to find the linked user.
            if (cbEditUser.Checked)
            {
                string strUser_ID = "";
                SqlDataReader empReader = eduUsers.EmployeeInfo_GetSingle(ID);
                if (empReader.Read())
                {
                    strUser_ID = empReader["User_ID"].ToString();
                }
                empReader.Close();

                int User_ID = int.Parse(strUser_ID);

                string Nick = "";
                string QQ = "";
                string MSN = "";
                string Email = "";

                // Nick, QQ, MSN and Email are read only so they can be written back unchanged,
                // because UserInfo_Save takes the full set.
                SqlDataReader reader = Users.UserInfo_GetSingle(User_ID);
                if (reader.Read())
                {
                    Nick = reader["Nick"].ToString();
                    QQ = reader["QQ"].ToString();
                    MSN = reader["MSN"].ToString();
                    Email = reader["Email"].ToString();

                }
                reader.Close();

                Users.UserInfo_Save(User_ID, EmployeeName, Nick, EmployeeNo, Sex, QQ, MSN, Email);
            }

            BasePlate.OperateLog.OperateLog_Add(false, 4, "修改了职工\"" + EmployeeName + "(ID:" + ID.ToString() + "编号:" + EmployeeNo + ")\"的信息");

            // OID is passed as the list page's ID, so the user returns to the list they came from.
            Response.Redirect("UserEmployee.aspx?MID=" + MID.ToString() + "&ID=" + OID.ToString());

        }
    }
}
