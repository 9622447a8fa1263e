/*
 * Provides data access for unit-type-to-grade mappings and for center units filtered by them.
 * UnitTypeSGrade_GetList runs a stored procedure, and the ByUnitType and BySGrade helpers call it
 * with 0 in the other argument. The two CenterUnit methods fetch center units by keyword. They
 * then drop each unit whose UnitType_ID does not appear in the mapping rows returned for the given
 * unit type or grade.
 */
using System.Data;
using System.Data.SqlClient;
using System.Database;

namespace EduPlate
{
	/// <summary>
	/// eduCenter 的摘要说明。
	/// </summary>
	public class eduCenter
	{
		#region 列出所有单位类型与年级对应
		/// <summary>
		/// 列出所有单位类型与年级对应(UnitType_ID为0则列出所有单位类型)
		/// </summary>
		public static DataTable UnitTypeSGrade_GetList(int UnitType_ID,int SGrade_ID)
		{
			// The first element is passed as null and the stored-procedure arguments follow.
			object[] pmds = new object[]{null,UnitType_ID,SGrade_ID};
			return Database.ExeProcDataTable("p_edu_eduOrganization_UnitTypeSGradeGetList",pmds);
		}
		#endregion

		#region 按单位类型列出所有单位类型与年级对应
		/// <summary>
		/// 按单位类型列出所有单位类型与年级对应(UnitType_ID为0则列出所有单位类型)
		/// </summary>
		public static DataTable UnitTypeSGrade_GetListByUnitType(int UnitType_ID)
		{
			return eduCenter.UnitTypeSGrade_GetList(UnitType_ID,0);
		}
		#endregion

		#region 按年级列出所有单位类型与年级对应
		/// <summary>
		/// 按年级列出所有单位类型与年级对应(SGrade_ID为0则列出所有年级)
		/// </summary>
		public static DataTable UnitTypeSGrade_GetListBySGrade(int SGrade_ID)
		{
			return eduCenter.UnitTypeSGrade_GetList(0,SGrade_ID);
		}
		#endregion

		#region 取得中心单位（类型）列表
		/// <summary>
		/// 按单位类型列出所有中心服务单位
		/// </summary>
		public static DataTable CenterUnit_GetListByUnitType(string KeyWord,int UnitType_ID)
		{
			DataTable dtUTG = eduCenter.UnitTypeSGrade_GetListByUnitType(UnitType_ID);
			DataTable dtCU = BasePlate.Center.CenterUnit_GetList(KeyWord);
			// Walks backwards so that RemoveAt does not shift the rows not yet visited. For
			// example, with mapped unit types {1,3} and units typed 1, 2, 3, only the unit typed 2
			// is removed.
			for(int i=dtCU.Rows.Count-1; i>=0; i--)
			{
				if(dtUTG.Select("UnitType_ID=" + dtCU.Rows[i]["UnitType_ID"].ToString()).Length == 0)
				{
					dtCU.Rows.RemoveAt(i);
					dtCU.AcceptChanges();
				}
			}
			return dtCU;
		}

		/// <summary>
		/// 按年级列出所有中心服务单位
		/// </summary>
		public static DataTable CenterUnit_GetListBySGrade(string KeyWord,int SGrade_ID)
		{
			DataTable dtUTG = eduCenter.UnitTypeSGrade_GetListBySGrade(SGrade_ID);
			DataTable dtCU = BasePlate.Center.CenterUnit_GetList(KeyWord);
			// Same backward filter, here against the mappings for one grade.
			for(int i=dtCU.Rows.Count-1; i>=0; i--)
			{
				if(dtUTG.Select("UnitType_ID=" + dtCU.Rows[i]["UnitType_ID"].ToString()).Length == 0)
				{
					dtCU.Rows.RemoveAt(i);
					dtCU.AcceptChanges();
				}
			}
			return dtCU;
		}
		#endregion

		#region 列出单位的年级
		/// <summary>
		/// 列出单位的年级
		/// </summary>
		public static DataTable UnitGrade_GetListByUnitID(int Unit_ID)
		{
			// The first element is passed as null, followed by the unit ID.
			object[] pmds = new object[]{null,Unit_ID};
			return Database.ExeProcDataTable("p_edu_eduOrganization_UnitGradeGetList",pmds);
		}
		#endregion

	}
}
