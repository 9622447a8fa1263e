/*
 * Shows the transfer records of one employee: the employee number and name in two labels, and the
 * employee's organization list in a paged grid. Page_Load checks the right for the fixed module
 * 204 and reads MID, OID and ID from the query string. On first load only, it sets the title from
 * the module name, then calls InitInfo and InitDG, both keyed by ID.
 */
using System;
using System.Database;
using System.Data.SqlClient;
using BasePlate;

namespace EduPlate
{
    #region class EduPlate_UserEmployeeHistoryMove : System.Web.UI.Page
    /// <summary>
    ///eduPlate_UserEmployeeHistoryMove 的摘要说明。
    /// </summary>
    public class EduPlate_UserEmployeeHistoryMove : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
        protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
        protected System.Web.UI.HtmlControls.HtmlLink textstyle;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.Label lbEmployeeNo;
        protected System.Web.UI.WebControls.Label lbEmployeeName;
        protected System.Web.UI.WebControls.DataGrid dgEmployeeOrgList;

        public int CheckMID = 204;
        private int MID = -1;
        private int OID = -1;
        /// <summary>
        /// Stays -1 when the query string has no ID, and both data lookups then run with -1.
        /// </summary>
        public int ID = -1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The right is checked against CheckMID, not against the MID read from the query
            // string below.
            BasePlate.ICheck.CheckRight(CheckMID, true);
            // 在此处放置用户代码以初始化页面
            if (Request.QueryString["MID"] != null)
            {
                // int.Parse throws on a non-numeric value, so a malformed MID, OID or ID fails the
                // request.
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

            if (!IsPostBack)
            {
                // The title keeps its markup text when the module name comes back null.
                string sTitle = Module.ModuleName_Get(MID);
                if (sTitle != null) lbTitle.Text = sTitle + "--调动记录";

                InitInfo();
                InitDG();
            }
        }

        private void InitInfo()
        {
            SqlDataReader sdrEmployeeInfo = eduUsers.EmployeeInfo_GetSingle(ID);
            // With no matching row the labels keep their markup text; the reader is closed in both
            // cases.
            if (sdrEmployeeInfo.Read())
            {
                lbEmployeeNo.Text = "编 号：" + sdrEmployeeInfo["EmployeeNo"].ToString();
                lbEmployeeName.Text = "姓 名：" + sdrEmployeeInfo["EmployeeName"].ToString();
            }
            sdrEmployeeInfo.Close();
        }

        private void InitDG()
        {
            dgEmployeeOrgList.DataSource = eduUsers.EmployeeOrg_GetList(ID);
            dgEmployeeOrgList.DataKeyField = "ID";
            // IInterface.PagerMode picks numeric page links when true and next/previous links
            // otherwise.
            dgEmployeeOrgList.PagerStyle.Mode = IInterface.PagerMode ? System.Web.UI.WebControls.PagerMode.NumericPages : System.Web.UI.WebControls.PagerMode.NextPrev;
            dgEmployeeOrgList.PageSize = IInterface.PageSize;
            dgEmployeeOrgList.DataBind();
        }
    }
    #endregion
}
