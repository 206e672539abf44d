/*
 * Reflection helpers that find a type's closed form of a generic interface and read the method a
 * lambda calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
internal static class TypeInterfaceHelpers {
  /// <summary>
  /// Returns the first candidate from EnumerateInterfaces whose generic definition equals
  /// genericDefinition, or null if none matches. The IsGenericType check comes first because
  /// GetGenericTypeDefinition throws on non-generic types.
  /// </summary>
  public static Type FindGenericInterface(Type type, Type genericDefinition) {
    foreach (Type candidate in EnumerateInterfaces(type)) {
      if (TypeCodeResolver.IsGenericType(candidate)) {
        if (candidate.GetGenericTypeDefinition() == genericDefinition) {
          return candidate;
        }
      }
    }
    return null;
  }
  /// <summary>
  /// Yields type itself first when it is an interface, since GetInterfaces lists only the
  /// interfaces a type implements or inherits.
  /// </summary>
  public static IEnumerable<Type> EnumerateInterfaces(Type type) {
    if (TypeCodeResolver.IsInterface(type)) {
      yield return type;
    }
    Type[] interfaces = type.GetInterfaces();
    for (int index = 0; index < interfaces.Length; index++) {
      Type current = interfaces[index];
      yield return current;
    }
  }
  /// <summary>
  /// Unlike the invoker constructors, accepts non-generic methods and returns them unchanged.
  /// </summary>
  public static MethodInfo GetMethodOf(Expression<Action> expression) {
    MethodInfo method = ((MethodCallExpression)expression.Body).Method;
    if (method.IsGenericMethod) {
      method = method.GetGenericMethodDefinition();
    }
    return method;
  }
  public static MethodInfo GetMethodOf<T>(Expression<Action<T>> expression) {
    MethodInfo method = ((MethodCallExpression)expression.Body).Method;
    if (method.IsGenericMethod) {
      method = method.GetGenericMethodDefinition();
    }
    return method;
  }
}
