using System;
using System.Data;
using System.Data.SqlClient;
using System.Database;

namespace BasePlate
{
	/// <summary>The platform's accounts.</summary>
	public class Users
	{
		public static SqlDataReader UserInfo_GetSingle(int User_ID)
		{
			return Database.ExeProcDataReader("p_sys_UserInfoGetSingle", new object[] { null, User_ID });
		}

		/// <summary>
		/// The users of an organisation (with IncludeChild, of the organisations under it too),
		/// by keyword; ActiveMode 1 keeps only the accounts that may sign in.
		/// </summary>
		public static DataTable UserInfo_GetList(int Organization_ID, string KeyWord, int Unit_ID, bool IncludeChild, int ActiveMode)
		{
			object[] myparam = { null, Organization_ID, KeyWord, Unit_ID, IncludeChild, ActiveMode };
			return Database.ExeProcDataTable("p_sys_UserInfoGetList", myparam);
		}

		public static DataTable UserInfo_GetList(int Organization_ID, string KeyWord, int Unit_ID, bool IncludeChild, IUsers.ActiveMode Mode)
		{
			return UserInfo_GetList(Organization_ID, KeyWord, Unit_ID, IncludeChild, (int)Mode);
		}

		public static DataTable UserInfo_GetList(int Organization_ID, string KeyWord, int Unit_ID, bool IncludeChild)
		{
			return UserInfo_GetList(Organization_ID, KeyWord, Unit_ID, IncludeChild, (int)IUsers.ActiveMode.AllUser);
		}

		public static void UserInfo_Save(int User_ID, string UserName, string Nick, string UserNo, int Sex, string QQ, string MSN, string Email)
		{
			UserInfo_Save(User_ID, UserName, Nick, UserNo, Sex, QQ, MSN, Email, null, null);
		}

		/// <summary>Tel and MPhone stay as they are where null.</summary>
		public static void UserInfo_Save(int User_ID, string UserName, string Nick, string UserNo, int Sex, string QQ, string MSN, string Email, string Tel, string MPhone)
		{
			object[] myparam = { null, User_ID, UserName, Nick, UserNo, Sex, QQ, MSN, Email, Tel, MPhone };
			Database.ExeProcNonQuery("p_sys_UserInfoSave", myparam);
		}

		/// <summary>Adds an account without a password; returns its id, or -1 where the login id is taken.</summary>
		public static int User_Add(string LoginID, string UserName, string UserNo, int UserType_ID, int IsRelease, int State, int Organization_ID, int Unit_ID)
		{
			object[] myparam = { null, 0, LoginID, UserName, UserNo, UserType_ID, IsRelease == 1, State, Organization_ID, Unit_ID };
			Database.ExeProcNonQuery("p_sys_UserAdd", myparam);
			return (int)myparam[1];
		}

		public static void User_ChangeOrg(int User_ID, int Organization_ID)
		{
			Database.ExeProcNonQuery("p_sys_UserChangeOrg", new object[] { null, User_ID, Organization_ID });
		}

		/// <summary>Turns the account's IsRelease over: it may sign in, or no longer.</summary>
		public static void User_ChangeState(int User_ID)
		{
			Database.ExeProcNonQuery("p_sys_UserChangeState", new object[] { null, User_ID });
		}

		public static void User_Delete(int User_ID)
		{
			Database.ExeProcNonQuery("p_sys_UserDelete", new object[] { null, User_ID });
		}

		public static void User_ChangePassWord(int User_ID, string PassWord)
		{
			Database.ExeProcNonQuery("p_sys_UserChangePassWord", new object[] { null, User_ID, PassWord });
		}

		public static void User_ModifyLoginID(int User_ID, string LoginID)
		{
			Database.ExeProcNonQuery("p_sys_UserModifyLoginID", new object[] { null, User_ID, LoginID });
		}
	}
}
