namespace torneTec.ModelDesk.PlotManager.DSVarAccess
{
    /// <summary>
    /// Notifies the variable access that the values of the signals changed: new values were appended to
    /// the value stores, or a data transmission completed.
    /// </summary>
    public delegate void DsCVariableAccessEventHandler();
}
