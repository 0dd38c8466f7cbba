using System;

namespace DalmeTro
{
    // Tells the linker to keep the members of the class
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
    }
}
