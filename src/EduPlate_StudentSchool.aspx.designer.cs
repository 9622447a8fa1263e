namespace EduPlate
{
    public partial class EduPlate_StudentSchool
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlLink colorstyle;
        protected global::System.Web.UI.HtmlControls.HtmlLink titlestyle;
        protected global::System.Web.UI.HtmlControls.HtmlLink textstyle;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lbTitle;
        protected global::System.Web.UI.WebControls.TextBox tbKeyWord;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden tbKeyWord2;
        protected global::System.Web.UI.WebControls.LinkButton lbnSearch;
        protected global::System.Web.UI.WebControls.DataGrid dgUserList;
        protected global::System.Web.UI.WebControls.LinkButton lbnMove;
        protected global::System.Web.UI.WebControls.LinkButton lbnAdd;
        protected global::System.Web.UI.WebControls.LinkButton lbnOut;
        protected global::System.Web.UI.WebControls.LinkButton lbnDelete;
        protected global::System.Web.UI.WebControls.CheckBox cbDeleteUser;
    }
}
