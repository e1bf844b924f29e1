namespace torneTec.ModelDesk.PlotManager
{
	using System;
	using torneTec.ModelDesk.PlotManagerInterfaces;
	
	/// <summary>
	/// Class ExceptionEventArgs.
	/// </summary>
	/// <seealso cref="System.EventArgs" />
	/// <seealso cref="torneTec.ModelDesk.PlotManagerInterfaces.IExceptionEventArgs" />
	public class ExceptionEventArgs : EventArgs, IExceptionEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ExceptionEventArgs"/> class.
		/// </summary>
		/// <param name="exception">The exception.</param>
		public ExceptionEventArgs(Exception exception)
		{
			// The exception is stored as given, with no null check, so Exception may return null.
			this.exception = exception;
		}

		/// <summary>
		/// Gets the exception.
		/// </summary>
		/// <value>The exception.</value>
		public System.Exception Exception
		{
			get { return exception; }
		}

		#region Fields
		private Exception exception;

		#endregion

	}
}
