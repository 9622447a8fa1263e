/*
 * Provides static data-access calls for teachers, staff employees, students and parent-child
 * links. Almost every method packs its arguments into an object array that starts with a null slot
 * and runs one named stored procedure through System.Database.Database. Depending on the method,
 * the result is a DataTable, a SqlDataReader, an XmlDocument, a scalar, or an output value read
 * back from slot 1 of the same array after the call. A few methods add logic around the call: list
 * overloads forward to a fuller overload with a fixed flag, and StudentSTerm_GetList expands class
 * rows into term rows in memory. NoLogin_GetList checks an organization's type before querying,
 * TeacherDetail_Save derives a birthday from an ID number, and the StudentInfo_Confirm methods
 * drop ambiguous results. The class keeps no state between calls, and readers returned here are
 * left for the caller to read and close.
 */
using System;
using System.Data;
using System.Xml;
using System.Data.SqlClient;
using Welsara;
using System.Database;
using EduPlate;

namespace EduPlate
{
    /// <summary>
    /// 教育模块的用户服务类
    /// </summary>
    public class eduUsers
    {
        /// <summary>
        /// Every member of the class is static and it declares no fields, so an instance built with
        /// this constructor holds no state; callers use the static methods directly on the type.
        /// </summary>
        public eduUsers()
        { }

        /// <summary>学生在班类型：与 InClassType 表的行 ID 一致</summary>
        public enum cInClassType { Init = 1 }
        /// <summary>教职工进入机构类型：与 InOrgType 表的行 ID 一致</summary>
        public enum cInOrgType { SelfIn = 1 }


        # region 教师

        /// <summary>
        /// 教师列表获取
        /// </summary>
        /// <param name="Unit_ID">教师所在的单位编号</param>
        /// <param name="Organization_ID">教师所在的教研小组的编号</param>
        /// <param name="KeyWord">姓名或性别的过滤关键字</param>
        /// <returns>教师列表</returns>
        public static DataTable Teacher_GetList(int Organization_ID, string KeyWord, int Unit_ID)
        {
            // Forwards to the four-argument overload with IsListChild fixed at 0; callers that
            // need any other value for the flag must call that overload themselves.
            return eduUsers.Teacher_GetList(Organization_ID, KeyWord, Unit_ID, 0);
        }

        /// <summary>
        /// 教师列表获取
        /// </summary>
        /// <param name="Unit_ID">教师所在的单位编号</param>
        /// <param name="Organization_ID">教师所在的教研小组的编号</param>
        /// <param name="KeyWord">姓名或性别的过滤关键字</param>
        /// <returns>教师列表</returns>
        public static DataTable Teacher_GetList(int Organization_ID, string KeyWord, int Unit_ID, int IsListChild)
        {
            // The array begins with a null slot and the remaining values are positional, so
            // inserting, removing or reordering an element changes which value lands in every
            // later slot the procedure receives.
            object[] objArr = { null, Organization_ID, KeyWord, Unit_ID, IsListChild };
            // A DataTable holds its rows in memory, so unlike the reader-returning methods in this
            // class there is nothing for the caller to close afterwards.
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_TeacherGetList", objArr);
        }

        /// <summary>
        /// 教师加入的LOGO类型表
        /// </summary>
        public static DataTable InTRGroupType_GetList()
        {
            // A lookup with no arguments still passes a one-element array holding only the leading
            // null slot, the same shape every parameterless list call here uses.
            object[] objArr = { null };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_InTRGroupTypeGetList", objArr);
        }

        /// <summary>
        /// 教师离开的类型列表
        /// </summary>
        public static DataTable OutTRGroupType_GetList()
        {
            // Same shape as InTRGroupType_GetList but reads the leave types through a separate
            // procedure.
            object[] objArr = { null };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_OutTRGroupTypeGetList", objArr);
        }


        /// <summary>
        /// 添加一个新的教师记录
        /// </summary>
        /// <param name="TeacherNo">教师工号</param>
        /// <param name="TeacherName">教师姓名</param>
        /// <param name="Sex">教师性别</param>
        /// <param name="Title">职称</param>
        /// <param name="SubjectName">所教学科</param>
        /// <param name="SGradeName">所教年级</param>
        /// <param name="Organization_ID">所在教研组</param>
        /// <param name="User_ID">教科专网登录用编号</param>
        /// <param name="Unit_ID">所在单位编号</param>
        /// <returns>创建完毕的教师编号</returns>
        public static int Teacher_Add(string TeacherNo, string TeacherName, int Sex, string Title, string SubjectName, string SGradeName, int Organization_ID, int User_ID, int Unit_ID)
        {
            // Teacher_ID is boxed into slot 1 when the array is built, so the local keeps its
            // value of 0 whatever the procedure does; the new ID has to be read back from the
            // array, not from this variable.
            int Teacher_ID = 0;
            object[] objArr = { null, Teacher_ID, TeacherNo, TeacherName, Sex, Title, SubjectName, SGradeName, Organization_ID, User_ID, Unit_ID };
            // Slot 1 starts as a boxed 0 and the code after this call treats it as holding the
            // newly created teacher's ID.
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_TeacherAdd", objArr);

            // The cast unboxes slot 1 and throws InvalidCastException if it holds DBNull or any
            // type other than int, so a call that produces no ID makes this method throw rather
            // than return 0, unlike Student_Add; if the slot is left untouched the result is the
            // preset 0.
            Teacher_ID = (int)objArr[1];

            return Teacher_ID;
        }


        /// <summary>
        /// 添加一个教师到指定的教研组
        /// </summary>
        /// <param name="Teacher_ID">教师编号</param>
        /// <param name="TeacherNo">教师编号</param>
        /// <param name="Organization_ID">将要加入的教研组编号</param>
        /// <param name="InTRGroupType_ID">教师加入的方式</param>
        /// <param name="Remark">教师加入的原因</param>
        public static void Teacher_InOrg(int Teacher_ID, string TeacherNo, int Organization_ID, int InTRGroupType_ID, string Remark)
        {
            // Both Teacher_ID and TeacherNo are forwarded unchanged; this method does not check
            // that they describe the same teacher.
            object[] objArr = { null, Teacher_ID, TeacherNo, Organization_ID, InTRGroupType_ID, Remark };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_TeacherInOrg", objArr);
        }


        /// <summary>
        /// 获取一个教师的详细信息
        /// </summary>
        /// <param name="Teacher_ID">要获取的教师编号</param>
        /// <returns>教师信息DataReader</returns>
        public static SqlDataReader TeacherInfo_GetSingle(int Teacher_ID)
        {
            // The reader is returned without being read or closed here; the caller must call Read
            // before using any field and Close afterwards, as NoLogin_GetList does with its
            // organization reader.
            object[] objArr = { null, Teacher_ID };
            return System.Database.Database.ExeProcDataReader("p_edu_eduUsers_TeacherInfoGetSingle", objArr);
        }


        /// <summary>
        /// 获取一个教师的详细信息
        /// </summary>
        /// <param name="Teacher_ID">要获取的教师编号</param>
        /// <returns>教师信息XML节点</returns>
        public static XmlDocument TeacherInfo_GetXML(int Teacher_ID)
        {
            // Takes the same argument as TeacherInfo_GetSingle but runs a different procedure and
            // returns an XmlDocument instead of a reader, so nothing is left open for the caller.
            object[] objArr = { null, Teacher_ID };
            return System.Database.Database.ExeProcXmlDocument("p_edu_eduUsers_TeacherInfoGetXML", objArr);
        }


        /// <summary>
        /// 修改教师的基本信息
        /// </summary>
        /// <param name="Teacher_ID">教师编号</param>
        /// <param name="TeacherNo">教师工号</param>
        /// <param name="TeacherName">教师姓名</param>
        /// <param name="Sex">教师性别</param>
        /// <param name="Title">职称</param>
        /// <param name="SubjectName">所教学科</param>
        /// <param name="SGradeName">所教年级</param>
        public static void TeacherInfo_Save(int Teacher_ID, string TeacherNo, string TeacherName, int Sex, string Title, string SubjectName, string SGradeName)
        {
            // Only the basic fields travel here; organization membership is changed separately
            // through Teacher_InOrg and Teacher_OutOrg, and the extended profile through
            // TeacherDetail_Save.
            object[] objArr = { null, Teacher_ID, TeacherNo, TeacherName, Sex, Title, SubjectName, SGradeName };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_TeacherInfoSave", objArr);
        }


        /// <summary>
        /// 删除一个教师
        /// </summary>
        /// <param name="Teacher_ID">将要删除的教师编号</param>

        public static void Teacher_Delete(int Teacher_ID)
        {
            object[] objArr = { null, Teacher_ID };
            // Deletes by ID alone; no organization or reason is passed.
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_TeacherDelete", objArr);
        }

        /// <summary>
        /// 将指定的教师移出指定的教研组
        /// </summary>
        /// <param name="Teacher_ID">将要移除的教师的编号</param>
        /// <param name="OutTRGroupType_ID">教师离开的方式</param>
        /// <param name="Remark">教师离开的原因</param>
        public static void Teacher_OutOrg(int Teacher_ID, int OutTRGroupType_ID, string Remark)
        {
            // No organization ID is passed, unlike Teacher_InOrg; only the teacher, the leave type
            // and the remark reach the procedure.
            object[] objArr = { null, Teacher_ID, OutTRGroupType_ID, Remark };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_TeacherOutOrg", objArr);
        }

        /// <summary>
        /// 设置一个教师为离职状态
        /// </summary>
        /// <param name="Teacher_ID">将要移除的教师的编号</param>
        public static void Teacher_SetIsOut(int Teacher_ID)
        {
            object[] objArr = { null, Teacher_ID };
            // Takes only the ID and no flag value, unlike Student_SetIsOut, so the state written
            // is decided entirely by the procedure.
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_TeacherSetIsOut", objArr);
        }

        /// <summary>
        /// 获取指定的教师加入的所有教研组
        /// </summary>
        /// <param name="Teacher_ID">教师编号</param>
        /// <returns>该教师加入的所有教研组</returns>
        public static DataTable TeacherOrg_GetList(int Teacher_ID)
        {
            // Returns every organization row the procedure links to this teacher.
            object[] objArr = { null, Teacher_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_TeacherOrgGetList", objArr);
        }

        /// <summary>
        /// 获取指定教研组的教研组编号
        /// </summary>
        /// <param name="Organization_ID">教研组编号</param>
        /// <param name="KeyWord">姓名或性别的过滤关键字</param>
        /// <returns>原先存在过的所有教师</returns>
        public static DataTable TeacherHistory_GetList(int Organization_ID, string KeyWord, int Unit_ID)
        {
            // Uses the same filter arguments as the three-argument Teacher_GetList but a history
            // procedure, and has no IsListChild flag.
            object[] objArr = { null, Organization_ID, KeyWord, Unit_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_TeacherHistoryGetList", objArr);
        }

        /// <summary>
        /// Variant of TeacherHistory_GetList that filters by Year and Month instead of an
        /// organization; both numbers are passed as given, with no range check in this method.
        /// </summary>
        public static DataTable TeacherHistory_GetList2(int Year, int Month, string KeyWord, int Unit_ID)
        {
            // Year and Month occupy the slots where the first variant sends Organization_ID, and
            // the array has one more element.
            object[] objArr = { null, Year, Month, KeyWord, Unit_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_TeacherHistoryGetList2", objArr);
        }




        #endregion

        #region 教师的详细信息

        /// <summary>
        /// 获取一个教师的详细信息
        /// </summary>
        /// <param name="Teacher_ID">要获取的教师编号</param>
        /// <returns>教师详细信息DataReader</returns>
        public static SqlDataReader TeacherDetailInfo_GetSingle(int Teacher_ID)
        {
            // Runs a procedure outside the p_edu_eduUsers_ prefix used elsewhere in the teacher
            // region; the returned reader is the caller's to read and close.
            object[] objArr = { null, Teacher_ID };
            return System.Database.Database.ExeProcDataReader("p_edu_TeacherDetailGetSingle", objArr);
        }



        /// <summary>
        /// 保存/更新一个教师的详细信息
        /// </summary>
        /// <param name="Nation_ID">民族编号</param>
        /// <param name="ZZMM_ID">政治面貌编号</param>
        /// <param name="EduDegree_ID">学历编号</param>
        /// <param name="XueWei_ID">学位编号</param>
        /// <param name="TeacherRank_ID">职务等级编号</param>
        /// <param name="Address">联系地址</param>
        /// <param name="PostCode">邮政编码</param>
        /// <param name="MPhone">手机号</param>
        /// <param name="Tel">电话</param>
        /// <param name="IDNum">身份证</param>
        /// <param name="Remark">备注</param>
        /// <returns>TeacherDetailID编号</returns>
        public static int TeacherDetail_Save(int Teacher_ID, int Nation_ID, int ZZMM_ID, int EduDegree_ID,
            int XueWei_ID, int TeacherRank_ID, string Address, string PostCode, string MPhone,
            string Tel, string IDNum, string Remark, string Photo)
        {
            // 从身份证中读出 生日 - - 开始 
            string Birthday = "";


            // Only lengths 15 and 18 are handled. For 15 characters, positions 6-7 give a
            // two-digit year prefixed with 19, and 8-9 and 10-11 give month and day. For 18
            // characters, positions 6-9 give the year, 10-11 the month and 12-13 the day. For
            // example, an 18-character value whose characters 6 to 13 read 19851203 yields
            // 1985-12-03. Any other length, including empty, leaves Birthday empty, and a null
            // IDNum throws NullReferenceException on Length.
            if (IDNum.Length == 15)
            {
                // 19xx-xx-xx
                Birthday = "19" + IDNum.Substring(6, 2) + "-" + IDNum.Substring(8, 2) + "-" + IDNum.Substring(10, 2);
            }
            else if (IDNum.Length == 18)
            {
                // xxxx-xx-xx
                Birthday = IDNum.Substring(6, 4) + "-" + IDNum.Substring(10, 2) + "-" + IDNum.Substring(12, 2);
            }
            // 判断这个是不是日期 - -
            // 用#填补的不是真实的生日


            if (Birthday.Length > 0)
            {
                DateTime d = new DateTime();


                // TryParse checks the assembled string under the current culture's rules; for
                // example 1985-12-03 parses, while 1985-13-45 fails because neither the month nor
                // the day exists.
                if (DateTime.TryParse(Birthday, out d) == false)
                {
                    // A failed parse sends an empty Birthday instead of an invalid date string, so
                    // the procedure receives either a parseable date or an empty string.
                    Birthday = "";
                }
            }
            // 从身份证中读出 生日 - - 完毕 


            object[] objArr = { null, 0, Teacher_ID, Birthday, Nation_ID,
										ZZMM_ID, Photo, IDNum, Address, PostCode,
										MPhone, Tel, EduDegree_ID, XueWei_ID,
										TeacherRank_ID, Remark};


            // Slot 1 is preset to 0 and slot 2 carries Teacher_ID. Birthday is the value derived
            // above, not a parameter, so callers can only influence it through IDNum.
            System.Database.Database.ExeProcNonQuery("p_edu_TeacherDetailSave", objArr);
            // Returns whatever TeacherDetail ID sits in slot 1 after the call; the unboxing cast
            // throws if the slot holds DBNull or a non-int.
            return (int)objArr[1];
        }


        /// <summary>
        /// 学历列表获取
        /// </summary>
        /// <returns>学历列表</returns>
        public static DataTable EduDegree_GetList()
        {
            // Lookup with no filter; the rows are the degree options used with EduDegree_NameGet.
            object[] objArr = { null };
            return System.Database.Database.ExeProcDataTable("p_edu_EduDegreeGetList", objArr);
        }

        /// <summary>
        /// 学位列表获取
        /// </summary>
        /// <returns>学位列表</returns>
        public static DataTable XueWei_GetList()
        {
            // Same pattern as EduDegree_GetList, reading the XueWei list.
            object[] objArr = { null };
            return System.Database.Database.ExeProcDataTable("p_edu_XueWeiGetList", objArr);
        }

        /// <summary>
        /// 教师职务级别列表获取
        /// </summary>
        /// <returns>教师职务级别列表</returns>
        public static DataTable TeacherRank_GetList()
        {
            // Same parameterless pattern, reading the rank list that TeacherRank_NameGet resolves
            // single IDs against.
            object[] objArr = { null };
            return System.Database.Database.ExeProcDataTable("p_edu_TeacherRankGetList", objArr);
        }

        /// <summary>
        /// 民族列表获取
        /// </summary>
        /// <returns>民族列表</returns>
        public static DataTable Nation_GetList()
        {
            // Same parameterless pattern for the nation list.
            object[] objArr = { null };
            return System.Database.Database.ExeProcDataTable("p_edu_NationGetList", objArr);
        }


        /// <summary>
        /// 政治面貌列表获取
        /// </summary>
        /// <returns>政治面貌列表</returns>
        public static DataTable ZZMM_GetList()
        {
            // Same parameterless pattern for the ZZMM list.
            object[] objArr = { null };
            return System.Database.Database.ExeProcDataTable("p_edu_ZZMMGetList", objArr);
        }

        /// <summary>
        /// 一个教师的职务等级
        /// </summary>
        /// <param name="TeacherRank_ID">教师职务等级编号</param>
        /// <returns>教师职务等级</returns>
        public static string TeacherRank_NameGet(int TeacherRank_ID)
        {
            object[] objArr = { null, TeacherRank_ID };
            // ToString turns a DBNull scalar into an empty string, but if the helper returns a
            // null reference the call throws NullReferenceException before anything is returned.
            return System.Database.Database.ExeProcScalar("p_edu_TeacherRankNameGet", objArr).ToString();
        }



        /// <summary>
        /// 根据编号获取名称
        /// </summary>
        /// <param name="EduDegree_ID">教育程度编号</param>
        /// <returns>教育程度编号</returns>
        public static string EduDegree_NameGet(int EduDegree_ID)
        {
            object[] objArr = { null, EduDegree_ID };
            // Resolves one ID to its name with the same empty-string and null behaviour as
            // TeacherRank_NameGet.
            return System.Database.Database.ExeProcScalar("p_edu_EduDegreeNameGet", objArr).ToString();
        }


        /// <summary>
        /// 根据编号获取名称
        /// </summary>
        /// <param name="XueWei_ID">学位编号</param>
        /// <returns>学位编号</returns>
        public static string XueWei_NameGet(int XueWei_ID)
        {
            object[] objArr = { null, XueWei_ID };
            // Same single-ID name lookup as EduDegree_NameGet, through the XueWei procedure.
            return System.Database.Database.ExeProcScalar("p_edu_XueWeiNameGet", objArr).ToString();
        }

        /// <summary>
        /// 根据编号获取名称
        /// </summary>
        /// <param name="Nation_ID">民族编号</param>
        /// <returns>传入民族的名称</returns>
        public static string NationName_Get(int Nation_ID)
        {
            object[] objArr = { null, Nation_ID };
            // Same single-ID name lookup, through the nation procedure.
            return System.Database.Database.ExeProcScalar("p_edu_NationNameGet", objArr).ToString();
        }


        /// <summary>
        /// 根据编号获取名称
        /// </summary>
        /// <param name="ZZMM_ID">政治面貌编号</param>
        /// <returns>政治面貌编号</returns>
        public static string ZZMMName_Get(int ZZMM_ID)
        {
            object[] objArr = { null, ZZMM_ID };
            // Same single-ID name lookup, through the ZZMM procedure.
            return System.Database.Database.ExeProcScalar("p_edu_ZZMMNameGet", objArr).ToString();
        }

        #endregion

        #region 职员

        /// <summary>
        /// 职员列表获取
        /// </summary>
        /// <param name="Unit_ID">职员所在的单位编号</param>
        /// <param name="Organization_ID">职员所在的部门编号</param>
        /// <param name="KeyWord">姓名或性别的过滤关键字</param>
        /// <returns>教师列表</returns>
        public static DataTable Employee_GetList(int Organization_ID, string KeyWord, int Unit_ID)
        {
            // Forwards with IsListChild fixed at 0, mirroring the three-argument Teacher_GetList.
            return eduUsers.Employee_GetList(Organization_ID, KeyWord, Unit_ID, 0);
        }


        /// <summary>
        /// 职员列表获取
        /// </summary>
        /// <param name="Unit_ID">职员所在的单位编号</param>
        /// <param name="Organization_ID">职员所在的部门编号</param>
        /// <param name="KeyWord">姓名或性别的过滤关键字</param>
        /// <returns>教师列表</returns>
        public static DataTable Employee_GetList(int Organization_ID, string KeyWord, int Unit_ID, int IsListChild)
        {
            // Same argument order as Teacher_GetList, sent to the employee procedure.
            object[] objArr = { null, Organization_ID, KeyWord, Unit_ID, IsListChild };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_EmployeeGetList", objArr);
        }



        /// <summary>
        /// 删除一个职员
        /// </summary>
        /// <param name="Employee_ID">将要删除的职员编号</param>

        public static void Employee_Delete(int Employee_ID)
        {
            object[] objArr = { null, Employee_ID };
            // Deletes by ID alone, like Teacher_Delete.
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_EmployeeDelete", objArr);
        }

        /// <summary>
        /// 教师加入的LOGO类型表
        /// </summary>
        public static DataTable InOrgType_GetList()
        {
            // Employee counterpart of InTRGroupType_GetList; it reads a separate InOrgType
            // procedure rather than the teacher group one.
            object[] objArr = { null };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_InOrgTypeGetList", objArr);
        }

        /// <summary>
        /// 教师离开的类型列表
        /// </summary>
        public static DataTable OutOrgType_GetList()
        {
            // Employee counterpart of OutTRGroupType_GetList, used for the leave types that
            // Employee_OutOrg takes as OutOrgType_ID.
            object[] objArr = { null };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_OutOrgTypeGetList", objArr);
        }


        /// <summary>
        /// 添加一个新的职员记录
        /// </summary>
        /// <param name="TeacherNo">教师工号</param>
        /// <param name="TeacherName">教师姓名</param>
        /// <param name="Sex">教师性别</param>
        /// <param name="Title">职称</param>
        /// <param name="SubjectName">所教学科</param>
        /// <param name="SGradeName">所教年级</param>
        /// <param name="Organization_ID">所在教研组</param>
        /// <param name="User_ID">教科专网登录用编号</param>
        /// <param name="Unit_ID">所在单位编号</param>
        /// <returns>创建完毕的职务编号</returns>
        public static int Employee_Add(string EmployeeNo, string EmployeeName, int Sex, int Organization_ID, int User_ID, int Unit_ID)
        {
            // Same output pattern as Teacher_Add: Employee_ID is boxed as 0 when the array is
            // built, and the new ID must be read back from slot 1 rather than from this local.
            int Employee_ID = 0;
            // Employees carry no title, subject or grade, so this array has three fewer values
            // than the one Teacher_Add builds.
            object[] objArr = { null, Employee_ID, EmployeeNo, EmployeeName, Sex, Organization_ID, User_ID, Unit_ID };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_EmployeeAdd", objArr);
            // Unboxing throws InvalidCastException on DBNull or a non-int value; there is no
            // fallback to 0 here as there is in Student_Add.
            Employee_ID = (int)objArr[1];

            return Employee_ID;
        }

        /// <summary>
        /// 添加一个职员到指定的部门
        /// </summary>
        /// <param name="Employee_ID">职员编号</param>
        /// <param name="EmployeeNo">职员编号</param>
        /// <param name="Organization_ID">将要加入的部门编号</param>
        /// <param name="InOrgType_ID">职员加入的方式</param>
        /// <param name="Remark">职员加入的原因</param>
        public static void Employee_InOrg(int Employee_ID, string EmployeeNo, int Organization_ID, int InOrgType_ID, string Remark)
        {
            // Both Employee_ID and EmployeeNo are forwarded unchanged, as in Teacher_InOrg.
            object[] objArr = { null, Employee_ID, EmployeeNo, Organization_ID, InOrgType_ID, Remark };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_EmployeeInOrg", objArr);
        }


        /// <summary>
        /// 获取一个职员的详细信息
        /// </summary>
        /// <param name="Employee_ID">要获取的职员编号</param>
        /// <returns>职员信息DataReader</returns>
        public static SqlDataReader EmployeeInfo_GetSingle(int Employee_ID)
        {
            object[] objArr = { null, Employee_ID };
            // Returns an unread reader; the caller must call Read and Close.
            return System.Database.Database.ExeProcDataReader("p_edu_eduUsers_EmployeeInfoGetSingle", objArr);
        }


        /// <summary>
        /// 修改教师的基本信息
        /// </summary>
        /// <param name="Employee_ID">教师编号</param>
        /// <param name="EmployeeNo">职员工号</param>
        /// <param name="EmployeeName">教师姓名</param>
        /// <param name="Sex">教师性别</param>
        public static void EmployeeInfo_Save(int Employee_ID, string EmployeeNo, string EmployeeName, int Sex)
        {
            // Only number, name and sex are sent; organization changes go through Employee_InOrg
            // and Employee_OutOrg.
            object[] objArr = { null, Employee_ID, EmployeeNo, EmployeeName, Sex };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_EmployeeInfoSave", objArr);
        }


        /// <summary>
        /// 将指定的职员移出指定的部门
        /// </summary>
        /// <param name="Employee_ID">将要移除的职员的编号</param>
        /// <param name="OutOrgType_ID">职员离开的方式</param>
        /// <param name="Remark">职员离开的原因</param>
        public static void Employee_OutOrg(int Employee_ID, int OutOrgType_ID, string Remark)
        {
            // As with Teacher_OutOrg, no organization ID is passed, only the employee, leave type
            // and remark.
            object[] objArr = { null, Employee_ID, OutOrgType_ID, Remark };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_EmployeeOutOrg", objArr);
        }


        /// <summary>
        /// 设置一个职员为离职状态
        /// </summary>
        /// <param name="Employee_ID">将要移除的职员的编号</param>
        public static void Employee_SetIsOut(int Employee_ID)
        {
            object[] objArr = { null, Employee_ID };
            // Takes only the ID and no flag value, so the state written is decided by the
            // procedure.
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_EmployeeSetIsOut", objArr);
        }


        /// <summary>
        /// 获取指定的职员加入的所有部门
        /// </summary>
        /// <param name="Employee_ID">职员编号</param>
        /// <returns>该职员加入的所有部门</returns>
        public static DataTable EmployeeOrg_GetList(int Employee_ID)
        {
            object[] objArr = { null, Employee_ID };
            // Returns every organization row linked to this employee.
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_EmployeeOrgGetList", objArr);
        }



        /// <summary>
        /// 获取指定部门的部门编号
        /// </summary>
        /// <param name="Organization_ID">部门编号</param>
        /// <param name="KeyWord">姓名或性别的过滤关键字</param>
        /// <returns>原先存在过的所有职员</returns>
        public static DataTable EmployeeHistory_GetList(int Organization_ID, string KeyWord, int Unit_ID)
        {
            // Same filter arguments as the three-argument Employee_GetList, sent to the history
            // procedure.
            object[] objArr = { null, Organization_ID, KeyWord, Unit_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_EmployeeHistoryGetList", objArr);
        }


        /// <summary>
        /// Year-and-month variant of EmployeeHistory_GetList, mirroring TeacherHistory_GetList2.
        /// </summary>
        public static DataTable EmployeeHistory_GetList2(int Year, int Month, string KeyWord, int Unit_ID)
        {
            // Year and Month are passed without range checks.
            object[] objArr = { null, Year, Month, KeyWord, Unit_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_EmployeeHistoryGetList2", objArr);
        }


        #endregion

        #region 学生

        /// <summary>
        /// 学生列表获取
        /// </summary>
        /// <param name="Class_ID">学生所在的班级编号</param>
        /// <param name="KeyWord">姓名或性别的过滤关键字</param>
        /// <returns>学生列表</returns>
        public static DataTable Student_GetList(int Class_ID, string KeyWord, int Unit_ID)
        {

            // Filters by class, keyword and unit; StudentSearch_GetList takes a grade in the same
            // position and calls the GetList3 procedure instead.
            object[] objArr = { null, Class_ID, KeyWord, Unit_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_StudentGetList", objArr);
        }


        /// <summary>
        /// 学生列表获取
        /// </summary>
        /// <param name="Grade_ID">研究的年级编号</param>
        /// <param name="KeyWord">姓名或性别的过滤关键字</param>
        /// <param name="Unit_ID">单位编号</param>
        /// <returns>学生列表</returns>
        public static DataTable StudentSearch_GetList(int Grade_ID, string KeyWord, int Unit_ID)
        {

            // Grade_ID occupies the slot that Student_GetList uses for Class_ID; the procedure
            // name, not the array shape, tells the two apart.
            object[] objArr = { null, Grade_ID, KeyWord, Unit_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_StudentGetList3", objArr);
        }


        /// <summary>
        /// 学生列表获取（包含班级）
        /// </summary>
        /// <param name="Unit_ID">当前登录用户所属的学校，就是学生所属的学校</param>
        /// <returns>学生列表（包含班级）</returns>
        public static DataTable Student_GetList2(int Organization_ID)
        {

            // Takes only an organization ID, with no keyword or unit filter.
            object[] objArr = { null, Organization_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_StudentGetList2", objArr);
        }

        /// <summary>
        /// 学生列表获取（包含班级）
        /// </summary>
        /// <param name="Unit_ID">当前登录用户所属的学校，就是学生所属的学校</param>
        /// <returns>学生列表（包含班级）</returns>
        public static DataTable Student_GetList2_V(int Organization_ID)
        {

            // Same single argument as Student_GetList2 but runs the _V procedure.
            object[] objArr = { null, Organization_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_StudentGetList2_V", objArr);
        }

        /// <summary>
        /// 学生列表获取（包含班级） by xml
        /// </summary>
        /// <param name="Unit_ID">当前登录用户所属的学校，就是学生所属的学校</param>
        /// <returns>学生列表（包含班级）</returns>
        public static XmlDocument Student_GetList2XD(int Organization_ID)
        {

            // Runs the same procedure as Student_GetList2 but asks the helper for an XmlDocument,
            // so both methods must change together if that procedure's arguments change.
            object[] objArr = { null, Organization_ID };
            return System.Database.Database.ExeProcXmlDocument("p_edu_eduUsers_StudentGetList2", objArr);
        }




        /// <summary>
        /// 学生加入班级的原因类型
        /// </summary>
        /// <param name="Class_ID">班级编号</param>
        /// <returns>学生加入班级的原因类型</returns>
        public static DataTable InClassType_GetList()
        {
            // Parameterless lookup of join types; the Class_ID mentioned in the summary is not a
            // parameter of this method.
            object[] objArr = { null };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_InClassTypeGetList", objArr);
        }

        /// <summary>
        /// 学生离开班级的原因类型
        /// </summary>
        /// <param name="Class_ID">班级编号</param>
        /// <returns>学生离开班级的原因类型</returns>
        public static DataTable OutClassType_GetList()
        {
            // Parameterless lookup of leave types, the values Student_OutClass takes as
            // OutClassType_ID.
            object[] objArr = { null };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_OutClassTypeGetList", objArr);
        }



        /// <summary>
        /// 添加一个新的学生记录
        /// </summary>
        /// <returns>学生ID</returns>
        public static int Student_Add(string StudentNo, string StudentName, string TYBH,
            int Sex, string Birthday, int IsJieDu, int Class_ID, int User_ID, int Unit_ID)
        {
            // Same output pattern as Teacher_Add, with the new ID expected in slot 1 after the
            // call.
            int Student_ID = 0;
            // Birthday is passed as a string unchanged; unlike TeacherDetail_Save, this method
            // does no date check on it.
            object[] objArr = { null, Student_ID, StudentNo,
						StudentName, TYBH, Sex, Birthday,
						IsJieDu, Class_ID, User_ID, Unit_ID };

            // Exceptions from the procedure call are not caught here and reach the caller.
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_StudentAdd", objArr);

            // The cast is guarded: if slot 1 holds DBNull or a non-int after the call, the method
            // returns 0 instead of throwing.
            try
            {
                Student_ID = (int)objArr[1];
            }
            catch
            {
                // 0 marks that no usable ID came back, so callers must check for it before using
                // the result as a student ID.
                Student_ID = 0;
            }


            return Student_ID;
        }


        /// <summary>
        /// 添加一个学生到指定的班级
        /// </summary>
        /// <param name="Student_ID">学生编号</param>
        /// <param name="StudentNo">学号</param>
        /// <param name="Class_ID">将要加入的班级编号</param>
        /// <param name="InClassType_ID">学生加入的方式</param>
        /// <param name="Remark">学生加入的原因</param>
        public static void Student_InClass(int Student_ID, string StudentNo, int Class_ID, int InClassType_ID, string Remark)
        {
            // Both Student_ID and StudentNo are forwarded unchanged, in the same shape as
            // Teacher_InOrg and Employee_InOrg.
            object[] objArr = { null, Student_ID, StudentNo, Class_ID, InClassType_ID, Remark };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_StudentInClass", objArr);
        }

        /// <summary>
        /// 将指定的学生移出指定的班级
        /// </summary>
        /// <param name="Student_ID">将要移除的学生的编号</param>
        /// <param name="Class_ID">将要移除的班级编号</param>
        /// <param name="OutClassType_ID">学生离开的方式</param>
        /// <param name="Remark">学生离开的原因</param>
        public static void Student_OutClass(int Student_ID, int Class_ID, int OutClassType_ID, string Remark)
        {
            // The class ID is passed explicitly here, unlike Teacher_OutOrg and Employee_OutOrg,
            // which name no organization.
            object[] objArr = { null, Student_ID, Class_ID, OutClassType_ID, Remark };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_StudentOutClass", objArr);
        }

        /// <summary>
        /// 删除一个学生
        /// </summary>
        /// <param name="Student_ID">将要删除的学生编号</param>
        public static void Student_Delete(int Student_ID)
        {
            object[] objArr = { null, Student_ID };
            // Deletes by ID alone; class membership and parent links are handled by their own
            // methods.
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_StudentDelete", objArr);
        }


        /// <summary>
        /// 获取一个学生的详细信息
        /// </summary>
        /// <param name="Student_ID">要获取的学生编号</param>
        /// <returns>学生信息DataReader</returns>
        public static SqlDataReader StudentInfo_GetSingle(int Student_ID)
        {
            // Three overloads share this name and each runs its own procedure. An int selects by
            // Student_ID; (int, string, int) selects by grade, student number and unit; a single
            // string selects by student number. The compiler picks the overload from the argument
            // types, so StudentInfo_GetSingle("123") lands on the StudentNo overload, not the ID
            // one.
            object[] objArr = { null, Student_ID };
            return System.Database.Database.ExeProcDataReader("p_edu_eduUsers_StudentInfoGetSingle", objArr);
        }


        /// <summary>
        /// 获取一个学生的详细信息
        /// </summary>
        /// <param name="StudentNo">学生学号</param>
        /// <returns>学生信息DataReader</returns>
        public static SqlDataReader StudentInfo_GetSingle(int Grade_ID, string StudentNo, int Unit_ID)
        {
            // Runs the GetSingle2 procedure with grade, student number and unit in that order.
            object[] objArr = { null, Grade_ID, StudentNo, Unit_ID };
            return System.Database.Database.ExeProcDataReader("p_edu_eduUsers_StudentInfoGetSingle2", objArr);
        }


        /// <summary>
        /// 获取一个学生的详细信息
        /// </summary>
        /// <param name="StudentNo">学生学号</param>
        /// <returns>学生信息DataReader</returns>
        public static SqlDataReader StudentInfo_GetSingle(String StudentNo)
        {
            // Runs the GetSingle4 procedure with only the student number.
            object[] objArr = { null, StudentNo };
            return System.Database.Database.ExeProcDataReader("p_edu_eduUsers_StudentInfoGetSingle4", objArr);
        }


        /// <summary>
        /// 获取一个学生的详细信息 
        /// </summary>
        /// <param name="StudentNo">学生学号</param>
        /// <returns>学生信息DataReader (包含Class_ID)</returns>
        public static SqlDataReader StudentInfo_GetSingle2(string TYBH)
        {
            // A second single-string overload of StudentInfo_GetSingle would clash with the
            // StudentNo one, so this TYBH lookup needs its own name; it runs the GetSingle3
            // procedure.
            object[] objArr = { null, TYBH };
            return System.Database.Database.ExeProcDataReader("p_edu_eduUsers_StudentInfoGetSingle3", objArr);
        }




        /// <summary>
        /// 修改学生的基本信息
        /// </summary>
        /// <param name="Student_ID">学生编号</param>
        /// <param name="StudentNo">学号</param>
        /// <param name="StudentName">学生姓名</param>
        /// <param name="TYBH">学号，同一编号</param>
        /// <param name="Sex">学生性别</param>
        /// <param name="Birthday">生日</param>
        /// <param name="IsJieDu">是否借读，1是 ， 0 是</param>
        /// <returns></returns>
        public static void StudentInfo_Save(int Student_ID, string StudentNo, string StudentName,
                                                    string TYBH, int Sex, string Birthday, int IsJieDu)
        {
            // The last two slots are null, so this overload sends the same ten-slot array as the
            // one taking WL_ID and ZJUnit_ID, with those two values left null.
            object[] objArr = { null, Student_ID, StudentNo,
						 StudentName, TYBH, Sex, Birthday, IsJieDu, null, null };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_StudentInfoSave", objArr);
        }




        /// <summary>
        /// 修改学生的基本信息
        /// </summary>
        /// <param name="Student_ID">学生编号</param>
        /// <param name="StudentNo">学号</param>
        /// <param name="StudentName">学生姓名</param>
        /// <param name="TYBH">学号，同一编号</param>
        /// <param name="Sex">学生性别</param>
        /// <param name="Birthday">生日</param>
        /// <param name="IsJieDu">是否借读，1是 ， 0 是</param>
        /// <returns></returns>
        public static void StudentInfo_Save(int Student_ID, string StudentNo, string StudentName,
                                                    string TYBH, int Sex, string Birthday, int IsJieDu,
                                                        int WL_ID, int ZJUnit_ID)
        {
            // Same procedure as the seven-argument overload, with WL_ID and ZJUnit_ID in the last
            // two slots instead of null.
            object[] objArr = { null, Student_ID, StudentNo,
						 StudentName, TYBH, Sex, Birthday, IsJieDu, 
                        WL_ID, ZJUnit_ID};
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_StudentInfoSave", objArr);
        }



        /// <summary>
        /// 绑定一个学生到Web网站登录账号
        /// </summary>
        /// <param name="Student_ID">学生编号</param>
        /// <param name="User_ID">系统中的用户编号</param>
        /// <returns>创建是否成功</returns>
        public static Boolean WebUser_SaveS(int Student_ID, int User_ID)
        {
            object[] objArr = { null, Student_ID, User_ID };
            // Any failure surfaces only as an exception from ExeProcNonQuery.
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_WebUserSaveS", objArr);

            // The method returns true whenever the call returns; it never returns false.
            return true;
        }




        /// <summary>
        /// 根据一个学生编号，获取他所有的班级（包含借读班级）
        /// </summary>
        /// <param name="Student_ID">要查询的学生编号</param>
        /// <returns>学生所在的班级编号</returns>
        public static DataTable StudentClass_GetList(int Student_ID)
        {
            // The rows returned here feed StudentSTerm_GetList, which reads their Class_ID,
            // ClassName, BeginSTerm_ID and EndSTerm_ID columns.
            object[] objArr = { null, Student_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_StudentClassGetList", objArr);
        }




        /// <summary>
        /// 根据一个学生编号，获取在班级中存在期间的所有学期编号（包含借读）
        /// </summary>
        /// <param name="Student_ID">要查询的学生编号</param>
        /// <returns>学生所在的班级 存在 期间对应的所有学期编号</returns>
        public static DataTable StudentSTerm_GetList(int Student_ID)
        {
            // The result table is built in memory rather than returned by a procedure; its five
            // columns are filled from the class rows and each class's term table.
            DataTable StudentSTermTable = new DataTable();

            // 构造表格信息
            StudentSTermTable.Columns.Add("Class_ID", typeof(int));
            StudentSTermTable.Columns.Add("ClassName", typeof(string));
            StudentSTermTable.Columns.Add("STerm_ID", typeof(int));
            StudentSTermTable.Columns.Add("STermName", typeof(string));
            StudentSTermTable.Columns.Add("MinTermName", typeof(string));

            // Gives one row per class the student has belonged to.
            DataTable StudentClassTable = eduUsers.StudentClass_GetList(Student_ID);

            // Each class row expands into zero or more term rows. Nothing is deduplicated, so a
            // term reached through two classes appears once per class, with a different Class_ID.
            for (int Row = 0; Row < StudentClassTable.Rows.Count; Row++)
            {
                // 班级编号
                int nClass_ID = int.Parse(StudentClassTable.Rows[Row]["Class_ID"].ToString());

                // 班级名称
                string ClassName = StudentClassTable.Rows[Row]["ClassName"].ToString();

                // 开始的学期和结束的学期都是有的 - - 说明是从以前存在的班级中调出来的 - -
                int BeginSTerm_ID = int.Parse(StudentClassTable.Rows[Row]["BeginSTerm_ID"].ToString());

                // -1 marks an open end: when EndSTerm_ID is empty (a DBNull reads as an empty
                // string), the variable stays at -1 and the filter below has no upper bound.
                int EndSTerm_ID = -1;

                // Only EndSTerm_ID is checked for emptiness; an empty BeginSTerm_ID would already
                // have made int.Parse above throw FormatException.
                if (StudentClassTable.Rows[Row]["EndSTerm_ID"].ToString().Length > 0)
                {
                    EndSTerm_ID = int.Parse(StudentClassTable.Rows[Row]["EndSTerm_ID"].ToString());
                }



                // 根据班级编号，获取这个班级的所有的学期
                DataTable  TermTable = eduTerm.PreSTerm_GetList(nClass_ID);



                // Terms come from eduTerm.PreSTerm_GetList for this class, whose table must supply
                // STerm_ID, STermName and MinTermName columns.
                for (int i = 0; i < TermTable.Rows.Count; i++)
                {
                    // 学期编号
                    int nSTerm_ID = int.Parse(TermTable.Rows[i]["STerm_ID"].ToString());
                    // Keeps terms from the begin term inclusive up to the end term exclusive. For
                    // example, with Begin 5 and End 8, terms 5, 6 and 7 are kept and 8 is dropped;
                    // with End -1 or 0, every term from 5 upward is kept. Which terms fall in
                    // between depends only on the numeric order of the IDs.
                    if ((nSTerm_ID >= BeginSTerm_ID) && ((EndSTerm_ID <= 0) || (nSTerm_ID < EndSTerm_ID)))
                    {
                        DataRow TermRow = StudentSTermTable.NewRow();

                        // The ID is written as a string into a column typed int, so the DataRow
                        // converts it back to int.
                        TermRow["Class_ID"] = nClass_ID.ToString(); //班级编号
                        TermRow["ClassName"] = ClassName; //班级名称
                        TermRow["STerm_ID"] = nSTerm_ID.ToString(); //学期编号
                        TermRow["STermName"] = TermTable.Rows[i]["STermName"].ToString();
                        TermRow["MinTermName"] = TermTable.Rows[i]["MinTermName"].ToString();

                        // Rows are appended in class order, then in the order the term table lists
                        // them.
                        StudentSTermTable.Rows.Add(TermRow);
                    }


                }


            }
            // If StudentClass_GetList returns no rows, the table comes back with its five columns
            // and no rows.
            return StudentSTermTable;

        }




        /// <summary>
        /// 设置一个学生为离职状态
        /// </summary>
        /// <param name="Student_ID">将要移除的学生的编号</param>
        public static void Student_SetIsOut(int Student_ID, int IsOut)
        {
            // IsOut is passed as given; this method does not limit it to 0 or 1.
            object[] objArr = { null, Student_ID, IsOut };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_StudentSetIsOut", objArr);
        }

        /// <summary>
        /// 设置一个学生为离职状态
        /// </summary>
        /// <param name="Student_ID">将要移除的学生的编号</param>
        public static void Student_SetIsZJ(int Student_ID, int IsZJ)
        {
            // IsZJ is passed as given, with the same shape as Student_SetIsOut.
            object[] objArr = { null, Student_ID, IsZJ };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_StudentSetIsZJ", objArr);
        }


        /// <summary>
        /// 获取指定单位下已经离校的所有学生
        /// </summary>
        /// <param name="Unit_ID">学校编号</param>
        /// <param name="KeyWord">姓名或性别的过滤关键字</param>
        /// <returns>已经离校的所有学生</returns>
        public static DataTable StudentHistory_GetList(int Organization_ID, string KeyWord, int Unit_ID)
        {
            // Wraps the private overload with IsOut 1; the public VClassStudent_GetList uses the
            // same procedure with 0, so the two public methods differ only in this flag.
            return eduUsers.VClassStudent_GetList(Organization_ID, KeyWord, Unit_ID, 1);
        }


        /// <summary>
        /// 获取指定单位下已经离校的所有学生
        /// </summary>
        /// <param name="Unit_ID">学校编号</param>
        /// <param name="KeyWord">姓名或性别的过滤关键字</param>
        /// <returns>已经离校的所有学生</returns>
        private static DataTable VClassStudent_GetList(int Organization_ID, string KeyWord, int Unit_ID, int IsOut)
        {
            // Both public wrappers end here, so the history procedure receives the IsOut flag as
            // its last value.
            object[] objArr = { null, Organization_ID, KeyWord, Unit_ID, IsOut };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_StudentHistoryGetList", objArr);
        }

        /// <summary>
        /// 获取指定单位下已经离校的所有学生
        /// </summary>
        /// <param name="Unit_ID">学校编号</param>
        /// <param name="KeyWord">姓名或性别的过滤关键字</param>
        /// <returns>已经离校的所有学生</returns>
        public static DataTable VClassStudent_GetList(int Organization_ID, string KeyWord, int Unit_ID)
        {
            // Passes IsOut 0 to the same procedure StudentHistory_GetList uses with 1.
            return eduUsers.VClassStudent_GetList(Organization_ID, KeyWord, Unit_ID, 0);
        }


        /// <summary>
        /// 获取当前分班指定年级的所有学生
        /// </summary>
        /// <param name="Class_ID">当前分班的年级编号</param>
        /// <returns>当前分班年级的所有学生</returns>
        public static DataTable FenBanStudent_GetList(int Class_ID)
        {
            // Despite the parameter name in the summary, the value is sent as Class_ID in the
            // single data slot.
            object[] objArr = { null, Class_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_FenBanStudentGet", objArr);
        }

        /// <summary>
        /// 重新恢复一个离校学生
        /// </summary>
        /// <param name="Student_ID">将要删除的恢复的编号</param>
        /// <returns>成功则返回刚刚恢复的编号，不成功则返回-1</returns>
        public static int StudentHistory_ReSet(int Student_ID)
        {
            // Slot 1 is preset to -1, so if the procedure leaves it unchanged the method returns
            // -1; the cast throws if the slot ends up DBNull or a non-int.
            object[] objArr = { null, -1, Student_ID };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_StudentHistoryReSet", objArr);
            return (int)objArr[1];
        }

        /// <summary>
        /// 获取一个用户默认的学段编号
        /// </summary>
        /// <param name="User_ID">用户编号</param>
        /// <returns>学段编号</returns>
        public static int StudentSGrade_Get(int User_ID)
        {
            // Slot 1 is preset to -1 as in StudentHistory_ReSet, but this result goes through
            // ToString and int.Parse.
            object[] objArr = { null, -1, User_ID };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_StudentSGradeGet", objArr);
            // Any numeric type or numeric string in slot 1 is accepted, while DBNull, which prints
            // as an empty string, makes int.Parse throw FormatException.
            return int.Parse(objArr[1].ToString());
        }


        /// <summary>
        /// 获取指定学校的所有学生
        /// </summary>
        /// <param name="Unit_ID">学校的单位编号</param>
        /// <returns>指定学校的所有学生</returns>
        public static int UnitStudent_GetList(int Unit_ID)
        {
            object[] objArr = { null, Unit_ID };
            // The procedure is run as a scalar query, so the method returns a single number rather
            // than a table.
            object Result = System.Database.Database.ExeProcScalar("p_edu_eduUsers_UnitStudentGetList", objArr);
            // The unboxing cast throws NullReferenceException on a null scalar and
            // InvalidCastException on DBNull or a non-int value.
            return (int)Result;
        }


        /// <summary>
        /// 根据学生编号修改学号
        /// </summary>
        /// <param name="Student_ID">学生编号</param>
        /// <param name="NewStudentNo">学生学号</param>
        public static void StudentNo_Modify(int Student_ID, string NewStudentNo)
        {
            // Changes one student's number by ID; StudentNo_ModifyAll covers a whole grade.
            object[] objArr = { null, Student_ID, NewStudentNo };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_StudentNoModify", objArr);
        }


        /// <summary>
        /// 一键修改所有学生学号
        /// </summary>
        /// <param name="Grade_ID">学生年级编号</param>
        /// <param name="Prefix">学生学号</param>
        public static void StudentNo_ModifyAll(int Grade_ID, string Prefix)
        {
            // One call covers the whole grade, and the prefix is passed as given.
            object[] objArr = { null, Grade_ID, Prefix };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_StudentNoModifyAll", objArr);
        }


        /// <summary>
        /// 添加一对家长孩子对应关系
        /// </summary>
        /// <param name="Parent_ID">家长返回值</param>
        /// <param name="Child_ID">孩子返回值</param>
        public static void ParentChild_Save(int Parent_ID, int Child_ID)
        {
            // Parent and child IDs are passed in that order; swapping them stores the link the
            // other way round.
            object[] objArr = { null, Parent_ID, Child_ID };
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_ParentChildSave", objArr);
        }



        /// <summary>
        /// 删除一对家长孩子对应关系
        /// </summary>
        /// <param name="Child_ID">学生编号</param>
        public static void ParentChild_Delete(int Child_ID)
        {
            object[] objArr = { null, Child_ID };
            // Removes the link by Child_ID only, so the caller does not need to know the parent.
            System.Database.Database.ExeProcNonQuery("p_edu_eduUsers_ParentChildDelete", objArr);
        }


        /// <summary>
        /// 家长孩子列表获取
        /// </summary>
        /// <param name="Unit_ID">当前登录用户所属的学校，就是家长孩子所属的学校</param>
        /// <param name="Organization_ID">当前所属的学校编号或者班级编号</param>
        /// <param name="KeyWord">搜索条件</param>
        public static DataTable ParentChild_GetList(int Organization_ID, string KeyWord, int Unit_ID)
        {
            // Same organization, keyword and unit argument order as the other list methods here.
            object[] objArr = { null, Organization_ID, KeyWord, Unit_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_ParentChildGetList", objArr);
        }


        /// <summary>
        /// 获取已经毕业的所有学生的孩子列表
        /// </summary>
        /// <param name="Unit_ID">当前登录用户所属的学校，就是这些学生所属的学校</param>
        /// <param name="Organization_ID">当前所属的班级编号</param>
        public static DataTable LeaveStudent_GetList(int Organization_ID, int Unit_ID)
        {
            // Takes organization and unit, with no keyword filter.
            object[] objArr = { null, Organization_ID, Unit_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_LeaveStudentGetList", objArr);
        }

        /// <summary>
        /// 获取指定单位下已经离职的所有家长
        /// </summary>
        /// <param name="Unit_ID">当前登录用户所属的学校，就是这些家长所属的学校</param>
        /// <param name="Organization_ID">当前所属的班级编号</param>
        public static DataTable LeaveParent_GetList(int Organization_ID, int Unit_ID)
        {
            // Same two arguments as LeaveStudent_GetList, sent to the parent procedure.
            object[] objArr = { null, Organization_ID, Unit_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduUsers_LeaveParentGetList", objArr);
        }

        /// <summary>
        /// 获取一对家长孩子对应关系的详细信息
        /// </summary>
        /// <param name="Child_ID">要获取的孩子编号</param>
        public static SqlDataReader ParentChild_GetSingle(int Child_ID)
        {
            // Returns an unread reader keyed by the child; the caller must Read and Close it.
            object[] objArr = { null, Child_ID };
            return System.Database.Database.ExeProcDataReader("p_edu_eduUsers_ParentChildGetSingle", objArr);
        }

        /// <summary>
        /// 获取一个监护人所对应的孩子编号
        /// </summary>
        /// <param name="Parent_ID">监护人编号</param>
        /// <returns>孩子编号</returns>
        public static int Child_Get(int Parent_ID)
        {
            object[] objArr = { null, Parent_ID };
            // Unboxes the scalar directly; if the procedure yields no value, the cast throws
            // (NullReferenceException for null, InvalidCastException for DBNull) rather than
            // returning a default.
            return (int)System.Database.Database.ExeProcScalar("p_edu_eduUsers_ChildGet", objArr);
        }

        /// <summary>
        /// 获取一个孩子所对应的监护人编号
        /// </summary>
        /// <param name="Child_ID">孩子编号</param>
        /// <returns>监护人编号</returns>
        public static int Parent_Get(int Child_ID)
        {
            object[] objArr = { null, Child_ID };
            // Reverse of Child_Get, with the same throwing behaviour when no value comes back.
            return (int)System.Database.Database.ExeProcScalar("p_edu_eduUsers_ParentGet", objArr);
        }

        /// <summary>
        /// 获取一个学生编号
        /// </summary>
        /// <param name="User_ID">用户编号</param>
        /// <returns>学生编号</returns>
        public static int StudentID_Get(int User_ID)
        {
            object[] objArr = { null, User_ID };
            // Same direct unboxing as Child_Get, so a user with no student ID makes this method
            // throw.
            return (int)System.Database.Database.ExeProcScalar("p_edu_eduUsers_StudentIDGet", objArr);
        }



        /// <summary>
        /// 获取一个老师编号
        /// </summary>
        /// <param name="User_ID">用户编号</param>
        /// <returns>老师编号</returns>
        public static int TeacherID_Get(int User_ID)
        {
            object[] objArr = { null, User_ID };
            // Same pattern as StudentID_Get, through the teacher procedure.
            return (int)System.Database.Database.ExeProcScalar("p_edu_eduUsers_TeacherIDGet", objArr);
        }



        /// <summary>
        /// 学校年级未登录人数获取
        /// </summary>
        /// <param name="Unit_ID">单位编号</param>
        /// <returns>年级编号, 年级名称, 未登录数</returns>
        public static DataTable NoLogin_GradeCountGet(int Unit_ID)
        {
            // Counts come back as rows of a DataTable, one per grade as listed in the summary.
            object[] objArr = { null, Unit_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduNoLoginGradeCountGet", objArr);
        }

        /// <summary>
        /// 年级班级未登录人数获取
        /// </summary>
        /// <param name="Grade_ID">年级编号</param>
        /// <param name="Unit_ID">单位编号</param>
        /// <returns>班级编号, 班级名称, 未登录数</returns>
        public static DataTable NoLogin_ClassCountGet(int Grade_ID, int Unit_ID)
        {
            // Grade-level drill-down of NoLogin_GradeCountGet, keyed by grade and unit.
            object[] objArr = { null, Grade_ID, Unit_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduNoLoginClassCountGet", objArr);
        }

        /// <summary>
        /// 未登录学生列表获取
        /// </summary>
        /// <param name="ID">年级或班级编号</param>
        /// <param name="Unit_ID">单位编号</param>
        /// <returns>学生姓名, 所属班级, 学号</returns>
        public static DataTable NoLogin_GetList(int ID, int Unit_ID)
        {
            // Stays 0 when OrgInfo_GetSingle returns no row, which keeps the grade branch below.
            int OrgType_ID = 0;//机构类型

            // The field name is sent to the procedure as a plain string value and defaults to
            // grade mode.
            string FN = "Grade_ID";
            // Reads the organization with this ID only to learn its type; the same ID is later
            // used as the grade or class key.
            SqlDataReader OrgReader = BasePlate.Organization.OrgInfo_GetSingle(ID);
            if (OrgReader.Read())
            {
                OrgType_ID = int.Parse(OrgReader["OrgType_ID"].ToString());
            }
            // The reader is closed before the list procedure runs, so the organization lookup is
            // finished before the second database call.
            OrgReader.Close();

            // Only OrgType_ID 12 switches the field name to Class_ID; any other value, including
            // the 0 left when no organization row exists, keeps Grade_ID.
            if (OrgType_ID == 12)
            {
                FN = "Class_ID";
            }



            // ID, the chosen field name and Unit_ID go in that order; the procedure receives the
            // field name as data, not as part of its own name.
            object[] objArr = { null, ID, FN, Unit_ID };
            return System.Database.Database.ExeProcDataTable("p_edu_eduNoLoginListGet", objArr);
        }


        /// <summary>
        /// 学生信息确认模块
        /// </summary>
        /// <param name="Grade_ID">年级编号</param>
        /// <param name="StudentName">学生姓名</param>
        /// <param name="StudentNo">学生学号</param>
        /// <returns>StudentName, StudentNo, ClassName, User_Name</returns>
        public static DataTable StudentInfo_Confirm(int Grade_ID, string StudentName, string StudentNo)
        {

            // The trailing 1 goes with a StudentNo in the third slot; StudentInfo_Confirm2 sends 2
            // with a TYBH and StudentInfo_Confirm4 sends 3 with a birthday, all to the same
            // procedure.
            object[] objArr = { null, Grade_ID, StudentName, StudentNo, 1 };
            DataTable StudentTable = System.Database.Database.ExeProcDataTable("p_edu_StudentInfoConfirm", objArr);

            // More than one match is treated like no match: every row is removed, so the caller
            // gets either exactly one row or an empty table. For example, if two students share
            // the given name and number, both rows are dropped; a single match is returned
            // untouched.
            if (StudentTable.Rows.Count > 1)
            {

                // Removing from the last index down keeps the remaining indexes valid while rows
                // disappear.
                for (int i = StudentTable.Rows.Count - 1; i >= 0; i--)
                {
                    StudentTable.Rows.RemoveAt(i);
                    // AcceptChanges commits each removal, so the emptied table carries no pending
                    // row changes.
                    StudentTable.AcceptChanges();
                }

            }

            // The columns from the procedure stay in place even when every row was removed, so
            // callers can test Rows.Count without a null check.
            return StudentTable;
        }


        /// <summary>
        /// 学生信息确认模块（同一编号）
        /// </summary>
        /// <param name="Grade_ID">年级编号</param>
        /// <param name="StudentName">学生姓名</param>
        /// <param name="TYBH">学生学号</param>
        /// <returns>StudentName, StudentNo, ClassName, User_Name</returns>
        public static DataTable StudentInfo_Confirm2(int Grade_ID, string StudentName, string TYBH)
        {

            // Mode 2 pairs with TYBH in the third slot; otherwise this is identical to
            // StudentInfo_Confirm.
            object[] objArr = { null, Grade_ID, StudentName, TYBH, 2 };
            DataTable StudentTable = System.Database.Database.ExeProcDataTable("p_edu_StudentInfoConfirm", objArr);

            // Same rule: two or more matches yield an empty table, and one match is kept.
            if (StudentTable.Rows.Count > 1)
            {

                for (int i = StudentTable.Rows.Count - 1; i >= 0; i--)
                {
                    StudentTable.Rows.RemoveAt(i);
                    StudentTable.AcceptChanges();
                }

            }

            return StudentTable;
        }





        /// <summary>
        /// 学生信息确认模块（限制到班级而非年级）
        /// </summary>
        /// <param name="Class_ID">班级编号</param>
        /// <param name="StudentName">学生姓名</param>
        /// <param name="StudentNo">学生学号</param>
        /// <returns>StudentName, StudentNo, ClassName, User_Name</returns>
        public static DataTable StudentInfo_Confirm3(int Grade_ID, string StudentName, int Class_ID)
        {

            // Calls the separate StudentInfoConfirm2 procedure, passing Class_ID where the other
            // variants pass a string, and sends no mode value.
            object[] objArr = { null, Grade_ID, StudentName, Class_ID };
            DataTable StudentTable = System.Database.Database.ExeProcDataTable("p_edu_StudentInfoConfirm2", objArr);

            // Ambiguous results are cleared here exactly as in the other confirm methods.
            if (StudentTable.Rows.Count > 1)
            {

                for (int i = StudentTable.Rows.Count - 1; i >= 0; i--)
                {
                    StudentTable.Rows.RemoveAt(i);
                    StudentTable.AcceptChanges();
                }

            }

            return StudentTable;
        }




        /// <summary>
        /// 家长孩子信息确认模块
        /// </summary>
        /// <param name="Grade_ID">年级编号</param>
        /// <param name="StudentName">学生姓名</param>
        /// <param name="StudentNo">出生日期</param>
        /// <returns>ParentName, StudentName, StudentNo, ClassName</returns>
        public static DataTable StudentInfo_Confirm4(int Grade_ID, string StudentName, string Birthday)
        {

            // Mode 3 carries the birthday string in the third slot; the string is passed
            // unchanged, without the date check TeacherDetail_Save applies.
            object[] objArr = { null, Grade_ID, StudentName, Birthday, 3 };
            DataTable StudentTable = System.Database.Database.ExeProcDataTable("p_edu_StudentInfoConfirm", objArr);

            // As in the other confirm methods, more than one matching row empties the table.
            if (StudentTable.Rows.Count > 1)
            {

                for (int i = StudentTable.Rows.Count - 1; i >= 0; i--)
                {
                    StudentTable.Rows.RemoveAt(i);
                    StudentTable.AcceptChanges();
                }

            }

            // Returns zero or one row, never more.
            return StudentTable;
        }




        #endregion
    }

}
