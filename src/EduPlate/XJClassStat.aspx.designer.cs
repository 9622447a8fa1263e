namespace EduPlate.EduPlate
{
    public partial class XJClassStat
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lbTitle;

        protected global::System.Web.UI.WebControls.Xml xmlClassStat;

        protected global::System.Web.UI.WebControls.LinkButton lbnOutCsv;
    }
}
