/*
 * Lists the export templates stored in this module's upload folder together with the classes of a
 * chosen grade, accepts new template uploads, and exports student register records through those
 * templates as a zip download. Page_Load sets MID and FolderPath on every request, then InitTable
 * puts template Row elements and class Col elements under one root for the Xml1 control.
 * lbnOut_Click reads tbResult as "template,classId,classId;..." entries and fills each template's
 * $Value$ placeholders from a per-student Record element, with column names mapped by
 * XJExport.config. A text template gives one file per student; an XML template, marked by a file
 * of the same name in the XmlType subfolder, repeats one record pattern inside a single saved
 * document.
 */
namespace EduPlate.EduPlate
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using System.Data.SqlClient;
    using System.Xml;
    using EduPlate;

    public class XJExport : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.FileUpload fuFile;
        protected System.Web.UI.WebControls.Button btUp;
        protected System.Web.UI.WebControls.RadioButtonList rblGrade;
        protected System.Web.UI.WebControls.LinkButton lbnOut;
        protected System.Web.UI.WebControls.Xml Xml1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbResult;
        protected System.Web.UI.WebControls.DropDownList ddlFileType;

        /// <summary>
        /// Stays -1 when the query string has no MID; it feeds the module check, FolderPath and the
        /// template links built in InitTable.
        /// </summary>
        private int MID = -1;
        /// <summary>
        /// Physical folder holding this module's templates, e.g.
        /// "&lt;app&gt;\UpLoad\Tools\Export\5" for MID 5; InitTable, btUp_Click and lbnOut_Click
        /// all read it.
        /// </summary>
        public string FolderPath = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["MID"] != null)
            {
                // int.Parse throws on a non-numeric MID, so the page fails before the module check
                // runs.
                MID = int.Parse(Request.QueryString["MID"].ToString());
            }
            BasePlate.ICheck.CheckModule(MID, true);
            //权限控制结束
            
            FolderPath = Request.PhysicalApplicationPath + "UpLoad\\Tools\\Export\\" + MID.ToString();

            if (!IsPostBack)
            {
                string TitleName = "学籍导出";
                // A null or empty module name keeps the default title set just above.
                string MName = BasePlate.Module.ModuleName_Get(MID);
                if (MName != null && MName.Length > 0)
                {
                    TitleName = MName;
                }
                lbTitle.Text = TitleName;
                InitDDLGrade();
                // InitTable parses rblGrade.SelectedValue, so it is called only after a grade has
                // been selected; with no grades the export link is disabled and no table is built.
                if (rblGrade.Items.Count > 0)
                {
                    rblGrade.SelectedIndex = 0;
                    InitTable();
                }
                else
                {
                    lbnOut.Enabled = false;
                }
            }
        }

        private void InitDDLGrade()
        {
            // Each item shows FullGradeName and carries the grade's Organization_ID, which
            // InitTable and lbnOut_Click parse as GradeID.
            rblGrade.DataSource=IEdu.Grade_GetList(BasePlate.ICurrent.Unit_ID);
            rblGrade.DataTextField = "FullGradeName";
            rblGrade.DataValueField = "Organization_ID";
            rblGrade.DataBind();
        }

        /// <summary>
        /// Builds the document that Xml1 renders: one Row per template file in FolderPath and one
        /// Col per class of the selected grade, and enables export only when both lists are
        /// non-empty.
        /// </summary>
        private void InitTable()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<Welsara/>");
            XmlElement xe;

            bool hasTemplates = false;
            // A missing folder means no templates, so the export link stays disabled.
            if (System.IO.Directory.Exists(FolderPath))
            {
                // TopDirectoryOnly keeps the files inside the XmlType subfolder out of the
                // template list.
                string[] FilesPath = System.IO.Directory.GetFiles(FolderPath, "*", System.IO.SearchOption.TopDirectoryOnly);

                if (FilesPath.Length > 0)
                {
                    for (int i = 0; i < FilesPath.Length; i++)
                    {
                        // Takes the name between the last path separator and the last dot, so
                        // "...\Export\5\Term.xml" gives "Term" and "a.b.xml" gives "a.b".
                        int nameStart = FilesPath[i].LastIndexOfAny(new char[] { '\\', '/' }) + 1;
                        int nameEnd = FilesPath[i].LastIndexOf('.');
                        // A file name with no dot makes LastIndexOf return -1, which is below
                        // nameStart, so such files are left out of the list.
                        if (nameEnd < nameStart)
                        {
                            continue;
                        }
                        string fileName = FilesPath[i].Substring(nameStart, nameEnd - nameStart);
                        
                        xe = xmlDoc.CreateElement("Row");
                        xe.SetAttribute("FileName", fileName);
                        // The link always ends in ".xml" and points at the web path that matches
                        // FolderPath for this MID.
                        xe.SetAttribute("FilePath", "../UpLoad/Tools/Export/" + MID.ToString() + "/" + fileName + ".xml");

                        xmlDoc.DocumentElement.AppendChild(xe);
                    }
                    // Set once the folder holds any file, even when every file was skipped by the
                    // dot check above.
                    hasTemplates = true;
                }
            }

            bool hasClasses = false;
            int GradeID = int.Parse(rblGrade.SelectedValue);
            System.Data.DataTable dtClass = IEdu.Class_GetList(GradeID);
            if (dtClass.Rows.Count > 0)
            {
                for (int i = 0; i < dtClass.Rows.Count; i++)
                {
                    // Each Col carries the class ID and name; lbnOut_Click later checks the posted
                    // class IDs against the same Class_GetList result.
                    xe = xmlDoc.CreateElement("Col");
                    xe.SetAttribute("CID", dtClass.Rows[i]["Organization_ID"].ToString());
                    xe.SetAttribute("CName", dtClass.Rows[i]["OrganizationName"].ToString());

                    xmlDoc.DocumentElement.AppendChild(xe);
                }
                hasClasses = true;
            }

            // Export needs at least one template and one class.
            if (hasClasses && hasTemplates)
            {
                lbnOut.Enabled = true;
            }
            else
            {
                lbnOut.Enabled = false;
            }

            Xml1.Document = xmlDoc;
            Xml1.DataBind();
        }

        protected void rblGrade_SelectedIndexChanged(object sender, EventArgs e)
        {
            // FolderPath was already set in Page_Load, so only the table is rebuilt for the new
            // grade.
            InitTable();
        }
        /// <summary>
        /// Deletes the folder with all its contents, then recreates it, leaving an empty folder
        /// whether or not it existed.
        /// </summary>
        private void FileClear(string folderpath)
        {
            if (System.IO.Directory.Exists(folderpath))
            {
                System.IO.Directory.Delete(folderpath, true);
            }
            System.IO.Directory.CreateDirectory(folderpath);
        }

        protected void btUp_Click(object sender, EventArgs e)
        {
            string FileName = fuFile.PostedFile.FileName;
            // Drops any client directory part of the posted name, first after the last backslash
            // and then through GetFileName, so "C:\docs\Term.xml" is saved as FolderPath\Term.xml.
            string SaveFileName = FolderPath+"\\"+System.IO.Path.GetFileName(FileName.Substring(FileName.LastIndexOf("\\")+1));
            // Only .xml files are accepted, in any letter case; anything else shows an alert,
            // redraws the table and returns before anything is saved.
            if (!System.IO.Path.GetExtension(SaveFileName).Equals(".xml", StringComparison.OrdinalIgnoreCase))
            {
                Response.Write("<script>alert('请选择.xml模板文件！');</script>");
                InitTable();
                return;
            }

            // The module's folder is created on the first upload.
            if (!System.IO.Directory.Exists(FolderPath))
            {
                System.IO.Directory.CreateDirectory(FolderPath);
            }
            fuFile.PostedFile.SaveAs(SaveFileName);

            // Mono keeps no NotContentIndexed attribute: an XML template is marked by a file of its
            // name in the XmlType folder beside it.
            string TypeFileName = FolderPath + "\\XmlType\\" + SaveFileName.Substring(FolderPath.Length + 1);
            // Value "1" stores a text template, so any marker left from an earlier XML upload of
            // the same name is removed.
            if (ddlFileType.SelectedValue == "1")
            {
                System.IO.File.SetAttributes(SaveFileName, System.IO.FileAttributes.Normal);
                System.IO.File.Delete(TypeFileName);
            }
            else
            {
                // Any other value stores an XML template; lbnOut_Click decides the kind only by
                // whether the marker file exists, not by this attribute.
                System.IO.File.SetAttributes(SaveFileName, System.IO.FileAttributes.NotContentIndexed);
                System.IO.Directory.CreateDirectory(FolderPath + "\\XmlType");
                System.IO.File.WriteAllText(TypeFileName, "");
            }

            // Redraws the table so the new template appears in the list.
            InitTable();
        }

        /// <summary>
        /// Builds one folder per selected template under a temporary per-user folder, fills it with
        /// student records for the chosen classes, zips it into the user's export file, deletes the
        /// temporary folder and redirects to the download page.
        /// </summary>
        protected void lbnOut_Click(object sender, EventArgs e)
        {
            int GradeID = int.Parse(rblGrade.SelectedValue);
            string RXNF="";
            string MinGradeName="";
            SqlDataReader SR = eduOrganization.GradeOrgInfo_GetSingle(GradeID);
            try {
            // With no grade row, RXNF and MinGradeName stay empty for every record; the finally
            // block closes the reader in both cases.
            if (SR.Read())
            {
                RXNF = SR["RXNF"].ToString();
                MinGradeName = IEdu.SGradeMinName_Get(int.Parse(SR["SGrade_ID"].ToString()));
            }
            } finally { SR.Close(); }
            string SchoolName = BasePlate.ICurrent.UnitName;
            // Working folder named by user ID plus a timestamp to the minute; "hh" is the 12-hour
            // clock.
            string setPath = Request.PhysicalApplicationPath + "UpLoad\\Tools\\Export\\" + BasePlate.ICurrent.User_ID.ToString()+System.DateTime.Now.ToString("_yyyy_MM_dd_hh_mm");

            // The working folder starts empty, so files from an earlier export at the same minute
            // are removed.
            FileClear(setPath);
            XmlDocument xmlCol = new XmlDocument();
            // Each child of this config's root maps a Record attribute (ColumnName) to the
            // placeholder token written as $Value$ in templates.
            xmlCol.Load(Request.PhysicalApplicationPath + "EduPlate\\XJExport.config");

            System.Data.DataTable dtClass = IEdu.Class_GetList(GradeID);
            // Entries are split on ';', and within an entry the text before the first comma is the
            // template name and the rest is a comma-separated list of class IDs.
            string[] arrXml = tbResult.Value.Split(';');
            for (int m = 0; m < arrXml.Length; m++)
            {
                int comma = arrXml[m].IndexOf(',');
                string templateName = arrXml[m].Substring(0, comma);
                // Skips empty and dot names and any name that holds a directory part (GetFileName
                // would return something shorter), so pathFile always names a file directly inside
                // FolderPath.
                if (templateName.Length == 0 || templateName == "." || templateName == ".." || templateName != System.IO.Path.GetFileName(templateName))
                {
                    continue;
                }
                string pathFile = FolderPath + "\\" + templateName + ".xml";
                string[] arrClass = arrXml[m].Substring(comma + 1).Split(',');
                string SourceString="";
                XmlDocument XTemp = new XmlDocument();
                // With XmlResolver set to null, loading these documents does not fetch external
                // DTDs or entities.
                XTemp.XmlResolver = null;
                XmlDocument xmlTemp = new XmlDocument();
                xmlTemp.XmlResolver = null;
                XTemp.Load(pathFile);
                // The first child of the root's last child is the container that XML-template
                // records are appended to.
                XmlNode xNode=XTemp.DocumentElement.LastChild.FirstChild;
                string outString = "";
                bool isTextTemplate = true;
                // The marker file written by btUp_Click marks an XML template.
                if (System.IO.File.Exists(FolderPath + "\\XmlType\\" + templateName + ".xml"))
                {
                    isTextTemplate = false;
                    // The container's last child is taken out as the record pattern and kept as
                    // text in outString; if the container is empty, outString stays empty, no
                    // records are added and the template is saved unchanged.
                    if (xNode.ChildNodes.Count > 0)
                    {
                        XmlNode tNode=xNode.LastChild;
                        outString =xNode.LastChild.OuterXml;
                        xNode.RemoveChild(tNode);
                    }
                }
                else
                {
                    // Text templates are kept as raw text and filled by string replacement once
                    // per student.
                    SourceString = System.IO.File.ReadAllText(pathFile);
                }

                // One output folder per template, named after the template.
                string newPath = setPath + "\\" + arrXml[m].Substring(0, comma);
                System.IO.Directory.CreateDirectory(newPath);
                for (int i = 0; i < arrClass.Length; i++)
                {
                    // Class IDs that do not belong to the selected grade are skipped; int.Parse
                    // throws on a non-numeric ID.
                    if (dtClass.Select("Organization_ID=" + int.Parse(arrClass[i]).ToString()).Length == 0)
                    {
                        continue;
                    }
                    string className = "";
                    SR = BasePlate.Organization.OrgInfo_GetSingle(int.Parse(arrClass[i]));
                    // A missing class row leaves the ClassName attribute empty.
                    if (SR.Read())
                    {
                        className = SR["OrganizationName"].ToString();
                    }
                    SR.Close();

                    DataTable dt1 = IEdu.Student_GetList(int.Parse(arrClass[i]));
                    for (int s = 0; s < dt1.Rows.Count; s++)
                    {
                        // Students whose IsZJ is "0" are left out of the export.
                        if (dt1.Rows[s]["IsZJ"].ToString() == "0")
                        {
                            continue;
                        }
                        int StudentID = int.Parse(dt1.Rows[s]["Student_ID"].ToString());
                        XmlDocument xmlDoc = new XmlDocument();
                        // Holds at most one Record; the check after the reader is closed uses its
                        // child count to tell whether this student's register row was found.
                        xmlDoc.LoadXml("<Welsara/>");
                        SR = eduXJ.XJStudent_GetSingle(StudentID);
                        try {
                        if (SR.Read())
                        {
                            
                            XmlElement xe = xmlDoc.CreateElement("Record");
                            xe.SetAttribute("SchoolName", SchoolName);
                            xe.SetAttribute("StudentName", SR["StudentName"].ToString());
                            xe.SetAttribute("StudentNo", SR["StudentNo"].ToString());
                            xe.SetAttribute("ClassName", className);
                            xe.SetAttribute("RXNF", RXNF);
                            xe.SetAttribute("MinGradeName", MinGradeName);

                            string IsJieDu = "普通";
                            // "1" and "2" map to the two other labels; any other value, including
                            // an empty one, keeps the default.
                            if (SR["IsJieDu"].ToString() == "1")
                            {
                                IsJieDu = "本市借读";
                            }
                            if (SR["IsJieDu"].ToString() == "2")
                            {
                                IsJieDu = "外省借读";
                            }
                            xe.SetAttribute("IsJieDu", IsJieDu);
                            string Sex = "男";
                            // Only "2" gives the second label; every other value, including empty,
                            // gives the first.
                            if (SR["Sex"].ToString() == "2")
                            {
                                Sex="女";
                            }
                            xe.SetAttribute("Sex", Sex);
                            xe.SetAttribute("Birthday", SR["Birthday"].ToString());
                            string IsJS = "";
                            // A bit column read as a Boolean turns into "True" or "False", so a
                            // null value (empty string) matches neither check and IsJS stays
                            // empty.
                            if (SR["IsJS"].ToString() == true.ToString())
                            {
                                IsJS = "寄宿";
                            }
                            if (SR["IsJS"].ToString() == false.ToString())
                            {
                                IsJS = "走读";
                            }
                            xe.SetAttribute("IsJS", IsJS);
                            xe.SetAttribute("XJNo", SR["XJNo"].ToString());
                            xe.SetAttribute("IDNum", SR["IDNum"].ToString());

                            xe.SetAttribute("JG", SR["JG"].ToString());
                            string NationName = "";
                            // The name lookup runs only for a non-empty ID, since a null column
                            // turns into an empty string and int.Parse would throw on it.
                            if (SR["Nation_ID"].ToString().Length > 0)
                            {
                                NationName = eduXJ.NationName_Get(int.Parse(SR["Nation_ID"].ToString()));
                            }
                            xe.SetAttribute("NationName", NationName);

                            string HKTypeName="";
                            if (SR["HKType_ID"].ToString().Length > 0)
                            {
                                HKTypeName = eduXJ.HKTypeName_Get(int.Parse(SR["HKType_ID"].ToString()));
                            }
                            xe.SetAttribute("HKTypeName", HKTypeName);
                            xe.SetAttribute("HKType_ID", SR["HKType_ID"].ToString());
                            string IsJW = "";
                            if (SR["IsJW"].ToString() == "1")
                            {
                                IsJW = "是";
                            }
                            if (SR["IsJW"].ToString() == "0")
                            {
                                IsJW = "否";
                            }
                            xe.SetAttribute("IsJW", IsJW);
                            string IsCJ = "";
                            if (SR["IsCJ"].ToString() == true.ToString())
                            {
                                IsCJ = "是";
                            }
                            if (SR["IsCJ"].ToString() == false.ToString())
                            {
                                IsCJ = "否";
                            }
                            xe.SetAttribute("IsCJ", IsCJ);
                            string ZZMM = "";
                            if (SR["ZZMM_ID"].ToString().Length > 0)
                            {
                                ZZMM = eduXJ.ZZMMName_Get(int.Parse(SR["ZZMM_ID"].ToString()));
                            }
                            xe.SetAttribute("ZZMM", ZZMM);
                            xe.SetAttribute("Address", SR["Address"].ToString());
                            xe.SetAttribute("JD", SR["JD"].ToString());
                            xe.SetAttribute("PostCode", SR["PostCode"].ToString());
                            xe.SetAttribute("HJAddress", SR["HJAddress"].ToString());
                            xe.SetAttribute("HJJD", SR["HJJD"].ToString());
                            string IsNY = "";
                            if (SR["IsNY"].ToString() == "1")
                            {
                                IsNY = "农业";
                            }
                            if (SR["IsNY"].ToString() == "0")
                            {
                                IsNY = "非农业";
                            }
                            xe.SetAttribute("IsNY", IsNY);
                            xe.SetAttribute("Hobby", SR["Hobby"].ToString());
                            xe.SetAttribute("ZW", SR["ZW"].ToString());

                            
                            xe.SetAttribute("Tel1", SR["Tel"].ToString());
                            xe.SetAttribute("Tel2", SR["Tel2"].ToString());
                            xe.SetAttribute("Tel3", SR["Tel3"].ToString());

                            xe.SetAttribute("Photo", SR["Photo"].ToString());
                            xe.SetAttribute("RTDate", SR["RTDate"].ToString());
                            xe.SetAttribute("RTPlace", SR["RTPlace"].ToString());
                            xe.SetAttribute("TYNo", SR["TYNo"].ToString());
                            xe.SetAttribute("Remark", SR["Remark"].ToString());



                            //家庭成员信息
                            DataTable dtFamily = eduXJ.FamilyMember_GetList(StudentID);
                            // All four family slots are first set to empty so that every
                            // placeholder for slots 1 to 4 exists even when the student has fewer
                            // family members.
                            for (int f = 1; f <= 4; f++)
                            {
                                xe.SetAttribute("Relation" + f.ToString(), "");
                                xe.SetAttribute("FMName" + f.ToString(), "");
                                xe.SetAttribute("Age" + f.ToString(), "");
                                xe.SetAttribute("ZZMM" + f.ToString(), "");
                                xe.SetAttribute("UnitName" + f.ToString(), "");
                                xe.SetAttribute("UnitAddress" + f.ToString(), "");
                                xe.SetAttribute("UnitPostCode" + f.ToString(), "");
                                xe.SetAttribute("Post" + f.ToString(), "");
                                xe.SetAttribute("FMTel1" + f.ToString(), "");
                                xe.SetAttribute("FMTel2" + f.ToString(), "");
                                xe.SetAttribute("FMTel3" + f.ToString(), "");
                                xe.SetAttribute("RestDay" + f.ToString(), "");
                            }
                            // Only the first four family rows are used; row f-1 fills slot f.
                            for (int f = 1; f <= dtFamily.Rows.Count; f++)
                            {
                                if (f > 4)
                                    break;
                                xe.SetAttribute("Relation" + f.ToString(), dtFamily.Rows[f - 1]["Relation"].ToString());
                                xe.SetAttribute("FMName" + f.ToString(), dtFamily.Rows[f - 1]["FMName"].ToString());
                                // Age is the current year minus the birth year in CSNF, in whole
                                // years, without regard to month.
                                xe.SetAttribute("Age" + f.ToString(), (System.DateTime.Now.Year - int.Parse(dtFamily.Rows[f - 1]["CSNF"].ToString())).ToString());
                                xe.SetAttribute("ZZMM" + f.ToString(), eduXJ.ZZMMName_Get(int.Parse(dtFamily.Rows[f - 1]["ZZMM_ID"].ToString())));
                                xe.SetAttribute("UnitName" + f.ToString(), dtFamily.Rows[f - 1]["UnitName"].ToString());
                                xe.SetAttribute("UnitAddress" + f.ToString(), dtFamily.Rows[f - 1]["UnitAddress"].ToString());
                                // A non-empty postcode is wrapped in a bracketed label; an empty
                                // one stays empty.
                                xe.SetAttribute("UnitPostCode" + f.ToString(), dtFamily.Rows[f - 1]["UnitPostCode"].ToString().Length > 0 ? "(邮编：" + dtFamily.Rows[f - 1]["UnitPostCode"].ToString() + ")" : "");
                                xe.SetAttribute("Post" + f.ToString(), dtFamily.Rows[f - 1]["Post"].ToString());
                                xe.SetAttribute("FMTel1" + f.ToString(), dtFamily.Rows[f - 1]["FMTel"].ToString());
                                xe.SetAttribute("FMTel2" + f.ToString(), dtFamily.Rows[f - 1]["FMTel2"].ToString());
                                xe.SetAttribute("FMTel3" + f.ToString(), dtFamily.Rows[f - 1]["FMTel3"].ToString());
                                xe.SetAttribute("RestDay" + f.ToString(), dtFamily.Rows[f - 1]["RestDay"].ToString());
                            }
                            //学生进校信息
                            XmlDocument xmlIn = eduXJ.SingleStudent_InInfoGet(StudentID);
                            // Entry fields default to empty; only the first child of the entry
                            // document is read, with InDate reformatted as yy-MM-dd.
                            xe.SetAttribute("EnrolNo", "");
                            xe.SetAttribute("FromSchool", "");
                            xe.SetAttribute("InDate", "");
                            xe.SetAttribute("InMark", "");
                            xe.SetAttribute("InMC", "");
                            if (xmlIn.DocumentElement.ChildNodes.Count > 0)
                            {
                                xe.SetAttribute("EnrolNo", xmlIn.DocumentElement.FirstChild.Attributes["EnrolNo"].Value);
                                xe.SetAttribute("FromSchool", xmlIn.DocumentElement.FirstChild.Attributes["FromSchool"].Value);
                                xe.SetAttribute("InDate", System.DateTime.Parse(xmlIn.DocumentElement.FirstChild.Attributes["InDate"].Value).ToString("yy-MM-dd"));
                                xe.SetAttribute("InMark", xmlIn.DocumentElement.FirstChild.Attributes["InMark"].Value);
                                xe.SetAttribute("InMC", xmlIn.DocumentElement.FirstChild.Attributes["InMC"].Value);
                            }
                            XmlDocument xmlOut = eduXJ.SingleStudent_OutInfoGet(StudentID);
                            // Leaving fields default to empty and are filled from the first child
                            // only, with OutDate reformatted as yy-MM-dd.
                            xe.SetAttribute("OutMark", "");
                            xe.SetAttribute("OutDate", "");
                            xe.SetAttribute("ToSchool", "");
                            xe.SetAttribute("ToSchoolTypeName", "");
                            xe.SetAttribute("Major", "");
                            if (xmlOut.DocumentElement.ChildNodes.Count > 0)
                            {
                                xe.SetAttribute("OutMark", xmlOut.DocumentElement.FirstChild.Attributes["OutMark"].Value);
                                xe.SetAttribute("OutDate", System.DateTime.Parse(xmlOut.DocumentElement.FirstChild.Attributes["OutDate"].Value).ToString("yy-MM-dd"));
                                xe.SetAttribute("ToSchool", xmlOut.DocumentElement.FirstChild.Attributes["ToSchool"].Value);
                                xe.SetAttribute("ToSchoolTypeName", xmlOut.DocumentElement.FirstChild.Attributes["ToSchoolTypeName"].Value);
                                xe.SetAttribute("Major", xmlOut.DocumentElement.FirstChild.Attributes["Major"].Value);
                            }

                            //奖惩信息
                            string Reward = "";
                            DataTable dtReward = eduXJ.RewardLog_GetList(StudentID);
                            // Each reward row adds date, the linking word, place and description
                            // plus a ';' to one string, which stays empty when there are no rows.
                            for (int p = 0; p < dtReward.Rows.Count; p++)
                            {
                                Reward += dtReward.Rows[p]["RPDate"].ToString() + "于" + dtReward.Rows[p]["RPPlace"].ToString() + dtReward.Rows[p]["Descript"].ToString() + ";";
                            }
                            string Punish = "";
                            DataTable dtPunish = eduXJ.PunishmentLog_GetList(StudentID);
                            // Punishments are joined the same way as rewards.
                            for (int p = 0; p < dtPunish.Rows.Count; p++)
                            {
                                Punish += dtPunish.Rows[p]["RPDate"].ToString() + "于" + dtPunish.Rows[p]["RPPlace"].ToString() + dtPunish.Rows[p]["Descript"].ToString() + ";";
                            }
                            xe.SetAttribute("Reward", Reward);
                            xe.SetAttribute("Punish", Punish);
                            xmlDoc.DocumentElement.AppendChild(xe);
                        }
                        } finally { SR.Close(); }

                        
                        // Runs only when the student's register row was found and a Record was
                        // added.
                        if (xmlDoc.DocumentElement.ChildNodes.Count > 0)
                        {
                            if (isTextTemplate)
                            {
                                string rplshtml = SourceString;
                                // Every config mapping replaces its $Value$ token with the
                                // XML-escaped value of the named attribute; a missing attribute
                                // gives an empty string.
                                for (int z = 0; z < xmlCol.DocumentElement.ChildNodes.Count; z++)
                                {
                                    string colName = (xmlDoc.DocumentElement.FirstChild as XmlElement).GetAttribute(xmlCol.DocumentElement.ChildNodes[z].Attributes["ColumnName"].Value);
                                    rplshtml = rplshtml.Replace("$" + xmlCol.DocumentElement.ChildNodes[z].Attributes["Value"].Value + "$", System.Security.SecurityElement.Escape(colName));
                                }
                                // Writes one file per student named "(StudentNo)StudentName.xml"
                                // into the template's folder.
                                System.IO.File.WriteAllText(newPath + "/(" + xmlDoc.DocumentElement.FirstChild.Attributes["StudentNo"].Value + ")" + xmlDoc.DocumentElement.FirstChild.Attributes["StudentName"].Value + ".xml", rplshtml);
                            }
                            else if (outString.Length > 0)
                            {

                                // The filled pattern is wrapped in a root so it can be parsed,
                                // then its first element is imported into XTemp and appended to
                                // the container; records collect in XTemp across all classes.
                                string recordXml = "<Welsara>";
                                string resultHTML = outString;
                                for (int z = 0; z < xmlCol.DocumentElement.ChildNodes.Count; z++)
                                {
                                    string colName = (xmlDoc.DocumentElement.FirstChild as XmlElement).GetAttribute(xmlCol.DocumentElement.ChildNodes[z].Attributes["ColumnName"].Value);
                                    resultHTML = resultHTML.Replace("$" + xmlCol.DocumentElement.ChildNodes[z].Attributes["Value"].Value + "$", System.Security.SecurityElement.Escape(colName));
                                }
                                recordXml += resultHTML + "</Welsara>";
                                xmlTemp.LoadXml(recordXml);
                                xNode.AppendChild(XTemp.ImportNode(xmlTemp.DocumentElement.FirstChild, true));
                            }
                        }
                    }
                }
                // An XML template is saved once, after all its classes, under the template's own
                // name.
                if (!isTextTemplate)
                {
                    XTemp.Save(newPath + "/" + arrXml[m].Substring(0, comma) + ".xml");
                }

            }

            // Packs the working folder into "<User_ID>.zip" in the export folder, removes the
            // working folder and sends the browser to the open-file page for that zip.
            BasePlate.ITool.Compress(setPath, Request.PhysicalApplicationPath + "UpLoad\\Tools\\Export\\" + BasePlate.ICurrent.User_ID.ToString() + ".zip");
            System.IO.Directory.Delete(setPath,true);
            Response.Redirect("../Openfile/openfile2.aspx?url=../Upload/Tools/Export/" + BasePlate.ICurrent.User_ID.ToString() + ".zip");
        }
    }
}
