namespace torneTec.ModelDesk.PlotManager
{
	using System.Collections.Generic;
	using torneTec.CSMatIO.Types;
	using PlotManagerInterfaces.DataSupply;

	/// <summary>
	/// Class SaveResultsEventArgs.
	/// </summary>
	public class SaveResultsEventArgs : ISaveResultsEventArgs
	{
		/// <summary>
		/// UserData holds at most one structure per name, and AddUserData is the only method here
		/// that adds to it.
		/// </summary>
		public List<MLStructure> UserData { get; } = new List<MLStructure>();

		public string FileName { get; } = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveResultsEventArgs" /> class.
		/// </summary>
		/// <param name="fileName">Name of the MAT file.</param>
		public SaveResultsEventArgs(string fileName)
		{
			FileName = fileName;
		}

		/// <summary>
		/// Adds the user data.
		/// </summary>
		/// <param name="userData">The user data.</param>
		/// <returns>True, if successfully; otherwise, false.</returns>
		public bool AddUserData(MLStructure userData)
		{
			bool alreadyHeld = false;

			foreach (MLStructure storedData in this.UserData)
			{
				// The name comparison is ordinal and case-sensitive, so names that differ only in
				// case are both kept.
				if (storedData.Name.Equals(userData.Name))
				{
					alreadyHeld = true;
					break;
				}
			}

			if (!alreadyHeld)
			{
				this.UserData.Add(userData);
			}

			// Returns false when a structure with the same name is already held; the new one is
			// then dropped, not merged.
			return !alreadyHeld;
		}

	}
}
