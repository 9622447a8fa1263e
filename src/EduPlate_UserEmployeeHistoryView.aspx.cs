/*
 * On the first request, loads one employee record by the ID query value into text boxes and a sex
 * radio list. It also titles the page with the module name and logs the view.
 */
using System;
using System.Data.SqlClient;
using System.Database;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using BasePlate;

namespace EduPlate {
    public class EduPlate_UserEmployeeHistoryView:System.Web.UI.Page {
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected TextBox tbEmployeeNo;
        protected TextBox tbEmployeeName;
        protected RadioButtonList rblSex;

        public int CheckMID=204;	// 指定本页面归属的模块ID。如果为-1，默认=Request["MID"]
        private int MID=-1;
        private int OID=-1;
        public int ID = -1;
        protected void Page_Load(object sender,EventArgs e) {
            //接收数据库ID.
            if(Request.QueryString["MID"]!=null) {
                MID=int.Parse(Request.QueryString["MID"]);
            }
            if(Request.QueryString["OID"]!=null) {
                OID=int.Parse(Request.QueryString["OID"]);
            }
            if(Request.QueryString["ID"]!=null) {
                ID=int.Parse(Request.QueryString["ID"]);
            }
            // 显示标题
            if(!IsPostBack) {
                // 显示模块名称
                string strModName=BasePlate.Module.ModuleName_Get(MID);
                // If the module has no name, the title label keeps its markup text.
                if(strModName!=null) lbTitle.Text=strModName+"--基本信息";

                // 取职工详细信息
                InitInfo();
            }
        }
        // 取职工详细信息
        private void InitInfo() {
            // ID stays -1 when absent from the query string. When no row is found, nothing is
            // filled or logged.
            SqlDataReader dr=eduUsers.EmployeeInfo_GetSingle(ID);
            if(dr.Read()) {
                string strName=dr["EmployeeName"].ToString();
                string strEmployeeNo=dr["EmployeeNo"].ToString();
                string strSex=dr["Sex"].ToString();

                tbEmployeeName.Text=strName;
                tbEmployeeNo.Text=strEmployeeNo;
                // A blank Sex value leaves the radio list unselected instead of assigning an empty
                // value.
                if(strSex.Trim().Length>0) rblSex.SelectedValue=strSex;
                // 写操作日志
                OperateLog.OperateLog_Add(false,(int)OperateLog.eLogOperateType.Download,
                    "查看了职工\""+strName+"(ID:"+ID+"编号:"+strEmployeeNo+")\"的信息");
            }
            // The reader is closed whether or not a row was read.
            dr.Close();
        }
    }
}
