namespace EduPlate
{
    public partial class EduPlate_UpTerm
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlLink colorstyle;

        protected global::System.Web.UI.HtmlControls.HtmlLink titlestyle;

        protected global::System.Web.UI.HtmlControls.HtmlLink textstyle;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lbTitle;

        protected global::System.Web.UI.WebControls.DataGrid dgGradeList;

        protected global::System.Web.UI.WebControls.CheckBox cbCCTUpTerm;

        protected global::System.Web.UI.WebControls.Label lbMSG;

        protected global::System.Web.UI.WebControls.LinkButton lbnAllUpGrade;
    }
}
