/*
 * Imports students into one grade from an uploaded gb2312 CSV, in two steps that share state
 * through the session. btInput_Click parses each line after the header, checks the required
 * columns and rejects students whose number is already stored. It groups accepted rows under Class
 * elements in xdInput, giving each class its existing organization ID or -1, then previews the
 * result with an XSLT and saves the XML string in Session. Page_Load reloads that string on every
 * request, so a later lbnSubmit_Click can create the classes marked -1 and add each student.
 * Rejected lines collect in xdError and are shown with their own transform, and lbnCancel_Click
 * clears the saved XML.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welsara;
using System.Text;
using System.IO;
using System.Xml;

namespace EduPlate.EduPlate
{
    public class StudentInput : System.Web.UI.Page
    {
        protected HtmlLink colorstyle;
        protected HtmlLink titlestyle;
        protected HtmlLink textstyle;
        protected HtmlForm form2;
        protected Label lbTitle;
        protected FileUpload fileStudent;
        protected Button btInput;
        protected HtmlTable tableSubmit;
        protected System.Web.UI.WebControls.Xml xmlInput;
        protected System.Web.UI.WebControls.Xml xmlError;
        protected HtmlTableRow trWait;
        protected LinkButton lbnSubmit;
        protected LinkButton lbnCancel;
        protected DropDownList ddlUnitList;

        /// <summary>
        /// Holds the parsed import. Each page instance starts with an empty document, so its
        /// content between requests comes only from the session copy loaded in Page_Load.
        /// </summary>
        private XmlDocument xdInput = new XmlDocument();
        private XmlDocument xdError = new XmlDocument();
        private int Grade_ID = -1;
        private bool IsCenter = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            BasePlate.ICheck.CheckModule(208, true);

            // The session copy is written by btInput_Click and reset by lbnCancel_Click. Loading
            // it here is what lets lbnSubmit_Click, which runs on a later postback, see the rows
            // parsed earlier.
            string savedInput = Session["StudentInput_xdInput"] as string;
            if (!string.IsNullOrEmpty(savedInput))
            {
                xdInput.LoadXml(savedInput);
            }

            // IsCenter decides, in both click handlers, whether the unit comes from ddlUnitList or
            // from the current user's unit.
            if (BasePlate.Center.CenterUnit_ID > 0)
            {
                IsCenter = true;
            }

            if (Request.QueryString["ID"] != null)
            {
                // Grade_ID stays -1 without an ID query value. A non-numeric value makes int.Parse
                // throw.
                Grade_ID = int.Parse(Request.QueryString["ID"].ToString());
            }
            if (!IsPostBack)
            {
                // If the grade has no row, the title label keeps its markup text.
                System.Data.SqlClient.SqlDataReader dr = eduOrganization.GradeOrgInfo_GetSingle(Grade_ID);
                if (dr.Read())
                {
                    lbTitle.Text = "学生信息导入--" + dr["OrganizationName"].ToString();
                }
                dr.Close();


                if (IsCenter)
                {
                    ddlUnitList.Visible = true;
                    InitDDLUnit();
                    // Import is enabled only when the center has at least one unit, because
                    // btInput_Click reads ddlUnitList.SelectedItem, which is null on an empty
                    // list.
                    if(ddlUnitList.Items.Count>0)
                    {
                        btInput.Enabled = true;
                    }
                    else
                    {
                        btInput.Enabled = false;
                    }
                }
                else
                {
                    ddlUnitList.Visible = false;
                }
            }

            // The submit table is hidden on every request. btInput_Click runs after Page_Load and
            // shows it again once a row is accepted, so it appears only right after a parse that
            // kept at least one row.
            tableSubmit.Visible = false;
        }

        /// <summary>
        /// Reads the grade's SGrade_ID, which stays 0 when the grade has no row, and binds the
        /// center units for that grade level, with Unit_ID as value and UnitName as text.
        /// </summary>
        private void InitDDLUnit()
        {
            int Grade = 0;
            System.Data.SqlClient.SqlDataReader dr = eduOrganization.GradeOrgInfo_GetSingle(Grade_ID);
            if (dr.Read())
            {
                Grade = Convert.ToInt32(dr["SGrade_ID"]);
            }
            dr.Close();

            ddlUnitList.DataSource = eduCenter.CenterUnit_GetListBySGrade("", Grade);
            ddlUnitList.DataValueField = "Unit_ID";
            ddlUnitList.DataTextField = "UnitName";
            ddlUnitList.DataBind();
        }

        /// <summary>
        /// Lines that are only commas and whitespace, such as trailing ",,,,,," rows, are dropped
        /// without an error. xdError must already have a root element, which btInput_Click loads
        /// first.
        /// </summary>
        private void InsertError(string Text)
        {
            if (Text.Replace(",", "").Trim().Length > 0)
            {
                XmlElement xe = xdError.CreateElement("Record");
                XmlAttribute xa_Text = xdError.CreateAttribute("Text");
                xa_Text.Value = Text;
                xe.Attributes.Append(xa_Text);

                xdError.DocumentElement.AppendChild(xe);
            }
        }

        /// <summary>
        /// Linear, case-sensitive search of every Class element by its Name attribute. Returns null
        /// when no class matches.
        /// </summary>
        private XmlNode FindClassNode(string Name)
        {
            foreach (XmlNode xn in xdInput.SelectNodes("//Class"))
            {
                if (xn.Attributes["Name"].Value == Name)
                    return xn;
            }
            return null;
        }

        protected void btInput_Click(object sender, EventArgs e)
        {
            //初始化xml
            xdInput.LoadXml("<?xml version=\"1.0\" encoding=\"gb2312\" ?><Welsara/>");
            // Both documents restart as a bare Welsara root, so each upload replaces the previous
            // preview and errors, and AppendChild has a DocumentElement to use.
            xdError.LoadXml("<?xml version=\"1.0\" encoding=\"gb2312\" ?><Welsara/>");

            int Unit_ID = BasePlate.ICurrent.Unit_ID;
            if (IsCenter)
            {
                Unit_ID = Convert.ToInt32(ddlUnitList.SelectedItem.Value);
            }

            //获取虚拟组织ID
            int VOID = eduOrganization.VClassID_Get(Grade_ID, Unit_ID);

            // testdt only receives the TryParse output. The birthday is stored later as the
            // original column text.
            DateTime testdt = new DateTime();

            // The upload is decoded as gb2312. The first ReadLine consumes a header row, which is
            // never validated.
            StreamReader sr = new StreamReader(fileStudent.PostedFile.InputStream, Encoding.GetEncoding("gb2312"));
            string rowdata = sr.ReadLine();
            string p_ClassName = "";
            // On a fresh document this is null. The first accepted row always replaces it, because
            // its class name is non-blank and so differs from the empty p_ClassName.
            XmlNode xnClass = xdInput.SelectSingleNode("//Class");
            //读取数据
            while (!sr.EndOfStream)
            {
                //读取一行
                rowdata = sr.ReadLine();

                // Plain comma split with no quoting. The columns are 0 number, 1 name, 2 TYBH, 3
                // sex, 4 birthday, 5 borrowing status and 6 class. A row with fewer than seven
                // fields throws IndexOutOfRangeException, and the catch below records it as an
                // error.
                string[] strdata = rowdata.Split(',');

                try
                {
                    //检验格式

                    if (strdata[0].Trim().Length <= 0 || !BasePlate.ITool.IsLoginID(strdata[0]) ||
                        strdata[1].Trim().Length <= 0 ||
                        strdata[2].Trim().Length <= 0 ||
                        strdata[4].Trim().Length <= 0 || 
                        strdata[6].Trim().Length <= 0 || 
                        !DateTime.TryParse(strdata[4],out testdt))
                    {
                        // Columns 0, 1, 2, 4 and 6 must be non-blank, column 0 must pass
                        // IsLoginID, and column 4 must parse as a DateTime. Columns 3 and 5 may be
                        // blank.
                        InsertError(rowdata);
                        continue;
                    }
                    
                    //检查是否已有相同学号
                    System.Data.SqlClient.SqlDataReader dr_Test = IEdu.StudentInfo_Get(Grade_ID, strdata[0].Trim(),Unit_ID);
                    // A number already stored for this grade and unit rejects the row with a
                    // suffix on the error text. The reader is closed on both branches before
                    // continuing.
                    if (dr_Test.Read())
                    {
                        InsertError(rowdata + "[与已有学号重复]");
                        dr_Test.Close();
                        continue;
                    }
                    else
                    {
                        dr_Test.Close();
                    }



                    // The class is looked up only when the class name changes from the previous
                    // accepted row. For classes A, A, B, A, lookups happen on rows 1, 3 and 4, and
                    // row 4 finds the existing A node instead of adding a second one.
                    if (p_ClassName != strdata[6].Trim())
                    {
                        //查看是否存在该班
                        xnClass = FindClassNode(strdata[6].Trim());
                        if (xnClass == null)
                        {
                            XmlElement xe = xdInput.CreateElement("Class");

                            XmlAttribute xa_Name = xdInput.CreateAttribute("Name");
                            xa_Name.Value = strdata[6].Trim();
                            xe.Attributes.Append(xa_Name);


                            //查看班级是否已经存在
                            string ID = "-1";
                            // Existing classes are matched by trimmed, case-insensitive name. If
                            // none matches, ID stays "-1", which lbnSubmit_Click takes as a class
                            // to create.
                            DataTable dt_Org = eduOrganization.ClassOrg_GetList(Grade_ID, Unit_ID);

                            for (int i = 0; i < dt_Org.Rows.Count; i++)
                            {
                                if (dt_Org.Rows[i]["OrganizationName"].ToString().Trim().ToLower() == strdata[6].Trim().ToLower())
                                {
                                    ID = dt_Org.Rows[i]["Organization_ID"].ToString();
                                    break;
                                }
                            }
                            xa_Name = xdInput.CreateAttribute("ID");
                            xa_Name.Value = ID;
                            xe.Attributes.Append(xa_Name);

                            xdInput.DocumentElement.AppendChild(xe);
                            // Re-finding the node just appended makes xnClass point to the new
                            // element, so later rows of this class attach to it.
                            xnClass = FindClassNode(strdata[6].Trim());
                        }

                        p_ClassName = strdata[6].Trim();
                    }

                    // Number, name, TYBH and birthday are copied untrimmed from the columns. Only
                    // sex and borrowing status are converted.
                    XmlElement xeRecord = xdInput.CreateElement("Record");


                    XmlAttribute xaRecord = xdInput.CreateAttribute("StudentNo");
                    xaRecord.Value = strdata[0];
                    xeRecord.Attributes.Append(xaRecord);


                    xaRecord = xdInput.CreateAttribute("StudentName");
                    xaRecord.Value = strdata[1];
                    xeRecord.Attributes.Append(xaRecord); 


                    xaRecord = xdInput.CreateAttribute("TYBH");
                    xaRecord.Value = strdata[2];
                    xeRecord.Attributes.Append(xaRecord);


                    xaRecord = xdInput.CreateAttribute("Sex");
                    // Only a trimmed column 3 equal to "男" gives "1". Anything else, including
                    // blank, gives "2".
                    xaRecord.Value = (strdata[3].Trim() == "男" ? "1" : "2");
                    xeRecord.Attributes.Append(xaRecord);

                    xaRecord = xdInput.CreateAttribute("Birthday");
                    xaRecord.Value = strdata[4];
                    xeRecord.Attributes.Append(xaRecord);


                    // IsJieDu is 1 for "本市借读", 2 for "外省借读" and 0 for any other value, including
                    // blank.
                    int jd = 0;
                    if (strdata[5].Trim() == "本市借读") jd = 1;
                    if (strdata[5].Trim() == "外省借读") jd = 2;

                    xaRecord = xdInput.CreateAttribute("IsJieDu");
                    xaRecord.Value = jd.ToString();
                    xeRecord.Attributes.Append(xaRecord);


                    xnClass.AppendChild(xeRecord);

                    
                    tableSubmit.Visible = true;
                }
                catch
                {
                    // Any exception in the row, whether a short row or a failing database call,
                    // records the raw line and moves on to the next one.
                    InsertError(rowdata);
                    continue;
                }
            }
            sr.Close();

            // Only accepted rows are saved, as an XML string. Page_Load reloads it when the user
            // later submits.
            Session["StudentInput_xdInput"] = xdInput.OuterXml;

            xmlInput.Document = xdInput;
            xmlInput.TransformSource = "StudentInput.xslt";
            xmlInput.DataBind();


            // The error view is bound only when at least one line was rejected.
            if (xdError.DocumentElement.ChildNodes.Count > 0)
            {
                xmlError.Document = xdError;
                xmlError.TransformSource = "StudentError.xslt";
                xmlError.DataBind();
            }
        }

        /// <summary>
        /// Works only from xdInput as rebuilt from the session in Page_Load. The unit is chosen the
        /// same way as in btInput_Click.
        /// </summary>
        protected void lbnSubmit_Click(object sender, EventArgs e)
        {
            int Unit_ID = BasePlate.ICurrent.Unit_ID;
            if (IsCenter)
            {
                Unit_ID = Convert.ToInt32(ddlUnitList.SelectedItem.Value);
            }

            //读取保存在xml里的信息,开始导入
            string rxnf = "";
            XmlNodeList nlClass = xdInput.SelectNodes("//Class");

            System.Data.SqlClient.SqlDataReader dr = eduOrganization.GradeOrgInfo_GetSingle(Grade_ID);
            if (dr.Read())
            {
                rxnf = dr["RXNF"].ToString();
            }
            dr.Close();

            //查看班级编号情况
            DataTable dtClassNo = eduOrganization.ClassNo_GetList(Grade_ID, Unit_ID);
            // New classes are numbered from the first row's Value, or from 1 when there is none,
            // and padded to two digits. With Value "7" and two new classes, they get "07" and
            // "08". PadLeft never truncates, so 123 stays "123".
            int ClassNo = 1;

            if (dtClassNo.Rows.Count > 0)
            {
                ClassNo = int.Parse(dtClassNo.Rows[0]["Value"].ToString());
            }

            for (int i = 0; i < nlClass.Count; i++)
            {
                // ID is either -1, written at parse time, or an existing organization ID. Only
                // non-positive IDs create an organization under the grade and then a class record
                // that uses the new ID.
                int ClassID = int.Parse(nlClass[i].Attributes["ID"].Value);
                if (ClassID <= 0)
                {
                    //添加班级
                    string ClassName = nlClass[i].Attributes["Name"].Value;

                    ClassID = BasePlate.Organization.Organization_Add(Grade_ID, 12, ClassName, Unit_ID,0);
                    eduOrganization.ClassOrg_Add(ClassID, Grade_ID, ClassName, ClassNo.ToString().PadLeft(2,'0'), Unit_ID);
                    ClassNo++;

                    BasePlate.OperateLog.OperateLog_Add(false, 3, "添加了班级\"" + ClassName + "(ID:" + ClassID.ToString() + ")\"");
                }


                for (int j = 0; j < nlClass[i].ChildNodes.Count; j++)
                {
                    string StudentNo = nlClass[i].ChildNodes[j].Attributes["StudentNo"].Value;
                    string StudentName = nlClass[i].ChildNodes[j].Attributes["StudentName"].Value;
                    string TYBH = nlClass[i].ChildNodes[j].Attributes["TYBH"].Value;
                    int Sex = int.Parse(nlClass[i].ChildNodes[j].Attributes["Sex"].Value);
                    string Birthday = nlClass[i].ChildNodes[j].Attributes["Birthday"].Value;
                    int IsJieDu = int.Parse(nlClass[i].ChildNodes[j].Attributes["IsJieDu"].Value);


                    // Only a positive returned Student_ID is placed in the class and logged. Other
                    // results skip the student without any message.
                    int Student_ID = eduUsers.Student_Add(StudentNo, StudentName, TYBH,Sex, Birthday,IsJieDu, ClassID, -1, Unit_ID);
                    if (Student_ID > 0)
                    {
                        eduUsers.Student_InClass(Student_ID, StudentNo, ClassID, 4, "");
                        BasePlate.OperateLog.OperateLog_Add(false, 3, "添加了学生\"" + StudentName + "(编号:" + StudentNo + ")\"");
                    }
                }
            }
        }

        /// <summary>
        /// Saving an empty root to the session and redirecting to the same URL produces a fresh
        /// GET, so the preview and saved rows are gone.
        /// </summary>
        protected void lbnCancel_Click(object sender, EventArgs e)
        {
            xdInput.LoadXml("<?xml version=\"1.0\" encoding=\"gb2312\" ?><Welsara/>");
            Session["StudentInput_xdInput"] = xdInput.OuterXml;
            Response.Redirect(Request.RawUrl);
        }
    }
}
