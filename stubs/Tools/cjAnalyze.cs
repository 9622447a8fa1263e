// STAND-IN for the mark-analysis class of the marks sub-plate (GOODOCJGL), which can't be had
// here. The class split reaches it only behind that sub-plate's licence check
// (lcc.LCCheckSubPlate(13)), which refuses, so it is never called; were it called, it says so.
using System;
using System.Data;

namespace GOODOCJGL
{
	public class cjAnalyze
	{
		public static string CheckSingleExamAllInputed(int Exams_ID)
		{
			throw new NotSupportedException("The marks sub-plate is not licensed.");
		}

		public static DataTable MultiCourseGradeZF_GetList(int Grade_ID, int Term_ID, int Exams_ID, string CourseIDs,
			int CourseCount, int a, int Unit_ID, int b, int c)
		{
			throw new NotSupportedException("The marks sub-plate is not licensed.");
		}
	}
}
