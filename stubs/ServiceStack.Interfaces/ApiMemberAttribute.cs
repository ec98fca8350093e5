// Stand-in for ServiceStack.Interfaces' ApiMemberAttribute (not served here), written from its callers in src/.
using System;

namespace ServiceStack
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ApiMemberAttribute : Attribute
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string DataType { get; set; }

        public bool IsRequired { get; set; }

        public string Format { get; set; }
    }
}
