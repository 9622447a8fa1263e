/*
 * Static data access for the exam and marks module. Nearly every method packs its arguments into
 * an object array and runs one stored procedure through Database, returning a table, a reader, a
 * scalar, an XML document or nothing. A few methods reshape results, adding readable term names or
 * nesting XT rows under their DT rows in one XML document. Import_ExamInfo and Import_TeacherInfo
 * take sync XML and drive the other methods in a fixed order. They resolve classes by SyncID,
 * create grade exams and their mark tables, attach class course exams and question structure, and
 * pass teacher and class relations to import procedures.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Database;
using System.Xml;
using BasePlate;

namespace EduPlate
{
	/// <summary>
	/// eduExam 的摘要说明。
	/// </summary>
	public class eduExam
	{

        #region 成绩考试模块


        /// <summary>
        /// 根据学期学年级获取考试列表
        /// </summary>
        public static DataTable ExamsTotal_GetList(int Grade_ID, int STerm_ID, int Unit_ID)
        {
            // Each parameter array in this class begins with a null slot, followed by the
            // procedure's arguments in the procedure's order; keep that layout and order when
            // changing any call.
            object[] objParams = new object[] {
                                                  null,
                                                  Grade_ID,
                                                  STerm_ID,
                                                  Unit_ID
                                              };
            return Database.ExeProcDataTable("p_cj_cjMethod_ExamsTotalGetList",objParams);
        }

        /// <summary>
        /// 根据考试ID删除考试信息
        /// </summary>
        /// <param name="Exams_ID">考试ID</param>
        public static void Exams_Delete(int Exams_ID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  Exams_ID
                                              };
            // Deletes by exam ID alone; when Import_ExamInfo replaces a grade exam it uses its own
            // p_cj_cjSync_ExamsDelete procedure instead.
            Database.ExeProcNonQuery( "p_cj_cjMethod_ExamsDelete", objParams);
        }


        /// <summary>
        /// 得到考试类型
        /// </summary>
        public static DataTable ExamType_GetList(int Unit_ID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  Unit_ID
                                              };
            return Database.ExeProcDataTable("p_cj_cjMethod_ExamTypeGetList", objParams);
        }


        /// <summary>
        /// 考试安排：增加一次考试并返回考试的唯一表示
        /// </summary>
        public static int Exams_Add(string ExamName, int ExamType_ID, int Grade_ID, int STerm_ID, DateTime ExamDate, int Unit_ID, int UExams_ID)
        {
            // Slot 1 starts as -1 and the new exam ID is read back from it after the call. The
            // method relies on ExeProcNonQuery writing the procedure's result into the array; if
            // nothing is written, the caller gets -1.
            object[] objParams = new object[] {
                                                  null,
                                                  -1,
                                                  ExamName,
                                                  ExamType_ID,
                                                  Grade_ID,
                                                  STerm_ID,
                                                  ExamDate,
												  Unit_ID,
                                                  UExams_ID
											  };
            Database.ExeProcNonQuery( "p_cj_cjMethod_ExamsAdd", objParams);
            return (int)objParams[1];
        }

        /// <summary>
        /// 为添加的考试创建成绩表和数据过程
        /// </summary>
        public static void Exams_CreateMarkTableAndProc(int Exams_ID)
        {
            // Needs an exam ID that already exists, so it is called right after Exams_Add, as
            // Import_ExamInfo does before adding any class course exam.
            object[] objParams = new object[] {
                                                  null,
                                                  Exams_ID
										      };
            Database.ExeProcNonQuery( "p_cj_cjMethod_CreateMarksTableAndProc", objParams);
        }


        /// <summary>
        /// 为考试添加课程考试
        /// </summary>
        public static bool ECC_Add(int Exams_ID, int Course_ID, int Grade_ID, int InCA)
        {
            // This shorter overload passes 1 for both InputType and OutType.
            return ECC_Add(Exams_ID, Course_ID, Grade_ID, 1, 1, InCA);
        }

        public static bool ECC_Add(int Exams_ID, int Course_ID, int Grade_ID, int InputType, int OutType, int InCA)
        {
            object[] objParams = new object[] {
                                                     null,
                                                     Exams_ID,
                                                     Course_ID,
                                                     Grade_ID,
                                                     InputType,
                                                     OutType,
                                                     InCA
											     };
            Database.ExeProcNonQuery( "p_cj_cjMethod_ECCAdd", objParams);
            // The return value is true on every path that comes back from the call; it carries no
            // result from the procedure.
            return true;
        }

        /// <summary>
        /// 为考试添加课程考试
        /// </summary>
        public static bool ECC_Add2(int Exams_ID, int Course_ID, int Class_ID,
            int InputType, int OutType, int FullMark, int DTS, DateTime ExamDate, int Unit_ID, int InCA)
        {
            // Unlike ECC_Add, this variant names a class and carries FullMark, DTS, ExamDate and
            // Unit_ID. Import_ExamInfo calls it once per imported class, with InCA set to 1.
            object[] objParams = new object[] {
                                                  null,
                                                  Exams_ID,
                                                  Course_ID,
                                                  Class_ID,
                                                  InputType,
                                                  OutType,
                                                  FullMark,
                                                  DTS,
                                                  ExamDate,
                                                  Unit_ID,
                                                  InCA
											  };
			Database.ExeProcNonQuery( "p_cj_cjMethod_ECCAdd2", objParams);
            return true;
        }


        /// <summary>
        /// 增加考试课程
        /// </summary>
        public static void omExamCourse_Add(int Exams_ID, int Course_ID)
        {
            // omExamCourse_Add and omExamCourse_Delete go through their own procedures, separate
            // from the ECC ones.
            object[] objParams = new object[] {
												  null,
                                                  Exams_ID,
                                                  Course_ID
											  };
            Database.ExeProcNonQuery( "p_cj_cjMethod_omExamCourseAdd",objParams);
        }


        /// <summary>
        /// 根据考试ID和课程ID删除课程考试
        /// </summary>
        public static void ECC_Delete(int Exams_ID, int Course_ID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  Exams_ID,
                                                  Course_ID
                                              };
            Database.ExeProcNonQuery( "p_cj_cjMethod_ECCDelete", objParams);
        }

        /// <summary>
        /// 根据考试ID和课程ID删除课程考试
        /// </summary>
        public static void ECC_Delete2(int Exams_ID, int Course_ID, int Class_ID)
        {
            // Same as ECC_Delete but with Class_ID as a third key, through a separate procedure.
            object[] objParams = new object[] {
                                                  null,
                                                  Exams_ID,
                                                  Course_ID,
                                                  Class_ID
                                              };
            Database.ExeProcNonQuery("p_cj_cjMethod_ECCDelete2", objParams);
        }


        /// <summary>
        /// 根据考试号和课程ID删除考试课程
        /// </summary>
        public static void omExamCourse_Delete(int Exams_ID, int Course_ID)
        {
            object[] objParams = new object[] {
												  null,
                                                  Exams_ID,
                                                  Course_ID
											  };
            Database.ExeProcNonQuery( "p_cj_cjMethod_omExamCourseDelete",objParams);
        }

        /// <summary>
        /// 根据考试ID获取考试信息
        /// </summary>
        public static SqlDataReader Exams_GetSingle(int Exams_ID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  Exams_ID
                                              };
            // The open reader goes to the caller, who must read and close it; Import_ExamInfo
            // shows the pattern with UExams_GetSingle.
            return Database.ExeProcDataReader("p_cj_cjMethod_ExamsGetSingle", objParams);
        }


        /// <summary>
        /// 根据考试获取该考试的课程列表
        /// </summary>
        public static DataTable ECCCourse_GetList(int Exams_ID, int InCA)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  Exams_ID,
												  InCA
											  };
            return Database.ExeProcDataTable("p_cj_cjMethod_ECCCourseGetList",objParams);
        }


        /// <summary>
        /// 根据考试ID获取所有课程
        /// </summary>
        public static DataTable omCourse_GetList(int Exams_ID)
        {
            object[] objParams = new object[] {
												  null,
                                                  Exams_ID
											  };
            return Database.ExeProcDataTable("p_cj_cjMethod_omCourseGetList",objParams);
        }


        /// <summary>
        /// 修改考试名称、考试类型、考试日期
        /// </summary>
        public static bool Exams_Update(int Exams_ID, string ExamName, int ExamType_ID, DateTime ExamDate)
        {
            // Grade, term and unit are not passed, so this method cannot change them.
            object[] objParams = new object[] {
                                                   null,
                                                   Exams_ID,
                                                   ExamName,
                                                   ExamType_ID,
                                                   ExamDate
                                               };
			Database.ExeProcNonQuery( "p_cj_cjMethod_ExamsUpdate",objParams);
            return true;
        }


        /// <summary>
        /// 获取某个课程考试信息
        /// </summary>
        public static SqlDataReader ECC_GetSingle(int ECC_ID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  ECC_ID
                                              };
            return Database.ExeProcDataReader("p_cj_cjMethod_ECCGetSingle", objParams);
        }

        /// <summary>
        /// 获取某个课程考试信息
        /// </summary>
        public static SqlDataReader ECC_GetSingle(int Exams_ID, int Class_ID, int Course_ID)
        {
            // Looks up the course exam by exam, class and course instead of by ECC_ID, through a
            // separate procedure.
            object[] objParams = new object[] {
                                                  null,
                                                  Exams_ID,
                                                  Class_ID,
                                                  Course_ID
                                              };
            return Database.ExeProcDataReader("p_cj_cjMethod_ECCGetSingle2", objParams);
        }


        /// <summary>
        /// 设置某个课程考试的满分，考试日期，考试顺序等
        /// </summary>
        public static bool ECC_Set(int Exams_ID, int Course_ID, int FullMark, int DTS)
        {
            // Passes 1 for InputType and OutType, matching the short ECC_Add overload.
            return ECC_Set( Exams_ID, Course_ID, FullMark, DTS, 1, 1);
        }

        public static bool ECC_Set(int Exams_ID, int Course_ID, int FullMark, int DTS, int InputType, int OutType)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  Exams_ID,
                                                  Course_ID,
                                                  FullMark,
                                                  DTS,
                                                  InputType,
                                                  OutType
											  };
            Database.ExeProcNonQuery("p_cj_cjMethod_ECCSet", objParams);
            return true;
        }


        /// <summary>
        /// 这是一个特别需要注意的方法。仅用于兼容旧项目。
        /// 当使用这个方法的时候，题号是用汉字来表示的，而不是整数。
        /// 传进来的XmlDocument。将会改写与该xd相关的同名数据，严重破坏数据！一定要再三考虑后再用。
        /// 开发时主要考虑为了与一些旧学校兼容而开发。
        /// </summary>
        public static bool ECC_Set2(XmlDocument xd)
        {
            // Every XT element at any depth must have XTH and XTH2 attributes, or the loop throws.
            // XTH is overwritten in the caller's own document with ITool.TH2Int of XTH2, so the
            // caller sees the change after the call.
            XmlNodeList xnlXT = xd.DocumentElement.SelectNodes("//XT");
            for (int i = 0; i < xnlXT.Count; i++)
            {
                xnlXT[i].Attributes["XTH"].Value = ITool.TH2Int(xnlXT[i].Attributes["XTH2"].Value).ToString();
            }

            // After the rewrite, the whole document goes to the procedure as one XML string.
            object[] objParams = new object[] {
                                                  null,
                                                  xd.OuterXml
                                              };
            Database.ExeProcNonQuery("p_cj_cjMethod_ECCSet2", objParams);
            return true;
        }



        /// <summary>
        /// 获取试卷大题信息
        /// </summary>
        public static XmlDocument DXT_GetList(int Exams_ID, int Course_ID)
        {
            // Starts from the DT rows as XML and stamps the root with the exam and course IDs, so
            // the returned document carries its own keys.
            XmlDocument xd = DT_GetListXD(Exams_ID, Course_ID);
            XmlAttribute xa = xd.CreateAttribute("Exams_ID");
            xa.Value = Exams_ID.ToString();
            xd.DocumentElement.Attributes.Append(xa);
            xa = xd.CreateAttribute("Course_ID");
            xa.Value = Course_ID.ToString();
            xd.DocumentElement.Attributes.Append(xa);

            // The path is relative to the document, so DT elements are found only if the root
            // produced by DT_GetListXD is named Welsara.
            XmlNodeList xnlDT = xd.SelectNodes("Welsara/DT");
            for (int i = 0; i < xnlDT.Count; i++)
            {
                xa = xd.CreateAttribute("DTH2");
                // DTH must parse as an integer; DTH2 is its ITool.NumToCh form followed by the
                // character 、.
                xa.Value = ITool.NumToCh(int.Parse(xnlDT[i].Attributes["DTH"].Value)) + "、";
                xnlDT[i].Attributes.Append(xa);

                // This makes one extra procedure call per DT, keyed by that DT's number and its
                // own ECC_ID attribute.
                XmlDocument xdXTemp = XT_GetListXD(int.Parse(xnlDT[i].Attributes["DTH"].Value), int.Parse(xnlDT[i].Attributes["ECC_ID"].Value));
                XmlNodeList xnlXT = xdXTemp.SelectNodes("Welsara/XT");
                // XTH2 gets ITool.Int2TH of XTH, which must parse as a uint, and OriginXTH keeps
                // the original XTH text. ECC_Set2 later turns XTH2 back into XTH.
                for (int j = 0; j < xnlXT.Count; j++)
                {
                    ((XmlElement)xnlXT[j]).SetAttribute("XTH2", ITool.Int2TH(uint.Parse(xnlXT[j].Attributes["XTH"].Value)));
                    ((XmlElement)xnlXT[j]).SetAttribute("OriginXTH", xnlXT[j].Attributes["XTH"].Value);
                    // ImportNode with deep set to false copies the XT element with its attributes
                    // but none of its child nodes, then nests it under its DT.
                    xnlDT[i].AppendChild(xd.ImportNode(xnlXT[j], false));
                }
            }
            return xd;
        }



        /// <summary>
        /// 获取考卷大题信息
        /// </summary>
        public static DataTable DT_GetList(int Exams_ID, int Course_ID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  Exams_ID,
                                                  Course_ID
                                              };
            return Database.ExeProcDataTable("p_cj_cjMethod_DTGetList", objParams);
        }

        /// <summary>
        /// 获取考卷大题信息
        /// </summary>
        public static XmlDocument DT_GetListXD(int Exams_ID, int Course_ID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  Exams_ID,
                                                  Course_ID
                                              };
            // Same procedure and arguments as DT_GetList, with DT passed as the element name;
            // DXT_GetList reads the result at Welsara/DT.
            return Database.ExeProcXmlDocument("p_cj_cjMethod_DTGetList", "DT", objParams);
        }

        /// <summary>
        /// 获取考卷小题信息
        /// </summary>
        public static DataTable XT_GetList(int DTH, int ECC_ID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  DTH,
                                                  ECC_ID
                                              };
            return Database.ExeProcDataTable("p_cj_cjMethod_XTGetList", objParams);
        }

        /// <summary>
        /// 获取考卷小题信息
        /// </summary>
        public static XmlDocument XT_GetListXD(int DTH, int ECC_ID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  DTH,
                                                  ECC_ID
                                              };
            // XML form of XT_GetList with XT as the element name, read at Welsara/XT by
            // DXT_GetList.
            return Database.ExeProcXmlDocument("p_cj_cjMethod_XTGetList", "XT", objParams);
        }


        /// <summary>
        /// Reads XT rows for a whole exam and course through a separate procedure, rather than by
        /// DTH and ECC_ID.
        /// </summary>
        public static DataTable XT_GetList2(int Exams_ID, int Course_ID)
        {
            object[] objParams = new object[] {
												  null,
                                                  Exams_ID,
                                                  Course_ID
											  };
            return Database.ExeProcDataTable("p_cj_cjMethod_XTGetList2", objParams);
        }



        /// <summary>
        /// 获取一个年级，一个学期的考试列表
        /// </summary>
        public static DataTable ExamsUnite_GetList(int Grade_ID, int STerm_ID, int Unit_ID)
        {
			// Takes the same three keys as ExamsTotal_GetList and ExamsAll_GetList; only the
			// procedure differs.
			object[] objParams = new object[] {
												  null,
                                                  Grade_ID,
												  STerm_ID,
                                                  Unit_ID
											  };
            return Database.ExeProcDataTable("p_cj_cjMethod_ExamsUniteGetList",objParams);
        }

        /// <summary>
        /// 获取年级所有的考试列表
        /// </summary>
        public static DataTable ExamsAll_GetList(int Grade_ID, int STerm_ID, int Unit_ID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  Grade_ID,
                                                  STerm_ID,
                                                  Unit_ID
                                              };
            return Database.ExeProcDataTable("p_cj_cjMethod_ExamsAllGetList", objParams);
        }

        /// <summary>
        /// 获取年级所有的考试列表
        /// </summary>
        public static DataTable ExamsAll_GetList2(int Grade_ID, int SGrade_ID, int Unit_ID)
        {
            // Same shape as ExamsAll_GetList, but its second key is SGrade_ID where that method
            // takes STerm_ID.
            object[] objParams = new object[] {
                                                  null,
                                                  Grade_ID,
                                                  SGrade_ID,
                                                  Unit_ID
                                              };
            return Database.ExeProcDataTable("p_cj_cjMethod_ExamsAllGetList2", objParams);
        }


        /// <summary>
        /// 获取班级课程考试
        /// </summary>
        public static DataTable ECC_GetList(int Class_ID, int Course_ID, int Exams_ID)
        {
            // Argument order here is Class_ID, Course_ID, Exams_ID, unlike most methods in this
            // class, which put the exam first.
            object[] objParams = new object[] {
                                                  null,
                                                  Class_ID,
                                                  Course_ID,
                                                  Exams_ID
                                              };
            return Database.ExeProcDataTable("p_cj_cjMethod_ECCGetList", objParams);
        }


        /// <summary>
        /// 发布分数
        /// </summary>
        public static void ECC_Release(int Exams_ID, int Course_ID, int Class_ID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  Exams_ID,
                                                  Course_ID,
                                                  Class_ID
                                              };
            Database.ExeProcNonQuery("p_cj_cjMethod_ECCRelease", objParams);
        }

        /// <summary>
        /// 根据学期获取统考信息
        /// </summary>
        /// <param name="Term_ID">学期</param>
        public static DataTable UExams_GetList(int Term_ID, int Unit_ID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  Term_ID,
                                                  Unit_ID
                                              };
            return Database.ExeProcDataTable("p_cj_cjMethod_UExamsGetList",objParams);
        }

        /// <summary>
        /// 根据统考ID删除统考信息
        /// </summary>
        /// <param name="UExams_ID">统考ID</param>
        public static void UExams_Delete(int UExams_ID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  UExams_ID
                                              };
            Database.ExeProcNonQuery( "p_cj_cjMethod_UExamsDelete", objParams);
        }


        /// <summary>
        /// 根据统考ID获取统考信息
        /// </summary>
        public static SqlDataReader UExams_GetSingle(int UExams_ID)
        {
            // Import_ExamInfo reads the header of a unified exam through this method and its grade
            // exams through Exams_GetListByUExams.
            object[] objParams = new object[] {
                                                  null,
                                                  UExams_ID
                                              };
            return Database.ExeProcDataReader("p_cj_cjMethod_UExamsGetSingle", objParams);
        }


        /// <summary>
        /// 根据统考ID获取统考考试列表
        /// </summary>
        public static DataTable Exams_GetListByUExams(int UExams_ID)
        {
			object[] objParams = new object[] {
												  null,
                                                  UExams_ID
											  };
            return Database.ExeProcDataTable("p_cj_cjMethod_ExamsGetListByUExams", objParams);
        }


        /// <summary>
        /// 统考安排：修改一次统考
        /// </summary>
        /// <param name="ExamName">考试名称</param>
        /// <param name="ExamType_ID">考试类型</param>
        /// <param name="ExamDate">考试日期</param>
        public static void UExams_Update(int UExams_ID, string ExamName, int ExamType_ID, DateTime ExamDate)
        {
            // Import_ExamInfo passes name, type and date to Exams_Add when it creates grade exams,
            // so those exams received the values current at import time.
            object[] objParams = new object[] {
                                                  null,
                                                  UExams_ID,
                                                  ExamName,
                                                  ExamType_ID,
                                                  ExamDate
                                              };
            Database.ExeProcNonQuery( "p_cj_cjMethod_UExamsUpdate", objParams);
        }



        /// <summary>
        /// 统考安排：增加一次统考
        /// </summary>
        /// <param name="UExamName">考试名称</param>
        /// <param name="UExamType_ID">考试类型</param>
        /// <param name="UExamDate">考试日期</param>
        /// <param name="Term_ID">学期</param>
        public static int UExams_Add(string UExamName, int UExamType_ID, DateTime UExamDate, int Term_ID, int Unit_ID)
        {
			object[] objParams = new object[] {
                                                  null,
                                                  -1,
                                                  UExamName,
                                                  UExamType_ID,
                                                  UExamDate,
                                                  Term_ID,
                                                  Unit_ID
											  };
            Database.ExeProcNonQuery( "p_cj_cjMethod_UExamsAdd", objParams);
            // Returns the new ID from slot 1 in the same way as Exams_Add, so -1 means nothing was
            // written back.
            return (int)objParams[1];
        }


        /// <summary>
        /// 根据单位获取学期列表
        /// </summary>
        public static DataTable ExamTerm_GetList(int Unit_ID)
        {
            object[] objParams = new object[] {
                                                   null,
                                                   Unit_ID
                                               };
            DataTable dt = Database.ExeProcDataTable("p_cj_cjMethod_ExamTermGetList", objParams);

            // TermName is computed here; the procedure does not return it.
            dt.Columns.Add("TermName", typeof(string));
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                int iTerm = int.Parse(dt.Rows[i]["Term_ID"].ToString());
                // Term_ID is split into a year part and a term digit. For example, a Term_ID of
                // 452 yields 45 before 学年第, and ITool.NumToCh(2) before 学期.
                dt.Rows[i]["TermName"] = (iTerm / 10).ToString() + "学年第" + ITool.NumToCh(iTerm % 10) + "学期";
            }

            DataView dv = dt.DefaultView;
            dv.Sort = "Term_ID desc";
            // ToTable copies the rows in sorted order into a new table that replaces dt, so
            // callers get the highest Term_ID first.
            dt = dv.ToTable();
            return dt;
        }


        /// <summary>
        /// 查询单位是否有考试信息
        /// </summary>
        public static bool Unit_HasExams(int Unit_ID)
        {
            object[] objParams = new object[] {
												  null,
                                                  Unit_ID
											  };
            // The procedure returns a count; a null result counts as zero, and the method then
            // returns false.
            object objCount = Database.ExeProcScalar("p_cj_cjMethod_UnitHasExams", objParams);
            int iCount = 0;
            if (objCount != null)
            {
                iCount = System.Convert.ToInt32(objCount);
            }
            return iCount > 0 ? true : false;
        }


        /// <summary>
        /// 根据单位获取学期列表
        /// </summary>
        public static DataTable UExamTerm_GetList(int Unit_ID)
        {
			object[] objParams = new object[] {
												  null,
                                                  Unit_ID
											  };
			DataTable dt =  Database.ExeProcDataTable("p_cj_cjMethod_UExamTermGetList",objParams);

            // Same term-name derivation and descending sort as ExamTerm_GetList, applied to the
            // rows from p_cj_cjMethod_UExamTermGetList.
            dt.Columns.Add("TermName", typeof(string));
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                int iTerm = int.Parse(dt.Rows[i]["Term_ID"].ToString());
                dt.Rows[i]["TermName"] = (iTerm / 10).ToString() + "学年第" + ITool.NumToCh(iTerm % 10) + "学期";
            }
            DataView dv = dt.DefaultView;
            dv.Sort = "Term_ID desc";
            dt = dv.ToTable();
            return dt;
        }



        /// <summary>
        /// Runs p_cj_cjMethod_UExamSingleSubjectGradeGetList for one UExams_ID and one Subject_ID
        /// and returns its table unchanged.
        /// </summary>
        public static DataTable UExamSingleSubject_GradeGetList(int UExams_ID, int Subject_ID)
        {
			object[] objParams = new object[] {
                                                  null,
                                                  UExams_ID,
                                                  Subject_ID
											  };
            return Database.ExeProcDataTable("p_cj_cjMethod_UExamSingleSubjectGradeGetList",objParams);
        }



        /// <summary>
        /// 通过同步ID获取班级ID
        /// </summary>
        public static int GetClassIDFromSyncID(string SyncID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  SyncID
                                              };
            // A null scalar means no class has this SyncID and becomes -1; Import_ClassInfo treats
            // any value of 0 or below as not found.
            object objExec = Database.ExeProcScalar("p_cj_Sync_GetClassID", objParams);
            if (objExec != null)
                return Convert.ToInt32(objExec);
            else
                return -1;
        }


        /// <summary>
        /// 根据同步ID获取信息
        /// </summary>
        public static SqlDataReader GetClassInfoFromSyncID(string SyncID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  SyncID
                                              };
            return Database.ExeProcDataReader("p_cj_Sync_GetClassInfo",objParams);
        }


        /// <summary>
        /// 通过同步ID获取学生ID
        /// </summary>
        public static int GetStudentIDFromSyncID(string SyncID)
        {
            object[] objParams = new object[] {
                                                  null,
                                                  SyncID
                                              };
            // Same convention as GetClassIDFromSyncID: -1 when the procedure returns null.
            object objExec = Database.ExeProcScalar("p_cj_Sync_GetStudentID", objParams);
            if (objExec != null)
                return Convert.ToInt32(objExec);
            else
                return -1;
        }

        /// <summary>
        /// 导入班级
        /// </summary>
        private static int Import_ClassInfo(int Grade_ID, string SyncID, string ClassName, string ClassNo, int Unit_ID)
        {
            // Level passed to Organization.Organization_Add for every class this method creates.
            int iLevel = 12;
			int iClass_ID = GetClassIDFromSyncID(SyncID);
			// A class already known by its SyncID is reused. Otherwise a new organization is
			// created under the grade, and its ID is recorded together with the SyncID.
			if (iClass_ID <= 0)
			{
				iClass_ID = Organization.Organization_Add(Grade_ID, iLevel, ClassName, Unit_ID, 0);
				object[] objParams = new object[] {
                                                   null,
													iClass_ID,
													Grade_ID,
													ClassName,
													ClassNo,
													Unit_ID,
													SyncID
												};
				// Stores the SyncID alongside the new organization ID, grade, name, class number
				// and unit.
				Database.ExeProcNonQuery("p_cj_cjSync_ClassOrgAdd", objParams);
			}
			else
			{
                object[] objParams = new object[] {
                                                   null,
                                                   iClass_ID
                                                };
                // For an existing class, the name and number from the import are not passed on;
                // only p_cj_cjSync_ShowClass runs for it.
                Database.ExeProcNonQuery("p_cj_cjSync_ShowClass", objParams);
            }
            // Both branches return the ID that ECC_Add2 attaches the course exam to.
            return iClass_ID;
        }

        /// <summary>
        /// 导入考试
        /// </summary>
        public static string Import_ExamInfo(XmlDocument xd)
        {
            // The root element must carry a numeric UExams_ID attribute. The unified exam's name,
            // type, date, unit and term all come from the database, not from the XML.
            int UExams_ID = int.Parse(xd.DocumentElement.Attributes["UExams_ID"].Value);

            //−−−−先根据UExams_ID查询出该统考相关信息。
            string UExams_Name = "";
            int iUExams_Type_ID = 1;
            DateTime duUExams_Date = new DateTime();
            int iUExams_Unit_ID = -1;
            int iUExams_Term_ID = 0;
            // If no row is found the defaults stay, and the empty name makes the method return an
            // error text before anything is written.
            SqlDataReader sdr = UExams_GetSingle(UExams_ID);
            if (sdr.Read())
            {
                UExams_Name = sdr["ExamName"].ToString();
                iUExams_Type_ID = int.Parse(sdr["ExamType_ID"].ToString());
                duUExams_Date = DateTime.Parse(sdr["ExamDate"].ToString());
                iUExams_Unit_ID = int.Parse(sdr["Unit_ID"].ToString());
                iUExams_Term_ID = int.Parse(sdr["Term_ID"].ToString());
            }
            sdr.Close();

            if (UExams_Name.Length <= 0)
                return "对不起！找不到指定的统考信息！";

            string sRet = "";
            // ExamPaper elements are collected from any depth of the document.
            XmlNodeList xnlExamPaper = xd.DocumentElement.SelectNodes("//ExamPaper");
            //历史年级，根据【学期，单位】可以获取到年级信息。
            DataTable dtHistory = eduOrganization.HistoryGrade_GetList(iUExams_Term_ID, iUExams_Unit_ID);
            //系统中已经添加的考试信息
            DataTable dtExams = Exams_GetListByUExams(UExams_ID);
            //已经创建的年级考试信息
            DataTable dtTempExams = new DataTable();
            // Maps each grade handled in this import to the exam created for it, so several
            // ExamPapers for the same grade share one exam.
            dtTempExams.Columns.Add("Grade_ID", typeof(int));
            dtTempExams.Columns.Add("Exams_ID", typeof(int));
            for (int i = 0; i < xnlExamPaper.Count; i++)
            {
                int iSGrade_ID = int.Parse(xnlExamPaper[i].Attributes["SGrade_ID"].Value);
                int iSubject_ID = int.Parse(xnlExamPaper[i].Attributes["Subject_ID"].Value);
                // Builds a term key from the paper's SGrade_ID and the last digit of the unified
                // exam's term. For example, SGrade_ID 7 with Term_ID 452 gives 72, which is also
                // used to look up the course.
                int iSTerm_ID = iSGrade_ID * 10 + iUExams_Term_ID % 10;
                int iCourse_ID = eduCourse.CourseID_Get(iSubject_ID, iSTerm_ID, iUExams_Unit_ID);

                // The grade is the Organization_ID of the first history row with that STerm_ID.
                DataRow[] drHistory = dtHistory.Select("STerm_ID=" + iSTerm_ID.ToString());
                // A paper is imported only when both a grade and a course were found; otherwise
                // the else branch adds error text and the loop moves on.
                if (drHistory.Length > 0 && iCourse_ID > 0)
                {
                    int iGrade_ID = int.Parse(drHistory[0]["Organization_ID"].ToString());

                    int Exams_ID = -1;
                    DataRow[] drTemp = dtTempExams.Select("Grade_ID=" + iGrade_ID.ToString());

                    if (drTemp.Length <= 0)     //要添加年级考试了
                    {
                        DataRow[] drTempExams = dtExams.Select("Grade_ID=" + iGrade_ID.ToString());
                        // Only on the first paper for a grade: an exam this unified exam already
                        // has for that grade is removed through p_cj_cjSync_ExamsDelete, so a
                        // re-import replaces it instead of adding a second one.
                        if (drTempExams.Length > 0) //如果已经创建了该年级考试。那么要先删除。
                        {
                            object[] objParams = new object[] {
                                                                  null,
                                                                  int.Parse(drTempExams[0]["Exams_ID"].ToString())
                                                              };
                            Database.ExeProcNonQuery("p_cj_cjSync_ExamsDelete",objParams);
                        }

                        //添加年级考试及成绩表
                        Exams_ID = Exams_Add(UExams_Name, iUExams_Type_ID, iGrade_ID,
                            iSTerm_ID, duUExams_Date, iUExams_Unit_ID, UExams_ID);
                        // The new exam gets its mark table and procedures before any class course
                        // exam is added to it.
                        Exams_CreateMarkTableAndProc(Exams_ID);
                        {
                            object[] objParams = new object[] {
                                                                  null,
                                                                  iGrade_ID
                                                              };
                            // Runs p_cj_cjSync_HiddenClass for the grade before its classes are
                            // imported. Import_ClassInfo then runs p_cj_cjSync_ShowClass for each
                            // listed class that already exists, so keep this order.
                            Database.ExeProcNonQuery("p_cj_cjSync_HiddenClass",objParams);
                        }

                        // Caches the grade's new exam so that later papers for the same grade
                        // reuse it.
                        DataRow drNew = dtTempExams.NewRow();
                        drNew["Grade_ID"] = iGrade_ID.ToString();
                        drNew["Exams_ID"] = Exams_ID.ToString();
                        dtTempExams.Rows.Add(drNew);
                    }
                    else
                    {
                        // Reuses the exam created earlier in this import for the same grade.
                        Exams_ID = int.Parse(drTemp[0]["Exams_ID"].ToString());
                    }

                    // These four attributes are required on every ExamPaper; a missing one throws.
                    int iInputType = int.Parse(xnlExamPaper[i].Attributes["InputType"].Value);
                    int iOutType = int.Parse(xnlExamPaper[i].Attributes["OutType"].Value);
                    int iFullMark = int.Parse(xnlExamPaper[i].Attributes["FullMark"].Value);
                    int iDTS = int.Parse(xnlExamPaper[i].Attributes["DTS"].Value);

                    //添加班级考试
                    XmlNodeList xnlClass = xnlExamPaper[i].SelectNodes("./Class");
                    for (int j = 0; j < xnlClass.Count; j++)
                    {
                        // SyncID, ClassName and Unit_ID are required on each Class. ClassNo is
                        // read with GetAttribute and becomes an empty string when missing.
                        int iClassID = Import_ClassInfo(iGrade_ID, xnlClass[j].Attributes["SyncID"].Value,
                            xnlClass[j].Attributes["ClassName"].Value,
                            ((XmlElement)xnlClass[j]).GetAttribute("ClassNo"),
                            int.Parse(xnlClass[j].Attributes["Unit_ID"].Value));
                        // The class course exam uses the class's own Unit_ID, not the unified
                        // exam's unit, together with the unified exam date.
                        ECC_Add2(Exams_ID, iCourse_ID, iClassID, iInputType, iOutType, iFullMark, iDTS,
                            duUExams_Date, int.Parse(xnlClass[j].Attributes["Unit_ID"].Value), 1);
                    }

                    //添加大题
                    XmlDocument xdTemp = new XmlDocument();
                    // Builds a fresh Welsara document for each paper, stamped with the exam and
                    // resolved course ID, as the payload ECC_Set2 sends to its procedure.
                    xdTemp.LoadXml("<Welsara/>");
                    xdTemp.DocumentElement.SetAttribute("Exams_ID", Exams_ID.ToString());
                    xdTemp.DocumentElement.SetAttribute("Course_ID", iCourse_ID.ToString());
                    // DT elements are copied deep, so their XT children come along.
                    XmlNodeList xnlDT = xnlExamPaper[i].SelectNodes("./DT");
                    for (int j = 0; j < xnlDT.Count; j++)
                        xdTemp.DocumentElement.AppendChild(xdTemp.ImportNode(xnlDT[j], true));

                    //添加小题
                    XmlNodeList xnlXT = xdTemp.DocumentElement.SelectNodes("//XT");
                    // Each XT gets its parent's DTH, OriginXTH 0, and XTH2 equal to its XTH, so
                    // ECC_Set2 can rewrite XTH from XTH2 through ITool.TH2Int.
                    for (int j = 0; j < xnlXT.Count; j++)
                    {
                        ((XmlElement)xnlXT[j]).SetAttribute("DTH", xnlXT[j].ParentNode.Attributes["DTH"].Value);
                        ((XmlElement)xnlXT[j]).SetAttribute("OriginXTH", "0");
                        ((XmlElement)xnlXT[j]).SetAttribute("XTH2", xnlXT[j].Attributes["XTH"].Value);
                    }
                    ECC_Set2(xdTemp);
                }
                else
                {
                    // Errors accumulate for every skipped paper. The grade message shows SGrade_ID
                    // and the unified term; the course message shows Subject_ID and the derived
                    // STerm_ID.
                    if (drHistory.Length <= 0)
                    {
                        sRet += "找不到年级(" + iSGrade_ID + "*" + iUExams_Term_ID + ")的信息！";
                    }
                    if (iCourse_ID <= 0)
                    {
                        sRet += "找不到课程(" + iSubject_ID + "*" + iSTerm_ID + ")的信息！";
                    }
                }
            }
            // An empty string means every paper found its grade and course.
            return sRet;
        }

        /// <summary>
        /// 导入教师
        /// </summary>
        public static string Import_TeacherInfo(XmlDocument xd)
        {
            // Term_ID is read with GetAttribute, so a missing attribute gives an empty string,
            // which int.Parse rejects.
            int iTerm_ID = int.Parse(xd.DocumentElement.GetAttribute("Term_ID"));
            if (iTerm_ID <= 0)
                return "找不到指定学期！";

            object[] objParams = new object[] {
                                                  null,
                                                  xd.OuterXml
                                              };
            // The full document goes to the teacher import first, before any class relation is
            // built.
            Database.ExeProcNonQuery("p_cj_Sync_ImportTeacher",objParams);

            //导入任课关系
            XmlDocument xdTemp = new XmlDocument();
            // Each relation document repeats Term_ID on its Welsara root.
            xdTemp.LoadXml("<Welsara Term_ID='" + iTerm_ID.ToString() + "'/>");
            XmlNodeList xnlRK = xd.DocumentElement.SelectNodes("//RK");
            for (int i = 0; i < xnlRK.Count; i++)
            {
                // ClassID holds a SyncID; a class that is not found gives -1, which is still
                // written into the relation.
                int iClassID = GetClassIDFromSyncID(xnlRK[i].Attributes["ClassID"].Value);
                int iSubjectID = int.Parse(xnlRK[i].Attributes["Subject_ID"].Value);
                XmlElement xe = xdTemp.CreateElement("R");
                xe.SetAttribute("Class_ID", iClassID.ToString());
                xe.SetAttribute("Subject_ID", iSubjectID.ToString());
                // The teacher's SyncID is taken from the RK element's parent.
                xe.SetAttribute("SyncID", xnlRK[i].ParentNode.Attributes["SyncID"].Value);
                xdTemp.DocumentElement.AppendChild(xe);
            }
            {
                objParams = new object[] {
                                                      null,
                                                      xdTemp.OuterXml
                                                  };
                Database.ExeProcNonQuery("p_cj_Sync_ImportRK",objParams);
            }

            //导入班主任关系
            XmlDocument xdTemp2 = new XmlDocument();
            xdTemp2.LoadXml("<Welsara Term_ID='" + iTerm_ID.ToString() + "'/>");
            XmlNodeList xnlBZR = xd.DocumentElement.SelectNodes("//BZR");
            for (int i = 0; i < xnlBZR.Count; i++)
            {
                // BZR elements need ClassID and IsMain, and their parent must carry SyncID, as
                // with RK.
                int iClassID = GetClassIDFromSyncID(xnlBZR[i].Attributes["ClassID"].Value);
                XmlElement xe = xdTemp2.CreateElement("R");
                xe.SetAttribute("Class_ID", iClassID.ToString());
                xe.SetAttribute("IsMain", xnlBZR[i].Attributes["IsMain"].Value);
                xe.SetAttribute("SyncID", xnlBZR[i].ParentNode.Attributes["SyncID"].Value);
                xdTemp2.DocumentElement.AppendChild(xe);
            }
            {
                objParams = new object[] {
                                                      null,
                                                      xdTemp2.OuterXml
                                                  };
                Database.ExeProcNonQuery("p_cj_Sync_ImportBZR", objParams);
            }
            // The empty string is the success result, matching Import_ExamInfo.
            return "";
        }
        #endregion







    }
}
