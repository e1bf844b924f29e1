// Stand-in for the host program's component access (torneTec.ModelDesk.ModelDeskNXFrameAccess): components
// registered by name so that other components find them.
using System.Collections.Generic;
using torneTec.ModelDesk.ModelDeskNXFrameAccess.Interfaces;

namespace torneTec.ModelDesk.ModelDeskNXFrameAccess
{
  public class ModelDeskComponentAccess : IMNXModelDeskComponentAccess
  {
    private static readonly Dictionary<string, object> components = new Dictionary<string, object>();

    public void Register(object component, string name) { components[name] = component; }

    /// <summary>The component registered under the name, or null.</summary>
    public object Get(string name)
    {
      object component;
      components.TryGetValue(name, out component);
      return component;
    }
  }
}
