// Stand-in for ServiceStack.Interfaces' ApiAttribute (not served here), written from its callers in src/.
using System;

namespace ServiceStack
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class ApiAttribute : Attribute
    {
        public ApiAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; set; }
    }
}
