// Stand-in for the host program's parameter-set support (torneTec.ModelDesk.ParameterSetSupportInterfaces.Interfaces).
namespace torneTec.ModelDesk.ParameterSetSupportInterfaces.Interfaces
{
  /// <summary>Activates a parameter set of the experiment.</summary>
  public interface IParameterSetSupport
  {
    void Activate(string itemName, string variant);
  }
}
