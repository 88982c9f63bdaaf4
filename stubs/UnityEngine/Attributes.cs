// Stand-in for the engine (Unity): the attributes the scripts put on their classes and fields, written
// from what the scripts use, not from the engine's source.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    /// <summary>
    /// AddComponent adds the named components first when the object lacks them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type[] types;

        public RequireComponent(Type requiredComponent)
        {
            types = new[] { requiredComponent };
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            types = new[] { requiredComponent, requiredComponent2 };
        }
    }

    /// <summary>
    /// Components of a higher order get their Start, FixedUpdate and Update after those of a lower one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public readonly int order;

        public DefaultExecutionOrder(int order)
        {
            this.order = order;
        }
    }
}
