/*
 * Shows an Xml-rendered statistics table of enrolled students for the school type picked in a
 * drop-down, and can export it as CSV. The table is fetched on every request, so a selection
 * change or an export always works on the drop-down's current value.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BasePlate;
using EduPlate;

namespace EduPlate.EduPlate
{
    public class XJZXSStat : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Label lbTitle;
        protected DropDownList ddlSchoolType;
        protected System.Web.UI.WebControls.Xml xmlZXSStat;
        protected LinkButton lbnOutCsv;

        private int MID=0;	//模块ID		
        protected void Page_Load(object sender,EventArgs e)
        {
            if(Request.QueryString["MID"]!=null) {
                MID=int.Parse(Request.QueryString["MID"].ToString());
            }
            ICheck.CheckRight(MID,(int)eRightType.FuncItem,true);

            if(!IsPostBack) {
                InitDDL();
                //无年级警告
                if(!(ddlSchoolType.Items.Count>0)) {
                    // With no school types, the page writes a plain message and ends the response
                    // before the title or table is built.
                    Response.Write("对不起！当前没有可供选择的年级！请返回【教务管理--年级班级】模块进行设置！");
                    Response.End();
                }
                lbTitle.Text=ddlSchoolType.SelectedItem.Text+"在校生统计表";
                //INFO 日志
                OperateLog.OperateLog_Add(false,(int)OperateLog.eLogOperateType.Download,"查看了"+lbTitle.Text);
            }
            xmlZXSStat.Document=eduXJ.XJZXS_GetList(int.Parse(ddlSchoolType.SelectedValue));
        }

        void InitDDL()
        {
            ddlSchoolType.DataSource=eduXJ.SchoolType_GetList();
            ddlSchoolType.DataTextField="SchoolTypeName";
            ddlSchoolType.DataValueField="SchoolType_ID";
            ddlSchoolType.DataBind();
            // A single school type needs no choice, so the list is hidden but still supplies
            // SelectedValue.
            if(ddlSchoolType.Items.Count==1) {
                ddlSchoolType.Visible=false;
            }
        }

        protected void ddlSchoolType_SelectedIndexChanged(object sender,EventArgs e)
        {
            lbTitle.Text=ddlSchoolType.SelectedItem.Text+"在校生统计表";
            xmlZXSStat.Document=eduXJ.XJZXS_GetList(int.Parse(ddlSchoolType.SelectedValue));
        }

        protected void lbnOutCsv_Click(object sender,EventArgs e)
        {
            OperateLog.OperateLog_Add(false,(int)OperateLog.eLogOperateType.Download,"导出了"+lbTitle.Text);
            ITool.OutCsv(xmlZXSStat.Document,Server.MapPath(xmlZXSStat.TransformSource));
            // Hiding the page keeps its markup from being rendered after the CSV output written by
            // OutCsv.
            this.Page.Visible=false;
        }
    }
}
