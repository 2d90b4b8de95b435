using System; using System.Drawing; namespace RiseAlien.Windows;
static class DisplaySizing{
/// <summary>
/// A multiplier of 0, or a window of 1280 × 800 times the multiplier that does not fit, takes the whole working area.
/// </summary>
internal static Rectangle WindowBounds(Rectangle workingArea,int multiplier){Size size=new(1280*multiplier,800*multiplier);if(multiplier==0||size.Width>workingArea.Width||size.Height>workingArea.Height)return workingArea;return new(workingArea.X+(workingArea.Width-size.Width)/2,workingArea.Y+(workingArea.Height-size.Height)/2,size.Width,size.Height);}
/// <summary>
/// The logical width over 1920, rounded down to a quarter and kept between 1 and 3.
/// </summary>
internal static double InterfaceZoom(int workingAreaWidth,int deviceDpi)=>Math.Max(1,Math.Min(3,Math.Floor(workingAreaWidth*96/deviceDpi/1920D*4)/4));}
