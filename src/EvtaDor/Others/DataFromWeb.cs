/*
 * Downloads one file over HTTP with a blocking call.
 */
namespace EvtaDor.Others
{
	#region class DataFromWeb ========================================================================================
	public class DataFromWeb
	{
		/// <summary>
		/// HTTP GET of baseUrl/name saved as dir/targetName; false on any failure.
		/// </summary>
		public static bool DownLoadFileFromWWW(string baseUrl, string name, string dir, string targetName)
		{
			try
			{
				using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
				// A trailing slash or backslash is trimmed from the base and the name is escaped,
				// e.g. base "files/" with name "a b.txt" gives "files/a%20b.txt".
				using var response = client.Send(new HttpRequestMessage(HttpMethod.Get, baseUrl.TrimEnd('/', '\\') + "/" + Uri.EscapeDataString(name)));
				if (!response.IsSuccessStatusCode) return false;
				Directory.CreateDirectory(dir);
				using var output = File.Create(Path.Combine(dir, targetName));
				response.Content.ReadAsStream().CopyTo(output);
				return true;
			}
			catch
			{
				// Any error, including the 30-second timeout, gives false.
				return false;
			}
		}
	}
	#endregion
}
