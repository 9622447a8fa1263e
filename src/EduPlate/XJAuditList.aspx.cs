/*
 * Lists pending student-record edit entries for the current unit in a paged grid and lets the user
 * approve or return each one, logging every action. Every page change or command rebinds the whole
 * list through InitDG. InitDG also pulls the page index back when it falls past the last page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BasePlate;

namespace EduPlate.EduPlate
{
	/// <summary>
	/// XJAuditList 的摘要说明。
	/// </summary>
	public class XJAuditList : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected int MID = 0;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(Request.QueryString["MID"] != null){
				MID = int.Parse(Request.QueryString["MID"]);
			}
			ICheck.CheckModule(MID,true);

			if(!IsPostBack){
				lbTitle.Text = "学籍信息审核列表";
				InitDG();
				OperateLog.OperateLog_Add(false,1,"查看了["+this.Title+"]的信息");
			}
		}
		#region 数据绑定
		private void InitDG()
		{
			DataTable dt = eduXJ.XJAudit_GetList(ICurrent.Unit_ID) ;

			int ps = IInterface.PageSize;
			// tp is the page count rounded up: 21 rows with a page size of 10 give 3 pages, and 20
			// rows give 2.
			int tp = (dt.Rows.Count % ps) >0?(dt.Rows.Count / ps) + 1:(dt.Rows.Count / ps) ;

			// Steps back one page when the current page no longer exists, for example after
			// approving the only row on the last page: 20 rows, page index 2 and tp 2 make the
			// index 1.
			if(dgList.CurrentPageIndex > tp-1 && dgList.CurrentPageIndex >0)
			{
				dgList.CurrentPageIndex -= 1;
			}

			dgList.DataSource = dt;
			dgList.DataKeyField = "Edit_ID";

			dgList.PagerStyle.Mode = IInterface.PagerMode?PagerMode.NumericPages:PagerMode.NextPrev;
			dgList.PageSize = ps;

			dgList.DataBind();
		}

		protected void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgList.CurrentPageIndex = e.NewPageIndex;
			InitDG();
		}

		protected void dgList_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Header, footer and pager items have a negative ItemIndex and carry no record.
			if(e.Item.ItemIndex < 0)
				return;
			int id = int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
			// The student ID is read from the text of the ninth cell, so the grid's column order
			// must keep it there.
			int stu = int.Parse(dgList.Items[e.Item.ItemIndex].Cells[8].Text);
			switch(e.CommandName)
			{
				case "Audit" :
					eduXJ.XJEditLog_Audit(id,stu,ICurrent.User_ID,ICurrent.UserName);
					OperateLog.OperateLog_Add(false,4,"审核通过了学生["+e.Item.Cells[1].Text + "]的学籍修改记录[ID=" + id.ToString() + "]");
				break;
				case "Back" :
					eduXJ.XJEditLog_Back(id,stu,ICurrent.User_ID,ICurrent.UserName);
					OperateLog.OperateLog_Add(false,4,"退回了学生["+e.Item.Cells[1].Text + "]的学籍修改记录[ID=" + id.ToString() + "]");
				break;
			}
			// Unknown command names change nothing but still rebind the list.
			InitDG();
		}
		#endregion

	}
}
