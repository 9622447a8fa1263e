/*
 * Imports teachers in bulk from an uploaded comma-separated file read as GB2312 text, in two
 * steps. btInput_Click skips the header line and validates each row. It groups valid rows under
 * TRGroup elements in xdInput by group name, collects rejected rows in xdError, and stores
 * xdInput's XML in session. Page_Load reloads that XML on every request, which lbnSubmit_Click
 * relies on to create missing groups and then one user and one teacher per Record. lbnCancel_Click
 * empties the stored XML and reloads the page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;

using Goodo.Utils;

using System.IO;

namespace EduPlate.EduPlate
{
    /// <summary>
    /// 教师批量导入
    /// </summary>
    public partial class UserTeacherInput : System.Web.UI.Page
    {
        /// <summary>
        /// xdError is rebuilt per upload and is not kept in session, so errors appear only on the
        /// request that parsed the file.
        /// </summary>
        private XmlDocument xdError = new XmlDocument();
        /// <summary>
        /// Page_Load fills xdInput from session, so on a submit postback it holds the groups and
        /// records parsed earlier.
        /// </summary>
        private XmlDocument xdInput = new XmlDocument();

        /// <summary>
        /// 页面载入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            BasePlate.ICheck.CheckModule(225,true);
            string savedInput = Session["UserTeacherInput_xdInput"] as string;
            if (!string.IsNullOrEmpty(savedInput))
            {
                xdInput.LoadXml(savedInput);
            }
            // The submit table is hidden on every request; btInput_Click shows it again only when
            // at least one Record was parsed.
            tableSubmit.Visible = false;
        }


        private void InsertError(string Text)
        {
            // A line made only of commas and spaces, such as ",, ,", is dropped; any other text
            // becomes a Record with a Text attribute. xdError must already have a root element,
            // which btInput_Click loads first.
            if (Text.Replace(",", "").Trim().Length > 0)
            {
                XmlElement xeRecord = xdError.CreateElement("Record");
                XmlAttribute xaText;
                xaText = xdError.CreateAttribute("Text");
                xaText.Value = Text;
                xeRecord.Attributes.Append(xaText);

                xdError.DocumentElement.AppendChild(xeRecord);
            }
        }


        /// <summary>
        /// Scans every element with the tag name in document order and returns the first whose
        /// attribute equals the value exactly, case included; returns null when none matches.
        /// </summary>
        private static XmlNode FindNode(XmlDocument doc, string tagName, string attrName, string attrValue)
        {
            foreach (XmlNode node in doc.GetElementsByTagName(tagName))
            {
                XmlAttribute attr = node.Attributes[attrName];
                if (attr != null && attr.Value == attrValue) return node;
            }
            return null;
        }


        /// <summary>
        /// 导入按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btInput_Click(object sender, EventArgs e)
        {
            // Both documents are reset to an empty root so each upload starts fresh, and the
            // appends below need that root to exist.
            xdInput.LoadXml("<?xml version=\"1.0\" encoding=\"gb2312\" ?><Goodo/>");//清空
            xdError.LoadXml("<?xml version=\"1.0\" encoding=\"gb2312\" ?><Goodo/>");//清空

            StreamReader reader = new StreamReader(
                    fileInput.PostedFile.InputStream,
                    System.Text.Encoding.GetEncoding("gb2312"));

            string rowdata;
            // The first line is read and discarded as a header.
            rowdata = reader.ReadLine();
            
            XmlNode xnodeTRGroup=xdInput.SelectSingleNode("//TRGroup");

            XmlElement xeTRGroup;
            XmlElement xeTR;
           
            XmlAttribute xaText;
            string tmpGroup="";

            while (!reader.EndOfStream)
            {
                rowdata = reader.ReadLine();


                // tmpGroup is cleared at the start of each row, so the group lookup below runs for
                // every row.
                tmpGroup = "";
                // Columns by index: 0 number, 1 name, 2 sex, 3 login, 4 group. A row with fewer
                // fields throws on indexing and is caught below as an error row.
                string[] strdata = rowdata.Split(',');
                try
                {
                    // Number, name, login and group must be non-blank and the login must pass
                    // IsLoginID; sex may be blank.
                    if (strdata[0].Trim().Length < 1
                    || strdata[1].Trim().Length < 1
                    || strdata[3].Trim().Length < 1
                    || !BasePlate.ITool.IsLoginID(strdata[3])
                    || strdata[4].Trim().Length < 1)
                    {
                        InsertError(rowdata);
                        continue;
                    }


                    if (tmpGroup != strdata[4].Trim())
                    {
                        // Reuses an existing TRGroup whose Name attribute equals the trimmed group
                        // column.
                        xnodeTRGroup = FindNode(xdInput, "TRGroup", "Name", strdata[4].Trim());

                        if (xnodeTRGroup == null)
                        {
                            xeTRGroup = xdInput.CreateElement("TRGroup");
                            xaText = xdInput.CreateAttribute("Name");
                            xaText.Value = strdata[4];
                            xeTRGroup.Attributes.Append(xaText);
                            // OrgID stays -1 when no organization of the unit matches, which tells
                            // lbnSubmit_Click to create the group.
                            string OrgID="-1";

                            DataTable dtAllOrg=eduOrganization.TeacherOrg_GetList(BasePlate.ICurrent.Unit_ID);
                            for (int i = 0; i < dtAllOrg.Rows.Count; i++)
                            {
                                // Existing organizations match after trimming and lower-casing
                                // both sides, and the first match wins.
                                if (dtAllOrg.Rows[i]["OrganizationName"].ToString().Trim().ToLower() == strdata[4].Trim().ToLower())
                                {
                                    OrgID = dtAllOrg.Rows[i]["Organization_ID"].ToString();
                                    break;
                                }
                            }
                            xaText = xdInput.CreateAttribute("ID");
                            xaText.Value = OrgID;
                            xeTRGroup.Attributes.Append(xaText);

                            xdInput.DocumentElement.AppendChild(xeTRGroup);
                            // The node is looked up again so xnodeTRGroup refers to the group that
                            // receives the record below.
                            xnodeTRGroup = FindNode(xdInput, "TRGroup", "Name", strdata[4].Trim());
                        }

                        tmpGroup = strdata[4].Trim();
                    }

                    // Login IDs are prefixed with the unit's UnitID and an underscore; for
                    // example, unit 12 and login "t01" give "12_t01". Duplicates are detected on
                    // that full value across all groups.
                    XmlNode tmpNode= FindNode(xdInput, "Record", "LoginID", BasePlate.ICurrent.UnitID+"_"+strdata[3].Trim());
                    if (tmpNode == null)
                    {
                        xeTR = xdInput.CreateElement("Record");
                        xeTR.SetAttribute("TeacherNo", strdata[0]);
                        xeTR.SetAttribute("TeacherName", strdata[1]);
                        // Sex is stored as "1" only for the exact text 男; any other text, blank
                        // included, stores "2".
                        xeTR.SetAttribute("Sex", strdata[2].Trim() == "男" ? "1" : "2");
                        xeTR.SetAttribute("LoginID", BasePlate.ICurrent.UnitID + "_" + strdata[3].Trim());

                        xnodeTRGroup.AppendChild(xeTR);
                    }
                    else
                    {
                        // On a duplicate login, the earlier record is rebuilt from attribute
                        // positions 0-3, in the order they were set above and with the unit prefix
                        // removed. Both it and the current row go to the error list, and the
                        // earlier record is then removed from its group.
                        string errorText = "";
                        errorText += tmpNode.Attributes[0].Value + ",";
                        errorText += tmpNode.Attributes[1].Value + ",";
                        errorText += (tmpNode.Attributes[2].Value == "1" ? "男," : "女,");
                        errorText += tmpNode.Attributes[3].Value.Replace(BasePlate.ICurrent.UnitID + "_", "") + ",";
                        errorText += tmpNode.ParentNode.Attributes["Name"].Value;

                        InsertError(errorText);

                        InsertError(rowdata);

                        tmpNode.ParentNode.RemoveChild(tmpNode);
                    }

                }
                catch
                {
                    // Any exception in a row, such as too few columns, sends the raw line to the
                    // error list, and the loop continues with the next line.
                    InsertError(rowdata);
                }
            }
            reader.Close();

            // Stored as a string so Page_Load can rebuild xdInput for lbnSubmit_Click; a later
            // upload overwrites it.
            Session["UserTeacherInput_xdInput"] = xdInput.OuterXml;

            // The preview and submit table appear only if some group holds a Record; a group whose
            // rows were all removed as duplicates does not count.
            XmlNode xnodeData = xdInput.SelectSingleNode("//Record");
            if (xnodeData != null)
            {
                xmlInput.Document = xdInput;
                xmlInput.TransformSource = "TeacherInput.xslt";
                xmlInput.DataBind();

                tableSubmit.Visible = true;
            }

            // The error view is bound only when at least one error was collected.
            if (xdError.DocumentElement.ChildNodes.Count > 0)
            {
                xmlError.Document = xdError;
                xmlError.TransformSource = "TeacherError.xslt";
                xmlError.DataBind();
            }

        }

        /// <summary>
        /// 确定提交按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnSubmit_Click(object sender, EventArgs e)
        {

            // Collects "name(number)," for each user that could not be created; the trailing comma
            // is trimmed for display.
            string FailedTeachers="";
            int Unit_ID=BasePlate.ICurrent.Unit_ID;

            XmlNodeList xnlTRGroup = xdInput.SelectNodes("//TRGroup");
            for (int i = 0; i < xnlTRGroup.Count; i++)
            {
                // An ID of zero or less means no existing organization matched. A new organization
                // is created under the unit's parent, and a matching teacher-org record is added
                // before the group's teachers.
                int Org_ID = int.Parse(xnlTRGroup[i].Attributes["ID"].Value);
                if (Org_ID <= 0)
                {
                    int POrg = eduOrganization.TeacherOrgPOrg_Get(BasePlate.ICurrent.Unit_ID);

                    Org_ID = BasePlate.Organization.Organization_Add(POrg, 10, xnlTRGroup[i].Attributes["Name"].Value, Unit_ID, 0);

                    eduOrganization.TeacherOrg_Add(Org_ID, xnlTRGroup[i].Attributes["Name"].Value, -1, -1, "", "", Unit_ID);

                    BasePlate.OperateLog.OperateLog_Add(false, 3, "添加了教研组\"" + xnlTRGroup[i].Attributes["Name"].Value + "(ID:" + Org_ID.ToString() + ")\"");

                }

                // A TRGroup's children are the Record elements appended in btInput_Click.
                for (int j = 0; j < xnlTRGroup[i].ChildNodes.Count; j++)
                {
                    string TeacherNo = xnlTRGroup[i].ChildNodes[j].Attributes["TeacherNo"].Value;
                    string TeacherName = xnlTRGroup[i].ChildNodes[j].Attributes["TeacherName"].Value;
                    int Sex = int.Parse(xnlTRGroup[i].ChildNodes[j].Attributes["Sex"].Value);
                    string LoginID = xnlTRGroup[i].ChildNodes[j].Attributes["LoginID"].Value;

                    //添加登录
                    int User_ID = BasePlate.Users.User_Add( LoginID, TeacherName, TeacherNo,3, 1, 1, Org_ID,Unit_ID);

                    // A User_ID of zero or less counts as a failure: no teacher row is written,
                    // and the teacher is listed in lbMSG.
                    if (User_ID > 0)
                    {
                        // The teacher row needs the new User_ID, and Teacher_InOrg needs the
                        // Teacher_ID returned here, so these calls must stay in this order.
                        int Teacher_ID = eduUsers.Teacher_Add(TeacherNo, TeacherName, Sex, "", "", "", Org_ID, User_ID,Unit_ID);

                        eduUsers.Teacher_InOrg(Teacher_ID, TeacherNo, Org_ID, 2, "");


                        BasePlate.OperateLog.OperateLog_Add(false, 3, "添加了教师用户\"" + TeacherName + "(编号:" + TeacherNo + ")\"");
                    }
                    else
                    {
                        FailedTeachers += TeacherName + "(" + TeacherNo + "),";
                    }

                }
            }

            if (FailedTeachers.Length > 0)
            {
                lbMSG.Text = "以下教师无法添加到系统：" + FailedTeachers.Trim(',');
            }


        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnCancel_Click(object sender, EventArgs e)
        {
            // Resets the stored import to an empty root, then redirects to the same URL so the
            // page reloads without the preview.
            xdInput.LoadXml("<?xml version=\"1.0\" encoding=\"gb2312\" ?><Goodo/>");
            Session["UserTeacherInput_xdInput"] = xdInput.OuterXml;

            Response.Redirect(Request.RawUrl);
        }
    }
}
