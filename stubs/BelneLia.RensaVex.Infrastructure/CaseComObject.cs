// Stand-in for the engine's simulation-case COM object: the session hands out a COM pointer (IUnknown) of its case record, as the engine hands out its case's dispatch pointer.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace BelneLia.RensaVex.Infrastructure
{
    internal sealed unsafe class CaseComObject : ComWrappers
    {
        private static readonly CaseComObject Wrappers = new CaseComObject();

        /// <summary>A COM pointer (one reference, released through ReleaseInterface) to the case; zero for no case.</summary>
        public static IntPtr PointerOf(HysysCaseInfo info)
        {
            return info == null ? IntPtr.Zero : Wrappers.GetOrCreateComInterfaceForObject(info, CreateComInterfaceFlags.None);
        }

        // The case offers IUnknown only, which the runtime supplies.
        protected override ComInterfaceEntry* ComputeVtables(object obj, CreateComInterfaceFlags flags, out int count)
        {
            count = 0;
            return null;
        }

        protected override object CreateObject(IntPtr externalComObject, CreateObjectFlags flags)
        {
            throw new NotSupportedException();
        }

        protected override void ReleaseObjects(IEnumerable objects)
        {
            throw new NotSupportedException();
        }
    }
}
