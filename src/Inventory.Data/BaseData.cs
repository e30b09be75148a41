/*
 * Empty base class from which Config and clsEncoding inherit.
 */
using System.Data.SqlClient;
using DPA.SqlDAL;
using DPA.CommonLibrary;

namespace Inventory.Data
{
	public class BaseData
	{
		public BaseData()
		{
		}
		

	}
}
