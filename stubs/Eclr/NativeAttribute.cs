// Stand-in for the controller runtime's Eclr assembly, which is not on these machines. It holds
// only the attribute that marks the types the runtime carries out natively; it does nothing itself.
namespace Eclr
{
    using System;

    public sealed class NativeAttribute : Attribute
    {
        public NativeAttribute()
        {
        }
    }
}
