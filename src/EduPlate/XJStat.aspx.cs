/*
 * Shows the student-status statistics for the current user's unit in an Xml control and can export
 * that same data to CSV. Page_Load checks the module right, logs only the first view, and loads
 * the document on every request. The export handler runs after Page_Load on a postback, so it
 * always finds the document loaded.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Database;
using System.Xml;
using BasePlate;

namespace EduPlate.EduPlate
{
	/// <summary>
	/// XJStat 的摘要说明。
	/// </summary>
	public class XJStat : System.Web.UI.Page
	{
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.Xml xmlXJStat;
        protected System.Web.UI.WebControls.LinkButton lbnOutCsv;

        //模块ID
        int MID = 0;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            // 在此处放置用户代码以初始化页面
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"].ToString());
            }
            ICheck.CheckRight(MID, 2, true);//检测是否有访问本模块的权限

            if (!IsPostBack)
            {
                lbTitle.Text = "学籍情况统计表";
                OperateLog.OperateLog_Add(false, 2, "查看了学籍情况统计表");
            }

            xmlXJStat.Document = eduXJ.XJStat_Get(ICurrent.Unit_ID);
		}

		protected void lbnOutCsv_Click(object sender, EventArgs e)
		{
			OperateLog.OperateLog_Add(false, 7, "导出了" + lbTitle.Text);
			ITool.OutCsv(xmlXJStat.Document, Server.MapPath(xmlXJStat.TransformSource));
			// Hides the page so its normal markup is not rendered after the export.
			this.Page.Visible = false;
		}
	}
}
