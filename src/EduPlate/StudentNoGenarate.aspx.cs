/*
 * Lists the students of one class in an Xml control for number adjustment, giving each student
 * element a NewNo attribute copied from StudentNo. Page_Load reads MID and the class ID, checks
 * module access, and sends the browser back when the ID names an organization whose OrgType_ID is
 * not 12. On the first request it sets the title, locks the generate button for a locked grade,
 * links to the modify-all page, logs the view and fills the list.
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
    public class StudentNoGenarate : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form1;
        protected Label lbTitle;
        protected HyperLink hlModifyAll;
        protected System.Web.UI.WebControls.Xml xml1;
        protected Label lbMessage;
        protected LinkButton lbnGenerate;

        private int MID=-1;
        private int ID=-1;
        protected void Page_Load(object sender,EventArgs e)
        {
            if(Request.QueryString["MID"]!=null) {
                MID=int.Parse(Request.QueryString["MID"]);
            }
            ICheck.CheckModule(MID,true);
            if(Request.QueryString["ID"]!=null) {
                ID=int.Parse(Request.QueryString["ID"]);
                System.Data.SqlClient.SqlDataReader dr = BasePlate.Organization.OrgInfo_GetSingle(ID);
                // Starts at 12, so a class ID with no organization row passes the check. When ID
                // is absent from the query string, the check is skipped and ID stays -1.
                int iOrgType_ID=12;
                if(dr.Read()) {
                    iOrgType_ID=int.Parse(dr["OrgType_ID"].ToString());
                }
                dr.Close();
                if(iOrgType_ID!=12) {
                    Response.Write("<script>history.back();</script>");
                    Response.End();
                }
            }
            

            if(!IsPostBack){
                string Title="学号调整";
                string strModName = BasePlate.Module.ModuleName_Get(MID);
                if(strModName!=null) Title=strModName;
                lbTitle.Text = Title + " -- " +eduOrganization.FullClassName_Get(ID);
                //已锁定的年级，不能修改
                int iGrade_ID=IEdu.ClassGradeID_Get(ID);
                bool blGradeLocked=eduOrganization.GradeOrgIsLocked_Get(iGrade_ID);
                lbnGenerate.Enabled=!blGradeLocked;
                hlModifyAll.NavigateUrl="StudentNoModifyAll.aspx?MID="+MID.ToString()+"&ID="+ID.ToString();

                OperateLog.OperateLog_Add(false,(int)OperateLog.eLogOperateType.Query,"查看了\""+Title+"\"的学生列表");
                // Runs after the lock check, so an empty class disables the button even in an
                // unlocked grade.
                InitDG();
            }
        }

        //给DataGrid赋值
        private void InitDG() {
            System.Xml.XmlDocument xmlStudent=ITool.DtToXml(IEdu.Student_GetList(ID));
            for(int i=0;i<xmlStudent.DocumentElement.ChildNodes.Count;i++) {
                ((System.Xml.XmlElement)xmlStudent.DocumentElement.ChildNodes[i]).SetAttribute("NewNo",
                    xmlStudent.DocumentElement.ChildNodes[i].Attributes["StudentNo"].Value);
            }
            xml1.Document=xmlStudent;
            if(!(xmlStudent.DocumentElement.ChildNodes.Count>0)){
                lbnGenerate.Enabled=false;
            }
        }

        protected void lbnGenerate_Click(object sender,EventArgs e)
        {
            // Rebuilds the list from the database, which resets every NewNo to the student's
            // current StudentNo.
            InitDG();
        }
    }
}
