/*
 * Shows a supplementary statistics table for the current unit. It reads MID from the query string,
 * checks right 6 on it, logs the view on first load only, and binds the unit's XML on every
 * request.
 */
using BasePlate;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace EduPlate.EduPlate
{
    public partial class XJSpecialStudentStat : System.Web.UI.Page
    {
        private int MID = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            //获取参数
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"].ToString());
            }

            //权限验证
            ICheck.CheckRight(MID, 6, true);
            if (!IsPostBack)
            {
                //初始化标题
                lbTitle.Text = "补充统计表";

                //记录日志
                BasePlate.OperateLog.OperateLog_Add(false, EnumOperate_Sort.查.GetHashCode(), "查看了" + lbTitle.Text);
            }

            // This runs on postbacks too, so the Xml control is rebound on each request.
            xmlSpecialStudentStat.Document = eduXJ.SpecialStudentStat_Get(BasePlate.ICurrent.Unit_ID);
        }
    }
}
