/*
 * Provides the app's translated strings: a static table maps each text key to a small dictionary
 * of language-to-string entries, and GetItem picks the entry for the language in
 * GlobalSetup.Data.AppLang. Besides sentences to show or speak, the values include image file
 * names and web page addresses. GlobalCommun uses the Connect keys for its spoken connection
 * messages.
 */
using EvtaDor.Others;

namespace AppThis.Global
{
	#region class GlobalLangs =========================================================================================
	/// <summary>
	/// The table is built once by a static initializer and read only through GetItem. Every key
	/// shown has both a CZ and an EN entry, and keys are matched case-sensitively by the default
	/// string comparer.
	/// </summary>
	internal class GlobalLangs
	{
		#region ============= Languages ============================================================================
		/// <summary>
		/// A missing key, or a key without the current language, returns string.Empty instead of
		/// throwing, so a mistyped key or an untranslated entry shows as blank text. Example:
		/// GetItem("ConnectYes") with AppLang EN returns "The connection was successful.", while
		/// GetItem("Unknown") returns an empty string. A language added to TextToSpeech.EnLangType
		/// needs an entry in every inner dictionary, or its text is blank everywhere.
		/// </summary>
		public static string GetItem(string key)
		{
			// Dictionary NOT contain key
			if (!langs.ContainsKey(key)) return string.Empty;

			// EnLangType
			if (!langs[key].ContainsKey(GlobalSetup.Data.AppLang)) return string.Empty;

			// Translated string
			return langs[key][GlobalSetup.Data.AppLang];
		}

		/// <summary>
		/// Language dictionary - each dictionary contains two languages EnLangType.CZ and EnLangType.EN
		/// </summary>
		private static Dictionary<string, Dictionary<TextToSpeech.EnLangType, string>> langs = new Dictionary<string, Dictionary<TextToSpeech.EnLangType, string>>
		{
			// 01 - Intro
			{ "IntroPic", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "intro_cz.png" }, { TextToSpeech.EnLangType.EN, "intro_en.png" } } },
			{ "IntroSpeak", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Hry využívající pohyb kostkou" }, { TextToSpeech.EnLangType.EN, "Games using dice movement" } } },
			{ "IntroWWW", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "http://apps.example/apps/hlavni.html" }, { TextToSpeech.EnLangType.EN, "http://apps.example/apps/main.html" } } },

			// Page settings
			{ "PageSettings", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Nastavení aplikace" }, { TextToSpeech.EnLangType.EN, "Application settings" } } },

			// Page games
			{ "HeaderBase", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Hry s Kostkout" }, { TextToSpeech.EnLangType.EN, "Games with dice" } } },
			{ "HeaderNoData", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "nejsou žádné hry" }, { TextToSpeech.EnLangType.EN, "there are no games" } } },
			{ "HeaderGame", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Hra" }, { TextToSpeech.EnLangType.EN, "Game" } } },
			{ "NoData", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Nejsou dostupné žádné hry. Prosím přejděte do nastavení a stáhněte nebo nahrajte hry do aplikace!" },
				  { TextToSpeech.EnLangType.EN, "There are no games available. Please go to settings and download or upload games to the app!" } } },

			// Connect
			{ "ConnectTry", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Probíhá připojování ke kostce, čekejte!" }, { TextToSpeech.EnLangType.EN, "Connecting to the cube, please wait!" } } },
			{ "ConnectYes", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Připojení bylo úspěšné." }, { TextToSpeech.EnLangType.EN, "The connection was successful." } } },
			{ "ConnectNo", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Připojení se nezdařilo." }, { TextToSpeech.EnLangType.EN, "Connection failed." } } },
			{ "ConnectOff", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Kostka odpojena!" }, { TextToSpeech.EnLangType.EN, "Cube disconnected!" } } },

			// Connect state
			{ "StateConnectNo", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Nepřipojeno" }, { TextToSpeech.EnLangType.EN, "No connect" } } },
			{ "StateConnectTryIn", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Připojování" }, { TextToSpeech.EnLangType.EN, "Connecting" } } },
			{ "StateConnectTryOut", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Odpojování" }, { TextToSpeech.EnLangType.EN, "Disconnecting" } } },
			{ "StateReady", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Připraveno" }, { TextToSpeech.EnLangType.EN, "Ready" } } },
			{ "StateRunning", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Spuštěno" }, { TextToSpeech.EnLangType.EN, "Running" } } },

			// Page data
			{ "DataShowHeader", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Data z pohybu kostkou" }, { TextToSpeech.EnLangType.EN, "Data from dice movement" } } },
			{ "DataShowInfo", new Dictionary<TextToSpeech.EnLangType, string>
				{ { TextToSpeech.EnLangType.CZ, "Zobrazení dat z pohybu kostkou!" }, { TextToSpeech.EnLangType.EN, "Display data from dice movement!" } } },
		};
		#endregion
	}
	#endregion
}
