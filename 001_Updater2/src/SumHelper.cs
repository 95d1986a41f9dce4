using System;
using System.IO;
using System.Security.Cryptography;

namespace Updater2
{
	/// <summary>
	/// Sumy kontrolne plików.
	/// </summary>
	public static class SumHelper
	{
		/// <summary>
		/// Suma MD5 pliku zapisana szesnastkowo małymi literami, tak jak wypisuje ją md5sum.
		/// </summary>
		public static string ComputeHash(string path)
		{
			using (var md5 = MD5.Create())
			using (var stream = File.OpenRead(path))
				return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
		}
	}
}
