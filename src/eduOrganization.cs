/*
 * Wraps a set of stored procedures for organization units (general, teacher, department, grade and
 * class organizations) and reshapes some of their results. Nearly every method packs its arguments
 * into an object array whose first slot is null, then passes it with a procedure name to a
 * Database.Database helper that returns a DataTable, SqlDataReader, scalar or nothing. The tree
 * builders turn flat rows that carry parent IDs into nested Record elements under a Goodo root.
 * Other methods post-process tables: adding leader names, dropping virtual classes, or relabeling
 * grades for a past term. VClassID_Get and HistoryGrade_GetList also call into
 * BasePlate.Organization and eduTerm.
 */
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Xml;
using System.Web;
using Database = System.Database;
using BasePlate;

namespace EduPlate
{
    /// <summary>
    /// eduOrganization 的摘要说明。
    /// </summary>
    public class eduOrganization
    {
        /// <summary>
        /// NormalOrgTree_Get and NormalIndent_GetList both consume this table, so they depend on
        /// its Organization_ID, POrganization_ID, OrganizationName and IsVirtual columns.
        /// </summary>
        public static DataTable NormalOrg_GetList(int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_NormalOrgGetList";
            object[] Parms = new object[] { null, Unit_ID };
            return Database.Database.ExeProcDataTable(ProcedureName, Parms);
        }
        /// <summary>
        /// Builds the tree from the flat rows in one pass, so a row can only attach to a parent
        /// that an earlier row already created. For example, rows (5, parent 0), (7, parent 5), (8,
        /// parent 5) give root &gt; 5 &gt; {7, 8}. Row 7 triggers one XPath lookup for ID 5, and
        /// row 8 reuses that node.
        /// </summary>
        public static XmlDocument NormalOrgTree_Get(int Unit_ID)
        {
            DataTable dt = NormalOrg_GetList(Unit_ID);
            // When no unit name is available, the root Record falls back to the label "组织部门".
            string unit_Name = BasePlate.Units.UnitName;
            if (unit_Name == null) unit_Name = "组织部门";
            XmlDocument m_xmlDoc = new XmlDocument();
            // The unit name is spliced into markup text for LoadXml, so it is escaped first; a
            // quote or ampersand in the name would otherwise break parsing. Row names set later
            // through attr.Value need no such step.
            m_xmlDoc.LoadXml("<Goodo ><Record ID='0' NAME='" + SecurityElement.Escape(unit_Name) + "'/></Goodo>");
            XmlAttribute attr;
            XmlNode node = m_xmlDoc.SelectSingleNode("/Goodo/Record");		//检索第一个元素父节点
            // "0" matches the root Record's ID, so rows whose parent ID is 0 attach to the root
            // without any lookup.
            string lastParentID = "0";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string the_pID = dt.Rows[i]["POrganization_ID"].ToString();
                // Looks up a parent only when the parent ID differs from the previous row's.
                // Consecutive siblings therefore share one search, and the //Record XPath returns
                // the first Record in document order with that ID.
                if (lastParentID != the_pID)
                { node = m_xmlDoc.SelectSingleNode("//Record[@ID='" + the_pID + "']"); lastParentID = the_pID; }
                XmlNode child = m_xmlDoc.CreateNode(XmlNodeType.Element, "Record", ""); //生成节点
                attr = m_xmlDoc.CreateAttribute("ID");
                attr.Value = dt.Rows[i]["Organization_ID"].ToString();
                child.Attributes.Append(attr);
                attr = m_xmlDoc.CreateAttribute("NAME");
                attr.Value = dt.Rows[i]["OrganizationName"].ToString();
                // The column value is cast directly to bool, so a DBNull in IsVirtual would throw
                // rather than count as false.
                if ((bool)dt.Rows[i]["IsVirtual"] == true)
                {
                    // Only the displayed NAME gets the "(虚)" suffix; the ID attribute is
                    // unchanged.
                    attr.Value += "(虚)";
                }
                child.Attributes.Append(attr); //在已有节点添加属性
                // If no parent node was found, the row is skipped. Its ID then never enters the
                // document, so any of its descendants are skipped as well.
                if (node == null) ;
                else node.AppendChild(child);
            }
            return m_xmlDoc;
        }
        public static DataTable NormalIndent_GetList(int Unit_ID)
        {
            DataTable dt = NormalOrg_GetList(Unit_ID);
            // Passes the same id, parent id and name columns that the XML tree builder uses.
            return ITool.ToIndent(dt, "Organization_ID", "POrganization_ID", "OrganizationName");
        }
        public static DataTable NormalOrgChild_GetList(int POrganization_ID, string KeyWord, int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_NormalOrgChildGetList";
            // KeyWord and POrganization_ID go to the procedure as given; no filtering happens
            // here.
            object[] Parms = new object[] { null, POrganization_ID, KeyWord, Unit_ID };
            return Database.Database.ExeProcDataTable(ProcedureName, Parms);
        }
        public static DataTable NormalOrgChildType_GetList(int Organization_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_NormalOrgChildTypeGetList";
            object[] Parms = new object[] { null, Organization_ID };
            return Database.Database.ExeProcDataTable(ProcedureName, Parms);
        }
        public static DataTable TeacherOrg_GetList(string KeyWord, int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_TeacherOrgGetList";
            object[] Parms = new object[] { null, KeyWord, Unit_ID };
            DataTable dt = Database.Database.ExeProcDataTable(ProcedureName, Parms);
            // The column is added to the returned table before the loop, so every row gets a
            // LeaderNames value, empty when no leader is found.
            dt.Columns.Add("LeaderNames", typeof(string));
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // int.Parse runs on the string form of the ID, so an empty or non-numeric value
                // throws.
                int o_ID = int.Parse(dt.Rows[i]["Organization_ID"].ToString());
                string ls = "";
                // Queries OrgLeader_ListGet twice per row, with 62 and then 63, and concatenates
                // their UserName values in that order. This costs two extra calls for every
                // organization row.
                for (int r_ID = 62; r_ID <= 63; r_ID++)
                {
                    DataTable dtLeader = BasePlate.Organization.OrgLeader_ListGet(o_ID, r_ID, true);
                    for (int lj = 0; lj < dtLeader.Rows.Count; lj++) ls += "," + dtLeader.Rows[lj]["UserName"].ToString();
                }
                // Each name was added with a leading comma, so only the first character is cut.
                // For example, leaders A under 62 and B, C under 63 give ",A,B,C", which becomes
                // "A,B,C".
                if (ls.Length > 0) ls = ls.Substring(1);
                dt.Rows[i]["LeaderNames"] = ls;
            }
            return dt;
        }
        public static DataTable TeacherOrg_GetList(int Unit_ID)
        {
            // The empty keyword is passed on unchanged; what it matches is up to the procedure.
            return TeacherOrg_GetList("", Unit_ID);
        }
        public static DataTable TeacherOrgType_GetList()
        {
            string ProcedureName = "p_edu_eduOrganization_TeacherOrgTypeGetList";
            object[] Parms = new object[] { null };
            return Database.Database.ExeProcDataTable(ProcedureName, Parms);
        }
        /// <summary>
        /// Returns an open SqlDataReader, so the caller owns it and must close or dispose it to
        /// release the underlying connection.
        /// </summary>
        public static SqlDataReader TeacherOrgInfo_GetSingle(int Organization_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_TeacherOrgInfoGetSingle";
            object[] Parms = new object[] { null, Organization_ID };
            return Database.Database.ExeProcDataReader(ProcedureName, Parms);
        }
        public static int TeacherOrgPOrg_Get(int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_TeacherOrgPOrgGet";
            // Slot 1 starts as 0 and is read back after the call. The result therefore relies on
            // ExeProcNonQuery writing the procedure's output value into the array; without that, 0
            // is returned.
            object[] Parms = new object[] { null, 0, Unit_ID };
            Database.Database.ExeProcNonQuery(ProcedureName, Parms);
            return (int)Parms[1];
        }
        public static void TeacherOrgPOrg_Set(int POrganization_ID, int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_TeacherOrgPOrgSet";
            object[] Parms = new object[] { null, POrganization_ID, Unit_ID };
            Database.Database.ExeProcNonQuery(ProcedureName, Parms);
        }
        public static void TeacherOrg_Add(int Organization_ID, string OrganizationName, int SGrade_ID, int Subject_ID, string SGradeIDs, string SubjectIDs, int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_TeacherOrgAdd";
            // Add and Save send identical argument lists. The Organization_ID is supplied by the
            // caller even for Add, so the row must already have or be given its ID elsewhere.
            object[] Parms = new object[] { null, Organization_ID, OrganizationName, SGrade_ID, Subject_ID, SGradeIDs, SubjectIDs, Unit_ID };
            Database.Database.ExeProcNonQuery(ProcedureName, Parms);
        }
        public static void TeacherOrg_Save(int Organization_ID, string OrganizationName, int SGrade_ID, int Subject_ID, string SGradeIDs, string SubjectIDs, int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_TeacherOrgSave";
            object[] Parms = new object[] { null, Organization_ID, OrganizationName, SGrade_ID, Subject_ID, SGradeIDs, SubjectIDs, Unit_ID };
            Database.Database.ExeProcNonQuery(ProcedureName, Parms);
        }
        public static DataTable DeptOrg_GetList(int Unit_ID, bool IncludeVir)
        {
            string ProcedureName = "p_edu_eduOrganization_DeptOrgGetList";
            object[] Parms = new object[] { null, Unit_ID, IncludeVir };
            return Database.Database.ExeProcDataTable(ProcedureName, Parms);
        }
        public static DataTable DeptOrg_GetList(int Unit_ID)
        {
            // This overload fixes IncludeVir to false, and DeptOrgTree_Get uses it, so the
            // department tree leaves out whatever the procedure treats as virtual.
            return DeptOrg_GetList(Unit_ID, false);
        }
        public static DataTable DeptOrgIndent_GetList(int Unit_ID, bool IncludeVir)
        {
            DataTable dt = DeptOrg_GetList(Unit_ID, IncludeVir);
            // Same conversion as NormalIndent_GetList, applied to the department rows.
            return ITool.ToIndent(dt, "Organization_ID", "POrganization_ID", "OrganizationName");
        }
        public static DataTable DeptOrgIndent_GetList(int Unit_ID)
        {
            return DeptOrgIndent_GetList(Unit_ID, false);
        }
        /// <summary>
        /// Uses the same one-pass parent lookup as NormalOrgTree_Get, including dropping rows whose
        /// parent is absent. Unlike that method, it adds no virtual-name suffix.
        /// </summary>
        public static XmlDocument DeptOrgTree_Get(int Unit_ID)
        {
            DataTable dt = DeptOrg_GetList(Unit_ID);
            XmlDocument m_xmlDoc = new XmlDocument();
            string unit_Name = BasePlate.Units.UnitName;
            if (unit_Name == null) unit_Name = "组织部门";
            m_xmlDoc.LoadXml("<Goodo><Record ID='0' NAME='" + SecurityElement.Escape(unit_Name) + "'/></Goodo>");
            XmlAttribute attr;
            XmlNode node = m_xmlDoc.SelectSingleNode("/Goodo/Record");		//检索第一个元素父节点
            string lastParentID = "0";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string the_pID = dt.Rows[i]["POrganization_ID"].ToString();
                if (lastParentID != the_pID)
                { node = m_xmlDoc.SelectSingleNode("//Record[@ID='" + the_pID + "']"); lastParentID = the_pID; }
                XmlNode child = m_xmlDoc.CreateNode(XmlNodeType.Element, "Record", ""); //生成节点
                attr = m_xmlDoc.CreateAttribute("ID");
                attr.Value = dt.Rows[i]["Organization_ID"].ToString();
                child.Attributes.Append(attr);
                attr = m_xmlDoc.CreateAttribute("NAME");
                attr.Value = dt.Rows[i]["OrganizationName"].ToString();
                child.Attributes.Append(attr); //在已有节点添加属性
                if (node == null) ;
                else node.AppendChild(child);
            }
            return m_xmlDoc;
        }
        public static DataTable AllDeptOrg_GetList(int Unit_ID, bool IncludeVir)
        {
            string ProcedureName = "p_edu_eduOrganization_AllDeptOrgGetList";
            object[] Parms = new object[] { null, Unit_ID, IncludeVir };
            return Database.Database.ExeProcDataTable(ProcedureName, Parms);
        }
        public static DataTable AllDeptOrg_GetList(int Unit_ID)
        {
            return AllDeptOrg_GetList(Unit_ID, false);
        }
        /// <summary>
        /// Same tree construction as DeptOrgTree_Get, fed by the AllDeptOrg procedure with
        /// IncludeVir false.
        /// </summary>
        public static XmlDocument AllDeptOrgTree_Get(int Unit_ID)
        {
            DataTable dt = AllDeptOrg_GetList(Unit_ID);
            XmlDocument m_xmlDoc = new XmlDocument();
            string unit_Name = BasePlate.Units.UnitName;
            if (unit_Name == null) unit_Name = "组织部门";
            m_xmlDoc.LoadXml("<Goodo ><Record ID='0' NAME='" + SecurityElement.Escape(unit_Name) + "'/></Goodo>");
            XmlAttribute attr;
            XmlNode node = m_xmlDoc.SelectSingleNode("/Goodo/Record");		//检索第一个元素父节点
            string lastParentID = "0";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string the_pID = dt.Rows[i]["POrganization_ID"].ToString();
                if (lastParentID != the_pID)
                { node = m_xmlDoc.SelectSingleNode("//Record[@ID='" + the_pID + "']"); lastParentID = the_pID; }
                XmlNode child = m_xmlDoc.CreateNode(XmlNodeType.Element, "Record", ""); //生成节点
                attr = m_xmlDoc.CreateAttribute("ID");
                attr.Value = dt.Rows[i]["Organization_ID"].ToString();
                child.Attributes.Append(attr);
                attr = m_xmlDoc.CreateAttribute("NAME");
                attr.Value = dt.Rows[i]["OrganizationName"].ToString();
                child.Attributes.Append(attr); //在已有节点添加属性
                if (node == null) ;
                else node.AppendChild(child);
            }
            return m_xmlDoc;
        }
        #region 年级组织部门
        public static DataTable SGrade_GetList(int IsGraduate)
        {
            string ProcedureName = "p_edu_eduOrganization_SGradeGetList";
            // IsGraduate is an int passed through as-is, not a bool.
            object[] Parms = new object[] { null, IsGraduate };
            return Database.Database.ExeProcDataTable(ProcedureName, Parms);
        }
        public static SqlDataReader SGradeInfo_GetSingle(int SGrade_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_SGradeGetSingle";
            object[] Parms = new object[] { null, SGrade_ID };
            // As with the other GetSingle methods, the returned reader stays open until the caller
            // closes it.
            return Database.Database.ExeProcDataReader(ProcedureName, Parms);
        }
        public static DataTable GradeOrg_GetList(string KeyWord, int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_GradeOrgGetList";
            object[] Parms = new object[] { null, KeyWord, Unit_ID };
            return Database.Database.ExeProcDataTable(ProcedureName, Parms);
        }
        public static DataTable GradeOrg_GetList(int Unit_ID)
        {
            return GradeOrg_GetList("", Unit_ID);
        }
        public static int GradeOrgPOrg_Get(int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_GradeOrgPOrgGet";
            // Uses the same output-slot pattern as TeacherOrgPOrg_Get: the returned value is
            // whatever ends up in Parms[1].
            object[] Parms = new object[] { null, 0, Unit_ID };
            Database.Database.ExeProcNonQuery(ProcedureName, Parms);
            return (int)Parms[1];
        }
        public static void GradeOrgPOrg_Set(int POrganization_ID, int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_GradeOrgPOrgSet";
            object[] Parms = new object[] { null, POrganization_ID, Unit_ID };
            Database.Database.ExeProcNonQuery(ProcedureName, Parms);
        }

        public static DataTable GradeOrgType_GetList()
        {
            string ProcedureName = "p_edu_eduOrganization_GradeOrgTypeGetList";
            object[] Parms = new object[] { null };
            return Database.Database.ExeProcDataTable(ProcedureName, Parms);
        }
        public static SqlDataReader GradeOrgInfo_GetSingle(int Organization_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_GradeOrgInfoGetSingle";
            object[] Parms = new object[] { null, Organization_ID };
            return Database.Database.ExeProcDataReader(ProcedureName, Parms);
        }
        public static void GradeOrg_Add(int Organization_ID, string OrganizationName, int STerm_ID, string RXNF, int XZ, int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_GradeOrgAdd";
            object[] Parms = new object[] { null, Organization_ID, OrganizationName, STerm_ID, RXNF, XZ, Unit_ID };
            Database.Database.ExeProcNonQuery(ProcedureName, Parms);
        }
        /// <summary>
        /// 获取V班ID，如果没有，新建
        /// </summary>
        public static int VClassID_Get(int Grade_ID, int Unit_ID)
        {
            // -1 is the sentinel for "not found". A null scalar leaves it in place, and so does
            // any non-positive ID; both lead to the create branch.
            int VClass_ID = -1;
            string ProcedureName = "p_edu_eduOrganization_VClassIDGet";
            object[] Parms = new object[] { null, Grade_ID, Unit_ID };
            object objVClassID = Database.Database.ExeProcScalar(ProcedureName, Parms);
            if (objVClassID != null)
            {
                VClass_ID = (int)objVClassID; //已经存在了
            }
            // Creates the organization record first and uses the ID it returns for the class
            // record. ClassOrg_Add therefore needs a valid VClass_ID from Organization_Add.
            if (VClass_ID <= 0)//不存在，新建
            {
                //班级组织
                VClass_ID = Organization.Organization_Add(Grade_ID, (int)OrganizationTypeEnum.ClassOrg, "V班", Unit_ID, 1);
                // The created class is named "V班" and given the class number "999".
                ClassOrg_Add(VClass_ID, Grade_ID, "V班", "999", Unit_ID);
            }
            return VClass_ID;
        }
        public static void GradeOrg_Save(int Organization_ID, string OrganizationName, int STerm_ID, string RXNF, int XZ, int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_GradeOrgSave";
            object[] Parms = new object[] { null, Organization_ID, OrganizationName, STerm_ID, RXNF, XZ, Unit_ID };
            Database.Database.ExeProcNonQuery(ProcedureName, Parms);
        }
        public static void GradeOrgIsLocked_Change(int Grade_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_GradeOrgIsLockedChange";
            // Only the grade ID is sent; what changes in the lock state is decided entirely by the
            // procedure.
            object[] Parms = new object[] { null, Grade_ID };
            Database.Database.ExeProcNonQuery(ProcedureName, Parms);
        }
        public static bool GradeOrgIsLocked_Get(int Grade_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_GradeOrgIsLocked_Get";
            object[] Parms = new object[] { null, Grade_ID };
            // The scalar is cast straight to bool, so the procedure must return a bit value; an
            // empty result has no default here.
            return (bool)Database.Database.ExeProcScalar(ProcedureName, Parms);
        }
        public static XmlDocument GradeOrgTree_Get(int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_GradeOrgTreeGet";
            object[] Parms = new object[] { null, Unit_ID };
            // Unlike the department and class trees, this XML comes ready-made from the procedure.
            // It is assumed to have a Goodo root, because otherwise SelectSingleNode returns null
            // and the attribute append throws.
            XmlDocument m_xmlDoc = Database.Database.ExeProcXmlDocument(ProcedureName, Parms);
            XmlNode mykeyNode;
            XmlAttribute myattr;
            mykeyNode = m_xmlDoc.SelectSingleNode("/Goodo");
            myattr = m_xmlDoc.CreateAttribute("ID");
            // The root's ID and NAME attributes hold the strings "Organization_ID" and
            // "OrganizationName" rather than data values. This parallels the ID='ID' NAME='NAME'
            // root written by ClassOrgTree_Get.
            myattr.Value = "Organization_ID";
            mykeyNode.Attributes.Append(myattr);
            myattr = m_xmlDoc.CreateAttribute("NAME");
            myattr.Value = "OrganizationName";
            mykeyNode.Attributes.Append(myattr);
            return m_xmlDoc;
        }
        public static XmlDocument AllGradeOrgTree_Get(int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_AllGradeOrgTreeGet";
            object[] Parms = new object[] { null, Unit_ID };
            // Same decoration of the Goodo root as GradeOrgTree_Get, applied to the
            // AllGradeOrgTree procedure's output.
            XmlDocument m_xmlDoc = Database.Database.ExeProcXmlDocument(ProcedureName, Parms);
            XmlNode mykeyNode;
            XmlAttribute myattr;
            mykeyNode = m_xmlDoc.SelectSingleNode("/Goodo");
            myattr = m_xmlDoc.CreateAttribute("ID");
            myattr.Value = "Organization_ID";
            mykeyNode.Attributes.Append(myattr);
            myattr = m_xmlDoc.CreateAttribute("NAME");
            myattr.Value = "OrganizationName";
            mykeyNode.Attributes.Append(myattr);
            return m_xmlDoc;
        }
        public static DataTable AllGradeOrg_GetList(int Unit_ID)
        {
            // Calls the same procedure as AllGradeOrgTree_Get, but reads the result as a table.
            // HistoryGrade_GetList relies on that table having Organization_ID, GradeName and
            // OrganizationName columns.
            string ProcedureName = "p_edu_eduOrganization_AllGradeOrgTreeGet";
            object[] Parms = new object[] { null, Unit_ID };
            return Database.Database.ExeProcDataTable(ProcedureName, Parms);
        }
        #endregion

        #region 班级组织管理
        public static string FullClassName_Get(int Class_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_FullClassNameGet";
            object[] Parms = new object[] { null, Class_ID };
            // ToString is called on the scalar directly, so a null result throws instead of
            // returning an empty name.
            return Database.Database.ExeProcScalar(ProcedureName, Parms).ToString();
        }
        public static DataTable ClassOrg_GetList(int Grade_ID, string KeyWord, int Unit_ID)
        {
            DataTable dt = AllClassOrg_GetList(Grade_ID, KeyWord, Unit_ID);
            // The virtual rows are collected into an array before any removal. This keeps the Rows
            // collection from changing while it is being scanned, and the filter assumes IsVirtual
            // compares as 1.
            DataRow[] drArr = dt.Select("IsVirtual=1");
            for (int i = 0; i < drArr.Length; i++)
            {
                dt.Rows.Remove(drArr[i]);
            }
            return dt;
        }
        public static DataTable AllClassOrg_GetList(int Grade_ID, string KeyWord, int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_ClassOrgGetList";
            object[] Parms = new object[] { null, Grade_ID, KeyWord, Unit_ID };
            return Database.Database.ExeProcDataTable(ProcedureName, Parms);
        }
        public static DataTable AllClassOrg_GetList(int Grade_ID, int Unit_ID)
        {
            return AllClassOrg_GetList(Grade_ID, "", Unit_ID);
        }
        public static DataTable ClassOrg_GetList(int Grade_ID, int Unit_ID)
        {
            // Goes through ClassOrg_GetList, so virtual classes are excluded; the AllClassOrg
            // overloads keep them.
            return ClassOrg_GetList(Grade_ID, "", Unit_ID);
        }
        public static SqlDataReader ClassOrgInfo_GetSingle(int Class_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_ClassOrgInfoGetSingle";
            object[] Parms = new object[] { null, Class_ID };
            return Database.Database.ExeProcDataReader(ProcedureName, Parms);
        }

        public static DataTable ClassNo_GetList(int Grade_ID, int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_ClassNoGetList";
            object[] Parms = new object[] { null, Grade_ID, Unit_ID };
            return Database.Database.ExeProcDataTable(ProcedureName, Parms);
        }
        public static DataTable ClassNo_GetList(int Grade_ID)
        {
            // Takes the unit from BasePlate.ICurrent.Unit_ID instead of a parameter.
            return ClassNo_GetList(Grade_ID, BasePlate.ICurrent.Unit_ID);
        }
        public static void ClassOrg_Add(int Class_ID, int Grade_ID, string ClassName, string ClassNo, int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_ClassOrgAdd";
            object[] Parms = new object[] { null, Class_ID, Grade_ID, ClassName, ClassNo, Unit_ID };
            Database.Database.ExeProcNonQuery(ProcedureName, Parms);
        }
        public static void ClassOrg_Save(int Class_ID, string ClassName, string ClassNo, int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_ClassOrgSave";
            object[] Parms = new object[] { null, Class_ID, ClassName, ClassNo, Unit_ID };
            Database.Database.ExeProcNonQuery(ProcedureName, Parms);
        }
        //班级Xml树
        public static XmlDocument ClassOrgTree_Get(int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_ClassOrgTreeGet";
            object[] Parms = new object[] { null, Unit_ID };
            DataTable dt = Database.Database.ExeProcDataTable(ProcedureName, Parms);
            XmlDocument m_xmlDoc = new XmlDocument();
            // Unlike the department trees, the root has no Record child. Top-level classes attach
            // directly to the Goodo element, whose ID and NAME attributes hold the literal strings
            // "ID" and "NAME".
            m_xmlDoc.LoadXml("<Goodo ID='ID' NAME='NAME'/>");
            XmlAttribute attr;
            // Seeds the cached parent ID with the grade organizations' parent, read by a separate
            // database call. Rows whose parent is that ID attach to the Goodo root, and every
            // other row must find its parent among Records added earlier.
            string lastParentID = GradeOrgPOrg_Get(Unit_ID).ToString();
            XmlNode node = m_xmlDoc.SelectSingleNode("/Goodo");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string the_pID = dt.Rows[i]["POrganization_ID"].ToString();
                if (lastParentID != the_pID)
                { node = m_xmlDoc.SelectSingleNode("//Record[@ID='" + the_pID + "']"); lastParentID = the_pID; }
                XmlNode child = m_xmlDoc.CreateNode(XmlNodeType.Element, "Record", ""); //生成节点
                attr = m_xmlDoc.CreateAttribute("ID");
                attr.Value = dt.Rows[i]["Organization_ID"].ToString();
                child.Attributes.Append(attr);
                attr = m_xmlDoc.CreateAttribute("NAME");
                attr.Value = dt.Rows[i]["OrganizationName"].ToString();
                child.Attributes.Append(attr); //在已有节点添加属性
                // Rows whose parent was not found are dropped silently, as in the other tree
                // builders.
                if (node == null) ;
                else node.AppendChild(child);
            }
            return m_xmlDoc;
        }
        public static DataTable ClassIndent_GetList(int Unit_ID)
        {
            // Reuses the ClassOrgTree procedure, so the indented list and the XML tree come from
            // the same rows.
            string ProcedureName = "p_edu_eduOrganization_ClassOrgTreeGet";
            object[] Parms = new object[] { null, Unit_ID };
            DataTable dt = Database.Database.ExeProcDataTable(ProcedureName, Parms);
            return ITool.ToIndent(dt, "Organization_ID", "POrganization_ID", "OrganizationName");
        }
        //班级Xml树
        public static XmlDocument AllClassOrgTree_Get(int Unit_ID)
        {
            string ProcedureName = "p_edu_eduOrganization_AllClassOrgTreeGet";
            object[] Parms = new object[] { null, Unit_ID };
            DataTable dt = Database.Database.ExeProcDataTable(ProcedureName, Parms);
            XmlDocument m_xmlDoc = new XmlDocument();
            m_xmlDoc.LoadXml("<Goodo ID='ID' NAME='NAME'/>");
            XmlAttribute attr;
            // Same seeding as ClassOrgTree_Get, applied to the AllClassOrgTree procedure's rows.
            string lastParentID = GradeOrgPOrg_Get(Unit_ID).ToString();
            XmlNode node = m_xmlDoc.SelectSingleNode("/Goodo");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string the_pID = dt.Rows[i]["POrganization_ID"].ToString();
                if (lastParentID != the_pID)
                { node = m_xmlDoc.SelectSingleNode("//Record[@ID='" + the_pID + "']"); lastParentID = the_pID; }
                XmlNode child = m_xmlDoc.CreateNode(XmlNodeType.Element, "Record", ""); //生成节点
                attr = m_xmlDoc.CreateAttribute("ID");
                attr.Value = dt.Rows[i]["Organization_ID"].ToString();
                child.Attributes.Append(attr);
                attr = m_xmlDoc.CreateAttribute("NAME");
                attr.Value = dt.Rows[i]["OrganizationName"].ToString();
                child.Attributes.Append(attr); //在已有节点添加属性
                if (node == null) ;
                else node.AppendChild(child);
            }
            return m_xmlDoc;
        }
        #endregion

        #region 历史学年班级
        public static DataTable HistoryGrade_GetList(int Term_ID, int Unit_ID)
        {
            // The term table is loaded once and then searched per row in memory, instead of
            // querying once per grade.
            DataTable dtST = eduTerm.STerm_GetList(0);
            DataTable dt = eduOrganization.AllGradeOrg_GetList(Unit_ID);
            // The new int column receives the resolved term ID for each grade that is kept.
            dt.Columns.Add("STerm_ID", typeof(int));
            // Walks backwards so that RemoveAt(i) only shifts rows that have already been visited.
            for (int i = dt.Rows.Count - 1; i >= 0; i--)
            {
                // Resolves, for each grade ID and the requested Term_ID, a term ID; a non-positive
                // result means the grade has no match for that term.
                int STerm_ID = eduTerm.STermID_GetByTermID(int.Parse(dt.Rows[i]["Organization_ID"].ToString()), Term_ID);
                if (STerm_ID <= 0)
                {
                    dt.Rows.RemoveAt(i);
                    // AcceptChanges after each removal also commits the earlier name edits, so the
                    // returned rows report an Unchanged row state.
                    dt.AcceptChanges();
                    continue;
                }
                else
                {
                    string minName = "";
                    DataRow[] dr = dtST.Select("STerm_ID=" + STerm_ID);
                    // If the term ID is not in the term table, the suffix stays empty and the name
                    // ends in "（）".
                    if (dr.Length > 0) minName = dr[0]["MinGradeName"].ToString();
                    // Rewrites the display name. For example, GradeName "Grade A" and MinGradeName
                    // "X" give "Grade A（X）" in OrganizationName.
                    dt.Rows[i]["OrganizationName"] = dt.Rows[i]["GradeName"].ToString() + "（" + minName + "）";
                    // The string form is written into the int column and converted by the
                    // DataTable on assignment.
                    dt.Rows[i]["STerm_ID"] = STerm_ID.ToString();
                }

            }
            return dt;
        }
        #endregion
    }
}
