/*
 * Finds an instrument library element by name. The LibraryManager is loaded from the application
 * startup folder on the first call and kept in a static field for later calls.
 */
namespace torneTec.ModelDesk.PlotManager
{
	using System.Windows.Forms;
	using torneTec.Visualization.Layouter;

	internal static class InstrumentsHelper
	{
		private static LibraryManager libraryManager = null;
		private static string LibraryManagerPath = Application.StartupPath;

		internal static LibraryElement GetLibraryElement(string name)
		{
			LibraryElement element = null;
			if (libraryManager == null)
			{
				libraryManager = new LibraryManager();
				libraryManager.Initialize(LibraryManagerPath, null);
			}

			foreach (IInstrumentLibrary library in libraryManager.Libraries)
			{
				foreach (ILibraryElement libElement in library.LibraryElements)
				{
					LibraryElement libe = (LibraryElement)libElement;
					if (libe.Name == name)
					{
						element = libe;
						// The break leaves only the inner loop, so the match from the last library
						// that has one is returned, or null if none.
						break;
					}
				}
			}

			return element;
		}
	}
}
