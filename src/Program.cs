using System; using System.IO; using System.Windows.Forms; namespace RiseAlien.Windows;
static class Program{
/// <summary>
/// The first argument, when given, points the client at another game home.
/// </summary>
[STAThread]static void Main(string[] args){Application.EnableVisualStyles();Application.Run(new GameWindow(new UriPolicy(new(args.Length>0?args[0]:"https://game.example/")),Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),"RiseAlien","WebView2")));}}
