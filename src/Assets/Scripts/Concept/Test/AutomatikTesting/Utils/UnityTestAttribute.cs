/*
 * Empty marker attribute. With no AttributeUsage it may be placed on any target, at most once
 * each.
 */
using System;

namespace Brarorix.Injectro.Test.Hack
{
    public class UnityTestAttribute : Attribute
    {
    }
}
