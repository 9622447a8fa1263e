using System;
using System.Data;
using System.Data.SqlClient;
using System.Database;

namespace BasePlate
{
	/// <summary>The organisation tree of each unit, and the leaders of its organisations.</summary>
	public class Organization
	{
		public static SqlDataReader OrgInfo_GetSingle(int Organization_ID)
		{
			return Database.ExeProcDataReader("p_sys_OrgInfoGetSingle", new object[] { null, Organization_ID });
		}

		/// <summary>Adds an organisation as the last child of its parent; returns its id.</summary>
		public static int Organization_Add(int POrganization_ID, int OrgType_ID, string OrganizationName, int Unit_ID, int IsVirtual)
		{
			object[] myparam = { null, 0, POrganization_ID, OrgType_ID, OrganizationName, Unit_ID, IsVirtual == 1 };
			Database.ExeProcNonQuery("p_sys_OrganizationAdd", myparam);
			return (int)myparam[1];
		}

		public static void Organization_Save(int Organization_ID, int OrgType_ID, string OrganizationName, int Unit_ID, int IsVirtual)
		{
			object[] myparam = { null, Organization_ID, OrgType_ID, OrganizationName, Unit_ID, IsVirtual == 1 };
			Database.ExeProcNonQuery("p_sys_OrganizationSave", myparam);
		}

		/// <summary>Deletes the organisation with the organisations under it.</summary>
		public static void Organization_Delete(int Organization_ID)
		{
			Database.ExeProcNonQuery("p_sys_OrganizationDelete", new object[] { null, Organization_ID });
		}

		/// <summary>Takes the organisation out from under its parent, to the top of the unit.</summary>
		public static void Organization_Detach(int Organization_ID)
		{
			Database.ExeProcNonQuery("p_sys_OrganizationDetach", new object[] { null, Organization_ID });
		}

		/// <summary>Swaps the organisation with its sibling before (-1) or after (1) it.</summary>
		public static void Organization_Move(int Organization_ID, int Direction, int Unit_ID)
		{
			Database.ExeProcNonQuery("p_sys_OrganizationMove", new object[] { null, Organization_ID, Direction, Unit_ID });
		}

		public static DataTable ChildOrg_GetList(int POrganization_ID, string KeyWord, int Unit_ID)
		{
			return Database.ExeProcDataTable("p_sys_ChildOrgGetList", new object[] { null, POrganization_ID, KeyWord, Unit_ID });
		}

		/// <summary>The organisation types that the organisation may hold.</summary>
		public static DataTable ChildType_GetList(int POrganization_ID)
		{
			return Database.ExeProcDataTable("p_sys_ChildTypeGetList", new object[] { null, POrganization_ID });
		}

		public static DataTable OrgLeader_ListGet(int Organization_ID, int Role_ID, bool OnlyCurrent)
		{
			return Database.ExeProcDataTable("p_sys_OrgLeaderListGet", new object[] { null, Organization_ID, Role_ID, OnlyCurrent });
		}

		public static void OrgLeader_Assume(int User_ID, int Organization_ID, int Role_ID, string TitleName, string UserName, int IsMain, DateTime AssumeDate)
		{
			object[] myparam = { null, User_ID, Organization_ID, Role_ID, TitleName, UserName, IsMain == 1, AssumeDate };
			Database.ExeProcNonQuery("p_sys_OrgLeaderAssume", myparam);
		}

		public static void OrgLeader_Leave(int User_ID, int Organization_ID, int Role_ID)
		{
			Database.ExeProcNonQuery("p_sys_OrgLeaderLeave", new object[] { null, User_ID, Organization_ID, Role_ID });
		}

		/// <summary>Renames the leaders' titles after the organisation: name + role name.</summary>
		public static void OrgLeader_UpdateTitleName(int Organization_ID, string OrganizationName)
		{
			Database.ExeProcNonQuery("p_sys_OrgLeaderUpdateTitleName", new object[] { null, Organization_ID, OrganizationName });
		}
	}

	public class Roles
	{
		public static SqlDataReader RoleInfo_GetSingle(int Role_ID)
		{
			return Database.ExeProcDataReader("p_sys_RoleInfoGetSingle", new object[] { null, Role_ID });
		}
	}
}
