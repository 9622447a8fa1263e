/*
 * Read-only page that shows one teacher's number and name and the teacher's organization history
 * in a DataGrid. The teacher comes from the ID query value, and MID supplies the title. Both
 * sections load only on the first request.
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
    public class EduPlate_UserTeacherHistoryMove : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected Label lbTeacherNo;
        protected Label lbTeacherName;
        protected DataGrid dgTeacherOrgList;

        public int CheckMID = 203;
        private int MID = -1;
        private int OID = -1;
        public int ID = -1;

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
            if (Request.QueryString["ID"] != null)
            {
                // Each query value stays -1 when absent, and a non-numeric value makes Int32.Parse
                // throw.
                ID = Int32.Parse(Request.QueryString["ID"]);
            }

            if (!IsPostBack)
            {
                string ModuleTitle = BasePlate.Module.ModuleName_Get(MID);
                if (ModuleTitle != null)
                    lbTitle.Text = ModuleTitle + "--调动记录";

                InitInfo();
                InitDG();
            }

        }

        private void InitInfo()
        {
            // If no teacher row is found, both labels keep their markup text.
            System.Data.SqlClient.SqlDataReader dr = eduUsers.TeacherInfo_GetSingle(ID);
            if (dr.Read())
            {
                lbTeacherNo.Text = "编 号：" + dr["TeacherNo"].ToString();
                lbTeacherName.Text = "姓 名：" + dr["TeacherName"].ToString();
            }
            dr.Close();
        }

        /// <summary>
        /// Binds the teacher's organization records keyed by their ID column, with pager mode and
        /// page size taken from the shared interface settings.
        /// </summary>
        private void InitDG()
        {
            //加载数据
            dgTeacherOrgList.DataSource = eduUsers.TeacherOrg_GetList(ID);

            dgTeacherOrgList.DataKeyField = "ID";
            dgTeacherOrgList.PagerStyle.Mode = (BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev);
            dgTeacherOrgList.PageSize = BasePlate.IInterface.PageSize;
            dgTeacherOrgList.DataBind();
        }
    }
}
