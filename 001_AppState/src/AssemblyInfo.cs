// The start (Start.exe) runs the licence gate A.FO.US, which is internal to this assembly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Start")]
