/*
 * Shows a table of teaching-class counts and class sizes for the current unit and can export it as
 * CSV. Page_Load checks the right for the MID module and logs the view once. It assigns the XML
 * document on every request, so the export handler finds it filled and can pass it, with the XSLT
 * path, to OutCsv.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using Goodo_CJGL;


using Goodo.Utils;

namespace EduPlate.EduPlate
{
    /// <summary>
    /// 学籍系统，教学班数、班额情况表
    /// </summary>
    public partial class XJClassStat : System.Web.UI.Page
    {
        /// <summary>
        /// MID defaults to 0 when the query lacks it, and that 0 is what the right check receives.
        /// </summary>
        private int MID=0;
      

        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"].ToString());
            }

            BasePlate.ICheck.CheckRight(MID, 4, true);


            if (!IsPostBack)
            {
               

                lbTitle.Text = "教学班数、班额情况表";
              
                BasePlate.OperateLog.OperateLog_Add(false, 2, "查看了" + lbTitle.Text);
            }

            // This is assigned on postbacks too, because the export click reads
            // xmlClassStat.Document.
            xmlClassStat.Document=eduXJ.ClassStat_GetList(BasePlate.ICurrent.Unit_ID);
        }

      
        /// <summary>
        /// outcsv
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnOutCsv_Click(object sender, EventArgs e)
        {
            BasePlate.OperateLog.OperateLog_Add(false, 7, "导出了" + lbTitle.Text);
            BasePlate.ITool.OutCsv(xmlClassStat.Document, Server.MapPath(xmlClassStat.TransformSource));
            // Setting Page.Visible to false keeps the page's own markup out of this response.
            this.Page.Visible = false;
        }

       
    }
}
