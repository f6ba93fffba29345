// Stand-in for the exceptions of the LiquidTechnologies.Runtime.Net40 XML runtime (not served by
// any registry): written from the calls of the generated CFE model.
using System;

namespace LiquidTechnologies.Runtime.Net40
{
    /// <summary>An object is not in a state that can be read or written (a missing element).</summary>
    public class LtInvalidStateException : Exception
    {
        public LtInvalidStateException(string message) : base(message) { }
    }

    /// <summary>A value breaks the restrictions of its element (facets, enumerations).</summary>
    public class LtInvalidValueException : Exception
    {
        public LtInvalidValueException(string message) : base(message) { }
    }
}
