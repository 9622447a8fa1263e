/*
 * Shows a paged, searchable list of employee history for a year and an optional month. Page_Load
 * checks the right for a fixed module and parses the ID parameter into Year and Month. On first
 * load it also builds the title, logs the view and binds the grid. Searching copies the text box
 * into a hidden field and resets to page 0. Every bind reads the keyword back from that hidden
 * field, so paging keeps the last searched keyword. Row commands redirect to the view or move page
 * for the clicked employee.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace EduPlate
{
	public class EduPlate_UserEmployeeHistory : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlLink colorstyle;
		protected System.Web.UI.HtmlControls.HtmlLink titlestyle;
		protected System.Web.UI.HtmlControls.HtmlLink textstyle;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox tbKeyWord;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbKeyWord2;
		protected System.Web.UI.WebControls.LinkButton lbnSearch;
		protected System.Web.UI.WebControls.DataGrid dgUserList;
        /// <summary>
        /// This fixed module ID is used for the right check. It is separate from the MID query
        /// parameter, which is used only for the title and links.
        /// </summary>
        public int CheckMID = 204;
		private int MID = -1;
		private int Year = -1;
		private int Month = -1;
		public bool IsUpdateRight =  false;
		protected void Page_Load(object sender, System.EventArgs e)
		{
            BasePlate.ICheck.CheckRight(CheckMID,true);
            if(Request.QueryString["MID"]!=null)
            {
                this.MID = int.Parse(Request.QueryString["MID"]);
            }
			// The ID is parsed as follows: a leading "-" is dropped, the first four characters are
			// the year, and the rest is the month with one leading zero stripped. Example:
			// "-YYYY07" gives Month 7. A four-character ID leaves Month at -1. The ID must have at
			// least four characters for the year Substring.
			if(Request.QueryString["ID"]!=null)
			{
				string yearMonth=Request.QueryString["ID"].ToString();
                if (yearMonth.Length > 0)
                {
                    if (yearMonth.Substring(0, 1) == "-") yearMonth = yearMonth.Substring(1);
                }
				this.Year=int.Parse(yearMonth.Substring(0,4));
				string month=yearMonth.Substring(4);
				if(month.Length>0)
				{
					if(month.Substring(0,1)=="0")
						month=month.Substring(1);
					this.Month=int.Parse(month);
				}
			}
			if (!this.IsPostBack)
			{
				string title="";
				string ModuleName=BasePlate.Module.ModuleName_Get(this.MID);
				if(ModuleName!=null)
					title=ModuleName;
				// The year and month are added to the title only when positive, so a missing ID
				// leaves just the module name.
				if(this.Year>0)
				{
					title+=" -- "+this.Year.ToString()+"年";
				}
				if(this.Month>0)
				{
					title+=this.Month.ToString()+"月";
				}
				lbTitle.Text=title;
				BasePlate.OperateLog.OperateLog_Add(false,0,"查看了\""+title+"\"的职工列表");
				InitDG();
			}
		}
        #region InitDG
        /// <summary>
		/// 初始化DataGrid控件
		/// </summary>
		private void InitDG()
		{
			// The text box is refilled from the hidden field before the query. Spaces in the
			// keyword are turned into % before it is passed with the current unit.
			this.tbKeyWord.Text= this.tbKeyWord2.Value;
			dgUserList.DataSource=eduUsers.EmployeeHistory_GetList2(this.Year,this.Month,this.tbKeyWord.Text.Replace(" ","%"),BasePlate.ICurrent.Unit_ID);
			dgUserList.DataKeyField="Employee_ID";
			// Pager mode and page size are re-read from the interface settings on every bind.
			dgUserList.PagerStyle.Mode=(BasePlate.IInterface.PagerMode?PagerMode.NumericPages:PagerMode.NextPrev);
			dgUserList.PageSize=BasePlate.IInterface.PageSize;

			dgUserList.DataBind();
		}
		#endregion

		protected void lbnSearch_Click(object sender, System.EventArgs e)
		{
            string keyword=tbKeyWord.Text;
            // Only a non-blank keyword is logged. The page index is reset so the new result set
            // opens at its first page.
            if (keyword.Trim().Length>0)
                BasePlate.OperateLog.OperateLog_Add(false,1,"搜索了\""+lbTitle.Text+"\"的职工列表(关键字:"+keyword+")");
			this.tbKeyWord2.Value=tbKeyWord.Text;
			dgUserList.CurrentPageIndex = 0;
			InitDG();		
		
		}

		protected void dgUserList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgUserList.CurrentPageIndex = e.NewPageIndex;
			InitDG();
		}

		protected void dgUserList_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Header, footer and pager items have a negative ItemIndex and carry no data key.
			if(e.Item.ItemIndex<0)
			return;
			
			// The data key is Employee_ID. The organization ID comes from the row's lbOrganization
			// label text and stays -1 when that label is absent.
			int UID= int.Parse(dgUserList.DataKeys[e.Item.ItemIndex].ToString());
			int OID=-1;
			Label lbOrganization=(Label)e.Item.FindControl("lbOrganization");
			if(lbOrganization!=null)
				OID=int.Parse(lbOrganization.Text);
			switch(e.CommandName)
			{
				case "View":
					Response.Redirect("UserEmployeeHistoryView.aspx?MID="+this.MID.ToString()+"&OID="+OID.ToString()+"&ID="+UID.ToString());
					break;
				case "Move":
					Response.Redirect("UserEmployeeHistoryMove.aspx?MID="+this.MID.ToString()+"&OID="+OID.ToString()+"&ID="+UID.ToString());
					break;
			}
			// This is reached only for commands other than View and Move, because Redirect ends
			// the response.
			InitDG();
		}
	}
}
