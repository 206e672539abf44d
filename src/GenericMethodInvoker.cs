/*
 * Wraps a generic method, captured from a lambda that calls it, so it can be closed over type
 * arguments chosen at run time and invoked by reflection. Each constructor reads the method from
 * the lambda's call expression and keeps its open generic definition in a readonly field. Every
 * invoke method then builds the closed method with MakeGenericMethod and calls it: as a static
 * call in GenericMethodInvoker, and on a supplied instance in InstanceMethodInvoker. A
 * TargetInvocationException raised by the call is replaced by whatever
 * TypeCodeResolver.UnwrapTargetInvocation returns, so callers see that exception instead of the
 * reflection wrapper.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
public sealed class GenericMethodInvoker {
  /// <summary>
  /// Open generic definition taken from the constructor's lambda. It is set only there and shared
  /// by every invoke method, and each call closes it afresh.
  /// </summary>
  private readonly MethodInfo methodDefinition;
  /// <summary>
  /// Closes the definition with typeArguments and calls it with no target, so the definition must
  /// be static. A wrong count of type arguments or a broken constraint fails in MakeGenericMethod,
  /// and a wrong argument count fails in Invoke; neither is a TargetInvocationException, so both
  /// pass through unchanged. The result is boxed for value types and null for a void method.
  /// Example: for a definition Parse&lt;T&gt;(string), passing {typeof(int)} and {"5"} calls
  /// Parse&lt;int&gt;("5") and returns its result as object.
  /// </summary>
  public object InvokeGeneric01(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      // Raises the exception that UnwrapTargetInvocation returns in place of the wrapper, so
      // callers need not catch TargetInvocationException.
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  /// <summary>
  /// Same steps and failure cases as InvokeGeneric01, on the same stored definition.
  /// </summary>
  public object InvokeGeneric02(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric03(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric04(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric05(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric06(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric07(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  /// <summary>
  /// Same steps and failure cases as InvokeGeneric01.
  /// </summary>
  public object InvokeGeneric08(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric09(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric10(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric11(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric12(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric13(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric14(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric15(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric16(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  /// <summary>
  /// Takes the definition from a lambda such as () =&gt; Foo&lt;int&gt;(0). The body must be a
  /// method call, or the cast throws InvalidCastException. The called method must be generic, or
  /// GetGenericMethodDefinition throws InvalidOperationException. The lambda is never compiled or
  /// run, so its argument values and type arguments serve only to pick the method; Foo&lt;int&gt;
  /// and Foo&lt;string&gt; yield the same stored definition.
  /// </summary>
  public GenericMethodInvoker(Expression<Action> expression) {
    var call = (MethodCallExpression)expression.Body;
    methodDefinition = call.Method.GetGenericMethodDefinition();
  }
  public object InvokeGeneric17(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  /// <summary>
  /// Same as InvokeGeneric01, but params lets callers list arguments inline:
  /// InvokeGenericWithParams(types, "a", 1) passes {"a", 1}. A lone object[] argument is taken as
  /// the whole argument array rather than as one argument.
  /// </summary>
  public object InvokeGenericWithParams(Type[] typeArguments, params object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric18(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric19(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric20(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric21(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  public object InvokeGeneric22(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  /// <summary>
  /// Same steps and failure cases as InvokeGeneric01.
  /// </summary>
  public object InvokeGeneric23(Type[] typeArguments, object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(null, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
}
/// <summary>
/// Instance counterpart of GenericMethodInvoker: the lambda receives a TInstance parameter and
/// calls a generic method on it.
/// </summary>
public sealed class InstanceMethodInvoker<TInstance> {
  private readonly MethodInfo methodDefinition;
  /// <summary>
  /// Calls the closed method on instance. Because Invoke takes object, a value-type TInstance is
  /// boxed, so changes the method makes to it are not seen in the caller's variable. A null
  /// instance makes Invoke throw TargetException for an instance method. Other exceptions follow
  /// the same path as in GenericMethodInvoker.
  /// </summary>
  public object InvokeOnInstance(Type[] typeArguments, TInstance instance, params object[] arguments) {
    try {
      return methodDefinition.MakeGenericMethod(typeArguments).Invoke(instance, arguments);
    } catch (TargetInvocationException exception) {
      throw TypeCodeResolver.UnwrapTargetInvocation(exception);
    }
  }
  /// <summary>
  /// Same rules as the GenericMethodInvoker constructor; for example, x =&gt;
  /// x.Convert&lt;int&gt;() stores the open Convert&lt;&gt; definition.
  /// </summary>
  public InstanceMethodInvoker(Expression<Action<TInstance>> expression) {
    var call = (MethodCallExpression)expression.Body;
    methodDefinition = call.Method.GetGenericMethodDefinition();
  }
}
