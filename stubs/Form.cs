// Stand-in for two members of .NET Framework's Form that Mono's Windows Forms lacks: DpiChanged (never
// raised here) and DeviceDpi (read from the screen's graphics). Built only off Windows.
using System; namespace RiseAlien.Windows;
#pragma warning disable CS0067
class Form:System.Windows.Forms.Form{internal new event EventHandler? DpiChanged;
internal new int DeviceDpi{get{using var graphics=CreateGraphics();return (int)graphics.DpiX;}}}
