using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using ProtoBuf.Message;
using Xunit;

namespace ProtoBuf.Message.Tests
{
    /// <summary>
    /// Rules every contract of the meeting protocol rests on.
    /// </summary>
    public class ContractRulesTests
    {
        private static Type[] Contracts()
        {
            Type[] types;
            try
            {
                types = typeof(JoinData).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Off Windows the WPF helper types do not load; the contracts do.
                types = e.Types;
            }
            return types
                .Where(t => t != null && t.IsClass && !t.IsAbstract && t.GetCustomAttribute<ProtoContractAttribute>() != null)
                .ToArray();
        }

        /// <summary>
        /// protobuf-net does not write a value equal to its DefaultValue, and a reader keeps the
        /// field's initial value; the two must agree or the value a sender set arrives as another.
        /// </summary>
        [Fact]
        public void EveryMember_StartsAtItsDefaultValue()
        {
            var wrong = from t in Contracts()
                        let instance = Activator.CreateInstance(t)
                        from p in t.GetProperties()
                        let d = p.GetCustomAttribute<DefaultValueAttribute>()
                        where d != null && p.GetCustomAttribute<ProtoMemberAttribute>() != null
                        let start = p.GetValue(instance)
                        let expected = d.Value == null ? null : Convert.ChangeType(d.Value, Nullable.GetUnderlyingType(p.PropertyType) ?? (p.PropertyType.IsEnum ? Enum.GetUnderlyingType(p.PropertyType) : p.PropertyType))
                        where !Equals(p.PropertyType.IsEnum ? Convert.ChangeType(start, Enum.GetUnderlyingType(p.PropertyType)) : start, expected)
                        select t.Name + "." + p.Name;
            Assert.Empty(wrong);
        }

        /// <summary>
        /// Every contract must build as a protobuf-net model (no clashing field numbers, no member
        /// it cannot serialize) and survive an empty round trip.
        /// </summary>
        [Fact]
        public void EveryContract_Serializes()
        {
            var failed = Contracts().Where(t =>
            {
                try
                {
                    using (var stream = new MemoryStream())
                    {
                        Serializer.NonGeneric.Serialize(stream, Activator.CreateInstance(t));
                        stream.Position = 0;
                        return Serializer.NonGeneric.Deserialize(t, stream) == null;
                    }
                }
                catch (Exception)
                {
                    return true;
                }
            }).Select(t => t.Name);
            Assert.Empty(failed);
        }
    }
}
