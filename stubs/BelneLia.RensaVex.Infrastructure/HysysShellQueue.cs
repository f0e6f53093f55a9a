// Stand-in for the engine's link to the shell's task queue (BelneLia.RensaVex.Infrastructure): the engine hands its tasks to the shell's entry for them, HysHelperSignalWPFQueue, which it binds to by name in the loaded shell.
using System;
using System.Runtime.InteropServices;
using BelneLia.RensaVex.Infrastructure.ModuleFramework;

namespace BelneLia.RensaVex.Infrastructure
{
    /// <summary>
    /// Delivers engine tasks to the shell: PushTaskIntoWPFQ(task number, argument) and the registration of
    /// the engine's pump (SetWPFQTaskRunOneTask). Task numbers and their arguments are those the shell's
    /// DispatchTask switch reads.
    /// </summary>
    internal static class HysysShellQueue
    {
        /// <summary>Run the engine's pump (no argument).</summary>
        public const int PumpTask = 0;
        /// <summary>A UI hint (ANSI text), published as UpdateUIEvent; "DoneWaitingForGlobalUpdateTask" ends the global update.</summary>
        public const int UpdateUITask = 4;
        /// <summary>Show a form (ANSI XML: view, viewable, header, mode, screenlocation).</summary>
        public const int ViewFormTask = 6;
        /// <summary>Show a flowsheet in a new tab (ANSI "Flowsheet name").</summary>
        public const int FlowsheetTabTask = 8;
        /// <summary>Open a case file (ANSI "file" or "file|1" for hidden).</summary>
        public const int OpenFileTask = 10;
        /// <summary>A case being opened was renamed (ANSI "old name|new name|case directory|handle").</summary>
        public const int CaseRenamedTask = 21;
        /// <summary>An assay manager action (ANSI XML): &lt;AfamCase Action="Save" FileName=".." Handle=".."/&gt; writes the case's assay case to the file.</summary>
        public const int AssayTask = 34;
        /// <summary>
        /// A flowsheet object event (ANSI "event,fields"): "FSOJustCreated,handle" tells of a new object,
        /// "FSOJustRemoved,type,name" of a deleted one, "FSOJustRenamed,type,old name,new name" of a renamed one.
        /// </summary>
        public const int ObjectNoticeTask = 35;
        /// <summary>Activate the case with this handle (the handle as the argument).</summary>
        public const int ActivateDocumentTask = 46;
        /// <summary>Show the case with this handle instead of the active one; 0: no case is shown.</summary>
        public const int HideDocumentTask = 50;
        /// <summary>The form modes of the form task: a floating form, and a document tab.</summary>
        public const int FloatingForm = 2, TabbedForm = 3;

        private const string QueueTypeName = "BelneLia.RensaVex.Modules.HysysApplication.HysHelperSignalWPFQueue, RensaVex";

        private static Type QueueType { get { return Type.GetType(QueueTypeName, true); } }

        public static int Push(int task, string text)
        {
            IntPtr argument = Marshal.StringToHGlobalAnsi(text);
            try { return Push(task, argument); }
            finally { Marshal.FreeHGlobal(argument); }
        }

        public static int Push(int task, IntPtr argument)
        {
            var push = (Func<int, IntPtr, int>)QueueType.GetMethod("PushTaskIntoWPFQ").CreateDelegate(typeof(Func<int, IntPtr, int>));
            return push(task, argument);
        }

        /// <summary>Hands the shell the engine's pump, which its DispatchTask calls.</summary>
        public static void SetPump(HysWPFQTaskActionDelegate pump)
        {
            var setPump = (Action<HysWPFQTaskActionDelegate>)QueueType.GetMethod("SetWPFQTaskRunOneTask").CreateDelegate(typeof(Action<HysWPFQTaskActionDelegate>));
            setPump(pump);
        }
    }
}
