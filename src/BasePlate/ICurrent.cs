/*
 * Reads the signed-in user from the current session, which SignIn fills from the login row. With
 * no HttpContext, no session or a missing key, the int getters return 0 and the string getters
 * return "".
 */
using System;
using System.Web;

namespace BasePlate
{
	/// <summary>
	/// The signed-in user, as Login put it into the session.
	/// </summary>
	public class ICurrent
	{
		private static object Get(string key)
		{
			HttpContext ctx = HttpContext.Current;
			return (ctx == null || ctx.Session == null) ? null : ctx.Session[key];
		}
		private static int GetInt(string key)
		{
			object o = Get(key);
			// This is an unboxing cast, so it works only because SignIn stores these keys as
			// Int32; a value of any other type throws InvalidCastException.
			return o == null ? 0 : (int)o;
		}

		public static int User_ID { get { return GetInt("User_ID"); } }
		/// <summary>
		/// Convert.ToString turns a null from Get into "".
		/// </summary>
		public static string UserName { get { return Convert.ToString(Get("UserName")); } }
		public static int UserType_ID { get { return GetInt("UserType_ID"); } }
		public static int Unit_ID { get { return GetInt("Unit_ID"); } }
		/// <summary>
		/// "UnitID" is a separate string key from the integer "Unit_ID".
		/// </summary>
		public static string UnitID { get { return Convert.ToString(Get("UnitID")); } }
		public static string UnitName { get { return Convert.ToString(Get("UnitName")); } }

		/// <summary>Puts the user row of p_sys_UserLogin into the session.</summary>
		public static void SignIn(System.Data.DataRow dr)
		{
			System.Web.SessionState.HttpSessionState s = HttpContext.Current.Session;
			s["User_ID"] = Convert.ToInt32(dr["User_ID"]);
			s["UserName"] = dr["UserName"].ToString();
			s["UserType_ID"] = Convert.ToInt32(dr["UserType_ID"]);
			s["Unit_ID"] = Convert.ToInt32(dr["Unit_ID"]);
			s["UnitID"] = dr["UnitID"].ToString();
			s["UnitName"] = dr["UnitName"].ToString();
		}
	}

	/// <summary>The signed-in user's unit.</summary>
	public class Units
	{
		public static string UnitID { get { return ICurrent.UnitID; } }
		public static string UnitName { get { return ICurrent.UnitName; } }
	}
}
