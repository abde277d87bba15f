using System;
using System.Runtime.InteropServices;
using System.Text;

namespace A {
    /// <summary>
    /// Reports whether a debugger is attached to this process by running several independent checks
    /// in turn; any one positive result is enough.
    /// </summary>
    internal class KZB {
        internal const uint Z = 1024u;
        internal const uint O = 64u;

        internal const int J = 0;

        [DllImport("kernel32.dll", EntryPoint = "SetLastError", ExactSpelling = true)]
        internal static extern void MB(uint Z);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", ExactSpelling = true)]
        internal static extern int BB(nint Z);

        [DllImport("kernel32.dll", EntryPoint = "OpenProcess", ExactSpelling = true)]
        internal static extern nint ZB(uint Z, int O, uint J);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcessId", ExactSpelling = true)]
        internal static extern uint SB();

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern nint OB(string Z);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern BZB JB(nint Z, string O);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern ZZB WB(nint Z, string O);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern JZB GB(nint Z, string O);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern SZB KB(nint Z, string O);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern OZB VB(nint Z, string O);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern GZB XB(nint Z, string O);

        [DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto)]
        internal static extern int UB(nint Z, StringBuilder O, int J);

        private static bool _debuggerWindowFound;

        /// <summary>
        /// Window-enumeration callback that compares each window's class name with a fixed list and
        /// sets the shared flag on a match. Its return value tells the enumeration whether to
        /// continue.
        /// </summary>
        private static int CheckWindowClass(nint windowHandle, nint lParam) {
            string[] classNames;
            string windowClass, candidate;
            classNames = StringArrayFactory.Create(PZB.T(4404));
            classNames[PZB.T(4408)] = XZB.J(11642);
            windowClass = RB(windowHandle);
            for (int index = PZB.T(4412); index < (int)StringArrayLength.Get(classNames); index += PZB.T(4428)) {
                candidate = classNames[index];
                // The third argument is the ignore-case switch, taken from a computed value rather
                // than a literal.
                if (string.Compare(windowClass, candidate, PZB.T(4416) != 0) == 0) {
                    _debuggerWindowFound = PZB.T(4420) != 0;
                    return PZB.T(4424);
                }
            }
            return PZB.T(4432);
        }

        /// <summary>
        /// The buffer capacity caps the name length, so a longer class name comes back truncated
        /// and is compared in that form.
        /// </summary>
        internal static string RB(nint Z) {
            StringBuilder className = new StringBuilder(PZB.T(4436));
            int length = UB(Z, className, className.Capacity);
            return className.ToString();
        }

        /// <summary>
        /// Throws when AB reports a debugger, so callers can stop before doing further work.
        /// </summary>
        internal static void LB() {
            if (AB()) {
                string detail = XZB.J(11657);
                throw new Exception(string.Format(XZB.J(11674), detail, ""));
            }
        }

        /// <summary>
        /// Every check sits inside a catch-all, so a failing check falls through to the final
        /// return rather than raising.
        /// </summary>
        internal static bool AB() {
            try {
                if (System.Diagnostics.Debugger.IsAttached) {
                    return PZB.T(4440) != 0;
                }
                nint kernelModule = OB(XZB.J(11808));
                // The export is resolved at runtime; a null delegate means the lookup failed, and
                // that check is skipped.
                SZB isDebuggerPresent = KB(kernelModule, XZB.J(11833));
                nint processHandle;
                JZB checkRemoteDebugger;
                int debuggerPresent;
                KZB.GZB enumWindows;
                if (isDebuggerPresent != null) {
                    if (isDebuggerPresent() != 0) {
                        return PZB.T(4444) != 0;
                    }
                }
                uint processId = SB();
                // The handle is for this process; the finally below closes it even when the check
                // returns early.
                processHandle = ZB((uint)PZB.T(4448), PZB.T(4452), processId);
                if (RJB.Z(processHandle, IntPtr.Zero)) {
                    try {
                        checkRemoteDebugger = GB(kernelModule, XZB.J(11868));
                        if (checkRemoteDebugger != null) {
                            debuggerPresent = PZB.T(4456);
                            if (checkRemoteDebugger(processHandle, ref debuggerPresent) != 0 && debuggerPresent != 0) {
                                return PZB.T(4460) != 0;
                            }
                        }
                    } finally {
                        BB(processHandle);
                    }
                }
                // Closing a deliberately invalid handle: the result changes only if that call
                // throws.
                bool invalidHandleTrapped = (byte)PZB.T(4464) != 0;
                try {
                    BB(new IntPtr(PZB.T(4468)));
                } catch {
                    invalidHandleTrapped = (byte)PZB.T(4472) != 0;
                }
                if (invalidHandleTrapped) {
                    return PZB.T(4476) != 0;
                }
                try {
                    nint userModule = OB(XZB.J(11921));
                    enumWindows = XB(userModule, XZB.J(11942));
                    if (enumWindows != null) {
                        // The flag is static and outlives each call, so it must be reset before
                        // every enumeration.
                        _debuggerWindowFound = PZB.T(4480) != 0;
                        // The delegate is kept in a local for the duration of the enumeration so
                        // it stays alive while native code calls back into it.
                        WZB callback = new WZB(CheckWindowClass);
                        enumWindows(callback, IntPtr.Zero);
                        if (_debuggerWindowFound) {
                            return PZB.T(4484) != 0;
                        }
                    }
                } catch {
                }
            } catch {
            }
            return PZB.T(4488) != 0;
        }

        internal delegate int BZB(nint ProcessHandle,
                                  int ProcessInformationClass,
                                  MZB ProcessInformation,
                                  uint ProcessInformationLength,
                                  out uint ReturnLength);

        internal delegate int GZB(WZB lpEnumFunc, nint lParam);

        internal delegate int JZB(nint hProcess, ref int pbDebuggerPresent);

        internal delegate void OZB([MarshalAs(UnmanagedType.LPStr)] string lpOutputString);

        internal delegate int SZB();

        internal delegate int WZB(nint wnd, nint lParam);

        internal delegate int ZZB(nint ProcessHandle,
                                  int ProcessInformationClass,
                                  out uint debugPort,
                                  uint ProcessInformationLength,
                                  out uint ReturnLength);

        [StructLayout(LayoutKind.Sequential)]
        internal class MZB {
            internal nint Z;
            internal nint O;
            internal nint J;
            internal nint T;
            internal nint MB;
            internal nint BB;
        }
    }
}
