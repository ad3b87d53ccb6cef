/*
 * Holds app-wide constants and static data: the app data folder names, the base address for
 * downloading app data, the Czech and English project pages, the game archives bundled with the
 * app, two information blocks of name and value items, and the enum that selects the cube
 * communication format. Other classes read these values; GlobalCommun switches on the enum for
 * every send and receive.
 */
using EvtaDor.Attributes;

namespace AppThis.Global
{
	#region class GlobalConst =========================================================================================
	/// <summary>
	/// Each name in defaultFiles carries bracketed publisher, version and language tags; there is
	/// one Czech and one English archive, both in the FilesExt folder.
	/// </summary>
	internal class GlobalConsts
	{
		#region Files folder =============================================================================================

		public const string dirAppName = "gamescube";
		public const string subDirTasks = "tasks";

		/// <summary>
		/// Application data from
		/// </summary>
		public const string AdrWwwAppDownloadBase = "http://apps.example/appsdatato";
		#endregion

		#region Default files ============================================================================================
		/// <summary>
		/// Application WWW web page
		/// </summary>
		public const string WWWProjectsCZ = "http://apps.example/apps/hlavni.html";
		/// <summary>
		/// The project link in infoBlockApp uses only the Czech page, while GlobalLangs holds its
		/// own copies of both pages for the IntroWWW entry.
		/// </summary>
		public const string WWWProjectsEN = "http://apps.example/apps/main.html";

		/// <summary>
		/// Application default files
		/// </summary>
		public static Utils.DefaultItem[] defaultFiles = new Utils.DefaultItem[]
		{
			new Utils.DefaultItem { Dir = "FilesExt", Name = "03 BarevneTvary [Pub=FendaLor][Ver=V01.00.000][Lng=CZ].zip" },
			new Utils.DefaultItem { Dir = "FilesExt", Name = "53 ColorfulShapes [Pub=FendaLor][Ver=V01.00.000][Lng=EN].zip" }
		};
		#endregion

		#region ============= Block-Information ====================================================================

		/// <summary>
		/// Information block - Application data
		/// </summary>
		public static EvtaDor.Others.InfoBlockUniData infoBlockApp = new EvtaDor.Others.InfoBlockUniData
		{
			Header = "Informace o aplikaci",
			Items = new List<EvtaDor.Others.InfoBlockUniItem>
			{
				new EvtaDor.Others.InfoBlockUniItem { Name = "Název (plný)", Value = "Hry s Kostkou", ShowType = EvtaDor.Others.InfoBlockUniItem.EnShowType.Center },
				new EvtaDor.Others.InfoBlockUniItem { Name = "Název (krátký)", Value = "GamesCube", ShowType = EvtaDor.Others.InfoBlockUniItem.EnShowType.Center },
				new EvtaDor.Others.InfoBlockUniItem { Name = "Popis", Value = "Hry využívající pohybu kostkou", ShowType = EvtaDor.Others.InfoBlockUniItem.EnShowType.Center },
				new EvtaDor.Others.InfoBlockUniItem { Name = "Cílový systém", Value = "Microsoft / Windows", ShowType = EvtaDor.Others.InfoBlockUniItem.EnShowType.Center },
				new EvtaDor.Others.InfoBlockUniItem { Name = "Verze", Value = "V01.06.000", ShowType = EvtaDor.Others.InfoBlockUniItem.EnShowType.Center },
				new EvtaDor.Others.InfoBlockUniItem { Name = "Projekty", Value = WWWProjectsCZ, ShowType = EvtaDor.Others.InfoBlockUniItem.EnShowType.Center, ValueType = EvtaDor.Others.InfoBlockUniItem.EnValueType.Link }
			}
		};

		/// <summary>
		/// Information block - Authors
		/// </summary>
		public static EvtaDor.Others.InfoBlockUniData infoBlockAuthors = new EvtaDor.Others.InfoBlockUniData
		{
			Header = "Informace o autorech",
			Items = new List<EvtaDor.Others.InfoBlockUniItem>
			{
				new EvtaDor.Others.InfoBlockUniItem { Name = "Název (jméno)", Value = "Jan Vzorový (Ing., Ph.D.)", ShowType = EvtaDor.Others.InfoBlockUniItem.EnShowType.Center },
				new EvtaDor.Others.InfoBlockUniItem { Name = "Popis (činnost)", Value = "Tvorba SW/HW", ShowType = EvtaDor.Others.InfoBlockUniItem.EnShowType.Center },
				new EvtaDor.Others.InfoBlockUniItem { Name = "Vydavatel (značka)", Value = "FendaLor", ShowType = EvtaDor.Others.InfoBlockUniItem.EnShowType.Center },
				new EvtaDor.Others.InfoBlockUniItem { Name = "Kontakt", Value = "jan.vzorovy@mail.example / vzorovy@mail.example", ShowType = EvtaDor.Others.InfoBlockUniItem.EnShowType.Center },
			}
		};
		#endregion

		#region ============= Protocols and language =================================================================
		/// <summary>
		/// The selected value is read from GlobalSetup.Data.ExtDevProt. TextTypeA and BinaryTypeB
		/// are framed protocols assembled byte by byte through packet checkers, while
		/// NumberAndAccelValuesTypeA arrives as one fixed-layout BLE block. The explicit numbers 0
		/// to 2 fix each member's integer value.
		/// </summary>
		public enum EnCmnProtType
		{
			/// <summary>
			/// The Description attribute gives each member a short display name and a longer
			/// description.
			/// </summary>
			[Description(Name = "Text format Type-A", Description = "ProtocolStr TypeA")]
			TextTypeA = 0,

			[Description(Name = "Binary format Type-B", Description = "ProtocolBin TypeB")]
			BinaryTypeB = 1,

			/// <summary>
			/// This member is the only one whose start and stop commands are raw bytes with no
			/// packet frame.
			/// </summary>
			[Description(Name = "Binary - Number & Accel Values (Type-A)", Description = "TransportBin - Number & Accel Values X/Y/Z (TypeA)")]
			NumberAndAccelValuesTypeA = 2,
		}
		#endregion
	}
	#endregion
}
