// Stand-in for Beebyte Obfuscator's [Skip] attribute (Beebyte.Obfuscator, not available here): the attribute alone,
// which only tells the obfuscator to leave a member's name as it is.
using System;

namespace Beebyte.Obfuscator
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class SkipAttribute : Attribute
    {
    }
}
