namespace EduPlate.EduPlate
{
    public partial class ExamUniteSet
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlLink colorstyle;
        protected global::System.Web.UI.HtmlControls.HtmlLink titlestyle;
        protected global::System.Web.UI.HtmlControls.HtmlLink textstyle;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lbTitle;
        protected global::System.Web.UI.WebControls.TextBox tbCourseIndex;
        protected global::System.Web.UI.WebControls.DropDownList ddlGrade;
        protected global::System.Web.UI.WebControls.Label lbGradeName;
        protected global::System.Web.UI.WebControls.DropDownList ddlCourseList;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trClassList;
        protected global::System.Web.UI.WebControls.LinkButton lbnClassSet;
        protected global::System.Web.UI.WebControls.CheckBoxList cblClassList;
        protected global::System.Web.UI.WebControls.Xml Xml1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton cbInput2;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton cbInput1;
        protected global::System.Web.UI.WebControls.TextBox tbDTS;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.RangeValidator RangeValidator1;
        protected global::System.Web.UI.WebControls.TextBox tbFullMark;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.RangeValidator RangeValidator2;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton cbOut1;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton cbOut2;
        protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton cbOut3;
        protected global::System.Web.UI.WebControls.LinkButton lbnSet;
        protected global::System.Web.UI.WebControls.LinkButton lbnBack;
        protected global::System.Web.UI.WebControls.LinkButton lbnSubmit;
        protected global::System.Web.UI.WebControls.Label lbMessage;
    }
}
