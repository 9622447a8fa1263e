namespace EduPlate.EduPlate
{
    public partial class StudentMoveLog
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlLink colorstyle;

        protected global::System.Web.UI.HtmlControls.HtmlLink titlestyle;

        protected global::System.Web.UI.HtmlControls.HtmlLink textstyle;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lbTitle;

        protected global::System.Web.UI.WebControls.Label lbStudentNo;

        protected global::System.Web.UI.WebControls.TextBox tbStudentNo;

        protected global::System.Web.UI.WebControls.Label lbStudentName;

        protected global::System.Web.UI.WebControls.TextBox tbStudentName;

        protected global::System.Web.UI.WebControls.DataGrid dgStudentClassList;
    }
}
