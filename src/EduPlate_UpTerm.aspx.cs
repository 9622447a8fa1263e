/*
 * Lists the unit's current grades and advances them to the next term, either one at a time from
 * the grid or all at once. Page_Load computes the update right and enables the bulk button from
 * it. On first load it sets the title from the module name, logs the view and binds the grid keyed
 * by Grade_ID. Both paths can call CCT_UpTerm with the grade's current term ID before
 * Grade_UpTerm, then redirect to reload the list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Goodo.Utils;

namespace EduPlate
{
    /// <summary>
    /// 学期信息管理
    /// </summary>
    public partial class EduPlate_UpTerm : System.Web.UI.Page
    {
        public int CheckMID = 216;           //总模块ID

        private int MID = -1;


        /// <summary>
        /// This is set on each request from the right check; in this file it only enables
        /// lbnAllUpGrade.
        /// </summary>
        public bool IsUpdateRight = false;                   //是否有修改权限

        /// <summary>
        /// 页面载入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"]);
            }

            IsUpdateRight=BasePlate.ICheck.CheckRight(CheckMID, 2, true);

            lbnAllUpGrade.Enabled = IsUpdateRight;

            if (!IsPostBack)
            {

                string Title = "";

                string ModuleName = BasePlate.Module.ModuleName_Get(MID);
                if (ModuleName != null) Title = ModuleName;

                lbTitle.Text = Title;



                BasePlate.OperateLog.OperateLog_Add(false, 0, "查看了\"" + Title + "\"的组织列表");

                InitDG();
            }
        }

        /// <summary>
        /// 初始化dgGradeList
        /// </summary>
        private void InitDG()
        {
            dgGradeList.DataSource = eduTerm.CurGrade_GetList(BasePlate.ICurrent.Unit_ID);
            dgGradeList.DataKeyField = "Grade_ID";

            dgGradeList.PagerStyle.Mode = (BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev);

            dgGradeList.PageSize = BasePlate.IInterface.PageSize;

            dgGradeList.DataBind();
        }



        /// <summary>
        /// dgGradeList
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void dgGradeList_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            // Header and footer items have ItemIndex -1 and are ignored.
            if (e.Item.ItemIndex < 0) return;
            int ID = int.Parse(dgGradeList.DataKeys[e.Item.ItemIndex].ToString());

            string Name = "";
            Label lbName = (Label)e.Item.FindControl("lbGradeName");
            if (lbName != null) Name = lbName.Text;

            switch (e.CommandName)
            {
                case "UpGrade":
                   
                    BasePlate.OperateLog.OperateLog_Add(false, 4, "为年级\"" + Name + "(ID=" + ID+ ")\"升了学期");

                    // CurSTermID_Get is read before Grade_UpTerm runs, so CCT_UpTerm receives the
                    // term ID as it stands before the grade advances.
                    if (cbCCTUpTerm.Checked)
                    {
                        eduRenke.CCT_UpTerm( eduTerm.CurSTermID_Get(ID) );
                    }

                    eduTerm.Grade_UpTerm(ID);
                   
                    break;
            }
            // The redirect runs after any command name and reloads the grid with fresh data.
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// 全部全升学期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnAllUpGrade_Click(object sender, EventArgs e)
        {
            // An empty setting skips the check. Otherwise the bulk upgrade is refused while the
            // stored date plus 30 days is still in the future; for example, a date 10 days ago
            // stops here with the message.
            string LastUpTermDateStr = BasePlate.IConfig.GetConfigStr("LastUpTermDate");
            if (LastUpTermDateStr.Length > 0)
            {
                if (DateTime.Parse(LastUpTermDateStr).AddDays(30) > DateTime.Now)
                {
                    lbMSG.Text = "对不起，30天内只准升一次学期。上次升学期时间为"+LastUpTermDateStr;
                    return;
                }
            }

            BasePlate.OperateLog.OperateLog_Add(false, 4, "为所有年级升了学期");

            // DataKeys holds the Grade_ID of each row bound on the grid's current page, restored
            // from view state on postback.
            for (int i = 0; i < dgGradeList.DataKeys.Count; i++)
            {
                // This unboxing cast needs the Grade_ID column to hold int values; the single-row
                // handler parses the key's string form instead.
                int iGrade = (int)dgGradeList.DataKeys[i];

                if (cbCCTUpTerm.Checked)
                {
                    eduRenke.CCT_UpTerm( eduTerm.CurSTermID_Get(iGrade) );
                }
                
                eduTerm.Grade_UpTerm(iGrade);
            }

            // The date is written as yyyy-MM-dd after the loop and read back by DateTime.Parse on
            // the next bulk click.
            BasePlate.IConfig.SetConfigStr("LastUpTermDate", DateTime.Now.ToString("yyyy-MM-dd"));
            Response.Redirect(Request.RawUrl);
        }

    }
}
