using System;

namespace Match3.Development.Base
{
    /// <summary>
    /// Marks a static method of a DevelopmentOptionsDefinition as the developer command name in
    /// group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class DevOption : Attribute
    {
        public readonly string group;
        public readonly string name;

        public DevOption(string group, string name)
        {
            this.group = group;
            this.name = name;
        }
    }
}
