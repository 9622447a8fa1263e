/*
 * Maps a CID to an MID by looking it up in an XML config file that is loaded on first use and
 * cached in a static field.
 */
using System.Xml;
using System.Data.SqlClient;
using System.Web;
using Welsara.Tools;

namespace EduPlate
{
	public class eduConfig
	{
		private static XmlDocument m_xdCidMap = null;

		public eduConfig()
		{
		}

		static private void CidMapLoad()
		{
			XmlDocument xd = new XmlDocument();
			xd.Load(HttpRuntime.AppDomainAppPath + @"EduPlate\#Config#\cidmap.config");
			m_xdCidMap = xd;
		}

		static public int GetMID(string ItemName,int CID)
		{
			if (m_xdCidMap==null) CidMapLoad();

			// Returns -1 when no matching Record or MID attribute exists.
			XmlNode xn = m_xdCidMap.SelectSingleNode("/Welsara/" + ItemName + "/Record[@CID='" + CID.ToString() + "']/@MID");
			if (xn==null)
			{
				return -1;
			}
			else
			{
				return int.Parse(xn.Value);
			}
		}
	}
}
