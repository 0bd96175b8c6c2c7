using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;

namespace Galritra
{
    /// <summary>
    /// MiniDumper
    /// </summary>
    sealed class MiniDumper
    {
        /// <summary>
        /// Sequential layout with Pack 4 matches the native MINIDUMP_EXCEPTION_INFORMATION on both
        /// 32-bit and 64-bit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)] // Pack=4 is important! So it works also for x64!
        struct MiniDumpExceptionInformation
        {
            public uint ThreadId;
            public IntPtr ExceptioonPointers;
            /// <summary>
            /// Marshalled as a 4-byte Win32 BOOL rather than a 1-byte bool.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool ClientPointers;
        }

        /// <summary>
        /// Values mirror the native MINIDUMP_TYPE flags and can be combined with bitwise OR.
        /// </summary>
        [Flags] // see MINIDUMP_TYPE 
        public enum Typ : uint
        {
            // Normal。Stream information not included 
            MiniDumpNormal = 0x00000000,

            // Data segments of the Module
            MiniDumpWithDataSegs = 0x00000001,

            // With all memory。Radically enlarges file size 
            MiniDumpWithFullMemory = 0x00000002,

            // Handle Information
            MiniDumpWithHandleData = 0x00000004,

            // Filter memory values 
            MiniDumpFilterMemory = 0x00000008,

            // Scanning memory 
            MiniDumpScanMemory = 0x00000010,

            // Analyze data of removed modules 
            MiniDumpWithUnloadedModules = 0x00000020,

            // Data that remains indirect by existing data 
            MiniDumpWithIndirectlyReferencedMemory = 0x00000040,

            // Remove the path information of these modules
            MiniDumpFilterModulePaths = 0x00000080,

            // ProcessThreadData information 
            MiniDumpWithProcessThreadData = 0x00000100,

            // With Private read / write memory 
            MiniDumpWithPrivateReadWriteMemory = 0x00000200,

            // Without optional data inside of Dump 
            MiniDumpWithoutOptionalData = 0x00000400,

            // Information about the sharing of the memory area of the module 
            MiniDumpWithFullMemoryInfo = 0x00000800,

            // Thread context and TEB Information 
            MiniDumpWithThreadInfo = 0x00001000,

            // Module file code section contents
            // Save. Radical increase the size of the. 
            MiniDumpWithCodeSegs = 0x00002000,

            // Without Auxiliary Data Information. Driver dump, etc. 
            MiniDumpWithoutAuxiliaryState = 0x00004000,

            // With Auxiliary Data Information 
            MiniDumpWithFullAuxiliaryState = 0x00008000,

            // "Copy on Write" regardless of private data write the content of 
            MiniDumpWithPrivateWriteCopyMemory = 0x00010000,

            // All data of the process is read 
            // Inaccessible memory ignore 
            MiniDumpIgnoreInaccessibleMemory = 0x00020000,

            // All options 
            MiniDumpValidTypeFlags = 0x0003ffff,
        };

        /// <summary>
        /// dbghelp.dll has to be loadable at runtime; SetLastError lets Marshal.GetLastWin32Error
        /// report why a false return happened.
        /// </summary>
        [DllImport("dbghelp.dll", EntryPoint = "MiniDumpWriteDump",
            ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true,
            CallingConvention = CallingConvention.StdCall)]
        static extern bool MiniDumpWriteDump(
            IntPtr                              hProcess,
            uint                                processId,
            IntPtr                              hFile,
            uint                                dumpType,
            ref MiniDumpExceptionInformation    expParam,
            IntPtr                              userStreamParam,
            IntPtr                              callbackParam
            );

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId",
                    ExactSpelling = true)]
        static extern uint GetCurrentThreadId();

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess",
                    ExactSpelling = true)]
        static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcessId",
            ExactSpelling = true)]
        static extern uint GetCurrentProcessId();



        /// <summary>
        /// Create Dump
        ///   
        /// To call the Writing MiniDump there is several possibilities
        ///  1. Write("filepath");
        ///  2. ProcessMiniDump() --> In Main Method
        /// </summary>
        public static void ProcessMiniDump()
        {
            //Name for fileDUmp
            string dumpName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
            // The file name is built from the process name plus the local time down to the second,
            // so two dumps in the same second overwrite each other.
            dumpName = System.IO.Path.GetFileNameWithoutExtension(dumpName);

            //FilePath through CurrTime
            string filePath = String.Format("C:\\DALRIVIK_Dump\\{0}_{1:dd.MM.yyyy.HH.mm.ss}.dmp", dumpName, DateTime.Now);

            // The return value is ignored, so a failed dump is silent; the folder must already
            // exist or FileStream throws.
            Write(filePath);
        }

        /// <summary>
        /// Writes a Minidump at a given path with full memory options.
        /// </summary>
        /// <param name="fileName">Path and File Name to write to.</param>
        /// <returns>true on success, false otherwise.</returns>
        public static bool Write(string fileName)
        {
            // A full-memory dump holds the whole process address space and can be very large.
            return Write(fileName, Typ.MiniDumpWithFullMemory);
        }



        /// <summary>
        /// Writes a Minidump at a given path with specified options.
        /// </summary>
        /// <param name="dumpTyp">Type/Options of the Dump which will be created.</param>
        /// <returns>true on success, false otherwise.</returns>
        public static bool Write(string fileName, Typ dumpTyp)
        {
            // Stays false if MiniDumpWriteDump fails; if FileStream creation throws, the exception
            // passes to the caller instead.
            bool bRet = false;
            //Create FileStream to write into
            using (FileStream fs = new FileStream(fileName,
                                                    FileMode.Create,
                                                    FileAccess.Write,
                                                    FileShare.None))
            {
                //Specified Exception information of process
                MiniDumpExceptionInformation expParam = new MiniDumpExceptionInformation
                {
                    ThreadId = GetCurrentThreadId(),
                    ClientPointers = false,
                    ExceptioonPointers = System.Runtime.InteropServices.Marshal.GetExceptionPointers()
                };

                //Write Dump of current process into given file.
                bRet = MiniDumpWriteDump(
                   GetCurrentProcess(),
                   GetCurrentProcessId(),
                   fs.SafeFileHandle.DangerousGetHandle(),
                   (uint)dumpTyp,
                   ref expParam, //Pass Exception information to dump
                   IntPtr.Zero, //No further Info's to pass
                   IntPtr.Zero
                    );
            }//eo using

            // A true result means dbghelp reported success; the file is closed once the using
            // block ends.
            return bRet;
        }//eo method
    }
}
