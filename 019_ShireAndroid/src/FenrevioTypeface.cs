/*
 * Loads bundled font files into Android typefaces and caches them by enum key for the rest of the
 * process. Init must run first: it sets the cache folder and loads each font it lists.
 * CreateFromResource copies a raw resource into a file under that folder, then loads the typeface
 * from the file. GetCustomTypeface reads the shared dictionary, and the extension method forwards
 * to it.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using IOFile = System.IO.File;


namespace Shire.Android
{
	public class FenrevioTypeface
	{
		public enum Type
		{
			ProximaRegular,
			ProximaBold,
			ProximaExtraBold,
			ProximaLightItalic,
			RobotoRegular,
			ProximaSemibold,
			ProximaBlack,
			ProximaThin,
			ProximaLight,
			GeorgiaRegular,
			Martines11,
			Martines10,
			ProximaRegularItalic,
			ProximaSemiboldItalic,
			LeagueGothicRegular,
			ItcAvantGardeStdBk,
			/// <summary>
			/// These aliases share the numeric value of the member they name, so they resolve to
			/// the same dictionary entry as that member.
			/// </summary>
			Regular = ProximaRegular,
			Bold = ProximaBold,
			Semibold = ProximaSemibold,
			Font = ProximaRegular,
			FontBold = ProximaBold,
			Standard = ProximaRegular,
			Medium = ProximaSemibold,
			Bolder = ProximaExtraBold,
			ApexBold,
			AudiRegular,
			FranklinGothic,
			FranklinGothicLight,
			NunitoSans_BoldItalic,
			SourceSansProBold,
			WolfNumeric,
			cursive,
			muli,
			muliBold
		}

		/// <summary>
		/// Shared by every caller; only types passed through CreateFromResource ever get an entry.
		/// </summary>
		static readonly Dictionary<Type, Typeface> Typefaces = new Dictionary<Type, Typeface>();
		static string _outputDir;

		public static void Init(Context context)
		{
			// Fonts are written to a "tmp" folder inside the app cache directory;
			// CreateFromResource builds its file paths from this value.
			_outputDir = string.Format("{0}/tmp/", context.CacheDir);

			CreateFromResource(Type.ProximaRegular, Resource.Raw.proxima_regular);
			CreateFromResource(Type.ProximaBold, Resource.Raw.proxima_bold);
			CreateFromResource(Type.ProximaExtraBold, Resource.Raw.proxima_extra_bold);
			CreateFromResource(Type.ProximaLightItalic, Resource.Raw.proxima_light_italic);
			CreateFromResource(Type.RobotoRegular, Resource.Raw.roboto_regular);
			CreateFromResource(Type.ProximaSemibold, Resource.Raw.proxima_semibold);
			CreateFromResource(Type.ProximaBlack, Resource.Raw.proxima_black);
			CreateFromResource(Type.ProximaThin, Resource.Raw.proxima_thin);
			CreateFromResource(Type.ProximaLight, Resource.Raw.proxima_light);
			CreateFromResource(Type.GeorgiaRegular, Resource.Raw.georgia_regular);
			CreateFromResource(Type.Martines11, Resource.Raw.martines11);
			CreateFromResource(Type.Martines10, Resource.Raw.martines10);
			CreateFromResource(Type.ProximaRegularItalic, Resource.Raw.proxima_regular_italic);
			CreateFromResource(Type.ProximaSemiboldItalic, Resource.Raw.proxima_semibold_italic);
			CreateFromResource(Type.LeagueGothicRegular, Resource.Raw.league_gothic_regular);
		}

		static void CreateFromResource(Type type, int rawRes)
		{
			// The enum name becomes the file name, for example "<cache>/tmp/ProximaBold.raw".
			var name = _outputDir + type + ".raw";
			// An existing file is reused without copying, so the copy only happens once while that
			// cache file remains.
			if (IOFile.Exists(name) == false && Typefaces.ContainsKey(type) == false)
			{
				CreateCachedFont(rawRes, _outputDir, name);
			}

			if (Typefaces.ContainsKey(type))
			{
				return;
			}

			// If the cached file cannot be loaded, it is rewritten from the resource and the
			// typeface is loaded from the new file.
			try
			{
				var typeface = Typeface.CreateFromFile(name);
				Typefaces[type] = typeface;
			}
			catch (System.Exception)
			{
				// Loading failed - recreate the cached file
				CreateCachedFont(rawRes, _outputDir, name);
				// If loading from the freshly copied file also throws, the exception leaves
				// CreateFromResource and Init.
				Typefaces[type] = Typeface.CreateFromFile(name);
			}
		}

		static void CreateCachedFont(int rawRes, string outputDir, string outputPath)
		{
			// Copies the resource bytes unchanged, creating the folder first; IOFile.Create
			// replaces any existing file at that path.
			using (var input = Application.Context.Resources.OpenRawResource(rawRes))
			{
				if (System.IO.Directory.Exists(outputDir) == false)
				{
					System.IO.Directory.CreateDirectory(outputDir);
				}

				using (var output = IOFile.Create(outputPath))
				{
					input.CopyTo(output);
				}
			}
		}

		/// <summary>
		/// Gets a custom typeface.
		/// </summary>
		/// <returns>The custom typeface.</returns>
		/// <param name="type">Type.</param>
		public static Typeface GetCustomTypeface(Type type)
		{
			Typeface typeface;
			if (!Typefaces.TryGetValue(type, out typeface))
			{
				// A type that was never loaded falls back to ProximaRegular, which is loaded on
				// demand if needed.
				CreateFromResource(Type.ProximaRegular, Resource.Raw.proxima_regular);
				return Typefaces[Type.ProximaRegular];
			}

			return typeface;
		}
	}

	public static class TypeFaceExtensions
	{
		public static Typeface GetTypeface(this FenrevioTypeface.Type fenrevioTypeFace)
		{
			return FenrevioTypeface.GetCustomTypeface(fenrevioTypeFace);
		}
	}
}
