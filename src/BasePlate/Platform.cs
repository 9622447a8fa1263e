/*
 * Small static services for the pages, built on stored procedures and on DefaultConfig.xml.
 * Logging and settings take the user and unit from ICurrent, so they depend on a signed-in
 * session. Module 0 in IConfig stands for a unit-wide setting.
 */
using System;
using System.Data;
using System.Database;
using System.Web;
using System.Xml;

namespace BasePlate
{
	public enum EnumOperate_Sort { 查 = 0, 增 = 3, 改 = 4, 删 = 5 }
	/// <summary>
	/// Add, Modify and Delete share their numbers 3, 4 and 5 with eLogOperateType's Add, Edit and
	/// Delete. Search is 1, the same as Query.
	/// </summary>
	public enum IAction { Search = 1, Add = 3, Modify = 4, Delete = 5 }
	public enum Organization_Types { 年级 = 11, 班级 = 12 }
	public enum OrganizationTypeEnum { ClassOrg = 12 }

	public class IUsers
	{
		public enum ActiveMode { AllUser = 0, OnlineUser = 1 }
	}

	public class Module
	{
		public static string ModuleName_Get(int MID)
		{
			object[] myparam = { null, MID };
			return Convert.ToString(Database.ExeProcScalar("p_sys_ModuleNameGet", myparam));
		}
	}

	/// <summary>The operation log: who did what, in which unit, when.</summary>
	public class OperateLog
	{
		public enum eLogOperateType { View = 0, Query = 1, Read = 2, Add = 3, Edit = 4, Delete = 5, Download = 7 }

		public static void OperateLog_Add(bool IsCritical, int Operate_SortID, string Content)
		{
			// The user and unit come from the session; outside a request both are 0.
			object[] myparam = { null, ICurrent.User_ID, ICurrent.Unit_ID, Operate_SortID, IsCritical, Content };
			Database.ExeProcNonQuery("p_sys_OperateLogAdd", myparam);
		}

		public static void OperateLog_Add(bool IsCritical, IAction action, string Content)
		{
			OperateLog_Add(IsCritical, (int)action, Content);
		}
	}

	/// <summary>How the lists page.</summary>
	public class IInterface
	{
		public static bool PagerMode { get { return true; } }
		public static int PageSize { get { return 20; } }
	}

	/// <summary>Settings kept per unit and module.</summary>
	public class IConfig
	{
		public static string GetConfigStr(string Key, int Module_ID, string Default)
		{
			object[] myparam = { null, ICurrent.Unit_ID, Module_ID, Key };
			object o = Database.ExeProcScalar("p_sys_ConfigGet", myparam);
			// A missing row (null) and a NULL value (DBNull) both give Default.
			return (o == null || o == DBNull.Value) ? Default : o.ToString();
		}
		public static void SetConfigStr(string Key, string Value, int Module_ID)
		{
			object[] myparam = { null, ICurrent.Unit_ID, Module_ID, Key, Value };
			Database.ExeProcNonQuery("p_sys_ConfigSet", myparam);
		}
		public static string GetConfigStr(string Key)
		{
			return GetConfigStr(Key, 0, "");
		}
		public static void SetConfigStr(string Key, string Value)
		{
			SetConfigStr(Key, Value, 0);
		}
		public static int GetConfigInt(string Key, int Module_ID, int Default)
		{
			int i;
			// Null is passed as the default, so a missing key fails TryParse. So does a
			// non-numeric value, and both give Default.
			return int.TryParse(GetConfigStr(Key, Module_ID, null), out i) ? i : Default;
		}
		public static int GetConfigInt(string Key, int Default)
		{
			return GetConfigInt(Key, 0, Default);
		}
		public static void SetConfigInt(string Key, int Value)
		{
			SetConfigStr(Key, Value.ToString(), 0);
		}
	}

	/// <summary>Messages and settings of the file DefaultConfig.xml beside Web.config.</summary>
	public class DefaultConfig
	{
		private static XmlDocument Load()
		{
			XmlDocument xd = new XmlDocument();
			// The file is read and parsed again on every call; nothing is cached.
			xd.Load(ITool.PathApplicationFull_ + "DefaultConfig.xml");
			return xd;
		}
		public static string GetMessage(int ID)
		{
			// The XPath is built from an int, so the predicate is always a plain number.
			XmlNode xn = Load().SelectSingleNode("/DefaultConfig/Messages/Message[@ID='" + ID + "']");
			return xn == null ? "" : xn.InnerText;
		}
		public static string GetSetting(string Section, string Key)
		{
			XmlElement xe = Load().SelectSingleNode("/DefaultConfig/Settings/" + Section) as XmlElement;
			// A missing section gives null, while a missing attribute gives "" from GetAttribute.
			return xe == null ? null : xe.GetAttribute(Key);
		}
	}

	/// <summary>The centre unit and the schools it serves.</summary>
	public class Center
	{
		public static int CenterUnit_ID
		{
			// Convert.ToInt32 turns a null result into 0.
			get { return Convert.ToInt32(Database.ExeProcScalar("p_sys_CenterUnitIDGet", new object[] { null })); }
		}
		public static DataTable CenterUnit_GetList(string KeyWord)
		{
			object[] myparam = { null, KeyWord };
			return Database.ExeProcDataTable("p_sys_CenterUnitGetList", myparam);
		}
	}

	/// <summary>
	/// The licence check of a sub-plate. No licence ships with this build, so every sub-plate is
	/// refused.
	/// </summary>
	public class lcc
	{
		public static bool LCCheckSubPlate(int SubPlate_ID)
		{
			return false;
		}
	}
}
