/*
 * Shows a grid of the current unit's students whose birth years fall in a range typed by the user,
 * and can export the same list as CSV. The page also shows four figures: the number of listed
 * rows, how many of them have HasBY=1, how many do not, and the unit's total student count.
 * Page_Load checks the right and, on first load, fills a default year range and binds the grid.
 * The query and export handlers both run CheckYear and then InitDG, which rebinds the grid and
 * refreshes the figures. The export builds its stat row from those freshly set labels, and every
 * view is logged.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Data.SqlClient;

namespace EduPlate.EduPlate
{
	/// <summary>
	/// XJBYStat 的摘要说明。
	/// </summary>
	public class XJBYStat : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Label lbTotal;
		protected System.Web.UI.WebControls.Label lbTotalBY;
		protected System.Web.UI.WebControls.Label lbHasBY;
		protected System.Web.UI.WebControls.Label lbNotHasBY;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.TextBox tbBeginYear;
		protected System.Web.UI.WebControls.TextBox tbEndYear;
		protected System.Web.UI.WebControls.LinkButton lbnOK;

		#region 页面参数
		private int MID = 0;
		#endregion

		#region Page_Load
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(Request.QueryString["MID"] != null)
			{
				MID = int.Parse(Request.QueryString["MID"].ToString());
			}
			// Runs on every request, postbacks included; MID stays 0 when the query string lacks
			// it.
			BasePlate.ICheck.CheckRight(MID,5,true);
			if(!IsPostBack)
			{
				lbTitle.Text = "兵役情况统计表";
				// The default range ends 19 years and starts 25 years before the current year, so
				// the two bounds are six years apart.
				tbBeginYear.Text = (DateTime.Now.Year - 25).ToString();
				tbEndYear.Text = (DateTime.Now.Year - 19).ToString();
				BasePlate.OperateLog.OperateLog_Add(false,2,"查看了" + lbTitle.Text + "[出生年份：" + tbBeginYear.Text + "至" + tbEndYear.Text + "]");
				InitDG();
			}
		}
		#endregion

		#region 初始化列表
		private void InitDG()
		{
			DataTable dtList = eduXJ.BY_GetList(BasePlate.ICurrent.Unit_ID,int.Parse(tbBeginYear.Text),int.Parse(tbEndYear.Text));
			dgList.DataSource = dtList;
			dgList.DataKeyField = "Student_ID";
			dgList.DataBind();

			lbTotalBY.Text = dtList.Rows.Count.ToString();
			// The not-having count is the total minus the HasBY=1 matches, so rows whose HasBY is
			// null or any other value count as not having; for example 40 rows with 31 matches
			// gives 9.
			lbHasBY.Text = dtList.Select("HasBY=1").Length.ToString();
			lbNotHasBY.Text = (int.Parse(lbTotalBY.Text) - int.Parse(lbHasBY.Text)).ToString();

			lbTotal.Text = eduXJ.TotalStudentNum_Get(BasePlate.ICurrent.Unit_ID).ToString();
		}
		#endregion

		#region 检测年份
		/// <summary>
		/// Only checks that both boxes are non-empty and parse as integers; the two years are not
		/// compared, so a begin year after the end year passes through as entered.
		/// </summary>
		private bool CheckYear()
		{
			int BeginYear = 0;
			int EndYear = 0;
			if(tbBeginYear.Text.Trim().Length<=0||tbEndYear.Text.Trim().Length<=0)
			{
				// The script is written straight into the response ahead of the page markup, and
				// the query is then skipped.
				Response.Write("<script>alert('请填入起止的出生年份！');</script>");
				return false;
			}
			if(!int.TryParse(tbBeginYear.Text.Trim(),out BeginYear))
			{
				Response.Write("<script>alert('请填入正确的起始年份！');</script>");
				return false;
			}
			if(!int.TryParse(tbEndYear.Text.Trim(),out EndYear))
			{
				Response.Write("<script>alert('请填入正确的终止年份！');</script>");
				return false;
			}
			return true;
		}
		#endregion

		#region 查询
		protected void lbnOK_Click(object sender, System.EventArgs e)
		{
			if(!CheckYear()) return;
			InitDG();
			BasePlate.OperateLog.OperateLog_Add(false,2,"查看了" + lbTitle.Text + "[出生年份：" + tbBeginYear.Text + "至" + tbEndYear.Text + "]");
		}
		#endregion

		#region 导出Excel
		protected void lbnOutCsv_Click(object sender, System.EventArgs e)
		{
			if(!CheckYear()) return;
			// InitDG runs first so the total and count labels hold this range's figures before the
			// stat row reads them; the list is then fetched again because columns are removed from
			// this copy.
			InitDG();
			DataTable dtList = eduXJ.BY_GetList(BasePlate.ICurrent.Unit_ID,int.Parse(tbBeginYear.Text),int.Parse(tbEndYear.Text));
			dtList.Columns.Remove("Student_ID");
			dtList.Columns.Remove("Class_ID");
			XmlDocument doc = BasePlate.ITool.DtToXml(dtList);
			// Header record mapping each exported attribute name to its column caption.
			XmlElement nodeRecord = doc.CreateElement("Record");
			nodeRecord.SetAttribute("ClassName","班级");
			nodeRecord.SetAttribute("StudentNo","学号");
			nodeRecord.SetAttribute("StudentName","姓名");
			nodeRecord.SetAttribute("Address","居住地址");
			nodeRecord.SetAttribute("Tel","联系电话");
			nodeRecord.SetAttribute("CSNY","出生年月");
			nodeRecord.SetAttribute("ZZMM","政治面貌");
			nodeRecord.SetAttribute("HasBY","是否有兵役证");
			nodeRecord.SetAttribute("BYNo","兵役证编号");
			nodeRecord.SetAttribute("Remark","备注");
			// Each record is inserted before the current first child, so the final order is title,
			// stat, header, then the data rows, the reverse of the order they are created here.
			doc.DocumentElement.InsertBefore(nodeRecord,doc.DocumentElement.FirstChild);

			nodeRecord = doc.CreateElement("Record");
			nodeRecord.SetAttribute("Stat","学校总人数：" + lbTotal.Text + "  总数：" + lbTotalBY.Text + "  有兵役证的人数：" + lbHasBY.Text + "  无兵役证的人数：" + lbNotHasBY.Text);
			doc.DocumentElement.InsertBefore(nodeRecord,doc.DocumentElement.FirstChild);

			nodeRecord = doc.CreateElement("Record");
			nodeRecord.SetAttribute("Name","兵役情况统计表");
			doc.DocumentElement.InsertBefore(nodeRecord,doc.DocumentElement.FirstChild);

			BasePlate.ITool.OutCsv(doc);

			// Hiding the page stops its markup from rendering, so the response carries only what
			// OutCsv wrote.
			this.Page.Visible = false;
			BasePlate.OperateLog.OperateLog_Add(false,2,"查看了" + lbTitle.Text + "[出生年份：" + tbBeginYear.Text + "至" + tbEndYear.Text + "]");
		}
		#endregion
	}
}
