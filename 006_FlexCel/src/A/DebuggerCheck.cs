using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using FlexCel.Core;

namespace A
{
	/// <summary>
	/// Reports whether the process is being debugged. It tries several checks in turn, and the
	/// first one that fires returns true.
	/// </summary>
	[System.Security.SecuritySafeCritical]
    class DebuggerCheck
    {
        [StructLayout(LayoutKind.Sequential)]
        internal class ProcessBasicInformation
        {
            internal IntPtr ExitStatus;
            internal IntPtr PebBaseAddress;
            internal IntPtr AffinityMask;
            internal IntPtr BasePriority;
            internal IntPtr UniqueProcessId;
            internal IntPtr InheritedFromUniqueProcessId;
        }

        internal const uint ProcessQueryInformation = 0x400;//PROCESS_QUERY_INFORMATION
        internal const uint ProcessDupHandle = 0x40;//PROCESS_DUP_HANDLE
        internal const int NoInheritHandle = 0;

		[DllImport("kernel32.dll")]
		internal extern static void SetLastError(uint dwErrorCode);

		[DllImport("kernel32.dll")]
		internal extern static int CloseHandle(IntPtr hObject);

		[DllImport("kernel32.dll")]
		internal extern static IntPtr OpenProcess(uint dwDesiredAccess, int bInheritHandle, uint dwProcessId);

		[DllImport("kernel32.dll")]
		internal extern static uint GetCurrentProcessId();

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		internal extern static IntPtr LoadLibrary(string lpFileName);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, EntryPoint = "GetProcAddress")]
		internal extern static EnumWindowsDelegate GetEnumWindows(IntPtr hModule, string procName);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, EntryPoint = "GetProcAddress")]
		internal extern static QueryInformationProcessDelegate GetQueryInformationProcess(IntPtr hModule, string procName);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, EntryPoint = "GetProcAddress")]
		internal extern static QueryDebugPortDelegate GetQueryDebugPort(IntPtr hModule, string procName);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, EntryPoint = "GetProcAddress")]
		internal extern static CheckRemoteDebuggerPresentDelegate GetCheckRemoteDebuggerPresent(IntPtr hModule, string procName);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, EntryPoint = "GetProcAddress")]
		internal extern static IsDebuggerPresentDelegate GetIsDebuggerPresent(IntPtr hModule, string procName);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, EntryPoint = "GetProcAddress")]
		internal extern static OutputDebugStringDelegate GetOutputDebugString(IntPtr hModule, string procName);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal extern static int GetClassName(IntPtr hWnd, System.Text.StringBuilder lpClassName, int nMaxCount);

		private static bool DebuggerWindowFound;

		internal delegate void OutputDebugStringDelegate([MarshalAs(UnmanagedType.LPStr)] string lpOutputString);

		internal delegate int EnumWindowsDelegate(EnumWindowsProc lpEnumFunc, IntPtr lParam);

		internal delegate int CheckRemoteDebuggerPresentDelegate(IntPtr hProcess, ref int pbDebuggerPresent);

		internal delegate int IsDebuggerPresentDelegate();

		internal delegate int QueryInformationProcessDelegate(IntPtr ProcessHandle, int ProcessInformationClass, ProcessBasicInformation ProcessInformation, uint ProcessInformationLength, out uint ReturnLength);

		internal delegate int QueryDebugPortDelegate(IntPtr ProcessHandle, int ProcessInformationClass, out uint debugPort, uint ProcessInformationLength, out uint ReturnLength);

		internal delegate int EnumWindowsProc(IntPtr wnd, IntPtr lParam);

		/// <summary>
		/// EnumWindows callback. Returning 0 stops the enumeration once a window class matches, and
		/// the match is recorded in the static flag.
		/// </summary>
		private static int EnumWindowCallback(IntPtr wnd, IntPtr lParam)
		{
			List<string> classNames = new List<string>
			{
				MPB.J(149608)
			};
			string windowClass = GetWindowClassName(wnd);
			string[] array = classNames.ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				string s = array[i];
				// The class name comparison ignores case.
				if (string.Compare(windowClass, s, true) == 0)
				{
					DebuggerWindowFound = true;
					return 0;
				}
			}
			return 1;
		}

		internal static string GetWindowClassName(IntPtr wnd)
		{
			StringBuilder stringBuilder = new StringBuilder(256);
			int num = GetClassName(wnd, stringBuilder, stringBuilder.Capacity);
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Throws an exception when any of the checks detects a debugger.
		/// </summary>
		internal static void CheckNotDebugged()
		{
			if (IsDebuggerAttached())
			{
				string message = MPB.J(149623);
				throw new Exception(string.Format(MPB.J(149640), message, ""));
			}
		}

		internal static bool IsDebuggerAttached()
		{
            try
            {
                if (Debugger.IsAttached)
                {
                    return true;
                }

                // The native functions are looked up by name at run time. A lookup that fails
                // returns null, and its check is skipped.
                IntPtr moduleHandle = LoadLibrary(MPB.J(149774));
                IsDebuggerPresentDelegate isDebuggerPresent = GetIsDebuggerPresent(moduleHandle, MPB.J(149799));
                if (isDebuggerPresent != null && isDebuggerPresent() != 0)
                {
                    return true;
                }
                uint currentProcessId = GetCurrentProcessId();
                // Here 1024 is ProcessQueryInformation (0x400), which is the access this query
                // needs. The handle is closed in finally on every path.
                IntPtr intPtr = OpenProcess(1024u, 0, currentProcessId);
                if (intPtr != IntPtr.Zero)
                {
                    try
                    {
                        CheckRemoteDebuggerPresentDelegate checkRemoteDebuggerPresent = GetCheckRemoteDebuggerPresent(moduleHandle, MPB.J(149834));
                        if (checkRemoteDebuggerPresent != null)
                        {
                            int pbDebuggerPresent = 0;
                            if (checkRemoteDebuggerPresent(intPtr, ref pbDebuggerPresent) != 0 && pbDebuggerPresent != 0)
                            {
                                return true;
                            }
                        }
                    }
                    finally
                    {
                        CloseHandle(intPtr);
                    }
                }

                bool flag = false;

                // Under a debugger, closing an invalid handle can raise an exception. Any
                // exception caught here counts as detection.
                try
                {
                    CloseHandle(new IntPtr(0x1e));
                }
                catch
                {
                    flag = true;
                }
                if (flag)
                {
                    return true;
                }
                try
                {
                    IntPtr userModule = LoadLibrary(MPB.J(149887));
                    EnumWindowsDelegate enumWindows = GetEnumWindows(userModule, MPB.J(149908));
                    if (enumWindows != null)
                    {
                        // The flag is static, so it is reset before each enumeration. Otherwise an
                        // earlier result would stick.
                        DebuggerWindowFound = false;
                        enumWindows(new EnumWindowsProc(EnumWindowCallback), IntPtr.Zero);
                        if (DebuggerWindowFound)
                        {
                            return true;
                        }
                    }
                }
                catch
                {
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
		}
	}
}
