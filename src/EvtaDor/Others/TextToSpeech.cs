using Microsoft.Maui.Media;

namespace EvtaDor.Others
{
	#region class TextToSpeech =======================================================================================
	/// <summary>
	/// Speaks texts in the app language through the platform's text-to-speech; a new Stop cancels
	/// what is being spoken.
	/// </summary>
	public class TextToSpeech
	{
		public enum EnLangType { CZ, EN }

		private static Locale? locale = null;
		private static CancellationTokenSource cts = new();

		/// <summary>
		/// Picks the first platform locale of the language (cs / en); none found leaves the default
		/// voice.
		/// </summary>
		public static async Task Init(EnLangType lang)
		{
			string code = lang == EnLangType.CZ ? "cs" : "en";
			try
			{
				var locales = await Microsoft.Maui.Media.TextToSpeech.Default.GetLocalesAsync();
				locale = locales.FirstOrDefault(item => (item.Language ?? string.Empty).StartsWith(code, StringComparison.OrdinalIgnoreCase));
			}
			catch
			{
				locale = null;
			}
		}

		public static async Task Speech(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return;
			try
			{
				await Microsoft.Maui.Media.TextToSpeech.Default.SpeakAsync(text, new SpeechOptions { Locale = locale }, cts.Token);
			}
			catch (OperationCanceledException) { }
		}

		public static void Stop()
		{
			var old = cts;
			cts = new CancellationTokenSource();
			old.Cancel();
		}
	}
	#endregion
}
