/*
 * Holds sqlconstr, a static connection string shared process-wide and empty until assigned.
 */
using DPA.SqlDAL;
using DPA.CommonLibrary;

namespace Inventory.Data
{
	public class Config:BaseData 
	{
		public Config()
		{
		}

		public static string sqlconstr="";

	}
}
