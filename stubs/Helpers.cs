// Stand-in for the host program's Lorvator.Utility.Helpers.
using System;
using System.IO;

namespace Lorvator.Utility
{
	public static class Helpers
	{
		/// <summary>
		/// The folder of the assembly that defines the object's type. CodeBase is used so that a
		/// shadow copy still gives the folder the assembly was loaded from.
		/// </summary>
		public static string GetAssemblyDirectory(object o)
		{
			return Path.GetDirectoryName(new Uri(o.GetType().Assembly.CodeBase).LocalPath);
		}
	}
}
