/*
 * Copies the Path and Title query values into public fields, which stay empty when absent. A long
 * run of full-width spaces (U+3000) is appended to the title.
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
	public class EduPlate_ModalDialog : System.Web.UI.Page
	{
		protected HtmlHead Head1;

		/// <summary>
		/// Public so they can be read outside the code-behind class; both are set only when the
		/// matching query value exists.
		/// </summary>
		public string srcPath = "";
		public string szTitle = "";
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
            
			// 在此处放置用户代码以初始化页面
			if(Request.QueryString["Path"] != null)
			{
				srcPath = Request.QueryString["Path"];
			}
			
			if(Request.QueryString["Title"] != null)
			{
				szTitle = Request.QueryString["Title"] + "\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000";
			}
		}
	
	}
}
