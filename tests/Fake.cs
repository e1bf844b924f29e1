using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace torneTec.ModelDesk.PlotManager.Tests
{
  /// <summary>
  /// An object of an interface whose members answer by name (properties as get_X / set_X); any
  /// other member throws (Of) or gives its type's default (Create). For the plug-in's own
  /// interfaces whose host-backed side a test does not need.
  /// </summary>
  internal class Fake<T> : RealProxy
  {
    private readonly Dictionary<string, Func<object[], object>> answers;
    private readonly bool defaults;

    private Fake(Dictionary<string, Func<object[], object>> answers, bool defaults = false) : base(typeof(T))
    {
      this.answers = answers;
      this.defaults = defaults;
    }

    public static T Create(Dictionary<string, Func<object>> answers)
    {
      return (T)new Fake<T>(answers.ToDictionary(a => a.Key, a => (Func<object[], object>)(args => a.Value())), true).GetTransparentProxy();
    }

    public static T Of(params (string member, Func<object[], object> answer)[] answers)
    {
      return (T)new Fake<T>(answers.ToDictionary(a => a.member, a => a.answer)).GetTransparentProxy();
    }

    public override IMessage Invoke(IMessage message)
    {
      var call = (IMethodCallMessage)message;
      Func<object[], object> answer;
      if (!answers.TryGetValue(call.MethodName, out answer))
      {
        Type type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
        if (!defaults)
        {
          throw new NotImplementedException(typeof(T).Name + "." + call.MethodName);
        }
        answer = args => type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
      }
      return new ReturnMessage(answer(call.Args), null, 0, call.LogicalCallContext, call);
    }
  }
}
