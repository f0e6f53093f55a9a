using System;

namespace BelneLia.RensaVex.Modules.HysysApplication
{
    /// <summary>
    /// Exception thrown when a GUID-based .hsc cannot be resolved
    /// </summary>
    class MonikerResolveException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MonikerResolveException"/> class
        /// </summary>
        public MonikerResolveException() : base("Could not resolve moniker")
        {
        }
    }
}
