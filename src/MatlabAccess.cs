namespace torneTec.ModelDesk.PlotManager
{
	using System;
	using Common.MessageHandler;
	using torneTec.ModelDesk.PlotManager.Messages;
	using torneTec.ModelDesk.PlotManagerInterfaces;
	using torneTec.CmnDSMLConClientDotNet;

	/// <summary>
	/// Class MatlabAccess.
	/// </summary>
	public class MatlabAccess : IDisposable
	{
		/// <summary>
		/// This stays null until the first successful connection; every member checks it before
		/// use.
		/// </summary>
		private IMatlabAccess	matlabAccess;
		private IMessageWrapperExt messageManager;
		private IMDLDParametrizationAdapter parametrization;

		/// <summary>
		/// Initializes a new instance of the <see cref="MatlabAccess"/> class.
		/// </summary>
		/// <param name="messageWrapper">The message wrapper.</param>
		/// <param name="parametrization"></param>
		public MatlabAccess(IMessageWrapperExt messageWrapper, IMDLDParametrizationAdapter parametrization)
		{
			messageManager = messageWrapper;
			this.parametrization = parametrization;
		}

		/// <summary>
		/// Dispose the object.
		/// </summary>
		public void Dispose()
		{
			try
			{
				// close MATLAB from MA
				if (matlabAccess != null)
				{
					// Errors while closing are swallowed so that Dispose never throws.
					matlabAccess.CloseMatlab(false);
					matlabAccess = null;
				}
			}
			catch (Exception)
			{
				// no exception handling in dispose
			}
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="matlabCommand">The matlab command.</param>
		/// <returns></returns>
		public string ExecuteCommand(string matlabCommand, bool displayMLOutput, bool returnMLOutput)
		{
			try
			{
				// Connects on demand without a restart check, so a dead connection is reused and
				// its failure yields an empty string.
				if (InitMatlabAccess(false))
				{
					return matlabAccess.Execute(matlabCommand, displayMLOutput, returnMLOutput);
				}
			}
			catch (Exception)
			{
				// return empty string
			}

			// An empty string covers three cases: no connection, an exception, or an empty result
			// from MATLAB.
			return string.Empty;
		}

		/// <summary>
		/// Determines whether [is matlab alive].
		/// </summary>
		/// <returns></returns>
		public bool IsMatlabAlive()
		{
			try
			{
				if (matlabAccess != null)
				{
					// When the first liveness check fails, the second check asks whether MATLAB is
					// open at all; only if both say no is MATLAB reported as down.
					if (matlabAccess.IsMatlabAlive(false))
					{
						return true;
					}
					bool matlabRunning = false;
					matlabAccess.IsMUMatlabOpen(ref matlabRunning);

					return matlabRunning;
				}
			}
			catch (Exception)
			{
				// return false
			}

			return false;
		}

		/// <summary>
		/// Connects to matlab.
		/// </summary>
		/// <returns></returns>
		public bool ConnectToMatlab()
		{
			// Passing true makes the call reconnect when the existing connection no longer
			// answers.
			return InitMatlabAccess(true);
		}

		private bool InitMatlabAccess(bool restart = false)
		{
			bool result = false;
			//  If object is not available or process is interrupted create this.
			bool createNewInstance = false;
			// A new connection is made only when none exists, or when a restart is asked for and
			// MATLAB is down.
			if (matlabAccess == null)
			{
				createNewInstance = true;
			}
			else if ((restart) && (!IsMatlabAlive()))
			{
				createNewInstance = true;
			}
			else
			{
				result = true;
			}

			if (createNewInstance)
			{
				try
				{
					string installationRoot = parametrization.MatlabInstallationRoot;
					MatlabConnection matlabConnection = new MatlabConnection();
					if (matlabConnection != null)
					{
						// With no installation root configured, no connection is tried and the
						// result stays false.
						if (!string.IsNullOrEmpty(installationRoot))
						{
							IMatlabConnectionCreator matlabConnectionCreator = matlabConnection.GetMatlabConnectionCreator();
							if (matlabConnectionCreator != null)
							{
								matlabAccess = matlabConnectionCreator.CreateConnection(installationRoot);
								result = (matlabAccess != null);
							}
						}
					}
				}
				catch (Exception ex)
				{
					// ex.TargetSite can be null; the message then names no method.
					messageManager.Submit(new torneTec.ModelDesk.PlotManager.Messages.IDS_INTERNAL_EXCEPTION(ex.GetType().ToString(), ex.TargetSite?.ToString(), ex.Message));
				}
			}

			return result;
		}
	}
}
