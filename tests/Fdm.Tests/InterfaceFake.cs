using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Fdm.Tests
{
  /// <summary>
  /// A test double for an interface: members answer what the test sets by name (properties as "get_X"),
  /// all others answer their type's default. Events are accepted and never raised.
  /// </summary>
  public class InterfaceFake<T> : RealProxy where T : class
  {
    private readonly Dictionary<string, Func<object[], object>> _answers = new Dictionary<string, Func<object[], object>>();

    public InterfaceFake() : base(typeof(T)) { }

    public T Object { get { return (T)GetTransparentProxy(); } }

    public InterfaceFake<T> On(string member, Func<object[], object> answer)
    {
      _answers[member] = answer;
      return this;
    }

    public InterfaceFake<T> Returns(string member, object value)
    {
      return On(member, args => value);
    }

    public override IMessage Invoke(IMessage msg)
    {
      var call = (IMethodCallMessage)msg;
      var method = (MethodInfo)call.MethodBase;
      Func<object[], object> answer;
      object result = _answers.TryGetValue(method.Name, out answer)
        ? answer(call.Args)
        : (method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null);
      return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
    }
  }
}
