/*
 * Shows counts of students who have not logged in for the current unit, per grade and then per
 * class, and lists the students for the selection given by the ID query value. Page_Load checks
 * the module and builds a query prefix. On first load it binds the grade DataList, and each grade
 * item's ItemDataBound binds its own nested class list. The detail grid is bound only when ID is
 * supplied.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Goodo.Utils;

namespace EduPlate.EduPlate
{
    /// <summary>
    /// 本年级班级登录情况
    /// </summary>
    public partial class NoLoginList : System.Web.UI.Page
    {
        public int MID = -1;

        public int ID = -1;

        /// <summary>
        /// Url holds "?MID=n" and is public so the page markup can read it.
        /// </summary>
        public string Url="";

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

            if (Request.QueryString["ID"] != null)
            {
                ID = int.Parse(Request.QueryString["ID"]);
            }

            BasePlate.ICheck.CheckModule(MID, true);

            Url = "?MID=" + MID.ToString();

            if (!IsPostBack)
            {
                InitdlGrade();
                InitDG();
            }
        }


        /// <summary>
        /// 初始化dlGrade
        /// </summary>
        private void InitdlGrade()
        {
            dlGrade.DataSource = eduUsers.NoLogin_GradeCountGet(BasePlate.ICurrent.Unit_ID);
            dlGrade.DataKeyField = "Organization_ID";
            dlGrade.DataBind();
        }

        private void InitDG()
        {
            // With no ID (-1) the method returns before making dgList visible or running the list
            // query.
            if (ID < 0) return;
            dgList.Visible = true;
            dgList.DataSource = eduUsers.NoLogin_GetList(ID, BasePlate.ICurrent.Unit_ID);
            dgList.DataKeyField = "Student_ID";
            dgList.DataBind();

        }



      
        /// <summary>
        /// dlGrade
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void dlGrade_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            // DataKeys holds each grade row's Organization_ID, set in InitdlGrade, so indexing by
            // ItemIndex gives this grade's organization ID for the class-count query.
            int Grade = int.Parse(dlGrade.DataKeys[e.Item.ItemIndex].ToString());

            // dlClass is a DataList nested in each grade item's template, so it is bound once per
            // grade.
            DataList dlClass = (DataList)e.Item.FindControl("dlClass");
            dlClass.DataSource = eduUsers.NoLogin_ClassCountGet(Grade, BasePlate.ICurrent.Unit_ID);
            dlClass.DataBind();
            
        }

        protected void lbnBack_Click(object sender, EventArgs e)
        {
            // Back returns to the student user generation page, keeping MID.
            Response.Redirect("StudentUserGenerate.aspx?MID=" + MID.ToString());
        }
}
}
