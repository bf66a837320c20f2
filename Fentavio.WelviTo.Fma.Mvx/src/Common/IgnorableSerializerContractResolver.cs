/*
 * Hides chosen properties from Json.NET output. Callers register types and property names through
 * chained Ignore calls. As the base resolver builds each property's contract, CreateProperty looks
 * up the property's declaring type in that registry and turns serialization off for matches. The
 * base resolver caches contracts per type, so an Ignore call made after a type was first
 * serialized does not affect it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Fentavio.WelviTo.Fma.Mvx.Common
{
    /// <summary>
    /// Leaves out of the JSON the named properties declared on a type, or, with no names, every
    /// property that type declares.
    /// </summary>
    public class IgnorableSerializerContractResolver : DefaultContractResolver
    {
        private readonly Dictionary<Type, HashSet<string>> _ignores = new Dictionary<Type, HashSet<string>>();

        public IgnorableSerializerContractResolver Ignore(Type type, params string[] propertyNames)
        {
            if (!_ignores.TryGetValue(type, out var names))
            {
                _ignores[type] = names = new HashSet<string>();
            }

            // With no names, the set stays empty, which CreateProperty reads as "ignore all". A
            // type that already holds names keeps them, so it does not switch to ignore-all.
            names.UnionWith(propertyNames);
            return this;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            // Names are compared with the JSON name, so an AccessToken renamed by [JsonProperty]
            // must be given as "access_token". Matching uses DeclaringType, so a base type's entry
            // also covers the properties its subclasses inherit.
            if (property.DeclaringType != null && _ignores.TryGetValue(property.DeclaringType, out var names)
                && (names.Count == 0 || names.Contains(property.PropertyName)))
            {
                // This only stops writing; deserialization still fills the property.
                property.ShouldSerialize = instance => false;
            }

            return property;
        }
    }
}
