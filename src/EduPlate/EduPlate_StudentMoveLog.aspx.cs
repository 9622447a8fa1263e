/*
 * Shows one student's number, name and class-change history, selected by the ID query value.
 * Page_Load parses MID and ID and runs a right check. On first load it fills the header fields
 * from the student record, then binds the grid to that student's class list using the shared pager
 * settings.
 */
using System;
using System.Data.SqlClient;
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
    /// 学生班级变动记录
    /// </summary>
    public partial class StudentMoveLog : System.Web.UI.Page
    {
        public int CheckMID = 206;           //总模块ID

        private int MID = -1;

        /// <summary>
        /// ID stays -1 when the query lacks it, and both data calls are still made with that value.
        /// </summary>
        public int ID = -1;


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

            BasePlate.ICheck.CheckRight(CheckMID, true);

            if (!IsPostBack)
            {
                InitInfo();
                InitDG();
            }
        }


        /// <summary>
        /// 初始化信息
        /// </summary>
        private void InitInfo()
        {
            SqlDataReader reader = eduUsers.StudentInfo_GetSingle(ID);
            // If no student row is found, the text boxes and labels keep their markup defaults.
            if (reader.Read())
            {
                tbStudentNo.Text = reader["StudentNo"].ToString();
                tbStudentName.Text = reader["StudentName"].ToString();

                lbStudentNo.Text = "学 号：" + reader["StudentNo"].ToString();
                lbStudentName.Text = "姓 名：" + reader["StudentName"].ToString();
            }
            reader.Close();
        }

        private void InitDG()
        {
           
            dgStudentClassList.DataSource = eduUsers.StudentClass_GetList(ID);
            // Rows are keyed by their ID column.
            dgStudentClassList.DataKeyField = "ID";

            // Pager mode and page size come from the shared interface settings, as in the other
            // grids of these pages.
            dgStudentClassList.PagerStyle.Mode = (BasePlate.IInterface.PagerMode ? PagerMode.NumericPages : PagerMode.NextPrev);

            dgStudentClassList.PageSize = BasePlate.IInterface.PageSize;

            dgStudentClassList.DataBind();
        }




    }
}
