// Stand-in for the sound engine's attribute that marks a string field as an event path.
using System;

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }
}
