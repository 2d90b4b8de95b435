using Microsoft.Web.WebView2.WinForms; using System; using System.IO; using System.Linq; using System.Net; using System.Net.Sockets; using System.Threading; using System.Windows.Forms; using Xunit; namespace RiseAlien.Windows;
/// <summary>
/// Each test opens the client against a game home served by an HttpListener on this machine and waits until the home
/// has loaded or failed. The tests of one class never run in parallel, and each pumps the window's messages until its
/// condition holds or the time limit passes.
/// </summary>
public sealed class GameWindowTests:IDisposable{const string Online="Windows 0.3.2 · Online";readonly HttpListener server=new();readonly string home=$"http://127.0.0.1:{FreePort()}/";
public GameWindowTests(){server.Prefixes.Add(home);server.Start();Serve();}
public void Dispose()=>server.Close();
async void Serve(){try{while(true){var context=await server.GetContextAsync();context.Response.Close();}}catch(Exception){}}
static int FreePort(){var listener=new TcpListener(IPAddress.Loopback,0);listener.Start();var port=((IPEndPoint)listener.LocalEndpoint).Port;listener.Stop();return port;}
static GameWindow Open(string home){SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());var window=new GameWindow(new UriPolicy(new(home)),Path.Combine(Path.GetTempPath(),"RiseAlienTests"));window.Show();Until(()=>Status(window)!="Connecting…");return window;}
static void Until(Func<bool> condition){var limit=DateTime.UtcNow.AddSeconds(20);while(!condition()){Assert.True(DateTime.UtcNow<limit,"timed out");Application.DoEvents();}}
static ToolStrip Toolbar(Form window)=>window.Controls.OfType<ToolStrip>().Single();
static string Status(Form window)=>Toolbar(window).Items.OfType<ToolStripLabel>().Single().Text;
static Panel Content(Form window)=>window.Controls.OfType<Panel>().Single();
static WebView2 Web(Form window)=>Content(window).Controls.OfType<WebView2>().Single();
static ToolStripItem Item(ToolStripItemCollection items,string text)=>items.Cast<ToolStripItem>().Single(item=>item.Text.StartsWith(text));
static ToolStripDropDownButton Display(Form window)=>Toolbar(window).Items.OfType<ToolStripDropDownButton>().Single();
[Fact] public void StartConnectsWithTheStartupScript(){using var window=Open(home);Assert.Equal(Online,Status(window));var script=Web(window).CoreWebView2.DocumentScripts.Single();Assert.Contains($"location.origin !== \"{home.TrimEnd('/')}\"",script);Assert.Contains("body{font-family:",script);Assert.Contains("\"d09GMg",script);Assert.DoesNotContain("__",script);}
[Fact] public void UnreachableHomeShowsRecovery(){using var window=Open($"http://127.0.0.1:{FreePort()}/");Assert.Equal("Disconnected",Status(window));var recovery=Content(window).Controls.OfType<Panel>().Single();Assert.True(recovery.Visible);Assert.StartsWith("We could not reach the game",recovery.Controls.OfType<Label>().Single().Text);}
[Fact] public void NavigationKeepsToTheGameAndGoesBack(){using var window=Open(home);var web=Web(window);web.CoreWebView2.Navigate("http://outside.test/");Assert.Equal(home,web.Source!.AbsoluteUri);web.CoreWebView2.Navigate(home+"colony");Until(()=>web.CanGoBack&&Status(window)==Online);Item(Toolbar(window).Items,"← Back").PerformClick();Until(()=>web.Source!.AbsoluteUri==home&&Status(window)==Online);}
[Fact] public void DisplayMenuSizesTheWindow(){using var window=Open(home);var sizes=Display(window).DropDownItems.OfType<ToolStripMenuItem>().Take(3).ToList();Item(Display(window).DropDownItems,"Window 2×").PerformClick();Assert.Equal(new(2560,1600),window.Bounds.Size);Assert.Equal([false,true,false],sizes.Select(item=>item.Checked));}
[Fact] public void FullscreenCoversTheScreenAndReturns(){using var window=Open(home);var toolbar=Toolbar(window);var bounds=window.Bounds;var button=Item(toolbar.Items,"Fullscreen");button.PerformClick();Assert.Equal(FormBorderStyle.None,window.FormBorderStyle);Assert.Equal(Screen.FromControl(window).Bounds,window.Bounds);Assert.False(toolbar.Visible);button.PerformClick();Assert.Equal(bounds,window.Bounds);Assert.True(toolbar.Visible);}
// Auto already gives 1.5 on the 3000 × 1800 test screen, so a fixed size of 200% is what shows the choice taking effect.
[Fact] public void InterfaceSizeSetsTheZoom(){using var window=Open(home);var sizes=(ToolStripMenuItem)Item(Display(window).DropDownItems,"Interface size");Item(sizes.DropDownItems,"200%").PerformClick();Assert.Equal(2,Web(window).ZoomFactor);}}
