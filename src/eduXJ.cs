/*
 * Wraps stored-procedure calls for student records, family members, RP logs, edit logs and unit
 * statistics, and reshapes several results into XmlDocument reports. Most methods put one @-name
 * and then bare values into an object array, pass it to the Database helper, and return its table,
 * reader or scalar as is. The add, save and delete methods instead return slot 1 of that array
 * after the call. The report builders first load grade or school-type lists and then pivot counts
 * from other tables into Record elements, with per-grade attributes keyed by grade ID and a Total
 * placed right after Text. The class holds no fields, so calls share no state of their own.
 */
using System;
using System.Data;
using System.Xml;
using System.Data.SqlClient;
using System.Database;

using BasePlate;

namespace EduPlate
{
    /// <summary>
    /// Every member is static and the class declares no fields, so nothing set up by the empty
    /// constructor below is used by any method.
    /// </summary>
    public class eduXJ
    {
        public eduXJ()
        {
        }

        public static DataTable ZJStudent_GetList(int Class_ID)
        {
            // Only the first entry carries an @-name; any later entries in the arrays throughout
            // this class are bare values, so their position in the array is all that lines each
            // one up with the procedure.
            object[] Params={
				             "@Class_ID",Class_ID
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_ZJStudentGetList", Params);
        }

        /// <summary>
        /// The reader is returned open and is not closed here, so the caller must close it. The
        /// methods below that open readers themselves close them after one Read.
        /// </summary>
        public static SqlDataReader XJStudent_GetSingle(int Student_ID)
        {
            object[] Params={
                   "@Student_ID",Student_ID
                         };
            return Database.ExeProcDataReader("p_edu_eduXJ_XJStudentGetSingle",Params);
        }

        /// <summary>
        /// Builds an XML view of one student's rows and adds one InMarks child per subject of the
        /// student's grade. Each child holds the subject name and the mark copied from an attribute
        /// of the first student row.
        /// </summary>
        public static XmlDocument SingleStudent_InInfoGet(int Student_ID)
        {
            object[] Params={
                   "@Student_ID",Student_ID
                         };
            DataTable oTable=Database.ExeProcDataTable("p_edu_eduXJ_XJSingleStudentInInfoGet",Params);
            // The code below expects the first child of the converted document's root to carry an
            // InMark<n> attribute for every subject column the grade defines.
            XmlDocument oXD=ITool.DtToXml(oTable);
            XmlElement oElem;
            // Grade_ID stays 0 when the student lookup returns no row, so the subject list is then
            // fetched for grade 0.
            int iGrade_ID=0;
            SqlDataReader oData=IEdu.StudentInfo_Get(Student_ID);
            if(oData.Read())
            {
                iGrade_ID=int.Parse(oData["Grade_ID"].ToString());
            }
            // The info reader is closed before the subject query runs, and it is closed whether or
            // not a row was read.
            oData.Close();
            DataTable oTable2=XJInSubject_GetList(iGrade_ID);
            // Marks are added only when the grade has subjects and the document has at least one
            // row node. Only the first row node is extended, so with several rows the later ones
            // get no InMarks children.
            if(oTable2.Rows.Count>0 && oXD.DocumentElement.ChildNodes.Count>0)
            {
                for(int i=0;i<oTable2.Rows.Count;i++)
                {
                    oElem=oXD.CreateElement("InMarks");
                    oElem.SetAttribute("SubjectName",oTable2.Rows[i]["ColName"].ToString());
                    // The attribute name comes from the subject's Col_ID. A subject row with
                    // Col_ID 3 copies the value of InMark3. Its Value is read directly, so that
                    // attribute must exist on the first child.
                    oElem.SetAttribute("InMark",oXD.DocumentElement.FirstChild.Attributes["InMark"+oTable2.Rows[i]["Col_ID"].ToString()].Value);
                    oXD.DocumentElement.FirstChild.AppendChild(oElem);
                }
            }
            return oXD;
        }

        public static DataTable XJInSubject_GetList(int Grade_ID)
        {
            object[] Params={
                   "@Grade_ID",Grade_ID
                         };
            return Database.ExeProcDataTable("p_edu_eduXJ_XJInSubjectGet", Params);
        }

        public static DataTable XJOutSubject_GetList(int Grade_ID)
        {
            object[] Params={
                   "@Grade_ID",Grade_ID
                         };
            return Database.ExeProcDataTable("p_edu_eduXJ_XJOutSubjectGet", Params);
        }

        /// <summary>
        /// Mirrors SingleStudent_InInfoGet, but uses the out-info procedure and the out-subject
        /// list, and builds OutMarks children.
        /// </summary>
        public static XmlDocument SingleStudent_OutInfoGet(int Student_ID)
        {
            object[] Params={
                   "@Student_ID",Student_ID
                         };
            DataTable oTable=Database.ExeProcDataTable("p_edu_eduXJ_XJSingleStudentOutInfoGet",Params);
            XmlDocument oXD=ITool.DtToXml(oTable);
            XmlElement oElem;
            int iGrade_ID=0;
            SqlDataReader oData=IEdu.StudentInfo_Get(Student_ID);
            if(oData.Read())
            {
                iGrade_ID=int.Parse(oData["Grade_ID"].ToString());
            }
            oData.Close();
            // The grade again falls back to 0 when the student lookup has no row.
            DataTable oTable2=XJOutSubject_GetList(iGrade_ID);
            if(oTable2.Rows.Count>0 && oXD.DocumentElement.ChildNodes.Count>0)
            {
                for(int i=0;i<oTable2.Rows.Count;i++)
                {
                    oElem=oXD.CreateElement("OutMarks");
                    oElem.SetAttribute("SubjectName",oTable2.Rows[i]["ColName"].ToString());
                    // Here the attribute is picked by the subject row's position, not by Col_ID.
                    // The first subject row reads OutMark0, the second OutMark1, and so on. The
                    // order of the subject list must therefore line up with the attribute
                    // numbering.
                    oElem.SetAttribute("OutMark",oXD.DocumentElement.FirstChild.Attributes["OutMark"+i.ToString()].Value);
                    oXD.DocumentElement.FirstChild.AppendChild(oElem);
                }
            }
            return oXD;
        }

        public static DataTable Nation_GetList()
        {
            object[] Params={
                             ""
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_NationGetList", Params);
        }

        public static DataTable HKType_GetList()
        {
            object[] Params={
                             ""
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_HKTypeGetList", Params);
        }

        public static DataTable ZZMM_GetList()
        {
            object[] Params={
                             ""
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_ZZMMGetList", Params);
        }

        public static DataTable ToSchoolType_GetList(int SGrade_ID)
        {
            object[] Params={
                    "@SGrade_ID",SGrade_ID
                      };
            return Database.ExeProcDataTable("p_edu_eduXJ_ToSchoolTypeGetList", Params);
        }

        /// <summary>
        /// Sets FMNum on the root to the number of its child nodes. The count covers every child
        /// the procedure's XML places there, not only member records.
        /// </summary>
        public static XmlDocument FamilyMember_GetListXD(int Student_ID)
        {
            object[] Params={
				             "@Student_ID",Student_ID
				      };
            XmlDocument oRetXD=Database.ExeProcXmlDocument("p_edu_eduXJ_FamilyMemberGetList", Params);
            oRetXD.DocumentElement.SetAttribute("FMNum",oRetXD.DocumentElement.ChildNodes.Count.ToString());
            return oRetXD;
        }

        /// <summary>
        /// Runs the same procedure as FamilyMember_GetListXD but returns the plain table without
        /// the FMNum count.
        /// </summary>
        public static DataTable FamilyMember_GetList(int Student_ID)
        {
            object[] Params={
				             "@Student_ID",Student_ID
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_FamilyMemberGetList", Params);
        }

        /// <summary>
        /// Both counts use a //Record XPath, which searches the whole document. RNum counts records
        /// with RPType 0 and PNum counts those with 1, so a record with any other RPType appears in
        /// neither.
        /// </summary>
        public static XmlDocument RPInfo_GetList(int Student_ID)
        {
            object[] Params={
				                   "@Student_ID",Student_ID
				      };
            XmlDocument oRetXD=Database.ExeProcXmlDocument("p_edu_eduXJ_RPInfoGetList", Params);
            oRetXD.DocumentElement.SetAttribute("RNum",oRetXD.DocumentElement.SelectNodes("//Record[@RPType=0]").Count.ToString());
            oRetXD.DocumentElement.SetAttribute("PNum",oRetXD.DocumentElement.SelectNodes("//Record[@RPType=1]").Count.ToString());
            return oRetXD;
        }

        /// <summary>
        /// For one student, lists the earlier terms of the student's current class. It tags each
        /// term with the class the student belonged to then, and hangs that class's head teacher
        /// and subject teachers for the term under its node.
        /// </summary>
        public static XmlDocument JSInfo_GetList(int Student_ID)
        {
            int iClass_ID=0;
            int iGrade_ID=0;
            int iSTermID_Max=0;
            // Class and grade come from the student's info reader. With no row both stay 0, and
            // the term lookups below then run for class 0 and grade 0.
            SqlDataReader oData=IEdu.StudentInfo_Get(Student_ID);
            if(oData.Read())
            {
                iClass_ID=int.Parse(oData["Class_ID"].ToString());
                iGrade_ID=int.Parse(oData["Grade_ID"].ToString());
            }
            oData.Close();
            // The grade's current term serves as the upper bound for any class membership that has
            // no end term.
            iSTermID_Max=eduTerm.CurSTermID_Get(iGrade_ID);
            XmlDocument oRetXD=new XmlDocument();
            oRetXD.LoadXml("<Welsara/>");
            XmlElement oElem;
            DataTable oTable=eduTerm.PreSTerm_GetList(iClass_ID);
            // With no earlier terms for the class, the caller gets an empty <Welsara/> rather than
            // the table XML.
            if(oTable.Rows.Count<=0)return oRetXD;
            // The added Class_ID column starts empty on every term row. It is filled only for
            // terms that fall inside one of the membership ranges below.
            oTable.Columns.Add("Class_ID",typeof(int));
            DataTable oTable2=eduUsers.StudentClass_GetList(Student_ID);//查询该学生一共在几个班,并根据时间来计算他在初始学期ID到结束学期结束的时间
            if(oTable2.Rows.Count>0)
            {
                int iSTermID=0;
                int iSTermID_End=0;
                int iClassID=0;
                for(int i=0;i<oTable2.Rows.Count;i++)
                {
                    iSTermID=int.Parse(oTable2.Rows[i]["BeginSTerm_ID"].ToString());
                    // The range filter is exclusive at the bottom, so only the first membership
                    // steps its begin term back by one to include it. Example: a first row from
                    // term 5 to 8 gives STerm_ID>4 and <=8, covering terms 5 to 8. A second row
                    // beginning at 8, with no end and a current term of 10, gives >8 and <=10,
                    // covering terms 9 and 10.
                    if(i==0)iSTermID--;
                    iSTermID_End=0;
                    iClassID=int.Parse(oTable2.Rows[i]["Class_ID"].ToString());
                    // An empty EndSTerm_ID marks an open membership, which then runs up to the
                    // current term.
                    if(oTable2.Rows[i]["EndSTerm_ID"].ToString().Length>0)
                    {
                        iSTermID_End=int.Parse(oTable2.Rows[i]["EndSTerm_ID"].ToString());
                    }
                    else
                    {
                        iSTermID_End=iSTermID_Max;
                    }
                    // Rows are processed in order, so where two ranges overlap the later
                    // membership overwrites the Class_ID set by the earlier one.
                    DataRow[] oRows=oTable.Select("STerm_ID>"+iSTermID.ToString()+" and STerm_ID<="+iSTermID_End.ToString());
                    if(oRows.Length>0)
                    {
                        for(int j=0;j<oRows.Length;j++)
                        {
                            oRows[j]["Class_ID"]=iClassID.ToString();
                        }
                    }
                }
            }
            // The table, with Class_ID included, is converted to XML. This replaces the bare
            // <Welsara/> document built above.
            oRetXD=ITool.DtToXml(oTable);
            for(int i=0;i<oRetXD.DocumentElement.ChildNodes.Count;i++)
            {
                XmlNode oNode=oRetXD.DocumentElement.ChildNodes[i];
                // Only term nodes whose Class_ID attribute is non-empty get teacher children; the
                // rest stay bare. Both Class_ID and STerm_ID are read as attributes, so each node
                // must carry them.
                if(oNode.Attributes["Class_ID"].Value.Length>0)
                {
                    iClass_ID=int.Parse(oNode.Attributes["Class_ID"].Value);
                    int iSTermID=int.Parse(oNode.Attributes["STerm_ID"].Value);
                    string strUserName="";
                    // The oData variable is reused for the head-teacher reader, and it is closed
                    // before the subject-teacher query runs.
                    oData=eduRenke.BanZhuRen_GetSingle(iClass_ID,iSTermID);
                    if(oData.Read())
                    {
                        strUserName=oData["UserName"].ToString();
                    }
                    oData.Close();
                    // The head teacher is appended as a Subject with a fixed label before the
                    // subject teachers, and only when a user name came back.
                    if(strUserName.Length>0)
                    {
                        oElem=oRetXD.CreateElement("Subject");
                        oElem.SetAttribute("SubjectName","班主任");
                        oElem.SetAttribute("UserName",strUserName);
                        oNode.AppendChild(oElem);
                    }
                    DataTable ooTable=eduRenke.ClassRenke_GetList(iClass_ID,iSTermID);
                    if(ooTable.Rows.Count>0)
                    {
                        for(int j=0;j<ooTable.Rows.Count;j++)
                        {
                            // Subject rows with an empty UserName are skipped, so each term node
                            // lists only subjects that have a teacher.
                            if(ooTable.Rows[j]["UserName"].ToString().Length>0)
                            {
                                oElem=oRetXD.CreateElement("Subject");
                                oElem.SetAttribute("SubjectName",ooTable.Rows[j]["SubjectName"].ToString());
                                oElem.SetAttribute("UserName",ooTable.Rows[j]["UserName"].ToString());
                                oNode.AppendChild(oElem);
                            }
                        }
                    }
                }
            }
            return oRetXD;
        }

        public static DataTable RemarkCols_GetList(int SGrade_ID)
        {
            object[] Params={
                             "@SGrade_ID",SGrade_ID
                      };
            return Database.ExeProcDataTable("p_edu_eduXJ_RemarkColsGetList", Params);
        }

        public static SqlDataReader FamilyMember_GetSingle(int FM_ID)
        {
            object[] Params={
                   "@FM_ID",FM_ID
                         };
            return Database.ExeProcDataReader("p_edu_eduXJ_FamilyMemberGetSingle",Params);
        }

        /// <summary>
        /// Passes every family-member field, with OldFM_ID last, to the save procedure. Slot 1 of
        /// the array starts as 0 and is what gets returned, so the caller sees a new ID only if the
        /// helper writes one back there.
        /// </summary>
        public static int FamilyMemberInfo_Save(int Student_ID,
                                                string Relation,
                                                string FMName,
                                                int CSNF,
                                                int ZZMM_ID,
                                                string UnitName,
                                                string Post,
                                                string UnitAddress,
                                                string UnitPostCode,
                                                string RestDay,
                                                string FMTel1,
                                                string FMTel2,
                                                string FMTel3,
                                                int Audit,
                                                int User_ID,
                                                string UserName,
                                                int OldFM_ID)
        {
            // Adding or reordering a field here must follow the procedure's own parameter order,
            // because these bare values are matched by position alone.
            object[] Params={
				             "@FM_ID",0,
                             Student_ID,
                             Relation,
                             FMName,
                             CSNF,
                             ZZMM_ID,
                             UnitName,
                             Post,
                             UnitAddress,
                             UnitPostCode,
                             RestDay,
                             FMTel1,
                             FMTel2,
                             FMTel3,
                             Audit,
                             User_ID,
                             UserName,
                             OldFM_ID

				      };
            Database.ExeProcNonQuery("p_edu_eduXJ_FamilyMemberInfoSave", Params);
            return (int)Params[1];
        }

        /// <summary>
        /// Saves a student's base record. The only value computed here is a birthday cut from
        /// IDNum, which is appended after all the caller's fields.
        /// </summary>
        public static int StudentBaseInfo_Save(int Student_ID,
                                               string StudentNo,
                                               string XJNo,
                                               string JG,
                                               string IDNum,
                                               string Address,
                                               string PostCode,
                                               string JD,
                                               string HJAddress,
                                               string HJPostCode,
                                               string HJJD,
                                               string Tel,
                                               string Tel2,
                                               string Tel3,
                                               string RTDate,
                                               string RTPlace,
                                               string TYNo,
                                               string MilitoryNo,
                                               string Hobby,
                                               string ZW,
                                               string Remark1,
                                               string Remark2,
                                               string Remark3,
                                               string Remark4,
                                               string Remark5,
                                               string Remark,
                                               int IsCJ,
                                               int IsJieDu,
                                               int IsJS,
                                               int Sex,
                                               int IsNY,
                                               int IsJW,
                                               int Nation_ID,
                                               int ZZMM_ID,
                                               int HKType_ID,
                                               string PhotoFileName,
                                               int Audit,
                                               int User_ID,
                                               string UserName)
        {
            string strBirthday="";
            // The birthday is cut from zero-based positions of IDNum, chosen by length. A
            // 15-character number gives "19" plus characters 6–7, 8–9 and 10–11, so "850712" there
            // becomes 1985-07-12. An 18-character number gives characters 6–9, 10–11 and 12–13, so
            // "20010305" becomes 2001-03-05. Any other length leaves strBirthday as it was
            // initialized.
            if(IDNum.Length==15)
            {
                strBirthday="19"+IDNum.Substring(6,2)+"-"+IDNum.Substring(8,2)+"-"+IDNum.Substring(10,2);
            }
            else if(IDNum.Length==18)
            {
                strBirthday=IDNum.Substring(6,4)+"-"+IDNum.Substring(10,2)+"-"+IDNum.Substring(12,2);
            }
            // IsCJ and IsJS are sent as booleans that are true only when the argument is exactly
            // 1. IsJieDu, IsNY, IsJW and Sex stay ints.
            object[] Params={
				             "@Student_ID",0,
                             Student_ID,
                             StudentNo,
                             XJNo,
                             JG,
                             IDNum,
                             Address,
                             PostCode,
                             JD,
                             HJAddress,
                             HJPostCode,
                             HJJD,
                             Tel,
                             Tel2,
                             Tel3,
                             RTDate,
                             RTPlace,
                             TYNo,
                             MilitoryNo,
                             Hobby,
                             ZW,
                             Remark1,
                             Remark2,
                             Remark3,
                             Remark4,
                             Remark5,
                             Remark,
                             (IsCJ==1?true:false),
                             IsJieDu,
                             (IsJS==1?true:false),
                             Sex,
                             IsNY,
                             IsJW,
                             Nation_ID,
                             ZZMM_ID,
                             HKType_ID,
                             PhotoFileName,
                             Audit,
                             User_ID,
                             UserName,
                             strBirthday

				      };
            Database.ExeProcNonQuery("p_edu_eduXJ_StudentBaseInfoSave", Params);
            // Slot 1 started as 0, so a caller gets a nonzero ID only when the helper has written
            // one back into it.
            return (int)Params[1];
        }

        /// <summary>
        /// Returns the scalar as text. The ID lookups below convert theirs with Convert.ToInt32,
        /// which turns a null object into 0.
        /// </summary>
        public static string ZZMMName_Get(int ZZMM_ID)
        {
            object[] Params={
                            "@ZZMM_ID",ZZMM_ID
                         };
            object oTemp=Database.ExeProcScalar("p_edu_eduXJ_ZZMMNameGet",Params);
            return oTemp.ToString();
        }

        /// <summary>
        /// The name is the only input, so two records sharing a name cannot be told apart here; the
        /// procedure's single scalar decides the ID returned.
        /// </summary>
        public static int ZZMMID_Get(string ZZMMName)
        {
            object[] Params={
                            "@ZZMMName",ZZMMName
                         };
            object oTemp=Database.ExeProcScalar("p_edu_eduXJ_ZZMMIDGet",Params);
            return Convert.ToInt32(oTemp);
        }

        public static string NationName_Get(int Nation_ID)
        {
            object[] Params={
                            "@Nation_ID",Nation_ID
                         };
            object oTemp=Database.ExeProcScalar("p_edu_eduXJ_NationNameGet",Params);
            return oTemp.ToString();
        }

        public static int NationID_Get(string NationName)
        {
            object[] Params={
                            "@NationName",NationName
                         };
            object oTemp=Database.ExeProcScalar("p_edu_eduXJ_NationIDGet",Params);
            return Convert.ToInt32(oTemp);
        }

        public static string HKTypeName_Get(int HKType_ID)
        {
            object[] Params={
                            "@HKType_ID",HKType_ID
                         };
            object oTemp=Database.ExeProcScalar("p_edu_eduXJ_HKTypeNameGet",Params);
            return oTemp.ToString();
        }

        public static int HKTypeID_Get(string HKTypeName)
        {
            object[] Params={
                            "@HKTypeName",HKTypeName
                         };
            object oTemp=Database.ExeProcScalar("p_edu_eduXJ_HKTypeIDGet",Params);
            return Convert.ToInt32(oTemp);
        }

        /// <summary>
        /// Sends the same fields as FamilyMemberInfo_Save, without OldFM_ID, to the add procedure,
        /// and returns slot 1 the same way.
        /// </summary>
        public static int FamilyMember_Add(int Student_ID,
                                           string Relation,
                                           string FMName,
                                           int CSNF,
                                           int ZZMM_ID,
                                           string UnitName,
                                           string Post,
                                           string UnitAddress,
                                           string UnitPostCode,
                                           string RestDay,
                                           string FMTel1,
                                           string FMTel2,
                                           string FMTel3,
                                           int Audit,
                                           int User_ID,
                                           string UserName)
        {
            object[] Params={
				             "@FM_ID",0,
                             Student_ID,
                             Relation,
                             FMName,
                             CSNF,
                             ZZMM_ID,
                             UnitName,
                             Post,
                             UnitAddress,
                             UnitPostCode,
                             RestDay,
                             FMTel1,
                             FMTel2,
                             FMTel3,
                             Audit,
                             User_ID,
                             UserName

				      };
            Database.ExeProcNonQuery("p_edu_eduXJ_FamilyMemberAdd", Params);
            return (int)Params[1];
        }

        /// <summary>
        /// InMark goes in as a decimal, followed by InMC and AddMark. InMark1 to InMark10 follow as
        /// strings in numeric order, and the audit fields come last.
        /// </summary>
        public static int StuInInfo_Add(int Student_ID,string EnrolNo,string FromSchool,decimal InMark,int InMC,string AddMark,
            string InMark1,
            string InMark2,
            string InMark3,
            string InMark4,
            string InMark5,
            string InMark6,
            string InMark7,
            string InMark8,
            string InMark9,
            string InMark10,
                                           int Audit,
                                           int User_ID,
                                           string UserName)
        {
            object[] Params={
				             "@StuInInfo_ID",0,
                             Student_ID,
                             EnrolNo,
                             FromSchool,
                             InMark,
                             InMC,
                             AddMark,
                             InMark1,
                             InMark2,
                             InMark3,
                             InMark4,
                             InMark5,
                             InMark6,
                             InMark7,
                             InMark8,
                             InMark9,
                             InMark10,
                             Audit,
                             User_ID,
                             UserName

				      };
            Database.ExeProcNonQuery("p_edu_eduXJ_StuInInfoAdd", Params);
            return (int)Params[1];
        }

        public static SqlDataReader RPInfo_GetSingle(int RP_ID)
        {
            object[] Params={
                   "@RP_ID",RP_ID
                         };
            return Database.ExeProcDataReader("p_edu_eduXJ_RPInfoGetSingle",Params);
        }

        /// <summary>
        /// Registers a mark column for a grade and type. Like the other adds, it returns whatever
        /// slot 1 holds after the call.
        /// </summary>
        public static int MarkCol_Add(int Grade_ID,int MarkType,int Col_ID,string ColName)
        {
            object[] Params={
				             "@MarkCol_ID",0,
                             Grade_ID,
                             MarkType,
                             Col_ID,
                             ColName
				      };
            Database.ExeProcNonQuery("p_edu_eduXJ_MarkColAdd", Params);
            return (int)Params[1];
        }

        public static int RPLog_Add(int Student_ID,
                                           string RPDate,
                                           string RPPlace,
                                           string Descript,
                                           int RPType,
                                           int Audit,
                                           int User_ID,
                                           string UserName)
        {
            object[] Params={
				             "@RP_ID",0,
                             Student_ID,
                             RPDate,
                             RPPlace,
                             Descript,
                             RPType,
                             Audit,
                             User_ID,
                             UserName

				      };
            Database.ExeProcNonQuery("p_edu_eduXJ_RPLogAdd", Params);
            return (int)Params[1];
        }

        /// <summary>
        /// Matches RPLog_Add, with OldRPLog_ID appended as the last value for the save procedure.
        /// </summary>
        public static int RPLog_Save(int Student_ID,
                                           string RPDate,
                                           string RPPlace,
                                           string Descript,
                                           int RPType,
                                           int Audit,
                                           int User_ID,
                                           string UserName,
                                           int OldRPLog_ID)
        {
            object[] Params={
				             "@RP_ID",0,
                             Student_ID,
                             RPDate,
                             RPPlace,
                             Descript,
                             RPType,
                             Audit,
                             User_ID,
                             UserName,
                             OldRPLog_ID

				      };
            Database.ExeProcNonQuery("p_edu_eduXJ_RPLogSave", Params);
            return (int)Params[1];
        }

        /// <summary>
        /// Shares one procedure with PunishmentLog_GetList. The two differ only in the second
        /// value: 1 here and 0 there.
        /// </summary>
        public static DataTable RewardLog_GetList(int Student_ID)
        {
            object[] Params={
				             "@Student_ID",Student_ID,
                             1
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_SingleRPTypeLogGetList",Params);
        }

        public static DataTable PunishmentLog_GetList(int Student_ID)
        {
            object[] Params={
				             "@Student_ID",Student_ID,
                             0
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_SingleRPTypeLogGetList",Params);
        }

        /// <summary>
        /// Returns slot 1 after the call, starting from 0, as the add and save methods do.
        /// </summary>
        public static int RPLog_Delete(int RPLog_ID,int Audit,int User_ID,string UserName)
        {
            object[] Params={
				             "@Student_ID",0,
                             RPLog_ID,
                             Audit,
                             User_ID,
                             UserName
				      };
            Database.ExeProcNonQuery("p_edu_eduXJ_RPLogDelete",Params);
            return (int)Params[1];
        }

        /// <summary>
        /// Takes the same four inputs as RPLog_Delete and returns slot 1 the same way, but calls
        /// the family-member delete procedure.
        /// </summary>
        public static int FMInfo_Delete(int FM_ID,int Audit,int User_ID,string UserName)
        {
            object[] Params={
				             "@Student_ID",0,
                             FM_ID,
                             Audit,
                             User_ID,
                             UserName
				      };
            Database.ExeProcNonQuery("p_edu_eduXJ_FMInfoDelete",Params);
            return (int)Params[1];
        }

        /// <summary>
        /// Each of these three wrappers only chooses an nType for EditLog_GetList: 1 for a user
        /// here, 0 for a student, and 2 for a unit.
        /// </summary>
        public static DataTable XJEditLog_GetList(int User_ID)
        {
            return EditLog_GetList(User_ID,1);
        }

        public static DataTable StudentXJEditLog_Get(int Student_ID)
        {
            return EditLog_GetList(Student_ID,0);
        }

        public static DataTable XJEditLog_GetList2(int Unit_ID)
        {
            return EditLog_GetList(Unit_ID,2);
        }

        /// <summary>
        /// Loads edit-log rows with one of three procedures and fills four display columns per row
        /// from Deal, IsDraft, Edit_ID and Root_ID.
        /// </summary>
        private static DataTable EditLog_GetList(int ID,int nType)
        {
            object[] Params={
				                "@ID",ID
				      };
            string strProcName="";
            // nType 0 and 1 each pick their own procedure. Any other value, not just 2, falls
            // through to the third.
            if(nType==0)
            {
                strProcName="p_edu_eduXJ_StudentXJEditLogGet";
            }
            else if(nType==1)
            {
                strProcName="p_edu_eduXJ_XJEditLogGetList";
            }
            else
            {
                strProcName="p_edu_eduXJ_XJEditLogGet2";
            }
            DataTable oTable=Database.ExeProcDataTable(strProcName,Params);
            // The display columns are added before the empty check, so an empty result still
            // carries them.
            oTable.Columns.Add("DealName",typeof(string));
            oTable.Columns.Add("StateName",typeof(string));
            oTable.Columns.Add("DealType",typeof(string));
            oTable.Columns.Add("LinkUrl",typeof(string));
            if(oTable.Rows.Count<=0)return oTable;
            // The label and link arrays are indexed by Deal minus 1, so Deal must be 1, 2 or 3.
            // Deal 2, for example, takes the second label and the link XJEditFM.aspx.
            string[] strDealNames={"个人基本信息","家庭成员信息","奖励处分信息"};
            string[] strUrls={"XJView.aspx","XJEditFM.aspx","XJEditRP.aspx"};
            string[] strStateNames={"已审核","未审核","已退回"};
            for(int i=0;i<oTable.Rows.Count;i++)
            {
                oTable.Rows[i]["DealName"]=strDealNames[int.Parse(oTable.Rows[i]["Deal"].ToString())-1];
                oTable.Rows[i]["LinkUrl"]=strUrls[int.Parse(oTable.Rows[i]["Deal"].ToString())-1];
                int iIsDraft=int.Parse(oTable.Rows[i]["IsDraft"].ToString());
                // A negative IsDraft is raised to 0 and so takes the first state label. Only 0, 1
                // and 2 have labels.
                if(iIsDraft<0)iIsDraft=0;
                oTable.Rows[i]["StateName"]=strStateNames[iIsDraft];
                // DealType compares Edit_ID with Root_ID as text. A row that is its own root is
                // labelled as an add, a negative Root_ID as a delete, and anything else as a
                // change. Example: Edit_ID 12 with Root_ID 12 is an add, Root_ID -5 is a delete,
                // and Root_ID 7 is a change.
                int iRoot_ID=int.Parse(oTable.Rows[i]["Root_ID"].ToString());
                if(oTable.Rows[i]["Edit_ID"].ToString()==iRoot_ID.ToString())
                {
                    oTable.Rows[i]["DealType"]="添加";
                }
                else if(iRoot_ID<0)
                {
                    oTable.Rows[i]["DealType"]="删除";
                }
                else
                {
                    oTable.Rows[i]["DealType"]="修改";
                }
            }
            return oTable;
        }

        public static void XJEditLog_Delete(int Edit_ID,int Deal)
        {
            object[] Params={
				                "@Edit_ID",Edit_ID,
                                Deal
				      };
            Database.ExeProcNonQuery("p_edu_eduXJ_XJEditLogDelete", Params);
        }

        /// <summary>
        /// Returns an open reader that the caller must close.
        /// </summary>
        public static SqlDataReader XJStuDetail_GetInfo(int StuDetail_ID)
        {
            object[] Params={
				                "@Edit_ID",StuDetail_ID
				      };
            return Database.ExeProcDataReader("p_edu_eduXJ_XJStuDetailGetInfo",Params);
        }

        /// <summary>
        /// Decorates rows the same way as EditLog_GetList, with the same Deal rule (1 to 3) and
        /// DealType tests, but adds no StateName column.
        /// </summary>
        public static DataTable XJAudit_GetList(int Unit_ID)
        {
            object[] Params={
				                "@Unit_ID",Unit_ID
				      };
            DataTable oTable=Database.ExeProcDataTable("p_edu_eduXJ_XJAuditGetList",Params);
            oTable.Columns.Add("DealName",typeof(string));
            oTable.Columns.Add("DealType",typeof(string));
            oTable.Columns.Add("LinkUrl",typeof(string));
            if(oTable.Rows.Count<=0)return oTable;
            string[] strDealNames={"个人基本信息","家庭成员信息","奖励处分信息"};
            string[] strUrls={"XJView.aspx","XJEditFM.aspx","XJEditRP.aspx"};
            for(int i=0;i<oTable.Rows.Count;i++)
            {
                oTable.Rows[i]["DealName"]=strDealNames[int.Parse(oTable.Rows[i]["Deal"].ToString())-1];
                oTable.Rows[i]["LinkUrl"]=strUrls[int.Parse(oTable.Rows[i]["Deal"].ToString())-1];
                int iRoot_ID=int.Parse(oTable.Rows[i]["Root_ID"].ToString());
                if(oTable.Rows[i]["Edit_ID"].ToString()==iRoot_ID.ToString())
                {
                    oTable.Rows[i]["DealType"]="添加";
                }
                else if(iRoot_ID<0)
                {
                    oTable.Rows[i]["DealType"]="删除";
                }
                else
                {
                    oTable.Rows[i]["DealType"]="修改";
                }
            }
            return oTable;
        }

        /// <summary>
        /// XJEditLog_Audit and XJEditLog_Back send the same four values and differ only in the
        /// procedure they call.
        /// </summary>
        public static void XJEditLog_Audit(int Edit_ID,int Deal,int User_ID,string UserName)
        {
            object[] Params={
				                "@Edit_ID",Edit_ID,
                                Deal,
                                User_ID,
                                UserName
				      };
            Database.ExeProcNonQuery("p_edu_eduXJ_XJEditLogAudit", Params);
        }

        public static void XJEditLog_Back(int Edit_ID,int Deal,int User_ID,string UserName)
        {
            object[] Params={
				                "@Edit_ID",Edit_ID,
                                Deal,
                                User_ID,
                                UserName
				      };
            Database.ExeProcNonQuery("p_edu_eduXJ_XJEditLogBack", Params);
        }

        public static DataTable StudentInInfo_GetList(int Grade_ID,int Unit_ID)
        {
            object[] Params={
                            "@Grade_ID",Grade_ID,
				            Unit_ID
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_StudentInInfoGetList", Params);
        }

        public static DataTable XJXSMT_GetList(int Class_ID)
        {
            object[] Params={
				                "@Class_ID",Class_ID
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_XJXSMTGetList", Params);
        }

        /// <summary>
        /// Builds a per-grade table of ZDRS and ZJRS counts for a unit: one Record per grade, one
        /// Class per class, plus one extra Class per grade filled from the unit-wide table. It also
        /// sets grade totals and unit totals.
        /// </summary>
        public static XmlDocument XJStat_Get(int Unit_ID)
        {
            XmlDocument oRetXD=new XmlDocument();
            oRetXD.LoadXml("<Welsara/>");
            XmlElement oElem;
            DataTable oGradeTable=IEdu.Grade_GetList(Unit_ID);
            object[] Params={
				                "@Unit_ID",Unit_ID
				      };
            DataTable oTable=Database.ExeProcDataTable("p_edu_eduXJ_XJOutStudentStatGet", Params);
            // The outside-student table is fetched first, but with no grades the result is the
            // bare <Welsara/> with no totals set.
            if(oGradeTable.Rows.Count<=0)return oRetXD;
            int iTotalZDRS=0;
            int iTotalZJRS=0;
            for(int i=0;i<oGradeTable.Rows.Count;i++)
            {
                int iGradeZDRS=0;
                int iGradeZJRS=0;
                // The grade ID and the two name parts come from the grade list. The display name
                // is MinGradeName followed by OrganizationName in parentheses.
                int iGrade_ID=int.Parse(oGradeTable.Rows[i]["Organization_ID"].ToString());
                oElem=oRetXD.CreateElement("Record");
                oElem.SetAttribute("Grade_ID",iGrade_ID.ToString());
                oElem.SetAttribute("GradeName",oGradeTable.Rows[i]["MinGradeName"].ToString()+"("+oGradeTable.Rows[i]["OrganizationName"].ToString()+")");
                oRetXD.DocumentElement.AppendChild(oElem);
                Params=new object[]{
				             "@Grade_ID",iGrade_ID,
				             Unit_ID
				      };
                // Params is rebuilt for each grade because this procedure takes the grade ID first
                // and the unit second.
                DataTable oClassTable=Database.ExeProcDataTable("p_edu_eduXJ_XJGradeStatGet",Params);
                for(int j=0;j<oClassTable.Rows.Count;j++)
                {
                    int iZJRS=int.Parse(oClassTable.Rows[j]["ZJRS"].ToString());
                    int iZDRS=int.Parse(oClassTable.Rows[j]["ZDRS"].ToString());
                    iGradeZDRS+=iZDRS;
                    iGradeZJRS+=iZJRS;
                    oElem=oRetXD.CreateElement("Class");
                    oElem.SetAttribute("Class_ID",oClassTable.Rows[j]["Organization_ID"].ToString());
                    oElem.SetAttribute("ClassName",oClassTable.Rows[j]["OrganizationName"].ToString());
                    oElem.SetAttribute("ZDRS",iZDRS.ToString());
                    oElem.SetAttribute("ZJRS",iZJRS.ToString());
                    // DocumentElement.LastChild is this grade's Record only because it was the
                    // last node appended to the root. Appending anything else to the root inside
                    // this loop would send the Class elements to the wrong parent.
                    oRetXD.DocumentElement.LastChild.AppendChild(oElem);
                }
                // After the real classes, an extra Class is added with the fixed Class_ID 10000
                // and ZDRS -1. Its ZJRS is taken from the first row of the unit-wide table for
                // this grade, or is 0 when no row matches.
                int iValue=0;
                DataRow[] oRows=oTable.Select("Organization_ID="+iGrade_ID.ToString());
                if(oRows.Length>0)
                {
                    iValue=int.Parse(oRows[0]["ZJRS"].ToString());
                }
                oElem=oRetXD.CreateElement("Class");
                oElem.SetAttribute("Class_ID","10000");
                oElem.SetAttribute("ClassName","外借及其他");
                oElem.SetAttribute("ZDRS","-1");
                oElem.SetAttribute("ZJRS",iValue.ToString());
                oRetXD.DocumentElement.LastChild.AppendChild(oElem);
                // The extra count adds to GradeZJRS only, so GradeZDRS covers the real classes
                // alone. Example: classes with ZDRS 40 and 38, ZJRS 41 and 39, and 3 in the extra
                // row give GradeZDRS 78, GradeZJRS 83 and Count 3. Count is the class rows plus
                // the extra one.
                iGradeZJRS+=iValue;
                ((XmlElement)(oRetXD.DocumentElement.LastChild)).SetAttribute("GradeZDRS",iGradeZDRS.ToString());
                ((XmlElement)(oRetXD.DocumentElement.LastChild)).SetAttribute("GradeZJRS",iGradeZJRS.ToString());
                ((XmlElement)(oRetXD.DocumentElement.LastChild)).SetAttribute("Count",(oClassTable.Rows.Count+1).ToString());
                // A grade adds to the unit totals only when its own sum is positive, so a grade
                // summing to 0 leaves them unchanged.
                if(iGradeZDRS>0)iTotalZDRS+=iGradeZDRS;
                if(iGradeZJRS>0)iTotalZJRS+=iGradeZJRS;
            }
            oRetXD.DocumentElement.SetAttribute("TotalZDRS",iTotalZDRS.ToString());
            oRetXD.DocumentElement.SetAttribute("TotalZJRS",iTotalZJRS.ToString());
            return oRetXD;
        }

        /// <summary>
        /// Builds an age-by-grade table for one school type. It has nine age rows, a row of sums
        /// from the second table, a grand-total row, and then Grade header elements. Every cell is
        /// summed from the n column of two tables returned by the same procedure.
        /// </summary>
        public static XmlDocument XJZXS_GetList(int SchoolType)
        {
            XmlDocument oRetXD=new XmlDocument();
            oRetXD.LoadXml("<Welsara/>");
            XmlElement oElem;
            XmlAttribute oAttr;
            // The first age depends on SchoolType: 1 gives 5, 2 gives 10, and 3 gives 15, which is
            // then stepped back to 14.
            int iMinAge=5*SchoolType;
            if(SchoolType==3)iMinAge--;
            object[] Params1={
				                  "@SchoolType_ID",SchoolType
				      };
            object[] Params2={
				                  "@SchoolType_ID",SchoolType,
                                  2
				      };
            // Both tables come from the same procedure, the second with an extra value of 2. The n
            // counts from the second table are the ones the code reports as Female.
            DataTable oTable=Database.ExeProcDataTable("p_edu_eduXJ_XJZXSGradeGetList", Params1);
            DataTable oTable2=Database.ExeProcDataTable("p_edu_eduXJ_XJZXSGradeGetList", Params2);
            DataTable oGradeTable=SchoolGrade_GetList(SchoolType);
            int iAge=iMinAge;
            // The nine rows run upward from the first age. The first row also takes every lower
            // age and the last row every higher one. For SchoolType 1 they cover 5 and below, 6 to
            // 12 one age each, and 13 and above.
            for(int i=0;i<9;i++)
            {
                string strAge=iAge.ToString()+"岁";
                if(i==0)strAge+="及以下";
                if(i==8)strAge+="及以上";
                oElem=oRetXD.CreateElement("Record");
                oElem.SetAttribute("Text",strAge);
                int iTotalRow=0;
                if(oGradeTable.Rows.Count>0)
                {
                    for(int j=0;j<oGradeTable.Rows.Count;j++)
                    {
                        int iGrade_ID=int.Parse(oGradeTable.Rows[j]["SGrade_ID"].ToString());
                        int iRows=0;
                        DataRow[] oRows;
                        if(i==0)
                        {
                            oRows=oTable.Select("SGrade_ID="+iGrade_ID.ToString()+" and Age<="+iAge.ToString());
                        }
                        else if(i==8)
                        {
                            oRows=oTable.Select("SGrade_ID="+iGrade_ID.ToString()+" and Age>="+iAge.ToString());
                        }
                        else
                        {
                            oRows=oTable.Select("SGrade_ID="+iGrade_ID.ToString()+" and Age="+iAge.ToString());
                        }
                        if(oRows.Length>0)
                        {
                            for(int k=0;k<oRows.Length;k++)
                            {
                                // For each grade, the n values of all matching rows are summed
                                // into that grade's cell, named SGrade plus the SGrade_ID. The
                                // cells are also summed into the row's Total.
                                iRows+=int.Parse(oRows[k]["n"].ToString());
                            }
                        }
                        iTotalRow+=iRows;
                        oElem.SetAttribute("SGrade"+iGrade_ID.ToString(),iRows.ToString());
                    }
                }
                int iFemaleRow=0;
                DataRow[] oRows2;
                if(i==0)
                {
                    // The Female figure for an age row is summed from the second table with no
                    // grade filter, so it spans all grades.
                    oRows2=oTable2.Select("Age<="+iAge.ToString());
                }
                else if(i==8)
                {
                    oRows2=oTable2.Select("Age>="+iAge.ToString());
                }
                else
                {
                    oRows2=oTable2.Select("Age="+iAge.ToString());
                }
                if(oRows2.Length>0)
                {
                    for(int k=0;k<oRows2.Length;k++)
                    {
                        iFemaleRow+=int.Parse(oRows2[k]["n"].ToString());
                    }
                }
                oAttr=oRetXD.CreateAttribute("Female");
                oAttr.Value=iFemaleRow.ToString();
                // Each InsertBefore places the new attribute ahead of the one at index 1, right
                // after Text. Inserting Female and then Total leaves the order Text, Total,
                // Female, then the per-grade cells.
                oElem.Attributes.InsertBefore(oAttr,oElem.Attributes[1]);
                oAttr=oRetXD.CreateAttribute("Total");
                oAttr.Value=iTotalRow.ToString();
                oElem.Attributes.InsertBefore(oAttr,oElem.Attributes[1]);
                oRetXD.DocumentElement.AppendChild(oElem);
                iAge++;
            }
            // This row sums the second table per grade over all ages. Its Female is set to "--"
            // and its Total is the sum across all grades.
            oElem=oRetXD.CreateElement("Record");
            oElem.SetAttribute("Text","其中女");
            int iTotalFemale=0;
            if(oGradeTable.Rows.Count>0)
            {
                for(int i=0;i<oGradeTable.Rows.Count;i++)
                {
                    int iFemaleRow=0;
                    DataRow[] oRows=oTable2.Select("SGrade_ID="+oGradeTable.Rows[i]["SGrade_ID"].ToString());
                    if(oRows.Length>0)
                    {
                        for(int j=0;j<oRows.Length;j++)
                        {
                            iFemaleRow+=int.Parse(oRows[j]["n"].ToString());
                        }
                    }
                    iTotalFemale+=iFemaleRow;
                    oElem.SetAttribute("SGrade"+oGradeTable.Rows[i]["SGrade_ID"].ToString(),iFemaleRow.ToString());
                }
            }
            oAttr=oRetXD.CreateAttribute("Female");
            oAttr.Value="--";
            oElem.Attributes.InsertBefore(oAttr,oElem.Attributes[1]);
            oAttr=oRetXD.CreateAttribute("Total");
            oAttr.Value=iTotalFemale.ToString();
            oElem.Attributes.InsertBefore(oAttr,oElem.Attributes[1]);
            // This row is inserted at the front, and the grand-total row below is inserted at the
            // front after it. The grand total therefore ends first, this row second, and the nine
            // age rows follow.
            oRetXD.DocumentElement.InsertBefore(oElem,oRetXD.DocumentElement.FirstChild);
            oElem=oRetXD.CreateElement("Record");
            oElem.SetAttribute("Text","合计");
            int iTotal=0;
            if(oGradeTable.Rows.Count>0)
            {
                for(int i=0;i<oGradeTable.Rows.Count;i++)
                {
                    int iRows=0;
                    DataRow[] oRows=oTable.Select("SGrade_ID="+oGradeTable.Rows[i]["SGrade_ID"].ToString());
                    if(oRows.Length>0)
                    {
                        for(int j=0;j<oRows.Length;j++)
                        {
                            iRows+=int.Parse(oRows[j]["n"].ToString());
                        }
                    }
                    iTotal+=iRows;
                    oElem.SetAttribute("SGrade"+oGradeTable.Rows[i]["SGrade_ID"].ToString(),iRows.ToString());
                }
            }
            oAttr=oRetXD.CreateAttribute("Female");
            // The grand-total row reuses iTotalFemale from the row above, so that row has to be
            // built first.
            oAttr.Value=iTotalFemale.ToString();
            oElem.Attributes.InsertBefore(oAttr,oElem.Attributes[1]);
            oAttr=oRetXD.CreateAttribute("Total");
            oAttr.Value=iTotal.ToString();
            oElem.Attributes.InsertBefore(oAttr,oElem.Attributes[1]);
            oRetXD.DocumentElement.InsertBefore(oElem,oRetXD.DocumentElement.FirstChild);
            // Colspan is the grade count plus 2; five grades give 7.
            oRetXD.DocumentElement.SetAttribute("Colspan",(oGradeTable.Rows.Count+2).ToString());
            if(oGradeTable.Rows.Count>0)
            {
                for(int i=0;i<oGradeTable.Rows.Count;i++)
                {
                    oElem=oRetXD.CreateElement("Grade");
                    // Grade headers are appended after all Record rows. Their Value is Grade_ID,
                    // while the count cells above are named by SGrade_ID.
                    oElem.SetAttribute("Text",oGradeTable.Rows[i]["GradeName"].ToString()+"("+oGradeTable.Rows[i]["MinGradeName"].ToString()+")");
                    oElem.SetAttribute("Value",oGradeTable.Rows[i]["Grade_ID"].ToString());
                    oRetXD.DocumentElement.AppendChild(oElem);
                }
            }
            return oRetXD;
        }

        public static DataTable SchoolGrade_GetList(int SchoolType)
        {
            object[] Params={
                    "@SchoolType_ID",SchoolType
                      };
            return Database.ExeProcDataTable("p_edu_eduXJ_SchoolGradeGetList", Params);
        }

        /// <summary>
        /// Builds the school-type list in memory from the MinID and MaxID the procedure returns. It
        /// adds one row per ID from MinID to MaxID inclusive, so MinID 1 and MaxID 3 give three
        /// rows. IDs 1, 2 and 3 get fixed names and any other ID gets an empty name. With no row,
        /// or with a MinID of 0 or less, the table keeps its two columns and has no rows.
        /// </summary>
        public static DataTable SchoolType_GetList()
        {
            int iMaxID=0;
            int iMinID=0;
            object[] Params={
                             ""
				      };
            SqlDataReader oData=Database.ExeProcDataReader("p_edu_eduXJ_SchoolTypeGetList", Params);
            if(oData.Read())
            {
                iMaxID=int.Parse(oData["MaxID"].ToString());
                iMinID=int.Parse(oData["MinID"].ToString());
            }
            oData.Close();
            DataTable oTable=new DataTable();
            oTable.Columns.Add("SchoolType_ID",typeof(int));
            oTable.Columns.Add("SchoolTypeName",typeof(string));
            if(iMinID>0)
            {
                for(int i=iMinID;i<=iMaxID;i++)
                {
                    string strSchoolTypeName="";
                    if(i==1)strSchoolTypeName="小学";
                    if(i==2)strSchoolTypeName="初中";
                    if(i==3)strSchoolTypeName="高中";
                    DataRow oRow=oTable.NewRow();
                    oRow["SchoolType_ID"]=i.ToString();
                    oRow["SchoolTypeName"]=strSchoolTypeName;
                    oTable.Rows.Add(oRow);
                }
            }
            return oTable;
        }

        /// <summary>
        /// Counts a unit's classes by size band for every grade of every school type. It emits
        /// School and Grade header elements, six band rows, and a total row placed at the front.
        /// </summary>
        public static XmlDocument ClassStat_GetList(int Unit_ID)
        {
            // The band edges work in pairs. Consecutive entries give the bands 1–25, 26–35, 36–45,
            // 46–55 and 56–65, and the last entry gives 66 and above, for six Record rows in all.
            int[] iNums={0,25,35,45,55,65};
            XmlDocument oRetXD=new XmlDocument();
            oRetXD.LoadXml("<Welsara/>");
            XmlElement oElem;
            XmlAttribute oAttr;
            DataTable oTable=ClassStudentNum_GetList(Unit_ID);
            DataTable oTypeTable=SchoolType_GetList();
            if(oTypeTable.Rows.Count<=0)return oRetXD;
            for(int i=0;i<oTypeTable.Rows.Count;i++)
            {
                // School and Grade elements are both appended directly to the root. School's Count
                // tells how many Grade elements follow it, and the //Grade query below collects
                // the grades of all school types.
                oElem=oRetXD.CreateElement("School");
                oElem.SetAttribute("Text",oTypeTable.Rows[i]["SchoolTypeName"].ToString());
                int iSchoolType_ID=int.Parse(oTypeTable.Rows[i]["SchoolType_ID"].ToString());
                DataTable oGradeTable=SchoolGrade_GetList(iSchoolType_ID);
                oElem.SetAttribute("Count",oGradeTable.Rows.Count.ToString());
                oRetXD.DocumentElement.AppendChild(oElem);
                if(oGradeTable.Rows.Count>0)
                {
                    for(int j=0;j<oGradeTable.Rows.Count;j++)
                    {
                        int iGrade_ID=int.Parse(oGradeTable.Rows[j]["Grade_ID"].ToString());
                        oElem=oRetXD.CreateElement("Grade");
                        oElem.SetAttribute("Text",oGradeTable.Rows[j]["GradeName"].ToString()+"("+oGradeTable.Rows[j]["MinGradeName"].ToString()+")");
                        oElem.SetAttribute("Value",iGrade_ID.ToString());
                        oRetXD.DocumentElement.AppendChild(oElem);
                    }
                }
            }
            XmlNodeList oNodes=oRetXD.SelectNodes("//Grade");
            for(int i=0;i<iNums.Length;i++)
            {
                int iTotal=0;
                string strText="";
                if(i==iNums.Length-1)
                {
                    strText=(iNums[i]+1).ToString()+"人及以上";
                }
                else
                {
                    strText=(iNums[i]+1).ToString()+"-"+iNums[i+1].ToString()+"人";
                }
                oElem=oRetXD.CreateElement("Record");
                oElem.SetAttribute("Text",strText);
                if(oNodes.Count>0)
                {
                    for(int j=0;j<oNodes.Count;j++)
                    {
                        int iGrade_ID=int.Parse(oNodes[j].Attributes["Value"].Value);
                        DataRow[] oRows;
                        if(i==iNums.Length-1)
                        {
                            oRows=oTable.Select("Grade_ID="+iGrade_ID.ToString()+" and Num>="+(iNums[i]+1).ToString());
                        }
                        else
                        {
                            oRows=oTable.Select("Grade_ID="+iGrade_ID.ToString()+" and Num>="+(iNums[i]+1).ToString()+" and Num<="+iNums[i+1].ToString());
                        }
                        // Each cell counts matching rows, that is, the classes whose Num falls in
                        // the band, not the students in them. Total is the sum of these cells over
                        // all grades.
                        oElem.SetAttribute("Grade"+iGrade_ID.ToString(),oRows.Length.ToString());
                        iTotal+=oRows.Length;
                    }
                }
                oAttr=oRetXD.CreateAttribute("Total");
                oAttr.Value=iTotal.ToString();
                oElem.Attributes.InsertBefore(oAttr,oElem.Attributes[1]);
                oRetXD.DocumentElement.AppendChild(oElem);
            }
            // The total row counts every class row of each grade regardless of Num, so a class
            // with Num below 1 is counted here but in no band. The row is then moved to the front
            // of the root.
            oElem=oRetXD.CreateElement("Record");
            oElem.SetAttribute("Text","合计");
            int iAllTotal=0;
            if(oNodes.Count>0)
            {
                for(int i=0;i<oNodes.Count;i++)
                {
                    int iGrade_ID=int.Parse(oNodes[i].Attributes["Value"].Value);
                    DataRow[] oRows=oTable.Select("Grade_ID="+iGrade_ID.ToString());
                    oElem.SetAttribute("Grade"+iGrade_ID.ToString(),oRows.Length.ToString());
                    iAllTotal+=oRows.Length;
                }
            }
            oAttr=oRetXD.CreateAttribute("Total");
            oAttr.Value=iAllTotal.ToString();
            oElem.Attributes.InsertBefore(oAttr,oElem.Attributes[1]);
            oRetXD.DocumentElement.InsertBefore(oElem,oRetXD.DocumentElement.FirstChild);
            return oRetXD;
        }

        public static DataTable ClassStudentNum_GetList(int Unit_ID)
        {
            object[] Params={
				                "@Unit_ID",Unit_ID
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_ClassXSSGetList", Params);
        }

        public static DataTable BY_GetList(int Unit_ID,int BeginYear,int EndYear)
        {
            object[] Params={
				                "@Unit_ID",Unit_ID,
                                BeginYear,
                                EndYear
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_BYGetList", Params);
        }

        public static int TotalStudentNum_Get(int Unit_ID)
        {
            object[] Params={
				                "@Unit_ID",Unit_ID
				      };
            object oTemp=Database.ExeProcScalar("p_edu_eduXJ_TotalStudentNumGet",Params);
            return Convert.ToInt32(oTemp);
        }

        public static DataTable JieDuStudentStat_Get(int Unit_ID)
        {
            object[] Params={
				                "@Unit_ID",Unit_ID
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_JieDuStudentStatGet", Params);
        }

        public static DataTable JieChuStudentStat_Get(int Unit_ID)
        {
            object[] Params={
				                "@Unit_ID",Unit_ID
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_JieChuStudentStatGet", Params);
        }

        public static DataTable NotHJStudentStat_Get(int Unit_ID)
        {
            object[] Params={
				                "@Unit_ID",Unit_ID
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_NotHJStudentStatGet", Params);
        }

        public static DataTable NYHKStudentStat_Get(int Unit_ID)
        {
            object[] Params={
				                "@Unit_ID",Unit_ID
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_NYHKStudentStatGet", Params);
        }

        public static DataTable JWStudentStat_Get(int Unit_ID)
        {
            object[] Params={
				                "@Unit_ID",Unit_ID
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_JWStudentStatGet", Params);
        }

        public static DataTable CJStudentStat_Get(int Unit_ID)
        {
            object[] Params={
				                "@Unit_ID",Unit_ID
				      };
            return Database.ExeProcDataTable("p_edu_eduXJ_CJStudentStatGet", Params);
        }

        /// <summary>
        /// Builds a per-grade table of special-student counts for a unit. It emits School and Grade
        /// headers and then seven Record rows, each read from its own statistics query and summed
        /// into a Total.
        /// </summary>
        public static XmlDocument SpecialStudentStat_Get(int Unit_ID)
        {
            XmlDocument oRetXD=new XmlDocument();
            oRetXD.LoadXml("<Welsara/>");
            XmlElement oElem;
            XmlAttribute oAttr;
            DataTable oTypeTable=SchoolType_GetList();
            if(oTypeTable.Rows.Count<=0)return oRetXD;
            for(int i=0;i<oTypeTable.Rows.Count;i++)
            {
                int iSchoolType_ID=int.Parse(oTypeTable.Rows[i]["SchoolType_ID"].ToString());
                DataTable oGradeTable=SchoolGrade_GetList(iSchoolType_ID);
                oElem=oRetXD.CreateElement("School");
                oElem.SetAttribute("Text",oTypeTable.Rows[i]["SchoolTypeName"].ToString());
                // Count here is one more than the number of grades, whereas ClassStat_GetList uses
                // the grade count alone.
                oElem.SetAttribute("Count",(1+oGradeTable.Rows.Count).ToString());
                oRetXD.DocumentElement.AppendChild(oElem);
                if(oGradeTable.Rows.Count>0)
                {
                    for(int j=0;j<oGradeTable.Rows.Count;j++)
                    {
                        int iGrade_ID=int.Parse(oGradeTable.Rows[j]["Grade_ID"].ToString());
                        oElem=oRetXD.CreateElement("Grade");
                        oElem.SetAttribute("Value",iGrade_ID.ToString());
                        oElem.SetAttribute("Text",oGradeTable.Rows[j]["GradeName"].ToString()+"("+oGradeTable.Rows[j]["MinGradeName"].ToString()+")");
                        oRetXD.DocumentElement.AppendChild(oElem);
                    }
                }
            }
            XmlNodeList oNodes=oRetXD.SelectNodes("//Grade");
            DataTable oTable=JieDuStudentStat_Get(Unit_ID);
            // The first two rows both come from one table and are split by IsJieDu, 1 for the
            // first row and 2 for the second.
            for(int i=1;i<3;i++)
            {
                int iTotal=0;
                oElem=oRetXD.CreateElement("Record");
                oElem.SetAttribute("Text",i==1?"本市借读":"外省借读");
                if(oNodes.Count>0)
                {
                    for(int j=0;j<oNodes.Count;j++)
                    {
                        int iGrade_ID=int.Parse(oNodes[j].Attributes["Value"].Value);
                        int iRows=0;
                        DataRow[] oRows=oTable.Select("Grade_ID="+iGrade_ID.ToString()+" and IsJieDu="+i.ToString());
                        if(oRows.Length>0)
                        {
                            // Only the Num of the first matching row is used, so each grade should
                            // have at most one row per IsJieDu value; any further rows are
                            // ignored.
                            iRows=int.Parse(oRows[0]["Num"].ToString());
                        }
                        oElem.SetAttribute("Grade"+iGrade_ID.ToString(),iRows.ToString());
                        iTotal+=iRows;
                    }
                }
                oAttr=oRetXD.CreateAttribute("Total");
                oAttr.Value=iTotal.ToString();
                oElem.Attributes.InsertBefore(oAttr,oElem.Attributes[1]);
                oRetXD.DocumentElement.AppendChild(oElem);
            }
            // The five rows that follow repeat one pattern, each with its own procedure. For each
            // grade they take the Num of the first matching row, or 0 when none matches, and sum
            // the cells into Total. iTotal1 is reset before each new row.
            DataTable oTable2=JieChuStudentStat_Get(Unit_ID);
            int iTotal1=0;
            oElem=oRetXD.CreateElement("Record");
            oElem.SetAttribute("Text","本校学籍去外校借读");
            if(oNodes.Count>0)
            {
                for(int j=0;j<oNodes.Count;j++)
                {
                    int iGrade_ID=int.Parse(oNodes[j].Attributes["Value"].Value);
                    int iRows=0;
                    DataRow[] oRows=oTable2.Select("Grade_ID="+iGrade_ID.ToString());
                    if(oRows.Length>0)
                    {
                        iRows=int.Parse(oRows[0]["Num"].ToString());
                    }
                    oElem.SetAttribute("Grade"+iGrade_ID.ToString(),iRows.ToString());
                    iTotal1+=iRows;
                }
            }
            oAttr=oRetXD.CreateAttribute("Total");
            oAttr.Value=iTotal1.ToString();
            oElem.Attributes.InsertBefore(oAttr,oElem.Attributes[1]);
            oRetXD.DocumentElement.AppendChild(oElem);
            DataTable oTable3=NotHJStudentStat_Get(Unit_ID);
            iTotal1=0;
            oElem=oRetXD.CreateElement("Record");
            oElem.SetAttribute("Text","学籍学生中：非沪籍");
            if(oNodes.Count>0)
            {
                for(int j=0;j<oNodes.Count;j++)
                {
                    int iGrade_ID=int.Parse(oNodes[j].Attributes["Value"].Value);
                    int iRows=0;
                    DataRow[] oRows=oTable3.Select("Grade_ID="+iGrade_ID.ToString());
                    if(oRows.Length>0)
                    {
                        iRows=int.Parse(oRows[0]["Num"].ToString());
                    }
                    oElem.SetAttribute("Grade"+iGrade_ID.ToString(),iRows.ToString());
                    iTotal1+=iRows;
                }
            }
            oAttr=oRetXD.CreateAttribute("Total");
            oAttr.Value=iTotal1.ToString();
            oElem.Attributes.InsertBefore(oAttr,oElem.Attributes[1]);
            oRetXD.DocumentElement.AppendChild(oElem);
            DataTable oTable4=NYHKStudentStat_Get(Unit_ID);
            iTotal1=0;
            oElem=oRetXD.CreateElement("Record");
            oElem.SetAttribute("Text","在校生中农业户口");
            if(oNodes.Count>0)
            {
                for(int j=0;j<oNodes.Count;j++)
                {
                    int iGrade_ID=int.Parse(oNodes[j].Attributes["Value"].Value);
                    int iRows=0;
                    DataRow[] oRows=oTable4.Select("Grade_ID="+iGrade_ID.ToString());
                    if(oRows.Length>0)
                    {
                        iRows=int.Parse(oRows[0]["Num"].ToString());
                    }
                    oElem.SetAttribute("Grade"+iGrade_ID.ToString(),iRows.ToString());
                    iTotal1+=iRows;
                }
            }
            oAttr=oRetXD.CreateAttribute("Total");
            oAttr.Value=iTotal1.ToString();
            oElem.Attributes.InsertBefore(oAttr,oElem.Attributes[1]);
            oRetXD.DocumentElement.AppendChild(oElem);
            DataTable oTable5=JWStudentStat_Get(Unit_ID);
            iTotal1=0;
            oElem=oRetXD.CreateElement("Record");
            oElem.SetAttribute("Text","在校生中境外学生");
            if(oNodes.Count>0)
            {
                for(int j=0;j<oNodes.Count;j++)
                {
                    int iGrade_ID=int.Parse(oNodes[j].Attributes["Value"].Value);
                    int iRows=0;
                    DataRow[] oRows=oTable5.Select("Grade_ID="+iGrade_ID.ToString());
                    if(oRows.Length>0)
                    {
                        iRows=int.Parse(oRows[0]["Num"].ToString());
                    }
                    oElem.SetAttribute("Grade"+iGrade_ID.ToString(),iRows.ToString());
                    iTotal1+=iRows;
                }
            }
            oAttr=oRetXD.CreateAttribute("Total");
            oAttr.Value=iTotal1.ToString();
            oElem.Attributes.InsertBefore(oAttr,oElem.Attributes[1]);
            oRetXD.DocumentElement.AppendChild(oElem);
            DataTable oTable6=CJStudentStat_Get(Unit_ID);
            iTotal1=0;
            oElem=oRetXD.CreateElement("Record");
            oElem.SetAttribute("Text","在校生中残疾学生");
            if(oNodes.Count>0)
            {
                for(int j=0;j<oNodes.Count;j++)
                {
                    int iGrade_ID=int.Parse(oNodes[j].Attributes["Value"].Value);
                    int iRows=0;
                    DataRow[] oRows=oTable6.Select("Grade_ID="+iGrade_ID.ToString());
                    if(oRows.Length>0)
                    {
                        iRows=int.Parse(oRows[0]["Num"].ToString());
                    }
                    oElem.SetAttribute("Grade"+iGrade_ID.ToString(),iRows.ToString());
                    iTotal1+=iRows;
                }
            }
            oAttr=oRetXD.CreateAttribute("Total");
            oAttr.Value=iTotal1.ToString();
            oElem.Attributes.InsertBefore(oAttr,oElem.Attributes[1]);
            oRetXD.DocumentElement.AppendChild(oElem);
            // Besides the headers, the finished document holds the two IsJieDu rows and the five
            // single-query rows, appended in that order.
            return oRetXD;
        }

        /// <summary>
        /// Builds a fixed column-header tree whose nesting comes from the order of the appends.
        /// Columns 1 to 4 sit under the root, columns 5 to 9 under column 2, and columns 10 to 17
        /// under column 3, apart from 18 and 19. The IDs do not follow document order, so callers
        /// should look columns up by ID.
        /// </summary>
        public static XmlDocument StudentMoveStat_ColHeadGetXD()
        {
            XmlDocument oXD=new XmlDocument();
            oXD.LoadXml("<ColsHead/>");
            XmlElement oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","上学年初报表在校学生数");
            oElem.SetAttribute("ID","1");
            oXD.DocumentElement.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","增加学生数");
            oElem.SetAttribute("ID","2");
            oXD.DocumentElement.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","计");
            oElem.SetAttribute("ID","5");
            oXD.DocumentElement.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","招生");
            oElem.SetAttribute("ID","6");
            oXD.DocumentElement.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","复学");
            oElem.SetAttribute("ID","7");
            oXD.DocumentElement.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","转入");
            oElem.SetAttribute("ID","8");
            oXD.DocumentElement.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","其他");
            oElem.SetAttribute("ID","9");
            oXD.DocumentElement.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","减少学生数");
            oElem.SetAttribute("ID","3");
            oXD.DocumentElement.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","计");
            oElem.SetAttribute("ID","10");
            oXD.DocumentElement.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","毕业");
            oElem.SetAttribute("ID","11");
            oXD.DocumentElement.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","结业");
            oElem.SetAttribute("ID","12");
            oXD.DocumentElement.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","休学");
            oElem.SetAttribute("ID","13");
            oXD.DocumentElement.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","退学");
            oElem.SetAttribute("ID","14");
            oXD.DocumentElement.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","死亡");
            oElem.SetAttribute("ID","15");
            oXD.DocumentElement.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","计");
            oElem.SetAttribute("ID","18");
            // At this point the root's last child is column 3 and that column's last child is
            // column 15, so columns 18 and 19 nest under 15. Appending another column to column 3
            // before this point would change that parent.
            oXD.DocumentElement.LastChild.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","非正常");
            oElem.SetAttribute("ID","19");
            oXD.DocumentElement.LastChild.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","转出");
            oElem.SetAttribute("ID","16");
            oXD.DocumentElement.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","其他");
            oElem.SetAttribute("ID","17");
            oXD.DocumentElement.LastChild.AppendChild(oElem);
            oElem=oXD.CreateElement("Col");
            oElem.SetAttribute("Name","当前在校学生数");
            oElem.SetAttribute("ID","4");
            // Column 4 is appended last, so it follows column 3 in document order despite its
            // lower ID.
            oXD.DocumentElement.AppendChild(oElem);
            return oXD;
        }

        /// <summary>
        /// Starts with a row whose Row_ID is 0. Each school type s then gets a row s*10 and a row
        /// s*10+1, and the second of these has two children, s*10+2 and s*10+3; for type 2 that
        /// gives 20, 21, 22 and 23. With no school types, only the Row_ID 0 row is returned.
        /// </summary>
        public static XmlDocument StudentMoveStat_RowHeadGetXD()
        {
            XmlDocument oXD=new XmlDocument();
            oXD.LoadXml("<RowsHead/>");
            XmlElement oElem=oXD.CreateElement("Row");
            oElem.SetAttribute("Name","合计");
            oElem.SetAttribute("Row_ID","0");
            oXD.DocumentElement.AppendChild(oElem);
            DataTable oTable=SchoolType_GetList();
            if(oTable.Rows.Count<=0)return oXD;
            for(int i=0;i<oTable.Rows.Count;i++)
            {
                int iSType=int.Parse(oTable.Rows[i]["SchoolType_ID"].ToString());
                oElem=oXD.CreateElement("Row");
                oElem.SetAttribute("Name",oTable.Rows[i]["SchoolTypeName"].ToString());
                oElem.SetAttribute("Row_ID",(iSType*10).ToString());
                oXD.DocumentElement.AppendChild(oElem);
                oElem=oXD.CreateElement("Row");
                oElem.SetAttribute("Name","其中");
                oElem.SetAttribute("Row_ID",(iSType*10+1).ToString());
                oXD.DocumentElement.AppendChild(oElem);
                oElem=oXD.CreateElement("Row");
                oElem.SetAttribute("Name","女");
                oElem.SetAttribute("Row_ID",(iSType*10+2).ToString());
                // LastChild is the s*10+1 row just appended, so this row and the next one nest
                // under it rather than under the root.
                oXD.DocumentElement.LastChild.AppendChild(oElem);
                oElem=oXD.CreateElement("Row");
                oElem.SetAttribute("Name","少数民族");
                oElem.SetAttribute("Row_ID",(iSType*10+3).ToString());
                oXD.DocumentElement.LastChild.AppendChild(oElem);
            }
            return oXD;
        }
    }
}
