/*
 * Builds names for resources embedded in the assembly and relative paths under the 外部リソース folder,
 * and opens CSV data readers.
 */
namespace WitchTravel.Resource {
	static class ResourceLoader {

		// 定数
		internal const char Comma = ',';
		private static readonly System.Reflection.Assembly assembly= typeof(ResourceLoader).Assembly;

		// 関数
		internal static System.IO.Stream CreateEmbedResourceLoader(string folder, string name) {
			// Folder and name are joined with dots; GetManifestResourceStream returns null when no
			// resource has that name.
			return assembly.GetManifestResourceStream("WitchTravel.Resource.内部リソース." + folder + "." + name);
		}
		internal static System.IO.Stream CreateOutSideResourceLoader(string folder, string name) {
			var path = GetOutSideResourcePath(folder, name);
			return new System.IO.FileStream(path, System.IO.FileMode.Open);
		}

		internal static string GetOutSideResourcePath(string folder, string name) {
			return "外部リソース/" + folder +"/"+ name;
		}

		internal static string GetOutSideResourcePath(string name) {
			return "外部リソース/" + name;
		}

		internal static System.IO.StreamReader CreateDataReader(System.IO.Stream stream) {
			var result = new System.IO.StreamReader(stream, System.Text.Encoding.Default);
			// Skips the header row, so the caller's first ReadLine returns the first data row.
			result.ReadLine();
			return result;
		}
	}
}
