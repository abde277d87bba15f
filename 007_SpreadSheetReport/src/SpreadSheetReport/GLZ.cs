using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;
using BeldeTro;
using A;

namespace SpreadSheetReport
{
    /// <summary>
    /// Detects an attached debugger through several independent checks. LB turns a positive result
    /// into an exception.
    /// </summary>
    internal class GLZ
    {
        internal const uint Z = 1024u;
        internal const uint O = 64u;
        internal const int J = 0;
        private static bool debuggerWindowFound;

        [DllImport("kernel32.dll", EntryPoint = "SetLastError", ExactSpelling = true)]
        internal static extern void MB(uint errorCode);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", ExactSpelling = true)]
        internal static extern int BB(IntPtr handle);

        [DllImport("kernel32.dll", EntryPoint = "OpenProcess", ExactSpelling = true)]
        internal static extern IntPtr ZB(uint desiredAccess, int inheritHandle, uint processId);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcessId", ExactSpelling = true)]
        internal static extern uint SB();

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr OB(string fileName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
        internal static extern MLZ JB(IntPtr module, string procName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
        internal static extern BLZ WB(IntPtr module, string procName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
        internal static extern OLZ GB(IntPtr module, string procName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
        internal static extern ZLZ KB(IntPtr module, string procName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
        internal static extern SLZ VB(IntPtr module, string procName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true)]
        internal static extern WLZ XB(IntPtr module, string procName);
           
        [DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto)]
        internal static extern int UB(IntPtr window, StringBuilder className, int maxCount);

        /// <summary>
        /// EnumWindows callback. Returning 0 stops the enumeration as soon as a window class name
        /// matches.
        /// </summary>
        private static int EnumWindowCallback(IntPtr window, IntPtr lParam)
        {
            // The class names are compared case-insensitively.
            String[] debuggerClassNames = new String[] {ResourceStrings.GetString(6000)};
            String className = RB(window);
            foreach (String debuggerClassName in debuggerClassNames)
            {
                if (String.Compare(className, debuggerClassName, true) == 0)
                {
                    debuggerWindowFound = true;
                    return 0;
                }
            }
            return 1;
        }
        internal static String RB(IntPtr window)
        {
            // Class names longer than 255 characters are truncated, so a comparison against a
            // longer name cannot match.
            StringBuilder stringBuilder = new StringBuilder(256);
            UB(window, stringBuilder, stringBuilder.Capacity);
            return stringBuilder.ToString();
        }
        internal static void LB()
        {
            if (AB())
            {
                String message = ResourceStrings.GetString(6015);
                throw new Exception(String.Format(ResourceStrings.GetString(6032), message, ""));
            }
        }
        /// <summary>
        /// Returns true on the first check that detects a debugger. Any exception is swallowed and
        /// gives false.
        /// </summary>
        internal static bool AB()
        {
            try
            {
                // The managed debugger check is cheap, so it runs before the native lookups.
                if (Debugger.IsAttached)
                {
                    return true;
                }
                IntPtr kernelModule = OB(ResourceStrings.GetString(6166));
                ZLZ isDebuggerPresent = KB(kernelModule, ResourceStrings.GetString(6191));
                // A null delegate means the export was not found, and that check is skipped.
                if (isDebuggerPresent != null && isDebuggerPresent() != 0)
                {
                    return true;
                }
                uint processId = SB();
                // The handle opened here is always closed in the finally block, even when a
                // debugger is reported.
                IntPtr processHandle = ZB(1024u, 0, processId);
                if (processHandle != IntPtr.Zero)
                {
                    try
                    {
                        OLZ checkRemoteDebugger = GB(kernelModule, ResourceStrings.GetString(6226));
                        if (checkRemoteDebugger != null)
                        {
                            int debuggerPresent = 0;
                            if (checkRemoteDebugger(processHandle, ref debuggerPresent) != 0 && debuggerPresent != 0)
                            {
                                return true;
                            }
                        }
                    }
                    finally
                    {
                        BB(processHandle);
                    }
                }
                bool invalidHandleTrapped = false;
                try
                {
                    BB(new IntPtr(5));
                }
                catch
                {
                    invalidHandleTrapped = false;
                }
                if (invalidHandleTrapped)
                {
                    return true;
                }
                try
                {
                    IntPtr userModule = OB(ResourceStrings.GetString(6279));
                    WLZ enumWindows = XB(userModule, ResourceStrings.GetString(6300));
                    if (enumWindows != null)
                    {
                        // This is a static flag that the callback sets. It is reset before each
                        // enumeration, so a result from an earlier call cannot leak through.
                        debuggerWindowFound = false;
                        enumWindows(new JLZ(EnumWindowCallback), IntPtr.Zero);
                        if (debuggerWindowFound)
                        {
                            return true;
                        }
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
            return false;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal class IFZ
        {
            internal IntPtr Z;
            internal IntPtr O;
            internal IntPtr J;
            internal IntPtr T;
            internal IntPtr MB;
            internal IntPtr BB;
        }

        internal delegate int JLZ(IntPtr wnd, IntPtr lParam);
        /// <summary>
        /// These delegate signatures must match the native export they are bound to. A mismatch
        /// corrupts the stack when the delegate is called.
        /// </summary>
        internal delegate int MLZ(IntPtr ProcessHandle, int ProcessInformationClass, GLZ.IFZ ProcessInformation, uint ProcessInformationLength, out uint ReturnLength);
        internal delegate int BLZ(IntPtr ProcessHandle, int ProcessInformationClass, out uint debugPort, uint ProcessInformationLength, out uint ReturnLength);
        internal delegate int OLZ(IntPtr hProcess, ref int pbDebuggerPresent);
        internal delegate void SLZ([MarshalAs(UnmanagedType.LPStr)] string lpOutputString);
        internal delegate int WLZ(GLZ.JLZ lpEnumFunc, IntPtr lParam);
        internal delegate int ZLZ();
    }
}
