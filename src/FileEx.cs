namespace System.IO
{
	/// <summary>
	/// File reads that give null instead of throwing.
	/// </summary>
	public static class FileEx
	{
		/// <summary>
		/// The file's text, or null when it can't be read.
		/// </summary>
		public static string ReadAllText(string path)
		{
			try
			{
				return File.ReadAllText(path);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
