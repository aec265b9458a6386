// Stand-in for the platform assembly VALRELIO.Runtime.Serialization.Label: the name a property is serialized under.
using System;

namespace VALRELIO.Runtime.Serialization.Label
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class AliasAttribute : Attribute
    {
        public AliasAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
