// Stand-in for ServiceStack.Interfaces' RouteAttribute (not served here), written from its callers in src/:
// a request DTO's path, with {placeholders} named after its properties, and the verbs it answers (none named: any).
using System;

namespace ServiceStack
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RouteAttribute : Attribute
    {
        public RouteAttribute(string path)
            : this(path, null)
        {
        }

        public RouteAttribute(string path, string verbs)
        {
            Path = path;
            Verbs = verbs;
        }

        public string Path { get; set; }

        public string Verbs { get; set; }
    }
}
