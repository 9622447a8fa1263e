using System;
using System.Web;
using System.Database;

namespace BasePlate
{
	public enum ERight { Update = 2 }
	public enum RightType { Add = 2 }
	public enum eRightType { FuncItem = 3 }

	/// <summary>
	/// Whether the signed-in user may open a module, or holds a right on it: grants are given to
	/// a user type of a unit or to one user.
	/// </summary>
	public class ICheck
	{
		public static bool CheckOnline()
		{
			return ICurrent.User_ID > 0;
		}

		public static bool CheckModule(int MID, bool redirect)
		{
			return CheckRight(MID, 0, redirect);
		}

		public static bool CheckRight(int MID, bool redirect)
		{
			return CheckRight(MID, 0, redirect);
		}

		public static bool CheckRight(int MID, ERight right, bool redirect)
		{
			return CheckRight(MID, (int)right, redirect);
		}

		public static bool CheckRight(int MID, RightType right, bool redirect)
		{
			return CheckRight(MID, (int)right, redirect);
		}

		/// <summary>right 0 asks for any grant on the module.</summary>
		public static bool CheckRight(int MID, int right, bool redirect)
		{
			bool ok = false;
			if (CheckOnline())
			{
				object[] myparam = { null, MID, right, ICurrent.User_ID, ICurrent.UserType_ID, ICurrent.Unit_ID };
				ok = Convert.ToInt32(Database.ExeProcScalar("p_sys_RightCheck", myparam)) > 0;
			}
			if (!ok && redirect)
			{
				HttpResponse res = HttpContext.Current.Response;
				if (!CheckOnline())
					res.Redirect(HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/Login.aspx", true);
				else
				{
					res.Clear();
					res.Write("<html><body><p>没有权限访问此模块。</p></body></html>");
					res.End();
				}
			}
			return ok;
		}
	}
}
