namespace EduPlate.EduPlate
{
    public partial class NoLoginList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lbTitle;

        protected global::System.Web.UI.WebControls.DataList dlGrade;

        protected global::System.Web.UI.WebControls.DataGrid dgList;

        protected global::System.Web.UI.WebControls.LinkButton lbnBack;

        protected global::System.Web.UI.WebControls.HyperLink hlAll;
    }
}
