/*
 * Shows and exports the student list of one class, chosen through a grade list and a dependent
 * class list. Page_Load checks the right on each request and binds both lists only on the first
 * load; changing the grade rebinds the classes and enables the two buttons only when a class
 * exists. Viewing binds the grid, while exporting reshapes the same data into XML with two leading
 * header records and hands it to OutCsv.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

namespace EduPlate.EduPlate
{
    public class XJXSMT : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Label lbTitle;
        protected DropDownList ddlGrade;
        protected DropDownList ddlClass;
        protected LinkButton lbnView;
        protected LinkButton lbnOutCsv;
        protected DataGrid dgStudent;

        private int MID = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                MID = int.Parse(Request.QueryString["MID"].ToString());
            }
            BasePlate.ICheck.CheckRight(MID, 1, true);

            if (!IsPostBack)
            {
                InitDDLGrade();
                InitDDLClass();
                dgStudent.Visible = false;
                lbTitle.Text = "班级学生名条";
            }
        }

        private void InitDDLGrade()
        {
            ddlGrade.DataSource = IEdu.Grade_GetList(BasePlate.ICurrent.Unit_ID);
            ddlGrade.DataTextField = "OrganizationName";
            ddlGrade.DataValueField = "Organization_ID";
            ddlGrade.DataBind();

        }
        private void InitDDLClass()
        {
            // Grade 0 is passed when there are no grades.
            int nGrade_ID = 0;
            if (ddlGrade.Items.Count > 0)
            {
                nGrade_ID = int.Parse(ddlGrade.SelectedValue);
            }

            ddlClass.DataSource = IEdu.Class_GetList(nGrade_ID);
            ddlClass.DataTextField = "OrganizationName";
            ddlClass.DataValueField = "Organization_ID";
            ddlClass.DataBind();

            // Both buttons parse ddlClass.SelectedValue, so they are disabled when there is no
            // class to parse.
            if (!(ddlClass.Items.Count > 0))
            {
                lbnOutCsv.Enabled = false;
                lbnView.Enabled = false;
            }
            else
            {
                lbnOutCsv.Enabled = true;
                lbnView.Enabled = true;
            }
        }
        protected void lbnView_Click(object sender, EventArgs e)
        {
            BasePlate.OperateLog.OperateLog_Add(false,2, "查看了的学生名条");
            dgStudent.Visible = true;
            dgStudent.DataSource = eduXJ.XJXSMT_GetList(int.Parse(ddlClass.SelectedValue));
            dgStudent.DataKeyField = "Student_ID";
            dgStudent.DataBind();
        }

        protected void lbnOutCsv_Click(object sender, EventArgs e)
        {
            DataTable tb = eduXJ.XJXSMT_GetList(int.Parse(ddlClass.SelectedValue));
            // Student_ID serves as the grid key but is dropped from the export.
            tb.Columns.Remove("Student_ID");
            System.Xml.XmlDocument xmldoc = BasePlate.ITool.DtToXml(tb);
            // Each record is inserted before the current first child, so the class-name record
            // added second ends up first, followed by the column-heading record and then the data
            // rows.
            System.Xml.XmlElement xmlelem = xmldoc.CreateElement("Record");
            xmlelem.SetAttribute("Num", "编号");
            xmlelem.SetAttribute("StudentName", "姓名");
            xmldoc.DocumentElement.InsertBefore(xmlelem, xmldoc.DocumentElement.FirstChild);

            string strClass = "";
            strClass = ddlGrade.SelectedItem.Text + ddlClass.SelectedItem.Text;
            xmlelem = xmldoc.CreateElement("Record");
            xmlelem.SetAttribute("ClassName", strClass);
            xmldoc.DocumentElement.InsertBefore(xmlelem, xmldoc.DocumentElement.FirstChild);
            BasePlate.ITool.OutCsv(xmldoc);
            // Hiding the page keeps its own markup out of the response after the CSV output.
            this.Page.Visible = false;
            BasePlate.OperateLog.OperateLog_Add(false,7, "导出了" + strClass + "的学生名条");
        }

        protected void ddlGrade_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitDDLClass();
        }
    }
}
