using System;
using System.Collections.Generic;

/// <summary>
/// Static registry of the game's services, one instance per type. Get gives null when nothing is
/// registered, so callers check the result.
/// </summary>
public static class ServiceLocator
{
    private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

    /// <summary>
    /// A later registration of the same type replaces the earlier one.
    /// </summary>
    public static void Register<T>(T service)
    {
        services[typeof(T)] = service;
    }

    public static T Get<T>()
    {
        return services.TryGetValue(typeof(T), out object service) ? (T)service : default;
    }
}
